namespace GARSALIX.Components.PDF4NET
{
    using System;

    /// <summary>
    /// Base class for the PDF object collections.
    /// </summary>
    /// <typeparam name="T">Type of the objects being stored in the collection.</typeparam>
    /// <typeparam name="K">Type of the parent of the objects in the collection.</typeparam>
    public class PDFCollection<T, K> : System.Collections.ObjectModel.Collection<T>
    {
        /// <summary>
        /// Parent of the collection.
        /// </summary>
        protected K parent;

        #region Constructor

        /// <summary>
        /// Init the data required by the collection.
        /// </summary>
        /// <param name="parent">The parent of the collection.</param>
        public PDFCollection(K parent)
        {
            this.parent = parent;
        }

        #endregion

        #region Properties

        internal virtual K Parent
        {
            get
            {
                return this.parent;
            }
            set
            {
                this.parent = value;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// These overrides just pass through to the base, so that subclasses can hook insert, set,
        /// remove and clear.
        /// </summary>
        protected override void InsertItem(int index, T newItem)
        {
            base.InsertItem(index, newItem);
        }

        protected override void SetItem(int index, T newItem)
        {
            base.SetItem(index, newItem);
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
        }

        #endregion
    }
}
