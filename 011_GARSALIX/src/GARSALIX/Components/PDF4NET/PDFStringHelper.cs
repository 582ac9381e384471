using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace GARSALIX.Components.PDF4NET
{
    /// <summary>
    /// String helpers of the object model (the reader calls this type PDFStringHelper): text to
    /// PDF string bytes and back, string tokens to bytes, hex strings and numbers.
    /// </summary>
    internal static class PDFStringHelper
    {
        /// <summary>
        /// The bytes of a text string: one byte per character when all characters fit in a byte,
        /// otherwise UTF-16BE with its byte order mark. Null gives no bytes.
        /// </summary>
        internal static byte[] TextToBytes(string text)
        {
            if (text == null)
                return new byte[0];
            foreach (char c in text)
            {
                if (c > 0xFF)
                {
                    byte[] unicode = Encoding.BigEndianUnicode.GetBytes(text);
                    byte[] result = new byte[unicode.Length + 2];
                    result[0] = 0xFE;
                    result[1] = 0xFF;
                    Array.Copy(unicode, 0, result, 2, unicode.Length);
                    return result;
                }
            }
            byte[] bytes = new byte[text.Length];
            for (int i = 0; i < text.Length; i++)
                bytes[i] = (byte)text[i];
            return bytes;
        }

        /// <summary>
        /// The text of PDF string bytes: UTF-16BE when they start with the byte order mark,
        /// otherwise one character per byte.
        /// </summary>
        internal static string BytesToText(byte[] data)
        {
            if (data == null)
                return "";
            if (data.Length >= 2 && data[0] == 0xFE && data[1] == 0xFF)
                return Encoding.BigEndianUnicode.GetString(data, 2, data.Length - 2);
            StringBuilder text = new StringBuilder(data.Length);
            foreach (byte b in data)
                text.Append((char)b);
            return text.ToString();
        }

        /// <summary>The bytes as a hexadecimal string token, for example "&lt;0A1B&gt;".</summary>
        internal static string BytesToHexToken(byte[] data)
        {
            return Cos.PDFEncoding.BytesToHexString(data);
        }

        /// <summary>The bytes as hexadecimal text without brackets, for example "0A1B".</summary>
        internal static string BytesToHex(byte[] data)
        {
            StringBuilder hex = new StringBuilder(data.Length * 2);
            foreach (byte b in data)
                hex.Append(b.ToString("X2", CultureInfo.InvariantCulture));
            return hex.ToString();
        }

        /// <summary>
        /// The label text of a page number in a numbering style: 1 2 3, I II III, i ii iii,
        /// A .. Z AA .., a .. z aa ..; None gives no text.
        /// </summary>
        internal static string PageLabelText(int pageNumber, PDFNumberingStyle style)
        {
            switch (style)
            {
                case PDFNumberingStyle.Arabic:
                    return pageNumber.ToString(CultureInfo.InvariantCulture);
                case PDFNumberingStyle.UpperCaseRoman:
                    return Roman(pageNumber);
                case PDFNumberingStyle.LowerCaseRoman:
                    return Roman(pageNumber).ToLowerInvariant();
                case PDFNumberingStyle.UpperCaseLetter:
                    return Letters(pageNumber, 'A');
                case PDFNumberingStyle.LowerCaseLetter:
                    return Letters(pageNumber, 'a');
                default:
                    return "";
            }
        }

        private static string Roman(int number)
        {
            int[] values = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
            string[] numerals = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < values.Length; i++)
            {
                while (number >= values[i])
                {
                    text.Append(numerals[i]);
                    number -= values[i];
                }
            }
            return text.ToString();
        }

        /// <summary>Letters as page labels: 1 = A, 26 = Z, 27 = AA, 53 = AAA.</summary>
        private static string Letters(int number, char first)
        {
            if (number < 1)
                return "";
            int count = (number - 1) / 26 + 1;
            return new string((char)(first + (number - 1) % 26), count);
        }

        /// <summary>A number token as a double (invariant culture); 0 when it is no number.</summary>
        internal static double ParseDouble(byte[] data)
        {
            double value;
            if (data == null || !double.TryParse(Encoding.ASCII.GetString(data), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                return 0;
            return value;
        }

        /// <summary>
        /// The bytes of a string token: a literal string "(...)" with its escapes resolved, or a
        /// hexadecimal string "&lt;...&gt;".
        /// </summary>
        internal static byte[] StringTokenToBytes(byte[] token)
        {
            MemoryStream output = new MemoryStream();
            if (token.Length > 0 && token[0] == '<')
            {
                int high = -1;
                for (int i = 1; i < token.Length && token[i] != '>'; i++)
                {
                    int c = token[i];
                    int value;
                    if (c >= '0' && c <= '9') value = c - '0';
                    else if (c >= 'a' && c <= 'f') value = c - 'a' + 10;
                    else if (c >= 'A' && c <= 'F') value = c - 'A' + 10;
                    else continue;
                    if (high < 0) high = value;
                    else { output.WriteByte((byte)((high << 4) | value)); high = -1; }
                }
                if (high >= 0)
                    output.WriteByte((byte)(high << 4));
                return output.ToArray();
            }

            int start = (token.Length > 0 && token[0] == '(') ? 1 : 0;
            int end = (token.Length > start && token[token.Length - 1] == ')') ? token.Length - 1 : token.Length;
            for (int i = start; i < end; i++)
            {
                byte c = token[i];
                if (c == '\r')
                {
                    // An end of line inside a literal string is read as a single line feed.
                    if (i + 1 < end && token[i + 1] == '\n')
                        i++;
                    output.WriteByte((byte)'\n');
                    continue;
                }
                if (c != '\\' || i + 1 >= end)
                {
                    output.WriteByte(c);
                    continue;
                }
                byte next = token[++i];
                switch (next)
                {
                    case (byte)'n': output.WriteByte((byte)'\n'); break;
                    case (byte)'r': output.WriteByte((byte)'\r'); break;
                    case (byte)'t': output.WriteByte((byte)'\t'); break;
                    case (byte)'b': output.WriteByte((byte)'\b'); break;
                    case (byte)'f': output.WriteByte((byte)'\f'); break;
                    case (byte)'\r':
                        if (i + 1 < end && token[i + 1] == '\n')
                            i++;
                        break;
                    case (byte)'\n':
                        break;
                    default:
                        if (next >= '0' && next <= '7')
                        {
                            int value = next - '0';
                            for (int k = 0; k < 2 && i + 1 < end && token[i + 1] >= '0' && token[i + 1] <= '7'; k++)
                                value = value * 8 + (token[++i] - '0');
                            output.WriteByte((byte)value);
                        }
                        else
                        {
                            output.WriteByte(next);
                        }
                        break;
                }
            }
            return output.ToArray();
        }
    }
}
