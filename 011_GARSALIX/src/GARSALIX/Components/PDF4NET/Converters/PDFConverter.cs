using System;
using System.IO;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;

namespace GARSALIX.Components.PDF4NET.Converters
{
    /// <summary>
    /// Converter used for image conversions.
    /// </summary>
    public class PDFConverter
    {
        /// <summary>
        /// Only static members are offered, so the constructor is private to block instances.
        /// </summary>
        private PDFConverter()
        {
        }

        /// <summary>
        /// Passing null options keeps the document's own default page size.
        /// </summary>
        public static void ConvertTiffToPDF(string sourceTiffFile, string destinationPdfFile)
        {
            ConvertTiffToPDF(sourceTiffFile, destinationPdfFile, null);
        }

        public static void ConvertTiffToPDF(string sourceTiffFile, string destinationPdfFile, PDFConvertOptions options)
        {
            // The source opens with FileShare.Read, so other readers may keep it open.
            // FileMode.Create truncates an existing destination. Both files are closed even when
            // conversion throws.
            using (FileStream sourceStream = new FileStream(sourceTiffFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                using (FileStream destinationStream = new FileStream(destinationPdfFile, FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    ConvertTiffToPDF(sourceStream, destinationStream, options);
                }
            }
        }

        /// <summary>
        /// Converts Tiff data stream to PDF data stream.
        /// </summary>
        /// <param name="sourceTiffStream">Source stream.</param>
        /// <param name="destinationPdfStream">Destination stream.</param>
        public static void ConvertTiffToPDF(Stream sourceTiffStream, Stream destinationPdfStream)
        {
            ConvertTiffToPDF(sourceTiffStream, destinationPdfStream, null);
        }

        /// <summary>
        /// Page size is set before any page is added. Each page is saved right after it is drawn,
        /// so PDF pages follow TIFF image order. The destination is flushed but left open for the
        /// caller.
        /// </summary>
        public static void ConvertTiffToPDF(Stream sourceTiffStream, Stream destinationPdfStream, PDFConvertOptions options)
        {
            PDFDocument doc = new PDFDocument();
            if (options != null)
            {
                doc.PageWidth = options.PageWidth;
                doc.PageHeight = options.PageHeight;
            }
            doc.BeginSave(destinationPdfStream);

            // The reader wraps sourceTiffStream. The same stream is passed again to ConvertImage
            // for entries whose Compression is -2.
            Imaging.Tiff.TiffReader hTIFF = new Imaging.Tiff.TiffReader(sourceTiffStream);
            // Go through each image in the TIFF file.
            for (int i = 0; i < hTIFF.IFDEntries.Count; i++)
            {
                PDFPage page = doc.AddPage();
                // Entries with Compression -2 are read from the stream by page index. All other
                // entries are decoded here into strip data, one byte array per strip.
                if (hTIFF.IFDEntries[i].Compression != -2)
                {
                    byte[][] ImageData = hTIFF.ReadStrips(hTIFF.IFDEntries[i]);
                    ConvertImage(page, hTIFF.IFDEntries[i], ImageData);
                }
                else
                {
                    ConvertImage(page, sourceTiffStream, i);
                }
                // i matches the order in which AddPage created the pages.
                doc.SavePage(i);
            }
            hTIFF.CloseStream();
            // EndSave comes before Flush so the document's closing output is in the stream when it
            // is flushed.
            doc.EndSave();
            destinationPdfStream.Flush();
        }

        /// <summary>
        /// Draws each strip as a CCITT image, stacked from the top. Strip heights are scaled so the
        /// strips together fill the page height. Example: Height 900 and RowsPerStrip 400 give
        /// strips of 400, 400 and 100 rows. On a 792-high page these are drawn 352, 352 and 88
        /// high, at tops 0, 352 and 704.
        /// </summary>
        private static void ConvertImage(PDFPage page, Imaging.Tiff.TiffImageFileDirectory ifd, byte[][] imageData)
        {
            double top = 0;
            // Add image data to the page
            for (int j = 0; j < imageData.Length; j++)
            {
                PDFCcittImage pdfImage = new PDFCcittImage(imageData[j]);
                // The TIFF compression value is cast straight to the CCITT enum, so both must use
                // the same numbering.
                pdfImage.Compression = (PDFCcittFaxCompression)ifd.Compression;
                // The image's BlackIs1 is the inverse of the TIFF entry's flag.
                pdfImage.BlackIs1 = !ifd.BlackIs1;
                pdfImage.Width = ifd.Width;
                if (j != imageData.Length - 1) // not the last image
                    pdfImage.Height = ifd.RowsPerStrip;
                else
                    // last image
                    pdfImage.Height = ifd.Height - (imageData.Length - 1) * ifd.RowsPerStrip;

                double h = page.Height * pdfImage.Height / ifd.Height;
                page.Canvas.DrawImage(pdfImage, 0, top, page.Width, h);
                top += h;
            }
        }

        /// <summary>
        /// Converts Tiff image to PDF.
        /// </summary>
        /// <param name="page">Page that receives the image.</param>
        /// <param name="tiffStream">Source stream containing Tiff image data.</param>
        /// <param name="pageNumber">Page number of the Tiff document used for conversion.</param>
        private static void ConvertImage(PDFPage page, System.IO.Stream tiffStream, int pageNumber)
        {

            // The image is stretched over the whole page and its aspect ratio is not kept.
            PDFImage img = new PDFImage(tiffStream, pageNumber);
            page.Canvas.DrawImage(img, 0, 0, page.Width, page.Height, 0, KeepAspectRatio.KeepNone);            
        }

    }
    /// <summary>
    /// Specify options for conversion.
    /// </summary>
    public class PDFConvertOptions
    {
        double pageWidth;
        double pageHeight;

        /// <summary>
        /// These defaults apply only when an options object is passed. Null options leave the
        /// document's own size.
        /// </summary>
        public PDFConvertOptions()
        {
            pageWidth = 612; // Letter paper width in user units.
            pageHeight = 792; // Letter paper height in user units.
        }

        public double PageWidth
        {
            get { return pageWidth; }
            set { pageWidth = value; }
        }

        public double PageHeight
        {
            get { return pageHeight; }
            set { pageHeight = value; }
        }
    }
}
