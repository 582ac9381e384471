/*
 * Keeps a page's annotation list and its /Annots array in step, applying each insert, replace,
 * remove, clear and move to both. It also sets or clears each annotation's Page and its /P
 * back-reference to match. The /Annots array is created on the first insert or replace if the page
 * lacks one, and clearing removes the whole entry.
 */
namespace GARSALIX.Components.PDF4NET.Annotations
{
    using System;
    using System.Collections.Generic;

    using GARSALIX.Components.PDF4NET.Cos;

    /// <summary>
    /// Represents a collection of PDFAnnotations
    /// </summary>
    public class PDFAnnotationCollection : PDFCollection<PDFAnnotation, PDFPage>
    {
        #region Constructor

        internal PDFAnnotationCollection(PDFPage parent)
            : base(parent)
        {
        }

        #endregion

        protected override void InsertItem(int index, PDFAnnotation newItem)
        {
            // An annotation already in the list is ignored, so inserting it twice has no effect.
            if (this.IndexOf(newItem) == -1)     // the item not present in the collection
            {
                PDFArray annots = this.parent.Dictionary.GetValue("/Annots", (PDFArray)null);

                if (annots == null)
                {
                    annots = new PDFArray();
                    this.parent.Dictionary.SetValue("/Annots", annots);
                }

                // The annotation is added to the list even when its raw object is already in
                // /Annots.
                base.InsertItem(index, newItem);

                newItem.Page = this.parent;
                // The raw object is inserted only if it is not already in /Annots, so an
                // annotation loaded from the page is not duplicated there; /P is set only in that
                // case.
                if (annots.IndexOf(newItem.AnnotationObject) == -1)  // the annotation is not present
                {                                                   // inside the PDF array
                    annots.Insert(index, newItem.AnnotationObject);
                    newItem.AnnotationObject.Dictionary["/P"] = this.parent.RawPage;
                }
            }
        }

        protected override void SetItem(int index, PDFAnnotation newItem)
        {
            // The replaced annotation is detached from the page before the new one takes its slot.
            PDFAnnotation oldItem = this.Items[index];
            oldItem.Page = null;
            base.SetItem(index, newItem);

            newItem.Page = this.parent;
            PDFArray annots = this.parent.Dictionary.GetValue("/Annots", (PDFArray)null);

            if (annots == null)
            {
                annots = new PDFArray();
                this.parent.Dictionary.SetValue("/Annots", annots);
            }

            annots[index] = newItem.AnnotationObject;
            newItem.AnnotationObject.Dictionary["/P"] = this.parent.RawPage;
        }

        protected override void RemoveItem(int index)
        {
            PDFAnnotation oldItem = this.Items[index];
            oldItem.Page = null;
            base.RemoveItem(index);

            PDFArray annots = this.parent.Dictionary.GetValue("/Annots", (PDFArray)null);
            annots.RemoveAt(index);
        }

        protected override void ClearItems()
        {
            // Removes the /P back-reference from every annotation before the array and the list
            // are dropped.
            for (int i = this.Count - 1; i >= 0; i--)
            {
                this[i].RawAnnotation.RemoveObject("/P");
            }

            this.parent.Dictionary.RemoveObject("/Annots");

            base.ClearItems();

        }

        /// <summary>
        /// Returns false when the item is not found, when the step is 0 or when the target falls
        /// outside the list. For example, with 4 items and the item at index 1, a step of 2 moves
        /// it to 3, while a step of 3 gives 4, which is not less than Count, so the method returns
        /// false. Base methods are called so that the overrides do not change /Annots or Page as
        /// well.
        /// </summary>
        public bool MoveItem(PDFAnnotation item, int step)
        {
            int sourceIndex = this.IndexOf(item);
            if (sourceIndex == -1 || step == 0 || (sourceIndex+step < 0 && step < 0) || (sourceIndex+step >= this.Count && step > 0) ) 
                return false;

            base.RemoveItem(sourceIndex);
            base.InsertItem(sourceIndex + step, item);

            PDFArray annots = this.parent.Dictionary["/Annots"] as PDFArray;
            // The raw entry is moved separately by the same index and step, keeping /Annots in the
            // same order as the list.
            PDFObject obj = annots[sourceIndex];
            annots.RemoveAt(sourceIndex);
            annots.Insert(sourceIndex + step, obj);
            
            return true;
        }
    }
}
