/*
 * Turns interleaved 2 of 5 into a Leitcode barcode. It requires exactly 13 digits, adds one
 * modulo-10 check digit using alternating weights 4 and 9, and formats the displayed text with
 * dots and spaces.
 */
namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
    public class PDFLeitcodeBarcode : PDFCode25InterleavedBarcode
    {
        public PDFLeitcodeBarcode()
            : base()
        {
        }

        public PDFLeitcodeBarcode(string data, double left, double top)
            : base(data, left, top)
        {
        }

        public PDFLeitcodeBarcode(string data)
            : this(data, 0, 0)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();
            this.requiredLength = new int[] {
                                                13
                                            };
            this.displayCheckSum = true;
        }

        protected internal override char[] GetCheckSumSymbols()
        {
            // Modulo 10
            char[] checkSymbols = new char[1];
            // Uses the same weighting as the Identcode class. Example for data 1234567890123: the
            // products sum to 287, 287 % 10 = 7 and (10 - 7) % 10 = 3, so the check digit is '3'.
            int checkSum = 0;
            int[] factors = { 4, 9 };
            for (int i = 0; i < data.Length; i++)
            {
                checkSum += (data[i] - 48) * factors[i % 2];
            }
            checkSum = checkSum % 10;
            checkSum = (10 - checkSum) % 10;
            checkSymbols[0] = (char)(48 + checkSum);
            return checkSymbols;
        }

        protected override string GetBarcodeText()
        {
            string text = base.GetBarcodeText();
            // The text must have at least 14 characters, or Substring throws. For example,
            // 12345678901234 becomes 12345.678 901.23 4.
            text =
                text.Substring(0, 5) + "." +
                text.Substring(5, 3) + " " +
                text.Substring(8, 3) + "." +
                text.Substring(11, 2) + " " +
                text.Substring(13, 1);
            return text;
        }
    }
}
