namespace Vallator.Gui.PictureViewer {
	/// <summary>
	/// Define a delegate for the event handler
	/// </summary>
	public delegate void MagnifyingGlassEventHandler(object sender, MagnifyingGlassEventArgs e);

	/// <summary>
	/// The event data the delegate names (in no other file): it carries nothing beyond EventArgs.
	/// </summary>
	public class MagnifyingGlassEventArgs : System.EventArgs
	{
	}
}
