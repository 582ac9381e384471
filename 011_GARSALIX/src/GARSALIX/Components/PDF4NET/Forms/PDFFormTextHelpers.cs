using System.Collections.Generic;
using System.Text;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;

namespace GARSALIX.Components.PDF4NET.Forms
{
    /// <summary>
    /// Chooses the font a field appearance draws its text with.
    /// </summary>
    internal static class PDFHelper
    {
        /// <summary>
        /// Returns <paramref name="font"/> when it can show every character of the text; a standard
        /// (Type 1, code page 1252) font that cannot is replaced by an embedded Unicode TrueType font of
        /// the same size, shared through <paramref name="sharedObjects"/> when a cache is given.
        /// </summary>
        internal static PDFFontBase GetPreferredFontForString(PDFFontBase font, string text, Dictionary<string, object> sharedObjects)
        {
            if (!(font is PDFFont) || string.IsNullOrEmpty(text))
            {
                return font;
            }

            Encoding winAnsi = Encoding.GetEncoding(1252, EncoderFallback.ExceptionFallback, DecoderFallback.ExceptionFallback);
            try
            {
                winAnsi.GetBytes(text);
                return font;
            }
            catch (EncoderFallbackException)
            {
            }

            string key = "PreferredUnicodeFont:" + font.Size.ToString(System.Globalization.CultureInfo.InvariantCulture);
            object cached;
            if (sharedObjects != null && sharedObjects.TryGetValue(key, out cached))
            {
                return (PDFFontBase)cached;
            }

            PDFFontBase unicodeFont = new TrueTypeFont(new System.Drawing.Font("Arial", (float)font.Size), true, true);
            if (sharedObjects != null)
            {
                sharedObjects[key] = unicodeFont;
            }
            return unicodeFont;
        }
    }

    /// <summary>
    /// Breaks the text of a multi-line field into the lines that fit its width.
    /// </summary>
    internal static class TextHelper
    {
        /// <summary>
        /// Splits the text at its line breaks, and each paragraph into the lines that fit in
        /// <paramref name="width"/> with <paramref name="font"/> (words are kept whole unless the options
        /// break long words).
        /// </summary>
        internal static List<string> SplitText(string text, PDFFontBase font, double width, PDFTextFormatOptions options)
        {
            List<string> lines = new List<string>();
            string[] paragraphs = text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
            foreach (string paragraph in paragraphs)
            {
                string rest = paragraph;
                if (rest.Length == 0)
                {
                    lines.Add("");
                    continue;
                }
                while (rest.Length > 0)
                {
                    int length = font.GetFittedTextLength(rest, width, options);
                    if (length <= 0 || length > rest.Length)
                    {
                        length = rest.Length;
                    }
                    lines.Add(rest.Substring(0, length).TrimEnd(' '));
                    rest = rest.Substring(length).TrimStart(' ');
                }
            }
            return lines;
        }
    }
}
