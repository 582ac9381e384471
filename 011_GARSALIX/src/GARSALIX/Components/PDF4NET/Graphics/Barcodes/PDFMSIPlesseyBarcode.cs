/*
 * Encodes decimal digits as MSI Plessey bars with no gap between characters. Initialize fills
 * barcodeSymbols with the ten digits and distinct start and stop elements. GetCheckSumSymbols adds
 * a modulo-11 check value that can take one or two characters.
 */
namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	using System.Drawing;
	
	public class PDFMSIPlesseyBarcode : PDFUnidimensionalBarcode
	{
		public PDFMSIPlesseyBarcode():base()
		{
		}
		
		public PDFMSIPlesseyBarcode(string data, double left, double top):base(data, left, top)
		{
		}

		public PDFMSIPlesseyBarcode(string data):this(data,0, 0)
		{
		}
		
		/// <summary>
		/// Doesn't call base.Initialize, so the symbol table, the checksum flag and the zero
		/// intercharacter gap are all set here.
		/// </summary>
		protected override void Initialize()
		{
			this.startSymbol = 'þ';
			this.stopSymbol = 'ÿ';
			this.enableCheckSum = true;
			this.allowedSymbols = "0123456789";
			this.intercharacterGapSize = 0;
            barcodeSymbols['0'] = new BarcodeSymbols.BarcodeSymbolElement('0', 0, new byte[] { 1, 2, 1, 2, 1, 2, 1, 2 });
            barcodeSymbols['1'] = new BarcodeSymbols.BarcodeSymbolElement('1', 1, new byte[] { 1, 2, 1, 2, 1, 2, 2, 1 });
            barcodeSymbols['2'] = new BarcodeSymbols.BarcodeSymbolElement('2', 2, new byte[] { 1, 2, 1, 2, 2, 1, 1, 2 });
            barcodeSymbols['3'] = new BarcodeSymbols.BarcodeSymbolElement('3', 3, new byte[] { 1, 2, 1, 2, 2, 1, 2, 1 });
            barcodeSymbols['4'] = new BarcodeSymbols.BarcodeSymbolElement('4', 4, new byte[] { 1, 2, 2, 1, 1, 2, 1, 2 });
            barcodeSymbols['5'] = new BarcodeSymbols.BarcodeSymbolElement('5', 5, new byte[] { 1, 2, 2, 1, 1, 2, 2, 1 });
            barcodeSymbols['6'] = new BarcodeSymbols.BarcodeSymbolElement('6', 6, new byte[] { 1, 2, 2, 1, 2, 1, 1, 2 });
            barcodeSymbols['7'] = new BarcodeSymbols.BarcodeSymbolElement('7', 7, new byte[] { 1, 2, 2, 1, 2, 1, 2, 1 });
            barcodeSymbols['8'] = new BarcodeSymbols.BarcodeSymbolElement('8', 8, new byte[] { 2, 1, 1, 2, 1, 2, 1, 2 });
            barcodeSymbols['9'] = new BarcodeSymbols.BarcodeSymbolElement('9', 9, new byte[] { 2, 1, 1, 2, 1, 2, 2, 1 });
            barcodeSymbols['þ'] = new BarcodeSymbols.BarcodeSymbolElement('þ', 0, new byte[] { 2, 1 });
            barcodeSymbols['ÿ'] = new BarcodeSymbols.BarcodeSymbolElement('ÿ', 0, new byte[] { 1, 2, 1 });
        }

		protected internal override char[] GetCheckSumSymbols()
		{
			if (this.enableCheckSum)
			{
				char[] checkSymbols = new char[1];
				int checkSum = 0;
				// Weights run 2, 3, 4, 5, 6, 7 from the rightmost digit and then wrap back to 2.
				int weightFactor = 2;
				for (int i = data.Length - 1; i >= 0; i--)
				{
					int value = data[i] - 48;
					checkSum += value * weightFactor;
					weightFactor++;
					if (weightFactor > 7)
					{
						weightFactor = 2;
					}
				}
				// Example for data 1234: working from the right, 4*2 + 3*3 + 2*4 + 1*5 = 30 and 30
				// % 11 = 8, so the check digit is (char)(48 + 3) = '3'. A remainder of 0 is
				// special-cased because 11 - 0 would give the non-digit char 59.
				if ((checkSum % 11) == 0)
				{
					checkSymbols[0] = '0';
				}
				else if ((checkSum % 11) == 1)
				{
					// A check value of ten is written as the two digits '1' and '0'.
					checkSymbols = new char[] { '1', '0' };
				}
				else
				{
					checkSymbols[0] = (char)(48 + (11 - (checkSum % 11)));
				}
				return checkSymbols;
			}
			// When the checksum is disabled, null is returned instead of an empty array.
			return null;
		}
	}
}
