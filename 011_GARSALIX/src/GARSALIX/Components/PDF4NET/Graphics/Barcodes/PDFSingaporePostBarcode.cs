
namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
    /// <summary>
    /// Represents a Singapore Post Barcode
    /// </summary>
    public class PDFSingaporePostBarcode : PDFRM4SCCBarcode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PDFSingaporePostBarcode"/>.
        /// </summary>
        public PDFSingaporePostBarcode()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFSingaporePostBarcode"/>.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="left">The left.</param>
        /// <param name="top">The top.</param>
        public PDFSingaporePostBarcode(string data, double left, double top)
            : base(data, left, top)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFSingaporePostBarcode"/>.
        /// </summary>
        /// <param name="data">The data.</param>
        public PDFSingaporePostBarcode(string data)
            : this(data, 0, 0)
        {
        }
    }
}
