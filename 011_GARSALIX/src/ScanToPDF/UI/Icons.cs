/*
 * Paints a fixed set of line-art glyphs and the application's logo with GDI+ vector calls onto any
 * Graphics, and turns them into bitmaps, a window icon and a multi-size .ico file. Draw maps a
 * 24×24 design grid onto the target rectangle, and DrawGlyph then issues the strokes for one
 * IconKind in grid units, with DrawCrescent and HeartPath supplying the two curved outlines.
 * DrawLogoMark works the same way on a 100×100 grid, and RenderAppLogo, WriteIco and
 * CreateWindowIcon rasterize it. InkInsetsX renders a glyph once per kind to measure its empty
 * side margins and keeps the result in a static cache shared by all callers.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ScanToPDF.UI
{
    /// <summary>24px stroke glyphs painted with GDI — no icon font / image dependency.</summary>
    internal static class Icons
    {
        public static void Draw(Graphics g, IconKind kind, RectangleF r, Color color)
        {
            // IconKind.None returns before any graphics state is saved, so nothing is drawn and
            // the caller's Graphics is left untouched.
            if (kind == IconKind.None) return;
            // Everything from here to Restore changes the caller's Graphics (quality settings,
            // translate and scale, and glyph-local mirroring), so the saved state must be restored
            // at the end or later drawing would inherit it.
            var state = g.Save();
            Theme.HighQuality(g);
            // The grid is fitted to the shorter side and centred on the longer one: for a 48×32
            // rect, s = 32/24 ≈ 1.333, the glyph box is 32×32, and the x offset is (48 − 32)/2 = 8
            // with a y offset of 0.
            float s = Math.Min(r.Width, r.Height) / 24f;
            g.TranslateTransform(r.X + (r.Width - 24 * s) / 2, r.Y + (r.Height - 24 * s) / 2);
            g.ScaleTransform(s, s);
            // The 2.2 width is in grid units because the pen is used under the scale transform, so
            // a 48px icon (s = 2) gets a stroke about 4.4px wide.
            using (var pen = new Pen(color, 2.2f))
            using (var fill = new SolidBrush(color))
            {
                pen.StartCap = pen.EndCap = LineCap.Round;
                pen.LineJoin = LineJoin.Round;
                DrawGlyph(g, kind, pen, fill);
            }
            g.Restore(state);
        }

        /// <summary>
        /// Shorthand for building grid-unit points in the polyline arrays below.
        /// </summary>
        private static PointF P(float x, float y) { return new PointF(x, y); }

        /// <summary>
        /// All coordinates are in the 0..24 grid set up by Draw, which owns and disposes pen and
        /// brush. Kinds with no case draw nothing, because the switch has no default. Cases that
        /// need another width or dash create their own pen and dispose it.
        /// </summary>
        private static void DrawGlyph(Graphics g, IconKind kind, Pen pen, Brush brush)
        {
            switch (kind)
            {
                case IconKind.Scanner:
                    using (var body = Theme.RoundRect(new RectangleF(3, 10, 18, 9), 2f))
                        g.DrawPath(pen, body);
                    g.DrawLine(pen, 4, 7, 20, 4.5f);
                    g.DrawLine(pen, 6.5f, 14.5f, 13, 14.5f);
                    g.FillEllipse(brush, 16.2f, 13.4f, 2.2f, 2.2f);
                    break;

                case IconKind.Scan:
                    g.DrawLines(pen, new[] { P(7, 3.5f), P(14.5f, 3.5f), P(18.5f, 7.5f), P(18.5f, 20.5f), P(7, 20.5f), P(7, 3.5f) });
                    g.DrawLine(pen, 3.5f, 12, 20.5f, 12);
                    break;

                case IconKind.RotateRight:
                case IconKind.RotateLeft:
                    // Translating by 24 and scaling x by −1 maps x to 24 − x, so RotateLeft is the
                    // mirror image of RotateRight. The transform is not undone here because Draw
                    // restores the saved state afterwards. Redo does the same to Undo.
                    if (kind == IconKind.RotateLeft) { g.TranslateTransform(24, 0); g.ScaleTransform(-1, 1); }
                    // The arc on the 14-unit circle centred at (11.5, 12) starts at −60° and
                    // sweeps 290°, leaving a 70° gap near the top. The −60° end lies at about (15,
                    // 5.9), which is where the arrowhead polyline sits.
                    g.DrawArc(pen, 4.5f, 5, 14, 14, -60, 290);
                    g.DrawLines(pen, new[] { P(15.2f, 3.2f), P(18.4f, 6.4f), P(14.6f, 8.6f) });
                    break;

                case IconKind.Trash:
                    g.DrawLine(pen, 4.5f, 6.5f, 19.5f, 6.5f);
                    g.DrawLines(pen, new[] { P(9.5f, 6.5f), P(9.5f, 4), P(14.5f, 4), P(14.5f, 6.5f) });
                    g.DrawLines(pen, new[] { P(6.5f, 6.5f), P(7.5f, 20), P(16.5f, 20), P(17.5f, 6.5f) });
                    g.DrawLine(pen, 10.2f, 10, 10.2f, 16.5f);
                    g.DrawLine(pen, 13.8f, 10, 13.8f, 16.5f);
                    break;

                case IconKind.Pdf:
                    g.DrawLines(pen, new[] { P(6, 3.5f), P(14, 3.5f), P(18.5f, 8), P(18.5f, 20.5f), P(6, 20.5f), P(6, 3.5f) });
                    g.DrawLines(pen, new[] { P(14, 3.5f), P(14, 8), P(18.5f, 8) });
                    g.DrawLine(pen, 12.2f, 10.5f, 12.2f, 17);
                    g.DrawLines(pen, new[] { P(9.2f, 14.2f), P(12.2f, 17.2f), P(15.2f, 14.2f) });
                    break;

                case IconKind.Plus: g.DrawLine(pen, 12, 5, 12, 19); g.DrawLine(pen, 5, 12, 19, 12); break;
                case IconKind.Minus: g.DrawLine(pen, 5, 12, 19, 12); break;
                case IconKind.Clear: g.DrawEllipse(pen, 4, 4, 16, 16); g.DrawLine(pen, 9, 9, 15, 15); g.DrawLine(pen, 15, 9, 9, 15); break;
                case IconKind.Close: g.DrawLine(pen, 6.5f, 6.5f, 17.5f, 17.5f); g.DrawLine(pen, 17.5f, 6.5f, 6.5f, 17.5f); break;
                case IconKind.Check:
                    // A clone keeps the round caps and joins while widening the stroke to 3.2
                    // units. The clone is disposed so the shared pen is not changed.
                    using (var w = (Pen)pen.Clone()) { w.Width = 3.2f; g.DrawLines(w, new[] { P(5, 12.5f), P(10, 17.5f), P(19, 7) }); }
                    break;
                case IconKind.ChevronLeft: g.DrawLines(pen, new[] { P(14.5f, 6), P(8.5f, 12), P(14.5f, 18) }); break;
                case IconKind.ChevronRight: g.DrawLines(pen, new[] { P(9.5f, 6), P(15.5f, 12), P(9.5f, 18) }); break;
                case IconKind.Back: g.DrawLine(pen, 5, 12, 19, 12); g.DrawLines(pen, new[] { P(11, 6), P(5, 12), P(11, 18) }); break;

                case IconKind.Pages:
                    using (var card = Theme.RoundRect(new RectangleF(8, 3.5f, 11.5f, 14.5f), 1.5f))
                        g.DrawPath(pen, card);
                    g.DrawLines(pen, new[] { P(5, 7), P(5, 20.5f), P(15.5f, 20.5f) });
                    break;

                case IconKind.SelectAll:
                    using (var box = Theme.RoundRect(new RectangleF(4, 4, 16, 16), 2.5f))
                        g.DrawPath(pen, box);
                    g.DrawLines(pen, new[] { P(8, 12.2f), P(11, 15.2f), P(16.5f, 9) });
                    break;

                case IconKind.Edit:
                    g.DrawLines(pen, new[] { P(15.5f, 4.5f), P(19.5f, 8.5f), P(9, 19), P(4.5f, 19.5f), P(5, 15), P(15.5f, 4.5f) });
                    g.DrawLine(pen, 13, 7, 17, 11);
                    break;

                case IconKind.Crop:
                    g.DrawLines(pen, new[] { P(7, 3), P(7, 17), P(21, 17) });
                    g.DrawLines(pen, new[] { P(3, 7), P(17, 7), P(17, 21) });
                    break;

                case IconKind.Text:
                    g.DrawLine(pen, 5, 5.5f, 19, 5.5f);
                    g.DrawLine(pen, 12, 5.5f, 12, 19.5f);
                    g.DrawLine(pen, 9, 19.5f, 15, 19.5f);
                    break;
                case IconKind.Bold:
                    // A new pen does not inherit the shared pen's round caps and joins, so they
                    // are set again here.
                    using (var bw = new Pen(pen.Color, 2.8f)
                    { LineJoin = LineJoin.Round, StartCap = LineCap.Round, EndCap = LineCap.Round })
                    {
                        // The first polyline traces the upper bowl from the top of the stem. The
                        // second traces the lower bowl and then runs back up the stem to (7, 4.5),
                        // closing the letter.
                        g.DrawLines(bw, new[] { P(7, 4.5f), P(13.5f, 4.5f), P(15.5f, 5.5f), P(16.3f, 8),
                                                P(15.5f, 10.5f), P(13.5f, 11.8f), P(7, 11.8f) });
                        g.DrawLines(bw, new[] { P(7, 11.8f), P(14.3f, 11.8f), P(16.6f, 13), P(17.4f, 15.6f),
                                                P(16.6f, 18.2f), P(14.3f, 19.5f), P(7, 19.5f), P(7, 4.5f) });
                    }
                    break;
                case IconKind.Italic:
                    g.DrawLine(pen, 10, 4.5f, 18, 4.5f);
                    g.DrawLine(pen, 6, 19.5f, 14, 19.5f);
                    g.DrawLine(pen, 14.5f, 4.5f, 9.5f, 19.5f);
                    break;
                case IconKind.Underline:
                    g.DrawLines(pen, new[] { P(7, 4), P(7, 11), P(8.2f, 14.6f), P(12, 16), P(15.8f, 14.6f), P(17, 11), P(17, 4) });
                    g.DrawLine(pen, 5.5f, 20, 18.5f, 20);
                    break;
                case IconKind.Image:
                    using (var frame = Theme.RoundRect(new RectangleF(3.5f, 5, 17, 14), 2f))
                        g.DrawPath(pen, frame);
                    g.DrawEllipse(pen, 7, 8, 3, 3);
                    g.DrawLines(pen, new[] { P(4, 17), P(10, 12.5f), P(13.5f, 15), P(16, 13), P(20, 16.5f) });
                    break;

                case IconKind.Pointer:   // arrow cursor
                    g.DrawLines(pen, new[] { P(6, 3.5f), P(6, 18.5f), P(10, 14.8f), P(12.8f, 20.5f), P(15.2f, 19.3f), P(12.5f, 13.8f), P(17.8f, 13.5f), P(6, 3.5f) });
                    break;
                case IconKind.Marquee:   // dashed rubber-band box
                    // GDI+ multiplies dash pattern entries by the pen width, so 1.4 gives dashes
                    // and gaps of about 3.1 grid units. This pen keeps the default flat caps.
                    using (var dash = new Pen(pen.Color, 2.2f) { DashPattern = new float[] { 1.4f, 1.4f } })
                        g.DrawRectangle(dash, 4, 5, 16, 14);
                    break;

                case IconKind.Copy:
                    using (var a = Theme.RoundRect(new RectangleF(8.5f, 8.5f, 11.5f, 11.5f), 2f))
                        g.DrawPath(pen, a);
                    g.DrawLines(pen, new[] { P(15.5f, 8.5f), P(15.5f, 5), P(4, 5), P(4, 15.5f), P(8.5f, 15.5f) });
                    break;

                case IconKind.Cut:   // scissors
                    g.DrawEllipse(pen, 3.5f, 14.5f, 5.5f, 5.5f);
                    g.DrawEllipse(pen, 15f, 14.5f, 5.5f, 5.5f);
                    g.DrawLine(pen, 8f, 15.5f, 18f, 3.5f);
                    g.DrawLine(pen, 16f, 15.5f, 6f, 3.5f);
                    break;

                case IconKind.Eraser:
                    g.DrawLines(pen, new[] { P(9, 20), P(4.5f, 15.5f), P(14, 6), P(20, 12), P(12, 20), P(20, 20) });
                    g.DrawLine(pen, 8.5f, 11.5f, 14.5f, 17.5f);
                    break;

                case IconKind.Undo:
                case IconKind.Redo:
                    if (kind == IconKind.Redo) { g.TranslateTransform(24, 0); g.ScaleTransform(-1, 1); }
                    g.DrawLines(pen, new[] { P(9, 5), P(4.5f, 9.5f), P(9, 14) });
                    g.DrawBezier(pen, P(4.5f, 9.5f), P(14, 9.5f), P(20, 10), P(19.5f, 15));
                    g.DrawBezier(pen, P(19.5f, 15), P(19.2f, 18.2f), P(16.5f, 19.5f), P(13, 19.5f));
                    break;

                case IconKind.Sun:
                    g.DrawEllipse(pen, 8, 8, 8, 8);
                    // There are eight rays at 45° steps (i·π/4), each running from radius 7 to 9.5
                    // around (12, 12), outside the radius-4 circle. For i = 2 (angle π/2), the ray
                    // runs from (12, 19) to (12, 21.5), pointing down because y grows downward.
                    for (int i = 0; i < 8; i++)
                    {
                        double a = i * Math.PI / 4;
                        g.DrawLine(pen, 12 + (float)Math.Cos(a) * 7, 12 + (float)Math.Sin(a) * 7,
                                   12 + (float)Math.Cos(a) * 9.5f, 12 + (float)Math.Sin(a) * 9.5f);
                    }
                    break;
                case IconKind.Moon:
                    // The crescent is the radius-8 disc at (11.5, 12.5) minus the radius-6.8 disc
                    // at (16.8, 7.2), which bites out its upper right.
                    DrawCrescent(g, pen, new PointF(11.5f, 12.5f), 8f, new PointF(16.8f, 7.2f), 6.8f);
                    break;
                case IconKind.Monitor:
                    using (var scr = Theme.RoundRect(new RectangleF(3.5f, 4.5f, 17, 11.5f), 2f))
                        g.DrawPath(pen, scr);
                    g.DrawLine(pen, 12, 16, 12, 19.5f);
                    g.DrawLine(pen, 8, 19.5f, 16, 19.5f);
                    break;

                case IconKind.Extract:    // page out with an arrow leaving the page
                    g.DrawLines(pen, new[] { P(13, 3.5f), P(6, 3.5f), P(6, 20.5f), P(18.5f, 20.5f), P(18.5f, 12) });
                    g.DrawLine(pen, 11, 13, 20, 4);
                    g.DrawLines(pen, new[] { P(15, 4), P(20, 4), P(20, 9) });
                    break;

                case IconKind.Shapes:      // overlapping square + circle
                    using (var sq = Theme.RoundRect(new RectangleF(3.5f, 9.5f, 11, 11), 1.5f))
                        g.DrawPath(pen, sq);
                    g.DrawEllipse(pen, 10, 3.5f, 10.5f, 10.5f);
                    break;
                case IconKind.ShapeRect:
                    g.DrawRectangle(pen, 4, 6, 16, 12);
                    break;
                case IconKind.ShapeEllipse:
                    g.DrawEllipse(pen, 4, 4, 16, 16);
                    break;
                case IconKind.ShapeTriangle:
                    g.DrawPolygon(pen, new[] { P(12, 4.5f), P(20.5f, 19.5f), P(3.5f, 19.5f) });
                    break;
                case IconKind.ShapeStar:
                    {
                        // The returned array is shifted in place by (12, 12.2) before drawing.
                        var starPts = ScanToPDF.Core.ShapeGeometry.Polygon(ScanToPDF.Core.ShapeKind.Star, 17, 16.5f);
                        for (int si = 0; si < starPts.Length; si++) starPts[si] = new PointF(starPts[si].X + 12f, starPts[si].Y + 12.2f);
                        g.DrawPolygon(pen, starPts);
                    }
                    break;
                case IconKind.ShapeLine:
                    g.DrawLine(pen, 5, 19, 19, 5);
                    break;
                case IconKind.ShapeArrow:
                    g.DrawLine(pen, 5, 19, 18.5f, 5.5f);
                    g.DrawLines(pen, new[] { P(11.5f, 5), P(19, 5), P(19, 12.5f) });
                    break;

                case IconKind.Layers:      // stacked diamonds — arrange / z-order
                    g.DrawPolygon(pen, new[] { P(12, 3.5f), P(20.5f, 8), P(12, 12.5f), P(3.5f, 8) });
                    g.DrawLines(pen, new[] { P(3.5f, 12), P(12, 16.5f), P(20.5f, 12) });
                    g.DrawLines(pen, new[] { P(3.5f, 16), P(12, 20.5f), P(20.5f, 16) });
                    break;
                case IconKind.BringToFront:
                case IconKind.SendToBack:
                    {
                        var front = new RectangleF(3.5f, 3.5f, 11, 11);
                        var back = new RectangleF(9.5f, 9.5f, 11, 11);
                        // Each fill is drawn after the outline. In BringToFront the filled back
                        // square covers the overlapping corner of the outlined front square, and
                        // in SendToBack the back square's outline is drawn over the filled front
                        // square.
                        bool top = kind == IconKind.BringToFront;
                        if (top) { g.DrawRectangle(pen, front.X, front.Y, front.Width, front.Height); g.FillRectangle(brush, back); }
                        else { g.FillRectangle(brush, front); g.DrawRectangle(pen, back.X, back.Y, back.Width, back.Height); }
                    }
                    break;
                case IconKind.BringForward:   // up-arrow over a baseline (one step up)
                    g.DrawLine(pen, 12, 19.5f, 12, 5);
                    g.DrawLines(pen, new[] { P(6.5f, 10.5f), P(12, 5), P(17.5f, 10.5f) });
                    g.DrawLine(pen, 5, 20.5f, 19, 20.5f);
                    break;
                case IconKind.SendBackward:   // down-arrow under a baseline (one step down)
                    g.DrawLine(pen, 12, 4.5f, 12, 19);
                    g.DrawLines(pen, new[] { P(6.5f, 13.5f), P(12, 19), P(17.5f, 13.5f) });
                    g.DrawLine(pen, 5, 3.5f, 19, 3.5f);
                    break;

                case IconKind.FillStyle:
                    using (var f = Theme.RoundRect(new RectangleF(4.5f, 4.5f, 15, 15), 2.5f)) g.FillPath(brush, f);
                    break;
                case IconKind.OutlineStyle:
                    using (var o = Theme.RoundRect(new RectangleF(4.5f, 4.5f, 15, 15), 2.5f)) g.DrawPath(pen, o);
                    break;

                case IconKind.Duplicate:
                    using (var a = Theme.RoundRect(new RectangleF(8.5f, 8.5f, 11.5f, 11.5f), 2f))
                        g.DrawPath(pen, a);
                    g.DrawLines(pen, new[] { P(15.5f, 8.5f), P(15.5f, 5), P(4, 5), P(4, 15.5f), P(8.5f, 15.5f) });
                    g.DrawLine(pen, 14.2f, 11.5f, 14.2f, 17);   // + in the foreground sheet
                    g.DrawLine(pen, 11.5f, 14.2f, 17, 14.2f);
                    break;

                case IconKind.Heart:
                case IconKind.HeartFilled:
                    using (var hp = HeartPath())
                    { if (kind == IconKind.HeartFilled) g.FillPath(brush, hp); g.DrawPath(pen, hp); }
                    break;

                case IconKind.ChevronDown:
                    g.DrawLines(pen, new[] { P(6.5f, 9.5f), P(12f, 15f), P(17.5f, 9.5f) });
                    break;

                case IconKind.WinMinimize:
                    g.DrawLine(pen, 5, 12, 19, 12);
                    break;
                case IconKind.WinMaximize:
                    using (var rb = Theme.RoundRect(new RectangleF(5.5f, 5.5f, 13, 13), 2f))
                        g.DrawPath(pen, rb);
                    break;
                case IconKind.WinRestore:
                    using (var rf = Theme.RoundRect(new RectangleF(5.5f, 8.5f, 10, 10), 1.6f))
                        g.DrawPath(pen, rf);
                    g.DrawLines(pen, new[] { P(8.5f, 5.5f), P(17, 5.5f), P(18.5f, 7), P(18.5f, 15.5f) });
                    break;
                case IconKind.WinClose:
                    g.DrawLine(pen, 6, 6, 18, 18);
                    g.DrawLine(pen, 18, 6, 6, 18);
                    break;

                case IconKind.Save:
                    g.DrawLines(pen, new[] { P(5, 12.5f), P(10, 17.5f), P(19, 7) });
                    break;

                case IconKind.Paste:   // clipboard with two text lines
                    using (var board = Theme.RoundRect(new RectangleF(5, 5, 14, 16), 2f))
                        g.DrawPath(pen, board);
                    using (var clip = Theme.RoundRect(new RectangleF(9, 3, 6, 4), 1.2f))
                        g.DrawPath(pen, clip);
                    g.DrawLine(pen, 9, 12, 15, 12);
                    g.DrawLine(pen, 9, 15.5f, 13.5f, 15.5f);
                    break;

                case IconKind.Info:
                    g.DrawEllipse(pen, 3.5f, 3.5f, 17, 17);
                    g.DrawLine(pen, 12, 11, 12, 16.5f);
                    g.FillEllipse(brush, 10.9f, 6.9f, 2.2f, 2.2f);
                    break;
            }
        }

        /// <summary>Moon = disc minus an offset disc, drawn as one closed path of two arcs.</summary>
        private static void DrawCrescent(Graphics g, Pen pen, PointF c1, float r1, PointF c2, float r2)
        {
            // Intersection points of the two circles: outer region = arc of c1 outside c2, arc of c2 inside c1.
            double dxx = c2.X - c1.X, dyy = c2.Y - c1.Y, d = Math.Sqrt(dxx * dxx + dyy * dyy);
            // This is the standard two-circle intersection. a is the distance from c1 along the
            // centre line to the chord through both intersection points. For the moon, dxx = 5.3,
            // dyy = −5.3 and d ≈ 7.495, so a = (64 − 46.24 + 56.18)/(2·7.495) ≈ 4.933.
            double a = (r1 * r1 - r2 * r2 + d * d) / (2 * d);
            // h is half the chord length, about √(64 − 24.33) ≈ 6.298 for the moon. Clamping at 0
            // makes h = 0 when rounding or non-overlapping circles would give a negative square,
            // and both points then coincide.
            double h = Math.Sqrt(Math.Max(0, r1 * r1 - a * a));
            // This is the chord midpoint, about (14.988, 9.012) for the moon.
            double mx = c1.X + a * dxx / d, my = c1.Y + a * dyy / d;
            // The intersection points lie ±h from the chord midpoint along the perpendicular to
            // the centre line.
            var p1 = new PointF((float)(mx + h * dyy / d), (float)(my - h * dxx / d));
            var p2 = new PointF((float)(mx - h * dyy / d), (float)(my + h * dxx / d));
            // Returns the direction from a centre to a point in degrees (−180..180). Because y
            // grows downward, this matches the clockwise angles that AddArc expects.
            Func<PointF, PointF, float> ang = (c, p) => (float)(Math.Atan2(p.Y - c.Y, p.X - c.X) * 180 / Math.PI);

            float a1 = ang(c1, p1);
            // The sweep from p1 to p2 on c1 is normalised into [0, 360). The double modulo is
            // needed because C#'s % keeps the sign of a negative difference.
            float sweep1 = ((ang(c1, p2) - a1) % 360 + 360) % 360;
            double mid = (a1 + sweep1 / 2) * Math.PI / 180;
            var midPt = new PointF((float)(c1.X + r1 * Math.Cos(mid)), (float)(c1.Y + r1 * Math.Sin(mid)));
            // The crescent needs the part of c1 outside c2. If the midpoint of the clockwise arc
            // falls inside c2, that is the wrong arc, so subtracting 360 turns it into a
            // counter-clockwise sweep over the complementary arc.
            if (Math.Pow(midPt.X - c2.X, 2) + Math.Pow(midPt.Y - c2.Y, 2) < r2 * r2) sweep1 -= 360;
            float a2 = ang(c2, p2);
            // The second arc goes from p2 back to p1 on c2, so the two arcs join end to end.
            float sweep2 = ((ang(c2, p1) - a2) % 360 + 360) % 360;
            mid = (a2 + sweep2 / 2) * Math.PI / 180;
            midPt = new PointF((float)(c2.X + r2 * Math.Cos(mid)), (float)(c2.Y + r2 * Math.Sin(mid)));
            // For c2 the wanted arc is the one inside c1, so the test is reversed: an arc whose
            // midpoint lies outside c1 is flipped.
            if (Math.Pow(midPt.X - c1.X, 2) + Math.Pow(midPt.Y - c1.Y, 2) > r1 * r1) sweep2 -= 360;

            using (var path = new GraphicsPath())
            {
                // A GraphicsPath links consecutive arcs in one figure, and the arcs already meet
                // at p2. CloseFigure therefore only joins the second arc's end back to p1, giving
                // one outline with no stray lines.
                path.AddArc(c1.X - r1, c1.Y - r1, 2 * r1, 2 * r1, a1, sweep1);
                path.AddArc(c2.X - r2, c2.Y - r2, 2 * r2, 2 * r2, a2, sweep2);
                path.CloseFigure();
                g.DrawPath(pen, path);
            }
        }

        /// <summary>
        /// Six Béziers, each starting where the previous one ends, run from the bottom tip (12, 20)
        /// up the left lobe to the cleft at (12, 6.8), over the right lobe and back to the tip. The
        /// caller disposes the returned path.
        /// </summary>
        private static GraphicsPath HeartPath()
        {
            var p = new GraphicsPath();
            p.AddBezier(12, 20, 6.5f, 16.2f, 3.2f, 13, 3.2f, 9);
            p.AddBezier(3.2f, 9, 3.2f, 6.2f, 5.4f, 4.3f, 7.9f, 4.3f);
            p.AddBezier(7.9f, 4.3f, 9.7f, 4.3f, 11.1f, 5.3f, 12, 6.8f);
            p.AddBezier(12, 6.8f, 12.9f, 5.3f, 14.3f, 4.3f, 16.1f, 4.3f);
            p.AddBezier(16.1f, 4.3f, 18.6f, 4.3f, 20.8f, 6.2f, 20.8f, 9);
            p.AddBezier(20.8f, 9, 20.8f, 13, 17.5f, 16.2f, 12, 20);
            p.CloseFigure();
            return p;
        }

        // ---- Brand mark — the logo is painted as vectors ----

        /// <summary>The mark: a blue rounded tile with a white page whose top-right corner is
        /// folded, and a wavy stroke cut out across the page.</summary>
        public static void DrawLogoMark(Graphics g, RectangleF r)
        {
            var state = g.Save();
            Theme.HighQuality(g);
            // For a 200×100 rect, u = 1, ox = r.X + 50 and oy = r.Y, so the 100-unit square is
            // centred horizontally.
            float u = Math.Min(r.Width, r.Height) / 100f;      // the design grid is 100×100
            float ox = r.X + (r.Width - 100 * u) / 2, oy = r.Y + (r.Height - 100 * u) / 2;
            Func<float, float, PointF> P = (x, y) => new PointF(ox + x * u, oy + y * u);
            // The tile is inset 4 units on every side, and the same rectangle later bounds the
            // clip region.
            RectangleF bg = new RectangleF(ox + 4 * u, oy + 4 * u, 92 * u, 92 * u);

            // The tile is filled before any clip is set, so it shows through inside the band that
            // is later excluded.
            using (var tile = Theme.RoundRect(bg, 24 * u))
            using (var fill = new SolidBrush(Color.FromArgb(93, 95, 239)))
                g.FillPath(fill, tile);

            // The band runs from x = 5 to 95, about 6 units thick. Its top edge goes from y = 53
            // to 52 through a Bézier, and its bottom edge goes from 58 back to 59 through a
            // mirrored Bézier, giving a wave of constant thickness.
            using (var stroke = new GraphicsPath())
            using (var clipTile = new Region(bg))
            {
                // Wavy band across the tile, excluded from the clip.
                stroke.AddLine(P(5, 53), P(24, 53));
                stroke.AddBezier(P(24, 53), P(37, 39), P(57, 67), P(76, 52));
                stroke.AddLine(P(76, 52), P(95, 52));
                stroke.AddLine(P(95, 52), P(95, 58));
                stroke.AddLine(P(95, 58), P(76, 58));
                stroke.AddBezier(P(76, 58), P(57, 73), P(37, 45), P(24, 59));
                stroke.AddLine(P(24, 59), P(5, 59));
                stroke.CloseFigure();
                clipTile.Exclude(stroke);                      // the glyph reads through the mark
                // Replace discards any clip the caller had. The caller's clip comes back through
                // Restore, because a saved Graphics state includes the clip.
                g.SetClip(clipTile, CombineMode.Replace);

                float radius = 5 * u;
                using (var page = new GraphicsPath())
                {
                    // The page's top-right corner is cut diagonally from (56, 21) to (69, 34), 13
                    // units each way, and its other three corners are rounded with a 5-unit
                    // radius.
                    PointF tl = P(31, 21), tr = P(56, 21), fold = P(69, 34), br = P(69, 79);
                    page.AddLine(tl.X + radius, tl.Y, tr.X, tr.Y);              // top
                    page.AddLine(tr, fold);                                     // to the fold's outer end
                    page.AddLine(fold.X, fold.Y, br.X, br.Y - radius);          // right, down to the bottom corner
                    // AddArc starts its own segment, so the path inserts the connecting lines
                    // itself, including the bottom edge between the two lower arcs.
                    page.AddArc(br.X - 2 * radius, br.Y - 2 * radius, 2 * radius, 2 * radius, 0, 90);   // bottom-right
                    page.AddArc(tl.X, br.Y - 2 * radius, 2 * radius, 2 * radius, 90, 90);               // bottom-left
                    // This arc ends at (tl.X + radius, tl.Y), which is the path's start point, so
                    // CloseFigure adds no visible segment.
                    page.AddArc(tl.X, tl.Y, 2 * radius, 2 * radius, 180, 90);                           // top-left
                    page.CloseFigure();
                    g.FillPath(Brushes.White, page);
                }
                // The folded corner flap, tinted light violet.
                float r2 = 3.5f * u;
                using (var flap = new GraphicsPath())
                {
                    PointF tr = P(56, 21), fold = P(69, 34);
                    // The flap is a right triangle with its square corner at (56, 34). It runs
                    // down the left side, turns through the rounded corner, and then along y = 34
                    // to the fold point.
                    flap.AddLine(tr.X, tr.Y, tr.X, fold.Y - r2);
                    // The −90 sweep goes counter-clockwise from 180° to 90°, rounding the square
                    // corner with a 3.5-unit radius.
                    flap.AddArc(tr.X, fold.Y - 2 * r2, 2 * r2, 2 * r2, 180, -90);
                    flap.AddLine(tr.X + r2, fold.Y, fold.X, fold.Y);
                    // Closing the figure runs the hypotenuse back to (56, 21), along the page's
                    // cut edge.
                    flap.CloseFigure();
                    using (var violet = new SolidBrush(Color.FromArgb(201, 202, 251)))
                        g.FillPath(violet, flap);
                }
                // The clip is cleared before Restore so no later call in this method draws under
                // the band exclusion.
                g.ResetClip();
            }
            g.Restore(state);
        }

        /// <summary>
        /// Returns a new bitmap that the caller must dispose. The ARGB format and transparent clear
        /// leave pixels outside the rounded tile at alpha 0.
        /// </summary>
        public static Bitmap RenderAppLogo(int size)
        {
            var bmp = new Bitmap(size, size, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.Transparent);
                DrawLogoMark(g, new RectangleF(0, 0, size, size));
            }
            return bmp;
        }

        /// <summary>
        /// Returns a new square bitmap holding one glyph scaled to fill it, and the caller must
        /// dispose it.
        /// </summary>
        public static Bitmap ToBitmap(IconKind kind, int size, Color color)
        {
            var bmp = new Bitmap(size, size, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (var g = Graphics.FromImage(bmp))
                Draw(g, kind, new RectangleF(0, 0, size, size), color);
            return bmp;
        }

        // ---- Optical inset: how much of a 24-unit glyph's box is empty, per side ----
        // The 24px design box and the glyph's ink bounds differ, so callers can inset by the
        // ink's own offset from its box. Measured once per kind and cached.

        private static readonly System.Collections.Generic.Dictionary<int, float[]> _inkX =
            new System.Collections.Generic.Dictionary<int, float[]>();

        /// <summary>Empty fraction of the icon's 24px box on its LEFT and RIGHT edges
        /// (derived by rasterizing once; cached).</summary>
        public static float[] InkInsetsX(IconKind kind)
        {
            // The cache is keyed by the kind's integer value, and later calls return the same
            // array instance.
            float[] v;
            if (_inkX.TryGetValue((int)kind, out v)) return v;
            v = new float[] { 0f, 0f };
            // The glyph is rendered at 96px, so s = 4 and one pixel is a quarter grid unit.
            using (var bmp = new Bitmap(96, 96, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
            {
                using (var g = Graphics.FromImage(bmp))
                    Draw(g, kind, new RectangleF(0, 0, 96, 96), Color.Black);
                // These are sentinels: if no pixel passes the test, as for None or a kind with no
                // case, the result stays {0, 0}.
                int minX = 96, maxX = -1;
                // x is the outer loop and y the inner, and the break ends only the inner loop.
                // Pixels with alpha of 100 or less are ignored so that faint anti-aliasing does
                // not widen the measured ink.
                for (int x = 0; x < 96; x++) for (int y = 0; y < 96; y++)
                    if (bmp.GetPixel(x, y).A > 100)
                    {
                        if (x < minX) minX = x;
                        maxX = x;   // columns scanned ascending, so the last hit is the rightmost
                        break;      // one hit per column is enough
                    }
                // If the ink spans columns 16..79, the result is {16/96, (95 − 79)/96}, which is
                // about {0.167, 0.167}.
                if (maxX >= 0)
                    v = new float[] { minX / 96f, (95 - maxX) / 96f };
            }
            // Empty results are cached too, so None is rasterized only once.
            _inkX[(int)kind] = v;
            return v;
        }

        /// <summary>Writes a multi-size .ico (16/20/24/32/40/48/64/128/256) with PNG-encoded
        /// entries.</summary>
        public static void WriteIco(string path)
        {
            // Every size is rendered from the vector logo, so no entry is a resampled copy of
            // another.
            int[] sizes = { 16, 20, 24, 32, 40, 48, 64, 128, 256 };
            var pngs = new byte[sizes.Length][];
            for (int i = 0; i < sizes.Length; i++)
                using (var bmp = RenderAppLogo(sizes[i]))
                using (var ms = new System.IO.MemoryStream())
                {
                    bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    pngs[i] = ms.ToArray();
                }
            using (var fs = System.IO.File.Create(path))
            using (var bw = new System.IO.BinaryWriter(fs))
            {
                // This is the ICO header: a reserved 0, type 1 for icon, and the image count.
                // BinaryWriter writes little-endian, as the format needs.
                bw.Write((short)0); bw.Write((short)1); bw.Write((short)sizes.Length);
                // The first image starts after the 6-byte header and one 16-byte directory entry
                // per image, which is 6 + 16·9 = 150.
                int offset = 6 + 16 * sizes.Length;
                for (int i = 0; i < sizes.Length; i++)
                {
                    // The width and height fields are single bytes, so 256 is written as 0, which
                    // the format reads as 256.
                    bw.Write((byte)(sizes[i] >= 256 ? 0 : sizes[i]));
                    bw.Write((byte)(sizes[i] >= 256 ? 0 : sizes[i]));
                    // These are the palette colour count (0, no palette) and a reserved byte.
                    bw.Write((byte)0); bw.Write((byte)0);
                    // These are the colour planes (1) and bits per pixel (32).
                    bw.Write((short)1); bw.Write((short)32);
                    bw.Write(pngs[i].Length);
                    bw.Write(offset);
                    // Each entry's offset follows the previous image: if the first PNG is 800
                    // bytes at offset 150, the second starts at 950.
                    offset += pngs[i].Length;
                }
                // The image data is written in the same order as the directory entries, so the
                // computed offsets line up.
                foreach (var p in pngs) bw.Write(p);
            }
        }

        /// <summary>Painted mark for the Icon property (title bar / alt-tab / taskbar),
        /// rendered at 32px scaled for the current DPI.</summary>
        public static Icon CreateWindowIcon()
        {
            // GetHicon creates an icon handle from the bitmap's pixels before the using block
            // disposes the bitmap.
            using (var bmp = RenderAppLogo(Theme.S(32)))
                return Icon.FromHandle(bmp.GetHicon());
        }
    }
}
