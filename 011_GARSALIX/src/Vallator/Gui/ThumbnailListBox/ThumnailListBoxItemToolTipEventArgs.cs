using System;
using System.Windows.Forms;

namespace Vallator.Gui.ThumbnailListBox
{
    /// <summary>
    /// Event data for requesting the tool tip of a thumbnail list box item.
    /// </summary>
    public class ThumnailListBoxItemToolTipEventArgs : MouseEventArgs
    {
        /// <summary>
        /// The page shown by the item.
        /// </summary>
        public ScanToPDF.ScanToPDFPage Page;
        /// <summary>
        /// Determines whether the tool tip is set.
        /// </summary>
        public bool SetToolTip;
        /// <summary>
        /// The tool tip text.
        /// </summary>
        public string ToolTip;
        /// <summary>
        /// The index of the item.
        /// </summary>
        public int Index = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="ThumnailListBoxItemToolTipEventArgs"/> class.
        /// </summary>
        /// <param name="index">The index of the item.</param>
        /// <param name="page">The page shown by the item.</param>
        /// <param name="e">The mouse event data.</param>
        public ThumnailListBoxItemToolTipEventArgs(int index, ScanToPDF.ScanToPDFPage page, MouseEventArgs e)
            : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
            // Index starts at -1 so that a handler can tell an item index was never supplied; the
            // constructor always overwrites it with the caller's value.
            Index = index;
            // SetToolTip and ToolTip are left at their defaults, false and null, for the handler
            // to fill in.
            Page = page;
        }
    }
}
