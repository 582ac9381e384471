using System;

namespace ScanToPDF.Plugin
{
    /// <summary>
    /// Interface to encapsulate a thumbnail listbox item. A Scan To PDF banch can be represented
    /// as a collection of these thumbnail pages; one for each scanned page in the batch.
    /// </summary>
    public interface IThumbnailListBoxItem
    {
        /// <summary>
        /// Position of the item within the thumbnail list; it may go stale once items are added or
        /// removed.
        /// </summary>
        int Index { get; }

        ScanToPDFPage Page { get; }

        /// <summary>
        /// Redeclared so each item supplies its own display text.
        /// </summary>
        string ToString();
    }
}
