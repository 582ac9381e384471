using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET
{
    /// <summary>
    /// Represents a collection of document's output intents.
    /// </summary>
    public class PDFOutputIntentCollection : PDFCollection<PDFOutputIntent, PDFDocument>
    {
        #region Private members
        private PDFArray outputIntentArray;
        #endregion
        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFOutputIntentCollection"/> class.
        /// </summary>
        public PDFOutputIntentCollection()
            : base(null)
        {
            outputIntentArray = new PDFArray();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFOutputIntentCollection"/> class.
        /// </summary>
        /// <param name="outputIntentArray">The output intent array.</param>
        internal PDFOutputIntentCollection(PDFArray outputIntentArray)
            : base(null)
        {
            // Only indirect objects in the array become items; other entries stay in the array
            // without a matching item, so indexes can differ between the two lists.
            this.outputIntentArray = outputIntentArray;

            for (int i = 0; i < outputIntentArray.Length; i++)
            {
                PDFCosObject outputIntentObject = outputIntentArray[i] as PDFCosObject;
                if (outputIntentObject != null)
                {
                    PDFOutputIntent outputIntent = new PDFOutputIntent(outputIntentObject);
                    // base.InsertItem is called directly so the array, which already holds these
                    // objects, does not get them a second time.
                    base.InsertItem(Count, outputIntent);
                }
            }
        }
        #endregion

        #region Properties
        internal PDFArray OutputIntentArray
        {
            get { return outputIntentArray; }
            set { outputIntentArray = value; }
        }
        #endregion

        #region Collection Method Overrides
        protected override void InsertItem(int index, PDFOutputIntent newItem)
        {
            // Adding the same intent instance twice is silently ignored, so no duplicate is stored
            // in either list.
            if (IndexOf(newItem) == -1)//check for the existence of the item
            {
                //not found - insert it
                base.InsertItem(index, newItem);
                //add a reference also in the output intent array object so it will be written to the disk
                //during the save
                outputIntentArray.Insert(index, newItem.OutputIntentObject);
            }
        }

        protected override void SetItem(int index, PDFOutputIntent newItem)
        {
            int rawIndex = outputIntentArray.IndexOf(this[index].OutputIntentObject);
            //change the item
            base.SetItem(index, newItem);
            //change the same item in the output intent array only not to invoke insert logic
            outputIntentArray[rawIndex] = newItem.OutputIntentObject;
        }

        protected override void RemoveItem(int index)
        {
            object outputIntentObject = this[index].OutputIntentObject;
            //remove the item
            base.RemoveItem(index);
            //remove also the output intent reference
            for (int i = 0; i < outputIntentArray.Length; i++)
            {
                if (ReferenceEquals(outputIntentArray[i], outputIntentObject))
                {
                    outputIntentArray.RemoveAt(i);
                    break;
                }
            }
        }

        protected override void ClearItems()
        {
            //clear the items
            base.ClearItems();
            //clear also the refferences
            outputIntentArray.Clear();
        }
        #endregion
    }
}
