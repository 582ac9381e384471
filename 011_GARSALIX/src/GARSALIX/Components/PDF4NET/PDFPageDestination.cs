using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET
{
    /// <summary>
    /// Represents a page-type direct destination.
    /// </summary>
    public class PDFPageDestination : PDFDirectDestination
    {
        /// <summary>
        /// Slot 0 of the raw destination holds the target page, which can be a page object, a
        /// graphics container or null.
        /// </summary>
        private PDFPage mPage;

        /// <summary>
        /// Class constructor.
        /// </summary>
        public PDFPageDestination()
        {

        }

        /// <summary>
        /// Class internal constructor.
        /// </summary>
        internal PDFPageDestination(PDFArray rawDestination)
        {
            RawDestination = rawDestination;
        }

        /// <summary>
        /// The target page.
        /// </summary>
        public PDFPage Page
        {
            get
            {
                return this.mPage;
            }
            set
            {
                if (this.mPage != value)
                {
                    this.mPage = value;
                    if (this.mPage == null)
                    {
                        //when mPage is null assume it means the page does not belong to any document.
                        //(or we can not trust the location and dimensions of the page.)
                        RawDestination[0] = new PDFNull();
                    }
                    else if (this.mPage.RawPage != null)
                    {
                        RawDestination[0] = this.mPage.RawPage;
                    }
                    else
                    {
                        // Used when the page has no raw page object.
                        RawDestination[0] = this.mPage.RawGraphicsContainer;
                    }
                }
            }
        }

        /// <summary>
        /// The Y-coordinate of the destination in the coordinate system of the target page.
        /// </summary>
        public override double Top
        {
            get
            {
                // The stored value counts from the bottom of the page, so Top is returned measured
                // from the top; on an 800-high page a stored 700 reads as 100.
                double top = base.Top;
                //for easing of use
                if (Page != null)
                {
                    top = Page.Height - top;
                }
                return top;
            }
            set
            {
                double destinationYValue = 0.0;
                double destinationXValue = 0.0;

                // Each rotation maps the given Top onto different stored coordinates, and Left is
                // overwritten as well. At 0 degrees on an 800-high page, Top 100 is stored as Y
                // 700 with X 0.
                if (Page != null && mPage.RawPage != null)
                {
                    switch (Page.Rotation)
                    {
                        case PDFRotationMode.Rotate0Degrees:
                            destinationYValue = Page.Height - value;
                            destinationXValue = 0.0;
                            break;
                        case PDFRotationMode.Rotate90Degrees:
                            destinationXValue = value;
                            destinationYValue = 0.0;
                            break;
                        case PDFRotationMode.Rotate180Degrees:
                            destinationXValue = Page.Width;
                            destinationYValue = value;
                            break;
                        case PDFRotationMode.Rotate270Degrees:
                            destinationYValue = Page.Width;
                            destinationXValue = Page.Height - value;
                            break;
                        // An unlisted rotation leaves both coordinates at 0.
                        default:
                            break;
                    }
                }
                else
                {
                    //for easing of use
                    destinationYValue = value;
                }
                base.Top = destinationYValue;
                // Left is always reset here: to 0 for 0 degrees and in the fallback case, and to
                // the rotation-specific X otherwise.
                Left = destinationXValue;
            }
        }
    }
}
