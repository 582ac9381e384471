/*
 * Keeps an ordered list of PDFFunction objects, with a bounds-checked indexer and list-style Add,
 * Insert, Remove, RemoveAt and Clear. The class also implements IEnumerator with its own cursor,
 * but GetEnumerator returns the inner ArrayList's enumerator, so foreach never moves that cursor.
 */
using System;
using System.Collections;

namespace GARSALIX.Components.PDF4NET.Functions
{
	public sealed class PDFFunctions : PDFObject, System.Collections.IEnumerator, System.Collections.IEnumerable
	{

		/// <summary>
		/// Cursor read and moved only by Current, MoveNext and Reset; -1 means before the first
		/// item, where Current throws ArgumentOutOfRangeException from the ArrayList.
		/// </summary>
		private int currentIndex;
		private ArrayList pdfFunctions;

		internal PDFFunctions()
		{
			currentIndex = -1;
			pdfFunctions = new ArrayList();
		}

		public int Count
		{
			get
			{
				return pdfFunctions.Count;
			}
		}

		public PDFFunction this[int index]
		{
			get
			{
				if (index < 0 || index >= pdfFunctions.Count)
					throw new ArgumentOutOfRangeException("Index", index, "The function index is out of range.");
				return (PDFFunction)pdfFunctions[index];
			}
			// The setter only replaces an existing entry; an index equal to Count throws instead
			// of appending, so new functions go through Add or Insert.
			set
			{
				if (index < 0 || index >= pdfFunctions.Count)
					throw new ArgumentOutOfRangeException("Index", index, "The function index is out of range.");
				pdfFunctions[index] = value;
			}
		}
		public object Current
		{
			get
			{
				return pdfFunctions[currentIndex];
			}
		}

		public bool MoveNext()
		{
			this.currentIndex++;
			if (this.currentIndex >= pdfFunctions.Count) 
			{
				// Resetting when the list is exhausted lets the same instance be enumerated again
				// through its own IEnumerator members.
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
			return pdfFunctions.GetEnumerator();
		}

		public void Add(PDFFunction function)
		{
			this.Insert(pdfFunctions.Count, function);
		}

		public void Insert(int index, PDFFunction function)
		{
			pdfFunctions.Insert(index, function);
		}

		public void RemoveAt(int index)
		{
			pdfFunctions.RemoveAt(index);
		}
		public void Remove(PDFFunction function)
		{		
			pdfFunctions.Remove(function);
		}

		public void Clear()
		{
			pdfFunctions.Clear();
		}
	}
}
