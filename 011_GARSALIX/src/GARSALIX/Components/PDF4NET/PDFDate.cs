using System;
using System.Globalization;
using System.Text;

namespace GARSALIX.Components.PDF4NET
{
	/// <summary>
	/// Conversions between DateTime and the date forms a PDF file uses: the PDF date string
	/// "D:YYYYMMDDHHmmSSOHH'mm'" of the document information and the ISO 8601 form of XMP metadata.
	/// </summary>
	internal static class PDFDate
	{
		/// <summary>
		/// Writes a local time as a PDF date with its offset from UT, e.g. D:20240131154500+01'00'.
		/// </summary>
		internal static string ToPDFString(DateTime date)
		{
			TimeSpan offset = TimeZone.CurrentTimeZone.GetUtcOffset(date);
			string sign = offset < TimeSpan.Zero ? "-" : "+";
			offset = offset.Duration();
			return string.Format(CultureInfo.InvariantCulture, "D:{0:yyyyMMddHHmmss}{1}{2:00}'{3:00}'",
				date, sign, offset.Hours, offset.Minutes);
		}

		/// <summary>
		/// Writes the date in the ISO 8601 form that XMP requires, e.g. 2024-01-31T15:45:00+01:00.
		/// </summary>
		internal static string ToPDFSupportedTime(DateTime date)
		{
			TimeSpan offset = TimeZone.CurrentTimeZone.GetUtcOffset(date);
			string sign = offset < TimeSpan.Zero ? "-" : "+";
			offset = offset.Duration();
			return string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-ddTHH:mm:ss}{1}{2:00}:{3:00}",
				date, sign, offset.Hours, offset.Minutes);
		}

		/// <summary>
		/// Reads a PDF date. Every field after the year is optional (month and day default to 1,
		/// the time to 0); with an offset (Z, +HH'mm' or -HH'mm') the result is converted to
		/// local time, without one it is taken as local time. A string that is no PDF date gives
		/// DateTime.MinValue.
		/// </summary>
		internal static DateTime ToDateTime(string pdfDate)
		{
			if (pdfDate == null)
			{
				return DateTime.MinValue;
			}
			string s = pdfDate.Trim();
			if (s.StartsWith("D:"))
			{
				s = s.Substring(2);
			}
			int pos = 0;
			int year = ReadNumber(s, ref pos, 4, -1);
			if (year < 1)
			{
				return DateTime.MinValue;
			}
			int month = ReadNumber(s, ref pos, 2, 1);
			int day = ReadNumber(s, ref pos, 2, 1);
			int hour = ReadNumber(s, ref pos, 2, 0);
			int minute = ReadNumber(s, ref pos, 2, 0);
			int second = ReadNumber(s, ref pos, 2, 0);
			try
			{
				DateTime date = new DateTime(year, Math.Max(1, Math.Min(12, month)), 1, Math.Min(23, hour), Math.Min(59, minute), Math.Min(59, second));
				date = date.AddDays(Math.Max(1, Math.Min(DateTime.DaysInMonth(year, date.Month), day)) - 1);
				if (pos < s.Length)
				{
					char o = s[pos];
					if (o == 'Z' || o == 'z')
					{
						return DateTime.SpecifyKind(date, DateTimeKind.Utc).ToLocalTime();
					}
					if (o == '+' || o == '-')
					{
						pos++;
						int offHours = ReadNumber(s, ref pos, 2, 0);
						if (pos < s.Length && s[pos] == '\'')
						{
							pos++;
						}
						int offMinutes = ReadNumber(s, ref pos, 2, 0);
						TimeSpan offset = new TimeSpan(offHours, offMinutes, 0);
						DateTime utc = o == '+' ? date - offset : date + offset;
						return DateTime.SpecifyKind(utc, DateTimeKind.Utc).ToLocalTime();
					}
				}
				return date;
			}
			catch (ArgumentException)
			{
				return DateTime.MinValue;
			}
		}

		/// <summary>
		/// Text of a stream: UTF-16BE when it starts with the FE FF mark, otherwise UTF-8 (a UTF-8
		/// mark is skipped).
		/// </summary>
		internal static string GetUtf8String(byte[] data)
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
			return Encoding.UTF8.GetString(data);
		}

		/// <summary>
		/// Reads up to count digits at pos; gives defaultValue when no digit is there.
		/// </summary>
		private static int ReadNumber(string s, ref int pos, int count, int defaultValue)
		{
			int start = pos;
			int value = 0;
			while (pos < s.Length && pos - start < count && char.IsDigit(s[pos]))
			{
				value = value * 10 + (s[pos] - '0');
				pos++;
			}
			return pos == start ? defaultValue : value;
		}
	}
}
