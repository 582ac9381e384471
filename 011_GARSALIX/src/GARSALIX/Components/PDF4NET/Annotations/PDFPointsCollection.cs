using System;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Annotations
{
	/// <summary>
	/// This class represents a collection of points.
	/// </summary>
	public class PDFPointsCollection : PDFCollection<double[], PDFAnnotation>
	{
		
		internal PDFPointsCollection(PDFAnnotation parent) : base(parent)
		{
		}
		

		EventHandler collectionChanged;
		/// <summary>
		/// Is raised when the collection is changed.
		/// </summary>
		public event EventHandler CollectionChanged
		{
			// Synchronized accessors lock the instance so concurrent subscribers do not lose each
			// other's handlers.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				this.collectionChanged = (EventHandler) System.Delegate.Combine(this.collectionChanged, value);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				this.collectionChanged = (EventHandler) System.Delegate.Remove(this.collectionChanged, value);
			}
		}
		
		/// <summary>
		/// Called by the base collection class when an item is added to the list interface.
		/// </summary>
		protected override void InsertItem(int index, double[] newItem)
		{
			// Every change raises CollectionChanged after the base list has been updated, with
			// null event args.
			base.InsertItem(index, newItem);
			if (this.collectionChanged != null)
				this.collectionChanged(this, null);
		}

		/// <summary>
		/// Called by the base collection class when an item is set in the list interface.
		/// </summary>
		protected override void SetItem(int index, double[] newItem)
		{
			base.SetItem(index, newItem);
			if (this.collectionChanged != null)
				this.collectionChanged(this, null);
		}

		/// <summary>
		/// Called by the base collection class when an item is removed from the list interface.
		/// </summary>
		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			if (this.collectionChanged != null)
				this.collectionChanged(this, null);
		}

		/// <summary>
		/// Called by the base collection class when the list interface is cleared of items.
		/// </summary>
		protected override void ClearItems()
		{
			// Clearing raises a single event whatever the number of removed points.
			base.ClearItems();
			if (this.collectionChanged != null)
				this.collectionChanged(this, null);
		}
	}
}
