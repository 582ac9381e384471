/*
 * Gives access to form fields for a whole document or for one page, fetching the list on demand
 * from the document or the page and caching it in fieldList. The indexers bind each field they
 * return to this collection's page and activate its first widget, so later widget-based members
 * act on that page. The object is its own enumerator, so MoveNext, Current and Reset share the
 * cached list and currentIndex. Add, Remove and the rename methods keep importedFieldList in step;
 * AddImportedField merges fields whose pdf4net_symbol00() values match instead of storing both.
 */
using System.Collections;
using GARSALIX.Components.PDF4NET.Annotations;
using GARSALIX.Components.PDF4NET.PDFFile;
using GARSALIX.Components.PDF4NET;

namespace GARSALIX.Components.PDF4NET.Forms
{
	/// <summary>
	/// GetEnumerator returns this same instance, so two loops over one collection at the same time
	/// share and reset each other's position.
	/// </summary>
	public sealed class PDFFields : PDFObject, IEnumerator, IEnumerable
	{
		/// <summary>
		/// When doc is set, lookups go through the document; otherwise they go through page, so at
		/// least one of the two must be non-null.
		/// </summary>
		private PDFDocument doc;
		private GARSALIX.Components.PDF4NET.Pages.PDFPage page;
		/// <summary>
		/// Starts at -1 so that the first MoveNext moves to index 0.
		/// </summary>
		private int currentIndex;
		/// <summary>
		/// A null or empty cache is fetched again on every access, so an empty result is re-queried
		/// each time.
		/// </summary>
		private ArrayList fieldList = null;


		/// <summary>
		/// Holds the top-level field tree built by AddImportedField.
		/// </summary>
		private ArrayList importedFieldList;
		internal PDFFields(PDFDocument document)
		{
			this.currentIndex = -1;
            this.importedFieldList = new ArrayList();
            this.doc = document;
		}

		/// <summary>
		/// Page-scoped collection; only this form accepts Add, because Add throws when page is
		/// null.
		/// </summary>
		internal PDFFields(PDFDocument document, GARSALIX.Components.PDF4NET.Pages.PDFPage page)
			: this(document)
		{
			this.page = page;
		}

		internal PDFDocument Document
		{
			get
			{
				return this.doc;
			}
			set
			{
				this.doc = value;
			}
		}

		internal GARSALIX.Components.PDF4NET.Pages.PDFPage Page
		{
			get
			{
				return this.page;
			}
			set
			{
				this.page = value;
			}
		}

		internal ArrayList ImportedFieldList
		{
			get
			{
				return this.importedFieldList;
			}
		}
		public int Count
		{
			get
			{
				if (fieldList == null || fieldList.Count == 0)
				{
					if (doc != null)
						this.fieldList = doc.pdf4net_symbol00(page);
					else 
						this.fieldList = this.page.pdf4net_symbol011();
				}
	
				// Count fills the cache the same way the indexers and MoveNext do.
				return this.fieldList.Count;
			}
		}
		public PDFField this[int index]
		{
			get
			{
				if (fieldList == null || fieldList.Count == 0)
				{
					if (doc != null)
						this.fieldList = doc.pdf4net_symbol00(page);
					else 
						this.fieldList = this.page.pdf4net_symbol011();
				}

				// With 3 cached fields, valid indexes are 0 to 2; index 3 or -1 throws.
				if (index < 0 || index >= this.fieldList.Count)
					throw new System.ArgumentOutOfRangeException("index", (object)index, "The index is out of range.");

				PDFField field = (PDFField)this.fieldList[index];

				// Rebinding the field and activating its first widget makes widget-dependent
				// members refer to a widget on this collection's page.
				if (field.pdf4net_symbol00() != this.page)
				{
					field.pdf4net_symbol00(this.page);
					field.ActivateFirstWidget();
				}

				return field;
			}
		}
		/// <summary>
		/// Returns null when the name is unknown, or when the field exists but none of its widgets
		/// is on this page.
		/// </summary>
		public PDFField this[string name]
		{
			get
			{
				PDFField field = null;

				if (doc != null)
					field = doc.pdf4net_symbol00(name);
				else
					field = (PDFField)this.page.pdf4net_symbol00(name);

				if (field != null)
				{
					if (this.page != null)
					{
						if (field.pdf4net_symbol00() != this.page)
						{
                            GARSALIX.Components.PDF4NET.Pages.PDFPage oldPage = field.pdf4net_symbol00();
                            field.pdf4net_symbol00(this.page);
							field.ActivateFirstWidget();

							// A value of -1 after activation means no widget was found on this
							// page, so the previous page binding is restored before null is
							// returned.
							if (field.pdf4net_symbol01() == -1)
							{
                                field.pdf4net_symbol00(oldPage);

								field = null;
							}
						}
					} 
					else if (field.pdf4net_symbol00() != null)
					{
                        // A document-level lookup clears the page binding, so the first widget on
                        // any page becomes active.
                        field.pdf4net_symbol00((GARSALIX.Components.PDF4NET.Pages.PDFPage)null);
						field.ActivateFirstWidget(); 
					}
				}

				return field;
			}
		}

		/// <summary>
		/// Infrastructure.
		/// </summary>
		public object Current
		{
			// Valid only after MoveNext has returned true.
			get { return this.fieldList[currentIndex]; }
		}
		/// <summary>
		/// Infrastructure.
		/// </summary>
		public bool MoveNext()
		{
            if (fieldList == null || fieldList.Count == 0)
            {
                if (doc != null)
                    this.fieldList = doc.pdf4net_symbol00(page);
                else
                    this.fieldList = this.page.pdf4net_symbol011();
            }

			this.currentIndex++;

			if (this.currentIndex >= this.fieldList.Count) 
			{
				// When the end is reached, Reset drops the cache, so the next enumeration fetches
				// the list again.
				this.Reset();
				return false;
			}

			return true;
		}
		/// <summary>
		/// Infrastructure.
		/// </summary>
		public void Reset()
		{
            if (this.fieldList != null)
            {
                this.fieldList.Clear();
                this.fieldList = null;
            }

			this.currentIndex = -1;
		}
		/// <summary>
		/// Infrastructure.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			// Resetting first lets each foreach start from index -1 with a fresh list.
			this.Reset();
			return this;

		}

        internal void RemoveImportedFields()
        {
            this.importedFieldList.Clear();
        }

		/// <summary>
		/// Merges newField into fields. Without a match, it is appended under parentField. A
		/// matching radio button list takes over the new items. Any other match receives newField's
		/// widgets, and child fields are merged into the match's children by recursion.
		/// </summary>
		internal static void AddImportedField(ArrayList fields, PDFField parentField, PDFField newField)
		{
			PDFField field = null;

			for (int i = 0; i < fields.Count; i++)
			{
				if (fields[i] is PDFField)
				{
					PDFField actualField = (PDFField)fields[i];
					// Matching uses the values returned by pdf4net_symbol00() on both fields; the
					// first match wins.
					if (actualField.pdf4net_symbol00() == newField.pdf4net_symbol00())
					{
						field = actualField;
						break;
					}
				}
			}

			if (field == null)
			{
				newField.pdf4net_symbol00(parentField);
				fields.Add(newField);
				return;
			}

			//two imported radiobuttons with same name, assign to result
			if (field is PDFRadioButtonListField && newField is PDFRadioButtonListField)
			{
				PDFRadioButtonListField rbl1 = (PDFRadioButtonListField)field;
				PDFRadioButtonListField rbl2 = (PDFRadioButtonListField)newField;

				// Each item is inserted at position 0, so rbl1 [A] plus rbl2 [B, C] gives [C, B,
				// A].
				for (int i = 0; i < rbl2.Items.Count; i++)
					rbl1.Items.Insert(0, rbl2.Items[i]);

				rbl2.Items.Clear();
			}
			else
			{
				for (int i = 0; i < newField.pdf4net_symbol00().Count; i++)
				{
					if (newField.pdf4net_symbol00()[i] is PDFWidgetAnnotation)
					{
						PDFWidgetAnnotation widget = (PDFWidgetAnnotation)newField.pdf4net_symbol00()[i];

						// Each widget is moved to the existing field and pointed back at it, so
						// the widget appears under only one field.
						field.pdf4net_symbol00().Add(widget);

						widget.pdf4net_symbol00(field);
					}
					else
					{
						PDFField fieldActual = (PDFField)newField.pdf4net_symbol00()[i];

						PDFFields.AddImportedField(field.pdf4net_symbol00(), field, fieldActual);
					}

				}
			}
		}

		/// <summary>
		/// Drops the cached list first so that the next read includes the new field.
		/// </summary>
		public void Add(PDFField field)
		{
			if (this.fieldList != null)
			{
				fieldList.Clear();
				fieldList = null;
			}

			if (this.page == null)
				throw new PDFException("A new field can be added only to the Fields collection of a page. Use page.Fields.Add(field) to add a field to a page.");

			//set the page for field widgets
			for (int i = 0; i < field.pdf4net_symbol00().Count; i++)
			{
				// Every entry in the field's pdf4net_symbol00() list is cast to
				// PDFWidgetAnnotation here, so that list must hold only widgets.
				PDFWidgetAnnotation widget = (PDFWidgetAnnotation)field.pdf4net_symbol00()[i];
				widget.pdf4net_symbol00(this.page);
			}

			// A value of -1 takes the page's current value, which then grows by 100; for example,
			// page 200 gives the field 200 and moves the page to 300. Otherwise the page value is
			// raised to the field's value when the field's value is larger.
			if (field.pdf4net_symbol09() == -1)
			{
				field.pdf4net_symbol09(this.page.pdf4net_symbol00());
				this.page.pdf4net_symbol00(this.page.pdf4net_symbol00() + 100);
			}
			else
			{
				if (field.pdf4net_symbol09() > this.page.pdf4net_symbol00() )
					this.page.pdf4net_symbol00(field.pdf4net_symbol09());
			}

			field.pdf4net_symbol00(this.page.Document);

            // The result of dfa() goes into the document's imported list when the page belongs to
            // a document, and into the page's own list otherwise.
            PDFField importedField = field.dfa();

            if (this.page.Document != null)
            {
                PDFFields.AddImportedField(this.page.Document.Fields.ImportedFieldList, (PDFField)null, importedField);
            }
            else
            {
                PDFFields.AddImportedField(this.page.Fields.ImportedFieldList, (PDFField)null, importedField);
            }
		}

		public void Remove(string fieldName)
		{
			// By default every widget is removed, not only the active one.
			Remove(fieldName, FieldRemoveOptions.RemoveAllWidgets);
		}

		public void Remove(string fieldName, FieldRemoveOptions removeOptions)
		{
			PDFField field = (PDFField) this[fieldName];

			if (field != null)
			{
				// The index removed comes from pdf4net_symbol01(), which holds the widget that the
				// name indexer activated on this page.
				if (this.page != null && removeOptions == FieldRemoveOptions.RemoveJustCurrentWidget)
				{
					field.pdf4net_symbol00().RemoveAt(field.pdf4net_symbol01());
				}
				else
				{
					// The loop runs backwards so that RemoveAt does not shift entries not yet
					// visited; on a page-scoped collection, only widgets on this page are removed.
					for (int i = field.pdf4net_symbol00().Count - 1; i >= 0; i--)
					{
						PDFWidgetAnnotation widget = field.pdf4net_symbol00()[i] as PDFWidgetAnnotation;
						if (widget != null)
						{
							if (this.page == null || ((PDFAnnotation)widget).pdf4net_symbol00() == this.page)
                            {
								field.pdf4net_symbol00().RemoveAt(i);
                            }
						}
					}
				}

				// After clearing the page binding, a result of -1 from pdf4net_symbol01() means
				// the field has no widgets left anywhere.
				field.pdf4net_symbol00((GARSALIX.Components.PDF4NET.Pages.PDFPage)null);
				field.ActivateFirstWidget();

				//delete the field
                if (field.pdf4net_symbol01() == -1 || field is PDFRadioButtonListField)
				{
                    field.pdf4net_symbol00();
					// Each step removes the current node from its parent's children and detaches
					// it, climbing until field is the top ancestor, which is then taken out of the
					// imported list.
					while (field.pdf4net_symbol00() != null)
					{
						field.pdf4net_symbol00().pdf4net_symbol00().Remove(field);
						PDFField empty = field;
						field = field.pdf4net_symbol00();
						empty.pdf4net_symbol00((PDFField) null);
                        empty = null;
					}

					ArrayList fields = null;

                    // A page with no document keeps its own list; every other case uses the
                    // document's list.
                    if (this.page != null && this.page.Document == null)
                        fields = importedFieldList;
                    else
                        fields = this.doc.Fields.ImportedFieldList;

					fields.Remove(field);
                    fields = null;
				}
				else
				{
					// Some widgets remain, so the field is bound again to this page; if none of
					// them is here, the binding is cleared.
					field.pdf4net_symbol00(this.page);
					field.ActivateFirstWidget(); 
					if (field.pdf4net_symbol01() == -1)
					{
						field.pdf4net_symbol00((GARSALIX.Components.PDF4NET.Pages.PDFPage)null);
						field.ActivateFirstWidget(); 
					}
				}
			}
			else
			{
				// The throw runs for every missing field; the null check only puts an empty name
				// into the message.
				if (fieldName == null) fieldName = "";
					throw new System.ArgumentException("The field \""+fieldName+"\" does not exist.", "fieldName");
			}
		}

		public void RenameField(string oldName, string newName, FieldRenameOptions renameOptions)
		{
			PDFField field = (PDFField) this[oldName];

			if (field == null)
			{
				if (oldName == null) oldName = "";
				throw new System.ArgumentException("The field \""+oldName+"\" does not exist.", "oldName");
			}

			// The new name is rejected by dmr before the field tree is changed.
			if (pdf4net_symbol06.pdf4net_symbol00.dmr(newName))
				throw new System.ArgumentException("Parameter newName can not be null or empty.", "newName");

            // When pdf4net_symbol001() returns 1, the whole field is renamed whatever
            // renameOptions says.
            if (field.pdf4net_symbol001() == 1)
			{
				Rename(field, newName);
				return;
			}

			if (renameOptions == FieldRenameOptions.RenameJustCurrentWidget)
			{
				RenameJustCurrentWidget(field, newName);
				return;
			}

			RenameIgnoreWidgets(field, newName);
		}
		/// <summary>
		/// Moves the child fields into a new holder, takes the field out of its tree, renames it,
		/// and merges the result of dfa() back in.
		/// </summary>
		private void Rename(PDFField field, string newName)
		{
			PDFField copyField = null;
			ArrayList copyFromArrayList = null;

            if (field.pdf4net_symbol011() > 0)
			{
				copyField = new PDFField(field.pdf4net_symbol00());

				// Child fields are moved in reverse order, so the holder receives them last to
				// first; widgets stay on the original field.
				for (int i = field.pdf4net_symbol00().Count - 1; i >= 0; i--)
				{
					PDFField copyChildField = field.pdf4net_symbol00()[i] as PDFField;
					if (copyChildField != null)
					{
						copyField.pdf4net_symbol00().Add(copyChildField);
						copyChildField.pdf4net_symbol00(copyField);
						field.pdf4net_symbol00().RemoveAt(i);
					}
				}

                if (field.pdf4net_symbol00() != null)
					copyFromArrayList = field.pdf4net_symbol00().pdf4net_symbol00();
				else if (this.doc != null)
					copyFromArrayList = this.doc.Fields.ImportedFieldList;
				else 
					copyFromArrayList = this.page.Fields.ImportedFieldList;
			}
			
			//take the top parent
            PDFField pdfFieldParent = field;

			bool hasImportedChildrenFields = false;
			// Climbs the tree, detaching each node, and stops at the first ancestor whose
			// pdf4net_symbol011() is above 0 so that ancestor stays; when there is none, the top
			// ancestor is removed from the imported list.
			while (pdfFieldParent.pdf4net_symbol00() != null)
			{
				pdfFieldParent.pdf4net_symbol00().pdf4net_symbol00().Remove(pdfFieldParent);

				PDFField empty = pdfFieldParent;
				pdfFieldParent = pdfFieldParent.pdf4net_symbol00();
				empty.pdf4net_symbol00((PDFField) null);
				empty = null;

                if (pdfFieldParent.pdf4net_symbol011() > 0)
				{
					hasImportedChildrenFields = true;
					break;
				}
			}

            if (!hasImportedChildrenFields)
			{
				ArrayList fields = null;

				if (this.doc == null)
					fields = this.importedFieldList;
				else 
					fields = this.doc.Fields.ImportedFieldList;

				fields.Remove(pdfFieldParent);
                fields = null;
			}
			
			// The holder of detached children goes back into the parent's children or the imported
			// list picked above.
			if (copyField != null)
				copyFromArrayList.Add(copyField);

			field.pdf4net_symbol00(newName);

            PDFField importedField = field.dfa();

			if (this.doc != null)
            {
                PDFFields.AddImportedField(this.doc.Fields.ImportedFieldList, (PDFField)null, importedField);
            }
			else 
            {
                PDFFields.AddImportedField(this.page.Fields.ImportedFieldList, (PDFField)null, importedField);
            }
		}
		private void RenameJustCurrentWidget(PDFField originalField, string newName)
		{
			// The field returned by pdf4net_symbol04() receives the active widget and the new
			// name, and the original keeps its other widgets.
			PDFField field = originalField.pdf4net_symbol04();

			PDFWidgetAnnotation widget = (PDFWidgetAnnotation)originalField.pdf4net_symbol00()[originalField.pdf4net_symbol01()];

			field.pdf4net_symbol00().Add(widget);
			widget.pdf4net_symbol00(field);
			originalField.pdf4net_symbol00().Remove(widget);

			field.pdf4net_symbol00(newName);

            PDFField importedField = field.dfa();
            if (this.doc != null)
            {
                PDFFields.AddImportedField(this.doc.Fields.ImportedFieldList, (PDFField)null, importedField);
            }
            else
            {
                PDFFields.AddImportedField(this.page.Fields.ImportedFieldList, (PDFField)null, importedField);
            }

			// The original field picks a new active widget; if pdf4net_symbol01() is -1, it has
			// none on this page, so it is unbound.
			originalField.ActivateFirstWidget();

			if (originalField.pdf4net_symbol01() == -1)
			{
				originalField.pdf4net_symbol00((GARSALIX.Components.PDF4NET.Pages.PDFPage)null);
				originalField.ActivateFirstWidget();
			}
		}
		private void RenameIgnoreWidgets(PDFField field, string newName)
		{
			field.ActivateFirstWidget();

			// Each call moves one widget away; for example, 3 widgets leave 1 after two passes.
			while (field.WidgetCount > 1)
			{
				RenameJustCurrentWidget(field, newName);
			}

			// When pdf4net_symbol001() differs from the remaining count, the last widget is moved
			// too; otherwise the whole field is renamed.
			if (field.pdf4net_symbol001() != field.WidgetCount)
			{
				RenameJustCurrentWidget(field, newName);
				return;
			}

			Rename(field, newName);
		}
	}
}
