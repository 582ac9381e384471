/*
 * Plain holder of five integer fields, with no behaviour or validation.
 */
namespace PDF.NET.Contents.Decoding
{
	internal class ComponentLayout
	{
		internal int Id;
		internal int HorizontalFactor;
		internal int VerticalFactor;
		internal int TableIndex;
		internal int Offset;
	}
}
