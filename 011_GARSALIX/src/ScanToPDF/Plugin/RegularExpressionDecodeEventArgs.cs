/*
 * Carries a regular expression string to an event handler, which reports back by setting TreeNodes
 * or ErrorMessage; both start null, so a handler that sets neither leaves them null.
 */
using System.Windows.Forms;

namespace ScanToPDF.Plugin
{

	public class RegularExpressionDecodeEventArgs : ScanToPDFBaseEventArgs
	{
		public string RegularExpressionString { get; private set; }

		public TreeNode[] TreeNodes {get;set;}

		public string ErrorMessage {get;set;}

		public RegularExpressionDecodeEventArgs
			(IScanToPDF ScanToPDF, string regularExpressionString)


			: base(ScanToPDF)
		{
			this.RegularExpressionString	= regularExpressionString;
			this.TreeNodes					= null;
			this.ErrorMessage				= null;
		}//ctor


		
	}//class RegularExpressionDecodeEventArgs


}//ns
