using System.Diagnostics;
using System.Drawing;
using System.IO;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Actions;
using GARSALIX.Components.PDF4NET.Annotations;
using GARSALIX.Components.PDF4NET.Graphics;
using Xunit;

namespace ScanToPDF.Tests
{
    public class PdfAnnotationTests
    {
        // The product stamp places a link annotation with a URI action on the page, the way
        // PDFEngine.CreateLinkAnnotation builds it: the saved file must hold the URI.
        [Fact]
        public void LinkAnnotationUriIsSavedInTheFile()
        {
            string path = Path.Combine(Path.GetTempPath(), "p3-link-" + Path.GetRandomFileName() + ".pdf");
            const string url = "http://www.example.com/scantopdf";

            PDFDocument document = new PDFDocument();
            PDFPage page = document.AddPage();
            PDFLinkAnnotation link = new PDFLinkAnnotation();
            link.DisplayRectangle = new DisplayRectangle(0, 0, 10, 1);
            link.Border = new PDFAnnotationBorder(0, PDFBorderStyle.Solid);
            link.Color = new PDFRgbColor(Color.Transparent);
            page.Annotations.Add(link);
            PDFURIAction action = new PDFURIAction();
            action.URI = url;
            link.Action = action;
            document.Save(path);

            try
            {
                ProcessStartInfo info = new ProcessStartInfo("pdfinfo", "-url \"" + path + "\"");
                info.UseShellExecute = false;
                info.RedirectStandardOutput = true;
                using (Process pdfinfo = Process.Start(info))
                {
                    string output = pdfinfo.StandardOutput.ReadToEnd();
                    pdfinfo.WaitForExit();
                    Assert.Equal(0, pdfinfo.ExitCode);
                    Assert.Contains(url, output);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
