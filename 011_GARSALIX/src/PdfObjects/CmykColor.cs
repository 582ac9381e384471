namespace PdfObjects
{
	/// <summary>
	/// CMYK color components.
	/// </summary>
	/// <remarks>
	/// internal class
	/// </remarks>
	internal struct CmykColor
	{
		public byte Cyan;
		public byte Magenta;
		public byte Yellow;
		public byte Black;
	}
}
