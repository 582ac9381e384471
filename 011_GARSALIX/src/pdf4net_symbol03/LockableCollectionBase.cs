using System;
using System.Collections;
using pdf4net_symbol04;

namespace pdf4net_symbol03
{
	/// <summary>
	/// An abstract base class that allows the creation of strongly-typed lists of objects.
	/// </summary>	
	/// <remarks>
	/// This class implements the <see cref="CollectionBase"/> class. It serves
	/// as the base class for strongly typed lists.
	/// Strongly typed collections are preferred over simply arrays of objects,
	/// because they can be examined to determine what type they hold.
	/// Object models can expose strongly typed collections
	/// through properties.
	/// </remarks>
	[Serializable]
	internal abstract class LockableCollectionBase : CollectionBase
	{
		#region Private variables

		/// <summary>
		/// One-way flag: nothing here resets it once set.
		/// </summary>
		private bool isReadOnly;

		#endregion

		#region Constructors

		protected LockableCollectionBase()
		{
		}

		#endregion

		#region Public members
		
		/// <summary>
		/// Gets a value indicating whether the collection is read-only.
		/// </summary>
		/// <value>
		/// <b>True</b> if the collection is read-only, otherwise <b>false</b>.
		/// </value>
		public bool IsReadOnly
		{
			get { return isReadOnly; }
		}

		/// <summary>
		/// Makes the collection as read-only.
		/// </summary>
		public void MakeReadOnly()
		{
			// After this call, every later insert, set, remove or clear throws.
			isReadOnly = true;
		}

		#endregion

		#region Protected methods

		#region Protected overrides

		/// <summary>
		/// Performs additional custom processes when inserting a new element 
		/// into the <b>CollectionBase</b> instance.
		/// </summary>
		protected override void OnInsert(int index, object value)
		{
			// Checked before the base hook, so the list is unchanged when the exception is thrown.
			if (isReadOnly)
				throw new pdf4net_symbol041("E_CollectionReadOnly", new object[]{this.GetType()});
				
			base.OnInsert(index, value);
		}

		/// <summary>
		/// Performs additional custom processes when setting a value in
		/// the <b>CollectionBase</b> instance.
		/// </summary>
		protected override void OnSet(int index, object oldValue, object value)
		{
			// Also covers index assignment, so existing items cannot be replaced once locked.
			if (isReadOnly)
				throw new pdf4net_symbol041(
					"E_CollectionReadOnly", new object[]{this.GetType()});
				
			base.OnSet(index, oldValue, value);
		}

		/// <summary>
		/// Performs additional custom processes when removing an element 
		/// from the <b>CollectionBase</b> instance.
		/// </summary>
		protected override void OnRemove(int index, object value)
		{
			if (isReadOnly)
				throw new pdf4net_symbol041(
					"E_CollectionReadOnly", new object[]{this.GetType()});
				
			base.OnRemove(index, value);
		}

		/// <summary>
		/// Performs additional custom processes when clearing the the <b>CollectionBase</b> instance.
		/// </summary>
		protected override void OnClear()
		{			
			// Clear on a locked collection throws instead of emptying it, even when it already
			// holds no items.
			if (isReadOnly)
				throw new pdf4net_symbol041(
					"E_CollectionReadOnly", new object[]{this.GetType()});
				
			base.OnClear();
		}

		#endregion

		#endregion
	}
}
