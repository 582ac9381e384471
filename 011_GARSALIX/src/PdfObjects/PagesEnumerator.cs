using System;
using System.Collections;
namespace PdfObjects
{
	#region ArrayListEnumerator
	/// <summary>
	/// This class implements an enumerator for a collection of Pages.
	/// </summary>
	/// <remarks>
	/// internal
	/// </remarks>
	internal sealed class PagesEnumerator : System.Collections.IEnumerator, System.Collections.IEnumerable
	{
		/// <summary>
		/// -1 places the cursor before the first page, so MoveNext must be called before Current is
		/// read.
		/// </summary>
		private int ArrayList_Pointer = -1;
		private System.Collections.ArrayList pagesCol;

		/// <summary>
		/// CONSTRUCTOR
		/// </summary>
		public PagesEnumerator()
		{
			this.ArrayList_Pointer = -1;
			this.pagesCol = new System.Collections.ArrayList();
		}

		/// <summary>
		/// <para>
		/// The Count property gets the number of pages currently contained in this Pages collection.
		/// </para>
		/// </summary>
		public int Count
		{
			get
			{
				return this.pagesCol.Count;
			}
		}
		#endregion

		#region Enumerator Fields

		/// <summary>
		/// Overriden current object method
		/// </summary>
		/// <value>
		/// Returns the current object in the arrayList.
		/// </value>
		public Object Current
		{
			get
			{
				return (this.pagesCol[this.ArrayList_Pointer]);
			}
		}

		/// <summary>
		/// Overriden move next method
		/// </summary>
		/// <returns>
		/// Boolean value representing success of the operation.
		/// </returns>
		public bool MoveNext()
		{
			// Stops at the last page without moving past it, so the cursor never leaves the valid
			// range after a successful move.
			if (this.ArrayList_Pointer >= this.pagesCol.Count - 1 || this.pagesCol.Count == 0)
				return false;
			this.ArrayList_Pointer++;
			return true;
		}

		/// <summary>
		/// Overriden reset method
		/// </summary>
		public void Reset()		// Reset the cursor.
		{
			this.ArrayList_Pointer = -1;
		}

		/// <summary>
		/// Overriden enumerator method.
		/// </summary>
		/// <returns>
		/// Enumerator.
		/// </returns>
		public System.Collections.IEnumerator GetEnumerator()
		{
			// Returns this same object with its cursor reset, so each loop starts at the first page;
			// two loops running at once over one instance still share one cursor.
			this.Reset();
			return this;
		}
		#endregion

		internal void Add(global::@abstract.PdfPagesNode pageNode)
		{
			this.pagesCol.Add(pageNode);
		}
		#region End of class
	}
	#endregion
}
