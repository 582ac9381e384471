
namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
    /// <summary>
    /// Represents an SCC-14 Barcode using Code 128C symbology
    /// </summary>
    public class PDFSCC14Barcode : PDFCode128CBarcode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PDFSCC14Barcode"/>.
        /// </summary>
        public PDFSCC14Barcode()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFSCC14Barcode"/>.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="left">The left.</param>
        /// <param name="top">The top.</param>
        public PDFSCC14Barcode(string data, double left, double top)
            : base(data, left, top)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFSCC14Barcode"/>.
        /// </summary>
        /// <param name="data">The data.</param>
        public PDFSCC14Barcode(string data)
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
            // Thirteen digits are entered here; the check digit computed below turns them into the
            // 14-digit SCC-14.
            this.requiredLength = new int[] { 13 };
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

                // Weights alternate 3,1,3,... starting from the rightmost digit. For 0000000000001
                // the sum is 3, so the check digit is 10 - 3 = 7.
                for (int i = data.Length - 1; i >= 0; i--)
                {
                    int factor = type ? 3 : 1;
                    // This assumes every character is a digit, because the value is taken as an
                    // offset from '0'.
                    int val = data[i] - '0';

                    sum += val * factor;

                    type = !type;
                }

                // A sum that is a multiple of 10 gives check digit 0, since 10 - 0 would not fit
                // in one digit.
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
            // "(01)" is the printed label only; the encoded form carries "01" after FNC1 instead.
            return "(01)" + this.data + delimiter;
        }

        protected override string GetBarcodeSymbols()
        {
            string start = this.startSymbol == '\0' || !this.displayStartStopSymbols ? "" : new string(this.startSymbol, 1);
            string end = this.stopSymbol == '\0' || !this.displayStartStopSymbols ? "" : new string(this.stopSymbol, 1);
            // 'ð' is the character this symbology uses for FNC1, which has to come right after the
            // start symbol in the encoded data.
            string FNC1 = new string('ð', 1);
            char[] checkSumChars = this.GetCheckSumSymbols();
            // GetCheckSumSymbols returns null when enableCheckSum is false, and then no check
            // digit is encoded.
            string CheckSum = checkSumChars == null ? "" : new string(checkSumChars[0], 1);
            string szBarcodeSymbols = start + FNC1 + "01" + this.data + CheckSum + end;
            return szBarcodeSymbols;
        }
    }
}
