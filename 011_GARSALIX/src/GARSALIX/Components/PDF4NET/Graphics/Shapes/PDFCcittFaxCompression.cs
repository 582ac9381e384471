namespace GARSALIX.Components.PDF4NET.Graphics.Shapes
{
	/// <summary>
	/// CCITT fax encoding of an image, with the values of the /K entry of the CCITTFaxDecode
	/// parameters: negative for Group 4, 0 for one-dimensional Group 3, positive for mixed
	/// one- and two-dimensional Group 3.
	/// </summary>
	public enum PDFCcittFaxCompression
	{
		Group4 = -1,
		Group3OneDimensional = 0,
		Group3TwoDimensional = 1,
	}
}
