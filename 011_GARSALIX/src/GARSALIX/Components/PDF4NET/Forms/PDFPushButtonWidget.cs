/*
 * Backs a push-button widget by keeping its rollover and down appearances, icon and icon size in
 * fields, while mirroring them into the raw annotation's /AP, /MK, /H and /Q entries.
 * fnUpdateFromRaw rebuilds those fields from the dictionary when loading. Most visual setters call
 * UpdateAppearance. UpdateAppearance either paints an XFA image, when the form's XFA counterpart
 * of this field is an image edit field, or redraws the normal stream and any assigned rollover and
 * down streams through DrawAppearance. GetObjectToWrite repaints the XFA image again just before
 * the annotation is serialized.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;
using GARSALIX.Components.PDF4NET.Annotations;
using GARSALIX.Components.PDF4NET.Forms.XFA;
using System.Globalization;

namespace GARSALIX.Components.PDF4NET.Forms
{
	/// <summary>
	/// PDFPushButtonWidget represents an interactive control on the screen that the user can 
	/// click with the mouse to trigger some action or event. A widget annotation consists of the 
	/// following entries:
	/// 
	/// * Rollover appearance stream (optional)
	/// * Down appearance stream (optional)
	/// * Highlighting mode (optional)
	/// 
	/// It may also contain an optional appearance characteristics dictionary, as described below, 
	/// containing the visual properties of the field's widget annotation.
	/// 
	/// * Background color (optional)
	/// * Border color (optional)
	/// * Text color (optional)
	/// * Caption for display on the widget (optional)
	/// * Icon to be displayed on the widget (optional)
	/// * Information on the relationship between the caption and the icon (optional)
	/// </summary>
	public class PDFPushButtonWidget : PDFFieldWidget
	{
		#region Variables
		/// <summary>
		/// Rollover stream, mirrored as /AP /R; when null, UpdateAppearance skips it.
		/// </summary>
		PDFAnnotationAppearance _rolloverAppearance;
		PDFAnnotationAppearance _downAppearance;
		/// <summary>
		/// Icon form XObject, mirrored as /MK /I and drawn by DrawAppearance according to
		/// IconLayoutMode.
		/// </summary>
		PDFFormXObject _icon;
		/// <summary>
		/// Kept only in memory; fnUpdateFromRaw and the Icon setter derive it from the icon's own
		/// width and height.
		/// </summary>
		SizeF _iconSize;
		#endregion

		#region Constructors
		/// <summary>
		/// Creates new instance of PDFPushButtonWidget class
		/// </summary>
		public PDFPushButtonWidget()
			: base()
		{ }

		/// <param name="rawWidget"></param>
		internal PDFPushButtonWidget(PDFCosObject rawWidget)
			: base(rawWidget)
		{
		}
		#endregion

		#region Properties
		internal PDFPushButtonField PushButtonField
		{
			// The "as" cast yields null when the parent field is not a push-button field.
			get	{ return Field as PDFPushButtonField; }
		}

		public PDFAnnotationAppearance RolloverAppearance
		{
			get	{ return _rolloverAppearance; }
			// The reference comparison makes reassigning the same object a no-op; the stream is
			// stored as given and is not redrawn here.
			set
			{
				if (_rolloverAppearance != value)
				{
					_rolloverAppearance = value;

					if (_rolloverAppearance != null)
					{
						// /AP is created lazily on the first non-null stream.
						PDFDictionary apDictionary = RawAnnotation.GetValue("/AP", (PDFDictionary)null) as PDFDictionary;
						if (apDictionary == null)
						{
							apDictionary = new PDFDictionary();
							RawAnnotation.SetDictionary("/AP", apDictionary);
						}

						apDictionary.SetCosObject("/R", _rolloverAppearance.GraphicsContainerObject);
					}
					else
					{
						PDFDictionary apDictionary = RawAnnotation.GetValue("/AP", (PDFDictionary)null) as PDFDictionary;
						if (apDictionary != null)
						{
							apDictionary.RemoveObject("/R");
							// Dropping /AP once it is empty avoids leaving an empty appearance
							// dictionary behind.
							if (apDictionary.Count == 0)
								RawAnnotation.RemoveObject("/AP");
						}
					}
				}
			}
		}

		public PDFAnnotationAppearance DownAppearance
		{
			get	{ return _downAppearance; }
			// Same pattern as RolloverAppearance, but under the /D key.
			set
			{
				if (_downAppearance != value)
				{
					_downAppearance = value;

					if (_downAppearance != null)
					{
						PDFDictionary apDictionary = RawAnnotation.GetValue("/AP", (PDFDictionary)null) as PDFDictionary;
						if (apDictionary == null)
						{
							apDictionary = new PDFDictionary();
							RawAnnotation.SetDictionary("/AP", apDictionary);
						}

						apDictionary.SetCosObject("/D", _downAppearance.GraphicsContainerObject);
					}
					else
					{
						PDFDictionary apDictionary = RawAnnotation.GetValue("/AP", (PDFDictionary)null) as PDFDictionary;
						if (apDictionary != null)
						{
							apDictionary.RemoveObject("/D");
							if (apDictionary.Count == 0)
								RawAnnotation.RemoveObject("/AP");
						}
					}
				}
			}
		}

		public PDFPushButtonHighlightMode HighlightMode
		{
			get
			{
				PDFPushButtonHighlightMode mode = PDFPushButtonHighlightMode.None;
				// A missing /H gives "", which falls through the switch to None, as does any
				// unrecognised name.
				string vode = RawAnnotation.GetValue("/H", "") as string;
				switch (vode)
				{
					case "/I": mode = PDFPushButtonHighlightMode.Invert; break;
					case "/O": mode = PDFPushButtonHighlightMode.Outline; break;
					case "/P": mode = PDFPushButtonHighlightMode.Push; break;
				}

				return mode;
			}
			set
			{
				// Writes a slash plus the first letter of the enum name, e.g. Invert becomes "/I",
				// Push becomes "/P" and None becomes "/N"; this relies on those names starting
				// with distinct letters.
				string mode = "/" + value.ToString().Substring(0, 1);
				RawAnnotation.SetName("/H", mode);
			}
		}

		public string Caption
		{
			get
			{
				string caption = "";
				PDFDictionary characteristics = RawAnnotation.GetValue("/MK", (PDFDictionary)null) as PDFDictionary;
				if (characteristics != null)
				{
					// A /CA entry that is not a string makes the cast, and so the caption, null.
					caption = characteristics.GetValue("/CA", "") as string;
				}

				return caption;
			}
			set
			{
				// A null or empty caption removes /CA and drops /MK once it is empty; either way
				// the appearance is regenerated below.
				if (!string.IsNullOrEmpty(value))
				{
					PDFDictionary characteristics = RawAnnotation.GetValue("/MK", (PDFDictionary)null) as PDFDictionary;
					if (characteristics == null)
					{
						characteristics = new PDFDictionary();
						RawAnnotation.SetDictionary("/MK", characteristics);
					}

					characteristics.SetString("/CA", value);
				}
				else
				{
					PDFDictionary characteristics = RawAnnotation.GetValue("/MK", (PDFDictionary)null) as PDFDictionary;
					if (characteristics != null)
					{
						characteristics.RemoveObject("/CA");
						if (characteristics.Count == 0)
							RawAnnotation.RemoveObject("/MK");
					}
				}

				UpdateAppearance();
			}
		}

		public PDFFormXObject Icon
		{
			get	{ return _icon; }
			set
			{
				if (_icon != value)
				{
					_icon = value;
					if (_icon != null)
					{
						// Each new icon resets the size to the icon's natural dimensions,
						// discarding any earlier IconSize.
						_iconSize = new SizeF((float)_icon.Width, (float)_icon.Height);
						PDFDictionary characteristics = RawAnnotation.GetValue("/MK", (PDFDictionary)null) as PDFDictionary;
						if (characteristics == null)
						{
							characteristics = new PDFDictionary();
							RawAnnotation.SetDictionary("/MK", characteristics);
						}

						characteristics.SetCosObject("/I", value.GraphicsContainerObject);
					}
					else
					{
						// A zero size also makes DrawAppearance skip its icon block.
						_iconSize = new SizeF(0, 0);
						PDFDictionary characteristics = RawAnnotation.GetValue("/MK", (PDFDictionary)null) as PDFDictionary;
						if (characteristics != null)
						{
							characteristics.RemoveObject("/I");
							if (characteristics.Count == 0)
								RawAnnotation.RemoveObject("/MK");
						}
					}

					UpdateAppearance();
				}
			}
		}

		public SizeF IconSize
		{
			get	{ return _iconSize; }
			set
			{
				// Redraws only when the size actually changes.
				if (_iconSize != value)
				{
					_iconSize = value;
					UpdateAppearance();
				}
			}
		}

		public PDFPushButtonIconLayoutMode IconLayoutMode
		{
			get
			{
				PDFPushButtonIconLayoutMode mode = PDFPushButtonIconLayoutMode.NoIcon;
				PDFDictionary characteristics = RawAnnotation.GetValue("/MK", (PDFDictionary)null) as PDFDictionary;
				if (characteristics != null)
				{
					// /TP is cast straight to the enum, so an /MK dictionary without /TP yields
					// the enum value 0.
					mode = (PDFPushButtonIconLayoutMode)characteristics.GetValue("/TP", 0);
				}

				return mode;
			}
			set
			{
				// Comparing against the stored mode avoids creating /MK and redrawing when nothing
				// changes.
				if (IconLayoutMode != value)
				{
					PDFDictionary characteristics = RawAnnotation.GetValue("/MK", (PDFDictionary)null) as PDFDictionary;
					if (characteristics == null)
					{
						characteristics = new PDFDictionary();
						RawAnnotation.SetDictionary("/MK", characteristics);
					}

					characteristics.SetInt("/TP", (int)value);
					UpdateAppearance();
				}
			}
		}

		public PDFFieldTextAlign Align
		{
			// An absent /Q reads as Center.
			get	{ return (PDFFieldTextAlign)RawAnnotation.GetValue("/Q", (int)PDFFieldTextAlign.Center); }
			set
			{
				if (value != Align)
				{
					RawAnnotation.SetInt("/Q", (int)value);
					UpdateAppearance();
				}
			}
		}
		#endregion

		#region Overrides
		/// <summary>
		/// Each entry is read only when present, so a field whose entry is missing keeps its
		/// current value; the /N stream goes into the base class's appearance field.
		/// </summary>
		internal override void fnUpdateFromRaw()
		{
			base.fnUpdateFromRaw();

			PDFDictionary appearanceStreamDict = RawAnnotation.GetValue("/AP", (PDFDictionary)null) as PDFDictionary;
			if (appearanceStreamDict != null)
			{
				PDFCosObject streamObject = appearanceStreamDict.GetValue("/N", (PDFCosObject)null) as PDFCosObject;
				if (streamObject != null)
					appearance = new PDFAnnotationAppearance(streamObject);

				streamObject = appearanceStreamDict.GetValue("/R", (PDFCosObject)null) as PDFCosObject;
				if (streamObject != null)
					_rolloverAppearance = new PDFAnnotationAppearance(streamObject);

				streamObject = appearanceStreamDict.GetValue("/D", (PDFCosObject)null) as PDFCosObject;
				if (streamObject != null)
					_downAppearance = new PDFAnnotationAppearance(streamObject);
			}

			PDFDictionary characteristics = RawAnnotation.GetValue("/MK", (PDFDictionary)null) as PDFDictionary;
			if (characteristics != null)
			{
				PDFCosObject cos = characteristics.GetValue("/I", (PDFCosObject)null) as PDFCosObject;
				if (cos != null)
				{
					_icon = new PDFFormXObject(cos);
					_iconSize = new SizeF((float)_icon.Width, (float)_icon.Height);
				}
			}
		}

        /// <returns></returns>
        internal override PDFCosObject GetObjectToWrite()
        {
            // Before serialization, only the XFA image case is repainted, so the written normal
            // stream reflects the current XFA image data.
            if (Field.Form != null && Field.Form.XFAForm != null)
            {
                XFAField f = Field.Form.XFAForm.GetXFAFieldByName(Field.Name);
                if (f is XFAImageEditField)
                {
                    DrawXFAImage(f as XFAImageEditField);
                }
            }

            return base.GetObjectToWrite();
        }

        internal override void UpdateAppearance()
        {
            // Guarantees a normal stream exists, creating it through the Appearance property,
            // before anything is drawn into it.
            if (appearance == null)
                Appearance = new PDFAnnotationAppearance();

            if (Field.Form != null && Field.Form.XFAForm != null)
            {
                XFAField f = Field.Form.XFAForm.GetXFAFieldByName(Field.Name);
                if (f is XFAImageEditField)
                {
                    DrawXFAImage(f as XFAImageEditField);

                    // In the XFA image case the caption is never drawn, and the rollover and down
                    // streams are left untouched.
                    return;
                }
            }

            DrawAppearance(appearance, "/N");
            // The rollover and down streams are redrawn only when they have been assigned.
            if (_rolloverAppearance != null)
            {
                DrawAppearance(_rolloverAppearance, "/R");
            }
            if (_downAppearance != null)
            {
                DrawAppearance(_downAppearance, "/D");
            }
        }

        /// <summary>
        /// Regenerates Appearance property.
        /// </summary>
        void DrawAppearance(PDFAnnotationAppearance apStream, string key)
		{
            // With an empty rectangle, nothing runs, so the stream is not cleared either.
            if (PDFRectangle.IsEmpty)
                return;

            PDFRectangle r = LogicalRectangle;
			// Non-positive dimensions leave the stream's previous size in place.
			if (r.Width > 0)
				apStream.Width = r.Width;
			if (r.Height > 0)
				apStream.Height = r.Height;

			// Clear the Appearance of any contents.
			apStream.Canvas.Clear();

			// matrix
			PDFArray matrix = GetMatrixArray();
			// The matrix is replaced on every redraw.
			apStream.GraphicsContainerObject.Dictionary.SetArray("/Matrix", matrix);

			// border and background
			DrawBackground(apStream);

			// The flag is true only for the down stream, and the returned inner box drives the
			// clip path and the text insets below.
			PDFRectangle bboxRect = DrawBorder(apStream, key == "/D");

			PdfContent.ContentOperatorWriter.AppendRectangle(apStream.Canvas.RawStream.InternalStream, bboxRect.LLX, bboxRect.LLY, bboxRect.Width, bboxRect.Height, 0);
			PdfContent.ContentOperatorWriter.ClipPath(apStream.Canvas.RawStream.InternalStream);

			// text: "BT (text) Tj ET\n"
			string text = Caption;
			PDFFontBase font = Font;
			// Returning here also skips icon drawing, so with an empty caption or no font, no icon
			// is painted.
			if (font == null || String.IsNullOrEmpty(text))
				return;
			// get a unique document Font for this document
			Dictionary<string, object> documentObjects = Field.Form != null ? Field.Form.Document.SharedObjectsCache : null;
			// The document's shared cache is passed when a form exists; when a different font
			// object comes back, ParseText is run on it with the caption.
			PDFFontBase pdfFont = PDFHelper.GetPreferredFontForString(font, text, documentObjects);
			if ((object)pdfFont != (object)Font)
				pdfFont.ParseText(text);
			// adding a Font into field's appearance resources
			PDFDictionary resources = apStream.GraphicsContainerObject.Dictionary.GetValue("/Resources", (PDFDictionary)null) as PDFDictionary;
			if (resources == null)
			{
				resources = new PDFDictionary();
				apStream.GraphicsContainerObject.Dictionary.SetDictionary("/Resources", resources);
			}
			// A fresh /Font dictionary replaces any earlier one, so the stream lists just this one
			// font under its ResourceName.
			PDFDictionary fonts = new PDFDictionary();
			resources.SetDictionary("/Font", fonts);
			fonts.SetCosObject(pdfFont.ResourceName, pdfFont.FontDictionaryObject);

			PDFArray procSets = new PDFArray();
			procSets.Add(new PDFName("/PDF"));
			procSets.Add(new PDFName("/Text"));
			procSets.Add(new PDFName("/ImageC"));
			procSets.Add(new PDFName("/ImageB"));
			procSets.Add(new PDFName("/ImageI"));
			resources.SetArray("/ProcSet", procSets);

			// acroform fonts
			PDFDictionary defaultResources = RawAnnotation.GetValue( "/DR", (PDFDictionary)null) as PDFDictionary;
			if (defaultResources == null)
			{
				defaultResources = new PDFDictionary();
				RawAnnotation.SetDictionary( "/DR", defaultResources);
			}
			PDFDictionary defaultFonts = new PDFDictionary();
			defaultResources.SetDictionary("/Font", defaultFonts);
			defaultFonts.SetCosObject(font.FontName, font.FontDictionaryObject);

			GARSALIX.Components.PDF4NET.PDFIO.WriteText((Stream)apStream.Canvas.RawStream.InternalStream, "BT\n");
			string f = GetDefaultAppearanceString(pdfFont, TextColor);
			// The zero size is replaced on the font object itself, and the default appearance
			// string is rebuilt with size 10.
			if (pdfFont.Size == 0) // avoid a zero font size
			{
				pdfFont.Size = 10;
				f = GetDefaultAppearanceString(pdfFont, TextColor);
			}
			GARSALIX.Components.PDF4NET.PDFIO.WriteText((Stream)apStream.Canvas.RawStream.InternalStream, f + "\n");

			// Centres the caption vertically using Font, not pdfFont: a height of 20 with a font
			// height of 12 gives 4; a font taller than the box is pinned to 1.
			double textY = (r.Height - Font.AbsoluteHeight) / 2.0f;
			if (textY < 0)
				textY = 1.0f;

			// This value survives only when Align matches none of the three cases below.
			double textX = (r.Width - (bboxRect.LLX + 2) - (bboxRect.LLY + 2) - Font.MeasureString(text)) / 2.0;

			switch (Align)
			{
				// Inset by twice the border's LLX, with a minimum of 2: an LLX of 1.5 gives 3, and
				// 0.5 gives 2.
				case PDFFieldTextAlign.Left: textX = Math.Max((bboxRect.LLX) * 2, 2); break;
				// A width of 100 and a text width of 40 give 30.
				case PDFFieldTextAlign.Center: textX = (r.Width - Font.MeasureString(text)) / 2.0f; break;
				// The right inset uses LLY + 2: a width of 100, LLY 1 and a text width of 40 give
				// 57.
				case PDFFieldTextAlign.Right: textX = r.Width - (bboxRect.LLY + 2) - Font.MeasureString(text); break;
			}

			// The icon is drawn only with a positive size in both dimensions.
			if (_icon != null && _iconSize.Width > 0 && _iconSize.Height > 0)
			{
				switch (IconLayoutMode)
				{
					case PDFPushButtonIconLayoutMode.NoIcon:
						break;
					case PDFPushButtonIconLayoutMode.IconTop:
						{
							// With a height of 50, a font height of 10 and an icon height of 20,
							// iconY is 10 and textY is 10 + 20 + 10 + 1 = 41.
							double iconY = (r.Height - Font.AbsoluteHeight - _iconSize.Height) / 2;
							apStream.Canvas.DrawFormXObject(_icon, (apStream.Width - _iconSize.Width) / 2, iconY, _iconSize.Width, _iconSize.Height);
							textY = iconY + _iconSize.Height + Font.AbsoluteHeight + 1;
						}
						break;
					case PDFPushButtonIconLayoutMode.IconBottom:
						{
							// With the same numbers, iconY is 10 + 10 + 1 = 21 and textY is 11.
							double iconY = (r.Height - Font.AbsoluteHeight - _iconSize.Height) / 2 + Font.AbsoluteHeight + 1;
							apStream.Canvas.DrawFormXObject(_icon, (apStream.Width - _iconSize.Width) / 2, iconY, _iconSize.Width, _iconSize.Height);
							textY = iconY - Font.AbsoluteHeight;
						}
						break;
					case PDFPushButtonIconLayoutMode.IconLeft:
						{
							// The icon is centred vertically; with Left and Center, the text then
							// shifts right past it, while with Right the icon is placed in front
							// of the unchanged text.
							double iconY = (r.Height - _iconSize.Height) / 2;
							switch (Align)
							{
								case PDFFieldTextAlign.Left:
									apStream.Canvas.DrawFormXObject(_icon, textX, iconY, _iconSize.Width, _iconSize.Height);
									textX = textX + _iconSize.Width + 1;
									break;
								case PDFFieldTextAlign.Center:
									apStream.Canvas.DrawFormXObject(_icon, textX - _iconSize.Width / 2, iconY, _iconSize.Width, _iconSize.Height);
									textX = textX + _iconSize.Width / 2 + 1;
									break;
								case PDFFieldTextAlign.Right:
									apStream.Canvas.DrawFormXObject(_icon, textX - _iconSize.Width - 1, iconY, _iconSize.Width, _iconSize.Height);									
									break;
							}
						}
						break;
					case PDFPushButtonIconLayoutMode.IconRight:
						{
							// The icon sits one unit after the text's end; Center and Right first
							// pull the text left by half or all of the icon's width.
							double iconY = (r.Height - _iconSize.Height) / 2;
							switch (Align)
							{
								case PDFFieldTextAlign.Left:
									apStream.Canvas.DrawFormXObject(_icon, textX + Font.MeasureString(text) + 1, iconY, _iconSize.Width, _iconSize.Height);
									break;
								case PDFFieldTextAlign.Center:
									textX -= _iconSize.Width / 2;
									apStream.Canvas.DrawFormXObject(_icon, textX + Font.MeasureString(text) + 1, iconY, _iconSize.Width, _iconSize.Height);
									break;
								case PDFFieldTextAlign.Right:
									textX -= _iconSize.Width;
									apStream.Canvas.DrawFormXObject(_icon, textX + Font.MeasureString(text) + 1, iconY, _iconSize.Width, _iconSize.Height);
									break;
							}
						}
						break;
					case PDFPushButtonIconLayoutMode.IconOnly:
					case PDFPushButtonIconLayoutMode.IconOverlay:
						{
							// IconOnly and IconOverlay centre the icon in the stream; with
							// IconOverlay, the caption is still written over it.
							apStream.Canvas.DrawFormXObject(_icon, (apStream.Width - _iconSize.Width) / 2, (apStream.Height - _iconSize.Height) / 2, _iconSize.Width, _iconSize.Height);
						}
						break;
						
				}
			}

			// IconOnly skips only the Td and Tj operators, while the BT, default appearance and ET
			// lines are still written.
			if (IconLayoutMode != PDFPushButtonIconLayoutMode.IconOnly)
			{
				// Invariant culture with up to six decimals keeps the operator parseable: 30.5 and
				// 4 become "30.5 4 Td".
				string s = string.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} Td\n", textX, textY);
				GARSALIX.Components.PDF4NET.PDFIO.WriteText((Stream)apStream.Canvas.RawStream.InternalStream, s);//text position
				byte[] bText = Font.EncodeText(text);
				apStream.Canvas.RawStream.InternalStream.Write(bText, 0, bText.Length);//"(text)"
				GARSALIX.Components.PDF4NET.PDFIO.WriteText((Stream)apStream.Canvas.RawStream.InternalStream, " Tj\n");//"Tj"
			}
			GARSALIX.Components.PDF4NET.PDFIO.WriteText((Stream)apStream.Canvas.RawStream.InternalStream, "ET\n");//"ET"
		}

        /// <summary>
        /// Applies the XFA image to the form field.
        /// </summary>
        /// <param name="xfaField"></param>
        void DrawXFAImage(XFAImageEditField xfaField)
        {
            // Without data, the previous appearance stays as it was.
            byte[] imageBytes = xfaField.GetData();
            if (imageBytes == null)
                return;

            // A new stream is created on every call, discarding the previous normal content.
            Appearance = new PDFAnnotationAppearance();                

            PDFRectangle r = LogicalRectangle;
            if (r.Width > 0)
                appearance.Width = r.Width;
            if (r.Height > 0)
                appearance.Height = r.Height;

            MemoryStream imageStream = new MemoryStream(imageBytes);
            Bitmap fieldImage = (Bitmap)Image.FromStream(imageStream);
            // Every mode except Actual is clipped to the field box; the clip is reset at the end.
            if (xfaField.ImageAspect != XFAImageAspect.Actual)
            {
                PDFPath path = new PDFPath();
                path.Rectangle(0, 0, appearance.Width, appearance.Height);
                appearance.Canvas.SetClipRegion(path);
            }
            PDFImage image = new PDFImage(fieldImage);            
            // None maps to KeepNone, Width to KeepWidth and Height to KeepHeight; every other
            // aspect keeps KeepBoth.
            KeepAspectRatio ratio = KeepAspectRatio.KeepBoth;
            double drawWidth = appearance.Width;
            double drawHeight = appearance.Height;
            if (xfaField.ImageAspect == XFAImageAspect.None)
                ratio = KeepAspectRatio.KeepNone;
            if (xfaField.ImageAspect == XFAImageAspect.Actual)
            {
                // Actual converts pixels to points by resolution, treating 0 dpi as 96: 192 pixels
                // at 96 dpi become 144 points.
                double xRes = fieldImage.HorizontalResolution;
                if (xRes == 0) xRes = 96;
                double yRes = fieldImage.VerticalResolution;
                if (yRes == 0) yRes = 96;
                drawWidth = 72 * fieldImage.Width / xRes;
                drawHeight = 72 * fieldImage.Height / yRes;
                ratio = KeepAspectRatio.KeepNone;
            }
            if (xfaField.ImageAspect == XFAImageAspect.Width)
                ratio = KeepAspectRatio.KeepWidth;
            if (xfaField.ImageAspect == XFAImageAspect.Height)
                ratio = KeepAspectRatio.KeepHeight;
            appearance.Canvas.DrawImage(image, 0, 0, drawWidth, drawHeight, 0, ratio);

            fieldImage.Dispose();
            imageStream.Close();
            imageStream = null;
            imageBytes = null;

            if (xfaField.ImageAspect != XFAImageAspect.Actual)
                appearance.Canvas.ResetClipRegion();
        }

		#endregion		
	}
}
