/*
 * Turns scanned or imported pages into PDF files. Each page becomes either a raster page, whose
 * image is encoded as a PDF image XObject that is fitted and centred on the chosen paper, or a
 * passthrough page taken from a vector-capable source PDF. WriteDocument sorts pages into
 * ExportPart records. If no part has a passthrough page or an overlay, the pages go straight to
 * PdfDocumentWriter; otherwise the raster pages are first written to an in-memory PDF and handed
 * with the parts to PdfSharpBridge.Compose. JPEG data passes through unchanged, pure
 * black-and-white bitmaps become 1-bit Flate, and other bitmaps become 8-bit Flate with a PNG
 * Paeth predictor and an optional alpha soft mask.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using ScanToPDF.Core;

namespace ScanToPDF.Pdf
{
    /// <summary>Builds PDF documents from PageItems. Output PDFs contain only the pages passed in.</summary>
    internal static class PdfExporter
    {
        public const string Producer = "ScanToPDF";
        /// <summary>
        /// Paper sizes in PDF points (1/72 inch); A4's 210 × 297 mm converts to 595.276 × 841.89.
        /// </summary>
        const double A4W = 595.276, A4H = 841.89, LetterW = 612, LetterH = 792;   // points

        /// <summary>
        /// Fits the page image inside the target page with its aspect ratio kept and centres it; in
        /// ImageSize mode the page equals the image and the scale factor is 1.
        /// </summary>
        public static PdfImagePage BuildRasterPage(PageItem src, PageSizeMode mode)
        {
            var img = EncodeBase(src);

            double k = src.WidthPt, h = src.HeightPt;

            // Natural size overrides the page size setting.
            if (src.NaturalSize) mode = PageSizeMode.ImageSize;

            double pw, ph;
            if (mode == PageSizeMode.ImageSize) { pw = k; ph = h; }
            else
            {
                // Any mode other than ImageSize and A4 falls through to Letter.
                pw = mode == PageSizeMode.A4 ? A4W : LetterW;
                ph = mode == PageSizeMode.A4 ? A4H : LetterH;
                // Landscape page for a landscape image.
                if (k > h) { double t = pw; pw = ph; ph = t; }
            }
            // The smaller ratio makes the image touch two opposite page edges. Example: an A4
            // target with a 1000 × 500 pt image swaps to landscape 841.89 × 595.276, so f =
            // min(0.84189, 1.19055) = 0.84189. The image becomes 841.89 × 420.945 and ImageY =
            // (595.276 − 420.945) / 2 ≈ 87.17.
            double f = Math.Min(pw / k, ph / h);
            double iw = k * f, ih = h * f;
            var spec = new PdfImagePage
            {
                Image = img, PageWidth = pw, PageHeight = ph,
                ImageWidth = iw, ImageHeight = ih,
                ImageX = (pw - iw) / 2, ImageY = (ph - ih) / 2,
                Rotate = src.Rotation
            };
            // Crop edges are fractions of the image measured from its top-left corner. The y
            // values use 1 − fraction because PDF user space grows upward, so the crop bottom
            // gives the lower y. Example: Top 0.1 and Bottom 0.9 give CropY1 = ImageY + 0.1·ih and
            // CropY2 = ImageY + 0.9·ih.
            if (src.HasCrop)
            {
                var c = src.Crop;
                spec.HasCrop = true;
                spec.CropX1 = spec.ImageX + c.Left * iw;
                spec.CropX2 = spec.ImageX + c.Right * iw;
                spec.CropY1 = spec.ImageY + (1 - c.Bottom) * ih;
                spec.CropY2 = spec.ImageY + (1 - c.Top) * ih;
            }
            return spec;
        }

        /// <summary>
        /// Produces the image XObject data. Without erase edits the source is passed through as
        /// JPEG or re-encoded losslessly; with them the image is flattened and the erase boxes are
        /// painted in first.
        /// </summary>
        static PdfImageData EncodeBase(PageItem src)
        {
            if (!src.HasErase)
            {
                if (src.IsJpeg) return PdfImageEncoder.FromJpeg(src.ImageData, src.PixelWidth, src.PixelHeight, src.Components);
                using (var bmp = src.LoadNativeImage()) return PdfImageEncoder.Lossless(bmp);
            }
            // Text whiteout baked into the image: every PDF reader displays it.
            using (var bmp = src.LoadNativeImage())
            using (var flat = new Bitmap(bmp.Width, bmp.Height, PixelFormat.Format32bppArgb))
            {
                // Nearest-neighbour sampling with a half-pixel offset copies the source 1:1 onto
                // the 32-bit ARGB canvas without blurring it.
                using (var g = Graphics.FromImage(flat))
                {
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                    g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
                    g.DrawImage(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));
                    g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                    // Erase box corners, scaled from page points to image pixels.
                    float kx = (float)(flat.Width / src.WidthPt), ky = (float)(flat.Height / src.HeightPt);
                    foreach (var e in src.Edits.OfType<EraseObject>())
                    {
                        // Half extents are grown by 0.5, so each box covers half a unit beyond its
                        // bounds on every side. Corners are built around the box centre, mapped to
                        // page points by ToPage, then scaled to pixels. For example, a 2480 px
                        // wide image on a 595.276 pt page gives kx ≈ 4.166.
                        float hw = e.Bounds.Width / 2f + 0.5f, hh = e.Bounds.Height / 2f + 0.5f;
                        var corners = new[] { e.ToPage(new PointF(-hw, -hh)), e.ToPage(new PointF(hw, -hh)),
                            e.ToPage(new PointF(hw, hh)), e.ToPage(new PointF(-hw, hh)) }
                            .Select(p => new PointF(p.X * kx, p.Y * ky)).ToArray();
                        using (var br = new SolidBrush(e.Fill)) g.FillPolygon(br, corners);
                    }
                }
                // The flattened canvas is 32-bit ARGB, so Lossless sends it to Continuous, never
                // to the 1-bit path.
                return PdfImageEncoder.Lossless(flat);
            }
        }

        /// <summary>Maps page points (y-down) to PDF user space, for annotations and overlays.</summary>
        static double[] RasterMap(PdfImagePage spec, PageItem p)
        {
            // The matrix [kx 0 0 −ky e f] scales points to the placed image size and flips y. Page
            // point (0,0), the top-left, maps to (ImageX, ImageY + ImageHeight), and (WidthPt,
            // HeightPt) maps to (ImageX + ImageWidth, ImageY).
            double kx = spec.ImageWidth / p.WidthPt, ky = spec.ImageHeight / p.HeightPt;
            return new[] { kx, 0, 0, -ky, spec.ImageX, spec.ImageY + spec.ImageHeight };
        }

        public static void ExportSingle(string path, IList<PageItem> pages, PageSizeMode mode)
        {
            WriteAtomic(path, s => WriteDocument(s, pages, mode, Path.GetFileNameWithoutExtension(path)));
        }

        public static List<string> ExportSeparate(string basePath, IList<PageItem> pages, PageSizeMode mode)
        {
            string dir = Path.GetDirectoryName(basePath) ?? "";
            string stem = Path.GetFileNameWithoutExtension(basePath);
            var outFiles = new List<string>();
            for (int i = 0; i < pages.Count; i++)
            {
                // Page numbers are zero-padded to three digits, so scan.pdf gives scan_001.pdf,
                // scan_002.pdf and so on; page 1000 and later get four digits. Each file holds one
                // page, takes its own name as its title and replaces any existing file of that
                // name.
                string file = Path.Combine(dir, stem + "_" + (i + 1).ToString("D3") + ".pdf");
                var one = new List<PageItem> { pages[i] };
                WriteAtomic(file, s => WriteDocument(s, one, mode, Path.GetFileNameWithoutExtension(file)));
                outFiles.Add(file);
            }
            return outFiles;
        }

        /// <summary>Writes a PDF with raster pages, passthrough pages and overlay/annotation objects.</summary>
        public static void WriteDocument(Stream output, IList<PageItem> pages, PageSizeMode mode, string title)
        {
            // A null or empty page list is rejected before anything is written to output.
            if (pages == null || pages.Count == 0) throw new ArgumentException("No pages to write.");
            var raster = new List<PdfImagePage>();
            var order = new List<ExportPart>();
            foreach (var p in pages)
            {
                // Only pages whose PDF is vector capable are passed through; every other page,
                // including PDF pages from a document that is not vector capable, is rasterised by
                // BuildRasterPage.
                if (p.Kind == PageKind.PdfVector && p.PdfDoc.VectorCapable)
                    order.Add(new ExportPart { VectorPage = p,
                        Overlay = p.HasEdits ? p.Edits.ToList() : null });
                else
                {
                    var spec = BuildRasterPage(p, mode);
                    // RasterIndex is the page's position in the raster list. The overlay here is
                    // gated by HasOverlayObjects, not HasEdits as for passthrough pages; erase
                    // boxes are already painted into the image by EncodeBase.
                    order.Add(new ExportPart { RasterIndex = raster.Count,
                        Overlay = p.HasOverlayObjects ? p.Edits.ToList() : null,
                        Map = RasterMap(spec, p) });
                    raster.Add(spec);
                }
            }
            // Fast path: with no passthrough pages and no overlays, the raster pages are written
            // directly to output.
            if (order.All(x => x.VectorPage == null && x.Overlay == null))
            {
                PdfDocumentWriter.Write(output, raster, title, Producer);
                return;
            }
            // rasterPdf stays null when every page is a passthrough page.
            byte[] rasterPdf = null;
            if (raster.Count > 0)
                using (var ms = new MemoryStream()) { PdfDocumentWriter.Write(ms, raster, title, Producer); rasterPdf = ms.ToArray(); }
            PdfSharpBridge.Compose(output, order, rasterPdf, title, Producer);
        }

        static void WriteAtomic(string path, Action<Stream> write)
        {
            // The document is first written next to the target as path.tmp. It is moved over the
            // target only after the write delegate returns, so a write that throws leaves any
            // existing file as it was.
            string tmp = path + ".tmp";
            try
            {
                // FileShare.None keeps other processes from opening the temporary file during the
                // write; the buffer is 64 KiB.
                using (var fs = new FileStream(tmp, FileMode.Create, FileAccess.Write, FileShare.None, 1 << 16))
                    write(fs);
                // File.Move does not overwrite an existing file, so the old target is deleted
                // first.
                if (File.Exists(path)) File.Delete(path);
                File.Move(tmp, path);
            }
            finally { if (File.Exists(tmp)) try { File.Delete(tmp); } catch { } }
        }
    }

    /// <summary>Data and dictionary entries of a PDF image XObject.</summary>
    internal sealed class PdfImageData
    {
        /// <summary>
        /// Pixel dimensions of the image.
        /// </summary>
        public int Width, Height;
        public byte[] Data;
        public string Filter;          // null, "/DCTDecode" or "/FlateDecode"
        public string ColorSpace;      // "/DeviceGray", "/DeviceRGB" or "/DeviceCMYK"
        /// <summary>
        /// Stays 8 except on the 1-bit bilevel path.
        /// </summary>
        public int BitsPerComponent = 8;
        public string Decode;          // e.g. "[1 0]" for inverted 1-bit
        public string DecodeParms;     // e.g. "<< /Predictor 15 ... >>"
        public byte[] SMask;           // Flate-compressed alpha plane
        public string SMaskDecodeParms;
    }

    /// <summary>PDF image encoders. JPEG passes through unchanged.</summary>
    static class PdfImageEncoder
    {
        /// <summary>
        /// A component count of 4 maps to DeviceCMYK, 1 maps to DeviceGray, and any other count
        /// maps to DeviceRGB. The JPEG bytes become the stream data unchanged.
        /// </summary>
        public static PdfImageData FromJpeg(byte[] jpeg, int width, int height, int components)
        {
            return new PdfImageData
            {
                Width = width, Height = height, Data = jpeg,
                Filter = "/DCTDecode", BitsPerComponent = 8,
                ColorSpace = components == 4 ? "/DeviceCMYK" : components == 1 ? "/DeviceGray" : "/DeviceRGB"
            };
        }

        /// <summary>Picks a lossless representation: 1-bit Flate for bilevel, else 8-bit with PNG predictor.</summary>
        public static PdfImageData Lossless(Bitmap bmp)
        {
            // Only 1-bit indexed bitmaps try the bilevel path. If their palette is not pure black
            // and white, they fall back to Continuous like every other format.
            if (bmp.PixelFormat == PixelFormat.Format1bppIndexed)
            {
                var d = TryBilevel(bmp);
                if (d != null) return d;
            }
            return Continuous(bmp);
        }

        static PdfImageData TryBilevel(Bitmap bmp)
        {
            var pal = bmp.Palette.Entries;
            if (pal.Length < 2) return null;
            // Luminance here is R+G+B, so 0 is black and 765 (3 × 255) is white. Both entries must
            // be gray, each must be black or white, and the two must differ.
            int lum0 = pal[0].R + pal[0].G + pal[0].B, lum1 = pal[1].R + pal[1].G + pal[1].B;
            bool g0 = pal[0].R == pal[0].G && pal[0].G == pal[0].B, g1 = pal[1].R == pal[1].G && pal[1].G == pal[1].B;
            // Need grayscale entries that are both pure black/white (abnormal palettes keep exact colors via RGB).
            bool gray = (lum0 == 0 || lum0 == 765) && (lum1 == 0 || lum1 == 765) && lum0 != lum1;
            if (!g0 || !g1 || !gray) return null;
            // Each row is copied as bpr = ceil(w/8) bytes, which drops the stride padding; for
            // example, w = 10 gives 2 bytes per row. No predictor is applied to the 1-bit data.
            int w = bmp.Width, h = bmp.Height, bpr = (w + 7) / 8;
            var z = new ZlibWriter();
            var data = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format1bppIndexed);
            try
            {
                var row = new byte[bpr];
                for (int y = 0; y < h; y++)
                {
                    System.Runtime.InteropServices.Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, bpr);
                    z.Write(row, 0, bpr);
                }
            }
            finally { bmp.UnlockBits(data); }
            // DeviceGray at 1 bit reads 0 as black. When palette entry 0 is white (lum0 = 765),
            // the Decode array [1 0] inverts that reading, so each bit keeps its palette colour.
            return new PdfImageData
            {
                Width = w, Height = h, Data = z.Finish(), Filter = "/FlateDecode",
                ColorSpace = "/DeviceGray", BitsPerComponent = 1,
                Decode = lum0 == 765 ? "[1 0]" : null
            };
        }

        static PdfImageData Continuous(Bitmap bmp)
        {
            int w = bmp.Width, h = bmp.Height;
            var data = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            try
            {
                // Format32bppArgb pixels sit in memory as B, G, R, A, four bytes each.
                var src = new byte[w * 4];
                // Pass 1: detect whether any pixel is translucent or non-gray.
                bool gray = true, alpha = false;
                // Pass 1 stops early once it has found both a colour pixel and a translucent one,
                // since further rows cannot change either flag.
                for (int y = 0; y < h && (gray || !alpha); y++)
                {
                    System.Runtime.InteropServices.Marshal.Copy(data.Scan0 + y * data.Stride, src, 0, src.Length);
                    int o = 0;
                    for (int x = 0; x < w; x++, o += 4)
                    {
                        if (src[o + 3] != 255) alpha = true;
                        if (gray && (src[o] != src[o + 1] || src[o + 1] != src[o + 2])) gray = false;
                    }
                }
                // Gray images store one byte per pixel and colour images three; the same count
                // goes into /Colors in DecodeParms.
                int bpp = gray ? 1 : 3;
                var pngMain = new PngPredictor(w, bpp);
                var pngA = alpha ? new PngPredictor(w, 1) : null;
                var zMain = new ZlibWriter();
                var zA = alpha ? new ZlibWriter() : null;
                // Pass 2: encode.
                var main = new byte[w * bpp];
                var aChan = alpha ? new byte[w] : null;
                for (int y = 0; y < h; y++)
                {
                    System.Runtime.InteropServices.Marshal.Copy(data.Scan0 + y * data.Stride, src, 0, src.Length);
                    int o = 0;
                    for (int x = 0; x < w; x++, o += 4)
                    {
                        // For gray pixels any channel will do, because all three are equal; colour
                        // pixels are reordered from BGR to RGB.
                        if (gray) main[x] = src[o];
                        else { main[x * 3] = src[o + 2]; main[x * 3 + 1] = src[o + 1]; main[x * 3 + 2] = src[o]; }
                        if (alpha) aChan[x] = src[o + 3];
                    }
                    pngMain.WriteRow(main, zMain);
                    if (alpha) pngA.WriteRow(aChan, zA);
                }
                // /Predictor 15 tells the reader that each row starts with a PNG filter-type byte,
                // which PngPredictor writes; /Columns is the width in pixels.
                var result = new PdfImageData
                {
                    Width = w, Height = h, Data = zMain.Finish(), Filter = "/FlateDecode",
                    BitsPerComponent = 8, ColorSpace = gray ? "/DeviceGray" : "/DeviceRGB",
                    DecodeParms = string.Format("<< /Predictor 15 /Colors {0} /BitsPerComponent 8 /Columns {1} >>", bpp, w)
                };
                // Alpha is kept as a separate 8-bit soft mask with its own predictor and
                // compressor.
                if (alpha)
                {
                    result.SMask = zA.Finish();
                    result.SMaskDecodeParms = string.Format("<< /Predictor 15 /Colors 1 /BitsPerComponent 8 /Columns {0} >>", w);
                }
                return result;
            }
            finally { bmp.UnlockBits(data); }
        }

        /// <summary>PNG "Paeth" row filter: each scanline is written as its difference from the predicted values.</summary>
        sealed class PngPredictor
        {
            readonly int _bpp;
            byte[] _prev;
            readonly byte[] _out;
            /// <summary>
            /// _prev starts as zeros, so on the first row up and up-left are 0 and Paeth always
            /// predicts from the left neighbour. _out holds one extra byte for the filter type.
            /// </summary>
            public PngPredictor(int width, int bpp) { _bpp = bpp; _prev = new byte[width * bpp]; _out = new byte[width * bpp + 1]; }
            public void WriteRow(byte[] cur, ZlibWriter z)
            {
                _out[0] = 4; // PNG "Paeth" - most adaptive filter for continuous-tone scans
                for (int i = 0; i < cur.Length; i++)
                {
                    // Neighbours are _bpp bytes apart, which is the same channel of the adjacent
                    // pixel; before the first pixel they count as 0.
                    int left = i < _bpp ? 0 : cur[i - _bpp];
                    int up = _prev[i];
                    int upLeft = i < _bpp ? 0 : _prev[i - _bpp];
                    int p = left + up - upLeft;
                    int dl = Math.Abs(p - left), du = Math.Abs(p - up), dd = Math.Abs(p - upLeft);
                    // Ties go to left, then up, then up-left, the order the PNG standard requires.
                    // Example: left 100, up 120 and up-left 110 give p = 110 and distances 10, 10
                    // and 0, so up-left (110) is chosen.
                    int pred = dl <= du && dl <= dd ? left : du <= dd ? up : upLeft;
                    // The subtraction wraps modulo 256 through the byte cast, and the decoder
                    // reverses it by adding the prediction back.
                    _out[i + 1] = (byte)(cur[i] - pred);
                }
                z.Write(_out, 0, _out.Length);
                // The current row becomes the next row's "up"; cur must be exactly width × bpp
                // bytes.
                Buffer.BlockCopy(cur, 0, _prev, 0, cur.Length);
            }
        }
    }

    /// <summary>Streaming zlib (RFC 1950) compressor emitting /FlateDecode-ready data.</summary>
    internal sealed class ZlibWriter
    {
        private readonly System.IO.MemoryStream _ms = new System.IO.MemoryStream();
        private readonly System.IO.Compression.DeflateStream _deflate;
        /// <summary>
        /// Adler-32 running sums over the uncompressed bytes, starting at 1 and 0 as RFC 1950
        /// specifies.
        /// </summary>
        private uint _a = 1, _b;
        public ZlibWriter()
        {
            _ms.WriteByte(0x78); _ms.WriteByte(0xDA);   // zlib header (best compression)
            // leaveOpen is true, so disposing the deflater in Finish flushes its last block
            // without closing _ms, which then receives the checksum trailer.
            _deflate = new System.IO.Compression.DeflateStream(_ms, System.IO.Compression.CompressionLevel.Optimal, true);
        }
        public void Write(byte[] data, int offset, int count)
        {
            _deflate.Write(data, offset, count);
            int i = offset, stop = offset + count;
            while (i < stop)
            {
                // 5552 is the largest count of bytes that can be summed before _b could overflow
                // 32 bits, and 65521 is the Adler-32 modulus; reducing after each chunk keeps the
                // sums exact.
                int chunk = Math.Min(5552, stop - i);
                for (int j = 0; j < chunk; j++) { _a += data[i + j]; _b += _a; }
                _a %= 65521; _b %= 65521;
                i += chunk;
            }
        }
        public byte[] Finish()
        {
            // Disposing the deflater ends the compressed data, so any Write after Finish throws.
            // The checksum is appended big-endian.
            _deflate.Dispose();
            uint adler = (_b << 16) | _a;
            _ms.WriteByte((byte)(adler >> 24)); _ms.WriteByte((byte)(adler >> 16));
            _ms.WriteByte((byte)(adler >> 8)); _ms.WriteByte((byte)adler);
            return _ms.ToArray();
        }
    }

    /// <summary>One output page: either a passthrough page or a raster page with its coordinate mapping.</summary>
    internal sealed class ExportPart
    {
        public PageItem VectorPage;            // passthrough content
        public List<EditObject> Overlay;       // edit objects for this page
        /// <summary>
        /// -1 marks a passthrough part; a raster part holds its index into the raster page list.
        /// </summary>
        public int RasterIndex = -1;
        /// <summary>
        /// Only raster parts set this, to the RasterMap result.
        /// </summary>
        public double[] Map;                   // a,b,c,d,e,f from page points to PDF user space
    }
}
