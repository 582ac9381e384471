using System;
using System.Globalization;
using System.Text;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;

namespace GARSALIX.Components.PDF4NET {
    /// <summary>
    /// The 5.x canvas members that the form widgets and annotation appearances call (written by P3
    /// with the helpers of PDFBasicCanvasContainer.cs). Apart from PDFBasicCanvasContainer.cs
    /// because they need PDFFormXObject and PDFPath.
    /// </summary>
    public partial class PDFBasicCanvas {
        #region Form XObjects, polygons, ellipses, arcs, clipping (called by form widgets and annotation appearances)
        /// <summary>
        /// Paints the form XObject into the rectangle left, top, width, height: its bounding box is
        /// stretched over the rectangle.
        /// </summary>
        public void DrawFormXObject(PDFFormXObject formXObject, double left, double top, double width, double height) {
            DrawFormXObject(formXObject, left, top, width, height, 0);
        }

        public void DrawFormXObject(PDFFormXObject formXObject, double left, double top, double width, double height, double orientation) {
            PDFCosObject formObject = this.graphicsContainer.RetrieveCachedXObject(GetResources(), formXObject.GraphicsContainerObject);
            string name = formObject.Dictionary.GetString("/Name", "");
            if (name == "") {
                // A form without a resource name gets one that is unique in this container.
                PDFDictionary xobjects = GetResourceCategory("/XObject");
                int index = xobjects.Count + 1;
                while (xobjects["/Fm" + index] != null) {
                    index++;
                }
                name = "/Fm" + index;
                formObject.Dictionary.SetName("/Name", name);
            }
            AddResource("/XObject", name, formObject);

            double[] box = ToPDFBox(left, top, width, height);
            double w = box[2] - box[0];
            double h = box[3] - box[1];
            double fw = formXObject.Width > 0 ? formXObject.Width : 1;
            double fh = formXObject.Height > 0 ? formXObject.Height : 1;
            StringBuilder sb = new StringBuilder(128);
            sb.Append("q\n");
            AppendPlacement(sb, box[0], box[3], orientation);
            sb.AppendFormat(CultureInfo.InvariantCulture, "{0:0.######} 0 0 {1:0.######} 0 {2:0.####} cm\n", w / fw, h / fh, -h);
            sb.AppendFormat("{0} Do\nQ\n", name);
            WriteContent(sb.ToString());
        }

        public void DrawPolygon(PDFPen pen, PDFPoint[] points) {
            DrawPolygon(pen, null, points);
        }

        public void DrawPolygon(PDFBrush brush, PDFPoint[] points) {
            DrawPolygon(null, brush, points);
        }

        /// <summary>
        /// Closed polygon through the points (canvas coordinates), filled and/or outlined.
        /// </summary>
        public void DrawPolygon(PDFPen pen, PDFBrush brush, PDFPoint[] points) {
            if ((pen == null && brush == null) || points == null || points.Length < 2) {
                return;
            }
            StringBuilder sb = new StringBuilder(128);
            sb.Append("q\n");
            AppendPaint(sb, pen, brush);
            for (int i = 0; i < points.Length; i++) {
                double[] p = ToPDFBox(points[i].X, points[i].Y, 0, 0);
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0:0.####} {1:0.####} {2}\n", p[0], p[3], i == 0 ? "m" : "l");
            }
            sb.Append("h\n").Append(PaintOperator(pen, brush)).Append("\nQ\n");
            WriteContent(sb.ToString());
        }

        public void DrawEllipse(PDFPen pen, double left, double top, double width, double height) {
            DrawEllipse(pen, null, left, top, width, height);
        }

        public void DrawEllipse(PDFBrush brush, double left, double top, double width, double height) {
            DrawEllipse(null, brush, left, top, width, height);
        }

        /// <summary>
        /// Ellipse inside the rectangle, as four Bezier curves.
        /// </summary>
        public void DrawEllipse(PDFPen pen, PDFBrush brush, double left, double top, double width, double height) {
            if (pen == null && brush == null) {
                return;
            }
            double[] box = ToPDFBox(left, top, width, height);
            StringBuilder sb = new StringBuilder(256);
            sb.Append("q\n");
            AppendPaint(sb, pen, brush);
            AppendArc(sb, box, 0, 360, true);
            sb.Append("h\n").Append(PaintOperator(pen, brush)).Append("\nQ\n");
            WriteContent(sb.ToString());
        }

        /// <summary>
        /// Arc of the ellipse inside the rectangle: from startAngle, sweepAngle degrees, both measured
        /// clockwise from the X axis as the page is shown.
        /// </summary>
        public void DrawArc(PDFPen pen, double left, double top, double width, double height, double startAngle, double sweepAngle) {
            if (pen == null) {
                return;
            }
            double[] box = ToPDFBox(left, top, width, height);
            StringBuilder sb = new StringBuilder(256);
            sb.Append("q\n");
            AppendPen(sb, pen);
            AppendArc(sb, box, startAngle, sweepAngle, true);
            sb.Append("S\nQ\n");
            WriteContent(sb.ToString());
        }

        /// <summary>
        /// The image fitted into the rectangle as keepAspectRatio says (KeepWidth: the width is kept and
        /// the height follows the image proportions, KeepHeight the reverse, KeepBoth: the largest size
        /// that fits, KeepNone: stretched).
        /// </summary>
        public void DrawImage(PDFImage image, double left, double top, double width, double height, double orientation, KeepAspectRatio keepAspectRatio) {
            double iw = image.Width > 0 ? image.Width : 1;
            double ih = image.Height > 0 ? image.Height : 1;
            switch (keepAspectRatio) {
                case KeepAspectRatio.KeepWidth:
                    height = width * ih / iw;
                    break;
                case KeepAspectRatio.KeepHeight:
                    width = height * iw / ih;
                    break;
                case KeepAspectRatio.KeepBoth:
                    double scale = Math.Min(width / iw, height / ih);
                    width = iw * scale;
                    height = ih * scale;
                    break;
            }
            DrawImage(image, left, top, width, height, orientation);
        }

        /// <summary>
        /// Clips what is drawn next to the path (canvas coordinates) until ResetClipRegion.
        /// </summary>
        public void SetClipRegion(PDFPath path) {
            double[] origin = ToPDFBox(0, 0, 0, 0);
            double[] unit = ToPDFBox(1, 1, 0, 0);
            StringBuilder sb = new StringBuilder(64);
            // The path is in canvas space: this cm maps it onto PDF space (Y turned up).
            sb.AppendFormat(CultureInfo.InvariantCulture, "q\nq\n{0:0.######} 0 0 {1:0.######} {2:0.####} {3:0.####} cm\n",
                unit[0] - origin[0], unit[3] - origin[3], origin[0], origin[3]);
            WriteContent(sb.ToString());
            byte[] ops = path.Stream.ToArray();
            this.rawStream.InternalStream.Write(ops, 0, ops.Length);
            // The outer q keeps the clip; the inner q only scoped the path transformation.
            WriteContent("W n\nQ\n");
        }

        public void ResetClipRegion() {
            WriteContent("Q\n");
        }

        private static void AppendPaint(StringBuilder sb, PDFPen pen, PDFBrush brush) {
            if (pen != null) {
                AppendPen(sb, pen);
            }
            if (brush != null && brush.Color != null) {
                sb.Append(brush.Color.GetColorOperator(false));
            }
        }

        private static string PaintOperator(PDFPen pen, PDFBrush brush) {
            return pen == null ? "f" : (brush == null ? "S" : "B");
        }

        /// <summary>
        /// Appends the arc of the ellipse inscribed in box (llx lly urx ury, PDF space) as Bezier curves of
        /// at most 90 degrees; angles clockwise as shown, so negative in PDF space.
        /// </summary>
        private static void AppendArc(StringBuilder sb, double[] box, double startAngle, double sweepAngle, bool moveToStart) {
            double cx = (box[0] + box[2]) / 2, cy = (box[1] + box[3]) / 2;
            double rx = (box[2] - box[0]) / 2, ry = (box[3] - box[1]) / 2;
            int segments = (int)Math.Ceiling(Math.Abs(sweepAngle) / 90.0);
            if (segments == 0) {
                return;
            }
            double step = -sweepAngle / segments * Math.PI / 180.0;
            double a = -startAngle * Math.PI / 180.0;
            double k = 4.0 / 3.0 * Math.Tan(step / 4);
            if (moveToStart) {
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0:0.####} {1:0.####} m\n", cx + rx * Math.Cos(a), cy + ry * Math.Sin(a));
            }
            for (int i = 0; i < segments; i++) {
                double b = a + step;
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0:0.####} {1:0.####} {2:0.####} {3:0.####} {4:0.####} {5:0.####} c\n",
                    cx + rx * (Math.Cos(a) - k * Math.Sin(a)), cy + ry * (Math.Sin(a) + k * Math.Cos(a)),
                    cx + rx * (Math.Cos(b) + k * Math.Sin(b)), cy + ry * (Math.Sin(b) - k * Math.Cos(b)),
                    cx + rx * Math.Cos(b), cy + ry * Math.Sin(b));
                a = b;
            }
        }
        #endregion
    }
}
