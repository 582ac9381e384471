/*
 * Draws the appearance stream of a drop-down widget. It fills the area inside the border, and when
 * a font and a selection exist it writes the selected item's name as one text run, vertically
 * centred. The font is registered both in the appearance resources and in the annotation's /DR.
 * The stream is Flate-compressed only when the text is drawn.
 */
using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Annotations;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;

namespace GARSALIX.Components.PDF4NET.Forms
{
	/// <summary/> 
	public class PDFDropDownListWidget : PDFFieldWidget
	{
		/// <summary/>
		public PDFDropDownListWidget() : base()
		{
		}
		/// <summary/>
		internal PDFDropDownListWidget(PDFCosObject rawWidget) : base(rawWidget)
		{
		}

		/// <summary/>
		internal PDFDropDownListField DropDownListField
		{
			// Gives null when the owning field is not a PDFDropDownListField.
			get { return Field as PDFDropDownListField; }
		}

		/// <summary/>
		internal override void UpdateAppearance()
		{
			// A widget with an empty rectangle gets no appearance.
			if (PDFRectangle.IsEmpty)
				return;

			PDFRectangle r = LogicalRectangle;
			// A new appearance takes the logical size, but only positive dimensions are copied.
			if (appearance == null)
			{
				Appearance = new PDFAnnotationAppearance();
				if (r.Width > 0)
					Appearance.Width = r.Width;
				if (r.Height > 0)
					Appearance.Height = r.Height;
			}
			// Clearing first makes each call redraw from scratch instead of appending to the
			// previous content.
			appearance.Canvas.Clear();

			PDFArray matrix = GetMatrixArray();
			appearance.GraphicsContainerObject.Dictionary.SetValue("/Matrix", matrix);

			DrawBackground(appearance);
			// DrawBorder returns the area inside the border, and that area is the rectangle filled
			// next.
			PDFRectangle bbox = DrawBorder (appearance, false);
			
			// draw background
			PdfContent.ContentOperatorWriter.AppendRectangle(appearance.Canvas.RawStream.InternalStream, bbox.LLX, bbox.LLY, bbox.Width, bbox.Height, 0);
			PDFCommandSyntax.FillPath(appearance.Canvas.RawStream.InternalStream);

			// Without a font or a selection, only the background and border are drawn.
			if ((Font == null) || (DropDownListField.SelectedIndex == -1))
				return;

			// draw text
			PDFDictionary resources = appearance.GraphicsContainerObject.Dictionary.GetValue("/Resources", (PDFDictionary)null);
			if (resources == null)
			{
				resources = new PDFDictionary();
				appearance.GraphicsContainerObject.Dictionary.SetValue("/Resources", resources);
			}
			// A fresh /Font dictionary replaces any earlier one, so it names only the current
			// font.
			PDFDictionary fonts = new PDFDictionary();
			resources.SetValue("/Font", fonts);
			fonts.SetValue(Font.FontName, Font.FontDictionaryObject);

			PDFArray procSetArray = new PDFArray();
			procSetArray.Add(new PDFName("/PDF"));
			procSetArray.Add(new PDFName("/Text"));
			procSetArray.Add(new PDFName("/ImageC"));
			procSetArray.Add(new PDFName("/ImageB"));
			procSetArray.Add(new PDFName("/ImageI"));
			resources.SetValue("/ProcSet", procSetArray);

			// The same font is also put in the annotation's /DR, where names used in the default
			// appearance string are looked up.
			PDFDictionary dic = RawAnnotation.GetValue("/DR", (PDFDictionary)null);
			if (dic == null)
			{
				dic = new PDFDictionary();
				RawAnnotation.SetValue("/DR", dic);
			}
			
			PDFDictionary fonts1 = new PDFDictionary();
			dic.SetValue("/Font", fonts1);
			fonts1.SetValue(Font.FontName, Font.FontDictionaryObject);
			
			// The text is wrapped in a /Tx marked-content section, which PDF viewers treat as the
			// variable text of a form field.
			GARSALIX.Components.PDF4NET.PDFIO.WriteText(appearance.Canvas.RawStream.InternalStream, "/Tx BMC\nBT\n");
			string fontString = GetDefaultAppearanceString(Font, TextColor);
			// A size of 0 means auto size. The operator string is built with size 10, and the size
			// is reset to 0 so the font keeps auto sizing.
			if (Font.Size == 0)
			{
				Font.Size = 10;
				fontString = GetDefaultAppearanceString(Font, TextColor);
				Font.Size = 0;
			}
			GARSALIX.Components.PDF4NET.PDFIO.WriteText(appearance.Canvas.RawStream.InternalStream,fontString);

			// Centres the text vertically, for example height 20 and font height 12 give 4. A font
			// taller than the field falls back to 1.
			double textY = (r.Height - Font.AbsoluteHeight) / 2;
			if (textY < 0)
				textY = 1;

			// The left offset is twice the inner left edge, but never below 2: an edge of 1 gives
			// 2, and an edge of 3 gives 6.
			double textX = Math.Max(bbox.LLX * 2, 2d);
			
			// The invariant culture keeps a dot as the decimal separator in the content stream.
			string textMatrix = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} Td\n", textX, textY);
			GARSALIX.Components.PDF4NET.PDFIO.WriteText(appearance.Canvas.RawStream.InternalStream, textMatrix);
			byte[] selectedText = Font.EncodeText(DropDownListField.SelectedItem.Name);
			appearance.Canvas.RawStream.InternalStream.Write(selectedText, 0, selectedText.Length);
			GARSALIX.Components.PDF4NET.PDFIO.WriteText(appearance.Canvas.RawStream.InternalStream, " Tj\n");
			GARSALIX.Components.PDF4NET.PDFIO.WriteText(appearance.Canvas.RawStream.InternalStream, "ET\nEMC\n");

			// The whole stream is compressed, and /Filter is set so readers decode it.
			appearance.Canvas.RawStream.Stream = GARSALIX.Components.PDF4NET.PDFIO.FlateEncode(appearance.Canvas.RawStream.Stream);
			appearance.Canvas.RawStream.Dictionary.SetValue("/Filter", "/FlateDecode");
		}
	}
}
