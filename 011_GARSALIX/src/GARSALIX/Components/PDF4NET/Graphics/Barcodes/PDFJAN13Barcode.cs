/*
 * Specialises the EAN barcode for JAN-13: ten data digits after the fixed prefix 49.
 */
namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
    /// <summary>
    /// Generates JAN 13 barcode.
    /// </summary>
    public class PDFJAN13Barcode : PDFEANBarcode
    {
        public PDFJAN13Barcode()
            : base()
        {
        }

        public PDFJAN13Barcode(string data, double left, double top)
            : base(data, left, top)
        {
        }

        public PDFJAN13Barcode(string data)
            : this(data, 0, 0)
        {
        }

        /// <summary>
        /// base.Initialize runs first so these assignments override the EAN defaults. The 2-digit
        /// prefix plus the 10 required digits make 12 digits, the same total as the 3 + 9 of the
        /// ISBN-style classes.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            this.separateCheckDigit = false;
            this.splitData = true;
            this.requiredLength = new int[] {
                                                10
                                            };
            this.groupEncodeCount = 6;
            this.groupDisplayCount = 6;
        }

        /// <summary>
        /// Replaces the EAN prefix with 49 for every JAN-13 barcode.
        /// </summary>
        protected override string GetDataPrefix()
        {
            return "49";
        }
    }
}
