using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.PDFFile;
using GARSALIX.Components.PDF4NET.Forms;

namespace GARSALIX.Components.PDF4NET
{
    /// <summary>
    /// Represents a collection of PDF pages
    /// </summary>
    public class PDFPageCollection : PDFCollection<PDFPage, PDFDocument>
    {
        // The raw page collection object
        PDFCosObject pageCollection;

        /// <summary>
        /// PDFPageCollection constructor
        /// </summary>
        internal PDFPageCollection(PDFDocument document,
                                         bool createPageCanvas)
            : base(document)
        {
            // Get the collection array
            //
            pageCollection = document.File.Parser.
                    DocumentCatalog.Dictionary.GetValue("/Pages", (PDFCosObject)null);

            // If the pages collection is not found, throw an exception
            if (pageCollection == null)
            {
                // Without a /Pages entry in the catalog there is no page tree to read or extend,
                // so construction stops here rather than producing an empty collection.
                throw new ArgumentException((
                    "Invalid PDF file. The file has no pages."));
            }

            // Get page array
            PDFArray rawPages = pageCollection.Dictionary.GetValue(
                                                        "/Kids", (PDFArray)null);

            // Is Kids is not present, CREATE it
            //
            if (rawPages == null)
            {
                // A /Pages node with no /Kids array gets an empty one, so later inserts and
                // removals always have an array to work on.
                rawPages = new PDFArray();
                pageCollection.Dictionary.SetArray(
                        "/Kids", rawPages);
                //Add 'Count' entry
                //
                pageCollection.Dictionary.SetInt(
                        "/Count", 0);
            }

            // Create the pages for the page collection
            //
            for (int i = 0; i < rawPages.Length; i++)
            {
                // Create internal representation of the page
                //
                PDFImportedPage page = new PDFImportedPage(
                    rawPages.GetItem(i) as PDFCosObject, createPageCanvas);

                // The document is set before the page is stored, so the page already belongs to
                // this document once it is in the collection.
                page.Document = document;

                // Add the page to this container
                base.InsertItem(i, page);

                // Separation info is read only when the page dictionary carries it; pages without
                // it keep their SeparationInfo unset.
                if (page.Dictionary["/SeparationInfo"] != null)
                {
                    // Read in the color separation information
                    //
                    PDFDictionary dict = page.Dictionary.GetValue("/SeparationInfo", (PDFDictionary)null);
                    // The whole Kids array is passed along with the page's own dictionary, not
                    // just the single page.
                    PDFSeparationInfo si = new PDFSeparationInfo(rawPages, dict);
                    page.SeparationInfo = si;
                }

                // Clear the content stream if necessary
                if (!createPageCanvas)
                {
                    // Clear the original content stream
                    //
                    page.Dictionary.SetModified(false);
                }
            }
        }


        /// <summary>
        /// Inserts a page into the collection at a specified index.
        /// </summary>
        /// <param name="index">Index of the page</param>
        /// <param name="newItem">New PDFPage object to be inserted</param>
        protected override void InsertItem(int index, PDFPage newItem)
        {
            // Add the page to this container
            base.InsertItem(index, newItem);

            // Get page array
            PDFArray rawPages = pageCollection.Dictionary.GetValue(
                                                        "/Kids", (PDFArray)null);

            // The raw page is added to /Kids only when it is not already there; the managed
            // collection still receives the item either way.
            if (rawPages.IndexOf(newItem.RawPage) == -1)
            {
                // Add the raw page into the collection array
                //
                rawPages.Insert(index, newItem.RawPage);
                // The page's /Parent must point back at this /Pages node so the page tree stays
                // consistent in both directions.
                newItem.GraphicsContainerObject.Dictionary.SetCosObject(
                        "/Parent", pageCollection);

                // Save pages count
                //
                pageCollection.Dictionary.SetInt(
                            "/Count", rawPages.Length);
                // The page is tied to the document only after its raw object is in /Kids and
                // /Count is updated.
                newItem.Document = parent;


                // Each field on the new page is merged with the document form: a field with the
                // same name that already exists in the form replaces the page's own copy at the
                // same position.
                for (int i = 0; i < newItem.Fields.Count; i++)
                {
                    // The existing field is looked up before the page's field is handed to the
                    // form, so f holds any field that already had this name.
                    PDFField f = parent.Form.Fields[newItem.Fields[i].Name];
                    parent.Form.Fields.Add(newItem.Fields[i]);
                    if (f != null)
                    {
                        // Removing and then inserting at i keeps the page's field order and the
                        // loop index in step.
                        newItem.Fields.InternalRemove(newItem.Fields[i]);
                        newItem.Fields.InternalInsertItem(i, f);
                    }
                }


                }
        }

        /// <summary>
        /// Sets the value of the element at a specified index
        /// </summary>
        /// <param name="index">Index of the item to set</param>
        /// <param name="newItem">New item to set</param>
        protected override void SetItem(int index, PDFPage newItem)
        {
            // Set the item into the base collection
            base.SetItem(index, newItem);

            // Get page array
            PDFArray rawPages = pageCollection.Dictionary.GetValue(
                                                        "/Kids", (PDFArray)null);

            // Add the raw page into the collection array
            //
            rawPages[index] = newItem.RawPage;
            // The replacing page is re-parented to this /Pages node; /Count is rewritten even
            // though replacing an entry leaves the length unchanged.
            newItem.GraphicsContainerObject.Dictionary.SetCosObject(
                                "/Parent", pageCollection);

            // Save pages count
            //
            pageCollection.Dictionary.SetInt(
                                    "/Count", rawPages.Length);

            // Add the newly created page to the document
            //
            newItem.Document = parent;
        }

        /// <summary>
        /// Removes the element at the specified index of the collection
        /// </summary>
        /// <param name="index">Index of the element to remove</param>
        protected override void RemoveItem(int index)
        {
            // Remove the fields.
            this[index].Fields.Clear();
            // The fields are cleared and the document link is dropped while this[index] still
            // returns the page; after base.RemoveItem the index points at the next page.
            this[index].Document = null;

            // base.RemoveItem shifts only the managed list, so the same index still addresses the
            // raw page in /Kids below.
            base.RemoveItem(index);

            // Get page array
            //
            PDFArray rawPages = pageCollection.Dictionary.GetValue(
                                                        "/Kids", (PDFArray)null);
            // /Parent is removed so the detached page object no longer refers to this page tree.
            PDFCosObject rawObject = rawPages.GetItem(index) as PDFCosObject;
            rawObject.Dictionary.RemoveObject("/Parent");

            // Remove from 'Kids' collection
            //
            rawPages.RemoveAt(index);

            // Save pages count
            //
            pageCollection.Dictionary.SetInt(
                                    "/Count", rawPages.Length);


        }

        /// <summary>
        /// Removes all elements from the collection
        /// </summary>
        protected override void ClearItems()
        {
            // Remove the fields and drop the document link of every page, as RemoveItem does.
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Fields != null)
                    this[i].Fields.Clear();
                this[i].Document = null;
            }

            // After clearing, /Kids and /Count are reset together so the page tree matches the
            // empty collection.
            base.ClearItems();

            // Clear raw pages collection
            //
            PDFArray rawPages = pageCollection.Dictionary.GetValue(
                                                        "/Kids", (PDFArray)null);
            // The raw page objects keep their /Parent entries here, unlike RemoveItem, which
            // removes them.
            rawPages.Clear();
            pageCollection.Dictionary.SetInt(
                                    "/Count", 0);
        }
    }
}
