/*
 * Keeps the ordered radio button items of one radio button list field and applies every Add,
 * Insert, Remove, RemoveAt and Clear both to its own list and to that field's Kids collection,
 * with insertions going in at the same index in both. Insert rejects a null item, sets the item's
 * Parent to the field and may change the field's selected item. The collection is its own
 * enumerator: GetEnumerator resets the shared cursor and returns this instance, so nested
 * enumerations of one collection move the same cursor.
 */
using System;
using System.Collections;
using GARSALIX.Components.PDF4NET.PDFFile;

namespace GARSALIX.Components.PDF4NET.Forms
{
	public class PDFRadioButtonItemCollection: PDFObject, IEnumerator, IEnumerable
	{
		#region Private Variables

		private PDFRadioButtonListField radioButtonListField = null;
		/// <summary>
		/// -1 puts the cursor before the first item, so Current is only usable after MoveNext has
		/// returned true; MoveNext sets it back to -1 once it runs past the end.
		/// </summary>
		private int currentIndex = -1;
		private ArrayList radioButtonItemList = null;

		#endregion
		
		#region Constructors

		internal PDFRadioButtonItemCollection(PDFRadioButtonListField radioButtonListField)
		{
			this.radioButtonListField = radioButtonListField;
			currentIndex = -1;
			radioButtonItemList = new ArrayList();
		}

		#endregion

		#region Public Properties

		public int Count
		{
			get 
			{
				return radioButtonItemList.Count;
			}
		}

		public PDFRadioButtonItem this[int index]
		{
			get 
			{
				if (index < 0 || index >= radioButtonItemList.Count)
					throw new ArgumentOutOfRangeException("index", index, "The index is out of range.");
				return (PDFRadioButtonItem)radioButtonItemList[index];			
			}
		}

		#endregion

		#region Public Methods

		public object Current
		{
			get
			{
				return radioButtonItemList[currentIndex];
			}
		}

		public bool MoveNext()
		{
			this.currentIndex++;
			if (this.currentIndex >= radioButtonItemList.Count) 
			{
				this.Reset();
				return false;
			}
			return true;
		}

		public void Reset()
		{
			this.currentIndex = -1;
		}

		public IEnumerator GetEnumerator()
		{
			this.Reset();
			return this;
		}

		public void Add(PDFRadioButtonItem item)
		{
			this.Insert(radioButtonItemList.Count, item);
		}

		public void Insert(int index, PDFRadioButtonItem item)
		{
			if (item == null)
				throw new ArgumentNullException("item", "The radio button item can not be null.");
			radioButtonItemList.Insert(index, item);
			radioButtonListField.Kids.Insert(index, item);
			
			item.Parent = radioButtonListField;
			// A checked item becomes the field's SelectedItem as it is inserted, so inserting
			// several checked items leaves the last one selected.
			if (item.Checked )
				radioButtonListField.SelectedItem = item;
		}

		public int IndexOf(PDFRadioButtonItem item)
		{
			return radioButtonItemList.IndexOf(item);
		}
		public void Remove(PDFRadioButtonItem item)
		{
			radioButtonItemList.Remove(item);
			radioButtonListField.Kids.Remove(item);
		}

		public void RemoveAt(int index)
		{            
			radioButtonItemList.RemoveAt(index);
			radioButtonListField.Kids.RemoveAt(index);
		}

		public void Clear()
		{
			radioButtonItemList.Clear();
			radioButtonListField.Kids.Clear();
		}

		#endregion
	}
}
