/*
 * Holds one page of the document, either a raster scan kept as encoded image bytes or a reference
 * to a page of a loaded PDF. FromRaster and FromPdf set the page kind, its size in points and a
 * base thumbnail. The user's rotation, crop and edit list are then changed on the page. Each
 * render either decodes the bytes again or asks the PDF renderer, then Compose draws the edits,
 * crops and finally rotates. Thumbnail caches that composite and rebuilds it only when Version
 * changes, so changes to Crop or Edits made directly need Touch to show.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ScanToPDF.Pdf;

namespace ScanToPDF.Core
{
    internal enum PageKind { Raster, PdfVector }

    internal sealed class PageItem : IDisposable
    {
        /// <summary>
        /// Shared by all instances: each new page takes the next value, so ids start at 1 and rise
        /// in creation order.
        /// </summary>
        private static int _nextId = 1;
        public PageItem()
        {
            Id = _nextId++;
            // Created here so HasEdits, HasErase and DrawEdits never meet a null list.
            Edits = new List<EditObject>();
        }

        public int Id { get; private set; }
        public PageKind Kind { get; private set; }
        public string Source { get; private set; }

        // bitmap source (always stored as encoded bytes to keep memory low)
        public byte[] ImageData { get; private set; }   // encoded image payload
        public bool IsJpeg { get; private set; }
        public int PixelWidth { get; private set; }
        public int PixelHeight { get; private set; }
        public int Components { get; private set; }
        /// <summary>
        /// Raster pages fall back to 200 when the caller passes 1 or less. PDF pages use 72, so one
        /// point maps to one unit.
        /// </summary>
        public float Dpi { get; private set; }

        // pdf source
        public PdfSourceDocument PdfDoc { get; private set; }
        public int PdfIndex { get; private set; }

        // common
        /// <summary>The source PDF page's own rotation.</summary>
        public int IntrinsicRotation { get; private set; }
        /// <summary>Image keeps its native size.</summary>
        public bool NaturalSize { get; private set; }
        /// <summary>
        /// Size in points (1/72 inch); for raster pages it is derived from the pixel size and Dpi.
        /// </summary>
        public double WidthPt { get; private set; }
        public double HeightPt { get; private set; }
        public int Rotation { get; private set; }
        /// <summary>Normalised (0..1) crop rectangle; empty = full page.</summary>
        public RectangleF Crop;

        // editing
        public List<EditObject> Edits { get; private set; }
        /// <summary>
        /// Raised by Touch and compared with _thumbVersion to decide whether the cached thumbnail
        /// is stale.
        /// </summary>
        public int Version { get; private set; }
        public bool HasEdits { get { return Edits.Count > 0; } }
        /// <summary>True when any edit is an erase object.</summary>
        public bool HasErase
        {
            get { return Edits.Exists(delegate(EditObject o) { return o is EraseObject; }); }
        }
        /// <summary>True when any edit is not an erase object, or when a PDF vector
        /// page carries any edits.</summary>
        public bool HasOverlayObjects
        {
            get
            {
                return Edits.Exists(delegate(EditObject o) { return !(o is EraseObject); })
                       || (Kind == PageKind.PdfVector && HasEdits);
            }
        }
        public bool HasCrop
        {
            // An empty Crop, or one covering at least 0.999 of both axes, counts as no crop.
            // Example: (0,0,1,1) gives false, while (0.1,0,0.9,1) gives true because its width is
            // 0.9.
            get { return !Crop.IsEmpty && (Crop.Width < 0.999f || Crop.Height < 0.999f); }
        }
        /// <summary>
        /// Only exact matches count; this relies on RotateBy and SetRotation keeping Rotation in
        /// 0..359.
        /// </summary>
        public bool IsQuarterTurned { get { return Rotation == 90 || Rotation == 270; } }

        /// <summary>
        /// Example: 1700x2200 pixels at 200 dpi give 612x792 pt (8.5x11 in).
        /// </summary>
        public static PageItem FromRaster(byte[] data, bool isJpeg, int w, int h, int components,
                                          float dpi, Bitmap thumb, string source, bool naturalSize)
        {
            var p = new PageItem
            {
                Kind = PageKind.Raster,
                ImageData = data,
                IsJpeg = isJpeg,
                PixelWidth = w,
                PixelHeight = h,
                Components = components,
                Dpi = dpi > 1f ? dpi : 200f,
                _baseThumb = thumb,
                Source = source,
                NaturalSize = naturalSize
            };
            // Uses p.Dpi after the fallback, not the dpi argument, so a zero or negative dpi
            // cannot divide by zero here.
            p.WidthPt = w / (double)p.Dpi * 72.0;
            p.HeightPt = h / (double)p.Dpi * 72.0;
            return p;
        }

        /// <summary>
        /// The PDF's own rotation goes to IntrinsicRotation, while the user's Rotation stays 0. Dpi
        /// 72 makes the badge and the point-to-pixel maths treat points as pixels.
        /// </summary>
        public static PageItem FromPdf(PdfSourceDocument doc, int index, PdfPageInfo info, Bitmap thumb, string source)
        {
            return new PageItem
            {
                Kind = PageKind.PdfVector,
                PdfDoc = doc,
                PdfIndex = index,
                IntrinsicRotation = info.Rotation,
                WidthPt = info.WidthPt,
                HeightPt = info.HeightPt,
                _baseThumb = thumb,
                Source = source,
                NaturalSize = true,
                Dpi = 72f
            };
        }

        public void RotateBy(int degrees)
        {
            // Taking the modulo twice keeps negative turns in range. Example: Rotation 0 with
            // RotateBy(-90) gives -90 % 360 = -90, then +360 = 270, then % 360 = 270.
            Rotation = ((Rotation + degrees) % 360 + 360) % 360;
            // Bumps Version so the next Thumbnail read rebuilds the composite with the new
            // rotation.
            Touch();
        }
        public void SetRotation(int degrees)
        {
            Rotation = ((degrees % 360) + 360) % 360;
            Touch();
        }
        public void Touch() { Version++; }

        public string Badge
        {
            get
            {
                // Raster pages show rounded dpi, e.g. 299.7 becomes "300 dpi". The pencil mark is
                // appended when any edit exists.
                if (Kind == PageKind.PdfVector) return HasEdits ? "PDF ✎" : "PDF";
                return ((int)Math.Round(Dpi)).ToString() + " dpi" + (HasEdits ? " ✎" : "");
            }
        }

        // ---------------- rendering ----------------

        private Bitmap _baseThumb;
        private Bitmap _thumb;
        /// <summary>
        /// Starts below Version's initial 0, so the first Thumbnail read always builds a composite.
        /// </summary>
        private int _thumbVersion = -1;

        /// <summary>Rasterise the base (unedited) content to at most
        /// <paramref name="maxSide"/> pixels.</summary>
        public Bitmap RenderBase(int maxSide)
        {
            return RenderBase(maxSide, false);
        }

        public Bitmap RenderBase(int maxSide, bool fast)
        {
            // PDF pages go to the renderer; the fast flag only affects raster pages.
            if (Kind == PageKind.PdfVector)
                return PdfDoc.Renderer.Render(PdfIndex, maxSide);

            // The encoded bytes are decoded on every call; no decoded image is kept.
            using (var ms = new MemoryStream(ImageData, false))
            using (var img = Image.FromStream(ms, false, false))
            {
                // Capped at 1, so images are never upscaled. Example: 2480x3508 with maxSide 1000
                // gives scale 1000/3508 ≈ 0.285, and the output is 707x1000.
                float scale = Math.Min(1f, maxSide / (float)Math.Max(img.Width, img.Height));
                // Max(1, …) keeps a very thin image at least one pixel wide after rounding.
                int w = Math.Max(1, (int)Math.Round(img.Width * scale));
                int h = Math.Max(1, (int)Math.Round(img.Height * scale));
                // Output is always 24bpp RGB, and the white clear fills any transparent areas.
                var bmp = new Bitmap(w, h, PixelFormat.Format24bppRgb);
                using (var g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                    // No resampling at 1:1 — it only smears text edges;
                    // downscaling keeps quality interpolation.
                    g.InterpolationMode = scale >= 1f
                        ? System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor
                        : (fast ? System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear
                                : System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic);
                    // High-quality offset while shrinking. At 1:1, Half offset aligns source and
                    // target pixels so nearest-neighbour copies them exactly.
                    g.PixelOffsetMode = scale < 1f
                        ? System.Drawing.Drawing2D.PixelOffsetMode.HighQuality
                        : System.Drawing.Drawing2D.PixelOffsetMode.Half;
                    g.DrawImage(img, new Rectangle(0, 0, w, h));
                }
                return bmp;
            }
        }

        /// <summary>Rasterise only a region (page points); PDF pages render at
        /// <paramref name="vectorDpi"/>.</summary>
        public Bitmap RenderBaseRegion(RectangleF regionPt, float vectorDpi)
        {
            // Clips the request to the page. A region wholly outside the page becomes a 1x1 pt
            // square at the origin, so there is always something to render.
            regionPt = RectangleF.Intersect(regionPt,
                new RectangleF(0f, 0f, (float)WidthPt, (float)HeightPt));
            if (regionPt.Width <= 0f || regionPt.Height <= 0f)
                regionPt = new RectangleF(0f, 0f, 1f, 1f);

            if (Kind == PageKind.PdfVector)
                return PdfDoc.Renderer.RenderRegion(PdfIndex, regionPt,
                    WidthPt, HeightPt, vectorDpi);

            // Pixels per point, i.e. Dpi/72. Example: at 144 dpi, sx ≈ 2, so region (10,20) to
            // (40,60) pt maps to pixels (20,40) to (80,120).
            double sx = PixelWidth / WidthPt, sy = PixelHeight / HeightPt;
            // Floor on the near edges and ceiling on the far edges widen the area outward, so
            // pixels that are only partly covered are included.
            var src = Rectangle.FromLTRB(
                (int)Math.Floor(regionPt.Left * sx),
                (int)Math.Floor(regionPt.Top * sy),
                (int)Math.Ceiling(regionPt.Right * sx),
                (int)Math.Ceiling(regionPt.Bottom * sy));
            src.Intersect(new Rectangle(0, 0, PixelWidth, PixelHeight));
            // Keeps a drawable 1x1 source when rounding and clipping leave nothing.
            if (src.Width < 1 || src.Height < 1) src = new Rectangle(0, 0, 1, 1);
            using (var ms = new MemoryStream(ImageData, false))
            using (var img = Image.FromStream(ms, false, false))
            {
                var dst = new Bitmap(src.Width, src.Height, PixelFormat.Format24bppRgb);
                using (var g = Graphics.FromImage(dst))
                {
                    g.Clear(Color.White);
                    // A straight pixel copy with no resampling, since source and target sizes
                    // match.
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                    g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
                    g.DrawImage(img, new Rectangle(0, 0, src.Width, src.Height),
                        src, GraphicsUnit.Pixel);
                }
                // Declare the region's scale.
                dst.SetResolution(Dpi, Dpi);
                return dst;
            }
        }

        /// <summary>Full-resolution native image (bitonal-safe).</summary>
        public Bitmap LoadNativeImage()
        {
            // Raster pages only: it reads ImageData, which FromPdf leaves unset.
            using (var ms = new MemoryStream(ImageData, false))
            using (var img = Image.FromStream(ms, false, false))
            {
                // 1-bit images are cloned as 1bpp because copying through new Bitmap would not
                // keep the bitonal format. The copy is needed either way because img is disposed
                // with the stream.
                return img.PixelFormat == PixelFormat.Format1bppIndexed
                    ? ((Bitmap)img).Clone(new Rectangle(0, 0, img.Width, img.Height), PixelFormat.Format1bppIndexed)
                    : new Bitmap(img);
            }
        }

        /// <summary>Draws the edit objects, scaling the page's WidthPt x HeightPt
        /// to (0,0)-(bmpWidth,bmpHeight).</summary>
        public void DrawEdits(Graphics g, int bmpWidth, int bmpHeight)
        {
            if (Edits.Count == 0) return;
            // Save and Restore return the caller's transform and smoothing mode unchanged after
            // the edits are drawn.
            var prev = g.Save();
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            // Edit objects draw in page points; this maps them onto the bitmap. Example: a 612 pt
            // wide page on a 1224 px bitmap scales by 2.
            g.ScaleTransform((float)(bmpWidth / WidthPt), (float)(bmpHeight / HeightPt));
            for (int i = 0; i < Edits.Count; i++)
                Edits[i].Draw(g);
            g.Restore(prev);
        }

        /// <summary>Full final composite (edits, crop and rotation applied).</summary>
        public Bitmap RenderComposite(int maxSide)
        {
            // The base bitmap is disposed here; Compose returns a new bitmap that the caller owns.
            using (var baseBmp = RenderBase(maxSide))
                return Compose(baseBmp);
        }

        private Bitmap Compose(Bitmap baseBmp)
        {
            // Draws onto a fresh bitmap so the source is left untouched, which lets Thumbnail
            // reuse _baseThumb on every rebuild.
            var result = new Bitmap(baseBmp.Width, baseBmp.Height, PixelFormat.Format24bppRgb);
            using (var g = Graphics.FromImage(result))
            {
                g.DrawImage(baseBmp, 0, 0, baseBmp.Width, baseBmp.Height);
                // Edits come before crop and crop before rotation, so Crop and the edit
                // coordinates both refer to the unrotated page.
                DrawEdits(g, result.Width, result.Height);
            }

            if (HasCrop)
            {
                // Example: Crop (0.1,0.2,0.5,0.5) on a 1000x1400 bitmap gives pixels (100,280)
                // with size 500x700.
                var r = Rectangle.Round(new RectangleF(Crop.X * result.Width, Crop.Y * result.Height,
                    Crop.Width * result.Width, Crop.Height * result.Height));
                r.Intersect(new Rectangle(0, 0, result.Width, result.Height));
                // Crops of one pixel or less on either axis are skipped, and the uncropped image
                // is kept.
                if (r.Width > 1 && r.Height > 1)
                {
                    var cropped = result.Clone(r, PixelFormat.Format24bppRgb);
                    result.Dispose();
                    result = cropped;
                }
            }

            // Applied last and in place; turns of 90 or 270 swap the result's width and height.
            ApplyRotation(result, Rotation);
            return result;
        }

        public Bitmap Thumbnail
        {
            get
            {
                // Rebuilt only when Version has moved since the last build.
                if (_thumb == null || _thumbVersion != Version)
                {
                    if (_thumb != null) _thumb.Dispose();
                    _thumb = Compose(_baseThumb);
                    _thumbVersion = Version;
                }
                // The page keeps ownership: the next rebuild or Dispose frees this bitmap, so
                // callers should neither keep nor dispose it.
                return _thumb;
            }
        }

        public Bitmap BaseThumbnail { get { return _baseThumb; } }

        /// <summary>
        /// Only exactly 90, 180 or 270 rotate the bitmap; any other angle, including 0, leaves it
        /// unchanged.
        /// </summary>
        public static void ApplyRotation(Bitmap bmp, int angle)
        {
            if (angle == 90) bmp.RotateFlip(RotateFlipType.Rotate90FlipNone);
            else if (angle == 180) bmp.RotateFlip(RotateFlipType.Rotate180FlipNone);
            else if (angle == 270) bmp.RotateFlip(RotateFlipType.Rotate270FlipNone);
        }

        public void Dispose()
        {
            // Frees only the two thumbnails; ImageData and PdfDoc are left as they are.
            if (_thumb != null) _thumb.Dispose();
            if (_baseThumb != null) _baseThumb.Dispose();
            _thumb = _baseThumb = null;
        }
    }
}
