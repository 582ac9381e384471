using System.Text;

namespace GARSALIX.Components.PDF4NET.Actions
{
    /// <summary>
    /// Decodes a PDF text string (or the text of a JavaScript stream): UTF-16BE or UTF-8 when the
    /// data starts with the byte order mark, else PDFDocEncoding.
    /// </summary>
    internal static class TextStringDecoder
    {
        // PDFDocEncoding differs from ISO Latin-1 in 0x18-0x1F and 0x80-0xA0.
        private static readonly char[] low = { '\u02D8', '\u02C7', '\u02C6', '\u02D9', '\u02DD', '\u02DB', '\u02DA', '\u02DC' };
        private static readonly char[] high = {
            '\u2022', '\u2020', '\u2021', '\u2026', '\u2014', '\u2013', '\u0192', '\u2044', '\u2039', '\u203A', '\u2212', '\u2030',
            '\u201E', '\u201C', '\u201D', '\u2018', '\u2019', '\u201A', '\u2122', '\uFB01', '\uFB02', '\u0141', '\u0152', '\u0160',
            '\u0178', '\u017D', '\u0131', '\u0142', '\u0153', '\u0161', '\u017E', '\uFFFD', '\u20AC' };

        internal static string Decode(byte[] data)
        {
            if (data == null)
            {
                return "";
            }
            if (data.Length >= 2 && data[0] == 0xFE && data[1] == 0xFF)
            {
                return Encoding.BigEndianUnicode.GetString(data, 2, data.Length - 2);
            }
            if (data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF)
            {
                return Encoding.UTF8.GetString(data, 3, data.Length - 3);
            }

            StringBuilder text = new StringBuilder(data.Length);
            foreach (byte b in data)
            {
                if (b >= 0x18 && b <= 0x1F)
                {
                    text.Append(low[b - 0x18]);
                }
                else if (b >= 0x80 && b <= 0xA0)
                {
                    text.Append(high[b - 0x80]);
                }
                else
                {
                    text.Append((char)b);
                }
            }
            return text.ToString();
        }
    }
}
