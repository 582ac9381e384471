using System;
using System.Globalization;
using System.Collections.Generic;

using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Annotations;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;

namespace GARSALIX.Components.PDF4NET.Forms
{
	public class PDFSignatureWidget : PDFFieldWidget
	{		
		public PDFSignatureWidget()
		{ }

		internal PDFSignatureWidget(PDFCosObject rawWidget) : base(rawWidget) { }

		internal PDFSignatureField SignatureField
		{
			get { return this.Field as PDFSignatureField; }
		}

		/// <summary>
		/// Widgets without a standard appearance keep the appearance they already have.
		/// </summary>
		internal override void DrawTextArea(double width, double height)
		{
			// Do not create appearance for the signature that already have one.
			// Appearance will be created when digital signature will be signed.
            if (!this.isStandardAppearance)
            {
                return;
            }

			// Let signature to draw appearance.
			base.DrawTextArea(width, height);
		}

		internal override void UpdateAppearance()
		{
			// Do not create appearance for the signature that already have one.
			// Appearance will be created when digital signature will be signed.
			if (!this.isStandardAppearance)
			{
				return;
			}

			if (this.SignatureField.Signature == null)
			{
				return;
			}

			// Fill out the appearance dictionary.
			this.Appearance = new PDFAnnotationAppearance();
            this.isStandardAppearance = true;
			// A zero-size rectangle falls back to a 100x100 appearance.
			this.Appearance.Width = this.PDFRectangle.Width > 0 ? this.PDFRectangle.Width : 100;
			this.Appearance.Height = this.PDFRectangle.Height > 0 ? this.PDFRectangle.Height : 100;

			PDFArray arrMatrix = GetMatrixArray();
			appearance.GraphicsContainerObject.Dictionary.SetValue("/Matrix", arrMatrix);
			

			// Signature form XObject n2
			PDFFormXObject xObjectText = new PDFFormXObject();
			xObjectText.GraphicsContainerObject.Dictionary.SetValue("/Name", "/n2");

            PDFFont fontReal = new PDFFont(FontFace.Helvetica, 10);

            PDFBrush brush = new PDFBrush(this.TextColor != null ? this.TextColor : new PDFRgbColor(0, 0, 0));


			// Empty properties give empty lines, and those lines are skipped below, so no blank
			// gaps appear.
			string line1 = string.IsNullOrEmpty(this.SignatureField.Signature.ContactInfo) ? "" : "Digitally signed by " + this.SignatureField.Signature.ContactInfo;
			string line2 = string.IsNullOrEmpty(this.SignatureField.Signature.Reason) ? "" : "Reason: " + this.SignatureField.Signature.Reason;
			string line3 = string.IsNullOrEmpty(this.SignatureField.Signature.Location) ? "" : "Location: " + this.SignatureField.Signature.Location;
			// The timestamp uses the time the appearance is built, formatted with the invariant
			// culture so the text does not depend on machine settings.
			string line4 = string.Format(CultureInfo.InvariantCulture, "{0}", DateTime.Now);

			double wLine1 = fontReal.MeasureString(line1);
			double wLine2 = fontReal.MeasureString(line2);
			double wLine3 = fontReal.MeasureString(line3);
			double wLine4 = fontReal.MeasureString(line4);

			double widthText = Math.Max(wLine1, wLine2);
			widthText = Math.Max(widthText, wLine3);
			widthText = Math.Max(widthText, wLine4);
			// The text width is the widest line plus 2 points, so the 1-point left offset is
			// matched on the right.
			widthText = widthText + 2; // add small padding

			xObjectText.Width = widthText;
			double position = 1;
			if (line1 != "")
			{
				
				xObjectText.Canvas.DrawText(line1, fontReal, null, brush, 1, position);
				// Lines are spaced 10 points apart to match the 10-point font; with three lines
				// filled the final position is 31, which becomes the text height.
				position = position + 10;
			}
			if (line2 != "")
			{
				xObjectText.Canvas.DrawText(line2, fontReal, null, brush, 1, position);
				position = position + 10;
			}
			if (line3 != "")
			{
				xObjectText.Canvas.DrawText(line3, fontReal, null, brush, 1, position);
				position = position + 10;
			}
			if (line4 != "")
			{
				xObjectText.Canvas.DrawText(line4, fontReal, null, brush, 1, position);
				position = position + 10;
			}

			xObjectText.Height = position;

			// Background form XObject n0
			PDFFormXObject xObjectBackground = new PDFFormXObject();
			xObjectBackground.GraphicsContainerObject.Dictionary.SetValue("/Name", "/n0");
			xObjectBackground.Width = widthText;
			xObjectBackground.Height = 40;

			// Main form XObject n
			PDFFormXObject xObject = new PDFFormXObject();
			// The n, n0 and n2 objects are always scaled into a fixed 100x100 box, and the root
			// appearance then scales that box to the widget size.
			xObject.Width = 100;
			xObject.Height = 100;

			// Refer n0, n2 from n
			xObject.Canvas.DrawFormXObject(xObjectBackground,
				0, 0,
				xObject.Width, xObject.Height);

			xObject.Canvas.DrawFormXObject(xObjectText,
				0, 0,
				xObject.Width, xObject.Height);

			// Refer n from the root appearance, which is actual widget appearance
			this.Appearance.Canvas.DrawFormXObject(xObject,
				 0, 0,
				 this.Appearance.Width, this.Appearance.Height);
		}
	}
}
