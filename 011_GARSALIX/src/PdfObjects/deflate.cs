namespace PdfObjects {

	/// <summary>
	/// RGB color components.
	/// </summary>
	/// <remarks>
	/// internal
	/// </remarks>
	internal struct RgbColor
	{
		/// <summary>
		/// red component
		/// </summary>
		public byte Red;

		/// <summary>
		/// green component
		/// </summary>
		public byte Green;

		/// <summary>
		/// blue component
		/// </summary>
		public byte Blue;
	}

	/// <summary>
	/// Compression strategy enumerated type.
	/// </summary>
	internal enum CompressionStrategy
	{
		/// <summary>
		/// default
		/// </summary>
		Default = 0,
		/// <summary>
		/// filtered
		/// </summary>
		Filtered = 1,
		/// <summary>
		/// huffman only
		/// </summary>
		HuffmanOnly = 2
	} 
}
