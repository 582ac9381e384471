/*
 * Mouse event data for a click in a thumbnail list. It copies the button, clicks, position and
 * wheel delta from the original event and adds the clicked page and its index.
 */
using System.Windows.Forms;
using ScanToPDF;

namespace Vallator.Gui.ThumbnailListBox
{
	public class ListClickEventArgs : MouseEventArgs
	{

		public ScanToPDFPage Page = null;
		public int Index = -1;

		#region cosntructor
		public ListClickEventArgs(int index, ScanToPDFPage page, MouseEventArgs e)

			: base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
		{
			this.Index = index;
			this.Page = page;
		}//ctor        
		#endregion cosntructor
	}
}
