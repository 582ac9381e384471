using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET;

namespace GARSALIX.Components.PDF4NET
{
	/// <summary>
	/// PDFJavaScriptCollection is a collection of PDFJavaScript objects.
	/// </summary>
	public class PDFJavaScriptCollection : PDFCollection<PDFJavaScript, PDFDocument>
	{
		#region Private Members

		private PDFArray m_JavaScriptArray;

		#endregion

		#region Construct/Destruct

		/// <summary>
		/// Constructor. 
		/// </summary>
		internal PDFJavaScriptCollection(PDFCosObject catalogObject)
			: base(null)
		{
			// Get the names dictionary.
			PDFDictionary namesDictionary = catalogObject.Dictionary.GetDictionary("/Names", null);
			if (namesDictionary != null)
			{
				// Get the JavaScript dictionary.
				PDFDictionary jsDictionary = namesDictionary.GetDictionary("/JavaScript", null);

				// Get the names tree.
				if (jsDictionary != null)
				{
					m_JavaScriptArray = GetNamesTree(jsDictionary);
				}
			}

			// Create a new array if it did not exist.
			if (m_JavaScriptArray == null)
			{
				m_JavaScriptArray = new PDFArray();
			}

			// Enumerate JavaScript in the array and insert in the collection.
			// JavaScript array is structured as:
			// [name1 PDFString] [js1 PDFCosObject] [name2 PDFString] [js2 PDFCosObject] etc.
			for (int i = 0; i < m_JavaScriptArray.Length; i += 2)
			{
				PDFCosObject cosFileItem = m_JavaScriptArray.cosObjectItem(i + 1);
				PDFJavaScript js = new PDFJavaScript(cosFileItem);
				// Keys that are missing or empty leave Name null, and a fresh key is generated if
				// the script is inserted again.
				PDFString nameItem = m_JavaScriptArray[i] as PDFString;
				if (nameItem != null && nameItem.Value != "")
				{
					js.Name = nameItem.Value;
				}
				// The base insert is used so that loading does not add the pairs to the array a
				// second time.
				base.InsertItem(i / 2, js);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Return array of object representing PDF names-tree JavaScript.
		/// </summary>
		internal PDFArray JavaScriptArray
		{
			get { return m_JavaScriptArray; }
		}

		#endregion

		#region Private Methods

		private PDFArray GetNamesTree(PDFDictionary JavaScriptDictionary)
		{
			// Create the resulting Java-Script array.
			PDFArray resultArray = new PDFArray();

			// Recursively obtain the names tree.
			GetNamesTree(resultArray, JavaScriptDictionary);

			return resultArray;
		}

		private void GetNamesTree(PDFArray JavaScriptArray, PDFDictionary node)
		{
			// Get the names array.
			PDFArray namesArray = node.GetArray("/Names", null);
			int nameCount;
			if (namesArray != null)
			{
				// For each name-JavaScript pairs.
				nameCount = namesArray.Length / 2;
				for (int i = 0; i < nameCount; i++)
				{
					// Get the JavaScript title.
					string title = namesArray.nameItem(2 * i);

					// Get the JavaScript COS object.
					PDFCosObject JsObject = namesArray.cosObjectItem(2 * i + 1);

					// If JavaScript COS object is null, we need to wrap the dictionary object.
					if (JsObject == null)
					{
						PDFDictionary JsDictionary = namesArray.dictItem(2 * i + 1);

						if (JsDictionary != null)
						{
							JsObject = new PDFCosObject(JsDictionary);
						}
					}

					if (JsObject != null)
					{
						// Insert the title and JavaScript object to the array in order.
						JavaScriptArray.Add(new PDFString(title));
						JavaScriptArray.Add(JsObject);
					}
				}
			}

			// Get the kids array.
			PDFArray kidsArray = node.GetArray("/Kids", null);
			if (kidsArray != null)
			{
				for (int i = 0; i < kidsArray.Length; i++)
				{
					PDFDictionary childNode = kidsArray.dictItem(i);

					// Get the child names tree.
					GetNamesTree(JavaScriptArray, childNode);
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
		protected override void InsertItem(int index, PDFJavaScript newItem)
		{
			int i = this.IndexOf(newItem);
			// A script already in the collection is ignored silently, so no duplicate pair is
			// written.
			if (i == -1)
			{
				// Add to the collection.
				base.InsertItem(index, newItem);

				// Add to the JavaScript array.
				if (String.IsNullOrEmpty(newItem.Name))
				{
					m_JavaScriptArray.Insert(index * 2, new PDFString(DateTime.Now.Ticks.ToString() + Count.ToString()));
				}
				else
				{
					m_JavaScriptArray.Insert(index * 2, new PDFString(newItem.Name));
				}
				m_JavaScriptArray.Insert(index * 2 + 1, newItem.JavaScriptObject);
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
		protected override void SetItem(int index, PDFJavaScript newItem)
		{
			// This will check the valid index.
			PDFJavaScript old = this.Items[index];

			// Replace in the collection.
			base.SetItem(index, newItem);

			// Replace in the JavaScript array.
			m_JavaScriptArray[index * 2 + 1] = newItem.JavaScriptObject;
		}

		/// <summary>
		/// Removes the item at the spesified index.
		/// </summary>
		/// <param name="index">The index value of the item to remove.</param>
		protected override void RemoveItem(int index)
		{
			// This will check the valid index.
			PDFJavaScript item = this.Items[index];

			// Remove from the collection.
			base.RemoveItem(index);

			// Remove object from JavaScript array.
			m_JavaScriptArray.RemoveAt(index * 2 + 1);

			// Remove string from JavaScript array.
			m_JavaScriptArray.RemoveAt(index * 2);
		}

		/// <summary>
		/// Clears all elements in the collection.
		/// </summary>
		protected override void ClearItems()
		{
			// Clear the JavaScript files array.
			m_JavaScriptArray.Clear();

			// Clear the collection.
			base.ClearItems();
		}

		#endregion

		#region New methods

		/// <summary>
		/// Adds an object to the end of the Collection.
		/// </summary>
		/// <remarks>
		/// An auto name will be generated according to
		/// the system tick and the item's index in the
		/// collection.
		/// </remarks>
		/// <param name="javaScript">The Java-Script to be added to the end of the collection.</param>
		public void Add(string javaScript)
		{
			// The script is set before adding, so Name stays null and InsertItem generates the
			// key.
			PDFJavaScript js = new PDFJavaScript();
			js.Script = javaScript;
			base.Add(js);
		}

		#endregion
	}
}
