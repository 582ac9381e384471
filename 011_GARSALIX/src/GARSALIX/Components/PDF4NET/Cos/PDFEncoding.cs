using System;
using System.Globalization;
using System.Text;

namespace GARSALIX.Components.PDF4NET.Cos
{
    /// <summary>
    /// Conversions between the text and the bytes of the object model: one byte per character
    /// (dictionary keys, written text), hex strings and PDF dates.
    /// </summary>
    internal static class PDFEncoding
    {
        private static readonly Encoding defaultEncoding = Encoding.GetEncoding(28591);

        /// <summary>ISO-8859-1: every character 0-255 maps to the byte of the same value.</summary>
        internal static Encoding DefaultEncoding
        {
            get { return defaultEncoding; }
        }

        internal static byte[] StringToBytes(string value)
        {
            return defaultEncoding.GetBytes(value);
        }

        internal static string BytesToString(byte[] value)
        {
            return defaultEncoding.GetString(value);
        }

        /// <summary>The bytes as a hexadecimal string token, for example "&lt;0A1B&gt;".</summary>
        internal static string BytesToHexString(byte[] value)
        {
            StringBuilder hex = new StringBuilder(value.Length * 2 + 2);
            hex.Append('<');
            foreach (byte b in value)
                hex.Append(b.ToString("X2", CultureInfo.InvariantCulture));
            hex.Append('>');
            return hex.ToString();
        }

        /// <summary>A PDF date, for example "D:20240131154500+01'00'".</summary>
        internal static string ConvertDateToPdfString(DateTime date)
        {
            TimeSpan offset = TimeZone.CurrentTimeZone.GetUtcOffset(date);
            string sign = offset < TimeSpan.Zero ? "-" : "+";
            offset = offset.Duration();
            return string.Format(CultureInfo.InvariantCulture, "D:{0:yyyyMMddHHmmss}{1}{2:00}'{3:00}'", date, sign, offset.Hours, offset.Minutes);
        }
    }
}
