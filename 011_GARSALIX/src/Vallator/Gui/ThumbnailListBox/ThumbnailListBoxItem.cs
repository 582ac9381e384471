/*
 * Wraps a scanned page for display in a thumbnail list, holding its list position and an estimated
 * bitmap size. Constructing one pushes the requested thumbnail size onto the page.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.ComponentModel;

namespace Vallator.Gui.ThumbnailListBox
{
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    [DefaultProperty("Text")]
    public class ThumbnailListBoxItem
    {
        public ScanToPDF.ScanToPDFPage Page { get; private set; }
        /// <summary>
        /// Stays -1 until a position is assigned; Index and ToString both report it.
        /// </summary>
        public int ItemIndex = -1;
        public Size EstimatedBitmapSize = Size.Empty;


        public ThumbnailListBoxItem (ScanToPDF.ScanToPDFPage page, Size thumbnailSize) {
            this.Page = page;
            // A null page is allowed; the thumbnail size is only applied when there is a page.
            if (page != null) {
                this.Page.ThumbnaillSize = thumbnailSize;
            }
        }

        #region Public properties

        [System.ComponentModel.Browsable(false)]
        public int Index
        {
            get
            {
                return this.ItemIndex;
            }
        }
        #endregion

        #region ToString
        public override string ToString()
        {
            return "Item: {"+this.ItemIndex.ToString()+"}";
        }
        #endregion
    }
}
