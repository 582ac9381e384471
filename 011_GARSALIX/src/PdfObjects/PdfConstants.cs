using System.Collections;

namespace PdfObjects
{
	/// <summary>
	/// A class that holds the shared tables that are needed to 
	/// create PDF streams.
	/// </summary>
	/// <remarks>
	/// internal class
	/// </remarks>
	internal class PdfConstants
	{
		/// <summary>
		/// A shared static field with no initializer; it stays null until some code assigns it.
		/// </summary>
		internal static Hashtable Tables;
	}
}
