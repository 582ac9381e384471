
namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
    /// <summary>
    /// Represents a UPC-A Barcode
    /// </summary>
    public class PDFUPCABarcode : PDFEANBarcode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PDFUPCABarcode"/> class.
        /// </summary>
        public PDFUPCABarcode()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFUPCABarcode"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="left">The left.</param>
        /// <param name="top">The top.</param>
        public PDFUPCABarcode(string data, double left, double top)
            : base(data, left, top)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFUPCABarcode"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public PDFUPCABarcode(string data)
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
            base.Initialize();

            this.separateCheckDigit = true;
            this.splitData = true;
            // Eleven digits are entered and the check digit makes twelve.
            this.requiredLength = new int[] { 11 };

            this.groupEncodeCount = 6;
            this.groupDisplayCount = 5;
        }

        protected override string GetBarcodeText()
        {
            char[] checkSum = null;
            string checkChar = "";

            // When checksums are disabled the text holds only the 11 data digits.
            if (this.enableCheckSum)
            {
                checkSum = this.GetCheckSumSymbols();
                checkChar += checkSum[0];
            }

            return this.data + checkChar;
        }

        /// <summary>
        /// Returns the symbols corresponding to the original Data, using the 
        /// selected encoding strategy.
        /// </summary>
        /// <returns>The actual (coded) Data to Render</returns>
        protected override string GetBarcodeSymbols()
        {
            string start = this.startSymbol == '\0' || !this.displayStartStopSymbols ? "" : new string(this.startSymbol, 1);
            string end = this.stopSymbol == '\0' || !this.displayStartStopSymbols ? "" : new string(this.stopSymbol, 1);
            string originalData = this.GetBarcodeText();
            // A leading "0" is added in front of the text so the twelve UPC-A digits are encoded
            // as a 13-digit EAN with number system 0.
            string szBarcodeSymbols = start + this.GetDataToEncode("0" + originalData) + end;

            return szBarcodeSymbols;
        }
    }
}
