using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using ScanToPDF.Core;

namespace ScanToPDF.Pdf
{
    /// <summary>PDFsharp-bound half of the application: opens source documents
    /// for import and composes the exported document from vector and raster
    /// pages, with any edit overlays drawn on top.</summary>
    internal static class PdfSharpBridge
    {
        /// <summary>Opens the source document so exports can embed its pages.
        /// Returns false (and clears the import document) when PDFsharp cannot
        /// read it.</summary>
        public static bool TryOpenForImport(PdfSourceDocument doc)
        {
            try
            {
                // The import document is null on failure; Compose opens it again on demand and
                // lets that exception propagate.
                doc.ImportDocument = OpenImport(doc.Bytes);
                return true;
            }
            catch (Exception)
            {
                doc.ImportDocument = null;
                return false;
            }
        }

        /// <summary>Kept out of <see cref="TryOpenForImport"/> and not inlined so
        /// the caller can be jitted without resolving PDFsharp.</summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static object OpenImport(byte[] bytes)
        {
            // Import mode is required so AddPage can copy pages from this document into another
            // one.
            return PdfReader.Open(new MemoryStream(bytes, false), PdfDocumentOpenMode.Import);
        }

        /// <summary>Builds the output document from the export parts: raster
        /// pages come from <paramref name="rasterPdf"/>, vector pages from their
        /// source documents, and each part's overlay is drawn onto its page.</summary>
        public static void Compose(Stream output, IList<ExportPart> parts,
            byte[] rasterPdf, string title, string producer)
        {
            PdfDocument outDoc = new PdfDocument();
            outDoc.Info.Title = title;
            outDoc.Info.Creator = producer;
            outDoc.Options.CompressContentStreams = true;

            // Null when every part is a vector page; a raster part then fails on rasterSource, so
            // callers must pass raster bytes whenever any part has no VectorPage.
            PdfDocument rasterSource = rasterPdf == null ? null : PdfReader.Open(
                new MemoryStream(rasterPdf, false), PdfDocumentOpenMode.Import);
            // Image streams must outlive the drawing calls until Save has written them, so they
            // are disposed only after the document is saved.
            List<IDisposable> keepAlive = new List<IDisposable>();
            try
            {
                foreach (ExportPart part in parts)
                {
                    PdfPage page;
                    double[] m;
                    if (part.VectorPage == null)
                    {
                        // RasterIndex indexes the raster document's pages, not the position of the
                        // part in the list.
                        page = outDoc.AddPage(rasterSource.Pages[part.RasterIndex]);
                        m = part.Map;
                    }
                    else
                    {
                        PageItem pm = part.VectorPage;
                        PdfDocument src = pm.PdfDoc.ImportDocument as PdfDocument;
                        // A source that failed TryOpenForImport, or was never opened, is opened
                        // here; the result is cached on the source so later pages reuse it.
                        if (src == null)
                        {
                            src = (PdfDocument)OpenImport(pm.PdfDoc.Bytes);
                            pm.PdfDoc.ImportDocument = src;
                        }
                        page = outDoc.AddPage(src.Pages[pm.PdfIndex]);
                        // Normalises any multiple of 90, including negatives, into 0..359; for
                        // example -90 gives 270.
                        int intrinsic = ((page.Rotate % 360) + 360) % 360;
                        // The map must be built before the crop is applied, because PageBox reads
                        // the crop box that ApplyCrop replaces.
                        m = VectorMap(page, pm, intrinsic);
                        if (pm.HasCrop) ApplyCrop(page, pm, intrinsic);
                        // The user rotation is added on top of the page's own rotation rather than
                        // replacing it.
                        page.Rotate = (intrinsic + pm.Rotation) % 360;
                    }
                    if (part.Overlay != null && part.Overlay.Count > 0)
                        OverlayWriter.Draw(page, part.Overlay, m, keepAlive);
                }
                outDoc.Save(output, false);
            }
            finally
            {
                // A disposal failure must not hide an exception from composing or saving.
                foreach (IDisposable d in keepAlive) { try { d.Dispose(); } catch { } }
            }
        }

        private static void PageBox(PdfPage np, out double bx, out double by,
            out double bw, out double bh)
        {
            // The crop box, when present, defines the visible area; corners may be stored in
            // either order, so the box is normalised to min corner plus size.
            PdfRectangle box = np.Elements.ContainsKey("/CropBox")
                ? np.Elements.GetRectangle("/CropBox") : np.MediaBox;
            bx = Math.Min(box.X1, box.X2);
            by = Math.Min(box.Y1, box.Y2);
            bw = Math.Abs(box.X2 - box.X1);
            bh = Math.Abs(box.Y2 - box.Y1);
        }

        /// <summary>Display point (u, v in [0,1], y down - the display mapping's
        /// own units) to unrotated PDF user space, whose visible orientation is
        /// the intrinsic clockwise turn preceding the re-homing rotate.</summary>
        private static void DisplayToPdf(double u, double v, int intrinsic,
            double bx, double by, double bw, double bh, out double x, out double y)
        {
            // The cases undo a clockwise turn: at 90 the display's top-left (0,0) lands at unit
            // (0,1), the top-left of the unrotated box.
            double vx, vy;  // unit square, y up
            switch (intrinsic)
            {
                case 90: vx = v; vy = 1 - u; break;
                case 180: vx = 1 - u; vy = 1 - v; break;
                case 270: vx = 1 - v; vy = u; break;
                default: vx = u; vy = v; break;
            }
            x = bx + vx * bw;
            // Flips y so that display v=0 is the top edge of the box.
            y = by + (1 - vy) * bh;
        }

        /// <summary>Matrix taking page-point edit coordinates into the PDF user
        /// space of the imported page, accounting for its intrinsic rotation.</summary>
        private static double[] VectorMap(PdfPage np, PageItem page, int intrinsic)
        {
            double bx, by, bw, bh;
            PageBox(np, out bx, out by, out bw, out bh);
            double ox, oy, ex, ey, yx, yy;
            // Images of the origin and the two unit axes give the affine matrix directly: the axis
            // differences are the linear part and the origin is the offset.
            DisplayToPdf(0, 0, intrinsic, bx, by, bw, bh, out ox, out oy);
            DisplayToPdf(1, 0, intrinsic, bx, by, bw, bh, out ex, out ey);
            DisplayToPdf(0, 1, intrinsic, bx, by, bw, bh, out yx, out yy);
            double sw = page.WidthPt, sh = page.HeightPt;
            // Dividing by the page size in points turns edit coordinates into the 0..1 display
            // units; a 612-wide page maps x=612 to the right edge.
            return new[] { (ex - ox) / sw, (ey - oy) / sw, (yx - ox) / sh, (yy - oy) / sh,
                ox, oy };
        }

        /// <summary>Replaces the exported page's crop box with the page crop
        /// mapped through the intrinsic rotation.</summary>
        private static void ApplyCrop(PdfPage np, PageItem page, int intrinsic)
        {
            double bx, by, bw, bh;
            PageBox(np, out bx, out by, out bw, out bh);
            RectangleF c = page.Crop;
            // Crop is taken in the same 0..1 display units as DisplayToPdf expects.
            double[] us = { c.Left, c.Right }, vs = { c.Top, c.Bottom };
            double x0 = double.MaxValue, y0 = double.MaxValue,
                x1 = double.MinValue, y1 = double.MinValue;
            // All four corners are mapped because under 90 or 270 the rotated corners swap axes;
            // the min/max gives the upright box.
            foreach (double u in us) foreach (double v in vs)
            {
                double x, y;
                DisplayToPdf(u, v, intrinsic, bx, by, bw, bh, out x, out y);
                x0 = Math.Min(x0, x); x1 = Math.Max(x1, x);
                y0 = Math.Min(y0, y); y1 = Math.Max(y1, y);
            }
            np.CropBox = new PdfRectangle(new XPoint(x0, y0), new XPoint(x1, y1));
        }
    }
}
