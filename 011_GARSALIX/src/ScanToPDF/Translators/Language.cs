using System.Windows.Forms;

namespace ScanToPDF.Translators
{
	/// <summary>
	/// Members have implicit values from 0 in declaration order, so inserting a member renumbers
	/// those after it.
	/// </summary>
	public enum Language {
		/// <summary>
		/// English
		/// </summary>
		English,
		/// <summary>
		/// French
		/// </summary>
		French,
		/// <summary>
		/// German
		/// </summary>
		German,
		/// <summary>
		/// Spanish
		/// </summary>
		Spanish,
		/// <summary>
		/// Italian
		/// </summary>
		Italian
	}
}
