using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;

namespace GARSALIX.Components.PDF4NET {
    /// <summary>
    /// The drawing surface of a page, form XObject or pattern (the graphics container): every
    /// Draw call writes its operators at once into RawStream, a content stream of the container,
    /// and puts the fonts, images and graphic states it uses into the container's /Resources.
    /// Coordinates are given as the page is displayed: origin at the top left corner, Y down, in
    /// the current logical unit (points unless SetLogicalUnit chose another); the container turns
    /// them into PDF space (TransformCoordinates).
    /// </summary>
    public partial class PDFBasicCanvas {
        protected PDFGraphicsContainer graphicsContainer;
        protected double[] boundingRectangle;
        /// <summary>
        /// Position in RawStream where the drawing starts, after the coordinate system set up by
        /// BoundingRectangle; 0 while none has been written.
        /// </summary>
        protected long coordinateSystemAdjustMarker;
        private PDFCosObject rawStream;
        private Graphics.PDFLogicalUnitBase unitConverter = new Graphics.PDFPointLogicalUnit();

        internal PDFBasicCanvas(PDFGraphicsContainer graphicsContainer) {
            this.graphicsContainer = graphicsContainer;
            this.rawStream = new PDFCosObject();
            this.rawStream.InternalStream = new MemoryStream();
        }

        #region Properties
        /// <summary>
        /// Content stream the canvas writes into.
        /// </summary>
        internal PDFCosObject RawStream {
            get {
                return this.rawStream;
            }
            set {
                this.rawStream = value;
            }
        }

        /// <summary>
        /// Box of the container in PDF space: llx, lly, urx, ury.
        /// </summary>
        internal virtual double[] BoundingRectangle {
            get {
                return this.boundingRectangle;
            }
            set {
                this.boundingRectangle = value;
            }
        }
        #endregion

        #region Graphic state
        /// <summary>
        /// Sets the unit of all coordinates and sizes given to the following Draw calls.
        /// </summary>
        public void SetLogicalUnit(Graphics.PDFLogicalUnitBase logicalUnit) {
            this.unitConverter = logicalUnit;
        }

        /// <summary>
        /// Saves the graphic state (q); RestoreGraphicState brings it back, with the origin and
        /// rotation that were in force.
        /// </summary>
        public void SaveGraphicState() {
            WriteContent("q\n");
        }

        public void RestoreGraphicState() {
            WriteContent("Q\n");
        }

        /// <summary>
        /// Moves the origin of the following drawing to x, y (in the current coordinates).
        /// </summary>
        public void SetOrigin(double x, double y) {
            double dx = unitConverter.ToPDFUnitX(x);
            double dy = unitConverter.ToPDFUnitY(y);
            // Y grows downwards on the canvas and upwards in PDF space.
            WriteContent(string.Format(CultureInfo.InvariantCulture, "1 0 0 1 {0:0.####} {1:0.####} cm\n", dx, -dy));
        }

        /// <summary>
        /// Turns the following drawing by angle degrees, counterclockwise, around the current
        /// origin (the top left corner, or the point given to SetOrigin).
        /// </summary>
        public void RotateTransform(double angle) {
            double rad = angle * Math.PI / 180.0;
            double cos = Math.Cos(rad);
            double sin = Math.Sin(rad);
            // The canvas origin sits at 0, h in PDF space, so the rotation is made around it.
            double h = CanvasHeight;
            WriteContent(string.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} {3:0.######} {4:0.####} {5:0.####} cm\n",
                cos, sin, -sin, cos, h * sin, h - h * cos));
        }

        /// <summary>
        /// Transparency in percent (0 opaque, 100 fully transparent) for stroking and filling of
        /// the following drawing.
        /// </summary>
        public void SetTransparency(double transparency) {
            if (transparency > 100) {
                transparency = 100;
            }
            if (transparency < 0) {
                transparency = 0;
            }
            PDFExtendedGraphicState state = new PDFExtendedGraphicState();
            state.StrokeAlpha = 100 - transparency;
            state.FillAlpha = 100 - transparency;
            PDFCosObject stateObject = this.graphicsContainer.RetrieveCachedExtState(GetResources(), state.ExtendedGraphicStateObject);
            string name = stateObject.Dictionary.GetString("/Name", "");
            AddResource("/ExtGState", name, stateObject);
            WriteContent(name + " gs\n");
        }
        #endregion

        #region Images
        public void DrawImage(string fileName, double left, double top, double width, double height) {
            DrawImage(new PDFImage(fileName), left, top, width, height, 0);
        }

        public void DrawImage(string fileName, double left, double top, double width, double height, double orientation) {
            DrawImage(new PDFImage(fileName), left, top, width, height, orientation);
        }

        public void DrawImage(Stream imageStream, double left, double top, double width, double height) {
            DrawImage(new PDFImage(imageStream), left, top, width, height, 0);
        }

        public void DrawImage(Stream imageStream, double left, double top, double width, double height, double orientation) {
            DrawImage(new PDFImage(imageStream), left, top, width, height, orientation);
        }

        public void DrawImage(Bitmap image, double left, double top, double width, double height) {
            DrawImage(new PDFImage(image), left, top, width, height, 0);
        }

        public void DrawImage(Bitmap image, double left, double top, double width, double height, double orientation) {
            DrawImage(new PDFImage(image), left, top, width, height, orientation);
        }

        public void DrawImage(PDFImage image, double left, double top, double width, double height) {
            DrawImage(image, left, top, width, height, 0);
        }

        /// <summary>
        /// Draws the image into the rectangle left, top, width, height, turned counterclockwise
        /// by orientation degrees around its top left corner. The same image drawn again (same
        /// source or name) is stored once.
        /// </summary>
        public void DrawImage(PDFImage image, double left, double top, double width, double height, double orientation) {
            PDFCosObject imageObject = this.graphicsContainer.RetrieveCachedXObject(GetResources(), image.ImageObject);
            string name = imageObject.Dictionary.GetString("/Name", "");
            AddResource("/XObject", name, imageObject);

            double[] box = ToPDFBox(left, top, width, height);
            double w = box[2] - box[0];
            double h = box[3] - box[1];
            StringBuilder sb = new StringBuilder(128);
            sb.Append("q\n");
            AppendPlacement(sb, box[0], box[3], orientation);
            // The image space is the unit square; it is stretched over the rectangle whose top
            // left corner is the placement point.
            sb.AppendFormat(CultureInfo.InvariantCulture, "{0:0.####} 0 0 {1:0.####} 0 {2:0.####} cm\n", w, h, -h);
            sb.AppendFormat("{0} Do\nQ\n", name);
            WriteContent(sb.ToString());
        }
        #endregion

        #region Text
        /// <summary>
        /// Writes a line of text. x, y is the anchor point; align tells which point of the text
        /// box lies on it (TopLeft: the top left corner of the text). A null pen and brush write
        /// invisible text (render mode 3), which still can be searched and copied.
        /// </summary>
        public void DrawText(string text, PDFFontBase font, PDFPen pen, PDFBrush brush, double x, double y, double orientation, TextAlign align) {
            if (font == null || string.IsNullOrEmpty(text)) {
                return;
            }
            double ax = unitConverter.ToPDFUnitX(x);
            double ay = CanvasHeight - unitConverter.ToPDFUnitY(y);
            double width = font.MeasureString(text);
            double dx = 0;
            if ((align & TextAlign.Center) == TextAlign.Center) {
                dx = -width / 2;
            }
            if ((align & TextAlign.Right) == TextAlign.Right) {
                dx = -width;
            }
            double dy = BaselineOffset(font, align);
            StringBuilder sb = new StringBuilder(256);
            sb.Append("q\n");
            AppendTextState(sb, font, pen, brush);
            AppendTextLine(sb, font, text, ax, ay, dx, dy, orientation);
            sb.Append("ET\nQ\n");
            WriteContent(sb.ToString(), font, text);
        }

        public void DrawText(string text, PDFFontBase font, PDFPen pen, PDFBrush brush, double x, double y) {
            DrawText(text, font, pen, brush, x, y, 0, TextAlign.TopLeft);
        }

        public void DrawText(string text, PDFFontBase font, PDFPen pen, PDFBrush brush, double x, double y, double orientation) {
            DrawText(text, font, pen, brush, x, y, orientation, TextAlign.TopLeft);
        }

        public void DrawTextBox(string text, PDFFontBase font, PDFPen pen, PDFBrush brush, double left, double top, double width, double height) {
            DrawTextBox(text, font, pen, brush, left, top, width, height, 0, TextAlign.TopLeft);
        }

        public void DrawTextBox(string text, PDFFontBase font, PDFPen pen, PDFBrush brush, double left, double top, double width, double height, double orientation) {
            DrawTextBox(text, font, pen, brush, left, top, width, height, orientation, TextAlign.TopLeft);
        }

        /// <summary>
        /// Writes the text inside the rectangle, broken into lines at spaces so that each line
        /// fits the width, aligned in the box by align, the box turned counterclockwise by
        /// orientation degrees around its top left corner. Lines below the box are not written.
        /// </summary>
        public void DrawTextBox(string text, PDFFontBase font, PDFPen pen, PDFBrush brush, double left, double top, double width, double height, double orientation, TextAlign align) {
            if (font == null || string.IsNullOrEmpty(text)) {
                return;
            }
            double boxWidth = unitConverter.ToPDFUnitX(width);
            double boxHeight = unitConverter.ToPDFUnitY(height);
            double ax = unitConverter.ToPDFUnitX(left);
            double ay = CanvasHeight - unitConverter.ToPDFUnitY(top);
            List<string> lines = BreakLines(text, font, boxWidth);
            double lineHeight = font.Height;
            int count = Math.Max(1, Math.Min(lines.Count, (int)Math.Floor(boxHeight / lineHeight)));
            double textHeight = count * lineHeight;
            // Top of the first line, measured down from the top of the box.
            double firstTop = 0;
            if ((align & TextAlign.Middle) == TextAlign.Middle) {
                firstTop = (boxHeight - textHeight) / 2;
            }
            if ((align & TextAlign.Bottom) == TextAlign.Bottom) {
                firstTop = boxHeight - textHeight;
            }
            StringBuilder sb = new StringBuilder(512);
            StringBuilder written = new StringBuilder();
            sb.Append("q\n");
            AppendTextState(sb, font, pen, brush);
            for (int i = 0; i < count; i++) {
                string line = lines[i];
                double lineWidth = font.MeasureString(line);
                double dx = 0;
                if ((align & TextAlign.Center) == TextAlign.Center) {
                    dx = (boxWidth - lineWidth) / 2;
                }
                if ((align & TextAlign.Right) == TextAlign.Right) {
                    dx = boxWidth - lineWidth;
                }
                double dy = -(firstTop + i * lineHeight + font.AbsoluteHeight);
                AppendTextLine(sb, font, line, ax, ay, dx, dy, orientation);
                sb.Append("ET\n");
                written.Append(line);
            }
            sb.Append("Q\n");
            WriteContent(sb.ToString(), font, written.ToString());
        }
        #endregion

        #region Lines and rectangles
        /// <summary>
        /// Removes everything drawn so far on this canvas (the content stream starts empty).
        /// </summary>
        public void Clear() {
            this.rawStream.InternalStream = new MemoryStream();
            this.coordinateSystemAdjustMarker = 0;
        }

        public void DrawLine(PDFPen pen, double x1, double y1, double x2, double y2) {
            if (pen == null) {
                return;
            }
            double[] p1 = ToPDFBox(x1, y1, 0, 0);
            double[] p2 = ToPDFBox(x2, y2, 0, 0);
            StringBuilder sb = new StringBuilder(128);
            sb.Append("q\n");
            AppendPen(sb, pen);
            sb.AppendFormat(CultureInfo.InvariantCulture, "{0:0.####} {1:0.####} m\n{2:0.####} {3:0.####} l\nS\nQ\n", p1[0], p1[3], p2[0], p2[3]);
            WriteContent(sb.ToString());
        }

        public void DrawRectangle(PDFPen pen, double left, double top, double width, double height) {
            DrawRectangle(pen, null, left, top, width, height, 0);
        }

        public void DrawRectangle(PDFBrush brush, double left, double top, double width, double height) {
            DrawRectangle(null, brush, left, top, width, height, 0);
        }

        public void DrawRectangle(PDFBrush brush, double left, double top, double width, double height, double orientation) {
            DrawRectangle(null, brush, left, top, width, height, orientation);
        }

        /// <summary>
        /// Draws the rectangle, filled with the brush and outlined with the pen (either may be
        /// null), turned counterclockwise by orientation degrees around its top left corner.
        /// </summary>
        public void DrawRectangle(PDFPen pen, PDFBrush brush, double left, double top, double width, double height, double orientation) {
            if (pen == null && brush == null) {
                return;
            }
            double[] box = ToPDFBox(left, top, width, height);
            StringBuilder sb = new StringBuilder(128);
            sb.Append("q\n");
            if (pen != null) {
                AppendPen(sb, pen);
            }
            if (brush != null && brush.Color != null) {
                sb.Append(brush.Color.GetColorOperator(false));
            }
            AppendPlacement(sb, box[0], box[3], orientation);
            sb.AppendFormat(CultureInfo.InvariantCulture, "0 {0:0.####} {1:0.####} {2:0.####} re\n{3}\nQ\n",
                -(box[3] - box[1]), box[2] - box[0], box[3] - box[1], pen == null ? "f" : (brush == null ? "S" : "B"));
            WriteContent(sb.ToString());
        }

        /// <summary>
        /// Stroke colour, width, line cap, line join and dash of the pen.
        /// </summary>
        private static void AppendPen(StringBuilder sb, PDFPen pen) {
            if (pen.Color != null) {
                sb.Append(pen.Color.GetColorOperator(true));
            }
            sb.AppendFormat(CultureInfo.InvariantCulture, "{0:0.####} w\n{1} J\n{2} j\n", pen.Width, (int)pen.LineCap, (int)pen.LineJoin);
            if (pen.DashStyle == DashStyle.Custom && pen.DashPattern != null) {
                sb.Append("[");
                for (int i = 0; i < pen.DashPattern.Length; i++) {
                    sb.AppendFormat(CultureInfo.InvariantCulture, i == 0 ? "{0:0.####}" : " {0:0.####}", pen.DashPattern[i]);
                }
                sb.AppendFormat(CultureInfo.InvariantCulture, "] {0:0.####} d\n", pen.DashOffset);
            } else if (pen.DashStyle != DashStyle.Solid) {
                // Dash and gap lengths are multiples of the pen width.
                double w = pen.Width > 0 ? pen.Width : 1;
                string pattern;
                switch (pen.DashStyle) {
                    case DashStyle.Dash:
                        pattern = string.Format(CultureInfo.InvariantCulture, "{0:0.####} {1:0.####}", 3 * w, w);
                        break;
                    case DashStyle.Dot:
                        pattern = string.Format(CultureInfo.InvariantCulture, "{0:0.####} {0:0.####}", w);
                        break;
                    case DashStyle.DashDot:
                        pattern = string.Format(CultureInfo.InvariantCulture, "{0:0.####} {1:0.####} {1:0.####} {1:0.####}", 3 * w, w);
                        break;
                    default:
                        pattern = string.Format(CultureInfo.InvariantCulture, "{0:0.####} {1:0.####} {1:0.####} {1:0.####} {1:0.####} {1:0.####}", 3 * w, w);
                        break;
                }
                sb.AppendFormat(CultureInfo.InvariantCulture, "[{0}] {1:0.####} d\n", pattern, pen.DashOffset);
            }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Height of the container as displayed, in points.
        /// </summary>
        private double CanvasHeight {
            get {
                double[] box = this.graphicsContainer.TransformCoordinates(0, 0, 0, 0);
                return box[3];
            }
        }

        /// <summary>
        /// Rectangle of the canvas (in the logical unit) in PDF space: llx, lly, urx, ury.
        /// </summary>
        private double[] ToPDFBox(double left, double top, double width, double height) {
            return this.graphicsContainer.TransformCoordinates(unitConverter.ToPDFUnitX(left), unitConverter.ToPDFUnitY(top),
                unitConverter.ToPDFUnitX(width), unitConverter.ToPDFUnitY(height));
        }

        /// <summary>
        /// cm that puts the origin on x, y (PDF space) turned counterclockwise by angle degrees.
        /// </summary>
        private static void AppendPlacement(StringBuilder sb, double x, double y, double angle) {
            double rad = angle * Math.PI / 180.0;
            double cos = Math.Cos(rad);
            double sin = Math.Sin(rad);
            sb.AppendFormat(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} {3:0.######} {4:0.####} {5:0.####} cm\n",
                cos, sin, -sin, cos, x, y);
        }

        /// <summary>
        /// Baseline of a text line relative to its anchor (PDF space, up is positive) for the
        /// vertical part of align: Top puts the ascent under the anchor, Middle centres the
        /// ascent on it, Bottom puts the baseline on it. The value 128 puts the descent line on
        /// the anchor and 256 centres ascent plus descent on it (the BottomDescent and
        /// MiddleDescent alignments of the callers).
        /// </summary>
        private static double BaselineOffset(PDFFontBase font, TextAlign align) {
            double ascent = font.AbsoluteHeight;
            double descent = font.Metrics != null ? Math.Abs(font.Metrics.Descent) * font.Size / 1000 : 0;
            if (((int)align & 128) == 128) {
                return descent;
            }
            if (((int)align & 256) == 256) {
                return -(ascent - descent) / 2;
            }
            if ((align & TextAlign.Bottom) == TextAlign.Bottom) {
                return 0;
            }
            if ((align & TextAlign.Middle) == TextAlign.Middle) {
                return -ascent / 2;
            }
            return -ascent;
        }

        /// <summary>
        /// Colours and text render mode: fill with the brush, stroke with the pen; with neither
        /// the text is invisible (mode 3).
        /// </summary>
        private static void AppendTextState(StringBuilder sb, PDFFontBase font, PDFPen pen, PDFBrush brush) {
            int renderMode = 3;
            if (brush != null && pen != null) {
                renderMode = 2;
            } else if (brush != null) {
                renderMode = 0;
            } else if (pen != null) {
                renderMode = 1;
            }
            if (brush != null && brush.Color != null) {
                sb.Append(brush.Color.GetColorOperator(false));
            }
            if (pen != null) {
                AppendPen(sb, pen);
            }
            sb.AppendFormat(CultureInfo.InvariantCulture, "{0} Tr\n", renderMode);
        }

        /// <summary>
        /// Opens a text object for one line (BT ... Tj, without the ET): the baseline starts at
        /// the anchor ax, ay moved by dx, dy in the turned text direction.
        /// </summary>
        private void AppendTextLine(StringBuilder sb, PDFFontBase font, string text, double ax, double ay, double dx, double dy, double angle) {
            double rad = angle * Math.PI / 180.0;
            double cos = Math.Cos(rad);
            double sin = Math.Sin(rad);
            double x = ax + dx * cos - dy * sin;
            double y = ay + dx * sin + dy * cos;
            string fontName = RegisterFont(font);
            sb.AppendFormat(CultureInfo.InvariantCulture, "BT\n{0} {1:0.####} Tf\n", fontName, font.Size);
            sb.AppendFormat(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} {3:0.######} {4:0.####} {5:0.####} Tm\n",
                cos, sin, -sin, cos, x, y);
            sb.Append("\u0001");
            sb.Append(text);
            sb.Append("\u0002 Tj\n");
        }

        /// <summary>
        /// Breaks the text at spaces and line ends into lines no wider than width; a word wider
        /// than the width stands alone on its line.
        /// </summary>
        private static List<string> BreakLines(string text, PDFFontBase font, double width) {
            List<string> lines = new List<string>();
            string[] paragraphs = text.Replace("\r\n", "\n").Split('\n');
            foreach (string paragraph in paragraphs) {
                string[] words = paragraph.Split(' ');
                string line = "";
                foreach (string word in words) {
                    string candidate = line.Length == 0 ? word : line + " " + word;
                    if (line.Length > 0 && font.MeasureString(candidate) > width) {
                        lines.Add(line);
                        line = word;
                    } else {
                        line = candidate;
                    }
                }
                lines.Add(line);
            }
            return lines;
        }

        /// <summary>
        /// Puts the font into the /Font resources (an equal font already there is reused) and
        /// gives its resource name.
        /// </summary>
        private string RegisterFont(PDFFontBase font) {
            // RetrieveCachedFont looks into the /Font dictionary, so it must exist first.
            GetResourceCategory("/Font");
            PDFCosObject fontObject = this.graphicsContainer.RetrieveCachedFont(GetResources(), font.FontDictionaryObject);
            string name = fontObject.Dictionary.GetString("/ResName", "");
            if (name.Length == 0) {
                name = "/F" + Guid.NewGuid().ToString("N").ToUpper(CultureInfo.InvariantCulture);
                fontObject.Dictionary.SetName("/ResName", name);
            }
            if (fontObject != font.FontDictionaryObject) {
                font.FontDictionaryObject = fontObject;
            }
            AddResource("/Font", name, fontObject);
            return name;
        }

        /// <summary>
        /// The /Resources dictionary of the container, created when missing.
        /// </summary>
        private PDFDictionary GetResources() {
            PDFDictionary containerDictionary = this.graphicsContainer.GraphicsContainerObject.Dictionary;
            PDFDictionary resources = containerDictionary.GetDictionary("/Resources", null);
            if (resources == null) {
                resources = new PDFDictionary();
                containerDictionary.SetDictionary("/Resources", resources);
            }
            return resources;
        }

        /// <summary>
        /// The category dictionary (/Font, /XObject ...) of the container's resources, created
        /// when missing.
        /// </summary>
        private PDFDictionary GetResourceCategory(string category) {
            PDFDictionary resources = GetResources();
            PDFDictionary entries = resources.GetDictionary(category, null);
            if (entries == null) {
                entries = new PDFDictionary();
                resources.SetDictionary(category, entries);
            }
            return entries;
        }

        private void AddResource(string category, string name, PDFCosObject resource) {
            GetResourceCategory(category).SetCosObject(name, resource);
        }

        private void WriteContent(string content) {
            byte[] data = Encoding.ASCII.GetBytes(content);
            this.rawStream.InternalStream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Writes content that holds text lines: each text between the marks \u0001 and \u0002
        /// is written as the string operand the font encodes, after the font has been told which
        /// characters it has to carry (for subsets).
        /// </summary>
        private void WriteContent(string content, PDFFontBase font, string allText) {
            font.ParseText(allText);
            int start = 0;
            while (start < content.Length) {
                int open = content.IndexOf('\u0001', start);
                if (open < 0) {
                    WriteContent(content.Substring(start));
                    break;
                }
                int close = content.IndexOf('\u0002', open);
                WriteContent(content.Substring(start, open - start));
                byte[] operand = font.EncodeText(content.Substring(open + 1, close - open - 1));
                this.rawStream.InternalStream.Write(operand, 0, operand.Length);
                start = close + 1;
            }
        }
        #endregion
    }
}
