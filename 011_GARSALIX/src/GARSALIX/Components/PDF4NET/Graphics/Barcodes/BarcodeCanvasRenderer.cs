/*
 * Draws barcode parts onto the PDFBasicCanvas that must be set through Canvas before any draw
 * call. Bars are filled rectangles, lines use a fixed 0.3 pen, and caption text is placed inside a
 * box given by x, y, xSpan and ySpan. Each call builds its own pen or brush from the color it is
 * given, so the canvas is the only state kept between calls.
 */
using PDFTextAlign = GARSALIX.Components.PDF4NET.Graphics.Shapes.TextAlign;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;
using GARSALIX.Components.PDF4NET.Graphics;

namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	internal class BarcodeCanvasRenderer
	{
		private PDFBasicCanvas canvas;

		public BarcodeCanvasRenderer()
		{
		}

		public PDFBasicCanvas Canvas
		{
			get
			{
				return canvas;
			}

			set
			{
				canvas = value;
			}
		}

		public void DrawLine(double x, double y, double x2, double y2, PDFColor color)
		{
			PDFPen pen = new PDFPen(color, 0.3f);
			canvas.DrawLine(pen, x, y, x2, y2);
		}

		/// <summary>
		/// Only a width of exactly zero is skipped, so empty spaces between bars cost no drawing
		/// call; any other width, negative included, goes to the canvas.
		/// </summary>
		public void FillRectangle(double x, double y, double w, double h, PDFColor color)
		{
			if (w == 0)
			{
				return;
			}
			PDFBrush brush = new PDFBrush(color);
			canvas.DrawRectangle(null, brush, x, y, w, h, 0);
		}

		/// <summary>
		/// The anchor point is the box's left edge, center (x + xSpan / 2) or right edge (x +
		/// xSpan), combined with its top, middle (y + ySpan / 2) or bottom. A background strip
		/// rectangleWidth wide is drawn before the text, so the text lands on top of it. For
		/// example, with x 10, xSpan 100 and rectangleWidth 40, TopCenter anchors the text at 60
		/// and the strip runs from 40 to 80. An align value outside the nine cases below draws
		/// nothing.
		/// </summary>
		public void DrawText(string text, PDFFontBase font, double x, double y, double xSpan, double ySpan, double rectangleWidth, PDFTextAlign align, PDFColor fillColor, PDFColor backgroundColor)
		{
			PDFBrush fillBrush = new PDFBrush(fillColor);
			PDFBrush bkrBrush = null;
			if (backgroundColor != null)
			{
				bkrBrush = new PDFBrush(backgroundColor);
			}

			// The font size also serves as the height of the background strip.
			double size = font.Size;

			if (align == PDFTextAlign.TopLeft)
			{
				canvas.DrawRectangle(null, bkrBrush, x, y, rectangleWidth, size, 0);
				canvas.DrawText(text, font, null, fillBrush, x, y, 0, PDFTextAlign.TopLeft);
			}

			if (align == PDFTextAlign.TopCenter)
			{
				canvas.DrawRectangle(null, bkrBrush, x + xSpan / 2 - rectangleWidth / 2, y, rectangleWidth, size, 0);
				canvas.DrawText(text, font, null, fillBrush, x + xSpan / 2, y, 0, PDFTextAlign.TopCenter);
			}
			
			if (align == PDFTextAlign.TopRight)
			{
				canvas.DrawRectangle(null, bkrBrush, x + xSpan - rectangleWidth, y, rectangleWidth, size, 0);
				canvas.DrawText(text, font, null, fillBrush, x + xSpan, y, 0, PDFTextAlign.TopRight);
			}

			if (align == PDFTextAlign.MiddleLeft)
			{
				canvas.DrawRectangle(null, bkrBrush, x, y + ySpan / 2 - size / 2, rectangleWidth, size, 0);
				canvas.DrawText(text, font, null, fillBrush, x, y + ySpan / 2, 0, PDFTextAlign.MiddleLeft);
			}

			if (align == PDFTextAlign.MiddleCenter)
			{
				canvas.DrawRectangle(null, bkrBrush, x + xSpan / 2 - rectangleWidth / 2, y + ySpan / 2 - size / 2, rectangleWidth, size, 0);
				canvas.DrawText(text, font, null, fillBrush, x + xSpan / 2, y + ySpan / 2, 0, PDFTextAlign.MiddleCenter);
			}
			
			if (align == PDFTextAlign.MiddleRight)
			{
				canvas.DrawRectangle(null, bkrBrush, x + xSpan - rectangleWidth, y + ySpan / 2 - size / 2, rectangleWidth, size, 0);
				canvas.DrawText(text, font, null, fillBrush, x + xSpan, y + ySpan / 2, 0, PDFTextAlign.MiddleRight);
			}

			// Bottom-aligned text is anchored a tenth of the font size above the box bottom, while
			// its strip covers the last font.Size of the box.
			if (align == PDFTextAlign.BottomLeft)
			{
				canvas.DrawRectangle(null, bkrBrush, x, y +ySpan - size, rectangleWidth, size, 0);
				canvas.DrawText(text, font, null, fillBrush, x, y +ySpan - size * 0.1f, 0, PDFTextAlign.BottomLeft);
			}

			if (align == PDFTextAlign.BottomCenter)
			{
				canvas.DrawRectangle(null, bkrBrush, x + xSpan / 2 - rectangleWidth / 2, y + ySpan - size, rectangleWidth, size, 0);
				canvas.DrawText(text, font, null, fillBrush, x + xSpan / 2, y +ySpan - size * 0.1f, 0, PDFTextAlign.BottomCenter);
			}
			
			if (align == PDFTextAlign.BottomRight)
			{
				canvas.DrawRectangle(null, bkrBrush, x + xSpan - rectangleWidth, y +ySpan - size, rectangleWidth, size, 0);
				canvas.DrawText(text, font, null, fillBrush, x + xSpan, y +ySpan - size * 0.1f, 0, PDFTextAlign.BottomRight);
			}	
		}
	}
}
