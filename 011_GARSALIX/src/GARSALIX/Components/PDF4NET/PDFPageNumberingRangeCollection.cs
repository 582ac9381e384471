using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET
{
    /// <summary>
    /// Represents a collection of PDFPageNumberingRange objects. 
    /// </summary>
    public class PDFPageNumberingRangeCollection : PDFCollection<PDFPageNumberingRange, PDFDocument>
    {
        /// <summary>
        /// The catalog whose /PageLabels /Nums array mirrors this collection as pairs of start
        /// index and label dictionary.
        /// </summary>
        private PDFCosObject mDocumentCatalog;

        /// <summary>
        /// Class internal constructor.
        /// </summary>
        internal PDFPageNumberingRangeCollection(PDFCosObject documentCatalog)
            : base(null)
        {
            mDocumentCatalog = documentCatalog;
            PDFDictionary pageLabels = documentCatalog.Dictionary.GetDictionary("/PageLabels", null);
            if (pageLabels != null)
            {
                PDFArray nums = pageLabels.GetArray("/Nums", null);
                if (nums != null)
                {
                    // /Nums alternates index and dictionary, so range k sits at 2k and 2k+1. An
                    // odd trailing element would be read past the end.
                    for (int i = 0; i < nums.Length; i += 2)
                    {
                        int startPageIndex = nums.intItem(i);
                        PDFDictionary numberingRangeDictionary = nums.dictItem(i + 1);
                        PDFPageNumberingRange range = new PDFPageNumberingRange(numberingRangeDictionary);
                        range.StartPageIndex = startPageIndex;
                        // The base method is called directly so that loading does not write the
                        // pairs back into /Nums.
                        base.InsertItem(Count, range);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when autoCreate is false and /PageLabels or /Nums is absent; otherwise
        /// creates what is missing.
        /// </summary>
        private PDFArray GetNumsArray(bool autoCreate)
        {
            PDFArray nums = null;

            PDFDictionary pageLabels = mDocumentCatalog.Dictionary.GetDictionary("/PageLabels", null);
            if (pageLabels == null)
            {
                if (autoCreate)
                {
                    PDFCosObject pageLabelsObject = new PDFCosObject();
                    mDocumentCatalog.Dictionary.SetCosObject("/PageLabels", pageLabelsObject);
                    pageLabels = pageLabelsObject.Dictionary;
                }
            }

            if (pageLabels != null)
            {
                nums = pageLabels.GetArray("/Nums", null);
                if (nums == null)
                {
                    if (autoCreate)
                    {
                        nums = new PDFArray();
                        pageLabels.SetArray("/Nums", nums);
                    }
                }
            }
            return nums;
        }

        #region PDFCollection Members
        /// <summary>
        /// This method is called by the base class before adding an item.
        /// </summary>
        /// <param name="index">The index at which to insert item.</param>
        /// <param name="newItem">The PDFPageNumberingRange to insert.</param>
        /// <exception cref="System.ArgumentNullException">If newItem is null.</exception>
        protected override void InsertItem(int index, PDFPageNumberingRange newItem)
        {
            if (newItem == null)
            {
                throw new System.ArgumentNullException("NumberingRange", "Numbering range cannot be null");
            }
            base.InsertItem(index, newItem);
            PDFArray nums = GetNumsArray(true);
            // Collection index k maps to /Nums slots 2k and 2k+1. Entries are not sorted by start
            // page, so the caller decides the order.
            nums.Insert(2 * index, new PDFNumber(newItem.StartPageIndex));
            nums.Insert(2 * index + 1, newItem.NumberingRangeDictionary);
        }

        /// <summary>
        /// This method is called by the base class before setting an item.
        /// </summary>
        /// <param name="index">The index at which to set item.</param>
        /// <param name="newItem">The PDFPageNumberingRange to set.</param>
        /// <exception cref="System.ArgumentNullException">If newItem is null.</exception>
        protected override void SetItem(int index, PDFPageNumberingRange newItem)
        {
            if (newItem == null)
            {
                throw new System.ArgumentNullException("NumberingRange", "Numbering range cannot be null");
            }
            base.SetItem(index, newItem);
            PDFArray nums = GetNumsArray(true);
            // The start index is copied when the item is set; a later change to StartPageIndex
            // does not reach /Nums.
            nums[2 * index] = new PDFNumber(newItem.StartPageIndex);
            nums[2 * index + 1] = newItem.NumberingRangeDictionary;
        }

        /// <summary>
        /// This method is called by the base class before removing item.
        /// </summary>
        /// <param name="index">The index of item to removed.</param>
        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            PDFArray nums = GetNumsArray(false);
            if (nums != null)
            {
                // The first removal shifts the dictionary down into slot 2k, so the same slot is
                // removed twice.
                nums.RemoveAt(2 * index);
                //because collection is change, we should remove again
                nums.RemoveAt(2 * index);
            }
        }

        /// <summary>
        /// This method is called by the base class before clearing the items.
        /// </summary>
        protected override void ClearItems()
        {
            base.ClearItems();
            PDFArray nums = GetNumsArray(false);
            if (nums != null)
            {
                // /Nums is emptied but left in place, as is /PageLabels.
                nums.Clear();
            }
        }
        #endregion
    }
}
