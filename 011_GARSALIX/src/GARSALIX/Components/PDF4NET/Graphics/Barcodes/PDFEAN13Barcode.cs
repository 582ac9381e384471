using System.Diagnostics.CodeAnalysis;
using GARSALIX.Components.PDF4NET.Graphics;

namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
    /// <summary>
    /// Encodes an EAN barcode with 13 digits.
    /// </summary>
    public class PDFEAN13Barcode : PDFEANBarcode
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public PDFEAN13Barcode()
		{
		}

		/// <summary>
		/// The constructor of <see cref="PDFEAN13Barcode"/>.
		/// </summary>
		/// <param name="data">Data to encode.</param>
		/// <param name="left">Left position of the barcode</param>
		/// <param name="top">Top position of the barcode</param>
		public PDFEAN13Barcode(string data, double left, double top)
			: base(data, left, top)
		{
		}

		/// <summary>
		/// The constructor of <see cref="PDFEAN13Barcode"/>.
		/// </summary>
		/// <param name="data">Data to encode.</param>
		public PDFEAN13Barcode(string data)
			: this(data, 0, 0)
		{
		}

		/// <summary>
		/// Initializes all barcode symbols.
		/// </summary>
		protected override void Initialize()
		{
			// The base call must run first, because it sets the shared symbol tables and the
			// defaults that are overridden here.
			base.Initialize();

			separateCheckDigit = false;
			splitData = true;
			// Twelve data digits; the check digit is appended as the thirteenth. The six digits
			// after the first digit encode each half.
			requiredLength = new int[] { 12 };
			groupEncodeCount = 6;
			groupDisplayCount = 6;
		}
	}
}
