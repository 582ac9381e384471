using PDFBarcodeSymbol = BarcodeSymbols.BarcodeSymbolElement;

namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
    /// <summary>
    /// Represents a UPC-E Barcode
    /// </summary>
    public class PDFUPCEBarcode : PDFEANBarcode
    {
        /// <summary>
        /// Parity patterns selected by number system and check digit.
        /// </summary>
        private byte[][] table1;

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFUPCEBarcode"/> class.
        /// </summary>
        public PDFUPCEBarcode()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFUPCEBarcode"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="left">The left.</param>
        /// <param name="top">The top.</param>
        public PDFUPCEBarcode(string data, double left, double top)
            : base(data, left, top)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFUPCEBarcode"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public PDFUPCEBarcode(string data)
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
            this.splitData = false;
            // The input is the number-system digit followed by six digits; the check digit is
            // computed from the expanded UPC-A form.
            this.requiredLength = new int[] { 7 };

            // Row index = check digit, plus 10 when the number system is 1. A value of 16 in a row
            // shifts that digit into the second symbol set.
            this.table1 = new byte[20][];
            this.table1[0] = new byte[] { 16, 16, 16, 0, 0, 0 };
            this.table1[1] = new byte[] { 16, 16, 0, 16, 0, 0 };
            this.table1[2] = new byte[] { 16, 16, 0, 0, 16, 0 };
            this.table1[3] = new byte[] { 16, 16, 0, 0, 0, 16 };
            this.table1[4] = new byte[] { 16, 0, 16, 16, 0, 0 };
            this.table1[5] = new byte[] { 16, 0, 0, 16, 16, 0 };
            this.table1[6] = new byte[] { 16, 0, 0, 0, 16, 16 };
            this.table1[7] = new byte[] { 16, 0, 16, 0, 16, 0 };
            this.table1[8] = new byte[] { 16, 0, 16, 0, 0, 16 };
            this.table1[9] = new byte[] { 16, 0, 0, 16, 0, 16 };
            this.table1[10] = new byte[] { 0, 0, 0, 16, 16, 16 };
            this.table1[11] = new byte[] { 0, 0, 16, 0, 16, 16 };
            this.table1[12] = new byte[] { 0, 0, 16, 16, 0, 16 };
            this.table1[13] = new byte[] { 0, 0, 16, 16, 16, 0 };
            this.table1[14] = new byte[] { 0, 16, 0, 0, 16, 16 };
            this.table1[15] = new byte[] { 0, 16, 16, 0, 0, 16 };
            this.table1[16] = new byte[] { 0, 16, 16, 16, 0, 0 };
            this.table1[17] = new byte[] { 0, 16, 0, 16, 0, 16 };
            this.table1[18] = new byte[] { 0, 16, 0, 16, 16, 0 };
            this.table1[19] = new byte[] { 0, 16, 16, 0, 16, 0 };

            // This adds an extra symbol under character 0xFF.
            this.barcodeSymbols[(char)0xFF] = new PDFBarcodeSymbol((char)0xFF, 0, new byte[] { 0, 1, 1, 1, 1, 1, 1 });
        }

        protected override string GetBarcodeText()
        {
            string esop = this.convertUPCEtoUPCA(this.data);
            char[] checkSum = this.GetCheckSumSymbols(esop);
            string checkChar = new string(checkSum);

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

            // The number-system digit is dropped from the bars because it is carried by the parity
            // pattern instead.
            string szBarcodeSymbols = start + this.GetDataToEncode(this.data.Substring(1)) + end;

            return szBarcodeSymbols;
        }

        /// <summary>
        /// Gets the data to encode.
        /// </summary>
        /// <param name="originalData">The original data.</param>
        /// <returns></returns>
        protected override string GetDataToEncode(string originalData)
        {
            System.Text.StringBuilder str = new System.Text.StringBuilder();

            string upca = this.convertUPCEtoUPCA(this.data);
            char[] checkSum = this.GetCheckSumSymbols(upca);

            int value = checkSum[0] - '0';
            // Number system 0 selects rows 0 to 9 and number system 1 selects rows 10 to 19;
            // ValidateData allows only these two leading digits.
            value = (this.data[0] == '0' ? value - 0 : value + 10);

            byte[] item = this.table1[value];

            for (int i = 0; i < originalData.Length; i++)
            {
                int code = originalData[i] - '0';
                // Each digit is offset by 0 or 16 according to the parity row, so originalData
                // must hold at most six digits.
                str.Append((char)(code + item[i]));
            }

            return str.ToString();
        }

        private string convertUPCEtoUPCA(string eSop)
        {
            string szOriginalData = "";
            // The last digit chooses how the six digits expand to UPC-A. For example, 0123450
            // expands to 0 + "12" + "0" + "0000" + "345", giving 012000000345.
            if (eSop[6] == '0' || eSop[6] == '1' || eSop[6] == '2')
            {
                szOriginalData = eSop.Substring(1, 2) + eSop.Substring(6, 1) + "0000" + eSop.Substring(3, 3);
            }
            if (eSop[6] == '3')
            {
                szOriginalData = eSop.Substring(1, 3) + "00000" + eSop.Substring(4, 2);
            }
            if (eSop[6] == '4')
            {
                szOriginalData = eSop.Substring(1, 4) + "00000" + eSop.Substring(5, 1);
            }
            if (eSop[6] == '5' || eSop[6] == '6' || eSop[6] == '7' || eSop[6] == '8' || eSop[6] == '9')
            {
                szOriginalData = eSop.Substring(1, 5) + "0000" + eSop.Substring(6, 1);
            }

            // The number-system digit stays at the front, so the result has 11 digits, which is
            // what the UPC-A checksum expects.
            return eSop.Substring(0, 1) + szOriginalData;
        }

        /// <summary>
        /// Validates that raw data adheres to the family restrictions
        /// </summary>
        /// <param name="rawData">The raw data to encode in the Barcode.</param>
        /// <returns>true if the data is valid for the barcode type, false otherwise</returns>
        protected internal override bool ValidateData(string rawData)
        {
            bool basicVerification = base.ValidateData(rawData);

            // Only number systems 0 and 1 have parity rows in table1.
            if (basicVerification && (rawData[0] != '0' && rawData[0] != '1'))
                basicVerification = false;

            return basicVerification;
        }
    }
}
