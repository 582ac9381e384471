using System.Diagnostics.CodeAnalysis;
using GARSALIX.Components.PDF4NET.Graphics;

namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	/// <summary>
	/// Encodes an FEDEX Ground 96 Code128 barcode.
	/// </summary>
	public class PDFFedExGround96Barcode : PDFCode128CBarcode
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public PDFFedExGround96Barcode()
		{
		}

		/// <summary>
		/// The constructor of <see cref="PDFFedExGround96Barcode"/>.
		/// </summary>
		/// <param name="data">Data to encode.</param>
		/// <param name="left">Left position of the barcode</param>
		/// <param name="top">Top position of the barcode</param>
		public PDFFedExGround96Barcode(string data, double left, double top)
			: base(data, left, top)
		{
		}

		/// <summary>
		/// The constructor of <see cref="PDFFedExGround96Barcode"/>.
		/// </summary>
		/// <param name="data">Data to encode.</param>
		public PDFFedExGround96Barcode(string data)
			: this(data, 0, 0)
		{
		}

		/// <summary>
		/// Initializes all barcode symbols.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			allowedSymbols = "0123456789";
			// Exactly 21 digits. The check digit covers only the 14 digits starting at index 7.
			requiredLength = new int[] { 21 };
			displayCheckSum = true;
			enableCheckSum = true;
		}

		/// <summary>
		/// Gets the text of the barcode.
		/// </summary>
		/// <returns></returns>
		protected override string GetBarcodeText()
		{
			string barcodeText = GetDataForChecksum();
			// The display groups the 22-character text as (7) 7 then the remaining 8 characters,
			// which include the check digit.
			string firstHalf = barcodeText.Substring(0, 7);
			string secondHalf = barcodeText.Substring(7, 7);
			string trackingNumber = barcodeText.Substring(14);
			return "(" + firstHalf + ") " + secondHalf + " " + trackingNumber;
		}

		/// <summary>
		/// Gets the data of the barcode.
		/// </summary>
		/// <returns></returns>
		protected internal override string GetDataForChecksum()
		{
			// Weights alternate 1, 3 from the left. For example, "12345678901234" gives sum1 =
			// 1+3+5+7+9+1+3 = 29 and sum3 = 3*(2+4+6+8+0+2+4) = 78; the total is 107, so the check
			// digit is 3.
			string digits = data.Substring(7, 14);
			int sum1 = 0;
			int sum3 = 0;

			for (int i = 0; i < digits.Length; i++)
			{
				if ((i % 2) == 0)
				{
					sum1 += (digits[i] - '0');
				}
				else
				{
					sum3 += 3 * (digits[i] - '0');
				}
			}
			int check = (sum1 + sum3) % 10;
			check = (10 - check) % 10;
			return data + (char)(check + '0');
		}

		/// <summary>
		/// Gets the symbols of the barcode.
		/// </summary>
		/// <returns></returns>
		protected override string GetBarcodeSymbols()
		{
			string startSymbolText = (base.startSymbol == '\x0000' || !displayStartStopSymbols ? "" : new string(startSymbol, 1));
			string stopSymbolText = (base.stopSymbol == '\x0000' || !displayStartStopSymbols ? "" : new string(stopSymbol, 1));

			// 'ð' is prepended after the start symbol, and the base class's checksum character is
			// appended before stop.
			string functionSymbolText = new string('ð', 1);
			char[] cs = GetCheckSumSymbols();
			string barcodeText = GetDataForChecksum();
			barcodeText = startSymbolText + functionSymbolText + GetDataToEncode(barcodeText) + cs[0] + stopSymbolText;
			return barcodeText;
		}
	}
}
