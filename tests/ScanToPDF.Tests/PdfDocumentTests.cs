using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Barcodes;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;
using Xunit;

namespace ScanToPDF.Tests
{
    public class PdfDocumentTests
    {
        private static string Run(string tool, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo(tool, arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                return output;
            }
        }

        // The save path of the program: pages with a scanned image, a visible text and an invisible
        // (OCR) text layer, saved through PDFDocument; other readers find the texts and the images.
        [Fact]
        public void TwoPagesWithImageAndTextAreReadBack()
        {
            string path = Path.Combine(Path.GetTempPath(), "p2-doc-" + Path.GetRandomFileName() + ".pdf");
            PDFDocument document = new PDFDocument();
            for (int i = 1; i <= 2; i++)
            {
                PDFPage page = new PDFPage();
                document.Pages.Add(page);
                using (Bitmap scan = new Bitmap(200, 100))
                {
                    using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(scan))
                        g.Clear(Color.SteelBlue);
                    page.Canvas.DrawImage(scan, 50, 50, 400, 200, 0.0);
                }
                PDFFont font = new PDFFont(FontFace.Helvetica, 24);
                page.Canvas.DrawText("Visible text " + i, font, null, new PDFBrush(new PDFRgbColor(Color.Black)), 50, 300, 0, TextAlign.TopLeft);
                page.Canvas.DrawTextBox("hidden words " + i, font, null, null, 50, 400, 300, 30, 0, TextAlign.TopLeft);
            }
            document.Save(path);
            try
            {
                string text = Run("pdftotext", "\"" + path + "\" -");
                Assert.Contains("Visible text 1", text);
                Assert.Contains("hidden words 2", text);
                // The library's evaluation stamp stays on every page without a valid serial number.
                Assert.Contains("evaluation version", text);

                string[] images = Run("pdfimages", "-list \"" + path + "\"").Trim().Split('\n');
                Assert.Equal(4, images.Length);
                Assert.Contains("200   100  rgb", images[2]);
                Assert.StartsWith("   2", images[3]);
            }
            finally
            {
                File.Delete(path);
            }
        }

        // A half-transparent pixel of a premultiplied image keeps its colour: it is saved
        // unmultiplied under the image's soft mask (200, 100, 50 at alpha 128; 100 before).
        [Fact]
        public void PremultipliedImageKeepsItsColour()
        {
            string path = Path.Combine(Path.GetTempPath(), "p2-pargb-" + Path.GetRandomFileName());
            PDFDocument document = new PDFDocument();
            using (Bitmap image = new Bitmap(2, 2, System.Drawing.Imaging.PixelFormat.Format32bppPArgb))
            {
                image.SetPixel(0, 0, Color.FromArgb(128, 200, 100, 50));
                document.AddPage().Canvas.DrawImage(image, 0, 0, 100, 100, 0.0);
            }
            document.Save(path + ".pdf");
            try
            {
                Run("pdfimages", "-png \"" + path + ".pdf\" \"" + path + "\"");
                using (Bitmap colour = new Bitmap(path + "-000.png"))
                    Assert.InRange(colour.GetPixel(0, 0).R, 195, 205);
            }
            finally
            {
                File.Delete(path + ".pdf");
                File.Delete(path + "-000.png");
                File.Delete(path + "-001.png");
            }
        }

        // A uniform opacity given to an image whose soft mask is stored unfiltered keeps the mask's
        // cut-out and gives the other pixel the opacity (internal: nothing in the build calls it).
        [Fact]
        public void OpacityOnAnUnfilteredSoftMaskReadsBack()
        {
            PDFCosObject mask = new PDFCosObject();
            mask.Stream = new byte[] { 0, 255 };
            PDFCosObject image = new PDFCosObject();
            image.Dictionary["/SMask"] = mask;
            typeof(PDFDocument).Assembly.GetType("GARSALIX.Components.PDF4NET.PDFImageConverter")
                .GetMethod("SetAlphaConstant", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { image, 0.5 });
            Assert.Equal(new byte[] { 0, 128 }, mask.DecodedStream);
        }

        // A hidden layer nested in a shown one is listed as off, so a reader leaves its text out.
        [Fact]
        public void HiddenLayerInsideAShownLayerIsNotShown()
        {
            string path = Path.Combine(Path.GetTempPath(), "p2-layers-" + Path.GetRandomFileName() + ".pdf");
            PDFDocument document = new PDFDocument();
            PDFLayer outer = document.AddPage().Canvas.Layers.Add("Outer");
            PDFLayer inner = outer.Canvas.Layers.Add("Inner");
            inner.Visible = false;
            PDFFont font = new PDFFont(FontFace.Helvetica, 24);
            PDFBrush brush = new PDFBrush(new PDFRgbColor(Color.Black));
            outer.Canvas.DrawText("shown words", font, null, brush, 50, 100, 0, TextAlign.TopLeft);
            inner.Canvas.DrawText("hidden words", font, null, brush, 50, 200, 0, TextAlign.TopLeft);
            document.Save(path);
            try
            {
                string text = Run("pdftotext", "\"" + path + "\" -");
                Assert.Contains("shown words", text);
                Assert.DoesNotContain("hidden words", text);
            }
            finally
            {
                File.Delete(path);
            }
        }

        // A page with a layer, left to the end of a partial save (BeginSave, EndSave), keeps the
        // layer's text.
        [Fact]
        public void LayerOfAPageSavedByEndSaveIsShown()
        {
            string path = Path.Combine(Path.GetTempPath(), "p2-partial-" + Path.GetRandomFileName() + ".pdf");
            PDFDocument document = new PDFDocument();
            PDFLayer layer = document.AddPage().Canvas.Layers.Add("Layer");
            layer.Canvas.DrawText("layer words", new PDFFont(FontFace.Helvetica, 24), null, new PDFBrush(new PDFRgbColor(Color.Black)), 50, 100, 0, TextAlign.TopLeft);
            using (FileStream stream = File.Create(path))
            {
                document.BeginSave(stream);
                document.EndSave();
            }
            try
            {
                Assert.Contains("layer words", Run("pdftotext", "\"" + path + "\" -"));
            }
            finally
            {
                File.Delete(path);
            }
        }

        // The barcode drawn at (100, 300) on a page, without its text, rendered at 144 dpi. It
        // draws itself through the page's canvas (internal: no canvas method in the build does it).
        private static Bitmap RenderedBarcode(PDFUnidimensionalBarcode barcode)
        {
            string path = Path.Combine(Path.GetTempPath(), "p2-barcode-" + Path.GetRandomFileName());
            barcode.XDimension = 2;
            barcode.DataDisplayLocation = BarcodeTextLocation.None;
            barcode.Left = 100;
            barcode.Top = 300;
            PDFDocument document = new PDFDocument();
            typeof(PDFBarcode).GetProperty("Canvas", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(barcode, document.AddPage().Canvas, null);
            typeof(PDFBarcode).GetMethod("Render", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(barcode, null);
            document.Save(path + ".pdf");
            try
            {
                Run("pdftoppm", "-r 144 -gray -png -singlefile \"" + path + ".pdf\" \"" + path + "\"");
                using (Bitmap page = new Bitmap(path + ".png"))
                    return new Bitmap(page);
            }
            finally
            {
                File.Delete(path + ".pdf");
                File.Delete(path + ".png");
            }
        }

        // Code 93 data with every digit is drawn as a barcode that a reader decodes.
        [Fact]
        public void Code93BarcodeIsReadBack()
        {
            using (Bitmap image = RenderedBarcode(new PDFCode93Barcode("1234567890")))
            {
                ZXing.BarcodeReader reader = new ZXing.BarcodeReader();
                reader.Options.PossibleFormats = new[] { ZXing.BarcodeFormat.CODE_93 };
                ZXing.Result result = reader.Decode(image);
                Assert.NotNull(result);
                Assert.Equal("1234567890", result.Text);
            }
        }

        // Each PLANET digit has three tall bars of five (POSTNET has two): 12 digits, the check
        // digit and the two frame bars make 67 bars, 41 of them tall.
        [Fact]
        public void PlanetDigitsHaveThreeTallBars()
        {
            using (Bitmap image = RenderedBarcode(new PDFPlanetBarcode("123456789012")))
            {
                // The bars span 40 points from 304 (top plus the 2-module quiet zone), 2 pixels a point.
                Assert.Equal(41, BarsAcross(image, (304 + 5) * 2));
                Assert.Equal(67, BarsAcross(image, (304 + 35) * 2));
            }
        }

        // The dark runs along row y of the image.
        private static int BarsAcross(Bitmap image, int y)
        {
            int bars = 0;
            bool dark = false;
            for (int x = 0; x < image.Width; x++)
            {
                bool pixelDark = image.GetPixel(x, y).GetBrightness() < 0.5;
                if (pixelDark && !dark)
                    bars++;
                dark = pixelDark;
            }
            return bars;
        }

        // A one-page PDF of the given objects (from 4 on), its page showing image 4 as /Im1.
        internal static Bitmap[] ImportedImages(params string[] images)
        {
            string[] objects = new string[3 + images.Length];
            objects[0] = "<< /Type /Catalog /Pages 2 0 R >>";
            objects[1] = "<< /Type /Pages /Kids [3 0 R] /Count 1 >>";
            objects[2] = "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] /Resources << /XObject << /Im1 4 0 R >> >> >>";
            images.CopyTo(objects, 3);
            using (MemoryStream stream = new MemoryStream(PdfOf(objects)))
            {
                PDFDocument document = new PDFDocument(stream);
                return ((GARSALIX.Components.PDF4NET.PDFFile.PDFImportedPage)document.Pages[0]).ExtractImages();
            }
        }

        // A PDF/A save checks the resources of an annotation's appearance: a Type 3 font, whose
        // glyphs are procedures in the file, has no font descriptor and is not reported as missing
        // one; a gray shading needs one output profile, here an RGB one, not a CMYK one as well.
        [Theory]
        [InlineData("/Font << /F1 6 0 R >>")]
        [InlineData("/Shading << /Sh1 << /ShadingType 2 /ColorSpace /DeviceGray /Coords [0 0 40 0] /Function << /FunctionType 2 /Domain [0 1] /N 1 >> >> >>")]
        public void PdfASaveTakesAType3FontWithoutDescriptorAndAGrayShading(string resources)
        {
            using (MemoryStream stream = new MemoryStream(PdfOf(
                "<< /Type /Catalog /Pages 2 0 R /OutputIntents [<< /S /GTS_PDFA1 /DestOutputProfile 7 0 R >>] >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] /Annots [4 0 R] >>",
                "<< /Type /Annot /Subtype /Square /Rect [10 10 50 50] /F 4 /AP << /N 5 0 R >> >>",
                "<< /Type /XObject /Subtype /Form /BBox [0 0 40 40] /Resources << " + resources + " >> /Length 0 >>\nstream\n\nendstream",
                "<< /Type /Font /Subtype /Type3 /FontBBox [0 0 1 1] /FontMatrix [1 0 0 1 0 0] /CharProcs << >> /Encoding << /Differences [] >> /FirstChar 0 /LastChar 0 /Widths [0] >>",
                "<< /N 3 /Length 0 >>\nstream\n\nendstream")))
            using (MemoryStream saved = new MemoryStream())
            {
                PDFDocumentSaveOptions options = new PDFDocumentSaveOptions();
                options.SaveFormat = PDFDocumentSaveFormat.PDFA1b;
                new PDFDocument(stream).Save(saved, options);
            }
        }

        // The bytes of a PDF file holding the objects (numbered from 1, the first the catalog).
        internal static byte[] PdfOf(params string[] objects)
        {
            System.Text.StringBuilder pdf = new System.Text.StringBuilder("%PDF-1.4\n");
            System.Text.StringBuilder xref = new System.Text.StringBuilder("xref\n0 " + (objects.Length + 1) + "\n0000000000 65535 f \n");
            for (int i = 0; i < objects.Length; i++)
            {
                xref.AppendFormat("{0:D10} 00000 n \n", pdf.Length);
                pdf.AppendFormat("{0} 0 obj\n{1}\nendobj\n", i + 1, objects[i]);
            }
            pdf.AppendFormat("{0}trailer\n<< /Size {1} /Root 1 0 R >>\nstartxref\n{2}\n%%EOF\n", xref, objects.Length + 1, pdf.Length);
            return System.Text.Encoding.GetEncoding(28591).GetBytes(pdf.ToString());
        }

        // A bookmark inserted between two bookmarks of a loaded document stays in the outline
        // after an incremental save: the first bookmark's new /Next is written too.
        [Fact]
        public void BookmarkInsertedBeforeAnIncrementalSaveStaysInTheOutline()
        {
            string path = Path.Combine(Path.GetTempPath(), "p2-outline-" + Path.GetRandomFileName() + ".pdf");
            File.WriteAllBytes(path, PdfOf(
                "<< /Type /Catalog /Pages 2 0 R /Outlines 4 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] >>",
                "<< /Type /Outlines /First 5 0 R /Last 6 0 R /Count 2 >>",
                "<< /Title (A) /Parent 4 0 R /Next 6 0 R >>",
                "<< /Title (B) /Parent 4 0 R /Prev 5 0 R >>"));
            try
            {
                PDFDocument document = new PDFDocument(path);
                PDFBookmark inserted = new PDFBookmark();
                inserted.Title = "N";
                document.Bookmarks.Insert(1, inserted);
                PDFDocumentSaveOptions options = new PDFDocumentSaveOptions();
                options.IncrementalUpdate = true;
                document.Save(path, options);
                document.Dispose();

                PDFBookmarkCollection saved = new PDFDocument(path).Bookmarks;
                Assert.Equal(3, saved.Count);
                Assert.Equal("N", saved[1].Title);
            }
            finally
            {
                File.Delete(path);
            }
        }

        // The first bookmark of an outline and the first child of a bookmark leave both open:
        // no /Count turns negative.
        [Fact]
        public void FirstChildBookmarksKeepTheOutlineOpen()
        {
            PDFDocument document = new PDFDocument();
            document.AddPage();
            PDFBookmark parent = new PDFBookmark();
            parent.Title = "P";
            document.Bookmarks.Add(parent);
            PDFBookmark child = new PDFBookmark();
            child.Title = "C";
            parent.Bookmarks.Add(child);
            Assert.True(parent.Expanded);
            using (MemoryStream stream = new MemoryStream())
            {
                document.Save(stream);
                Assert.DoesNotContain("/Count -", System.Text.Encoding.GetEncoding(28591).GetString(stream.ToArray()));
            }
        }

        // A loaded outline is saved with the counts the file gives it (2 at the top, 1 under A).
        [Fact]
        public void LoadedOutlineKeepsItsCounts()
        {
            using (MemoryStream stream = new MemoryStream(PdfOf(
                "<< /Type /Catalog /Pages 2 0 R /Outlines 4 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] >>",
                "<< /Type /Outlines /First 5 0 R /Last 5 0 R /Count 2 >>",
                "<< /Title (A) /Parent 4 0 R /First 6 0 R /Last 6 0 R /Count 1 >>",
                "<< /Title (B) /Parent 5 0 R >>")))
            using (MemoryStream saved = new MemoryStream())
            {
                new PDFDocument(stream).Save(saved);
                string text = System.Text.Encoding.GetEncoding(28591).GetString(saved.ToArray());
                Assert.Contains("/Count 2", text);
                Assert.DoesNotContain("/Count 3", text);
            }
        }

        // An attachment of a loaded document keeps the dates the file gives it.
        [Fact]
        public void LoadedAttachmentKeepsItsCreationDate()
        {
            using (MemoryStream stream = new MemoryStream(PdfOf(
                "<< /Type /Catalog /Pages 2 0 R /Names << /EmbeddedFiles 4 0 R >> >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] >>",
                "<< /Names [(a.txt) 5 0 R] >>",
                "<< /Type /Filespec /F (a.txt) /EF << /F 6 0 R >> >>",
                "<< /Type /EmbeddedFile /Params << /CreationDate (D:20200102030405) >> /Length 0 >>\nstream\n\nendstream")))
            {
                PDFDocumentAttachmentCollection attachments = new PDFDocument(stream).Attachments;
                Assert.Equal(2020, attachments[0].CreationDate.Year);
            }
        }

        // An attachment first stored compressed, then given new data uncompressed, reads back that
        // data.
        [Fact]
        public void AttachmentDataStoredUncompressedReadsBack()
        {
            PDFDocumentAttachment attachment = new PDFDocumentAttachment(new byte[] { 1, 2, 3 });
            attachment.Compress = false;
            attachment.FileData = new byte[] { 4, 5, 6 };
            Assert.Equal(new byte[] { 4, 5, 6 }, attachment.FileData);
        }

        // A document script first set long (stored compressed), then short, reads back the short
        // one.
        [Fact]
        public void JavaScriptSetShortAfterLongReadsBack()
        {
            PDFJavaScript script = new PDFJavaScript(new string('a', 40));
            script.Script = "short";
            Assert.Equal("short", script.Script);
        }

        // A portfolio loads when its attachments are left unloaded.
        [Fact]
        public void PortfolioLoadsWithoutItsAttachments()
        {
            using (MemoryStream stream = new MemoryStream(PdfOf(
                "<< /Type /Catalog /Pages 2 0 R /Collection << /D (a.txt) >> /Names << /EmbeddedFiles 4 0 R >> >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] >>",
                "<< /Names [(a.txt) 5 0 R] >>",
                "<< /Type /Filespec /F (a.txt) >>")))
            {
                PDFDocumentLoadOptions options = new PDFDocumentLoadOptions();
                options.LoadDocumentAttachments = false;
                Assert.NotNull(new PDFDocument(stream, options).PortfolioInformation);
            }
        }

        // A search finds a term twice when the page shows it twice in a row in one text run.
        [Fact]
        public void SearchFindsATermRepeatedWithoutSeparator()
        {
            using (MemoryStream stream = new MemoryStream(PdfOf(
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                "<< /Length 35 >>\nstream\nBT /F1 12 Tf 10 100 Td (abab) Tj ET\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>")))
            {
                PDFDocument document = new PDFDocument(stream);
                Assert.Equal(2, ((GARSALIX.Components.PDF4NET.PDFFile.PDFImportedPage)document.Pages[0]).SearchText("ab").Count);
            }
        }

        // A search for an empty text finds nothing, and a word with a space after it is found at
        // the end of a line.
        [Fact]
        public void SearchForEmptyTextOrATrailingSpaceGivesResults()
        {
            using (MemoryStream stream = new MemoryStream(PdfOf(
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                "<< /Length 50 >>\nstream\nBT /F1 12 Tf 10 100 Td (ab) Tj 0 -20 Td (cd) Tj ET\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>")))
            {
                GARSALIX.Components.PDF4NET.PDFFile.PDFImportedPage page = (GARSALIX.Components.PDF4NET.PDFFile.PDFImportedPage)new PDFDocument(stream).Pages[0];
                Assert.Null(page.SearchText(""));
                Assert.Equal(1, page.SearchText("ab ").Count);
            }
        }

        // PDF import takes the images of each page: an image whose stencil mask has fewer rows
        // (here 1 for 4) is scaled to it and comes out whole.
        [Fact]
        public void ImageWithASmallerStencilMaskIsImported()
        {
            Bitmap[] images = ImportedImages(
                "<< /Type /XObject /Subtype /Image /Width 2 /Height 4 /ColorSpace /DeviceGray /BitsPerComponent 8 /Mask 5 0 R /Length 8 >>\nstream\n\x80\x80\x80\x80\x80\x80\x80\x80\nendstream",
                "<< /Type /XObject /Subtype /Image /Width 2 /Height 1 /ImageMask true /BitsPerComponent 1 /Length 1 >>\nstream\n\0\nendstream");
            Assert.Single(images);
            Assert.Equal(new Size(2, 4), images[0].Size);
        }

        // A 1-bit palette image over an ICC-based RGB space keeps the palette's colours.
        [Fact]
        public void OneBitPaletteImageOverAnIccSpaceKeepsItsColours()
        {
            Bitmap[] images = ImportedImages(
                "<< /Type /XObject /Subtype /Image /Width 8 /Height 2 /ColorSpace [/Indexed [/ICCBased 5 0 R] 1 <0000FFFF0000>] /BitsPerComponent 1 /Length 2 >>\nstream\n\xFF\0\nendstream",
                "<< /N 3 /Length 0 >>\nstream\n\nendstream");
            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), images[0].GetPixel(7, 0).ToArgb());
            Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), images[0].GetPixel(7, 1).ToArgb());
        }

        // PDF import reads the turn of each image from the page content, also after an inline
        // image: the image drawn turned by 90 degrees comes with that orientation.
        [Fact]
        public void ImageAfterAnInlineImageKeepsItsTurn()
        {
            const string content = "BI /W 1 /H 1 /BPC 8 /CS /G ID \x80\nEI q 0 1 -1 0 100 0 cm /Im1 Do Q";
            using (MemoryStream stream = new MemoryStream(PdfOf(
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] /Contents 5 0 R /Resources << /XObject << /Im1 4 0 R >> >> >>",
                "<< /Type /XObject /Subtype /Image /Width 2 /Height 1 /ColorSpace /DeviceGray /BitsPerComponent 8 /Length 2 >>\nstream\n\x80\x80\nendstream",
                "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream")))
            {
                PDFDocument document = new PDFDocument(stream);
                object image = Assert.Single(((GARSALIX.Components.PDF4NET.PDFFile.PDFImportedPage)document.Pages[0]).ExtractPageObjects());
                Assert.Equal(-90, ((GARSALIX.Components.PDF4NET.PageObjects.PDFImagePageObject)image).Orientation);
            }
        }

        // Text extraction: codes that a font's ToUnicode map leaves out (here a map with a
        // codespace range and no mappings) are read through the font's encoding: the standard
        // encoding (none given) or WinAnsi.
        [Theory]
        [InlineData("")]
        [InlineData("/Encoding /WinAnsiEncoding")]
        public void CodesOutsideTheToUnicodeMapAreReadThroughTheEncoding(string encoding)
        {
            const string cmap = "begincmap 1 begincodespacerange <00> <FF> endcodespacerange endcmap";
            byte[] pdf = PdfOf(
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica " + encoding + " /ToUnicode 6 0 R >>",
                "<< /Length 36 >>\nstream\nBT /F1 12 Tf 10 100 Td (Hello) Tj ET\nendstream",
                "<< /Length " + cmap.Length + " >>\nstream\n" + cmap + "\nendstream");
            using (MemoryStream stream = new MemoryStream(pdf))
            {
                PDFDocument document = new PDFDocument(stream);
                Assert.Equal("Hello", ((GARSALIX.Components.PDF4NET.PDFFile.PDFImportedPage)document.Pages[0]).ExtractText().Trim());
            }
        }
    }
}
