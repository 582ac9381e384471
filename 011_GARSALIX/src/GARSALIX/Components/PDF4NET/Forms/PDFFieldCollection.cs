/*
 * Holds form fields in one of two roles, chosen by Page. With no page it is the document's list:
 * Add merges through the form, and removal takes every widget off its page. With a page,
 * InsertItem puts each widget on the page and merges a field whose name already exists on the page
 * or in the document. Removal takes off only this page's widgets and drops the field from the
 * document once none remain. Name lookups are linear, and the first match wins.
 */
using System;
using GARSALIX.Components.PDF4NET.Cos;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Annotations;
using GARSALIX.Components.PDF4NET.Graphics;

namespace GARSALIX.Components.PDF4NET.Forms
{
	/// <summary/>
	public class PDFFieldCollection : PDFCollection<PDFField, PDFForm>, IDisposable
	{
		/// <summary/>
		private bool isCollectionLoading = false;
		/// <summary/>
		private PDFPage page = null;

		/// <summary/>
		internal PDFFieldCollection (PDFForm parent) : base (parent)
		{
			// Makes sure the form dictionary has a /Fields array before any field is added.
			if (parent != null)
			{
				PDFArray fields = parent.FormObject.Dictionary.GetValue("/Fields", (PDFArray)null);
				if (fields == null)
				{
					fields = new PDFArray();
					parent.FormObject.Dictionary.SetValue("/Fields", fields);
				}
			}
		}
		/// <summary/>
		internal bool IsCollectionLoading
		{
			get {return isCollectionLoading;}
			set {isCollectionLoading = value;}
		}
		/// <summary/>
		internal PDFPage Page
		{
			// Null marks the document-level collection. Add and InsertItem each accept only one of
			// the two roles.
			get {return page;}
			set {page = value;}
		}

		/// <summary/>
		internal void Add (PDFField newItem)
		{
			// Only the document list takes this path. It calls base.InsertItem directly, skipping
			// the page-only override, and adds a field only when no field of that name is already
			// listed.
			if (page != null)
				throw new InvalidOperationException("This method can be called only for document Fields.");

			newItem.Form = parent;
			parent.AddOrMergeField(newItem, newItem.Name);
			if (this[newItem.Name] == null)
				base.InsertItem(Count, newItem);
		}

		/// <summary/>
		protected override void InsertItem (int index, PDFField newItem)
		{
			// Page-level insert. Each widget with rotation 0 inherits the page rotation and is
			// added to the page annotations.
			if (page == null)
				throw new PDFException("A form field can be added only to the Fields collection of a PDFPage.");

			for (int i = 0; i < newItem.Widgets.Count; i++)
			{
				if (newItem.Widgets[i].Rotation == 0)
					newItem.Widgets[i].Rotation = page.Rotation;

				page.Annotations.Add(newItem.Widgets[i]);
			}

			bool found = false;
			// A field of the same name is already on this page. Both fields are converted with
			// ReplaceAnnotationObject, and the new widgets move over. Field is set to null first
			// because PDFFieldWidgetCollection rejects a widget that still has a field.
			if (this[newItem.Name] != null)
			{
				newItem.ReplaceAnnotationObject();
				this[newItem.Name].ReplaceAnnotationObject();
				for (int i = 0; i < newItem.Widgets.Count; i++)
				{
					newItem.Widgets[i].Field = null;
					this[newItem.Name].Widgets.Add(newItem.Widgets[i]);
				}
				found = true;
			}
			// Otherwise a field of the same name elsewhere in the document absorbs the widgets,
			// and that field becomes the item listed on this page. With no such field, the new
			// field is registered with the document.
			if ((page.Document != null) && (!found))
			{
				PDFField existingField = page.Document.Form.Fields[newItem.Name];
				if (existingField != null)
				{
					newItem.ReplaceAnnotationObject();
					existingField.ReplaceAnnotationObject();
					for (int i = 0; i < newItem.Widgets.Count; i++)
					{
						newItem.Widgets[i].Field = null;
						existingField.Widgets.Add(newItem.Widgets[i]);
					}
					newItem = existingField;
				}
				else
					page.Document.Form.Fields.Add(newItem);
			}
			if ((!found) && (IndexOf(newItem) == -1))
				base.InsertItem (index, newItem);
		}

		/// <summary/>
		protected override void RemoveItem (int index)
		{
			PDFField field = Items[index];
			if (page != null)
			{
				// Walks backwards so removals do not shift the widgets still to visit, and removes
				// only the widgets on this page.
				for (int i = field.Widgets.Count - 1; i >= 0; i--)
				{
					// remove annotation widget
					if (field.Widgets[i].Page == page)
						field.Widgets.Remove(field.Widgets[i]);
				}
				if ((field.Widgets.Count == 0) && (page.Document != null))
					page.Document.Form.Fields.Remove(field);
			}
			else
			{
				// Document-level removal takes every widget off its page before the form drops the
				// field.
				for (int j = field.Widgets.Count - 1; j >= 0; j--)
					field.Widgets[j].Page.Annotations.Remove(field.Widgets[j]);
				parent.RemoveField(field);
			}
			base.RemoveItem (index);
		}

		/// <summary/>
		protected override void ClearItems ()
		{
			// A page list removes entries one at a time through RemoveItem. The document list
			// clears every page's fields, and their removals reach the document as each field
			// loses its last widget.
			int count = Count;
			if (page != null)
			{
				for(int i = count - 1; i >= 0; i--)
					this.RemoveAt(i);
			}
			else
			{
				for (int i = 0; i < parent.Document.Pages.Count; i++)
				{
					if (parent.Document.Pages[i].Fields != null)
						parent.Document.Pages[i].Fields.Clear();
				}
			}

			base.ClearItems ();
		}

		/// <summary/>
		internal void InternalRemove(PDFField item)
		{
			// The Internal* methods call the base list directly and skip the page and document
			// sync above. Each one ignores fields already present, or absent for removal.
			int index = IndexOf(item);
			if (index != -1)
				base.RemoveItem (index);
		}
		/// <summary/>
		internal void InternalAdd(PDFField item)
		{
			int index = IndexOf(item);
			if (index == -1)
				base.InsertItem (Count, item);
		}
		/// <summary/>
		internal void InternalInsertItem(int indext, PDFField item)
		{
			if (IndexOf(item) == -1)
				base.InsertItem (indext, item);
		}
		/// <summary/>
		internal PDFFieldWidget GetWidget(PDFCosObject annotation)
		{
			for (int i = 0; i < Count; i++)
			{
				System.Collections.Generic.IList<PDFFieldWidget> widgets = this[i].Widgets;
				for (int j = 0; j < widgets.Count; j++)
				{
					// Matches on the widget's raw annotation dictionary, not on the wrapper
					// object.
					if (widgets[j].RawAnnotation == annotation.Dictionary)
						return widgets[j];
				}
			}
			return null;
		}

		/// <summary/>
		public PDFField this [string name]
		{
			get
			{
				// The comparison is exact and case-sensitive, and the first field with the name
				// wins.
				for (int i = 0; i < Count; i++)
				{
					if (base[i].Name == name)
						return base[i];
				}
				return null;
			}
		}

		/// <summary/>
		public void Remove (string name)
		{
			PDFField item = this[name];
			if (item != null)
				base.Remove (item);
		}

		/// <summary/>
		internal PDFField GetField(DisplayRectangle rectangle)
		{
			for (int i = 0; i < Count; i++)
			{
				// Returns the first field that IsApproximatelyEqual matches against the rectangle.
				if (base[i].IsApproximatelyEqual(rectangle))
					return base[i];
			}
			return null;
		}

		#region IDisposable Members

		public void Dispose()
		{
			// Fields are disposed before ClearItems runs the role-specific detaching.
			foreach (PDFField field in Items)
				field.Dispose();
		
			ClearItems();
		}

		#endregion
	}
}
