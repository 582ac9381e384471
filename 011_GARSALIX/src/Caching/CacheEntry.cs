using System;
using System.Collections;

namespace Caching
{
	/// <summary>
	/// Hashtable store with its creation time
	/// </summary>
	internal class CacheEntry
	{
		#region Constructors
		/// <summary>
		/// Default constructor 
		/// </summary>
		public CacheEntry() {}
		#endregion
		
		#region Public properties
		/// <summary>
		/// Backing store
		/// </summary>
		public Hashtable Items = new Hashtable();
		/// <summary>
		/// Creation time (UTC)
		/// </summary>
		public DateTime Timestamp = DateTime.UtcNow;
		#endregion
	}
}
