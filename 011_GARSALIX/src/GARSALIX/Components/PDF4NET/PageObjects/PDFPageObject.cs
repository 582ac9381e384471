using System.Drawing;

namespace GARSALIX.Components.PDF4NET.PageObjects
{
    /// <summary>
    /// An object drawn on a page, as PDFImportedPage.ExtractPageObjects returns them.
    /// </summary>
    public abstract class PDFPageObject
    {
    }

    /// <summary>
    /// An image drawn on a page: the image and the angle by which it is turned on the page.
    /// </summary>
    public class PDFImagePageObject : PDFPageObject
    {
        private Bitmap image;
        private double orientation;

        internal PDFImagePageObject(Bitmap image, double orientation)
        {
            this.image = image;
            this.orientation = orientation;
        }

        /// <summary>Gets the image.</summary>
        public Bitmap Image
        {
            get { return image; }
        }

        /// <summary>
        /// Gets the angle in degrees, clockwise as the page shows it, by which the image is turned
        /// on the page (0, 90, 180 or -90 for the usual placements).
        /// </summary>
        public double Orientation
        {
            get { return orientation; }
        }
    }
}
