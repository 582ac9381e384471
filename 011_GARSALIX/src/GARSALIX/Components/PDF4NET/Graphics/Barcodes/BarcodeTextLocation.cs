namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	/// <summary>
	/// Where the barcode text is drawn: outside the bars (Above, Below), inside the bar area
	/// (AboveEmbedded, BelowEmbedded) or not at all.
	/// </summary>
	public enum BarcodeTextLocation
	{
		None = 0,

		Above = 1,

		Below = 2,

		AboveEmbedded = 3,

		BelowEmbedded = 4,
	}
}
