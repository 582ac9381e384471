/*
 * Draws digit-only barcodes in which each digit is nine alternating bar and space widths of 1 or
 * 3, framed by a five-element start symbol 'þ' and stop symbol 'ÿ'. RenderCharacter walks a
 * symbol's widths starting with a bar, drawing bars through barcodeRenderer and advancing x past
 * spaces, with every width above 1 scaled by WideToNarrowRatio. An optional check digit weights
 * the data digits 3 and 1 alternately, starting from the right.
 */
using PDFBarcodeSymbol = BarcodeSymbols.BarcodeSymbolElement;
namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	using System;

	public class PDFCode25Barcode : PDFUnidimensionalBarcode
	{
		/// <summary>
		/// Multiplier applied to every element whose stored width exceeds 1; the setter accepts any
		/// value.
		/// </summary>
		protected double wideToNarrowRatio;

		#region constructors

		public PDFCode25Barcode() : base()
		{
		}

		public PDFCode25Barcode(string data, double left, double top) : base(data, left, top)
		{
		}

		public PDFCode25Barcode(string data) : this(data, 0, 0)
		{
		}

		#endregion 

		#region properties

		/// <summary>
		/// Wide to narrow relation.
		/// </summary>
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

		#endregion 

		#region helper methods

		/// <summary>
		/// Initializes the symbols table.
		/// </summary>
		protected override void Initialize()
		{
			this.startSymbol = char.Parse("þ");
			this.stopSymbol = char.Parse("ÿ");
			this.allowedSymbols = "0123456789";
			// Each run of Initialize overwrites any ratio set earlier through WideToNarrowRatio
			// with 3.
			this.wideToNarrowRatio = 3; 

			this.barcodeSymbols['0'] = new PDFBarcodeSymbol('0', 0, new Byte[] {1, 1, 1, 1, 3, 1, 3, 1, 1});
			this.barcodeSymbols['1'] = new PDFBarcodeSymbol('1', 1, new Byte[] {3, 1, 1, 1, 1, 1, 1, 1, 3});
			this.barcodeSymbols['2'] = new PDFBarcodeSymbol('2', 2, new Byte[] {1, 1, 3, 1, 1, 1, 1, 1, 3});
			this.barcodeSymbols['3'] = new PDFBarcodeSymbol('3', 3, new Byte[] {3, 1, 3, 1, 1, 1, 1, 1, 1});
			this.barcodeSymbols['4'] = new PDFBarcodeSymbol('4', 4, new Byte[] {1, 1, 1, 1, 3, 1, 1, 1, 3});
			this.barcodeSymbols['5'] = new PDFBarcodeSymbol('5', 5, new Byte[] {3, 1, 1, 1, 3, 1, 1, 1, 1});
			this.barcodeSymbols['6'] = new PDFBarcodeSymbol('6', 6, new Byte[] {1, 1, 3, 1, 3, 1, 1, 1, 1});
			this.barcodeSymbols['7'] = new PDFBarcodeSymbol('7', 7, new Byte[] {1, 1, 1, 1, 1, 1, 3, 1, 3});
			this.barcodeSymbols['8'] = new PDFBarcodeSymbol('8', 8, new Byte[] {3, 1, 1, 1, 1, 1, 3, 1, 1});
			this.barcodeSymbols['9'] = new PDFBarcodeSymbol('9', 9, new Byte[] {1, 1, 3, 1, 1, 1, 3, 1, 1});

			this.barcodeSymbols['þ'] = new PDFBarcodeSymbol('þ', 0, new Byte[] {3, 1, 3, 1, 1});
			this.barcodeSymbols['ÿ'] = new PDFBarcodeSymbol('ÿ', 0, new Byte[] {3, 1, 1, 1, 3});
		}

		protected internal override char[] GetCheckSumSymbols()
		{
			if (this.enableCheckSum)
			{
				char[] ret = new Char[1];
				int cSum = 0;
				// checksum is computed from the last to the first char
				bool cond = true;
				// Example: "123" read from the right gives 3×3 + 2×1 + 1×3 = 14; 14 % 10 = 4, so
				// the check digit is 10 − 4 = 6, returned as '6'.
				for (int i = this.data.Length - 1; i >= 0; i--)
				{
					int weight = cond ? 3 : 1;
					int charVal = this.data[i] - 48;
					cSum = cSum + charVal * weight;
					cond = !cond;
				}

				// A sum already divisible by 10 gives '0' rather than 10.
				if (cSum % 10 == 0)
					ret[0] = '0';
				else
					ret[0] = (char) (48 + (10 - (cSum % 10)));

				return ret;
			}
			return null;
		}

		internal override double RenderBarcodeSymbol(char symbol)
		{
			PDFBarcodeSymbol barcodeSymbol = (PDFBarcodeSymbol) this.barcodeSymbols[symbol];
			if (barcodeSymbol == null)
				return 0;
			return barcodeSymbol.GetWidth(this.wideToNarrowRatio);
		}

		internal override double RenderCharacter(char symbol, double x, double y, double height, double barWidth)
		{
			PDFBarcodeSymbol barcodeSymbol = (PDFBarcodeSymbol) this.barcodeSymbols[symbol];
			// Drawing happens at x plus this.left, but the return value removes both that offset
			// and the starting x, so callers receive only the width this symbol used.
			double baseX = x;
			x += this.left;
			if (barcodeSymbol != null)
			{
				bool isBar = true;
				for (int i = 0; i < barcodeSymbol.Bars.Length; i++, isBar = !isBar)
				{
					if (isBar)
					{
						if (barcodeSymbol.Bars[i] > 1)
						{
							// The bar is narrowed by barWidthReduction and shifted right by half
							// of it to keep it centred, while x still advances by the full element
							// width, so spacing is unchanged.
							this.barcodeRenderer.FillRectangle(x + this.barWidthReduction / 2, y, (barWidth * this.wideToNarrowRatio - this.barWidthReduction), height, barColor);
							x += barWidth * this.wideToNarrowRatio;							
						}
						else
						{
							this.barcodeRenderer.FillRectangle(x + this.barWidthReduction / 2, y, (barWidth - this.barWidthReduction), height, barColor);
							x += barWidth;
						}
					}
					else
					{
						if (barcodeSymbol.Bars[i] > 1)
							x += barWidth * this.wideToNarrowRatio;
						else
							x += barWidth;
					}
				}
			}
			return x - this.left - baseX;
		}

		#endregion
	}
}
