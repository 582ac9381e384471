/*
 * Turns interleaved 2 of 5 into an Identcode barcode. It requires exactly 11 digits, computes one
 * weighted modulo-10 check digit and shows that digit in the human-readable text. GetBarcodeText
 * then regroups the text with dots and spaces.
 */
namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
    public class PDFIdentcodeBarcode : PDFCode25InterleavedBarcode
    {
        public PDFIdentcodeBarcode()
            : base()
        {
        }

        public PDFIdentcodeBarcode(string data, double left, double top)
            : base(data, left, top)
        {
        }

        public PDFIdentcodeBarcode(string data)
            : this(data, 0, 0)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();
            this.requiredLength = new int[] {
                                                11
                                            };
            this.displayCheckSum = true;
        }

        /// <summary>
        /// Get modulo 10 check sum symbol
        /// </summary>
        /// <returns></returns>
        protected internal override char[] GetCheckSumSymbols()
        {
            // Example for data 12345678901: the weights alternate 4, 9, starting with 4 at index
            // 0, and the products sum to 284. 284 % 10 = 4 and (10 - 4) % 10 = 6, so the check
            // digit is '6'.
            char[] checkSymbols = new char[1];
            int checkSum = 0;
            int[] factors = { 4, 9 };
            for (int i = 0; i < data.Length; i++)
            {
                checkSum += (data[i] - 48) * factors[i % 2];
            }
            checkSum = checkSum % 10;
            // The outer % 10 maps a remainder of 0 to digit 0 rather than 10.
            checkSum = (10 - checkSum) % 10;
            checkSymbols[0] = (char)(48 + checkSum);
            return checkSymbols;
        }

        protected override string GetBarcodeText()
        {
            // The slicing reads up to index 11, so the text needs at least 12 characters, or
            // Substring throws ArgumentOutOfRangeException. For example, 123456789016 becomes
            // 12.345 678.901 6.
            string text = base.GetBarcodeText();
            text =
                text.Substring(0, 2) + "." +
                text.Substring(2, 3) + " " +
                text.Substring(5, 3) + "." +
                text.Substring(8, 3) + " " +
                text.Substring(11, 1);
            return text;
        }
    }
}
