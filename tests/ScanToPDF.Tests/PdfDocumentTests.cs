using System.Diagnostics;
using System.Drawing;
using System.IO;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Graphics;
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
    }
}
