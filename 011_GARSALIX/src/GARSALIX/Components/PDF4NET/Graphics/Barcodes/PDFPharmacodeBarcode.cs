/*
 * Draws a Pharmacode: the number is converted to a string of '0' and '1' symbols, and each symbol
 * becomes one wide or one narrow bar. Validation limits the number to 3..131070. There are no
 * start or stop symbols. BarSpacing and WideToNarrowRatio expose the gap size and the bar width
 * multiplier.
 */
namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	using System.Drawing;
	using System.Text;

	public class PDFPharmacodeBarcode : PDFUnidimensionalBarcode
	{
		/// <summary>
		/// Multiplier applied to barWidth for the wide bar. Initialize sets it to 3.
		/// </summary>
		protected double wideToNarrowRatio;

		public PDFPharmacodeBarcode():base()
		{
		}

		public PDFPharmacodeBarcode(string data, double left, double top):this()
		{
			this.Data = data;
			this.left = left;
			this.top = top;
		}
		
		public PDFPharmacodeBarcode(string data):this(data,0, 0)
		{
		}

		public double WideToNarrowRatio
		{
            get
			{
				return this.wideToNarrowRatio;
			}
            set
			{
				this.wideToNarrowRatio = value;
			}
		}

		/// <summary>
		/// Reads and writes intercharacterGapSize, which Initialize sets to 2.8.
		/// </summary>
		public double BarSpacing
		{
            get
			{
				return this.intercharacterGapSize;
			}
            set
			{
				this.intercharacterGapSize = value;
			}
		}

		protected override void Initialize()
		{
			this.startSymbol = '\0';
			this.stopSymbol = '\0';
			this.xDimension = 1.44f;
			this.wideToNarrowRatio = 3;
			this.intercharacterGapSize = 2.8f;
			allowedSymbols = "0123456789";
            // Only Bars[0] of these arrays is read by RenderCharacter: a value above 1 draws a
            // wide bar, otherwise a narrow one.
            barcodeSymbols['0'] = new BarcodeSymbols.BarcodeSymbolElement('0', 0, new byte[] { 3 });
            barcodeSymbols['1'] = new BarcodeSymbols.BarcodeSymbolElement('1', 1, new byte[] { 1 });
        }

		/// <summary>
		/// The incoming left is an offset from this.left. The method turns it into an absolute
		/// position and returns only the width it drew, which is barWidth times wideToNarrowRatio
		/// for a wide bar. Each rectangle is narrowed by barWidthReduction and moved right by half
		/// that amount, so the bar stays centred in its slot.
		/// </summary>
		internal override double RenderCharacter(char symbol, double left, double eSop, double height, double barWidth)
		{
			BarcodeSymbols.BarcodeSymbolElement barcodeSymbol = (BarcodeSymbols.BarcodeSymbolElement)barcodeSymbols[symbol];
			double symWidth = left;
			left = this.left + left;
			if (barcodeSymbol.Bars[0] > 1)
			{
				barcodeRenderer.FillRectangle(left + (this.barWidthReduction / 2), eSop, (barWidth * this.wideToNarrowRatio) - this.barWidthReduction, height, this.barColor);
				left += barWidth * this.wideToNarrowRatio;
			}
			else
			{
				barcodeRenderer.FillRectangle(left + (this.barWidthReduction / 2), eSop, barWidth - this.barWidthReduction, height, this.barColor);
				left += barWidth;
			}
			return (left - this.left) - symWidth;
		}

		protected override string GetDataToEncode(string originalData)
		{
			StringBuilder result = new StringBuilder();
			// int.Parse throws on non-numeric input, so this relies on the data having passed
			// ValidateData.
			int number = int.Parse(originalData);
			while (number != 0)
			{
				// Even numbers give a '0' (wide) and the value becomes (n - 2) / 2; odd numbers
				// give a '1' (narrow) and the value becomes (n - 1) / 2. Example: 4 gives '0' and
				// then 1, which gives '1' and then 0, so the result is "10". The digits are
				// prepended, so the last one computed comes first.
				if ((number % 2) == 0)
				{
					result.Insert(0, "0");
					number = (number - 2) / 2;
				}
				else
				{
					result.Insert(0, "1");
					number = (number - 1) / 2;
				}
			}
			return result.ToString();
		}

		protected internal override bool ValidateData(string rawData)
		{
			bool isValid = base.ValidateData(rawData);
			if (isValid)
			{
				int val = int.Parse(rawData);
				// Values below 3 or above 0x1FFFE (131070) are rejected even when the base accepts
				// the characters.
				isValid = (val >= 3) && !(val > 0x1FFFE);
			}
			return isValid;
		}
	}
}
