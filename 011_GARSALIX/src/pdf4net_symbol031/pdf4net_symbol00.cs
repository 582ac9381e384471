using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using GARSALIX.Components.PDF4NET.Text;

namespace pdf4net_symbol031
{
    /// <summary>
    /// A /ToUnicode CMap: the code space ranges (how many bytes a character code has) and the
    /// bfchar/bfrange mappings from character codes to Unicode text.
    /// </summary>
    internal class pdf4net_symbol00
    {
        private readonly Dictionary<int, string> map = new Dictionary<int, string>();
        private readonly List<int[]> codeSpaces = new List<int[]>(); // byte count, low, high

        /// <summary>Parses the CMap program.</summary>
        internal static pdf4net_symbol00 byf(byte[] cmapData)
        {
            pdf4net_symbol00 cmap = new pdf4net_symbol00();
            List<string> tokens = Tokenize(Encoding.GetEncoding(28591).GetString(cmapData));
            for (int i = 0; i < tokens.Count; i++)
            {
                if (tokens[i] == "begincodespacerange")
                {
                    for (i++; i + 1 < tokens.Count && tokens[i] != "endcodespacerange"; i += 2)
                    {
                        byte[] low = Hex(tokens[i]), high = Hex(tokens[i + 1]);
                        cmap.codeSpaces.Add(new int[] { low.Length, Code(low), Code(high) });
                    }
                }
                else if (tokens[i] == "beginbfchar")
                {
                    for (i++; i + 1 < tokens.Count && tokens[i] != "endbfchar"; i += 2)
                        cmap.map[Code(Hex(tokens[i]))] = Text(Hex(tokens[i + 1]));
                }
                else if (tokens[i] == "beginbfrange")
                {
                    for (i++; i + 2 < tokens.Count && tokens[i] != "endbfrange"; )
                    {
                        int low = Code(Hex(tokens[i])), high = Code(Hex(tokens[i + 1]));
                        if (tokens[i + 2] == "[")
                        {
                            int k = i + 3;
                            for (int code = low; k < tokens.Count && tokens[k] != "]"; code++, k++)
                                cmap.map[code] = Text(Hex(tokens[k]));
                            i = k + 1;
                        }
                        else
                        {
                            byte[] start = Hex(tokens[i + 2]);
                            for (int code = low; code <= high && code - low < 65536; code++)
                            {
                                byte[] value = (byte[])start.Clone();
                                int add = code - low;
                                for (int b = value.Length - 1; b >= 0 && add > 0; b--)
                                {
                                    int sum = value[b] + add;
                                    value[b] = (byte)sum;
                                    add = sum >> 8;
                                }
                                cmap.map[code] = Text(value);
                            }
                            i += 3;
                        }
                    }
                }
            }
            return cmap;
        }

        private static List<string> Tokenize(string text)
        {
            List<string> tokens = new List<string>();
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '%') { while (i < text.Length && text[i] != '\n' && text[i] != '\r') i++; continue; }
                if (c == '[' || c == ']') { tokens.Add(c.ToString()); i++; continue; }
                if (c == '<' && i + 1 < text.Length && text[i + 1] != '<')
                {
                    int end = text.IndexOf('>', i);
                    if (end < 0) end = text.Length - 1;
                    tokens.Add(text.Substring(i, end - i + 1));
                    i = end + 1;
                    continue;
                }
                int start = i;
                while (i < text.Length && !char.IsWhiteSpace(text[i]) && text[i] != '[' && text[i] != ']' && (i == start || text[i] != '<'))
                    i++;
                tokens.Add(text.Substring(start, i - start));
            }
            return tokens;
        }

        private static byte[] Hex(string token)
        {
            List<byte> bytes = new List<byte>();
            string digits = token.Trim('<', '>').Replace(" ", "");
            for (int i = 0; i + 1 < digits.Length; i += 2)
                bytes.Add(byte.Parse(digits.Substring(i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
            return bytes.ToArray();
        }

        private static int Code(byte[] bytes)
        {
            int code = 0;
            foreach (byte b in bytes)
                code = (code << 8) | b;
            return code;
        }

        private static string Text(byte[] utf16)
        {
            return Encoding.BigEndianUnicode.GetString(utf16);
        }

        /// <summary>The text of the one-byte codes 0-255 ("" for codes the CMap does not map).</summary>
        internal string[] fad()
        {
            string[] charset = new string[256];
            for (int code = 0; code < 256; code++)
            {
                string text;
                charset[code] = map.TryGetValue(code, out text) ? text : "";
            }
            return charset;
        }

        /// <summary>
        /// Splits the bytes of a string operand (after its one-byte marker) into character codes
        /// by the code space ranges and gives one glyph per code, with the mapped text, else the
        /// text of the glyph name in the font's encoding.
        /// </summary>
        internal List<PDFGlyph> byf(byte[] item, global::pdf4net_symbol07.pdf4net_symbol051 fontEncoding, string[] encoding)
        {
            List<PDFGlyph> glyphs = new List<PDFGlyph>();
            bool twoByteDefault = fontEncoding >= global::pdf4net_symbol07.pdf4net_symbol051.IdentityHEncoding;
            int j = 1;
            while (j < item.Length)
            {
                int length = CodeLength(item, j, twoByteDefault);
                int code = 0;
                for (int k = 0; k < length && j + k < item.Length; k++)
                    code = (code << 8) | item[j + k];
                j += length;
                string text;
                if (!map.TryGetValue(code, out text))
                {
                    text = "";
                    if (encoding != null && code < encoding.Length && !string.IsNullOrEmpty(encoding[code]))
                        text = UglyToad.PdfPig.Fonts.GlyphList.AdobeGlyphList.NameToUnicode(encoding[code]) ?? "";
                }
                glyphs.Add(new PDFGlyph(text));
            }
            return glyphs;
        }

        private int CodeLength(byte[] item, int position, bool twoByteDefault)
        {
            for (int length = 1; length <= 4; length++)
            {
                if (position + length > item.Length)
                    break;
                int code = 0;
                for (int k = 0; k < length; k++)
                    code = (code << 8) | item[position + k];
                foreach (int[] space in codeSpaces)
                {
                    if (space[0] == length && code >= space[1] && code <= space[2])
                        return length;
                }
            }
            return twoByteDefault ? 2 : 1;
        }
    }
}
