namespace PDF.NET.Contents.Huffman
{
	/// <summary>
	/// Structure containing huffman codeing data
	/// </summary>
	internal class HuffmanTable
	{
		/// <summary>
		/// Indexed by code length from 1 to 16, so index 0 goes unused.
		/// </summary>
		internal int[] Bits = new int[17];
		internal short[] MinCode = new short[17];
		internal short[] MaxCode = new short[17];
		/// <summary>
		/// Holds up to 256 symbol values in code order.
		/// </summary>
		internal int[] Values = new int[256];
	}
}
