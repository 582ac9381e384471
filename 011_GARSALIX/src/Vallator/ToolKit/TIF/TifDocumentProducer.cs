/*
 * Writes the included pages of a document as one multi-page TIFF file. BuildTheDocument saves the
 * first included page to the output path, appends each later one as a further frame, and flushes
 * after the last index. Every page image comes from GrabBitmap. When StampProduct is set,
 * GrabBitmap returns a copy watermarked by WatermarkBitmap and these copies are disposed;
 * otherwise the page's own bitmap is used and kept. One encoder parameter pair is reused for every
 * save call: slot 0 holds the save flag and slot 1 the compression.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using Encoder = System.Drawing.Imaging.Encoder;
using Vallator.ToolKit.PDF;
using ScanToPDF;
using ScanToPDF.Plugin;
using SaveCancellationReason = ScanToPDF.Plugin.SaveCancellationReason;

namespace Vallator.ToolKit.TIF
{
    internal class TifDocumentProducer : DocumentProducerBase
    {
        /// <summary>
        /// Build a new TIF document using the pages provided in the documentCollection
        /// </summary>
        /// <param name="outputDocument">Document with the specified pages to build the document for</param>
        /// <param name="pdfPreferences">Ignored in this version - some plugins may care though</param>
        /// <param name="saveCancellationReason">User wants to cancel the save for some reason</param>
        /// <returns>true if a new TIF was created, false otherwise.</returns>
        public override bool BuildTheDocument(ScanToPDFDocument outputDocument, PDFPreferences pdfPreferences, out SaveCancellationReason saveCancellationReason)
        {
            saveCancellationReason = SaveCancellationReason.None;
            bool retValue = false;
            ImageCodecInfo codecInfo = null;
            // Keeps the last encoder whose MIME type is image/tiff, because the loop does not stop
            // at the first match.
            foreach (ImageCodecInfo ici in ImageCodecInfo.GetImageEncoders())
            {
                if (ici.MimeType == "image/tiff")
                {
                    codecInfo = ici;
                }
            }
            long compression = (long)EncoderValue.CompressionLZW;
            Encoder encoder = Encoder.SaveFlag;
            var encoderParameters = new EncoderParameters(2);
            // The first save uses MultiFrame so that later SaveAdd calls can append frames to the
            // same file.
            encoderParameters.Param[0] = new EncoderParameter(encoder, (long)EncoderValue.MultiFrame);
            
            Bitmap firstImage = null;
            // Writes only when overwriting or when no file exists yet. Otherwise nothing is
            // written and the method returns false.
            if (outputDocument.AppendChoice == AppendChoice.OverWrite || !File.Exists(outputDocument.OutputFilePath))
            {
                try
                {
                    // Erase the file if it already exists.
                    File.Delete(outputDocument.OutputFilePath);
                }
                catch
                {
                }
                // index counts every page, included or not, so the flush check below compares it
                // with the whole document's Count.
                int index = 0;
                foreach (ScanToPDFPage page in outputDocument)
                {
                    if (page != null && page.IncludeInOutputDocument)
                    {
                        if (firstImage == null)
                        {
                            firstImage = this.GrabBitmap(page);
                            compression = (long)EncoderValue.CompressionLZW;
                            // Uses CCITT Group 4 for 1-bit images. Every other format, including
                            // the 4-bit case, ends up with LZW.
                            if (firstImage.PixelFormat == PixelFormat.Format1bppIndexed)
                            {
                                compression = (long)EncoderValue.CompressionCCITT4;
                            }
                            else if (firstImage.PixelFormat == PixelFormat.Format4bppIndexed)
                            {
                                compression = (long)EncoderValue.CompressionLZW;
                            }
                            encoderParameters.Param[1] = new EncoderParameter(Encoder.Compression, compression);
                            firstImage.Save(outputDocument.OutputFilePath, codecInfo, encoderParameters);
                        }
                        else
                        {
                            // Later pages are appended as new frames of the same file through
                            // firstImage.
                            encoderParameters.Param[0] = new EncoderParameter(encoder, (long)EncoderValue.FrameDimensionPage);
                            Bitmap newBitmap = this.GrabBitmap(page);
                            compression = (long)EncoderValue.CompressionLZW;
                            if (newBitmap.PixelFormat == PixelFormat.Format1bppIndexed)
                            {
                                compression = (long)EncoderValue.CompressionCCITT4;
                            }
                            encoderParameters.Param[1] = new EncoderParameter(Encoder.Compression, compression);
                            firstImage.SaveAdd(newBitmap, encoderParameters);
                            if (this.StampProduct)
                            {
                                newBitmap.Dispose();
                            }
                        }
                    }
                    // Runs on the last page even when that page was skipped, so the file is
                    // finished whenever any page was written. Example with 3 pages: index 0 saves,
                    // index 1 appends, and index 2 appends and then flushes because 2 == 3 - 1.
                    if (firstImage != null && index == outputDocument.Count - 1)
                    {
                        encoderParameters.Param[0] = new EncoderParameter(encoder, (long)EncoderValue.Flush);
                        compression = (long)EncoderValue.CompressionLZW;
                        encoderParameters.Param[1] = new EncoderParameter(Encoder.Compression, compression);
                        firstImage.SaveAdd(encoderParameters);
                    }
                    index++;
                    // Set on each pass, so the result is true once the loop sees at least one
                    // page, even if none was included.
                    retValue = true;
                }
            }
            if (firstImage != null && this.StampProduct)
            {
                // Disposing the first bitmap releases the file lock; when no watermark was applied
                // it is the page's own bitmap and is kept.
                firstImage.Dispose(); // Unlock the document.
            }
            return retValue;
        }

        /// <summary>
        /// Produce a Bitmap with watermark or production mark in it if appropriate.
        /// </summary>
        /// <param name="pageToAdd">page to add to the document</param>
        /// <returns>Bitmap</returns>
        private Bitmap GrabBitmap(ScanToPDFPage pageToAdd)
        {
            Bitmap bm = null;
            // With StampProduct the page bitmap is copied first, so the watermark never touches
            // the page itself. A failing watermark is swallowed and the copy is returned as it is.
            if (this.StampProduct)
            {
                bm = new Bitmap(pageToAdd.Bitmap);
                try
                {
                    this.WatermarkBitmap(bm);
                }
                catch
                {
                }
            }
            else
            {
                bm = pageToAdd.Bitmap;
            }
            return bm;
        }

        /// <summary>
        /// Watermark a Bitmap
        /// </summary>
        /// <param name="bm">Bitmap to watermark</param>
        private void WatermarkBitmap(Bitmap bm)
        {
            // The point is read in the rotated coordinate space. For example, a 2550-pixel-wide
            // page starts the text at x 850, y 10 after the 45° turn.
            Point loc = new Point(bm.Width / 3, 10);
            using (Graphics g = Graphics.FromImage(bm))
            {
                using (Font f = new Font("Arial", 44, FontStyle.Bold))
                {
                    g.RotateTransform(45f);
                    g.DrawString(ProductionStamp, f, Brushes.Black, loc.X, loc.Y);
                    g.RotateTransform(-45f);
                }
            }
        }

    }
}
