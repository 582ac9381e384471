/*
 * Models a free-text annotation whose properties read and write entries of the underlying
 * annotation dictionary (/T, /Subj, /Contents, /BS, /MK, /DA, /DR, /Rect). After most changes the
 * properties call UpdateAppearance, which rebuilds the appearance stream. That stream holds the
 * fill and border, then Contents laid out line by line as text operators and compressed. When an
 * annotation is loaded from an existing dictionary, fnUpdateFromRaw recovers the font name and
 * size from the default appearance string and rebuilds the font object from the resources. The
 * font object is the one value this class keeps outside the dictionary.
 */
namespace GARSALIX.Components.PDF4NET.Annotations {
    using PDFRectangle = GARSALIX.Components.PDF4NET.PDFRectangle;

    using GARSALIX.Components.PDF4NET;
    using GARSALIX.Components.PDF4NET.Cos;
    using GARSALIX.Components.PDF4NET.Graphics;
    using GARSALIX.Components.PDF4NET.Graphics.Fonts;
    using GARSALIX.Components.PDF4NET.Graphics.Shapes;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Globalization;
    using System.IO;

    [Serializable]
    public class PDFFreeTextAnnotation : PDFAnnotation {
        /// <summary>
        /// Font used for layout and encoding, since /DA holds only its resource name and size. It
        /// is set by the Font property or recovered by fnUpdateFromRaw, and stays null when a
        /// loaded /DA names no font or its resource cannot be resolved.
        /// </summary>
        private PDFFontBase textFont;

        /// <summary>
        /// Builds a new annotation with a black 1-point border and 12-point Courier text. Each
        /// setter below calls UpdateAppearance, which draws nothing while the rectangle is empty.
        /// </summary>
        public PDFFreeTextAnnotation() {
            base.RawAnnotation.SetName("/Subtype", "/FreeText");
            // Preset default appearance; the Font assignment below rewrites it through
            // SetDefaultAppearance.
            base.RawAnnotation.SetString("/DA", "/Courier 12 Tf 0 0 0 rg");
            this.BorderColor = new PDFRgbColor(0, 0, 0);
            this.BorderWidth = 1.0;
            this.Font = new PDFFont(FontFace.Courier, 12.0);
            base.annotationType = PDFAnnotationType.FreeText;
            // The author defaults to the current operating system user name.
            this.Author = Environment.UserName;
        }

        /// <summary>
        /// Wraps an existing annotation dictionary; no appearance is regenerated here, and only the
        /// font is recovered from /DA.
        /// </summary>
        internal PDFFreeTextAnnotation(PDFCosObject rawAnnotation) : base(rawAnnotation) {
            base.annotationType = PDFAnnotationType.FreeText;
            this.fnUpdateFromRaw();
        }

        public string Author {
            get {
                return base.RawAnnotation.GetValue("/T", "");
            }
            set {
                if (value != this.Author) {
                    base.RawAnnotation.SetString("/T", value);
                }
            }
        }

        public string Subject {
            get {
                return base.RawAnnotation.GetValue("/Subj", "");
            }
            set {
                if (value != this.Subject) {
                    base.RawAnnotation.SetString("/Subj", value);
                }
            }
        }

        public override string Contents {
            get {
                return base.Contents;
            }
            set {
                // Only a real change rewrites /Contents and lays the text out again, since
                // UpdateAppearance rebuilds the whole stream.
                if (value != this.Contents) {
                    base.RawAnnotation.SetString("/Contents", value);
                    this.UpdateAppearance();
                }
            }
        }

        public double BorderWidth {
            get {
                double width = 0.0;
                // The width lives in the border style dictionary /BS; with no /BS it reads as 0,
                // which UpdateAppearance treats as no border.
                PDFDictionary borderStyle = base.RawAnnotation.GetValue("/BS", (PDFDictionary)null);
                if (borderStyle != null) {
                    width = borderStyle.GetValue("/W", 0.0);
                }
                return width;
            }
            set {
                // Negative widths are clamped to 0, and /BS is created on demand so the width has
                // somewhere to be stored.
                if (value < 0.0) {
                    value = 0.0;
                }
                PDFDictionary dictionary = base.RawAnnotation.GetValue("/BS", (PDFDictionary)null);
                if (dictionary == null) {
                    dictionary = new PDFDictionary();
                    base.RawAnnotation.SetDictionary("/BS", dictionary);
                }
                dictionary.SetDouble("/W", value);
                this.UpdateAppearance();
            }
        }

        public PDFBorderStyle BorderStyle {
            get {
                PDFBorderStyle solid = PDFBorderStyle.Solid;
                PDFDictionary borderStyle = base.RawAnnotation.GetValue("/BS", (PDFDictionary)null);
                if (borderStyle != null) {
                    // A /BS without /S reads as solid, and any name other than /S, /D, /U, /B or
                    // /I also falls back to solid.
                    string str = borderStyle.GetValue("/S", "/S");
                    if (str != null) {
                        if (!(str == "/S")) {
                            if (str == "/D") {
                                return PDFBorderStyle.Dashed;
                            }
                            if (str == "/U") {
                                return PDFBorderStyle.Underline;
                            }
                            if (str == "/B") {
                                return PDFBorderStyle.Beveled;
                            }
                            if (str != "/I") {
                                return solid;
                            }
                            return PDFBorderStyle.Inset;
                        }
                        return PDFBorderStyle.Solid;
                    }
                }
                return solid;
            }
            set {
                PDFDictionary dictionary = base.RawAnnotation.GetValue("/BS", (PDFDictionary)null);
                if (dictionary == null) {
                    dictionary = new PDFDictionary();
                    base.RawAnnotation.SetDictionary("/BS", dictionary);
                }
                // The style name is the first letter of the enum name, e.g. Dashed becomes /D and
                // Beveled becomes /B, matching the names the getter recognises.
                dictionary.SetName("/S", "/" + value.ToString().Substring(0, 1));
                // Dashed borders get the dash array [3], that is 3-unit dashes separated by 3-unit
                // gaps.
                if (value == PDFBorderStyle.Dashed) {
                    PDFArray array = new PDFArray(new double[] { 3.0 });
                    dictionary.SetArray("/D", array);
                }
                this.UpdateAppearance();
            }
        }

        public PDFDeviceColor BorderColor {
            get {
                PDFDeviceColor color = null;
                // The border color is the /BC array inside the appearance characteristics
                // dictionary /MK; without /MK the property is null and UpdateAppearance draws no
                // border.
                PDFDictionary appearanceCharacteristics = base.RawAnnotation.GetValue("/MK", (PDFDictionary)null);
                if (appearanceCharacteristics != null) {
                    PDFArray borderColor = appearanceCharacteristics.GetValue("/BC", (PDFArray)null);
                    color = PDFDeviceColor.Create(borderColor);
                }
                return color;
            }
            set {
                // A color is stored as its component values in /BC, creating /MK if needed; null
                // removes /BC and also drops /MK once it is empty.
                if (value != null) {
                    PDFDictionary dictionary = base.RawAnnotation.GetValue("/MK", (PDFDictionary)null);
                    if (dictionary == null) {
                        dictionary = new PDFDictionary();
                        base.RawAnnotation.SetDictionary("/MK", dictionary);
                    }
                    double[] numArray = value.GetColorValues();
                    PDFArray array = new PDFArray(numArray);
                    dictionary.SetArray("/BC", array);
                } else {
                    PDFDictionary appearanceCharacteristics = base.RawAnnotation.GetValue("/MK", (PDFDictionary)null);
                    if (appearanceCharacteristics != null) {
                        appearanceCharacteristics.RemoveObject("/BC");
                        if (appearanceCharacteristics.Count == 0) {
                            base.RawAnnotation.RemoveObject("/MK");
                        }
                    }
                }
                this.UpdateAppearance();
            }
        }

        public PDFFontBase Font {
            get {
                return this.textFont;
            }
            set {
                // SetDefaultAppearance writes /DA and /DR right away, so they match the font even
                // before a rectangle exists; UpdateAppearance writes them again once the rectangle
                // is non-empty.
                this.textFont = value;
                this.SetDefaultAppearance(this.textFont, this.TextColor);
                this.UpdateAppearance();
            }
        }

        public PDFRgbColor TextColor {
            get {
                PDFRgbColor color = new PDFRgbColor(0, 0, 0);
                // The text color is parsed back from /DA rather than stored: tokens are scanned
                // from the end for a color operator, and its operands are the numeric tokens just
                // before it.
                string str = base.RawAnnotation.GetValue("/DA", "");
                if (str.Length > 0) {
                    string[] tokens = str.Split(new char[] { ' ', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    // The loop stops at the first token from the end that is not rg, k, g or sc,
                    // so a color operator followed by any other operator is not found and the
                    // color stays black.
                    for (int i = tokens.Length - 1; i >= 0; i--) {
                        if ((tokens[i] != "rg") && (tokens[i] != "k") && (tokens[i] != "g") && (tokens[i] != "sc")) {
                            break;
                        }
                        List<float> list = new List<float>();
                        // Operands are collected walking backwards until a token starting with a
                        // letter, so the list holds them in reverse order; a token that fails to
                        // parse counts as 0.
                        for (int j = i - 1; (j >= 0) && !char.IsLetter(tokens[j][0]); j--) {
                            float component;
                            component = 0.0f;
                            float.TryParse(tokens[j], NumberStyles.Float, CultureInfo.InvariantCulture, out component);
                            list.Add(component);
                        }
                        // Only 1 operand (gray) or 3 operands (RGB) are converted, so four CMYK
                        // operands leave the default black. Components become bytes by rounding:
                        // for "1 0.5 0 rg" the list is [0, 0.5, 1], giving red 255, green 128,
                        // blue 0.
                        switch (list.Count) {
                            case 1: {
                                byte gray = (byte)((255f * list[0]) + 0.5f);
                                color = new PDFRgbColor(gray, gray, gray);
                                break;
                            }
                            case 3: {
                                byte red = (byte)((255f * list[2]) + 0.5f);
                                byte green = (byte)((255f * list[1]) + 0.5f);
                                byte blue = (byte)((255f * list[0]) + 0.5f);
                                color = new PDFRgbColor(red, green, blue);
                                break;
                            }
                        }
                        break;
                    }
                }
                return color;
            }
            set {
                // A non-null color is appended to /DA as an rg operator with components scaled
                // from 0–255 to 0–1, e.g. (255, 0, 0) adds " 1 0 0 rg ". Null removes /DA
                // entirely.
                if (!object.ReferenceEquals(this.Color, value)) {
                    if (value != null) {
                        string str = base.RawAnnotation.GetValue("/DA", "");
                        str = str + string.Format(CultureInfo.InvariantCulture, " {0} {1} {2} rg ", new object[] { 
                            ((float) value.R) / 255f, 
                            ((float) value.G) / 255f, 
                            ((float) value.B) / 255f
                         });
                        base.RawAnnotation.SetString("/DA", str);
                    } else {
                        base.RawAnnotation.RemoveObject("/DA");
                    }
                    this.UpdateAppearance();
                }
            }
        }

        public override PDFRectangle PDFRectangle {
            get {
                return base.PDFRectangle;
            }
            set {
                // The rectangle is normalised in place so LL is the lower-left corner; given LLX
                // 200 and URX 100 the two are swapped, which changes the caller's object as well.
                if (value == null) {
                    throw new ArgumentNullException("PDFRectangle", "The annotation rectangle cannot be null.");
                }
                if (value.LLX > value.URX) {
                    double lLX = value.LLX;
                    value.LLX = value.URX;
                    value.URX = lLX;
                }
                if (value.LLY > value.URY) {
                    double lLY = value.LLY;
                    value.LLY = value.URY;
                    value.URY = lLY;
                }
                // The rectangle is written straight to /Rect, then the appearance is rebuilt to
                // the new size.
                base.RawAnnotation["/Rect"] = value.RawRectangle;
                this.UpdateAppearance();
            }
        }

        /// <summary>
        /// Recovers the font after loading. Because the backward loop never breaks, the first Tf in
        /// the string is the one that sticks: "/Helv 10 Tf /F1 12 Tf" yields /Helv and size 10.
        /// </summary>
        internal override void fnUpdateFromRaw() {
            base.fnUpdateFromRaw();
            string font = "";
            double size = 0.0;
            string s = global::PdfForms.FieldHelper.GetDefaultAppearance(base.RawAnnotation);
            if (s != "") {
                string[] strArray = s.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = strArray.Length - 1; i >= 0; i--) {
                    if (strArray[i] == "Tf") {
                        if ((i - 2) >= 0) {
                            font = strArray[i - 2];
                        }
                        double.TryParse(strArray[i - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out size);
                    }
                }
            }
            // The name is looked up in the annotation's resources. If it can't be resolved,
            // textFont keeps its earlier value; otherwise the parsed size, which is 0 if
            // unparsable, is applied to the created font.
            if (font != "") {
                PDFCosObject fontObject = global::PdfForms.FieldHelper.ExtractFont(base.AnnotationObject, font);
                if (fontObject != null) {
                    this.textFont = PDFFontBase.Create(fontObject);
                    if (this.textFont != null) {
                        this.textFont.Size = size;
                    }
                }
            }
        }

        /// <summary>
        /// Writes /DA from the given font and color. With a font, it also replaces the /Font entry
        /// of /DR with a dictionary holding only this font under its resource name, so earlier font
        /// entries are dropped.
        /// </summary>
        private void SetDefaultAppearance(PDFFontBase font, PDFDeviceColor color) {
            string str = this.FormatDefaultAppearance(font, color);
            base.RawAnnotation.SetString("/DA", str);
            if (font != null) {
                PDFDictionary dictionary = base.RawAnnotation.GetValue("/DR", (PDFDictionary)null);
                if (dictionary == null) {
                    dictionary = new PDFDictionary();
                    base.RawAnnotation["/DR"] = dictionary;
                }
                PDFDictionary resourceFonts = new PDFDictionary();
                resourceFonts[font.FontName] = font.FontDictionaryObject;
                dictionary["/Font"] = resourceFonts;
            }
        }

        /// <summary>
        /// Builds the default appearance string, font part first and then color part, using
        /// invariant culture and up to six decimals. For example, /Helv at size 12 with RGB (1, 0,
        /// 0) gives "/Helv 12 Tf 1 0 0 rg ". Gray uses g and four components use k; any other
        /// count, or a null color, adds nothing.
        /// </summary>
        private string FormatDefaultAppearance(PDFFontBase font, PDFDeviceColor color) {
            string fontOperator = "";
            if (font != null) {
                fontOperator = string.Format(CultureInfo.InvariantCulture, "{0} {1:0.######} Tf ", new object[] { font.FontName, font.Size });
            }
            string colorOperator = "";
            if (color != null) {
                double[] numArray = color.GetColorValues();
                switch (numArray.Length) {
                    case 1:
                        colorOperator = string.Format(CultureInfo.InvariantCulture, "{0:0.######} g ", new object[] { numArray[0] });
                        break;

                    case 3:
                        colorOperator = string.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} rg ", new object[] { numArray[0], numArray[1], numArray[2] });
                        break;

                    case 4:
                        colorOperator = string.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} {3:0.######} k ", new object[] { numArray[0], numArray[1], numArray[2], numArray[3] });
                        break;
                }
            }
            return (fontOperator + colorOperator);
        }

        /// <summary>
        /// Rebuilds the appearance stream from scratch; with an empty rectangle nothing is drawn
        /// and the previous appearance stays. Background and border are painted before the clip
        /// path is set, so only the text is clipped.
        /// </summary>
        internal override void UpdateAppearance() {
            if (!base.PDFRectangle.IsEmpty) {
                this.Appearance = new PDFAnnotationAppearance();
                PDFRectangle rectangle = base.LogicalRectangle;
                if (rectangle.Width > 0.0) {
                    base.Appearance.Width = rectangle.Width;
                }
                if (rectangle.Height > 0.0) {
                    base.Appearance.Height = rectangle.Height;
                }
                base.appearance.Canvas.Clear();
                PDFArray array = this.GetMatrixArray();
                base.appearance.GraphicsContainerObject.Dictionary.SetArray("/Matrix", array);
                PDFBrush brush;
                // The annotation color, when set, fills the whole box as the background.
                if (this.Color != null) {
                    brush = new PDFBrush(this.Color);
                    base.appearance.Canvas.DrawRectangle(brush, 0.0, 0.0, base.appearance.Width, base.appearance.Height);
                }
                double borderWidth = 0.0;
                // The stroke is inset by half its width so it falls entirely inside the box: a
                // 2-point border is drawn from (1, 1) at a size of width − 2 by height − 2.
                if ((this.BorderColor != null) && (this.BorderWidth > 0.0)) {
                    borderWidth = this.BorderWidth;
                    PDFPen pen = new PDFPen(this.BorderColor, borderWidth);
                    base.appearance.Canvas.DrawRectangle(pen, borderWidth / 2.0, borderWidth / 2.0, base.appearance.Width - borderWidth, base.appearance.Height - borderWidth);
                }
                // Clipping to the full box keeps lines that are too long or too low from painting
                // outside the rectangle.
                PdfContent.ContentOperatorWriter.AppendRectangle(base.appearance.Canvas.RawStream.InternalStream, 0.0, 0.0, base.appearance.Width, base.appearance.Height, 0.0);
                PdfContent.ContentOperatorWriter.ClipPath(base.appearance.Canvas.RawStream.InternalStream);
                // All text output needs a font; without one, only background and border are drawn
                // and the stream is left uncompressed.
                if (this.Font != null) {
                    PDFDictionary dictionary = base.RawAnnotation.GetValue("/DR", (PDFDictionary)null);
                    if (dictionary == null) {
                        dictionary = new PDFDictionary();
                        base.RawAnnotation.SetDictionary("/DR", dictionary);
                    }
                    PDFDictionary resourceFonts = new PDFDictionary();
                    dictionary.SetDictionary("/Font", resourceFonts);
                    resourceFonts.SetCosObject(this.Font.FontName, this.Font.FontDictionaryObject);
                    string str = this.FormatDefaultAppearance(this.Font, this.TextColor);
                    base.RawAnnotation.SetString("/DA", str);
                    // GetPreferredFontForString may pick another font for Contents. In that case
                    // ParseText is run on it, and that font is registered in the form resources
                    // and used for encoding. /DA and /DR keep naming Font.
                    PDFFontBase fontToUse = Forms.PDFHelper.GetPreferredFontForString(this.Font, this.Contents, new Dictionary<string, object>());
                    if (!object.ReferenceEquals(fontToUse, this.Font)) {
                        fontToUse.ParseText(this.Contents);
                    }
                    PDFDictionary resources = base.appearance.GraphicsContainerObject.Dictionary.GetValue("/Resources", (PDFDictionary)null);
                    if (resources == null) {
                        resources = new PDFDictionary();
                        base.appearance.GraphicsContainerObject.Dictionary.SetDictionary("/Resources", resources);
                    }
                    PDFDictionary appearanceFonts = new PDFDictionary();
                    resources.SetDictionary("/Font", appearanceFonts);
                    appearanceFonts.SetCosObject(fontToUse.FontName, fontToUse.FontDictionaryObject);
                    PDFArray procSet = new PDFArray();
                    procSet.Add(new PDFName("/PDF"));
                    procSet.Add(new PDFName("/Text"));
                    procSet.Add(new PDFName("/ImageC"));
                    procSet.Add(new PDFName("/ImageB"));
                    procSet.Add(new PDFName("/ImageI"));
                    resources.SetArray("/ProcSet", procSet);
                    // The text is wrapped in a /Tx marked-content section and a BT/ET text object,
                    // both closed after the last line.
                    GARSALIX.Components.PDF4NET.PDFIO.WriteText(base.appearance.Canvas.RawStream.InternalStream, "/Tx BMC\nBT\n");
                    str = this.FormatDefaultAppearance(fontToUse, this.TextColor);
                    // A size of 0 is replaced by 10 points on the font object itself, and the
                    // appearance string for the stream is rebuilt with it.
                    if (fontToUse.Size == 0.0) {
                        fontToUse.Size = 10.0;
                        str = this.FormatDefaultAppearance(fontToUse, this.TextColor);
                    }
                    GARSALIX.Components.PDF4NET.PDFIO.WriteText(base.appearance.Canvas.RawStream.InternalStream, str);
                    GARSALIX.Components.PDF4NET.PDFIO.WriteText(base.appearance.Canvas.RawStream.InternalStream, "\n");
                    List<string> lines = null;
                    double startY = 0.0;
                    double lineSpacing = 1.2000000476837158;
                    // Lines are wrapped to the rectangle width. The first baseline sits 2 points
                    // plus one line height below the top: height 50 with size 12 gives 50 − 2 −
                    // 14.4 = 33.6. If the box is too short, the baseline falls back to 1.
                    lines = Forms.TextHelper.SplitText(this.Contents, fontToUse, rectangle.Width, new PDFTextFormatOptions());
                    startY = (rectangle.Height - 2.0) - (fontToUse.Size * lineSpacing);
                    if (startY < 0.0) {
                        startY = 1.0;
                    }
                    double offsetY = startY;
                    double offsetX = borderWidth * 2.0;
                    double previousOffsetX = 0.0;
                    // Td moves are relative. The first line moves to (x, startY); later lines move
                    // 0 horizontally, since x is the same for each line, and down by size × 1.2. x
                    // is twice the border width but at least 2, e.g. 6 for a 3-point border.
                    for (int i = 0; i < lines.Count; i++) {
                        offsetX = Math.Max(((double) (borderWidth * 2.0)), 2.0);
                        string moveCommand = string.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} Td\n", new object[] { offsetX - previousOffsetX, offsetY });
                        GARSALIX.Components.PDF4NET.PDFIO.WriteText(base.appearance.Canvas.RawStream.InternalStream, moveCommand);
                        // Trailing CR and LF are trimmed, and the line is encoded by the chosen
                        // font; its bytes are written directly, followed by Tj.
                        byte[] buffer = fontToUse.EncodeText(lines[i].TrimEnd(new char[] { '\r', '\n' }));
                        base.appearance.Canvas.RawStream.InternalStream.Write(buffer, 0, buffer.Length);
                        GARSALIX.Components.PDF4NET.PDFIO.WriteText(base.appearance.Canvas.RawStream.InternalStream, " Tj\n");
                        previousOffsetX = offsetX;
                        offsetY = -fontToUse.Size * lineSpacing;
                    }
                    GARSALIX.Components.PDF4NET.PDFIO.WriteText(base.appearance.Canvas.RawStream.InternalStream, "ET\nEMC\n");
                    // The finished stream is Flate-compressed and /Filter is set to match, so
                    // readers decompress it.
                    base.appearance.Canvas.RawStream.Stream = GARSALIX.Components.PDF4NET.PDFIO.FlateEncode(base.appearance.Canvas.RawStream.Stream);
                    base.appearance.Canvas.RawStream.Dictionary.SetName("/Filter", "/FlateDecode");
                }
            }
        }
    }
}
