using PDFBarcodeSymbol = BarcodeSymbols.BarcodeSymbolElement;

namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
    /// <summary>
    /// Represents a German PZN(Pharmazentralnummer) Barcode
    /// </summary>
    public class PDFPZNBarcode : PDFCode39Barcode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PDFPZNBarcode"/> class.
        /// </summary>
        public PDFPZNBarcode()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFPZNBarcode"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="left">The left.</param>
        /// <param name="top">The top.</param>
        public PDFPZNBarcode(string data, double left, double top)
            : this()
        {
            // Data is assigned through the property rather than the field, so whatever the base
            // setter does with it applies here too; left and top are stored directly.
            this.Data = data;
            this.left = left;
            this.top = top;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFPZNBarcode"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public PDFPZNBarcode(string data)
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

            // PZN data is six digits only; the check digit is appended afterwards and is not part
            // of the input.
            this.allowedSymbols = "0123456789";
            this.requiredLength = new int[] { 6 };
            this.displayCheckSum = true;
        }



        /// <summary>
        /// Gets the check sum symbols.
        /// </summary>
        /// <returns></returns>
        internal protected override char[] GetCheckSumSymbols()
        {
            // Weights start at 2 and rise by one per digit, so six digits are weighted 2 to 7. For
            // 123456 the sum is 2+6+12+20+30+42 = 112, and 112 % 11 gives a check digit of 2.
            int checkSum = 0;
            int index = 2;
            string dataForChecking = this.GetDataToEncode(this.data);
            for (int i = 0; i < dataForChecking.Length; i++)
            {
                // Each digit's weight comes from its symbol's CheckValue rather than from
                // subtracting '0', so the symbol table must map each digit to its numeric value.
                PDFBarcodeSymbol barcodeSymbol = (PDFBarcodeSymbol)this.barcodeSymbols[dataForChecking[i]];
                checkSum += barcodeSymbol.CheckValue * index;
                index++;
            }
            checkSum = checkSum % 11;
            // A remainder of 10 has no single-digit symbol, so null is returned and no check digit
            // is produced.
            if (checkSum != 10)
            {
                char symbol = this.GetSymbolByValue(checkSum);
                if (symbol != '\0')
                {
                    return new char[] { symbol };
                }
            }

            return null;
        }

        protected override string GetBarcodeSymbols()
        {
            string barcodeSymbols = base.GetBarcodeSymbols();
            // A dash is inserted at position 1, just after the leading symbol, so that it is
            // encoded as part of the bars.
            barcodeSymbols = barcodeSymbols.Insert(1, "-");
            return barcodeSymbols;
        }
        protected override string GetBarcodeText()
        {
            char delimiter = '\0';
            char[] checkSumSymbols;
            if (this.displayCheckSum)
            {
                checkSumSymbols = this.GetCheckSumSymbols();
                if (checkSumSymbols != null)
                {
                    delimiter = checkSumSymbols[0];
                }
            }
            // The printed text always starts with the "PZN-" prefix, and the check digit is
            // appended only when it exists.
            string displayData = "PZN-" + this.data;
            if (delimiter != 0)
            {
                displayData += delimiter;
            }
            return displayData;
        }
    }
}
