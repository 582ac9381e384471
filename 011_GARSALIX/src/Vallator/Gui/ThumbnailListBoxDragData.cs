#if !__MonoCS__
using System.Windows.Forms;

namespace Vallator.Gui
{
    /// <summary>
    /// Encapsulates data associated with a dragged item.
    /// </summary>
    public class ThumbnailListBoxDragData : DataObject
    {
        #region Data members

        /// <summary>
        /// The number of items being dragged.
        /// </summary>
        public int numberOfItemsToDrag = 0;

        /// <summary>
        /// The list of indices of the items being dragged.
        /// </summary>
        public int[] draggedIndices;

        /// <summary>
        /// The index of the item being dropped in.
        /// </summary>
        public int indexOfItemUnderMouseToDrop = -1;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor. Encapsulates data associated with an item being dragged.
        /// </summary>
        /// <param name="numberOfItemsToDrag">The number of items being dragged.</param>
        /// <param name="indexOfItemUnderMouseToDrop">The index of the item the dragged items are being dropped in.</param>
        /// <param name="draggedIndices">The indices of the dragged items.</param>
        public ThumbnailListBoxDragData (int numberOfItemsToDrag,
                                         int indexOfItemUnderMouseToDrop,
                                         int[] draggedIndices)
        {
            this.numberOfItemsToDrag = numberOfItemsToDrag;
            this.indexOfItemUnderMouseToDrop = indexOfItemUnderMouseToDrop;
            this.draggedIndices = draggedIndices;
        }
        #endregion
    }
}
#endif
