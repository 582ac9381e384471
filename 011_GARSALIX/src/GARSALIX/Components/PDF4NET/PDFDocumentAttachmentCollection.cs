using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET;

namespace GARSALIX.Components.PDF4NET
{
	/// <summary>
	/// PDFDocumentAttachmentCollection is a collection of PDFDocumentAttachment objects.
	/// </summary>
	public class PDFDocumentAttachmentCollection : PDFCollection<PDFDocumentAttachment, PDFDocument>
	{
		#region Private Members

		private PDFArray m_DocumentAttachmentArray;

		#endregion

		#region Construct/Destruct

		/// <summary>
		/// Constructor. 
		/// </summary>
		internal PDFDocumentAttachmentCollection(PDFDocument parent) : base(parent)
		{
			// Get the catalog object.
			PDFCosObject catalogObject = parent.File.Parser.DocumentCatalog;

			// Get the names dictionary.
			PDFDictionary namesDictionary = catalogObject.Dictionary.GetDictionary("/Names", null);
			if (namesDictionary != null)
			{
				// Get the embedded files dictionary.
				PDFDictionary embeddedFilesDictionary = namesDictionary.GetDictionary("/EmbeddedFiles", null);

				// Get the names tree.
				if (embeddedFilesDictionary != null)
				{
					// The names tree is flattened into one local array. Later edits change this
					// array, not the original tree nodes.
					m_DocumentAttachmentArray = GetNamesTree(embeddedFilesDictionary);
				}
			}

			// Create a new array if it did not exist.
			if (m_DocumentAttachmentArray == null)
			{
				m_DocumentAttachmentArray = new PDFArray();
			}

			// Enumerate attachments in the array and insert in the collection.
			// Embedded file array is structured as:
			// [file1 PDFString] [ef1 PDFCosObject] [file2 PDFString] [ef2 PDFCosObject] etc.
			for (int i = 0; i < m_DocumentAttachmentArray.Length; i += 2)
			{
				PDFCosObject cosFileItem = m_DocumentAttachmentArray.cosObjectItem(i + 1);
				PDFDocumentAttachment da = new PDFDocumentAttachment(cosFileItem);
				// The base insert is called directly so that loading does not go through the
				// override and add the pair to the array a second time.
				base.InsertItem(i / 2, da);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Return array of object representing PDF names-tree document attachment.
		/// </summary>
		internal PDFArray DocumentAttachmentArray
		{
			get { return m_DocumentAttachmentArray; }
		}

		#endregion

		#region Private Methods

		private PDFArray GetNamesTree(PDFDictionary embeddedFilesDictionary)
		{
			// Create the resulting files array.
			PDFArray resultArray = new PDFArray();

			// Recursively obtain the names tree.
			GetNamesTree(resultArray, embeddedFilesDictionary);

			return resultArray;
		}

		private void GetNamesTree(PDFArray fileArray, PDFDictionary node)
		{
			// Get the names array.
			PDFArray namesArray = node.GetArray("/Names", null);
			// Pairs whose value is neither a COS object nor a dictionary are skipped, so the flat
			// array always holds complete name/object pairs.
			if (namesArray != null)
			{
				// For each name-file pairs.
				for (int i = 0; i < namesArray.Length; i += 2)
				{
					// Get the file title.
					string title = namesArray.nameItem(i);

					// Get the file COS object.
					PDFCosObject fileObject = namesArray.cosObjectItem(i + 1);

					// If file COS object is null, we need to wrap the dictionary object.
					if (fileObject == null)
					{
						PDFDictionary fileDictionary = namesArray.dictItem(i + 1);

						if (fileDictionary != null)
						{
							fileObject = new PDFCosObject(fileDictionary);
						}
					}

					if (fileObject != null)
					{
						// Insert the title and file object to the array in order.
						fileArray.Add(new PDFString(title));
						fileArray.Add(fileObject);
					}
				}
			}

			// Get the kids array.
			PDFArray kidsArray = node.GetArray("/Kids", null);
			// Child nodes are walked depth-first in /Kids order, so the result keeps the tree's
			// sorted key order if the source tree was sorted.
			if (kidsArray != null)
			{
				for (int i = 0; i < kidsArray.Length; i++)
				{
					PDFDictionary childNode = kidsArray.dictItem(i);

					// Get the child names tree.
					GetNamesTree(fileArray, childNode);
				}
			}
		}

		#endregion

		#region Overridden Methods

		/// <summary>
		/// Inserts an element into the Collection at the specified index.
		/// </summary>
		/// <remarks>
		/// This override checks the redundancy of item before inserting to the PDF.
		/// </remarks>
		/// <param name="index">The zero-based index at which item should be inserted.</param>
		/// <param name="newItem">The object to be inserted into the Collection</param>
		/// <exception cref="ArgumentNullException">
		///     <paramref name="newItem"/> is null
		/// </exception>
		/// <exception cref="ArgumentOutOfRangeException">
		///     <paramref name="index"/> is greater than <see cref="Count"/>
		/// </exception>
		protected override void InsertItem(int index, PDFDocumentAttachment newItem)
		{
			int i = this.IndexOf(newItem);
			// An attachment already in the collection is ignored silently, so no duplicate entry
			// ever reaches the PDF.
			if (i == -1)
			{
				// Add to the collection.
				base.InsertItem(index, newItem);

				// Add to the embedded files array.
				m_DocumentAttachmentArray.Insert(index * 2, new PDFString(DateTime.Now.Ticks.ToString() + Count.ToString()));
				m_DocumentAttachmentArray.Insert(index * 2 + 1, newItem.AttachmentObject);
			}
		}

		/// <summary>
		/// Replaces the item at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the item to replace.</param>
		/// <param name="newItem">The new value for the item at the specified index.</param>
		/// <exception cref="ArgumentOutOfRangeException">
		///     <paramref name="index"/> is greater than <see cref="Count"/>
		/// </exception>
		protected override void SetItem(int index, PDFDocumentAttachment newItem)
		{
			// This will check the valid index.
			PDFDocumentAttachment old = this.Items[index];

			// Replace in the collection.
			base.SetItem(index, newItem);

			// Replace in the embedded files array.
			m_DocumentAttachmentArray[index * 2 + 1] = newItem.AttachmentObject;
		}

		/// <summary>
		/// Removes the item at the spesified index.
		/// </summary>
		/// <param name="index">The index value of the item to remove.</param>
		protected override void RemoveItem(int index)
		{
			// This will check the valid index.
			PDFDocumentAttachment item = this.Items[index];

			// Remove from the collection.
			base.RemoveItem(index);

			// Remove object from embedded files array.
			m_DocumentAttachmentArray.RemoveAt(index * 2 + 1);

			// Remove string from embedded files array.
			m_DocumentAttachmentArray.RemoveAt(index * 2);
		}

		/// <summary>
		/// Clears all elements in the collection.
		/// </summary>
		protected override void ClearItems()
		{
			// Clear the embedded files array.
			m_DocumentAttachmentArray.Clear();

			// Clear the collection.
			base.ClearItems();
		}

		#endregion
	}
}
