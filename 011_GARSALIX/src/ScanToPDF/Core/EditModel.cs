/*
 * Holds the editable objects placed over a page (text, images, shapes and opaque erase patches),
 * each stored as an unrotated box in page points plus a clockwise angle about the box center.
 * Rendering goes through EditObject.Draw, which moves the origin to the center, applies the
 * rotation and asks the subclass to draw into a box centered on the origin. ToLocal and ToPage
 * convert between page and local space for hit tests and extents. After a resize, OnResized lets
 * text rescale its font and refit, and lets lines and arrows reset their height. ShapeGeometry
 * supplies polygon and arrow-head points to both this screen drawing and the PDF overlay writer.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace ScanToPDF.Core
{
    /// <summary>An in-session edit on a page. Geometry lives in page points;
    /// Bounds is the unrotated box around Center and Angle rotates the content
    /// about that center.</summary>
    internal abstract class EditObject
    {
        public RectangleF Bounds;   // local box, centered on Center (page points)
        public float Angle;         // degrees clockwise in y-down page space

        /// <summary>
        /// Returns a new object of the same type with the same box, angle and settings, so the copy
        /// can be changed without touching the original.
        /// </summary>
        public abstract EditObject Clone();

        /// <summary>Content centered on the local origin; Draw applies rotation.</summary>
        protected abstract void DrawContent(Graphics g, RectangleF box);

        public PointF Center
        {
            // Midpoint of Bounds; every rotation, in drawing and in the coordinate conversions,
            // turns about this point, so moving Bounds moves the pivot with it.
            get { return new PointF(Bounds.X + Bounds.Width / 2, Bounds.Y + Bounds.Height / 2); }
        }

        /// <summary>Resize preserves aspect (physical images, text blocks).</summary>
        public virtual bool KeepAspect { get { return false; } }

        /// <summary>
        /// Saves the Graphics state, then moves the origin to Center, rotates, and hands
        /// DrawContent a same-size box centered on the origin. It restores afterward so the
        /// caller's transform is unchanged for the next object.
        /// </summary>
        public void Draw(Graphics g)
        {
            GraphicsState state = g.Save();
            PointF c = Center;
            g.TranslateTransform(c.X, c.Y);
            // Angles under 0.01 degree count as zero and skip the rotate call.
            if (Math.Abs(Angle) > 0.01f) g.RotateTransform(Angle);
            DrawContent(g, new RectangleF(-Bounds.Width / 2, -Bounds.Height / 2,
                Bounds.Width, Bounds.Height));
            g.Restore(state);
        }

        /// <summary>Page point into object-local space (inverse of Draw).</summary>
        public PointF ToLocal(PointF p)
        {
            PointF c = Center;
            // Rotates by the negative angle to undo Draw's rotation. Example: Angle 90, Center
            // (0,0), page point (0,10) gives local (10,0), and ToPage maps (10,0) back to (0,10).
            double a = -Angle * Math.PI / 180;
            double dx = p.X - c.X;
            double dy = p.Y - c.Y;
            return new PointF(
                (float)(dx * Math.Cos(a) - dy * Math.Sin(a)),
                (float)(dx * Math.Sin(a) + dy * Math.Cos(a)));
        }

        /// <summary>
        /// Inverse of ToLocal: rotates a local point by Angle and adds Center.
        /// </summary>
        public PointF ToPage(PointF local)
        {
            PointF c = Center;
            double a = Angle * Math.PI / 180;
            return new PointF(
                (float)(c.X + local.X * Math.Cos(a) - local.Y * Math.Sin(a)),
                (float)(c.Y + local.X * Math.Sin(a) + local.Y * Math.Cos(a)));
        }

        public bool HitTest(PointF pagePoint, float tolerance)
        {
            // Tests in local space so a rotated box is hit on its true outline. The tolerance
            // widens every side: a 20x10 box with tolerance 2 accepts local |x| up to 12 and |y|
            // up to 7.
            PointF l = ToLocal(pagePoint);
            return Math.Abs(l.X) <= Bounds.Width / 2 + tolerance
                && Math.Abs(l.Y) <= Bounds.Height / 2 + tolerance;
        }

        /// <summary>Page-space bounding rectangle of the rotated box.</summary>
        public RectangleF RotatedExtent()
        {
            // Maps the four local corners to the page and takes their min and max. Example: a
            // 10x10 box at 45 degrees gives an extent about 14.14 wide and high around the same
            // center.
            float hw = Bounds.Width / 2, hh = Bounds.Height / 2;
            PointF[] pts = { ToPage(new PointF(-hw, -hh)), ToPage(new PointF(hw, -hh)),
                ToPage(new PointF(hw, hh)), ToPage(new PointF(-hw, hh)) };
            float l = float.MaxValue, t = float.MaxValue, r = float.MinValue, b = float.MinValue;
            foreach (PointF p in pts)
            {
                l = Math.Min(l, p.X); t = Math.Min(t, p.Y);
                r = Math.Max(r, p.X); b = Math.Max(b, p.Y);
            }
            return RectangleF.FromLTRB(l, t, r, b);
        }

        /// <summary>
        /// Called after Bounds has been changed by a resize, with the previous box; the base
        /// version does nothing.
        /// </summary>
        public virtual void OnResized(RectangleF oldBounds) { }
    }

    /// <summary>Unicode text typed over the page.</summary>
    internal sealed class TextObject : EditObject
    {
        public string Text = "Text";
        public string FontFamily = "Arial";
        public float SizePt = 18;
        public Color Color = Color.Black;
        public bool Bold, Italic, Underline;

        /// <summary>
        /// Text boxes resize with locked aspect; the height ratio then drives the font size in
        /// OnResized.
        /// </summary>
        public override bool KeepAspect { get { return true; } }

        public override EditObject Clone()
        {
            return new TextObject { Bounds = Bounds, Angle = Angle, Text = Text,
                FontFamily = FontFamily, SizePt = SizePt, Color = Color,
                Bold = Bold, Italic = Italic, Underline = Underline };
        }

        /// <summary>Bold/Italic/Underline as a combined FontStyle.</summary>
        public FontStyle Style
        {
            get
            {
                FontStyle s = FontStyle.Regular;
                if (Bold) s |= FontStyle.Bold;
                if (Italic) s |= FontStyle.Italic;
                if (Underline) s |= FontStyle.Underline;
                return s;
            }
        }

        /// <summary>The single font-creation path shared by measurement and
        /// drawing. Tries the given family, then Arial, then the generic sans
        /// serif, stripping styles a family lacks.</summary>
        public static Font CreateFont(string family, float size, FontStyle style, GraphicsUnit unit)
        {
            // Tries the requested family, then Arial. The FontFamily constructor throws
            // ArgumentException for a name that is not installed, which moves on to the next name;
            // if both fail, a regular generic sans serif font is used.
            foreach (string name in new[] { family, "Arial" })
                try
                {
                    FontStyle fs = style;
                    using (FontFamily ff = new FontFamily(name))
                    {
                        // Drop inapplicable styles cheapest-glyph-loss first.
                        if (!ff.IsStyleAvailable(fs)) fs &= ~FontStyle.Italic;
                        if (!ff.IsStyleAvailable(fs)) fs &= ~FontStyle.Bold;
                        // If removing italic and bold still leaves an unavailable style, only the
                        // underline bit is kept.
                        if (!ff.IsStyleAvailable(fs)) fs = style & FontStyle.Underline;
                    }
                    // Size is clamped to at least 1, so a zero or negative SizePt still yields a
                    // font.
                    return new Font(name, Math.Max(1f, size), fs, unit);
                }
                catch (ArgumentException) { }
            return new Font(System.Drawing.FontFamily.GenericSansSerif, Math.Max(1f, size), FontStyle.Regular, unit);
        }

        public Font CreateFont()
        {
            // World units make the font size count in the Graphics' own coordinates, so SizePt is
            // in page points whenever drawing runs under a page-point transform.
            return CreateFont(FontFamily, SizePt, Style, GraphicsUnit.World);
        }

        /// <summary>Typographic format with MeasureTrailingSpaces, so measured
        /// widths include trailing blanks, and NoClip.</summary>
        private static StringFormat Format()
        {
            // Clones because GenericTypographic is a shared instance; each caller gets its own
            // copy and disposes it.
            StringFormat sf = (StringFormat)StringFormat.GenericTypographic.Clone();
            sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoClip;
            return sf;
        }

        /// <summary>Grow/shrink the box to the rendered text (kept corner anchored).</summary>
        public void FitToText()
        {
            // The top-left corner is taken in page space before Bounds changes, because the refit
            // keeps that corner fixed even when the box is rotated.
            PointF tl = ToPage(new PointF(-Bounds.Width / 2, -Bounds.Height / 2));
            SizeF m;
            // The 1x1 bitmap only supplies a Graphics for measuring. With its identity transform
            // and the World-unit font, the result is in the same units as SizePt.
            using (Bitmap bmp = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bmp))
            using (Font f = CreateFont())
            using (StringFormat sf = Format())
            {
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                // Empty text is measured as one space so the box still gets a line height.
                string content = string.IsNullOrEmpty(Text) ? " " : Text;
                m = g.MeasureString(content, f, new PointF(0, 0), sf);
            }
            // Padding is 12% of the font size on each side, the same inset DrawContent uses.
            // Example: SizePt 18 gives pad 2.16, so even an empty box is at least 15.12 wide and
            // 22.32 high.
            float pad = SizePt * 0.12f;
            float w = Math.Max(m.Width, SizePt * 0.6f) + 2 * pad;
            float h = Math.Max(m.Height, SizePt) + 2 * pad;
            // New center keeps the old top-left corner fixed.
            double a = Angle * Math.PI / 180;
            // Adds the half-size vector, rotated by Angle, to the fixed corner; at Angle 0 the new
            // center is simply tl + (w/2, h/2).
            float cx = (float)(tl.X + w / 2 * Math.Cos(a) - h / 2 * Math.Sin(a));
            float cy = (float)(tl.Y + w / 2 * Math.Sin(a) + h / 2 * Math.Cos(a));
            Bounds = new RectangleF(cx - w / 2, cy - h / 2, w, h);
        }

        public override void OnResized(RectangleF oldBounds)
        {
            // Scales the font by the height ratio, with a 4 pt floor: height 30 to 45 turns 18 pt
            // into 27 pt. Very small old heights are skipped to avoid dividing by near zero. The
            // refit then replaces whatever width was dragged.
            if (oldBounds.Height > 0.1f)
                SizePt = Math.Max(4f, SizePt * Bounds.Height / oldBounds.Height);
            FitToText();
        }

        protected override void DrawContent(Graphics g, RectangleF box)
        {
            // The current hint is saved and restored afterward so the caller's rendering settings
            // are left as they were.
            System.Drawing.Text.TextRenderingHint old = g.TextRenderingHint;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            using (Font f = CreateFont())
            using (SolidBrush b = new SolidBrush(Color))
            using (StringFormat sf = Format())
            {
                // Same 12% inset as FitToText, so the text lands where the box was measured for
                // it.
                float pad = SizePt * 0.12f;
                g.DrawString(Text ?? "", f, b, new PointF(box.X + pad, box.Y + pad), sf);
            }
            g.TextRenderingHint = old;
        }
    }

    /// <summary>Image object held as its encoded image bytes.</summary>
    internal sealed class ImageObject : EditObject
    {
        public override bool KeepAspect { get { return true; } }

        /// <summary>
        /// Encoded image bytes, kept unchanged; the decoded Bitmap is derived from them.
        /// </summary>
        public byte[] Data;
        private readonly object _drawLock = new object();  // GDI+ bitmap is not thread safe for concurrent DrawImage

        public ImageObject(byte[] data) { Data = data; }

        public bool IsJpeg
        {
            // Checks for the JPEG start-of-image marker in the first two bytes.
            get { return Data != null && Data.Length > 2 && Data[0] == 0xFF && Data[1] == 0xD8; }
        }

        private Bitmap _bitmap;
        public Bitmap Bitmap
        {
            get
            {
                // Decoded on first access and cached for every later draw.
                if (_bitmap == null)
                {
                    using (MemoryStream ms = new MemoryStream(Data))
                    using (Image src = Image.FromStream(ms))
                    {
                        // Normalize to 32bpp ARGB so drawing/indexing is consistent.
                        Bitmap norm = new Bitmap(src.Width, src.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                        using (Graphics g = Graphics.FromImage(norm))
                        {
                            g.Clear(Color.Transparent);
                            // Nearest-neighbor sampling with a half-pixel offset copies pixels one
                            // to one at the same size, without blending neighbors.
                            g.InterpolationMode = InterpolationMode.NearestNeighbor;
                            g.PixelOffsetMode = PixelOffsetMode.Half;
                            g.DrawImage(src, new Rectangle(0, 0, src.Width, src.Height));
                        }
                        // The redrawn copy does not depend on the stream, so the stream and the
                        // source image can be disposed when the using block ends.
                        _bitmap = norm;
                    }
                }
                return _bitmap;
            }
        }

        /// <summary>
        /// Stores the bitmap as PNG bytes, which keep its pixels without lossy compression.
        /// </summary>
        public static ImageObject FromBitmap(Bitmap bmp)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                return new ImageObject(ms.ToArray());
            }
        }

        public override EditObject Clone()
        {
            // The copy shares the same byte array and decodes its own bitmap on first draw.
            return new ImageObject(Data) { Bounds = Bounds, Angle = Angle };
        }

        protected override void DrawContent(Graphics g, RectangleF box)
        {
            InterpolationMode old = g.InterpolationMode;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            // Scales the cached bitmap into the box with bicubic filtering; the lock serializes
            // drawing of this object's bitmap.
            lock (_drawLock) g.DrawImage(Bitmap, box);
            g.InterpolationMode = old;
        }
    }

    /// <summary>Shared shape geometry in local space: polygon vertices for a
    /// (width, height) box and the arrow head.</summary>
    internal static class ShapeGeometry
    {
        public static bool IsLineLike(ShapeKind k)
        {
            // Lines and arrows are drawn along the local x-axis, so their box height is not part
            // of the drawn shape.
            return k == ShapeKind.Line || k == ShapeKind.Arrow;
        }

        public static PointF[] Polygon(ShapeKind k, float w, float h)
        {
            // Vertices are centered on the origin and span the full w by h box; kinds without a
            // case here return null.
            float l = -w / 2, r = w / 2, t = -h / 2, b = h / 2;
            switch (k)
            {
                case ShapeKind.Rectangle:
                    return new[] { new PointF(l, t), new PointF(r, t), new PointF(r, b), new PointF(l, b) };
                case ShapeKind.Triangle:
                    // Apex at the top middle, base along the bottom edge.
                    return new[] { new PointF(0, t), new PointF(r, b), new PointF(l, b) };
                case ShapeKind.Star:
                {
                    PointF[] pts = new PointF[10];
                    // Outer and inner radii alternate, starting at the top and stepping 36 degrees
                    // per point.
                    double[] rr = { 1.0, 0.381966 };
                    for (int i = 0; i < 10; i++)
                    {
                        double ang = -Math.PI / 2 + i * Math.PI / 5;
                        pts[i] = new PointF((float)(Math.Cos(ang) * rr[i % 2]),
                            (float)(Math.Sin(ang) * rr[i % 2]));
                    }
                    // The unit star is not vertically symmetric (top tip at y -1, lowest tips near
                    // 0.809), so its extents are measured and every point is rescaled so the star
                    // fills the box exactly.
                    float minX = float.MaxValue, maxX = float.MinValue, minY = float.MaxValue, maxY = float.MinValue;
                    foreach (PointF p in pts)
                    {
                        minX = Math.Min(minX, p.X); maxX = Math.Max(maxX, p.X);
                        minY = Math.Min(minY, p.Y); maxY = Math.Max(maxY, p.Y);
                    }
                    for (int i = 0; i < 10; i++)
                        pts[i] = new PointF(l + (pts[i].X - minX) / (maxX - minX) * w,
                            t + (pts[i].Y - minY) / (maxY - minY) * h);
                    return pts;
                }
                default:
                    return null;
            }
        }

        /// <summary>Arrow geometry: head length scales with stroke, never longer
        /// than 90% of the width. Returns head triangle points (local space).</summary>
        public static float ArrowHeadLength(float stroke)
        {
            // Grows linearly with the stroke: stroke 3 gives 15.6.
            return stroke * 3.2f + 6f;
        }
        public static PointF[] ArrowHead(float w, float stroke, out float shaftEnd)
        {
            // Example: w 100 and stroke 3 give head 15.6, tip at x 50, base at 34.4, half-width
            // 8.58 and shaft end 38.3. The 0.9w cap keeps the head inside short arrows, and the
            // shaft stops a quarter into the head so its round cap sits under the filled head.
            float head = Math.Min(ArrowHeadLength(stroke), w * 0.9f);
            float half = head * 0.55f;
            float tipX = w / 2;
            float baseX = tipX - head;
            shaftEnd = baseX + head * 0.25f;
            return new[] { new PointF(tipX, 0), new PointF(baseX, -half), new PointF(baseX, half) };
        }
    }

    internal sealed class ShapeObject : EditObject
    {
        public ShapeKind Kind;
        public Color Color = Color.FromArgb(211, 47, 47);
        public bool Outline = true;
        public float StrokeWidth = 3;

        public bool IsLineLike { get { return ShapeGeometry.IsLineLike(Kind); } }

        public override EditObject Clone()
        {
            return new ShapeObject { Bounds = Bounds, Angle = Angle, Kind = Kind,
                Color = Color, Outline = Outline, StrokeWidth = StrokeWidth };
        }

        /// <summary>Line-like box height follows the stroke; arrows use the head
        /// length so the head stays grabbable when the stroke is thin.</summary>
        public float LineBoxHeight
        {
            get
            {
                // Example: stroke 3 makes an arrow box 17.16 high, a little taller than its head;
                // a plain line's box is as tall as its stroke but at least 2.
                if (Kind == ShapeKind.Arrow)
                    return ShapeGeometry.ArrowHeadLength(StrokeWidth) * 1.1f;
                return Math.Max(StrokeWidth, 2f);
            }
        }

        public override void OnResized(RectangleF oldBounds)
        {
            // Only lines and arrows react; their height is reset so a drag changes just their
            // length.
            if (IsLineLike) FitLineBox();
        }

        /// <summary>Snap a line-like object's box to its auto-following height,
        /// keeping its vertical center.</summary>
        public void FitLineBox()
        {
            if (!IsLineLike) return;
            PointF c = Center;
            float h = LineBoxHeight;
            // Keeps X, Width and the vertical center; only the height changes.
            Bounds = new RectangleF(Bounds.X, c.Y - h / 2, Bounds.Width, h);
        }

        protected override void DrawContent(Graphics g, RectangleF box)
        {
            SmoothingMode oldSm = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            float w = box.Width, h = box.Height;
            // Width is floored at 0.1. Lines get miter joins and everything else round joins.
            using (Pen pen = new Pen(Color, Math.Max(0.1f, StrokeWidth))
            {
                LineJoin = Kind == ShapeKind.Line ? LineJoin.Miter : LineJoin.Round,
                StartCap = LineCap.Round, EndCap = LineCap.Round,
            })
            using (SolidBrush brush = new SolidBrush(Color))
            {
                if (Kind == ShapeKind.Line)
                {
                    // A straight segment across the full width on the center axis; the box height
                    // does not affect it.
                    g.DrawLine(pen, -w / 2, 0, w / 2, 0);
                }
                else if (Kind == ShapeKind.Arrow)
                {
                    float shaftEnd;
                    PointF[] head = ShapeGeometry.ArrowHead(w, StrokeWidth, out shaftEnd);
                    g.DrawLine(pen, -w / 2, 0, shaftEnd, 0);
                    // The head is filled, then outlined with a round-joined pen at half the stroke
                    // width.
                    g.FillPolygon(brush, head);
                    using (Pen p = new Pen(Color, Math.Max(0.1f, StrokeWidth * 0.5f)) { LineJoin = LineJoin.Round })
                        g.DrawPolygon(p, head);
                }
                else if (Kind == ShapeKind.Ellipse)
                {
                    // Outline draws only the stroke; otherwise the shape is filled in the same
                    // color and the stroke width is unused.
                    if (Outline) g.DrawEllipse(pen, -w / 2, -h / 2, w, h);
                    else g.FillEllipse(brush, -w / 2, -h / 2, w, h);
                }
                else
                {
                    // Polygon shapes take their vertices from ShapeGeometry for the current box
                    // size.
                    PointF[] pts = ShapeGeometry.Polygon(Kind, w, h);
                    if (Outline) g.DrawPolygon(pen, pts);
                    else g.FillPolygon(brush, pts);
                }
            }
            g.SmoothingMode = oldSm;
        }
    }

    /// <summary>Area repair: an opaque fill drawn over the page content.</summary>
    internal sealed class EraseObject : EditObject
    {
        public Color Fill = Color.White;

        public override EditObject Clone()
        {
            return new EraseObject { Bounds = Bounds, Angle = Angle, Fill = Fill };
        }

        protected override void DrawContent(Graphics g, RectangleF box)
        {
            SmoothingMode oldSm = g.SmoothingMode;
            // Antialiasing is off so the edges are solid, and the fill is grown by half a unit on
            // every side to cover pixels along the box edge.
            g.SmoothingMode = SmoothingMode.None;
            using (SolidBrush b = new SolidBrush(Fill))
                g.FillRectangle(b, box.X - 0.5f, box.Y - 0.5f, box.Width + 1, box.Height + 1);
            g.SmoothingMode = oldSm;
        }
    }
}
