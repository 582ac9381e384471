/*
 * Holds the widgets of one field and keeps the PDF tree in step with the list. Insert checks that
 * the widget is free and of the field's type, links its annotation into the field's /Kids with a
 * /Parent entry, and then sets its Field. Removal reverses each of those links and takes the
 * widget off its page.
 */
using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Forms
{
	/// <summary/>
	public class PDFFieldWidgetCollection : PDFCollection<PDFFieldWidget, PDFField>
	{
		/// <summary/>
		internal PDFFieldWidgetCollection(PDFField parent) : base (parent)
		{
		}

		/// <summary/>
		protected override void InsertItem(int index, PDFFieldWidget newItem)
		{
			// A widget may belong to only one field, so it must be removed from its current owner
			// before it can be added here.
			if (newItem.Field != null)
			{
				if (newItem.Field == parent)
					throw new ArgumentException("The field widget cannot be added twice to the same field");
				else
					throw new ArgumentException("The field widget already belongs to another field. First remove the widget from the first field and then add it to this field.");
			}

			if (((parent.Type != PDFFieldType.Signature)) && (newItem is PDFSignatureWidget))
				throw new ArgumentException("A PDFSignatureWidget can be added only to a PDFSignatureField.");

			if (((parent.Type != PDFFieldType.TextBox)) && (newItem is PDFTextBoxWidget))
				throw new ArgumentException("A PDFTextBoxWidget can be added only to a PDFTextBoxField.");

			if (((parent.Type != PDFFieldType.PushButton)) && (newItem is PDFPushButtonWidget))
				throw new ArgumentException("A PDFPushButtonWidget can be added only to a PDFPushButtonField.");

			if (((parent.Type != PDFFieldType.DropDownList)) && (newItem is PDFDropDownListWidget))
				throw new ArgumentException("A PDFDropDownListWidget can be added only to a PDFDropDownListField.");

			if (((parent.Type != PDFFieldType.CheckBox)) && (newItem is PDFCheckBoxWidget))
				throw new ArgumentException("A PDFCheckBoxWidget can be added only to a PDFCheckBoxField.");
			
			// Radio items are linked into an existing /Kids array even before the general linking
			// below.
			if (newItem is PDFRadioButtonItem)
			{
				if (parent.Type != PDFFieldType.RadioButton)
					throw new ArgumentException("A PDFRadioButtonItem can be added only to a PDFRadioButtonListField.");

				PDFArray kids = parent.FieldObject.Dictionary.GetValue("/Kids", (PDFArray)null);
				if ((kids != null) && (kids.IndexOf(((PDFRadioButtonItem)newItem).AnnotationObject) == -1))
				{
					kids.Add(((PDFRadioButtonItem)newItem).AnnotationObject);
					((PDFRadioButtonItem)newItem).AnnotationObject.Dictionary.SetValue("/Parent", parent.FieldObject);
				}
			}

			// A widget already in the list is ignored.
			if (IndexOf(newItem) == -1)
			{
				// A widget with its own annotation object makes the field a parent.
				// ReplaceAnnotationObject is expected to leave a /Kids array, because the code
				// uses it without a null check.
				if (newItem.AnnotationObject != parent.FieldObject)
				{
					parent.ReplaceAnnotationObject();
					PDFArray kids = parent.FieldObject.Dictionary.GetValue("/Kids", (PDFArray)null);
					if (kids.IndexOf(newItem.AnnotationObject) == -1)
					{
						kids.Add(newItem.AnnotationObject);
						newItem.AnnotationObject.Dictionary.SetValue("/Parent", parent.FieldObject);
					}
				}
				
				base.InsertItem (index, newItem);
				// Field is set only after the insert, which is what makes a later attempt to add
				// the widget again fail the first check.
				newItem.Field = parent;
				
				object generationId = newItem.Appearance;
			}
		}

		/// <summary/>
		protected override void SetItem(int index, PDFFieldWidget newItem)
		{
			// Adding the same instance again does nothing. Otherwise the new widget is inserted at
			// the index, which pushes the old one to index + 1, where it is removed. If the new
			// widget fails validation, the old one stays in place.
			PDFFieldWidget oldItem = Items[index];
			if (oldItem == newItem)
				return;
			InsertItem(index, newItem);
			RemoveItem(index + 1);
		}

		/// <summary/>
		protected override void RemoveItem (int index)
		{
			// Undoes every link made on insert: the field's annotation layout, Field, the /Kids
			// entry, /Parent and the page annotation.
			PDFFieldWidget oldItem = Items[index];
			oldItem.Field.ReplaceAnnotationObject();

			oldItem.Field = null;
			
			PDFArray kids = parent.FieldObject.Dictionary.GetValue("/Kids", (PDFArray)null);
			kids.Remove(oldItem.AnnotationObject);
			oldItem.AnnotationObject.Dictionary.RemoveObject("/Parent");

			if (oldItem.Page != null)
				oldItem.Page.Annotations.Remove(oldItem);

			base.RemoveItem (index);
		}

		/// <summary/>
		protected override void ClearItems ()
		{
			// Walks backwards through RemoveItem so each widget is unlinked before the list is
			// emptied.
			for (int i = Count - 1; i >= 0; i--)
				RemoveItem(i);
			base.ClearItems ();
		}
	}
}
