namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	/// <summary>
	/// Encodation scheme of a DataMatrix barcode. Auto picks Numeric for digit-only data and
	/// ASCII otherwise.
	/// </summary>
	public enum DataMatrixEncoding
	{
		Auto = 0,

		ASCII = 1,

		Numeric = 2,

		Base256 = 3,
	}

	/// <summary>
	/// Symbol size of a DataMatrix barcode, rows by columns. Each value is the index of its row in
	/// the grid size table of PDFDataMatrixBarcode, so the order must not change.
	/// </summary>
	public enum DataMatrixSymbolSize
	{
		Size10x10 = 0,
		Size12x12 = 1,
		Size14x14 = 2,
		Size16x16 = 3,
		Size18x18 = 4,
		Size20x20 = 5,
		Size22x22 = 6,
		Size24x24 = 7,
		Size26x26 = 8,
		Size32x32 = 9,
		Size36x36 = 10,
		Size40x40 = 11,
		Size44x44 = 12,
		Size48x48 = 13,
		Size52x52 = 14,
		Size64x64 = 15,
		Size72x72 = 16,
		Size80x80 = 17,
		Size88x88 = 18,
		Size96x96 = 19,
		Size104x104 = 20,
		Size120x120 = 21,
		Size132x132 = 22,
		Size144x144 = 23,
		Size8x18 = 24,
		Size8x32 = 25,
		Size12x26 = 26,
		Size12x36 = 27,
		Size16x36 = 28,
		Size16x48 = 29,

		/// <summary>
		/// The smallest square size that holds the data.
		/// </summary>
		Auto = 30,
	}

	/// <summary>
	/// Turns the barcode data into DataMatrix codewords in one encodation scheme.
	/// </summary>
	internal interface IDataMatrixEncoder
	{
		byte[] Encode(byte[] data);
	}
}
