using System;

namespace Vallator.Core
{
	/// <summary>
	/// Base32 text (RFC 4648 alphabet A-Z 2-7, no padding needed) to bytes.
	/// </summary>
	public static class Base32Converter
	{
		private const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

		/// <summary>
		/// The bytes the Base32 text stands for; letters may be in either case, '=' padding is ignored.
		/// Throws FormatException on any other character.
		/// </summary>
		public static byte[] FromBase32String(this string base32)
		{
			if (base32 == null) throw new ArgumentNullException("base32");
			string text = base32.TrimEnd('=').ToUpperInvariant();
			byte[] result = new byte[text.Length * 5 / 8];
			int buffer = 0;
			int bitsInBuffer = 0;
			int index = 0;
			foreach (char c in text)
			{
				int value = Alphabet.IndexOf(c);
				if (value < 0) throw new FormatException(string.Format("'{0}' is not a Base32 character", c));
				buffer = (buffer << 5) | value;
				bitsInBuffer += 5;
				if (bitsInBuffer >= 8)
				{
					bitsInBuffer -= 8;
					if (index < result.Length) result[index++] = (byte)(buffer >> bitsInBuffer);
					buffer &= (1 << bitsInBuffer) - 1;
				}
			}
			return result;
		}
	}
}
