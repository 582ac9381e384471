namespace Vallator.Gui.PictureViewer {
	/// <summary>
	/// Define a delegate for the event handler
	/// </summary>
	public delegate void MagnifyingGlassEventHandler(object sender, MagnifyingGlassEventArgs e);
}
