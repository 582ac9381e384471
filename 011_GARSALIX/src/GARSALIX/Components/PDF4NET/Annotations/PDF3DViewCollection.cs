/*
 * Keeps a list of PDF3DView wrappers in step with the raw PDF array of views it was built from, so
 * each insert, replace, remove and clear is applied to both. The constructor wraps each array
 * element and turns inline dictionaries into PDFCosObject entries in place. Elements of any other
 * kind are skipped.
 */
namespace GARSALIX.Components.PDF4NET.Annotations
{
    using System;
    using System.Collections.Generic;
    using GARSALIX.Components.PDF4NET.Cos;

    /// <summary>
    /// Represents a collection of a PDF3DView objects.
    /// </summary>
    public class PDF3DViewCollection : System.Collections.ObjectModel.Collection<PDF3DView>
    {

        /// <summary>
        /// The raw array of views that every change to the list is mirrored into.
        /// </summary>
        private PDFArray raw3DViews;

        internal PDF3DViewCollection(PDFArray raw3DViews)
        {
            this.raw3DViews = raw3DViews;
            for (int i = 0; i < raw3DViews.Length; i++)
            {
                PDFCosObject emView = raw3DViews.GetItem(i) as PDFCosObject;

                if (emView == null)
                {
                    PDFDictionary scDict = raw3DViews.GetItem(i) as PDFDictionary;
                    if (scDict != null)
                    {
                        emView = new PDFCosObject(scDict);
                        // The array slot is replaced by the wrapper, so the array and the new
                        // PDF3DView share one object.
                        raw3DViews[i] = emView;
                    }
                }

                if (emView != null)
                {
                    PDF3DView view = new PDF3DView(emView);
                    this.Items.Add(view);
                }
            }
        }

        protected override void InsertItem(int index, PDF3DView newItem)
        {
            // A view whose EntityObject is already in the array is ignored silently; nothing is
            // inserted and no exception is thrown.
            if (this.raw3DViews.IndexOf(newItem.EntityObject) == -1)       //the item not present in the collection
            {
                base.InsertItem(index, newItem);

                this.raw3DViews.Insert(index, newItem.EntityObject);
            }
        }

        protected override void SetItem(int index, PDF3DView newItem)
        {
            base.SetItem(index, newItem);
            // Replaces the array slot at the same index as the list slot.
            this.raw3DViews[index] = newItem.EntityObject;
        }

        protected override void RemoveItem(int index)
        {
            PDF3DView oldItem = this[index];
            base.RemoveItem(index);
            // The raw entry is removed by object rather than by index, using the view taken before
            // the list removal.
            this.raw3DViews.Remove(oldItem.EntityObject);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            this.raw3DViews.Clear();
        }

    }
}
