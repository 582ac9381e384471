/*
 * Wraps the Windows PDF engine to open a PDF held in memory, read page sizes and rotation, and
 * render whole pages or regions into GDI+ bitmaps. Every engine call runs inside a thread pool
 * task through Run. Each asynchronous WinRT operation is blocked on by a Wait overload, which
 * turns engine errors into IOException. Renders on one renderer are serialised by its _gate lock,
 * but GetInfo is not. Each instance joins a static list when constructed and leaves it on Dispose,
 * so DisposeAll can release any renderers still open.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using Windows.Data.Pdf;
using Windows.Storage.Streams;

namespace ScanToPDF.Pdf
{
    /// <summary>
    /// Windows.Data.Pdf based renderer: the OS's own PDF engine. The work runs on thread pool tasks.
    /// </summary>
    internal sealed class PdfRenderer : IDisposable
    {
        private PdfDocument _doc;
        private InMemoryRandomAccessStream _stream;
        private readonly object _gate = new object();

        private PdfRenderer(PdfDocument doc, InMemoryRandomAccessStream stream)
        {
            _doc = doc; _stream = stream;
            // DisposeAll finds live instances through this list; WasUsed is set here and never
            // cleared.
            lock (Open_) Open_.Add(this);
            WasUsed = true;
        }

        static readonly List<PdfRenderer> Open_ = new List<PdfRenderer>();
        public static bool WasUsed { get; private set; }

        public int PageCount { get { return (int)_doc.PageCount; } }

        /// <summary>
        /// Copies the bytes into an in-memory stream, loads it and returns a renderer that keeps
        /// the stream. Any load failure, including an engine IOException, is reported as
        /// InvalidDataException.
        /// </summary>
        public static PdfRenderer Open(byte[] pdf)
        {
            return Run(() =>
            {
                var stream = new InMemoryRandomAccessStream();
                var writer = new DataWriter(stream);
                writer.WriteBytes(pdf);
                Wait(writer.StoreAsync());
                // Detaching lets the stream outlive the writer, and rewinding makes the loader
                // start at the first byte.
                writer.DetachStream();
                stream.Seek(0);
                try { return new PdfRenderer(Wait(PdfDocument.LoadFromStreamAsync(stream)), stream); }
                catch (Exception ex) { throw new InvalidDataException("The PDF is damaged or protected with a password.", ex); }
            });
        }

        /// <summary>
        /// The engine gives page size in DIPs (1/96 inch), so multiplying by 0.75 gives points; for
        /// example, 816 × 1056 DIP becomes 612 × 792 pt. Any rotation other than 90, 180 or 270
        /// counts as 0.
        /// </summary>
        public PdfPageInfo GetInfo(int index)
        {
            return Run(() =>
            {
                var page = _doc.GetPage((uint)index);
                var info = new PdfPageInfo
                {
                    WidthPt = page.Size.Width * 0.75, HeightPt = page.Size.Height * 0.75,   // 96 DIP -> 72 pt
                    Rotation = page.Rotation == PdfPageRotation.Rotate90 ? 90
                             : page.Rotation == PdfPageRotation.Rotate180 ? 180
                             : page.Rotation == PdfPageRotation.Rotate270 ? 270 : 0
                };
                page.Dispose();
                return info;
            });
        }

        /// <summary>Renders a page so its longest side is maxSidePx pixels.</summary>
        public Bitmap Render(int index, int maxSidePx)
        {
            return DecodePng(RunLocked(() =>
            {
                var page = _doc.GetPage((uint)index);
                double w0 = page.Size.Width, h0 = page.Size.Height;
                // The longer side gets exactly maxSidePx, the other side keeps the aspect ratio,
                // and neither goes below 1 px. Example: 816 × 1056 DIP with maxSidePx 2000 gives
                // scale ≈ 1.894 and a 1545 × 2000 image.
                double scale = maxSidePx / Math.Max(w0, h0);
                var opts = new PdfPageRenderOptions
                {
                    DestinationWidth = (uint)Math.Max(1, Math.Round(w0 * scale)),
                    DestinationHeight = (uint)Math.Max(1, Math.Round(h0 * scale)),
                    BackgroundColor = Windows.UI.Color.FromArgb(255, 255, 255, 255)
                };
                var ras = new InMemoryRandomAccessStream();
                Wait(page.RenderToStreamAsync(ras, opts));
                // The page is disposed once its PNG is in ras; the bytes are then read back into a
                // managed array.
                page.Dispose();
                var bytes = new byte[ras.Size];
                var reader = new DataReader(ras.GetInputStreamAt(0));
                Wait(reader.LoadAsync((uint)ras.Size));
                reader.ReadBytes(bytes);
                return bytes;
            }));
        }

        /// <summary>Renders only regionPt (page points, top-left origin) at the given DPI.</summary>
        public Bitmap RenderRegion(int index, RectangleF regionPt, double pageWidthPt, double pageHeightPt, float dpi)
        {
            // scale is pixels per point. If the region's longer side would pass 8000 px, scale
            // shrinks so that side is exactly 8000. Example: an 800 pt tall region at 800 dpi
            // would be 8889 px, so scale drops from about 11.11 to 10.
            double scale = dpi / 72.0;
            double longest = Math.Max(regionPt.Width, regionPt.Height) * scale;
            if (longest > 8000) scale *= 8000 / longest;                       // cap at ~8000 px
            var bmp = DecodePng(RunLocked(() =>
            {
                var page = _doc.GetPage((uint)index);
                // SourceRect is in the engine's DIP units, so each axis is converted by the ratio
                // of the engine's page size to the caller's size in points. The caller's size must
                // describe the same page.
                double size = page.Size.Width / pageWidthPt;                   // DIP units per point
                double sizeY = page.Size.Height / pageHeightPt;
                var opts = new PdfPageRenderOptions
                {
                    SourceRect = new Windows.Foundation.Rect(regionPt.X * size, regionPt.Y * sizeY,
                                                             regionPt.Width * size, regionPt.Height * sizeY),
                    DestinationWidth = (uint)Math.Max(1, Math.Round(regionPt.Width * scale)),
                    DestinationHeight = (uint)Math.Max(1, Math.Round(regionPt.Height * scale)),
                    BackgroundColor = Windows.UI.Color.FromArgb(255, 255, 255, 255)
                };
                var ras = new InMemoryRandomAccessStream();
                Wait(page.RenderToStreamAsync(ras, opts));
                page.Dispose();
                var bytes = new byte[ras.Size];
                var reader = new DataReader(ras.GetInputStreamAt(0));
                Wait(reader.LoadAsync((uint)ras.Size));
                reader.ReadBytes(bytes);
                return bytes;
            }));
            // The resolution records the effective DPI after any cap, so the bitmap's physical
            // size matches the region.
            bmp.SetResolution((float)(scale * 72.0), (float)(scale * 72.0));
            return bmp;
        }

        /// <summary>Decodes raw PNG bytes into a Bitmap that owns its pixels (no stream references kept).</summary>
        private static Bitmap DecodePng(byte[] png)
        {
            // Data shorter than the 8-byte PNG signature cannot be an image.
            if (png == null || png.Length < 8) throw new IOException("Windows PDF engine returned an empty image.");
            using (var ms = new MemoryStream(png))
            using (var src = Image.FromStream(ms))
                return new Bitmap(src);
        }

        public void Dispose()
        {
            lock (Open_) Open_.Remove(this);
            // The fields are cleared before release, so a second Dispose returns at the null
            // check; errors during release are swallowed.
            var doc = _doc; var stream = _stream;
            _doc = null; _stream = null;
            if (doc == null) return;
            // Release the COM objects on a thread pool task, waiting at most two seconds.
            System.Threading.Tasks.Task.Run(() =>
            {
                try { if (stream != null) stream.Dispose(); } catch { }
                try { System.Runtime.InteropServices.Marshal.FinalReleaseComObject(doc); } catch { }
                try { if (stream != null) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(stream); } catch { }
            }).Wait(2000);
        }

        /// <summary>
        /// Disposes every open renderer, then collects and runs pending finalizers.
        /// </summary>
        public static void DisposeAll()
        {
            PdfRenderer[] open;
            // The list is copied under the lock because each Dispose removes its renderer from
            // Open_ while the loop runs.
            lock (Open_) open = Open_.ToArray();
            foreach (var r in open) r.Dispose();
            // Collecting and waiting for finalizers lets wrappers of the released WinRT objects be
            // cleaned up now rather than at some later collection.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>Runs the work on a thread pool task (needed for COM apartment / async completion).</summary>
        private static T Run<T>(Func<T> f)
        {
            // .Result wraps failures in AggregateException; the inner exception is rethrown so
            // callers see the original type, such as IOException or InvalidDataException.
            try { return Task.Run(f).Result; }
            catch (AggregateException ex) { throw ex.InnerException; }
        }

        /// <summary>
        /// The lock is held for the whole task, so two renders on one renderer never overlap.
        /// </summary>
        private T RunLocked<T>(Func<T> f) { lock (_gate) return Run(f); }

        // Blocks until the WinRT operation completes; an engine error becomes an IOException.
        private static T Wait<T>(Windows.Foundation.IAsyncOperation<T> op)
        {
            using (var done = new System.Threading.ManualResetEvent(false))
            {
                // The handler is attached before Status is checked. An operation that has already
                // left Started is not waited on; one still Started blocks until Completed fires.
                // Status Error becomes an IOException carrying the HRESULT in hex.
                op.Completed = (o, s) => done.Set();
                if (op.Status == Windows.Foundation.AsyncStatus.Started) done.WaitOne();
                if (op.Status == Windows.Foundation.AsyncStatus.Error)
                    throw new IOException("Windows PDF engine error 0x" + op.ErrorCode.HResult.ToString("X8"), op.ErrorCode);
                return op.GetResults();
            }
        }

        /// <summary>
        /// Same pattern as the generic overload, for operations with no result.
        /// </summary>
        private static void Wait(Windows.Foundation.IAsyncAction op)
        {
            using (var done = new System.Threading.ManualResetEvent(false))
            {
                op.Completed = (o, s) => done.Set();
                if (op.Status == Windows.Foundation.AsyncStatus.Started) done.WaitOne();
                if (op.Status == Windows.Foundation.AsyncStatus.Error)
                    throw new IOException("Windows PDF engine error 0x" + op.ErrorCode.HResult.ToString("X8"), op.ErrorCode);
            }
        }

        /// <summary>
        /// Same pattern for operations that report progress; the progress values are ignored.
        /// </summary>
        private static T Wait<T, P>(Windows.Foundation.IAsyncOperationWithProgress<T, P> op)
        {
            using (var done = new System.Threading.ManualResetEvent(false))
            {
                op.Completed = (o, s) => done.Set();
                if (op.Status == Windows.Foundation.AsyncStatus.Started) done.WaitOne();
                if (op.Status == Windows.Foundation.AsyncStatus.Error)
                    throw new IOException("Windows PDF engine error 0x" + op.ErrorCode.HResult.ToString("X8"), op.ErrorCode);
                return op.GetResults();
            }
        }
    }
}
