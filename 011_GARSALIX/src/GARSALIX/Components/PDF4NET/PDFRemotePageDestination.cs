/*
 * Represents a destination in another document, where element 0 of the raw destination array holds
 * a page number instead of a page object.
 */
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET
{
    /// <summary>
    /// Represents a remote page-type direct destination.
    /// </summary>
    public class PDFRemotePageDestination : PDFDirectDestination
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public PDFRemotePageDestination()
        {
        }
        /// <summary>
        /// Class internal constructor.
        /// </summary>
        internal PDFRemotePageDestination(PDFArray rawDestination)
        {
            // Adopts the destination array parsed from the document.
            RawDestination = rawDestination;
        }

        /// <summary>
        /// The page number. 
        /// </summary>
        public int PageNumber
        {
            get
            {
                PDFNumber value = RawDestination[0] as PDFNumber;
                return (int)value.Value;
            }
            set
            {
                // 0 is accepted, so page numbers here start at 0.
                if (value < 0)
                {
                    throw (new System.ArgumentOutOfRangeException("PageNumber", value, "PageNumber cannot be less than 0."));
                }
                // If element 0 is not a number, it is replaced with a new one before the value is
                // assigned.
                PDFNumber pageNumberObject = RawDestination[0] as PDFNumber;
                if (pageNumberObject == null)
                {
                    pageNumberObject = new PDFNumber();
                    RawDestination[0] = pageNumberObject;
                }
                pageNumberObject.Value = value;
            }
        }
    }
}
