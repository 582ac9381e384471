using System.Collections.Generic;

// ============================================================
// CLASS - IScanToPDFBatchView
// Interface for the batch viewer
// ============================================================

namespace ScanToPDF.Plugin
{
    /// <summary>
    /// Interface to enable the thumbnail batch view to be 
    /// handled generically
    /// </summary>
    public interface IScanToPDFBatchView
    {
        /// <summary>
        /// Adds a new thumbnail item at the position specified
        /// using the parameters supplied
        /// </summary>
        bool AddNewThumbnail(int position, ScanToPDFPage scanToPDFPage);

        /// <summary>
        /// Removes thumbnails from the batch corresponding to a particular page object
        /// </summary>
        void RemoveThumbnailsCorrespondingToPage(ScanToPDFPage pageToRemove);

        /// <summary>
        /// Remove thumbnails from the batch corresponding to specified page objects
        /// </summary>
        void RemoveThumbnailsCorrespondingToPages(IEnumerable<ScanToPDFPage> pagesToRemove);

        /// <summary>
        /// Calls refresh on a page designated by it's index
        /// </summary>
        bool RefreshThumbnail(int index);

        /// <summary>
        /// Calls refresh on a page specified by the page object.
        /// Should be prferred to by-index refreshment to avoid problems
        /// with stale indexes
        /// </summary>
        bool RefreshThumbnail(ScanToPDFPage page);

        /// <summary>
        /// Refreshes the list of the thumbnails in the batch
        /// </summary>
        void RefreshThumbnailList(int drawBatchVisualisationMargin);

        /// <summary>
        /// Clears the thumbnail viewer sending relevant plugin events in the process
        /// </summary>
        List<ScanToPDFPage> EmptyThumbnailList(DocumentJobEventArgs evArgs);

        /// <summary>
        /// Returns information on currently selected page
        /// </summary>
        ScanToPDFPage GetCurrentPage();

        /// <summary>
        /// Returns information on the page most recently hit by the mouse
        /// </summary>
        ScanToPDFPage GetHitPage();

        /// <summary>
        /// Sets the currently current thumbnail by selecting the page using 
        /// it's index within the thumbnail list
        /// </summary>
        void SetCurrentThumbnail(int index);

        /// <summary>
        /// Sets the currently current thumbnail by selecting the page using
        /// it's associated ScanToPDF.Page object
        /// </summary>
        void SetCurrentThumbnail(ScanToPDFPage page);
    }
}
