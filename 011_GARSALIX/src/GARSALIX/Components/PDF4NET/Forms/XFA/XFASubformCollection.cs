using System;
using System.Collections;

namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
	/// <summary>
	/// Represents a collection of XFASubform instances.
	/// </summary>
	public class XFASubformCollection : IEnumerator, IEnumerable
	{
		#region Private members

		/// <summary>
		/// Position of the collection's own IEnumerator; each foreach gets its own enumerator from
		/// GetEnumerator.
		/// </summary>
		private int pos = -1; //Enumerator
		private ArrayList _subforms = null;

		#endregion

		#region construction and destruction

		/// <summary>
		/// Initializes a new XFASubformCollection instance.
		/// </summary>
		internal XFASubformCollection()
		{
			_subforms = new ArrayList();
			pos = -1;
		}

		#endregion

		#region public functions

		/// <summary>
		/// Returns the number of items in the collection.
		/// </summary>
		public int Count
		{
			get
			{
				return _subforms.Count;
			}
		}

		/// <summary>
		/// Returns the XFASubform instance at the specified index.
		/// </summary>
		public XFASubform this[int index]
		{
			get
			{
                if (index < 0 || index >= _subforms.Count)
				{
					throw new ArgumentOutOfRangeException("index", index, "The subform index is out of range.");
				}
				
				return (XFASubform)_subforms[index];
			}
		}

		/// <summary>
		/// Gets the subform with the specified name.
		/// </summary>
		public XFASubform this[string name]
		{
			get
			{
				// Linear search; with duplicate names the first match is returned, and null is
				// returned when none matches.
				for (int i = 0; i < this.Count; i++)
				{
					if (this[i].Name == name)
						return this[i];
				}
				
				return null;
			}
		}

		#endregion

		#region internal functions

		internal void Add(XFASubform field)
		{
			Insert(_subforms.Count, field);
		}

		internal void Insert(int index, XFASubform value)
		{
			// No null check here, unlike the radio button collection, so null entries can be
			// stored.
			_subforms.Insert(index, value);
		}

		internal void RemoveAt(int index)
		{
			_subforms.RemoveAt(index);
		}

		internal void Remove(XFASubform field)
		{
			_subforms.Remove(field);
		}

		internal void Clear()
		{
			_subforms.Clear();
		}

		internal int IndexOf(XFASubform subform)
		{
			return _subforms.IndexOf(subform);
		}

		#endregion

		#region IEnumerator methods

		public object Current
		{
			get 
			{
				return _subforms[pos];
			}
		}

		public bool MoveNext()
		{
			pos++;
			// Running past the end resets the position so the collection can be enumerated again.
			if (pos >= _subforms.Count)
			{
				Reset();
				return false;
			}
			return true;
		}

		public void Reset()
		{
			pos = -1;
		}

		#endregion

		#region IEnumerable methods

		public IEnumerator GetEnumerator()
		{
			return _subforms.ToArray().GetEnumerator();
		}

		#endregion
	}
}
