namespace Vallator.Gui.ImageListBox {
	/// <summary>
	/// Define a delegate for the thumbnail callback method
	/// </summary>
	public delegate void DelegateThumbnail(int index, System.Drawing.Image theThumbnail, bool clearBackGround);
}
