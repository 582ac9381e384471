/*
 * Delegate types for thumbnail updates by list index and for item right-clicks.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Vallator.Gui.ThumbnailListBox
{
    public delegate void DelegateThumbnail(int index, Image theThumbnail, bool clearBackGround);

    public delegate void ItemRightClickEvent(object sender, int index, MouseEventArgs e);
}
