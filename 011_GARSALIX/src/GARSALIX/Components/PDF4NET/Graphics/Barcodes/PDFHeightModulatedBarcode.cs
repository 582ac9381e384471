using PDFTextAlign = GARSALIX.Components.PDF4NET.Graphics.Shapes.TextAlign;
using BarcodeSymbol = BarcodeSymbols.BarcodeSymbolElement;
using System.Diagnostics.CodeAnalysis;
using GARSALIX.Components.PDF4NET.Graphics;

namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
    /// <summary>
    /// Defines the common functionality of height modulated barcodes.
    /// </summary>
    public abstract class PDFHeightModulatedBarcode : PDFUnidimensionalBarcode
	{
	
		/// <summary>
		/// Default constructor.
		/// </summary>
		public PDFHeightModulatedBarcode()
		{
		}

		/// <summary>
		/// The constructor of <see cref="PDFHeightModulatedBarcode"/>.
		/// </summary>
		/// <param name="data">Data to encode.</param>
		/// <param name="left">Left position of the barcode</param>
		/// <param name="top">Top position of the barcode</param>
		public PDFHeightModulatedBarcode(string data, double left, double top)
			: base(data, left, top)
		{
		}

		/// <summary>
		/// The constructor of <see cref="PDFHeightModulatedBarcode"/>.
		/// </summary>
		/// <param name="data">Data to encode.</param>
		public PDFHeightModulatedBarcode(string data)
			: this(data, 0, 0)
		{
		}

		/// <summary>
		/// Initializes all barcode symbols.
		/// </summary>
		protected override void Initialize()
		{
			enableCheckSum = true;
		}

		/// <summary>
		/// Renders the barcode.
		/// </summary>
		protected internal override void Render()
		{
			string symbols = GetBarcodeSymbols();
			double barcodeWidth = GetBarcodeWidth();
			if (barcodeWidth == 0)
			{
				return;
			}
			double realTextWidth = 0;
			double realTextHeight = 0;
			double actualHeight = Height;
			double barsHeight = actualHeight - (topQuietZone + bottomQuietZone) * xDimension;
			double actualWidth = this.Width;
			double offsetTop = top + topQuietZone * xDimension;

			string barcodeText = GetBarcodeText();

			if (dataDisplayLocation != BarcodeTextLocation.None)
			{
				realTextWidth = font.MeasureString(barcodeText);
				realTextHeight = font.Size;
				// The extra 1 is a fixed gap between the text and the bars, also used in the top
				// offset below.
				barsHeight -= (realTextHeight + 1);
				if (dataDisplayLocation == BarcodeTextLocation.Above || dataDisplayLocation == BarcodeTextLocation.AboveEmbedded)
				{
					offsetTop = top + topQuietZone * xDimension + realTextHeight + 1;
				}
			}

			if (backColor != null)
			{
				barcodeRenderer.FillRectangle(left, top, actualWidth, actualHeight, backColor);
			}

            double offsetLeft = 0;
            offsetLeft = leftQuietZone * xDimension;

            for (int i = 0; i < symbols.Length; i++)
			{
				double symbolWidth = RenderCharacter(symbols[i], offsetLeft, offsetTop, barsHeight, xDimension);
				offsetLeft = offsetLeft + symbolWidth + intercharacterGapSize * xDimension;
			}

			if (dataDisplayLocation != BarcodeTextLocation.None)
			{
				PDFTextAlign align = (dataDisplayLocation == BarcodeTextLocation.Above ||
					dataDisplayLocation == BarcodeTextLocation.AboveEmbedded ? PDFTextAlign.TopCenter : PDFTextAlign.BottomCenter);
				barcodeRenderer.DrawText(barcodeText, font, this.left,
					top + topQuietZone * xDimension, this.Width, actualHeight - (topQuietZone + bottomQuietZone) * xDimension,
					realTextWidth, align, textColor, backColor);
			}
		}

		/// <summary>
		/// Draws a symbol.
		/// </summary>
		/// <param name="text">Symbol text.</param>
		/// <param name="left">X position of the symbol.</param>
		/// <param name="top">Y position of the symbol.</param>
		/// <param name="height">Height of the symbol.</param>
		/// <param name="cs">xDimension</param>
		/// <returns>Returns the symbol widths.</returns>
		internal override double RenderCharacter(char text, double left, double top, double height, double cs)
		{
			BarcodeSymbol symbol = (BarcodeSymbol)barcodeSymbols[text];
			double oldLeft = left;
			left = this.left + left;
			if (symbol != null)
			{
				for (int i = 0; i < symbol.Bars.Length; i++)
				{
					// Bar codes: 1 is the lower half, 2 full height, 3 the top 62.5%, 0 the middle
					// 25% and 6 the bottom 62.5%. Any other value draws nothing but still advances
					// the position.
					if (symbol.Bars[i] == 1)
					{
						barcodeRenderer.FillRectangle(left + barWidthReduction / 2, top + height / 2,
							cs - barWidthReduction, height / 2, barColor);
					}
					if (symbol.Bars[i] == 2)
					{
						barcodeRenderer.FillRectangle(left + barWidthReduction / 2, top, cs - barWidthReduction, height, barColor);
					}
					if (symbol.Bars[i] == 3)
					{
						barcodeRenderer.FillRectangle(left + barWidthReduction / 2, top, cs - barWidthReduction, 0.625 * height, barColor);
					}
					if (symbol.Bars[i] == 0)
					{
						barcodeRenderer.FillRectangle(left + barWidthReduction / 2, top + 0.375 * height, cs - barWidthReduction, 0.25 * height, barColor);
					}
					if (symbol.Bars[i] == 6)
					{
						barcodeRenderer.FillRectangle(left + barWidthReduction / 2, top + 0.375 * height, cs - barWidthReduction, 0.625 * height, barColor);
					}
					left += cs;
					// Every element is followed by a one-module space except the last, so a symbol
					// of n elements spans 2n-1 modules.
					if (i != symbol.Bars.Length - 1)
					{
						left += cs;
					}
				}
			}
			return left - this.left - oldLeft;
		}
	}
}
