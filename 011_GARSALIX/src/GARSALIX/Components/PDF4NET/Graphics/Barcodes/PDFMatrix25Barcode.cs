/*
 * Configures the Code 2 of 5 base as Matrix 2 of 5 for decimal digits with a wide-to-narrow ratio
 * of 2. A single element keyed by char 255 serves as both the start and the stop symbol.
 */
namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	public class PDFMatrix25Barcode : PDFCode25Barcode
	{
		public PDFMatrix25Barcode():base()
		{
		}

		public PDFMatrix25Barcode(string data, double left, double top):base(data, left, top)
		{
		}

		public PDFMatrix25Barcode(string data):this(data, 0, 0)
		{
		}

		protected override void Initialize()
		{
            this.stopSymbol = this.startSymbol = (char) 255;
            allowedSymbols = "0123456789";
            this.wideToNarrowRatio = 2;
            barcodeSymbols['0'] = new BarcodeSymbols.BarcodeSymbolElement('0', 0, new byte[] { 1, 1, 2, 2, 1 });

            barcodeSymbols['1'] = new BarcodeSymbols.BarcodeSymbolElement('1', 1, new byte[] { 2, 1, 1, 1, 2 });
            barcodeSymbols['2'] = new BarcodeSymbols.BarcodeSymbolElement('2', 2, new byte[] { 1, 2, 1, 1, 2 });
            barcodeSymbols['3'] = new BarcodeSymbols.BarcodeSymbolElement('3', 3, new byte[] { 2, 2, 1, 1, 1 });
            barcodeSymbols['4'] = new BarcodeSymbols.BarcodeSymbolElement('4', 4, new byte[] { 1, 1, 2, 1, 2 });
            barcodeSymbols['5'] = new BarcodeSymbols.BarcodeSymbolElement('5', 5, new byte[] { 2, 1, 2, 1, 1 });
            barcodeSymbols['6'] = new BarcodeSymbols.BarcodeSymbolElement('6', 6, new byte[] { 1, 2, 2, 1, 1 });
            barcodeSymbols['7'] = new BarcodeSymbols.BarcodeSymbolElement('7', 7, new byte[] { 1, 1, 1, 2, 2 });
            barcodeSymbols['8'] = new BarcodeSymbols.BarcodeSymbolElement('8', 8, new byte[] { 2, 1, 1, 2, 1 });
            barcodeSymbols['9'] = new BarcodeSymbols.BarcodeSymbolElement('9', 9, new byte[] { 1, 2, 1, 2, 1 });

            // This is the only non-digit entry. It has check value 0 and is kept out of
            // allowedSymbols, so it never comes from user data.
            barcodeSymbols['\u00ff'] = new BarcodeSymbols.BarcodeSymbolElement('\u00ff', 0, new byte[] { 2, 1, 1, 1, 1 });
		}
	}
}
