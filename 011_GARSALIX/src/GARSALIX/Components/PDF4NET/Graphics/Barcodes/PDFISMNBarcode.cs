/*
 * Specialises the EAN barcode for ISMN numbers: nine data digits after the fixed prefix 979.
 */
namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
    /// <summary>
    /// Generates ISMN barcode.
    /// </summary>
    public class PDFISMNBarcode : PDFEANBarcode
    {
        public PDFISMNBarcode()
            : base()
        {
        }

        public PDFISMNBarcode(string data, double left, double top)
            : base(data, left, top)
        {
        }

        public PDFISMNBarcode(string data)
            : this(data, 0, 0)
        {
        }

        /// <summary>
        /// base.Initialize runs first so the settings below override the EAN defaults. The 3-digit
        /// prefix plus the 9 required digits make 12 digits, as in the ISBN class.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            this.separateCheckDigit = false;
            this.splitData = true;
            this.requiredLength = new int[] {
                                                9
                                            };
            this.groupEncodeCount = 6;
            this.groupDisplayCount = 6;
        }

        /// <summary>
        /// Replaces the EAN prefix with 979 for every ISMN barcode.
        /// </summary>
        protected override string GetDataPrefix()
        {
            return "979";
        }
    }
}
