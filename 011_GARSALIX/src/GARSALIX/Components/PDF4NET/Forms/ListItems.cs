namespace GARSALIX.Components.PDF4NET.Forms
{
    using System;

    using GARSALIX.Components.PDF4NET.Cos;

    /// <summary>
    /// Represents a selectable item (ie. radio button or list box item)
    /// </summary>
    public class PDFListItem
    {
        private string name;
        private string val;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Item Name.</param>
        /// <param name="value">Item Value.</param>
        public PDFListItem(string name, string value)
        {
            // validate args

            if (value == null)
            {
                // Value is required because it is written into /Opt; a null name is stored as an
                // empty string instead.
                throw new ArgumentNullException("Item value can not be null.");
            }

            this.name = (name != null) ? name : "";
            this.val = value;
        }

        /// <summary>
        /// Factory method that creates 'PDFListItem' instances.
        /// </summary>
        /// <param name="name">Item Name.</param>
        /// <param name="value">Item Value.</param>
        /// <returns>Returns a new 'PDFListItem' instance.</returns>
        /// <exception cref="ArgumentNullException">Thrown when 'value' is null.</exception>
        public static PDFListItem Create(string name, string value)
        {
            return new PDFListItem(name, value);
        }

        /// <summary>
        /// Item name.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = (value != null) ? value : "";
            }
        }

        /// <summary>
        /// Item value.
        /// </summary>
        public string Value
        {
            get
            {
                return this.val;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Value", "Item value can not be null.");
                }
                this.val = value;
            }
        }
    }

    /// <summary>
    /// A collection of “PDFListItem” objects. Radio buttons use Items collection to describe
    /// PDF widget entries.
    /// </summary>
    public class PDFListItemCollection :
        PDFCollection<PDFListItem, PDFListField>
    {
        /// <summary>
        /// While loading, items come from an existing /Opt, so the dictionary is not written to
        /// again; this avoids duplicate entries.
        /// </summary>
        private bool isLoading;
        internal PDFListItemCollection(PDFListField parent)
            : base(parent)
        {

        }

        internal bool IsLoading
        {
            get { return this.isLoading; }
            set { this.isLoading = value; }
        }

        /// <summary>
        /// Each /Opt entry is a pair [value, name] at the same index as the item, so the array and
        /// the collection stay aligned.
        /// </summary>
        protected override void InsertItem(int index, PDFListItem newItem)
        {
            if (this.isLoading == false)
            {
                PDFArray options = this.parent.FieldObject.Dictionary.GetArray("/Opt", null);

                PDFArray newOption = new PDFArray();
                newOption.Add(new PDFString(newItem.Value));
                newOption.Add(new PDFString(newItem.Name));
                options.Insert(index, newOption);
            }
            base.InsertItem(index, newItem);
        }

        /// <summary>
        /// The /Opt pair is replaced at the same index so that the positions still match.
        /// </summary>
        protected override void SetItem(int index, PDFListItem newItem)
        {
            PDFListItem oldItem = this.Items[index];

            if (this.isLoading == false)
            {
                PDFArray options = this.parent.FieldObject.Dictionary.GetArray("/Opt", null);

                PDFArray option = new PDFArray();
                option.Add(new PDFString(newItem.Value));
                option.Add(new PDFString(newItem.Name));
                options[index] = option;
            }
            base.SetItem(index, newItem);
        }

        /// <summary>
        /// The /Opt entry is removed before the item so that indexes stay in step.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            PDFListItem item = this.Items[index];

            if (this.isLoading == false)
            {
                PDFArray options = this.parent.FieldObject.Dictionary.GetArray("/Opt", null);
                options.RemoveAt(index);
            }

            base.RemoveItem(index);
        }

        /// <summary>
        /// The /Opt entries are removed together with the items so that the array and the
        /// collection stay aligned.
        /// </summary>
        protected override void ClearItems()
        {
            if (this.isLoading == false)
            {
                PDFArray options = this.parent.FieldObject.Dictionary.GetArray("/Opt", null);
                for (int i = this.Count - 1; i >= 0; i--)
                {
                    options.RemoveAt(i);
                }
            }

            base.ClearItems();
        }
    }
}
