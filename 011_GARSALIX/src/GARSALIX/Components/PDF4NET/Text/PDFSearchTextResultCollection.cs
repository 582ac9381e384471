using System.Collections.Generic;
using System.Collections.ObjectModel;
namespace GARSALIX.Components.PDF4NET.Text
{
    /// <summary>
    /// Provides a one-dimensional collection,that cannot be directly changed, 
    /// of PDFSearchTextResult that starts at zero.
    /// </summary>
    public class PDFSearchTextResultCollection : ReadOnlyCollection<PDFSearchTextResult>
    {
        /// <summary>
        /// The list is wrapped, not copied; the owner of the list and ClearResults both change what
        /// callers see.
        /// </summary>
        internal PDFSearchTextResultCollection(IList<PDFSearchTextResult> searchResults)
            : base(searchResults)
        {
        }

        internal void ClearResults()
        {
            // Items is the wrapped list; clearing a fixed-size list such as an array throws
            // NotSupportedException.
            this.Items.Clear();
        }
    }
}
