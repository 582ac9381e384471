/*
 * Exposes a form field's widget annotation as properties that read and write its raw PDF
 * dictionary directly: border settings under /BS, colors and rotation under /MK, default text
 * appearance under /DA and /DR, and focus and blur actions under /AA. The border, color, rotation
 * and font setters edit the dictionary and then call UpdateAppearance so the drawn look follows.
 * Subclasses that render an appearance build on DrawBackground, which fills it, and DrawBorder,
 * which strokes the frame and returns the inner area left for content; DrawTextArea is the hook
 * for that content. Flat paints the finished appearance into a page content stream, and Flatten
 * detaches the widget from its field.
 */
using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Annotations;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Actions;
using System.Globalization;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;

namespace GARSALIX.Components.PDF4NET.Forms
{
	public class PDFFieldWidget : PDFAnnotation
	{
		/// <summary>
		/// The owning field; Flatten uses its Widgets list to decide whether the whole field or
		/// only this widget is removed.
		/// </summary>
		private PDFField field;
		/// <summary>
		/// Cached focus action, mirrored into /AA under /Fo by its setter and loaded back by
		/// fnUpdatePredefinedActions.
		/// </summary>
		private PDFAction focus;
		private PDFAction blur;
		/// <summary>
		/// Font written into /DA and /DR by fnCompleteDefaultAppearance; when loading from an
		/// existing dictionary it is rebuilt from the first Tf operator found in /DA.
		/// </summary>
		private PDFFontBase font;
		
		public PDFFieldWidget()
		{
			RawAnnotation.SetValue("/Subtype", "/Widget");
			annotationType = PDFAnnotationType.Widget;
		}

		/// <summary>
		/// Wraps an existing widget dictionary and loads its focus and blur actions from /AA, so
		/// Focus and Blur report what the document already holds.
		/// </summary>
		internal PDFFieldWidget(PDFCosObject rawWidget) : base(rawWidget)
		{
			annotationType = PDFAnnotationType.Widget;
			fnUpdatePredefinedActions();
		}

		public PDFField Field
		{
			get { return this.field; }
			internal set { this.field = value; }
		}

		public PDFAction Focus
		{
			get { return focus;  }
			set 
			{ 
				focus = value;

				// The action is stored in the annotation's additional-actions entry under the
				// focus key, so assigning the property changes the document as well as the cached
				// field.
				WriteAdditionalAction("/Fo", focus);
			}
		}

		public PDFAction Blur
		{
			get { return blur; }
			set 
			{ 
				blur = value;

				WriteAdditionalAction("/Bl", blur);
			}
		}

		public override PDFAnnotationAppearance Appearance
		{
			get
			{
				return appearance;
			}
			set
			{
				if (appearance != value)
				{
					// Any assigned appearance, null included, clears the standard-appearance flag.
					isStandardAppearance = false;

					appearance = value;

					if (appearance != null)
					{
						PDFDictionary appearanceDictionary = RawAnnotation.GetValue("/AP", (PDFDictionary)null);

						if (appearanceDictionary == null)
						{
							appearanceDictionary = new PDFDictionary();
							RawAnnotation.SetValue("/AP", appearanceDictionary);
						}

						// The appearance becomes the normal (/N) entry; other /AP entries are left
						// untouched.
						appearanceDictionary.SetValue("/N", appearance.GraphicsContainerObject);

						// The appearance takes the widget's current /MK rotation at the moment it
						// is assigned.
						appearance.Rotation = Rotation;
					}
					else
					{
						PDFDictionary appearanceDictionary = RawAnnotation.GetValue("/AP", (PDFDictionary)null);

						if (appearanceDictionary != null)
						{
							// Clearing removes only /N, and /AP is dropped as well once nothing
							// else remains in it.
							appearanceDictionary.RemoveObject("/N");

							if (appearanceDictionary.Count == 0)
							{
								RawAnnotation.RemoveObject("/AP");
							}
						}
					}
				}
			}
		}

		public double BorderWidth
		{
			get
			{
				// -1 means no width is stored, either because /BS is missing or because it has no
				// /W; DrawBorder turns this into 1 when a border color exists.
				double borderWidth = -1;
				
				PDFDictionary borderStyle = RawAnnotation.GetValue("/BS", (PDFDictionary)null);
				if (borderStyle != null)
				{
					borderWidth = (double)(borderStyle.GetValue("/W", -1.0));
				}

				return borderWidth;
			}
			set
			{
				// Negative widths are clamped to 0. A width of 0 is stored as /W 0 so that the
				// border stays hidden.
				if (value < 0)
				{
					value = 0;
				}
				
				if (value >= 0)
				{
					PDFDictionary borderStyle = RawAnnotation.GetValue("/BS", (PDFDictionary)null);
					if (borderStyle == null)
					{
						borderStyle = new PDFDictionary();
						RawAnnotation.SetValue("/BS", borderStyle);
					}

					borderStyle.SetValue("/W", value);
				}
				else
				{
					PDFDictionary borderStyle = RawAnnotation.GetValue("/BS", (PDFDictionary)null);
					if (borderStyle != null)
					{
						borderStyle.RemoveObject("/W");

						if (borderStyle.Count == 0)
						{
							RawAnnotation.RemoveObject("/BS");
						}
					}
				}

				UpdateAppearance();
			}
		}

		public PDFBorderStyle BorderStyle
		{
			get
			{
				PDFBorderStyle result = PDFBorderStyle.Solid;

				PDFDictionary borderStyle = RawAnnotation.GetValue("/BS", (PDFDictionary)null);
				if (borderStyle != null)
				{
					// A missing /S reads as "/S", and an unknown value also falls through to
					// Solid.
					string style = (string)borderStyle.GetValue("/S", "/S");

					switch (style)
					{
						case "/S": result = PDFBorderStyle.Solid; break;
						case "/D": result = PDFBorderStyle.Dashed; break;
						case "/U": result = PDFBorderStyle.Underline; break;
						case "/B": result = PDFBorderStyle.Beveled; break;
						case "/I": result = PDFBorderStyle.Inset; break;
					}
				}

				return result;
			}
			set
			{
				PDFDictionary borderStyle = RawAnnotation.GetValue("/BS", (PDFDictionary)null);
				if (borderStyle == null)
				{
					borderStyle = new PDFDictionary();
					RawAnnotation.SetValue("/BS", borderStyle);
				}

				// The PDF style name is the first letter of the enum name, so Dashed is written as
				// /D and Beveled as /B.
				borderStyle.SetValue("/S", "/" + value.ToString().Substring(0, 1));

				if (value == PDFBorderStyle.Dashed)
				{
					// A dashed style also gets a dash array of [3] units. A later change to
					// another style leaves that /D entry in place.
					PDFArray da = new PDFArray(new double[] { 3 });
					borderStyle.SetValue("/D", da);
				}

				UpdateAppearance();
			}
		}

		public PDFDeviceColor BorderColor
		{
			get
			{
				PDFDeviceColor borderColor = null;

				PDFDictionary mk = RawAnnotation.GetValue("/MK", (PDFDictionary)null);
				if (mk != null)
				{
					PDFArray borderArray = mk.GetValue("/BC", (PDFArray)null);
					// The /BC array goes to PDFDeviceColor.Create, which decides the color kind
					// from it, presumably by component count.
					borderColor = PDFDeviceColor.Create(borderArray);
				}

				return borderColor;
			}
			set
			{
				if (value != null)
				{
					PDFDictionary mk = RawAnnotation.GetValue("/MK", (PDFDictionary)null);
					if (mk == null)
					{
						mk = new PDFDictionary();
						RawAnnotation.SetValue("/MK", mk);
					}

					// The component count of the color decides how many numbers /BC holds; setting
					// null removes /BC and drops /MK if it becomes empty.
					double[] colorComponents = value.GetColorValues();

					PDFArray borderArray = new PDFArray(colorComponents);

					mk.SetValue("/BC", borderArray);
				}
				else
				{
					PDFDictionary mk = RawAnnotation.GetValue("/MK", (PDFDictionary)null);

					if (mk != null)
					{
						mk.RemoveObject("/BC");

						if (mk.Count == 0)
						{
							RawAnnotation.RemoveObject("/MK");
						}
					}
				}

				UpdateAppearance();
			}
		}

		public PDFDeviceColor BackColor
		{
			get
			{
				PDFDeviceColor backColor = null;

				PDFDictionary mk = RawAnnotation.GetValue("/MK", (PDFDictionary)null);
				if (mk != null)
				{
					PDFArray backGroundArray = mk.GetValue("/BG", (PDFArray)null);
					backColor = PDFDeviceColor.Create(backGroundArray);
				}

				return backColor;
			}
			set
			{
				if (value != null)
				{
					PDFDictionary mk = RawAnnotation.GetValue("/MK", (PDFDictionary)null);
					if (mk == null)
					{
						mk = new PDFDictionary();
						RawAnnotation.SetValue("/MK", mk);
					}

					double[] colorComponents = value.GetColorValues();
					PDFArray backGroundArray = new PDFArray(colorComponents);

					mk.SetValue("/BG", backGroundArray);
				}
				else
				{
					PDFDictionary mk = RawAnnotation.GetValue("/MK", (PDFDictionary)null);

					if (mk != null)
					{
						mk.RemoveObject("/BG");

						if (mk.Count == 0)
						{
							RawAnnotation.RemoveObject("/MK");
						}
					}
				}

				UpdateAppearance();
			}
		}

		public PDFDeviceColor TextColor
		{
			get
			{
				PDFDeviceColor textColor = null;

				string da = global::PdfForms.FieldHelper.GetDefaultAppearance(RawAnnotation);

				// An empty /DA means no text color is stored, so the getter returns null.
				if (da != "")
				{
					// The operators are scanned from the end, and the loop stops at the first one
					// that yields a color, so the last color operator in /DA wins. For "/Helv 12
					// Tf 0.5 g" the scan meets "g" first and returns gray 0.5.
					string[] operands = da.Split(new char[]{' ', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);

					for (int i = operands.Length - 1; i >= 0; i--)
					{
						switch (operands[i])
						{
							case "g":
								double gray = double.Parse(operands[i - 1], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture);

								textColor = new PDFGrayColor(gray);
								break;

							case "rg":
								double red = double.Parse(operands[i - 1], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture);
								double green = double.Parse(operands[i - 2], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture);
								double blue = double.Parse(operands[i - 3], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture);

								textColor = new PDFRgbColor((byte)(blue * 255 + 0.5), (byte)(green * 255 + 0.5), (byte)(red * 255 + 0.5));
								break;

							case "k":
								double black = double.Parse(operands[i - 1], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture);
								double yellow = double.Parse(operands[i - 2], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture);
								double magenta = double.Parse(operands[i - 3], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture);
								double cyan = double.Parse(operands[i - 4], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture);

								textColor = new PDFCmykColor(cyan, magenta, yellow, black);
								break;

							case "sc":
								// sc has no fixed operand count, so the numbers that directly
								// precede it are collected until a non-number is reached. One
								// number gives gray, three give RGB and four give CMYK; any other
								// count leaves the color null and the scan goes on.
								List<double> components = new List<double>();
								for (int j = i - 1; j >= 0; j--)
								{
									double value = 0;
									if (!double.TryParse(operands[j], out value))
									{
										break;
									}
									components.Insert(0, value);
								}

								switch (components.Count)
								{
									case 1: // gray
										textColor = new PDFGrayColor(components[0]);
										break;

									case 3: // rgb
										textColor = new PDFRgbColor((byte)(components[0] * 255 + 0.5), (byte)(components[1] * 255 + 0.5), (byte)(components[2] * 255 + 0.5));
										break;

									case 4: // cmyk
										textColor = new PDFCmykColor(components[0], components[1], components[2], components[3]);
										break;
								}
								break;

						}

						if (textColor != null)
						{
							break;
						}
					}
				}

				return textColor;
			}
			set
			{
				// The whole /DA string is rewritten from the cached font field and the new color,
				// so the font part stays as the Font property last set or loaded it.
				fnCompleteDefaultAppearance(font, value);
				UpdateAppearance();
			}
		}

		public override PDFRotationMode Rotation
		{
			get
			{
				int rotation = 0;

				PDFDictionary mk = RawAnnotation.GetValue("/MK", (PDFDictionary)null);
				if (mk != null)
				{
					rotation = (int)(mk.GetValue("/R", (int)0));
				}

				// A stored /R of -90 is reported as 270; other values are cast to the enum
				// unchanged.
				if (rotation == -90)
				{
					rotation = 270;
				}
				
				return (PDFRotationMode)rotation;
			}
			set
			{
				if (value != Rotation)
				{
					PDFDictionary mk = RawAnnotation.GetValue("/MK", (PDFDictionary)null);
					if (mk == null)
					{
						mk = new PDFDictionary();
						RawAnnotation.SetValue("/MK", mk);
					}

					mk.SetValue("/R", (int)value);

					// Dropping the cached appearance means the old one, whose Rotation was copied
					// when it was assigned, is not kept after the rotation changes.
					appearance = null;

					UpdateAppearance();
				}
			}
		}

		public PDFFontBase Font
		{
			get
			{
				return font;
			}
			set
			{
				font = value;

				TrueTypeFont ttfFont = font as TrueTypeFont;
				if (ttfFont != null)
				{
					// TrueType fonts used here have subsetting turned off.
					ttfFont.IsFontSubset = false;
				}

				// TextColor is read from the current /DA before fnCompleteDefaultAppearance
				// overwrites it, which carries the existing text color into the new string.
				fnCompleteDefaultAppearance(font, TextColor);
				UpdateAppearance();
			}
		}

		public PDFFieldWidgetVisibilityStatus VisibilityStatus
		{
			get
			{
				PDFFieldWidgetVisibilityStatus result = PDFFieldWidgetVisibilityStatus.Visible;
				// Bit 1 stands for shown and bit 0 for printed. Hidden gives 0 and NoView gives 1,
				// and NoView is tested second, so it wins when both flags are set. A missing Print
				// flag masks the value with 2, so 3 becomes 2 and 1 becomes 0.
				int flags = 3;

				if ((Flags & PDFAnnotationFlags.Hidden) == PDFAnnotationFlags.Hidden)
				{
					flags = 0;
				}

				if ((Flags & PDFAnnotationFlags.NoView) == PDFAnnotationFlags.NoView)
				{
					flags = 1;
				}

				if ((Flags & PDFAnnotationFlags.Print) != PDFAnnotationFlags.Print)
				{
					flags = flags & 2;
				}

				switch (flags)
				{
					case 3: result = PDFFieldWidgetVisibilityStatus.Visible; break;
					case 2: result = PDFFieldWidgetVisibilityStatus.VisibleNonPrintable; break;
					case 1: result = PDFFieldWidgetVisibilityStatus.HiddenPrintable; break;
					case 0: result = PDFFieldWidgetVisibilityStatus.Hidden; break;
				}
				
				return result;
			}
			set
			{
				// The setter casts the enum straight to annotation flags, so its numeric values
				// must already be flag combinations; this is not the 0 to 3 code the getter uses.
				Flags = (PDFAnnotationFlags)value;
			}

		}

		public int TabOrder
		{
			get
			{
				// The count starts at -1 and adds one for every widget up to and including this
				// one. For [Link, Widget, this] the result is 1. Without a page the result is -1.
				int tabOrder = -1;

				if (page != null)
				{
					for (int i = 0; i < page.Annotations.Count; i++)
					{
						if (page.Annotations[i].Type == PDFAnnotationType.Widget)
						{
							tabOrder++;
						}

						if (page.Annotations[i] == this)
						{
							break;
						}
					}
				}

				return tabOrder;
			}
			set
			{
				if (value < 0)
				{
					value = 0;
				}

				// Values below 0 were clamped to 0 above, so a negative request moves the widget
				// to the first widget slot.
				int oldValue = TabOrder;
				
				if (oldValue != value && page != null)
				{
					// diff is how many widgets the move must pass. The walk goes backward or
					// forward from this annotation and counts every annotation it steps over in i
					// (negative for backward), while only widgets bring diff toward zero. For
					// example, moving from 2 to 0 gives diff -2, and the walk passes two widgets
					// and any non-widgets between them.
					int diff = value - oldValue;

					int i = 0;
					int itemIndex = page.Annotations.IndexOf(this);

					if (diff < 0)
					{
						for (int k = itemIndex - 1; k >= 0 ; k--)
						{
							i--;

							if (page.Annotations[k].Type == PDFAnnotationType.Widget)
							{
								diff++;
							}

							if (diff == 0)
							{
								break;
							}
						}
					}
					else
					{
						for (int k = itemIndex + 1; k < page.Annotations.Count; k++)
						{
							i++;

							if (page.Annotations[k].Type == PDFAnnotationType.Widget)
							{
								diff--;
							}

							if (diff == 0)
							{
								break;
							}
						}
					}

					// i is the number of positions in the page annotation list by which MoveItem
					// shifts this annotation, so non-widget annotations keep their relative
					// places.
					page.Annotations.MoveItem(this, i);
				}
			}
		}

		public override void Flatten()
		{
			// The page is captured before base.Flatten and restored afterwards, so the removal
			// calls below still see the widget on its page; it is set to null once they finish.
			PDFPage oldPage = Page;

			base.Flatten();

			page = oldPage;

			// The last widget of a field takes the whole field off the page, and otherwise only
			// this widget leaves the field's list.
			if (Field.Widgets.Count == 1)
			{
				oldPage.Fields.Remove(Field);
			}
			else
			{
				Field.Widgets.Remove(this);
			}

			page = null;
		}
		
		internal override void fnUpdateFromRaw()
		{
			base.fnUpdateFromRaw();

			string fontName = "";
			double fontSize = 0;

			// Only the font name and size are taken from /DA here; color is read on demand by
			// TextColor.
			string da = global::PdfForms.FieldHelper.GetDefaultAppearance(RawAnnotation);

			if (da != "")
			{
				// Splitting is on spaces only. The backward loop has no break, so the first Tf in
				// the string is the last one assigned and wins.
				string[] operands = da.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

				for (int i = operands.Length - 1; i >= 0; i--)
				{
					switch (operands[i])
					{
						case "Tf":
							// The name is the operand two places before Tf. For "/Helv 12 Tf 0 g"
							// that gives fontName "/Helv" and fontSize 12.
							if (i - 2 >= 0)
							{
								fontName = operands[i - 2];
							}
							double.TryParse(operands[i - 1], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out fontSize);
							break;
					}
				}
			}

			if (fontName != "")
			{
				// The name is resolved through the widget's resource fonts; if it cannot be found,
				// font keeps its previous value.
				PDFCosObject fontReference = global::PdfForms.FieldHelper.ExtractFont(AnnotationObject, fontName);
				if (fontReference != null)
				{
					font = PDFFontBase.Create(fontReference);
					
					if (font != null)
					{
						font.Size = fontSize;
					}
				}
			}
		}
		
		internal override void fnUpdatePredefinedActions()
		{
			base.fnUpdatePredefinedActions();

			PDFDictionary aa = RawAnnotation.GetValue("/AA", (PDFDictionary)null);
			if (aa != null)
			{
				InitAdditionalAction(aa, "/Fo", ref focus);
				InitAdditionalAction(aa, "/Bl", ref blur);
			}
		}

		internal virtual string GetDefaultAppearanceString(PDFFontBase font, PDFDeviceColor color)
		{
			string da = "";
			
			if (font != null)
			{
				// Sizes are written with at most six decimals and no trailing zeros. For a
				// 12-point font with red (1, 0, 0) this gives "<FontName> 12 Tf 1 0 0 rg ".
				da = string.Format(CultureInfo.InvariantCulture, "{0} {1:0.######} Tf ", font.FontName, font.Size);
			}
			
			string c = "";
			
			if (color != null)
			{
				double[] colorComponents = color.GetColorValues();
				
				// The component count picks the operator: 1 gives g, 3 gives rg and 4 gives k. Any
				// other count adds no color, and a null font and color give an empty string.
				switch (colorComponents.Length)
				{
					case 1:
						c = string.Format(CultureInfo.InvariantCulture, "{0:0.######} g ", colorComponents[0]);
						break;
					
					case 3:
						c = string.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} rg ", colorComponents[0], colorComponents[1], colorComponents[2]);
						break;
					
					case 4:
						c = string.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} {3:0.######} k ", colorComponents[0], colorComponents[1], colorComponents[2], colorComponents[3]);
						break;
				}
			}

			return da + c;
		}

		internal void fnCompleteDefaultAppearance(PDFFontBase font, PDFDeviceColor color)
		{
			string da = GetDefaultAppearanceString(font, color);
			
			RawAnnotation.SetValue("/DA", da);
			
			if (font != null)
			{
				PDFDictionary dr = RawAnnotation.GetValue("/DR", (PDFDictionary)null);
				if (dr == null)
				{
					dr = new PDFDictionary();
					RawAnnotation["/DR"] = dr;
				}

				// /DR /Font is replaced by a new dictionary that holds only this font, so any font
				// entries it had before are dropped.
				PDFDictionary fonts = new PDFDictionary();
				fonts[font.FontName] = font.FontDictionaryObject;

				dr["/Font"] = fonts;
			}
		}
		
		internal virtual void DrawBackground(PDFAnnotationAppearance appearance)
		{
			PDFDeviceColor backColor = BackColor;
			
			if (backColor != null)
			{
				PDFBrush brush = new PDFBrush(backColor);
				// The fill covers the whole appearance box, so the border drawn after it sits on
				// top.
				appearance.Canvas.DrawRectangle(brush, 0, 0, appearance.Width, appearance.Height);
			}
		}

		internal virtual PDFRectangle DrawBorder(PDFAnnotationAppearance appearance, bool raised)
		{
			PDFDeviceColor borderColor = BorderColor;
			double borderWidth = BorderWidth;
			PDFBorderStyle borderStyle = BorderStyle;

			// With no stored width (-1) but a border color, the border is drawn 1 unit wide; with
			// no color, nothing is stroked at all.
			if (borderWidth == -1 && borderColor != null)
			{
				borderWidth	= 1.0;
			}

			if (borderWidth < 0)
			{
				borderWidth = 0;
			}

			double x = 0;
			double y = 0;
			double right = 0;
			double bottom = 0;

			if (borderColor != null && borderWidth > 0)
			{
				PDFPen borderPen = new PDFPen(borderColor, borderWidth);

				if (borderStyle == PDFBorderStyle.Underline)
				{
					// Underline draws only a bottom line centred in a band the width of the
					// border, so only the lower edge is inset.
					appearance.Canvas.DrawLine(borderPen, 0, borderWidth / 2, appearance.Width, borderWidth / 2);
					y = borderWidth;
				}
				else
				{
					if (borderStyle == PDFBorderStyle.Dashed)
					{
						borderPen.DashStyle = DashStyle.Custom;
						borderPen.DashPattern = new double[] { 3 * borderWidth };
					}

					// The stroke is centred on a path inset by half the width, so it stays inside
					// the box. With width 2 on a 100 by 20 box, the path runs from (1, 1) at size
					// 98 by 18 and the content inset becomes 2 on every side.
					appearance.Canvas.DrawRectangle(borderPen, borderWidth / 2, borderWidth / 2, appearance.Width - borderWidth, appearance.Height - borderWidth);

					x = borderWidth;
					y = borderWidth;
					right = borderWidth;
					bottom = borderWidth;
				}
			}

			// Beveled and Inset add a second band, one border width wide, inside the stroked
			// frame, even when no color or width was set. raised swaps the two gray shades between
			// the top-left and bottom-right halves, so each style is the mirror image of the
			// other.
			if (borderStyle == PDFBorderStyle.Beveled || borderStyle == PDFBorderStyle.Inset)
			{
				PDFBrush topLeftBrush = null;
				PDFBrush bottomRightBrush = null;

				switch (borderStyle)
				{
					case PDFBorderStyle.Beveled:
						if (!raised)
						{
							topLeftBrush = new PDFBrush(new PDFGrayColor(0.752930));
							bottomRightBrush = new PDFBrush(new PDFGrayColor(0.501953));
						}
						else
						{
							topLeftBrush = new PDFBrush(new PDFGrayColor(0.501953));
							bottomRightBrush = new PDFBrush(new PDFGrayColor(0.752930));
						}
						break;

					case PDFBorderStyle.Inset:
						if (!raised)
						{
							topLeftBrush = new PDFBrush(new PDFGrayColor(0.501953));
							bottomRightBrush = new PDFBrush(new PDFGrayColor(0.752930));
						}
						else
						{
							topLeftBrush = new PDFBrush(new PDFGrayColor(0.752930));
							bottomRightBrush = new PDFBrush(new PDFGrayColor(0.501953));
						}
						break;
				}

				PDFPoint[] topLeftPoints = new PDFPoint[] {
					new PDFPoint(x, y),
					new PDFPoint(x, appearance.Height - bottom),
					new PDFPoint(appearance.Width - right, appearance.Height - bottom),
					new PDFPoint(appearance.Width - right - borderWidth, appearance.Height - bottom - borderWidth),
					new PDFPoint(x + borderWidth, appearance.Height - bottom - borderWidth),
					new PDFPoint(x + borderWidth, y + borderWidth)
				};

				appearance.Canvas.DrawPolygon(topLeftBrush, topLeftPoints);

				PDFPoint[] bottomRightPoints = new PDFPoint[] {
					new PDFPoint(x, y),
					new PDFPoint(appearance.Width - right, y),
					new PDFPoint(appearance.Width - right, appearance.Height - bottom),
					new PDFPoint(appearance.Width - right - borderWidth, appearance.Height - bottom - borderWidth),
					new PDFPoint(appearance.Width - right - borderWidth, y + borderWidth),
					new PDFPoint(x + borderWidth, y + borderWidth)
				};

				appearance.Canvas.DrawPolygon(bottomRightBrush, bottomRightPoints);

				// After a bevel band the inset doubles; for width 2 the content area begins 4
				// units in from each edge.
				x += borderWidth;
				y += borderWidth;
				right += borderWidth;
				bottom += borderWidth;
			}

			// The returned rectangle is the area left for content after the border insets.
			return new PDFRectangle(x, y, appearance.Width - right, appearance.Height - bottom);
		}

		/// <summary>
		/// Draws the normal appearance of the widget into a content stream of its page (flattening):
		/// the appearance is listed in the page /XObject resources and painted with its bounding box,
		/// turned by its /Matrix, fitted to the widget rectangle.
		/// </summary>
		internal void Flat(System.IO.Stream contents)
		{
			PDFAnnotationAppearance ap = Appearance;
			if (ap == null || Page == null)
			{
				return;
			}

			PDFDictionary resources = Page.Dictionary.GetDictionary("/Resources", null);
			if (resources == null)
			{
				resources = new PDFDictionary();
				Page.Dictionary.SetValue("/Resources", resources);
			}
			PDFDictionary xobjects = resources.GetDictionary("/XObject", null);
			if (xobjects == null)
			{
				xobjects = new PDFDictionary();
				resources.SetValue("/XObject", xobjects);
			}
			// The search starts at count + 1 and steps forward until it finds a /FlatFieldN name
			// that is not yet taken, so earlier flattened widgets keep their entries.
			int index = xobjects.Count + 1;
			while (xobjects["/FlatField" + index] != null)
			{
				index++;
			}
			string name = "/FlatField" + index;
			xobjects.SetCosObject(name, ap.GraphicsContainerObject);

			PDFDictionary form = ap.GraphicsContainerObject.Dictionary;
			PDFArray bboxArray = form.GetArray("/BBox", null);
			// A missing /BBox falls back to the appearance size, and a missing /Matrix to the
			// identity.
			double[] bbox = bboxArray != null ? bboxArray.ToDoubleArray() : new double[] { 0, 0, ap.Width, ap.Height };
			PDFArray matrixArray = form.GetArray("/Matrix", null);
			double[] m = matrixArray != null ? matrixArray.ToDoubleArray() : new double[] { 1, 0, 0, 1, 0, 0 };

			// The bounding box corners as the matrix places them, and the box around them.
			double x0 = double.MaxValue, y0 = double.MaxValue, x1 = double.MinValue, y1 = double.MinValue;
			double[] xs = { bbox[0], bbox[2] };
			double[] ys = { bbox[1], bbox[3] };
			foreach (double x in xs)
			{
				foreach (double y in ys)
				{
					// All four corners are transformed, so rotated matrices are handled. For bbox
					// 0 0 100 20 with matrix [0 1 -1 0 0 0], the corners span x from -20 to 0 and
					// y from 0 to 100.
					double tx = m[0] * x + m[2] * y + m[4];
					double ty = m[1] * x + m[3] * y + m[5];
					x0 = Math.Min(x0, tx); y0 = Math.Min(y0, ty);
					x1 = Math.Max(x1, tx); y1 = Math.Max(y1, ty);
				}
			}
			PDFRectangle rect = PDFRectangle;
			// The scale fits the transformed box to the widget rectangle, and a zero extent keeps
			// a scale of 1. With the example above and a 20 by 100 rectangle, sx and sy are both
			// 1.
			double sx = (x1 - x0) != 0 ? rect.Width / (x1 - x0) : 1;
			double sy = (y1 - y0) != 0 ? rect.Height / (y1 - y0) : 1;
			// The translation moves the transformed lower-left corner (x0, y0) onto the
			// rectangle's lower-left corner, and q and Q keep the cm change local to this Do.
			string operators = string.Format(CultureInfo.InvariantCulture, "q {0:0.######} 0 0 {1:0.######} {2:0.######} {3:0.######} cm {4} Do Q\n",
				sx, sy, rect.LLX - x0 * sx, rect.LLY - y0 * sy, name);
			GARSALIX.Components.PDF4NET.PDFIO.WriteText(contents, operators);
		}

		/// <summary>
		/// Draws the text area of the widget appearance; widgets with a text area of their own
		/// override it.
		/// </summary>
		internal virtual void DrawTextArea(double width, double height)
		{
		}

		internal override void RectangleModified(double previousWidth, double previousHeight)
		{
			// The appearance is resized to the logical rectangle before the redraw, and only for
			// dimensions above zero.
			if (appearance != null)
			{
				PDFRectangle lr = LogicalRectangle;

				if (lr.Width > 0)
				{
					Appearance.Width = lr.Width;
				}

				if (lr.Height > 0)
				{
					Appearance.Height = lr.Height;
				}
			}
			
			UpdateAppearance();
		}
	}
}
