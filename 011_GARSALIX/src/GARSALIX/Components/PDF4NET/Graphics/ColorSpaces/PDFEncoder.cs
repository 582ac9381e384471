using System.Globalization;
using System.Text;

namespace GARSALIX.Components.PDF4NET.Graphics.ColorSpaces
{
	/// <summary>
	/// Turns colorant names into the text of PDF name objects and back. A name holds only regular
	/// printable ASCII characters; every other byte of the UTF-8 text, and '#' itself, is written
	/// as '#' followed by two hex digits.
	/// </summary>
	internal static class PDFEncoder
	{
		private const string Delimiters = "()<>[]{}/%#";

		/// <summary>
		/// Encodes a colorant name, without the leading '/'. "Cyan Blue" gives "Cyan#20Blue".
		/// </summary>
		public static string EncodeString(string value)
		{
			if (value == null)
			{
				return "";
			}
			byte[] bytes = Encoding.UTF8.GetBytes(value);
			StringBuilder sb = new StringBuilder(bytes.Length);
			for (int i = 0; i < bytes.Length; i++)
			{
				byte b = bytes[i];
				if (b < 0x21 || b > 0x7E || Delimiters.IndexOf((char)b) != -1)
				{
					sb.AppendFormat(CultureInfo.InvariantCulture, "#{0:X2}", b);
				}
				else
				{
					sb.Append((char)b);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Decodes the text of a name, without the leading '/': "#xx" sequences become the bytes
		/// they stand for, read as UTF-8. A '#' not followed by two hex digits is kept as is.
		/// </summary>
		public static string DecodeString(string value)
		{
			if (value == null)
			{
				return "";
			}
			System.Collections.Generic.List<byte> bytes = new System.Collections.Generic.List<byte>(value.Length);
			for (int i = 0; i < value.Length; i++)
			{
				int code;
				if (value[i] == '#' && i + 2 < value.Length &&
					int.TryParse(value.Substring(i + 1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
				{
					bytes.Add((byte)code);
					i += 2;
				}
				else
				{
					bytes.AddRange(Encoding.UTF8.GetBytes(value[i].ToString()));
				}
			}
			return Encoding.UTF8.GetString(bytes.ToArray());
		}
	}
}
