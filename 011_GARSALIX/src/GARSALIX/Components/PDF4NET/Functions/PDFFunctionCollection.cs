using System.Collections.ObjectModel;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Functions
{
    /// <summary>
    /// Represents a collection of PDF functions and binds to a PDF.
    /// </summary>
    /// <remarks>
    /// Functions can be added, modified or removed.
    /// </remarks>
    public class PDFFunctionCollection : Collection<PDFFunction>
    {
        #region private members

        private PDFArray rawFunctions = null;

        #endregion

        #region construction and destruction

        /// <summary>
        /// Creates a PDFFunctionCollection instance with the specified items.
        /// </summary>
        /// <param name="rawFunctions">The raw functions.</param>
        internal PDFFunctionCollection(PDFArray rawFunctions)
        {
            // Keeps the underlying PDF array so that later edits to the collection are mirrored in
            // the document.
            this.rawFunctions = rawFunctions;
            for (int i = 0; i < rawFunctions.Length; i++)
            {
                PDFCosObject function = rawFunctions[i] as PDFCosObject;
                if (function == null)
                {
                    PDFDictionary fDict = rawFunctions[i] as PDFDictionary;
                    if (fDict != null)
                        function = new PDFCosObject(fDict);
                }

                if (function != null)
                {
                    PDFFunction item = PDFFunction.CreateFunction(function);
                    // The base insert is called directly to avoid the override, which would add
                    // the raw object to the same array again. Entries that are neither a stream
                    // nor a dictionary are skipped, so indexes shift past them. CreateFunction can
                    // return null, and a null item is still inserted.
                    base.InsertItem(this.Count, item);
                }
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Inserts an element into the <see cref="T:System.Collections.ObjectModel.Collection`1"/> at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which <paramref name="newItem"/> should be inserted.</param>
        /// <param name="newItem">The object to insert</param>
        /// <exception cref="T:System.ArgumentOutOfRangeException"><paramref name="index"/> is less than zero.-or-<paramref name="index"/> is greater than <see cref="P:System.Collections.ObjectModel.Collection`1.Count"/>.</exception>
        protected override void InsertItem(int index, PDFFunction newItem)
        {
            base.InsertItem(index, newItem);

            // The raw function is added to the array only if it is not already present, so the
            // same raw object is never stored twice.
            if (this.rawFunctions.IndexOf(newItem.RawFunction) == -1)
                rawFunctions.Insert(index, newItem.RawFunction);
        }

        /// <summary>
        /// Replaces the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to replace.</param>
        /// <param name="newItem">The new value for the element at the specified index.</param>
        /// <exception cref="T:System.ArgumentOutOfRangeException"><paramref name="index"/> is less than zero.-or-<paramref name="index"/> is greater than <see cref="P:System.Collections.ObjectModel.Collection`1.Count"/>.</exception>
        protected override void SetItem(int index, PDFFunction newItem)
        {
            // The raw array is updated as well, so the new function replaces the old one in the
            // document.
            PDFFunction oldItem = this[index];
            base.SetItem(index, newItem);

            int rawIndex = (oldItem != null) ? this.rawFunctions.IndexOf(oldItem.RawFunction) : -1;
            if (rawIndex != -1)
            {
                rawFunctions.Remove(oldItem.RawFunction);
                rawFunctions.Insert(rawIndex, newItem.RawFunction);
            }
            else if (this.rawFunctions.IndexOf(newItem.RawFunction) == -1)
                rawFunctions.Insert(index, newItem.RawFunction);
        }

        /// <summary>
        /// Removes the element at the specified index of the <see cref="T:System.Collections.ObjectModel.Collection`1"/>.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        /// <exception cref="T:System.ArgumentOutOfRangeException"><paramref name="index"/> is less than zero.-or-<paramref name="index"/> is greater than <see cref="P:System.Collections.ObjectModel.Collection`1.Count"/>.</exception>
        protected override void RemoveItem(int index)
        {
            PDFFunction removedItem = this[index];

            base.RemoveItem(index);

            // The raw object is removed by identity rather than by index, so removal still works
            // when the indexes of the two lists differ.
            if (removedItem != null)
                rawFunctions.Remove(removedItem.RawFunction);
        }

        /// <summary>
        /// Removes all elements from the <see cref="T:System.Collections.ObjectModel.Collection`1"/>.
        /// </summary>
        protected override void ClearItems()
        {
            base.ClearItems();

            rawFunctions.Clear();
        }

        #endregion
    }
}
