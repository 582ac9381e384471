/*
 * Serializes a list of image pages into one PDF byte stream in a single forward pass. Write first
 * assigns every object number from whether each page has a soft mask. It then emits the catalog,
 * page tree and info dictionary, followed by each page's dictionary, content stream, image and
 * optional mask, recording each object's byte offset as it goes. The PdfStream wrapper counts the
 * bytes itself, so those offsets never depend on the output stream reporting a position. The
 * offsets list must stay in object-number order, because the cross-reference table is built by
 * listing them straight after the free entry for object 0.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace ScanToPDF.Pdf
{
    /// <summary>
    /// One output page: the image data, the page size in points, where the image
    /// is drawn, the rotation and an optional crop box.
    /// </summary>
    internal sealed class PdfImagePage
    {
        /// <summary>
        /// Write reads this and its SMask with no null check, so every page must carry an image.
        /// </summary>
        public PdfImageData Image;
        /// <summary>MediaBox size in points (unrotated).</summary>
        public double PageWidth, PageHeight;
        /// <summary>Where the image is drawn, in user space.</summary>
        public double ImageX, ImageY, ImageWidth, ImageHeight;
        /// <summary>
        /// Copied as-is into the page's /Rotate entry.
        /// </summary>
        public int Rotate; // 0, 90, 180, 270
        /// <summary>
        /// When false, the Crop* fields are ignored and no /CropBox entry is written.
        /// </summary>
        public bool HasCrop;
        /// <summary>
        /// Lower-left and upper-right corners of the /CropBox, in the same point space as the
        /// MediaBox.
        /// </summary>
        public double CropX1, CropY1, CropX2, CropY2;
    }

    /// <summary>
    /// Assembles a PDF 1.4 document out of already-compressed image streams:
    /// catalog → pages → one image XObject per page, with a single XRef table over
    /// uncompressed objects (image streams are already filtered and are not
    /// recompressed).
    /// </summary>
    internal static class PdfDocumentWriter
    {
        /// <summary>
        /// Invariant culture keeps '.' as the decimal point in numbers written into the PDF,
        /// whatever the user's locale; a comma would break the syntax.
        /// </summary>
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <param name="title">Document metadata, written as a Unicode PDF string.</param>
        public static void Write(Stream output, IList<PdfImagePage> pages, string title, string producer)
        {
            // An empty document is rejected up front, since its page tree would have no kids.
            if (pages == null || pages.Count == 0) throw new ArgumentException("No pages to write.");

            // Object numbering: 1 catalog, 2 pages, 3 info, then per page:
            // page dict, content stream, image (+ soft-mask image if any).
            var stream = new PdfStream(output);
            // Byte offset of each object, appended in object-number order; the xref table relies
            // on that order.
            var offsets = new List<long>();
            int[] pageIds = new int[pages.Count];
            // Per-page objects start after the three fixed ones. Example: with two pages where
            // only the first has a soft mask, the pages get ids 4 and 8, and the last object is
            // 10.
            int next = 4;
            for (int i = 0; i < pages.Count; i++)
            {
                pageIds[i] = next;
                bool hasMask = pages[i].Image.SMask != null;
                next += hasMask ? 4 : 3;
            }
            // Highest object number. The xref and /Size cover 0..maxObj, so this must match the
            // number of offsets actually recorded.
            int maxObj = next - 1;

            stream.Ascii("%PDF-1.4\n");
            // High-bit bytes mark the file as binary for transfer tools.
            stream.Raw(new byte[] { 0x25, 0xE2, 0xE3, 0xCF, 0xD3, 0x0A });

            // Each Position must be read right before its "N 0 obj" header is written.
            offsets.Add(stream.Position);
            stream.Ascii("1 0 obj\n<< /Type /Catalog /Pages 2 0 R >>\nendobj\n");

            offsets.Add(stream.Position);
            var kids = new StringBuilder();
            // Kids list the page dictionaries in input order, which fixes the page order of the
            // document.
            for (int i = 0; i < pages.Count; i++) { kids.Append(pageIds[i]).Append(" 0 R "); }
            stream.Ascii(string.Format(Inv,
                "2 0 obj\n<< /Type /Pages /Kids [ {0}] /Count {1} >>\nendobj\n", kids, pages.Count));

            offsets.Add(stream.Position);
            // Local time with no zone offset, in the D:YYYYMMDDHHmmSS form.
            string date = DateTime.Now.ToString("yyyyMMddHHmmss", Inv);
            stream.Ascii("3 0 obj\n<< /Title " + PdfString(title) + " /Producer " + PdfString(producer) +
                         " /Creator " + PdfString(producer) + " /CreationDate (D:" + date + ") >>\nendobj\n");

            for (int i = 0; i < pages.Count; i++)
            {
                PdfImagePage p = pages[i];
                PdfImageData img = p.Image;
                int pageId = pageIds[i];
                // Ids follow the layout reserved in the numbering loop: content at +1, image at
                // +2, mask at +3, and 0 means no mask.
                int contentId = pageId + 1;
                int imageId = pageId + 2;
                int maskId = img.SMask != null ? pageId + 3 : 0;

                offsets.Add(stream.Position);
                string cropBox = p.HasCrop
                    ? string.Format(Inv, "/CropBox [{0} {1} {2} {3}] ", Num(p.CropX1), Num(p.CropY1), Num(p.CropX2), Num(p.CropY2))
                    : "";
                // Only /DeviceGray gets /ImageB; every other color space gets /ImageC.
                string procSet = img.ColorSpace == "/DeviceGray" ? "/ImageB" : "/ImageC";
                stream.Ascii(string.Format(Inv,
                    "{0} 0 obj\n<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {1} {2}] {6}/Rotate {3} " +
                    "/Resources << /XObject << /Im0 {4} 0 R >> /ProcSet [/PDF {7}] >> /Contents {5} 0 R >>\nendobj\n",
                    pageId, Num(p.PageWidth), Num(p.PageHeight), p.Rotate, imageId, contentId, cropBox, procSet));

                // The cm matrix scales the image's unit square to ImageWidth × ImageHeight and
                // moves it to (ImageX, ImageY), and q/Q keep that change local. For example, 595
                // by 842 at 0,0 gives "q 595 0 0 842 0 0 cm /Im0 Do Q".
                string content = string.Format(Inv, "q {0} 0 0 {1} {2} {3} cm /Im0 Do Q\n",
                    Num(p.ImageWidth), Num(p.ImageHeight), Num(p.ImageX), Num(p.ImageY));
                offsets.Add(stream.Position);
                // Length is a character count, which equals the byte count because the content is
                // pure ASCII.
                stream.Ascii(string.Format("{0} 0 obj\n<< /Length {1} >>\nstream\n", contentId, content.Length));
                stream.Ascii(content);
                stream.Ascii("endstream\nendobj\n");

                offsets.Add(stream.Position);
                var dict = new StringBuilder();
                // Color space, filter and the optional parameters are copied as text straight from
                // PdfImageData, so they must already be valid PDF tokens.
                dict.AppendFormat(Inv, "{0} 0 obj\n<< /Type /XObject /Subtype /Image /Width {1} /Height {2} " +
                    "/ColorSpace {3} /BitsPerComponent {4} /Filter {5} ",
                    imageId, img.Width, img.Height, img.ColorSpace, img.BitsPerComponent, img.Filter);
                if (img.DecodeParms != null) { dict.Append("/DecodeParms ").Append(img.DecodeParms).Append(' '); }
                if (img.Decode != null) { dict.Append("/Decode ").Append(img.Decode).Append(' '); }
                if (maskId != 0) { dict.AppendFormat(Inv, "/SMask {0} 0 R ", maskId); }
                // Length counts only the payload; the newline written before endstream is not part
                // of it.
                dict.AppendFormat(Inv, "/Length {0} >>\nstream\n", img.Data.Length);
                stream.Ascii(dict.ToString());
                // The data goes out unchanged, already encoded with the declared filter.
                stream.Raw(img.Data);
                stream.Ascii("\nendstream\nendobj\n");

                if (maskId != 0)
                {
                    offsets.Add(stream.Position);
                    // The soft mask is always declared as 8-bit gray Flate data at the image's own
                    // size, with parameters taken from SMaskDecodeParms.
                    stream.Ascii(string.Format(Inv,
                        "{0} 0 obj\n<< /Type /XObject /Subtype /Image /Width {1} /Height {2} " +
                        "/ColorSpace /DeviceGray /BitsPerComponent 8 /Filter /FlateDecode /DecodeParms {3} /Length {4} >>\nstream\n",
                        maskId, img.Width, img.Height, img.SMaskDecodeParms, img.SMask.Length));
                    stream.Raw(img.SMask);
                    stream.Ascii("\nendstream\nendobj\n");
                }
            }

            // startxref must point at the "xref" keyword, so the position is taken before writing
            // it.
            long xrefOffset = stream.Position;
            var xref = new StringBuilder();
            xref.Append("xref\n0 ").Append(maxObj + 1).Append('\n');
            // Entry for object 0, the head of the free list, with generation 65535.
            xref.Append("0000000000 65535 f \n");
            foreach (long off in offsets)
            {
                // Each entry is exactly 20 bytes: a 10-digit offset, space, 5-digit generation,
                // space, "n", space, newline.
                xref.Append(off.ToString("D10", Inv)).Append(" 00000 n \n");
            }
            xref.Append("trailer\n<< /Size ").Append(maxObj + 1).Append(" /Root 1 0 R /Info 3 0 R >>\n");
            xref.Append("startxref\n").Append(xrefOffset.ToString(Inv)).Append("\n%%EOF\n");
            stream.Ascii(xref.ToString());

            // Only the caller's stream is flushed; it is left open.
            output.Flush();
        }

        private static string Num(double v)
        {
            // Rounds to three decimals and drops trailing zeros: 12.5 stays "12.5", 100.0 becomes
            // "100" and 0.12345 becomes "0.123".
            return Math.Round(v, 3).ToString("0.###", Inv);
        }

        /// <summary>
        /// A PDF hex string of UTF-16BE with BOM, so that non-ASCII text in the
        /// metadata round-trips intact.
        /// </summary>
        private static string PdfString(string s)
        {
            // Each UTF-16 code unit becomes four hex digits after the FEFF marker, so surrogate
            // pairs pass through unchanged; "Aé" gives <FEFF004100E9>.
            var sb = new StringBuilder("<FEFF");
            // A null title or producer becomes a string holding only the marker.
            string v = s ?? "";
            for (int i = 0; i < v.Length; i++)
            {
                char c = v[i];
                sb.Append(((int)c).ToString("X4", Inv));
            }
            return sb.Append('>').ToString();
        }

        /// <summary>
        /// Counts the bytes written itself, so object offsets work even on streams that cannot seek
        /// or report Position.
        /// </summary>
        private sealed class PdfStream
        {
            private readonly Stream _s;
            private long _pos;
            public PdfStream(Stream s) { _s = s; }
            public long Position { get { return _pos; } }
            public void Ascii(string text)
            {
                // Encoding.ASCII replaces any non-ASCII character with '?', so only ASCII text
                // belongs here; Unicode text goes through PdfString.
                byte[] b = Encoding.ASCII.GetBytes(text);
                Raw(b);
            }
            public void Raw(byte[] data)
            {
                _s.Write(data, 0, data.Length);
                _pos += data.Length;
            }
        }
    }
}
