namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	/// <summary>
	/// Code 39 barcode: digits, capital letters and "-. $/+%" between '*' start and stop symbols.
	/// Each symbol has five bars and four spaces, three of them wide. The optional check character
	/// is the sum of the symbol values modulo 43.
	/// </summary>
	public class PDFCode39Barcode : PDFUnidimensionalBarcode
	{
		/// <summary>
		/// Symbol characters in value order, 0 to 42.
		/// </summary>
		private const string SymbolCharacters = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";

		/// <summary>
		/// Patterns in the same order, one bit per element from the first bar on, 1 = wide.
		/// </summary>
		private static readonly int[] SymbolPatterns = new int[] {
			0x034, 0x121, 0x061, 0x160, 0x031, 0x130, 0x070, 0x025, 0x124, 0x064,
			0x109, 0x049, 0x148, 0x019, 0x118, 0x058, 0x00D, 0x10C, 0x04C, 0x01C,
			0x103, 0x043, 0x142, 0x013, 0x112, 0x052, 0x007, 0x106, 0x046, 0x016,
			0x181, 0x0C1, 0x1C0, 0x091, 0x190, 0x0D0, 0x085, 0x184, 0x0C4, 0x0A8,
			0x0A2, 0x08A, 0x02A };

		/// <summary>
		/// Pattern of the '*' start and stop symbol.
		/// </summary>
		private const int StartStopPattern = 0x094;

		/// <summary>
		/// A wide element is 3 modules, a narrow one 1.
		/// </summary>
		private const byte WideElementWidth = 3;

		public PDFCode39Barcode() : base()
		{
		}

		public PDFCode39Barcode(string data, double left, double top) : base(data, left, top)
		{
		}

		public PDFCode39Barcode(string data) : this(data, 0, 0)
		{
		}

		protected override void Initialize()
		{
			this.startSymbol = '*';
			this.stopSymbol = '*';
			this.allowedSymbols = SymbolCharacters;
			for (int i = 0; i < SymbolCharacters.Length; i++)
			{
				this.barcodeSymbols[SymbolCharacters[i]] = new BarcodeSymbols.BarcodeSymbolElement(SymbolCharacters[i], i, GetElementWidths(SymbolPatterns[i]));
			}
			this.barcodeSymbols['*'] = new BarcodeSymbols.BarcodeSymbolElement('*', -1, GetElementWidths(StartStopPattern));
		}

		/// <summary>
		/// Turns a 9-bit pattern into element widths in modules, first bar first.
		/// </summary>
		private static byte[] GetElementWidths(int pattern)
		{
			byte[] widths = new byte[9];
			for (int i = 0; i < 9; i++)
			{
				widths[i] = ((pattern >> (8 - i)) & 1) == 1 ? WideElementWidth : (byte)1;
			}
			return widths;
		}

		protected internal override char[] GetCheckSumSymbols()
		{
			if (!this.enableCheckSum || this.data == null)
			{
				return null;
			}
			string dataToEncode = this.GetDataToEncode(this.data);
			int checkSum = 0;
			for (int i = 0; i < dataToEncode.Length; i++)
			{
				BarcodeSymbols.BarcodeSymbolElement barcodeSymbol = (BarcodeSymbols.BarcodeSymbolElement)this.barcodeSymbols[dataToEncode[i]];
				if (barcodeSymbol != null)
				{
					checkSum += barcodeSymbol.CheckValue;
				}
			}
			return new char[] { SymbolCharacters[checkSum % 43] };
		}
	}
}
