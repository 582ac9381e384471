using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ScanToPDF.Core;

namespace ScanToPDF.UI.Editor
{
    /// <summary>
    /// Process-wide clipboard shared by every editor window: captured regions (image)
    /// and whole edit objects. The clipboard itself also carries the image so other
    /// applications can paste.
    /// </summary>
    internal static class EditorClipboard
    {
        public static EditObject Object;
        public static Bitmap Region;
        public static SizeF RegionSizePt;
        public static uint Sequence;

        [DllImport("user32.dll")]
        public static extern uint GetClipboardSequenceNumber();

        public static void SetRegion(Bitmap bmp, SizeF sizePt)
        {
            // The previous bitmap is disposed, and bmp is kept by reference, so the caller must
            // not dispose it afterwards.
            if (Region != null) Region.Dispose();
            Region = bmp;
            RegionSizePt = sizePt;
            // Only one kind of content is held: a region clears the object, and an object clears
            // the region.
            Object = null;
            // A failed clipboard call is ignored; the local copy is still kept.
            try { Clipboard.SetImage(bmp); } catch { }
            Sequence = GetClipboardSequenceNumber();
        }

        public static void SetObject(EditObject o, Bitmap preview)
        {
            // A clone, so later edits to the original don't change what gets pasted.
            Object = o.Clone();
            if (Region != null) { Region.Dispose(); Region = null; }
            if (preview != null)
            {
                try { Clipboard.SetImage(preview); } catch { }
                // preview is always disposed here, even when setting the clipboard fails.
                preview.Dispose();
            }
            Sequence = GetClipboardSequenceNumber();
        }

        /// <summary>True while our own content is still on the system clipboard.</summary>
        public static bool OwnsClipboard
        {
            // Zero means nothing has been copied yet.
            get { return Sequence != 0 && Sequence == GetClipboardSequenceNumber(); }
        }
    }
}
