namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	/// <summary>
	/// Helpers shared by the Code 128 barcodes.
	/// </summary>
	internal static class BarcodeHelper
	{
		/// <summary>
		/// True when the data holds no character to encode, only the Code 128 function symbols
		/// FNC1-FNC4 ('\xF0'-'\xF3') and SHIFT ('\xF4'). Empty or null data counts as true.
		/// </summary>
		public static bool IsOnlySpecialSymbols(string data)
		{
			if (data == null)
			{
				return true;
			}
			for (int i = 0; i < data.Length; i++)
			{
				if (data[i] < '\xF0' || data[i] > '\xF4')
				{
					return false;
				}
			}
			return true;
		}
	}
}
