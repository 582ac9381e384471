/*
 * Keeps a form's list of fields in calculation order in step with the /CO array of the form's
 * dictionary. Each insert, replace and remove is applied to the in-memory collection and then at
 * the same index to the /CO array, which is created on demand when it is missing. Clearing drops
 * the /CO entry altogether, and the next insert creates a fresh one, so positions in the
 * collection and in /CO stay aligned.
 */
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Forms
{
    /// <summary>
    /// Represents a collection of form fields in the calculation order.
    /// </summary>
    public class PDFCalculatedFieldCollection : PDFCollection<PDFField, PDFForm>
    {
        internal PDFCalculatedFieldCollection(PDFForm parent)
            : base(parent)
        {
            if (parent != null)
            {
                // When a parent form is given, an empty /CO array is added to its dictionary if
                // none exists yet, so the form carries the entry from the start.
                PDFArray coList = parent.FormObject.Dictionary.GetValue("/CO", (PDFArray)null);
                if (coList == null)
                {
                    coList = new PDFArray();
                    parent.FormObject.Dictionary.SetArray("/CO", coList);
                }
            }
        }

        protected override void InsertItem(int index, PDFField newItem)
        {
            // A field already in the collection is ignored rather than added twice, which keeps
            // each field at one position in both lists.
            if (IndexOf(newItem) == -1)
            {
                PDFArray coList = parent.FormObject.Dictionary.GetValue("/CO", (PDFArray)null);
                if (coList == null)
                {
                    coList = new PDFArray();
                    parent.FormObject.Dictionary.SetArray("/CO", coList);
                }
                base.InsertItem(index, newItem);
                // The field's object goes in at the same index as the collection item, so entry i
                // of /CO is always the field at position i.
                coList.Insert(index, newItem.FieldObject);
            }
        }

        protected override void SetItem(int index, PDFField newItem)
        {
            _ = this.Items[index];
            base.SetItem(index, newItem);
            PDFArray coList = parent.FormObject.Dictionary.GetValue("/CO", (PDFArray)null);
            if (coList == null)
            {
                coList = new PDFArray();
                parent.FormObject.Dictionary.SetArray("/CO", coList);
            }
            // Unlike insert, no duplicate check is made here; the /CO slot is overwritten in
            // place.
            coList[index] = newItem.FieldObject;
        }

        protected override void RemoveItem(int index)
        {
            _ = this.Items[index];
            base.RemoveItem(index);
            PDFArray coList = parent.FormObject.Dictionary.GetValue("/CO", (PDFArray)null);
            coList.RemoveAt(index);
        }

        protected override void ClearItems()
        {
            // The whole /CO entry is removed rather than emptied; InsertItem recreates it on the
            // next add.
            parent.FormObject.Dictionary.RemoveObject("/CO");
            base.ClearItems();
        }
    }
}
