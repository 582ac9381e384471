using System.Diagnostics.CodeAnalysis;
using GARSALIX.Components.PDF4NET.Graphics;

namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
    /// <summary>
    /// Encodes an EAN barcode with 8 digits.
    /// </summary>
    public class PDFEAN8Barcode : PDFEANBarcode
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public PDFEAN8Barcode()
		{
		}

		/// <summary>
		/// The constructor of <see cref="PDFEAN8Barcode"/>.
		/// </summary>
		/// <param name="data">Data to encode.</param>
		/// <param name="left">Left position of the barcode</param>
		/// <param name="top">Top position of the barcode</param>
		public PDFEAN8Barcode(string data, double left, double top)
			: base(data, left, top)
		{
		}

		/// <summary>
		/// The constructor of <see cref="PDFEAN8Barcode"/>.
		/// </summary>
		/// <param name="data">Data to encode.</param>
		public PDFEAN8Barcode(string data)
			: this(data, 0, 0)
		{
		}

		/// <summary>
		/// Initializes all barcode symbols.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			separateCheckDigit = false;
			splitData = true;
			// Seven data digits plus a check digit gives eight, split into 4 + 4. There is no
			// parity-selecting first digit.
			requiredLength = new int[] { 7 };
			groupEncodeCount = 4;
			groupDisplayCount = 4;
		}

		/// <summary>
		/// Gets the first digit of the data.
		/// </summary>
		/// <returns></returns>
		protected override string GetFirstDigit()
		{
			// Returning an empty string reserves no width for a leading digit and makes Render
			// skip the first-digit text.
			return "";
		}

		/// <summary>
		/// Gets the text translated into barcode symbols.
		/// </summary>
		/// <param name="originalData"></param>
		/// <returns></returns>
		protected override string GetDataToEncode(string originalData)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			// Every left-half digit uses the 0x00-0x09 symbols with no parity offset. This method
			// assumes at least eight characters.
			for (int i = 0; i < 4; i++)
			{
				int digit = (int)(originalData[i] - '0');
				sb.Append((char)digit);
			}

			sb.Append(middleSymbol);

			sb.Append(originalData.Substring(4));
			return sb.ToString();
		}
	}
}
