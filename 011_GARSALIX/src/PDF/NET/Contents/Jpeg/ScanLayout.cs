/*
 * Holds scan settings as plain mutable fields with no behaviour; each of the three arrays is
 * created with four entries.
 */
namespace PDF.NET.Contents.Jpeg
{
	internal class ScanLayout
	{
		internal bool[] ComponentUsed = new bool[4];
		internal int[] DcTableSelectors = new int[4];
		internal int[] AcTableSelectors = new int[4];
		internal int ComponentCount;
		internal int SpectralStart;
		internal int SpectralEnd;
		internal int ApproximationHigh;
		internal int ApproximationLow;
	}
}
