namespace GARSALIX.Components.PDF4NET.Graphics.Shadings
{
	/// <summary>
	/// Shading types, with the numbers written as the /ShadingType entry.
	/// </summary>
	public enum PDFShadingType
	{
		Function = 1,
		Axial = 2,
		Radial = 3,
	}
}
