/*
 * Presents a PDF array of action dictionaries as a Collection<PDFAction> and keeps the two in
 * step. The constructor wraps the existing entries without changing the array. After that, the
 * InsertItem, SetItem, RemoveItem and ClearItems overrides change the managed list first and then
 * make the same change to the backing array, matching entries by their dictionary.
 */
using System;
using System.Collections.ObjectModel;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Actions
{
    /// <summary>
    /// A collection of PDFAction instances.
    /// </summary>
    public class PDFActionCollection : Collection<PDFAction>
    {
        #region Local Variables

        /// <summary>
        /// The backing PDF array.
        /// </summary>
        private PDFArray rawActions;  

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFActionCollection"/> class.
        /// </summary>
        /// <param name="rawActions">The backing PDF array.</param>
        internal PDFActionCollection(PDFArray rawActions)
        {
            this.rawActions = rawActions;
            
            for(int i = 0; i < rawActions.Length; i++)
            {
                // Entries are either direct dictionaries or PDFCosObject wrappers, whose
                // Dictionary is used; any other kind of entry is skipped.
                PDFDictionary rawAction = rawActions[i] as PDFDictionary;
                if(rawAction == null)
                {
                    PDFCosObject cosObject = rawActions[i] as PDFCosObject;
                    if(cosObject != null)
                    {
                        rawAction = cosObject.Dictionary;
                    }
                }

                if(rawAction != null)
                {
                    // GetAction returns null for an /S type it does not recognize, so the list can
                    // hold null items; SetItem and RemoveItem check for them.
                    PDFAction action = PDFAction.GetAction(rawAction);
    
                    // Calling base.InsertItem bypasses the override below, so loading does not
                    // write the dictionaries back into the array they came from.
                    base.InsertItem(this.Count, action);
                }
            }
        }    

        #endregion

        #region Overridden Methods

        protected override void InsertItem(int index, PDFAction newItem)
        {
            base.InsertItem(index, newItem);

            // A dictionary that is already in the array is not inserted a second time.
            if(this.rawActions.IndexOf(newItem.Dictionary) == -1)
            {
                this.rawActions.Insert(index, newItem.Dictionary);
            }
        }

        /// <summary>
        /// SetItem replaces the managed item and the matching dictionary in the raw array.
        /// </summary>
        protected override void SetItem(int index, PDFAction newItem)
        {
            PDFAction oldItem = this[index];

            base.SetItem(index, newItem);

            // The new dictionary takes the old one's position in the array; if the old item was
            // null or its dictionary is not found, the array is left unchanged.
            int rawIndex = (oldItem != null) ? this.rawActions.IndexOf(oldItem.Dictionary) : -1;
            if(rawIndex != -1)
            {
                this.rawActions.Remove(oldItem.Dictionary);
                this.rawActions.Insert(rawIndex, newItem.Dictionary);
            }
        }

        protected override void RemoveItem(int index)
        {
            PDFAction removedItem = this[index];

            base.RemoveItem(index);

            if(removedItem != null)
            {
                this.rawActions.Remove(removedItem.Dictionary);
            }
        }

        protected override void ClearItems()
        {
            base.ClearItems();

            this.rawActions.Clear(); 
        } 

        #endregion
    }
}
