/*
 * Page-size choices for output, plus the point size and rotation read from a source PDF page.
 */
using ScanToPDF.Core;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PG = ScanToPDF.Pdf;
using PDoc = PdfSharp.Pdf.PdfDocument;

namespace ScanToPDF.Pdf
{
    internal enum PageSizeMode { A4, Letter, ImageSize }

    internal struct PdfPageInfo
    {
        public double WidthPt;
        public double HeightPt;
        public int Rotation;
    }
}
