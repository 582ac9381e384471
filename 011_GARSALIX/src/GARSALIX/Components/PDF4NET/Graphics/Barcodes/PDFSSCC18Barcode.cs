
namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
    /// <summary>
    /// Represents an SSCC-18 Barcode using Code 128C symbology
    /// </summary>
    public class PDFSSCC18Barcode : PDFCode128CBarcode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PDFSSCC18Barcode"/>.
        /// </summary>
        public PDFSSCC18Barcode()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFSSCC18Barcode"/>.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="left">The left.</param>
        /// <param name="top">The top.</param>
        public PDFSSCC18Barcode(string data, double left, double top)
            : base(data, left, top)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFSSCC18Barcode"/>.
        /// </summary>
        /// <param name="data">The data.</param>
        public PDFSSCC18Barcode(string data)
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

            this.allowedSymbols = "0123456789";
            // Seventeen digits are entered here; the check digit brings the total to 18.
            this.requiredLength = new int[] { 17 };
            this.displayCheckSum = true;
            this.enableCheckSum = true;
        }

        /// <summary>
        /// Gets the check sum symbols.
        /// </summary>
        /// <returns></returns>
        internal protected override char[] GetCheckSumSymbols()
        {
            if (this.enableCheckSum)
            {
                char[] ck = new char[1];
                int sum = 0;
                bool type = true;

                // This uses the same alternating 3,1 weighting from the right as SCC-14, applied
                // to 17 digits.
                for (int i = data.Length - 1; i >= 0; i--)
                {
                    int factor = type ? 3 : 1;
                    int val = data[i] - '0';

                    sum += val * factor;

                    type = !type;
                }

                if (sum % 10 == 0)
                    ck[0] = '0';
                else
                    ck[0] = (char)('0' + (10 - (sum % 10)));

                return ck;
            }

            return null;
        }




        protected override string GetBarcodeText()
        {
            string delimiter = "";
            if (this.displayCheckSum)
            {
                char[] checkSumSymbols = this.GetCheckSumSymbols();
                if (checkSumSymbols != null)
                {
                    delimiter = new string(checkSumSymbols[0], 1);
                }
            }
            // "(00)" is printed in front of the data, and the encoded symbols carry "00" right
            // after FNC1.
            return "(00)" + this.data + delimiter;
        }

        protected override string GetBarcodeSymbols()
        {
            string start = this.startSymbol == '\0' || !this.displayStartStopSymbols ? "" : new string(this.startSymbol, 1);
            string end = this.stopSymbol == '\0' || !this.displayStartStopSymbols ? "" : new string(this.stopSymbol, 1);
            string FNC1 = new string('ð', 1);
            char[] checkSumChars = this.GetCheckSumSymbols();
            // If checksums are disabled, GetCheckSumSymbols returns null, and no check digit is
            // encoded.
            string CheckSum = checkSumChars == null ? "" : new string(checkSumChars[0], 1);
            string szBarcodeSymbols = start + FNC1 + "00" + this.data + CheckSum + end;
            return szBarcodeSymbols;
        }

    }
}
