using System.Text;
using UglyToad.PdfPig.Fonts.AdobeFontMetrics;
using UglyToad.PdfPig.Fonts.Standard14Fonts;

namespace GARSALIX.Components.PDF4NET.Graphics.Fonts
{
    /// <summary>
    /// The 14 standard fonts: their names, ascent, descent and cap height, and glyph widths by
    /// encoding (the Adobe font metrics come from the PdfPig package); and the MacRoman form of
    /// Windows-1252 text.
    /// </summary>
    internal static class StandardFontMetrics
    {
        private static readonly Standard14Font[] fonts = new Standard14Font[] {
            Standard14Font.Helvetica, Standard14Font.HelveticaBold, Standard14Font.HelveticaOblique, Standard14Font.HelveticaBoldOblique,
            Standard14Font.TimesRoman, Standard14Font.TimesBold, Standard14Font.TimesItalic, Standard14Font.TimesBoldItalic,
            Standard14Font.Courier, Standard14Font.CourierBold, Standard14Font.CourierOblique, Standard14Font.CourierBoldOblique,
            Standard14Font.Symbol, Standard14Font.ZapfDingbats };

        /// <summary>
        /// The font names, each followed by '*' and then by the other names the font goes by
        /// (each ending in '*'), so that "Name*" finds the entry.
        /// </summary>
        internal static readonly string[] FontNames = new string[] {
            "Helvetica*Arial*ArialMT*", "Helvetica-Bold*Arial,Bold*Arial-BoldMT*", "Helvetica-Oblique*Arial,Italic*Arial-ItalicMT*",
            "Helvetica-BoldOblique*Arial,BoldItalic*Arial-BoldItalicMT*",
            "Times-Roman*TimesNewRoman*TimesNewRomanPSMT*", "Times-Bold*TimesNewRoman,Bold*TimesNewRomanPS-BoldMT*",
            "Times-Italic*TimesNewRoman,Italic*TimesNewRomanPS-ItalicMT*", "Times-BoldItalic*TimesNewRoman,BoldItalic*TimesNewRomanPS-BoldItalicMT*",
            "Courier*CourierNew*CourierNewPSMT*", "Courier-Bold*CourierNew,Bold*CourierNewPS-BoldMT*",
            "Courier-Oblique*CourierNew,Italic*CourierNewPS-ItalicMT*", "Courier-BoldOblique*CourierNew,BoldItalic*CourierNewPS-BoldItalicMT*",
            "Symbol*", "ZapfDingbats*" };

        /// <summary>Ascent of each font, in 1/1000 of the font size.</summary>
        internal static readonly double[] Ascents = Metric(0);

        /// <summary>Descent of each font (negative), in 1/1000 of the font size.</summary>
        internal static readonly double[] Descents = Metric(1);

        /// <summary>Cap height of each font, in 1/1000 of the font size.</summary>
        internal static readonly double[] CapHeights = Metric(2);

        private static double[] Metric(int which)
        {
            double[] values = new double[fonts.Length];
            for (int i = 0; i < fonts.Length; i++)
            {
                AdobeFontMetrics metrics = Standard14.GetAdobeFontMetrics(fonts[i]);
                values[i] = which == 0 ? metrics.Ascender : which == 1 ? metrics.Descender : metrics.CapHeight;
            }
            return values;
        }

        /// <summary>The widths of the 256 codes of the encoding table (glyph names); 0 for names the font lacks.</summary>
        internal static double[] GetWidths(int fontIndex, string[] encodingTable)
        {
            AdobeFontMetrics metrics = Standard14.GetAdobeFontMetrics(fonts[fontIndex]);
            double[] widths = new double[256];
            for (int code = 0; code < 256 && code < encodingTable.Length; code++)
            {
                AdobeFontMetricsIndividualCharacterMetric metric;
                if (!string.IsNullOrEmpty(encodingTable[code]) && metrics.CharacterMetrics.TryGetValue(encodingTable[code], out metric))
                    widths[code] = metric.Width.X;
            }
            return widths;
        }

        /// <summary>Windows-1252 bytes as the MacRoman bytes of the same characters ('?' for those MacRoman lacks).</summary>
        internal static byte[] ToMacRoman(byte[] data)
        {
            string text = Encoding.GetEncoding(1252).GetString(data);
            return Encoding.GetEncoding(10000).GetBytes(text);
        }
    }
}
