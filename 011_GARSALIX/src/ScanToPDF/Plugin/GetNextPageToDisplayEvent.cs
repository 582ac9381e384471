/*
 * Event arguments that carry a document and whether the user picked pages by hand. PageToSelect
 * can be set by any holder, while the manual-selection flag is fixed at construction.
 */
using ScanToPDF;

namespace ScanToPDF.Plugin
{
    /// <summary>
    /// Custom DocumentJob event argument
    /// </summary>
    public class GetNextPageToDisplayEvent : DocumentJobEventArgs
    {
        public ScanToPDFPage PageToSelect { get; set; }
        public bool UserManuallySelectedPages { get; private set; }
        public GetNextPageToDisplayEvent(IScanToPDF ScanToPDF, ScanToPDFDocument document, bool userManuallySelectedPages) : base(ScanToPDF, document) 
        {
            this.UserManuallySelectedPages = userManuallySelectedPages;
        }
    }
}
