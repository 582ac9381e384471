/*
 * Draws the appearance stream of a text-box widget from its field's text. UpdateAppearance paints
 * background and border through the inherited helpers, clips to the interior they return, then
 * writes the /DR and /DA entries and font resources before emitting raw text operators. Text is
 * laid out as one line, as wrapped lines, or as one character per comb cell, and a font size of 0
 * means the size is fitted to the box for this drawing. The finished stream is Flate-compressed,
 * so every write has to happen before that last step. Align is stored in /Q, and changing it
 * rebuilds the appearance.
 */
using System;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Annotations;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;
using GARSALIX.Components.PDF4NET.Graphics;
using System.Globalization;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;

namespace GARSALIX.Components.PDF4NET.Forms
{
	public class PDFTextBoxWidget : PDFFieldWidget
	{
		public PDFTextBoxWidget()
		{ }

		internal PDFTextBoxWidget(PDFCosObject rawWidget) : base(rawWidget) { }

		internal PDFTextBoxField TextBoxField
		{
			get { return this.Field as PDFTextBoxField; }
		}

		public PDFFieldTextAlign Align
		{
			// A missing /Q reads as 0 and is cast to the enum.
			get { return (PDFFieldTextAlign)this.RawAnnotation.GetInt("/Q", 0); }
			set
			{
				// The appearance is only rebuilt when the value actually changes.
				if (value != this.Align)
				{
					this.RawAnnotation.SetValue("/Q", (int)value);
					this.UpdateAppearance();
				}
			}
		}

		internal override void UpdateAppearance()
		{
			// An empty rectangle means the widget has no size yet, so nothing is drawn.
			if (this.PDFRectangle.IsEmpty)
			{
				// bail out -- widget is not yet placed on page
				return;
			}

			PDFRectangle logicalRect = this.LogicalRectangle;
			// An existing appearance is reused and cleared; a new one only takes the logical width
			// and height when they are positive.
			if (appearance == null)
			{
				// Just fill out the appearance dictionary.
				this.Appearance = new PDFAnnotationAppearance();
				if (logicalRect.Width > 0)
				{
					this.Appearance.Width = logicalRect.Width;
				}

				if (logicalRect.Height > 0)
				{
					this.Appearance.Height = logicalRect.Height;
				}
			}

			appearance.Canvas.Clear();

			PDFArray arrMatrix = this.GetMatrixArray();
			appearance.GraphicsContainerObject.Dictionary.SetValue("/Matrix", arrMatrix);

			this.DrawBackground(appearance);
			// The returned interior rectangle sets the clip and, through its LLX, the left text
			// margin.
			PDFRectangle rectInside = this.DrawBorder(appearance, false);

			PdfContent.ContentOperatorWriter.AppendRectangle(appearance.Canvas.RawStream.InternalStream, rectInside.LLX, rectInside.LLY, rectInside.Width, rectInside.Height, 0);
			PdfContent.ContentOperatorWriter.ClipPath(appearance.Canvas.RawStream.InternalStream);

			double combCharWidth = 0;
			if (this.TextBoxField.Comb)
			{
				// Each comb cell gets an equal share of the width; for example, width 100 with
				// MaxLength 10 gives cells 10 wide.
				combCharWidth = logicalRect.Width / this.TextBoxField.MaxLength;
				// Divider lines are only drawn when the field dictionary has /XFld and a border
				// took space on the left; they sit at every cell boundary except the outer two.
				if (Field.FieldObject.Dictionary["/XFld"] != null && rectInside.LLX > 0)
				{
					PDFPen penCombDelimiter = new PDFPen(this.BorderColor, 1);
					for (int i = 1; i < this.TextBoxField.MaxLength; i++)
					{
						appearance.Canvas.DrawLine(penCombDelimiter, i * combCharWidth, 0, i * combCharWidth, logicalRect.Height);
					}
				}
			}

			// Without a font the appearance keeps only the background, border and comb lines.
			if (this.Font == null)
			{
				// bail out
				return;
			}

			// Update default appearance
			PDFDictionary dicDR = RawAnnotation.GetDictionary("/DR", (PDFDictionary)null);
			if (dicDR == null)
			{
				dicDR = new PDFDictionary();
				RawAnnotation.SetValue("/DR", dicDR);
			}

			// /DR gets a fresh font dictionary holding only the field font, which replaces any
			// earlier /Font entry.
			PDFDictionary dicFontsDR = new PDFDictionary();
			dicDR.SetValue("/Font", dicFontsDR);
			dicFontsDR.SetCosObject(Font.FontName, Font.FontDictionaryObject);

			string strDA = GetDefaultAppearanceString(Font, TextColor);

			RawAnnotation.SetValue("/DA", strDA);

			string text = this.TextBoxField.Text;
			Dictionary<string, object> sharedObjects = (Field.Form != null) ? Field.Form.Document.SharedObjectsCache : null;

			// The text may be drawn with a substitute font, and that font runs ParseText on the
			// text before encoding it.
			PDFFontBase fontReal = PDFHelper.GetPreferredFontForString(Font, text, sharedObjects);
			if (fontReal != Font)
			{
				fontReal.ParseText(text);
			}

			PDFDictionary dicResources = appearance.GraphicsContainerObject.Dictionary.GetDictionary("/Resources", (PDFDictionary)null);
			if (dicResources == null)
			{
				dicResources = new PDFDictionary();
				appearance.GraphicsContainerObject.Dictionary.SetValue("/Resources", dicResources);
			}

			PDFDictionary dicFonts = dicResources.GetDictionary("/Font", (PDFDictionary)null);
			if (dicFonts == null)
			{
				dicFonts = new PDFDictionary();
				dicResources.SetValue("/Font", dicFonts);
			}

			// The page resources list the font actually used, which may differ from the font named
			// in /DR.
			dicFonts.SetCosObject(fontReal.FontName, fontReal.FontDictionaryObject);

			PDFArray arrProcSet = new PDFArray();
			arrProcSet.Add(new PDFName("/PDF"));
			arrProcSet.Add(new PDFName("/Text"));
			arrProcSet.Add(new PDFName("/ImageC"));
			arrProcSet.Add(new PDFName("/ImageB"));
			arrProcSet.Add(new PDFName("/ImageI"));
			dicResources.SetValue("/ProcSet", arrProcSet);

			GARSALIX.Components.PDF4NET.PDFIO.WriteText(appearance.Canvas.RawStream.InternalStream, "/Tx BMC\nBT\n");

			// update /DA entry with font which is really used
			strDA = GetDefaultAppearanceString(fontReal, this.TextColor);

			// Size 0 means auto size: start at 10, scale so that the text fills the width less 4,
			// and shrink to 80% of the box height if the bounding box would not fit. Example:
			// width 104 and text measuring 50 at size 10 give a factor of 2, so size 20.
			bool isEmptyFont = this.Font.Size == 0;
			if (isEmptyFont)
			{
				fontReal.Size = 10;
				if (!this.TextBoxField.Multiline && text != "")
				{
					double strSize = fontReal.MeasureString(text);
					double multi = (logicalRect.Width - 4) / strSize;
					fontReal.Size = fontReal.Size * multi;
					double strH = ((fontReal.Metrics.BoundingBox.URY - fontReal.Metrics.BoundingBox.LLY) * fontReal.Size) / 1000;
					if (strH >= logicalRect.Height)
					{
						fontReal.Size = fontReal.Size * ((0.8 * logicalRect.Height) / strH);
					}
				}

				strDA = GetDefaultAppearanceString(fontReal, this.TextColor);
			}

			GARSALIX.Components.PDF4NET.PDFIO.WriteText(appearance.Canvas.RawStream.InternalStream, strDA);
			GARSALIX.Components.PDF4NET.PDFIO.WriteText(appearance.Canvas.RawStream.InternalStream, "\n");

			bool isXFA = (Field.Form != null) ? (Field.Form.FormObject.Dictionary["/XFA"] != null) : false;

			List<string> textSplitted = null;
			double firstLineY = 0;
			// Lines are spaced 1.2 times the font size; at size 10, each following line moves down
			// 12.
			double lineStep = 1.2F;

			if (this.TextBoxField.Multiline)
			{
				PDFTextFormatOptions textFormatOptions = new PDFTextFormatOptions();
				textSplitted = TextHelper.SplitText(text, fontReal, logicalRect.Width, textFormatOptions);

				if (!isXFA)
				{
					// Multiline text starts one line below the top, less 2 points; XFA forms use
					// the font's absolute height and a 1-point margin instead.
					firstLineY = logicalRect.Height - 2 - (fontReal.Size * lineStep);
				}
				else
				{
					firstLineY = logicalRect.Height - 1 - fontReal.AbsoluteHeight;
				}
			}
			else
			{
				textSplitted = new List<string>();
				textSplitted.Add(text);
				// A single line is centred vertically on the font's absolute height.
				firstLineY = (logicalRect.Height - fontReal.AbsoluteHeight) / 2;
			}

			// A baseline that would fall below the box is placed at 1.
			if (firstLineY < 0)
			{
				firstLineY = 1;
			}

			double currentY = firstLineY;
			double currentX = rectInside.LLX * 2;
			double oldX = 0;

			// We don't split comb field over several lines
			if (!this.TextBoxField.Comb)
			{
				for (int i = 0; i < textSplitted.Count; i++)
				{
					switch (this.Align)
					{
						case PDFFieldTextAlign.Left:
							currentX = Math.Max(rectInside.LLX * 2, 2);
							break;
						case PDFFieldTextAlign.Center:
							currentX = (logicalRect.Width - fontReal.MeasureString(textSplitted[i])) / 2;
							break;
						case PDFFieldTextAlign.Right:
							currentX = logicalRect.Width - (rectInside.LLY + 2) - fontReal.MeasureString(textSplitted[i]);
							break;
					}

					// Td moves relative to the previous line start, so x is written as a delta
					// from oldX, and y is absolute only for the first line and then -size × 1.2.
					string strText = string.Format(CultureInfo.InvariantCulture,
						"{0:0.######} {1:0.######} Td\n",
						currentX - oldX, currentY);

					GARSALIX.Components.PDF4NET.PDFIO.WriteText(appearance.Canvas.RawStream.InternalStream, strText);

					// Trailing CR and LF are trimmed from each wrapped line before it is encoded.
					byte[] encText = fontReal.EncodeText(textSplitted[i].TrimEnd(new char[] { '\r', '\n' }));
					appearance.Canvas.RawStream.InternalStream.Write(encText, 0, encText.Length);

					GARSALIX.Components.PDF4NET.PDFIO.WriteText(appearance.Canvas.RawStream.InternalStream, " Tj\n");

					oldX = currentX;
					currentY = -fontReal.Size * lineStep;
				}
			}
			else
			{
				int firstCharPos = 0;
				switch (this.Align)
				{
					case PDFFieldTextAlign.Left:
						firstCharPos = 0;
						break;
					case PDFFieldTextAlign.Right:
						// Right alignment moves the text so that its last character sits in the
						// last cell.
						firstCharPos = this.TextBoxField.MaxLength - this.TextBoxField.Text.Length;
						break;
				}

				double oldX2 = 0;
				for (int i = 0; i < text.Length; i++)
				{
					string strChar = this.TextBoxField.Text.Substring(i, 1);
					double charWidth = fontReal.MeasureString(strChar);

					// Each character is centred in its cell; for example, with cells 10 wide, a
					// character 6 wide at position 2 lands at 20 + 2 = 22.
					double charCurrentX = ((firstCharPos + i) * combCharWidth) + ((combCharWidth - charWidth) / 2);
					double charCurrentXDelta = charCurrentX - oldX2;

					string strText = string.Format(CultureInfo.InvariantCulture,
						"{0:0.######} {1:0.######} Td\n",
						charCurrentXDelta, currentY);

					GARSALIX.Components.PDF4NET.PDFIO.WriteText(appearance.Canvas.RawStream.InternalStream, strText);

					byte[] encText = fontReal.EncodeText(text.Substring(i, 1));
					appearance.Canvas.RawStream.InternalStream.Write(encText, 0, encText.Length);

					GARSALIX.Components.PDF4NET.PDFIO.WriteText(appearance.Canvas.RawStream.InternalStream, " Tj\n");

					oldX2 = charCurrentX;
					// After the first character, y stays 0 because Td offsets are relative.
					currentY = 0;
				}
			}

			// When auto size changed the field's own font object, its size goes back to 0 so that
			// the next rebuild fits the text again.
			if (isEmptyFont && this.Font == fontReal)
			{
				this.Font.Size = 0;
			}

			GARSALIX.Components.PDF4NET.PDFIO.WriteText(appearance.Canvas.RawStream.InternalStream, "ET\nEMC\n");
			// The whole stream is compressed in one pass, and /Filter is set to match.
			appearance.Canvas.RawStream.Stream = GARSALIX.Components.PDF4NET.PDFIO.FlateEncode(appearance.Canvas.RawStream.Stream);
			appearance.Canvas.RawStream.Dictionary.SetValue("/Filter", "/FlateDecode");
		}
	}
}
