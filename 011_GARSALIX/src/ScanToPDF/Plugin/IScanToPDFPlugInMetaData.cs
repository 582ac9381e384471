using System.Collections;
using System.Windows.Forms;

namespace ScanToPDF.Plugin {
	/// <summary>
	/// Interface to be fulfilled (optional) if MeteData should be inserted in the PDF document.
	/// </summary>
	public interface IScanToPDFPlugInMetaData {
		/// <summary>
		/// Method to show the Metadata Dialog
		/// </summary>
		/// <param name="dialogResult">[out]</param>
		/// <param name="metaData">[in][out]</param>
		/// <returns>True, if showMetaDataDialog was performed</returns>
		bool ShowMetaDataDialog(IWin32Window owner, out DialogResult dialogResult, ref Hashtable metaData);
	}
}
