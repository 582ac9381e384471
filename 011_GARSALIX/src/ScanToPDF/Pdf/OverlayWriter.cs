/*
 * Renders a page's edit objects into an exported PDF page with PDFsharp, repeating the geometry
 * used by the GDI+ drawing: center translation, rotation, text inset and erase bleed. Draw
 * isolates the existing content in a saved graphics state and sets one transform from edit page
 * points into the page's PDF space. DrawObject then places each object at its center and rotation
 * and dispatches to text, image, erase or shape drawing. Images are decoded into objects that must
 * outlive the call, so they go into the caller's keepAlive list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using ScanToPDF.Core;

namespace ScanToPDF.Pdf
{
    /// <summary>Draws an edit session onto an exported page with XGraphics.
    /// Text is written with Unicode font encoding.</summary>
    internal static class OverlayWriter
    {
        /// <summary>Wraps the existing page content in q/Q and appends the edits,
        /// mapped into page space through <paramref name="m"/>.</summary>
        public static void Draw(PdfPage page, IList<EditObject> edits,
            double[] m, List<IDisposable> keepAlive)
        {
            // The q and Q pair saves and restores the graphics state around the existing content,
            // so a transform or color it leaves set does not carry into the overlay appended after
            // it.
            page.Contents.PrependContent().CreateStream(Encoding.ASCII.GetBytes("q\n"));
            page.Contents.AppendContent().CreateStream(Encoding.ASCII.GetBytes("\nQ\n"));
            // Orientation is set to Portrait before the XGraphics is created; the transform below
            // is built from the page's own height.
            if (page.Orientation != PageOrientation.Portrait)
                page.Orientation = PageOrientation.Portrait;

            using (XGraphics gfx = XGraphics.FromPdfPage(page, XGraphicsPdfPageOptions.Append))
            {
                // Example: m = {1,0,0,-1,0,792} with h 792 maps edit point (0,0) to PDF y 792,
                // which is XGraphics y 0, the top of the page.
                double h = page.Height.Point;
                // Multiply direction from the XGraphics y-down space:
                // x' = m0*x + m2*y + m4, y' = h - (m1*x + m3*y + m5).
                gfx.MultiplyTransform(new XMatrix(m[0], -m[1], m[2], -m[3], m[4], h - m[5]));
                // Objects are drawn in list order, so later edits cover earlier ones.
                foreach (EditObject o in edits) DrawObject(gfx, o, keepAlive);
            }
        }

        private static XColor ToX(Color c)
        {
            return XColor.FromArgb(c.A, c.R, c.G, c.B);
        }

        private static void DrawObject(XGraphics g, EditObject o, List<IDisposable> keepAlive)
        {
            // Same placement as EditObject.Draw: origin to Center, then rotation above 0.01
            // degree. Each branch draws into a w by h box centered on the origin, and an object of
            // any other type draws nothing.
            XGraphicsState state = g.Save();
            PointF c = o.Center;
            g.TranslateTransform(c.X, c.Y);
            if (Math.Abs(o.Angle) > 0.01f) g.RotateTransform(o.Angle);
            double w = o.Bounds.Width, h = o.Bounds.Height;

            TextObject t = o as TextObject;
            ImageObject im = o as ImageObject;
            ShapeObject sh = o as ShapeObject;
            EraseObject er = o as EraseObject;
            if (t != null)
            {
                DrawText(g, t, w, h);
            }
            else if (im != null)
            {
                // The stream and XImage go to keepAlive instead of being disposed here; Compose
                // disposes them only after the document is saved.
                MemoryStream ms = new MemoryStream(im.Data, false);
                XImage xi = XImage.FromStream(ms);
                keepAlive.Add(xi);
                keepAlive.Add(ms);
                g.DrawImage(xi, -w / 2, -h / 2, w, h);
            }
            else if (er != null)
            {
                // Grown by 0.5 on each side, the same bleed EraseObject uses on screen.
                g.DrawRectangle(new XSolidBrush(ToX(er.Fill)),
                    -w / 2 - 0.5, -h / 2 - 0.5, w + 1, h + 1);
            }
            else if (sh != null)
            {
                DrawShape(g, sh, (float)w, (float)h);
            }
            g.Restore(state);
        }

        private static void DrawText(XGraphics g, TextObject t, double w, double h)
        {
            string family = t.FontFamily;
            // Only bold and italic take part in the font lookup; underline is added to the XFont
            // style afterward.
            FontStyle style = t.Style & (FontStyle.Bold | FontStyle.Italic);
            FontFamily target;
            try { target = new FontFamily(family); }
            catch (ArgumentException) { family = "Arial"; target = new FontFamily(family); }
            double ascent;
            double lineStep;
            using (target)
            {
                FontStyle cellStyle = style;
                // Styles are dropped in the same order as TextObject.CreateFont, italic first and
                // then bold.
                if (!target.IsStyleAvailable(cellStyle)) cellStyle &= ~FontStyle.Italic;
                if (!target.IsStyleAvailable(cellStyle)) cellStyle &= ~FontStyle.Bold;
                if (!target.IsStyleAvailable(cellStyle)) cellStyle = FontStyle.Regular;
                style = cellStyle;
                double emHeight = target.GetEmHeight(cellStyle);
                // Metrics come in font design units and are scaled by SizePt over the em height.
                // Example: em 1000, cell ascent 900 and SizePt 20 give an ascent of 18.
                ascent = t.SizePt * target.GetCellAscent(cellStyle) / emHeight;
                lineStep = t.SizePt * target.GetLineSpacing(cellStyle) / emHeight;
            }
            XFontStyle xfs = (XFontStyle)style;
            if (t.Underline) xfs |= XFontStyle.Underline;
            XFont font = new XFont(family, t.SizePt, xfs,
                new XPdfFontOptions(PdfFontEncoding.Unicode));
            XSolidBrush fill = new XSolidBrush(ToX(t.Color));
            double inset = t.SizePt * 0.12;
            // CRLF is normalized first, so a Windows line break yields one row rather than a row
            // plus a stray carriage return.
            string[] lines = (t.Text ?? "").Replace("\r\n", "\n").Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].Length == 0) continue;  // blank rows advance, never draw
                // The y passed is the baseline: the top inset plus the ascent, plus one line step
                // per row index, so skipped blank rows still leave their gap.
                g.DrawString(lines[i], font, fill,
                    -w / 2 + inset, -h / 2 + inset + ascent + i * lineStep);
            }
        }

        private static void DrawShape(XGraphics g, ShapeObject s, float w, float h)
        {
            XColor c = ToX(s.Color);
            // Matches ShapeObject.DrawContent: miter joins for lines, round joins otherwise, and
            // width floored at 0.1.
            XPen pen = new XPen(c, Math.Max(0.1, s.StrokeWidth))
            {
                LineJoin = s.Kind == ShapeKind.Line ? XLineJoin.Miter : XLineJoin.Round,
                LineCap = XLineCap.Round,
            };
            XSolidBrush fill = new XSolidBrush(c);
            switch (s.Kind)
            {
                case ShapeKind.Line:
                    g.DrawLine(pen, -w / 2, 0, w / 2, 0);
                    break;
                case ShapeKind.Arrow:
                    float shaftEnd;
                    PointF[] head = ShapeGeometry.ArrowHead(w, s.StrokeWidth, out shaftEnd);
                    g.DrawLine(pen, -w / 2, 0, shaftEnd, 0);
                    XPen hp = new XPen(c, Math.Max(0.1, s.StrokeWidth * 0.5))
                    {
                        LineJoin = XLineJoin.Round,
                    };
                    // Fills and strokes the head in one call, using a pen at half the stroke
                    // width.
                    g.DrawPolygon(hp, fill, ToX(head), XFillMode.Winding);
                    break;
                case ShapeKind.Ellipse:
                    if (s.Outline) g.DrawEllipse(pen, -w / 2, -h / 2, w, h);
                    else g.DrawEllipse(fill, -w / 2, -h / 2, w, h);
                    break;
                default:
                    XPoint[] pts = ToX(ShapeGeometry.Polygon(s.Kind, w, h));
                    // Outline strokes only; otherwise the polygon is filled in the shape color.
                    if (s.Outline) g.DrawPolygon(pen, pts);
                    else g.DrawPolygon(fill, pts, XFillMode.Alternate);
                    break;
            }
        }

        private static XPoint[] ToX(PointF[] pts)
        {
            XPoint[] xp = new XPoint[pts.Length];
            for (int i = 0; i < pts.Length; i++) xp[i] = new XPoint(pts[i].X, pts[i].Y);
            return xp;
        }
    }
}
