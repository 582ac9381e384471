namespace GARSALIX.Components.PDF4NET.Graphics.Fonts
{
	/// <summary>
	/// Tells the script of a character, so CJK text can be broken between any two ideographs.
	/// </summary>
	internal static class StringUtility
	{
		internal enum CharType
		{
			Other,
			Chinese,
			Japanese,
			Korean
		}

		/// <summary>
		/// Script of the first character of text by its Unicode block: kana are Japanese, Hangul
		/// is Korean, the unified ideographs (shared by the three) count as Chinese.
		/// </summary>
		internal static CharType CheckCharType(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return CharType.Other;
			}
			int c = text[0];
			if ((c >= 0x3040 && c <= 0x30FF) || (c >= 0x31F0 && c <= 0x31FF) || (c >= 0xFF66 && c <= 0xFF9F))
			{
				return CharType.Japanese;
			}
			if ((c >= 0x1100 && c <= 0x11FF) || (c >= 0x3130 && c <= 0x318F) || (c >= 0xAC00 && c <= 0xD7AF))
			{
				return CharType.Korean;
			}
			if ((c >= 0x2E80 && c <= 0x2FDF) || (c >= 0x3000 && c <= 0x303F) || (c >= 0x3100 && c <= 0x312F) ||
				(c >= 0x3400 && c <= 0x4DBF) || (c >= 0x4E00 && c <= 0x9FFF) || (c >= 0xF900 && c <= 0xFAFF) ||
				(c >= 0xFF00 && c <= 0xFF65))
			{
				return CharType.Chinese;
			}
			return CharType.Other;
		}
	}
}
