using System;
using System.Collections;
using System.Globalization;


namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
	/// <summary>
	/// Fields collection for XFA.
	/// </summary>
	public class XFAFieldCollection : IEnumerator, IEnumerable
	{
		private ArrayList items;				//the internal items collection
		internal XFAFieldCollection()
		{
			// The collection still implements IEnumerator, but each foreach loop gets its own
			// cursor from GetEnumerator.
			items = new ArrayList();
			iIndex = -1;
		}

		#region IEnumerable and IEnumerator

		int iIndex;
		public int Count
		{
			get {
				return items.Count;
			}
		}

		/// <summary>
		/// Gets the field at the specified zero-based index.
		/// </summary>
		/// <param name="index"> A field index.</param>
		/// <returns> - the field at the specified zeero-base index. </returns>
		public XFAField this[int index]
		{
			get 
			{
				if (index < 0 || index >= items.Count)
				{
					// Throws instead of returning null, unlike the name indexer, which returns
					// null when nothing matches.
					throw new ArgumentOutOfRangeException("index", index, "The field index is out of range.");
				}
				return (XFAField)items[index];
			}
		}
        /// <summary>
        /// Gets the first field with the specified name.
        /// </summary>
        /// <param name="name">A field name. If the field name contains an index at the end,
        /// the field with the specified name and index is retrieved.
        /// (e.g. To retrieve the second field with the name "Field1", use name as "Field1[1]"). </param>
		public XFAField this[string name]
		{
			get 
			{
				if ( name == null ) 
					return null;


				int fieldIndex = 0;
				int currentIndex = 0;

				int indexStart = name.LastIndexOf('[');
				int indexEnd = name.LastIndexOf(']');
				// An index is read only when '[' comes before ']' with at least one character
				// between them; "A[]" is searched as the literal name.
				if ( indexStart+1 < indexEnd && indexStart >= 0)
				{
					string sFieldIndex = name.Substring(indexStart+1, indexEnd-indexStart-1);
					try
					{
						// A non-numeric index gives null instead of an exception; a negative index
						// parses but never matches, so it also gives null.
						fieldIndex = int.Parse(sFieldIndex, NumberStyles.Integer, CultureInfo.InvariantCulture);
					}
					catch
					{
						return null;
					}
					name = name.Substring(0, indexStart);
				}
				for (int i=0; i<Count; i++)
				{
					// Name matching is exact and case-sensitive, and the index counts only fields
					// with that name; "F[1]" is the second field named "F".
					if ( this[i].Name == name )
					{
						if (fieldIndex == currentIndex)
						{
							return this[i];
						}
						currentIndex++;
					}
				}
				return null;
			}
		}

		public object Current 
		{
			get 
			{
				return items[iIndex];
			}
		}
		
		public bool MoveNext() 
		{
			iIndex++;

			if(iIndex >= items.Count) 
			{
				// The cursor resets when enumeration ends, so the next foreach starts again from
				// the first field.
				this.Reset();
				return false;
			}
			else 
			{
				return true;
			}
		}

		public void Reset() 
		{
			iIndex = -1;
		}
		
		public IEnumerator GetEnumerator() 
		{
			return items.GetEnumerator();
		}

		#endregion
		#region Collection Editor Methods

		internal  void Add(XFAField field)
		{
			Add(items.Count, field);
		}

		internal void Add(int index, XFAField field)
		{
			items.Insert(index, field);
		}

		internal void RemoveAt(int index)
		{
			items.RemoveAt(index);
		}

		internal void Remove(XFAField field)
		{
			items.Remove(field);
		}

		internal void Clear()
		{
			items.Clear();
		}

		internal int IndexOf(XFAField field)
		{
			return items.IndexOf(field);
		}

		#endregion

	}
}
