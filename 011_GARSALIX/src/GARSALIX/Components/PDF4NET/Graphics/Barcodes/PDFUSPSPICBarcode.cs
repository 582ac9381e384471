using System;

namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
    /// <summary>
    /// Represents a USPS PIC Barcode
    /// </summary>
    public class PDFUSPSPICBarcode : PDFCode128CBarcode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PDFUSPSPICBarcode"/>.
        /// </summary>
        public PDFUSPSPICBarcode()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFUSPSPICBarcode"/>.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="left">The left.</param>
        /// <param name="top">The top.</param>
        public PDFUSPSPICBarcode(string data, double left, double top)
            : base(data, left, top)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFUSPSPICBarcode"/>.
        /// </summary>
        /// <param name="data">The data.</param>
        public PDFUSPSPICBarcode(string data)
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
            // Both 21 and 29 digits are accepted; GetBarcodeText relies on these exact lengths
            // when it groups the digits.
            this.requiredLength = new int[] { 21, 29 };
            this.displayCheckSum = true;
            this.enableCheckSum = true;
        }

        protected override string GetBarcodeText()
        {
            // The text includes the appended check digit, so the groupings below cover 22 or 30
            // characters.
            string text = this.GetDataForChecksum();

            //starting with 91 or 22 characters long, group the digits in 4s
            if (text.StartsWith("91") || text.Length == 22)
                return text.Substring(0, 4) + " " + text.Substring(4, 4) + " " + text.Substring(8, 4) + " " + text.Substring(12, 4) + " " + text.Substring(16, 4) + " " + text.Substring(20);
            else
                //otherwise group 3 then 5, then 4s
                return text.Substring(0, 3) + " " + text.Substring(3, 5) + " " + text.Substring(8, 4) + " " + text.Substring(12, 4) + " " + text.Substring(16, 4) + " " + text.Substring(20, 4) + " " + text.Substring(24, 4) + " " + text.Substring(28);
        }

        protected internal override string GetDataForChecksum()
        {
            //if starts with 420, checksum does not include ZIP code 
            string tempData = this.data;
            if (tempData.StartsWith("420"))
                tempData = tempData.Substring(8);

            int even = 0, odd = 0;
            int i;
            for (i = 0; i < tempData.Length; i++)
            {
                // Even positions from the left are weighted 3 and odd ones 1. For 12 the sum is 3
                // + 2 = 5, giving check digit 5.
                if (i % 2 == 0) //even
                    even += 3 * (tempData[i] - '0');
                else //odd
                    odd += tempData[i] - '0';
            }
            int sum = even + odd;
            int remainder = sum % 10;
            // The final % 10 turns a remainder of 0 into check digit 0 instead of 10.
            int checkDigit = (10 - remainder) % 10;

            return this.data + (char)('0' + checkDigit);
        }

        protected override string GetBarcodeSymbols()
        {
            string start = this.startSymbol == '\0' || !this.displayStartStopSymbols ? "" : new string(this.startSymbol, 1);
            string end = this.stopSymbol == '\0' || !this.displayStartStopSymbols ? "" : new string(this.stopSymbol, 1);
            string FNC1 = new string('ð', 1);
            char[] checkSumChars = this.GetCheckSumSymbols();
            string dataForChecksum = this.GetDataForChecksum();
            // The checksum computed here is an additional character after the data, which already
            // ends with its own check digit.
            dataForChecksum = start + FNC1 + this.GetDataToEncode(dataForChecksum) + (checkSumChars == null ? "" : new string(checkSumChars[0], 1)) + end;
            return dataForChecksum;
        }
    }
}
