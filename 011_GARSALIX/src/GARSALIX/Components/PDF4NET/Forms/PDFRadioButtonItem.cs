/*
 * Builds and paints one radio-button widget of a form field. The public constructor fills a new
 * widget annotation dictionary with default entries and a placeholder rectangle, while the
 * internal one wraps an existing widget object as is. DrawBackground and DrawBorder paint into an
 * appearance object handed in by the caller, and each draws a circle when CheckSymbolStyle is
 * Circle, otherwise a rectangle. DrawBorder returns the area left inside whatever border and bevel
 * it drew, for the caller to place the check symbol in.
 */
using System;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;
using GARSALIX.Components.PDF4NET.Annotations;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;

namespace GARSALIX.Components.PDF4NET.Forms
{
	public class PDFRadioButtonItem : PDFCheckWidget
	{
		/// <summary>
		/// Starts the widget unselected (/AS /Off) with flags value 4 and a normal-appearance
		/// dictionary whose only state key is the current ExportValue mapped to null; the font is
		/// ZapfDingbats at size 1 with black text, and both appearance objects start empty.
		/// </summary>
		public PDFRadioButtonItem()
		{
			RawAnnotation.SetValue("/Type", "/Annot");
			RawAnnotation.SetValue("/Subtype", "/Widget");
			RawAnnotation.SetValue("/H", "/I");
			RawAnnotation.SetValue("/AS", "/Off");

			// /Rect [0, 0, 0, 0], will be updated once the page is added to a document
			double[] tmp = new double[4];
			PDFArray arrRect = new PDFArray(tmp);
			RawAnnotation.SetValue("/Rect", arrRect);

			RawAnnotation.SetValue("/F", 4);

			PDFDictionary dicNS = new PDFDictionary();
			dicNS.SetValue("/" + ExportValue, new PDFNull());
			PDFDictionary dicAP = new PDFDictionary();
			dicAP.SetValue("/N", dicNS);
			RawAnnotation.SetValue("/AP", dicAP);

			Font = new PDFFont(FontFace.ZapfDingbats, 1);
			TextColor = new PDFRgbColor(0, 0, 0);

            CheckedNormalAppearance = new PDFAnnotationAppearance();

            UncheckedNormalAppearance = new PDFAnnotationAppearance();
        }

		/// <summary>
		/// Wraps an existing widget object and writes none of the defaults the public constructor
		/// sets.
		/// </summary>
		internal PDFRadioButtonItem(PDFCosObject rawWidget) : base(rawWidget) { }

        /// <summary>
        /// Fills the whole appearance box with BackColor when it is set; a null BackColor leaves
        /// the background unpainted.
        /// </summary>
        internal override void DrawBackground(PDFAnnotationAppearance eSop)
        {
			PDFDeviceColor backColor = this.BackColor;
			if (backColor != null)
			{
				PDFBrush brushBk = new PDFBrush(backColor);
				if (CheckSymbolStyle == PDFCheckSymbolStyle.Circle)
				{
					eSop.Canvas.DrawEllipse(brushBk, 0, 0, eSop.Width, eSop.Height);
				}
				else
				{
					eSop.Canvas.DrawRectangle(brushBk, 0, 0, eSop.Width, eSop.Height);
				}
			}
		}

        /// <summary>
        /// Strokes the border, then any beveled or inset shading inside it, tracking how much each
        /// side gives up so that the returned rectangle is the free interior; useDownAppearance
        /// only swaps the two shading tones.
        /// </summary>
        internal override PDFRectangle DrawBorder(PDFAnnotationAppearance eSop, bool useDownAppearance)
        {
			PDFDeviceColor colorBorder = this.BorderColor;
			double widthBorder = this.BorderWidth;
			PDFBorderStyle styleBorder = this.BorderStyle;

			// A colour without a width gets width 1, and a width without a colour gets black, so a
			// border is drawn whenever either one is set and skipped only when both are missing.
			if (widthBorder == 0 && colorBorder != null)
			{
				widthBorder = 1;
			}

			if (widthBorder != 0 && colorBorder == null)
			{
				colorBorder = new PDFRgbColor(0, 0, 0);
			}

			double hOffset = 0;
			double vOffset = 0;

			double hOffsetAfter = 0;
			double vOffsetAfter = 0;



			if (colorBorder != null)
			{
				PDFPen penBorder = new PDFPen(colorBorder, widthBorder);
				if (styleBorder == PDFBorderStyle.Underline)
				{
					// An underline is one line across the full width with its stroke centred w/2
					// above the bottom, so only the bottom edge loses w.
					eSop.Canvas.DrawLine(penBorder, 0, widthBorder / 2, eSop.Width, widthBorder / 2);
					vOffsetAfter = widthBorder;
				}
				else
				{
					if (styleBorder == PDFBorderStyle.Dashed)
					{
						penBorder.DashStyle = DashStyle.Custom;
						// A single-entry pattern gives dashes and gaps of equal length, three
						// times the border width.
						penBorder.DashPattern = new double[] { widthBorder*3 };
					}
					if (CheckSymbolStyle == PDFCheckSymbolStyle.Circle)
					{
						// Insetting by w/2 and shrinking by w keeps the whole stroke, which is
						// centred on the path, inside the box; each side then loses w.
						eSop.Canvas.DrawEllipse(penBorder, widthBorder / 2, widthBorder / 2, eSop.Width - widthBorder, eSop.Height - widthBorder);
					}
					else
					{
						eSop.Canvas.DrawRectangle(penBorder, widthBorder / 2, widthBorder / 2, eSop.Width - widthBorder, eSop.Height - widthBorder);
					}
					hOffset = widthBorder;
					hOffsetAfter = widthBorder;
					vOffsetAfter = widthBorder;
					vOffset = widthBorder;
				}
			}

			// Shading is drawn inside the plain border, starting at the offsets that border
			// already took.
			if (styleBorder == PDFBorderStyle.Beveled || styleBorder == PDFBorderStyle.Inset)
			{
				PDFGrayColor brushColor1 = null;
				PDFGrayColor brushColor2 = null;

				switch (styleBorder)
				{
					// Beveled and Inset use the same two tones in swapped order, and the down
					// appearance swaps them again.
					case PDFBorderStyle.Beveled:
						if (!useDownAppearance)
						{
							brushColor1 = new PDFGrayColor(0.75293);
							brushColor2 = new PDFGrayColor(0.501953);
						}
						else
						{
							brushColor1 = new PDFGrayColor(0.501953);
							brushColor2 = new PDFGrayColor(0.75293);
						}
						break;
					case PDFBorderStyle.Inset:
						if (!useDownAppearance)
						{
							brushColor1 = new PDFGrayColor(0.501953);
							brushColor2 = new PDFGrayColor(0.75293);
						}
						else
						{
							brushColor1 = new PDFGrayColor(0.75293);
							brushColor2 = new PDFGrayColor(0.501953);
						}
						break;
				}

				if (CheckSymbolStyle == PDFCheckSymbolStyle.Circle)
				{
					// It seems that for buttons and radio buttons Acrobat does not support
					// 'beveled' and 'inset' border styles, therefore we are using simple 'three-dimensional' 
					// appearance using available 'full-circle' drawing functionality

					PDFPen penTopLeft = new PDFPen(brushColor1, widthBorder);
					PDFPen penTBRight = new PDFPen(brushColor2, widthBorder);

					// The two half arcs start at 45 and 225 degrees, so the first tone covers the
					// upper-left half of the ring and the second tone the lower-right half.
					eSop.Canvas.DrawArc(penTopLeft, widthBorder / 2 + hOffset, widthBorder / 2 + vOffset,
						eSop.Width - widthBorder - hOffsetAfter, eSop.Height - widthBorder - vOffsetAfter,
						45, 180);

					eSop.Canvas.DrawArc(penTBRight, widthBorder / 2 + hOffset, widthBorder / 2 + vOffset,
						eSop.Width - widthBorder - hOffsetAfter, eSop.Height - widthBorder - vOffsetAfter,
						45 + 180, 180);
				}
				else
				{
					// It seems that Acrobat approximates thick beveled as inset border.
					// Inset borders are expected to be half-gray and half-white.
					// As of Acrobat 5.11.001, the half-gray in inset border lover/left
					// the half-white in inset border is approximated by 0.501953.
					// Acrobat also uses this color for the absolute white.
					PDFBrush brushTopLeft = new PDFBrush(brushColor1);
					PDFBrush brushBottomRight = new PDFBrush(brushColor2);

					// This hexagon is an L-shaped band of width w along the left and top edges; y
					// grows upward, so Height - vOffsetAfter is the top.
					PDFPoint[] arrPoints = new PDFPoint[6];
					arrPoints[0] = new PDFPoint(hOffset, vOffset);
					arrPoints[1] = new PDFPoint(hOffset, eSop.Height - vOffsetAfter);
					arrPoints[2] = new PDFPoint(eSop.Width - hOffsetAfter, eSop.Height - vOffsetAfter);
					arrPoints[3] = new PDFPoint(eSop.Width - hOffsetAfter - widthBorder, eSop.Height - vOffsetAfter - widthBorder);
					arrPoints[4] = new PDFPoint(hOffset + widthBorder, eSop.Height - vOffsetAfter - widthBorder);
					arrPoints[5] = new PDFPoint(hOffset + widthBorder, vOffset + widthBorder);
					eSop.Canvas.DrawPolygon(brushTopLeft, arrPoints);

					// The second band covers the bottom and right edges, meeting the first along
					// the diagonal from the lower-left inner corner to the upper-right inner
					// corner.
					PDFPoint[] arrPointsB = new PDFPoint[6];
					arrPointsB[0] = new PDFPoint(hOffset, vOffset);
					arrPointsB[1] = new PDFPoint(eSop.Width - hOffsetAfter, vOffset);
					arrPointsB[2] = new PDFPoint(eSop.Width - hOffsetAfter, eSop.Height - vOffsetAfter);
					arrPointsB[3] = new PDFPoint(eSop.Width - hOffsetAfter - widthBorder, eSop.Height - vOffsetAfter - widthBorder);
					arrPointsB[4] = new PDFPoint(eSop.Width - hOffsetAfter - widthBorder, vOffset + widthBorder);
					arrPointsB[5] = new PDFPoint(hOffset + widthBorder, vOffset + widthBorder);
					eSop.Canvas.DrawPolygon(brushBottomRight, arrPointsB);
				}

				// The shading takes another w from each side, whatever the shape.
				hOffset = hOffset + widthBorder;
				vOffset = vOffset + widthBorder;
				hOffsetAfter = hOffsetAfter + widthBorder;
				vOffsetAfter = vOffsetAfter + widthBorder;
			}

			// Example: a 20 by 20 box with a 1-point solid border and Beveled style gives offsets
			// of 2 on each side, so the values passed are 2, 2, 18, 18.
			return new PDFRectangle(hOffset, vOffset, eSop.Width - hOffsetAfter, eSop.Height - vOffsetAfter);
        }
    }
}
