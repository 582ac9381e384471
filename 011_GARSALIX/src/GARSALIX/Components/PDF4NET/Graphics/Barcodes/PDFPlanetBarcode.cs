/*
 * Encodes 12 or 14 digits as a height-modulated Planet barcode between '*' frame bars, appending a
 * check digit computed from the digit sum. The symbol elements are Barcode128Symbol instances
 * holding per-digit bar arrays for the height-modulated base.
 */
namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	using System.Drawing;
	
	public class PDFPlanetBarcode : PDFHeightModulatedBarcode
	{
		public PDFPlanetBarcode():base()
		{
		}

		public PDFPlanetBarcode(string data, double left, double top):base(data, left, top)
		{
		}

		public PDFPlanetBarcode(string data):this(data,0, 0)
		{
		}
		
		protected override void Initialize()
		{
			// base.Initialize runs first so the assignments below override its defaults.
			base.Initialize();
			this.startSymbol = '*';
			this.stopSymbol = '*';
			this.enableCheckSum = true;
			this.allowedSymbols = "0123456789";
			this.requiredLength = new int[]{12, 14};
			// Each digit has five bars. A 2 and a 1 are the two bar heights, and every digit has
			// exactly three 2s.
			barcodeSymbols['0'] = new Barcode128Symbols.Barcode128Symbol('0', 0, new byte[] { 1, 1, 2, 2, 2 });
			barcodeSymbols['1'] = new Barcode128Symbols.Barcode128Symbol('1', 1, new byte[] { 2, 2, 2, 1, 1 });
			barcodeSymbols['2'] = new Barcode128Symbols.Barcode128Symbol('2', 2, new byte[] { 2, 2, 1, 2, 1 });
			barcodeSymbols['3'] = new Barcode128Symbols.Barcode128Symbol('3', 3, new byte[] { 2, 2, 1, 1, 2 });
			barcodeSymbols['4'] = new Barcode128Symbols.Barcode128Symbol('4', 4, new byte[] { 2, 1, 2, 2, 1 });
			barcodeSymbols['5'] = new Barcode128Symbols.Barcode128Symbol('5', 5, new byte[] { 2, 1, 2, 1, 2 });
			barcodeSymbols['6'] = new Barcode128Symbols.Barcode128Symbol('6', 6, new byte[] { 2, 1, 1, 2, 2 });
			barcodeSymbols['7'] = new Barcode128Symbols.Barcode128Symbol('7', 7, new byte[] { 1, 2, 2, 2, 1 });
			barcodeSymbols['8'] = new Barcode128Symbols.Barcode128Symbol('8', 8, new byte[] { 1, 2, 2, 1, 2 });
			barcodeSymbols['9'] = new Barcode128Symbols.Barcode128Symbol('9', 9, new byte[] { 1, 2, 1, 2, 2 });
			// The '*' frame bar has check value 0 and is not an allowed data symbol.
			barcodeSymbols['*'] = new Barcode128Symbols.Barcode128Symbol('*', 0, new byte[] { 2 });
		}

		protected internal override char[] GetCheckSumSymbols()
		{
			if (this.enableCheckSum)
			{
				char[] checkSymbols = new char[1];
				int checkSum = 0;
				// A plain sum, so the right-to-left order doesn't change the result.
				for (int i = data.Length - 1; i >= 0; i--)
				{
					int value = data[i] - 48;
					checkSum += value;
				}
				// Example for data 123456789012: the digits sum to 48, 48 % 10 = 8, so the check
				// digit is '2'. A sum ending in 0 is special-cased because 10 - 0 would give char
				// 58, which is not a digit.
				if ((checkSum % 10) == 0)
				{
					checkSymbols[0] = '0';
				}
				else
				{
					checkSymbols[0] = (char)(48 + (10 - (checkSum % 10)));
				}
				return checkSymbols;
			}
			return null;
		}
	}
}
