namespace ScanToPDF
{
    using ScanToPDF.Plugin;
    using System.Collections.Generic;

    /// <summary>
    /// This class is a standard list, but wit a few extra methods. Please see <see cref="List{T}"/> for a full list of other methods.
    /// </summary>
    public class ScanToPDFDocumentCollection : List<ScanToPDFDocument>
    {
        private IScanToPDF ScanToPDFInstance;

        /// <summary>
        /// Gets page index at which <see cref="PluginInterface.SaveCapturedPageCollection(ScanToPDF.ExtractPage, int, string, ScanToPDFImageInfoCollection)"/> is including all pages of <see cref="IScanToPDF.CapturedPageCollection"/>.
        /// This page index marks the start of a new <see cref="ScanToPDFDocument"/>.
        /// </summary>
        public int StartOfSaveCapturedPageCount
        {
            get; private set;
        }

        internal ScanToPDFDocumentCollection(IScanToPDF scanToPDFInstance)
        {
            this.ScanToPDFInstance = scanToPDFInstance;
            // The captured page count at construction time is where this save starts; pages
            // captured afterwards belong to the new document. Example: with 5 pages already
            // captured, the new document begins at page index 5.
            this.StartOfSaveCapturedPageCount = scanToPDFInstance.CapturedPageCollection.Count;
        }

        /// <summary>
        /// Gets count of all <see cref="ScanToPDFDocument"/>s that are not empty.
        /// </summary>
        public int NonEmptyCount
        {
            get
            {
                int nonEmptyDocumentCount = 0;
                foreach (var pdfDocument in this)
                    if (pdfDocument.IncludedPageCount > 0) nonEmptyDocumentCount++;
                return nonEmptyDocumentCount;
            }
        }

        /// <summary>
        /// Gets sum of all pages that include <see cref="ScanToPDFPage"/>s and empty <see cref="ScanToPDFPage"/>s.
        /// </summary>
        public int TotalPageCount
        {
            get
            {
                int count = 0;
                foreach (var pdfDocument in this)
                    count += pdfDocument.Count;
                return count;
            }
        }

        /// <summary>
        /// Gets sum of all included pages of all <see cref="ScanToPDFDocument"/>s.
        /// </summary>
        public int TotalIncludedPageCount
        {
            get
            {
                int count = 0;
                foreach (var pdfDocument in this)
                    count += pdfDocument.IncludedPageCount;
                return count;
            }
        }

        /// <summary>
        /// Gets an <see cref="ScanToPDFDocument"/> that includes only all <see cref="ScanToPDFPage"/>s.
        /// </summary>
        public ScanToPDFDocument Pages
        {
            get
            {
                // Builds a fresh document on every get, so each access costs a full copy of all
                // pages and changes to the result don't reach the documents.
                ScanToPDFDocument pdfDocument = new ScanToPDFDocument(this.ScanToPDFInstance);
                foreach (var capturedPDFDocument in this)
                    pdfDocument.AddRange(capturedPDFDocument);
                return pdfDocument;
            }
        }

        /// <summary>
        /// Clears all <see cref="ScanToPDFPage"/>s of all <see cref="ScanToPDFDocument"/>s and removes them from collection.
        /// </summary>
        /// <param name="pageDisposal">true for disposal of all total <see cref="ScanToPDFPage"/> objects.</param>
        internal void ClearAllDocuments(bool pageDisposal)
        {
            if (pageDisposal)
            {
                //<Dispose all Pages>
                foreach (var pdfDocument in this)
                {
                    // Null entries are skipped here because the list allows them, but the count
                    // properties above would throw on a null document.
                    if (pdfDocument != null)
                        pdfDocument.ClearAllPages(true);
                }
                //</Dispose all pages>
            }
            // Runs in both cases; with pageDisposal false the documents leave the list while their
            // pages stay alive for whoever still holds them.
            Clear();
        }
    }
}
