using System;
using System.IO;
using System.Collections;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Actions;

namespace GARSALIX.Components.PDF4NET
{
	/// <summary>
	/// This class represents a collection of outline items within the document outlines.
	/// </summary>
	/// <seealso cref="PDFOutline.Outlines">PDFOutline.Outlines Property</seealso>
	public sealed class PDFOutlines : PDFObject, IEnumerator, IEnumerable
	{
		PDFOutline _outline;
		int _outlineIndex;
		ArrayList _outlines;

		#region constructors
		/// <summary>
		/// Each collection belongs to one parent outline. Items added here get that parent as their
		/// Parent.
		/// </summary>
		internal PDFOutlines(PDFOutline owner)
		{
			// The enumerator is this object itself, so only one enumeration can run at a time.
			_outlineIndex = -1;
			_outlines = new ArrayList();
			_outline = owner;
		}
		#endregion

		#region properties

		/// <summary>
		/// Gets the number of outline items in the collection.
		/// </summary>
		public int Count
		{
			get
			{
				return _outlines.Count;
			}
		}

		/// <summary>
		/// Gets or sets the outline item at the specified index.
		/// </summary>
		public PDFOutline this[int index]
		{
			get
			{
				if (index < 0 || index >= _outlines.Count)
					throw new ArgumentOutOfRangeException(
						"Index", index, "The index is out of range.");

				return (PDFOutline)_outlines[index];
			}
			set
			{
				if (index < 0 || index >= _outlines.Count)
					throw new ArgumentOutOfRangeException(
						"Index", index, "The index is out of range.");

				_outlines[index] = value;
			}
		}
		#endregion

		#region IEnumerator Members
		/// <summary>
		/// Gets the outline item that is at the current position of the enumerator.
		/// </summary>
		public object Current
		{
			get
			{
				return _outlines[_outlineIndex];
			}
		}

		/// <summary>
		/// Advances the enumerator to the next item in the collection.
		/// </summary>
		/// <returns>Returns true if the enumerator was successfully advanced to the next element; false
		/// if the enumerator has passed the end of the collection.
		/// </returns>
		public bool MoveNext()
		{
			_outlineIndex++;

            if (_outlineIndex >= _outlines.Count)
			{
				// Resets once the end is reached, so the collection can be enumerated again
				// without calling Reset.
				Reset();
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// Sets the enumerator to its initial position, which is before the first item in the collection.
		/// </summary>
		public void Reset()
		{
			_outlineIndex = -1;
		}

		#endregion

		#region IEnumerable Members
		/// <summary>
		/// Gets the outline collection enumerator.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return _outlines.GetEnumerator();
		}
	
		/// <summary>
		/// Returns the index of the specified outline item in the collection or -1 if the item
		/// is not in the collection.
		/// </summary>
		/// <param name="outline">Outline item whose index is returned.</param>
		/// <returns>Returns the index of the outline item in the collection or -1 if the item
		/// is not in the collection.
		/// </returns>
		public int IndexOf(PDFOutline outline)
		{
			return _outlines.IndexOf(outline);
		}
		#endregion

		#region private methods

        internal override void pdf4net_symbol02(Stream stream, ref int objectNumber)
		{
			for (int i = 0; i < _outlines.Count; i++)
				((PDFOutline)_outlines[i]).pdf4net_symbol02(stream, ref objectNumber);	
		}

		internal void pdf4net_symbol00(Stream stream)
		{
			for (int i = 0; i < _outlines.Count; i++)
				((PDFOutline)_outlines[i]).pdf4net_symbol03(stream);	
		}

		#endregion

		#region list element operations

		/// <summary>
		/// Adds an outline item to the collection.
		/// </summary>
		/// <param name="outline">Outline item.</param>
		public void Add(PDFOutline outline)
		{
			outline.Parent = _outline;
			// The new item takes its document from the owner outline before it is added to the
			// list.
			outline.pdf4net_symbol00(_outline.pdf4net_symbol00());
			_outlines.Add(outline);

			if (outline.Action != null)
				_outline.pdf4net_symbol00().pdf4net_symbol00(outline.Action);
			
			// increment the parent item count
			_outline.pdf4net_symbol00(_outline.pdf4net_symbol00() + 1);

			// if the parent item is expanded you have to increment all the parents counts
			PDFOutline parent = _outline.Parent;
			if (parent != null)
			{
				// Adds one to the count of each ancestor, walking up while the ancestor is
				// expanded and stopping at the first collapsed one or at the root. With expanded A
				// > B > this owner, both A and B go up by one.
				while (parent.Expanded)
				{
					parent.pdf4net_symbol00(parent.pdf4net_symbol00() + 1);
					parent = parent.Parent;
					
					if (parent == null)
						break;
				}
			}
		}

        /// <summary>
		/// Adds an outline item to the collection.
		/// </summary>
		/// <param name="title">Outline item title.</param>
		/// <param name="outlineColor">Item text color.</param>
		/// <param name="expanded">If true outline item can be expanded.</param>
		/// <param name="display">Item display mode, see OutlineDisplay for possible values.</param>
		/// <param name="destinationPage">Page to which link outline item.</param>
		/// <param name="topDestination">Top destination on the target page.</param>
		/// <returns>Returns added outline item.</returns>
		public PDFOutline Add(string title, PDFColor outlineColor, bool expanded,
			OutlineDisplay display, PDFPage destinationPage, float topDestination)
		{
			PDFOutline outline = new PDFOutline(title, outlineColor, expanded, display, destinationPage, topDestination);
			this.Add(outline);
			return outline;
		}

        /// <summary>
		/// Adds an outline item to the collection.
		/// </summary>
		/// <param name="title">Outline item title.</param>
		/// <param name="outlineColor">Item text color.</param>
		/// <param name="expanded">If true outline item can be expanded.</param>
		/// <param name="display">Item display mode, see OutlineDisplay for possible values.</param>
		/// <param name="action">PDF action.</param>
		/// <returns>Returns added outline item.</returns>
		public PDFOutline Add(string title, PDFColor outlineColor, bool expanded,
			OutlineDisplay display, PDFAction action)
		{
			PDFOutline outline = new PDFOutline(title, outlineColor, expanded, display, action);
			this.Add(outline);
			return outline;
		}

		/// <summary>
		/// Removes the specified outline item from the collection.
		/// </summary>
		/// <param name="outline">Outline item to remove.</param>
        public void Remove(PDFOutline outline)
		{
			// decrement the parent item count
			_outline.pdf4net_symbol00(_outline.pdf4net_symbol00() - 1);

			// if the parent item is expanded you have to decrement all the parents counts
			PDFOutline parent = _outline.Parent;
			if (parent != null)
			{
				// Walks the same ancestor chain that Add walks, so an add followed by a remove
				// leaves the counts where they were.
				while (parent.Expanded)
				{
					parent.pdf4net_symbol00(parent.pdf4net_symbol00() - 1);
					parent = parent.Parent;
					
					if (parent == null)
						break;
				}
			}

			_outlines.Remove(outline);	
		}
		
		/// <summary>
		/// Removes an outline item at the specified index.
		/// </summary>
		/// <param name="index">Index.</param>
		public void RemoveAt(int index)
		{
			// The indexer throws ArgumentOutOfRangeException for a bad index before anything is
			// changed.
			PDFOutline outline = this[index];
			this.Remove(outline);
		}

		/// <summary>
		/// Removes all outline items from the collection.
		/// </summary>
		public void Clear()
		{
			// Clears each child's subtree and detaches it from the document before the list is
			// emptied. Each item is then removed, so the parents' counts go down as in Remove.
			for(int i=0; i<this.Count; i++)
			{
				this[i].Outlines.Clear();
				this[i].pdf4net_symbol00((PDFDocument)null);
			}

			while (_outlines.Count > 0)
				this.RemoveAt(_outlines.Count - 1);
		}
		#endregion
	}
}
