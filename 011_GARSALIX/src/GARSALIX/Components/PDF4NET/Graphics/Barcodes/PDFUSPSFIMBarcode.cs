using PDFBarcodeSymbol = BarcodeSymbols.BarcodeSymbolElement;

namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
    /// <summary>
    /// Represents a USPS-FIM Postnet Barcode
    /// </summary>
    public class PDFUSPSFIMBarcode : PDFUnidimensionalBarcode
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFUSPSFIMBarcode"/> class.
        /// </summary>
        public PDFUSPSFIMBarcode()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFUSPSFIMBarcode"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="left">The left.</param>
        /// <param name="top">The top.</param>
        public PDFUSPSFIMBarcode(string data, double left, double top)
            : base(data, left, top)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFUSPSFIMBarcode"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public PDFUSPSFIMBarcode(string data)
            : this(data, 0, 0)
        {
        }

        /// <summary>
        /// Initializes this object and its dependent member variables. Inherited classes that
        /// override members should also override this method to ensure custom properties are
        /// set correctly.
        /// </summary>
        protected override void Initialize()
        {
            // FIM marks have no start or stop symbol and no checksum, and they print no text.
            this.startSymbol = '\0';
            this.stopSymbol = '\0';
            this.enableCheckSum = false;
            this.displayCheckSum = false;

            // Exactly one of the four letters is accepted.
            this.allowedSymbols = "ABCD";
            this.intercharacterGapSize = 0;
            this.requiredLength = new int[] { 1 };
            this.dataDisplayLocation = BarcodeTextLocation.None;

            // The patterns give alternating bar and space widths; each one is symmetric, so it
            // reads the same in either direction.
            this.barcodeSymbols['A'] = new PDFBarcodeSymbol('A', 0, new byte[] { 1, 1, 1, 5, 1, 5, 1, 1, 1 });
            this.barcodeSymbols['B'] = new PDFBarcodeSymbol('B', 1, new byte[] { 1, 3, 1, 1, 1, 3, 1, 1, 1, 3, 1 });
            this.barcodeSymbols['C'] = new PDFBarcodeSymbol('C', 2, new byte[] { 1, 1, 1, 3, 1, 3, 1, 3, 1, 1, 1 });
            this.barcodeSymbols['D'] = new PDFBarcodeSymbol('D', 3, new byte[] { 1, 1, 1, 1, 1, 3, 1, 3, 1, 1, 1, 1, 1 });
        }


    }
}
