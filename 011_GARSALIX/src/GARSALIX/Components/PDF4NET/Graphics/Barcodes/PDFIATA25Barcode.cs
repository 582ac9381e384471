/*
 * Configures the Code 2 of 5 base class as an IATA 2 of 5 symbology that accepts only decimal
 * digits. Initialize fills the shared barcodeSymbols table with one element per digit plus
 * separate start and stop elements, and sets a wide-to-narrow ratio of 2. The constructors only
 * forward data and position, so everything specific to this symbology comes from that table and
 * those fields.
 */
namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
    public class PDFIATA25Barcode : PDFCode25Barcode
    {
        public PDFIATA25Barcode()
            : base()
        {
        }

        public PDFIATA25Barcode(string data, double left, double top)
            : base(data, left, top)
        {
        }

        public PDFIATA25Barcode(string data)
            : this(data, 0, 0)
        {
        }

        /// <summary>
        /// Does not call base.Initialize, so every setting this symbology needs is assigned here.
        /// Each digit's check value equals its numeric value.
        /// </summary>
        protected override void Initialize()
        {
            this.startSymbol = 'þ';
            this.stopSymbol = 'ÿ';
            allowedSymbols = "0123456789";
            this.wideToNarrowRatio = 2;
            barcodeSymbols['0'] =
                new BarcodeSymbols.BarcodeSymbolElement('0', 0,
                    new byte[] { 1, 1, 1, 1, 2, 1, 2, 1, 1 });
            barcodeSymbols['1'] =
                new BarcodeSymbols.BarcodeSymbolElement('1', 1,
                    new byte[] { 2, 1, 1, 1, 1, 1, 1, 1, 2 });
            barcodeSymbols['2'] =
                new BarcodeSymbols.BarcodeSymbolElement('2', 2,
                    new byte[] { 1, 1, 2, 1, 1, 1, 1, 1, 2 });
            barcodeSymbols['3'] =
                new BarcodeSymbols.BarcodeSymbolElement('3', 3,
                    new byte[] { 2, 1, 2, 1, 1, 1, 1, 1, 1 });
            barcodeSymbols['4'] =
                new BarcodeSymbols.BarcodeSymbolElement('4', 4,
                    new byte[] { 1, 1, 1, 1, 2, 1, 1, 1, 2 });
            barcodeSymbols['5'] =
                new BarcodeSymbols.BarcodeSymbolElement('5', 5,
                    new byte[] { 2, 1, 1, 1, 2, 1, 1, 1, 1 });
            barcodeSymbols['6'] =
                new BarcodeSymbols.BarcodeSymbolElement('6', 6,
                    new byte[] { 1, 1, 2, 1, 2, 1, 1, 1, 1 });
            barcodeSymbols['7'] =
                new BarcodeSymbols.BarcodeSymbolElement('7', 7,
                    new byte[] { 1, 1, 1, 1, 1, 1, 2, 1, 2 });
            barcodeSymbols['8'] =
                new BarcodeSymbols.BarcodeSymbolElement('8', 8,
                    new byte[] { 2, 1, 1, 1, 1, 1, 2, 1, 1 });
            barcodeSymbols['9'] =
                new BarcodeSymbols.BarcodeSymbolElement('9', 9,
                    new byte[] { 1, 1, 2, 1, 1, 1, 2, 1, 1 });
            // The start and stop characters get their own entries with check value 0 and shorter
            // bar arrays than the digits. They sit outside allowedSymbols, so they can't appear in
            // the user's data.
            barcodeSymbols['þ'] =
                new BarcodeSymbols.BarcodeSymbolElement('þ', 0,
                    new byte[] { 1, 1, 1, });
            barcodeSymbols['ÿ'] =
                new BarcodeSymbols.BarcodeSymbolElement('ÿ', 0,
                    new byte[] { 2, 1, 1, });
        }
    }
}
