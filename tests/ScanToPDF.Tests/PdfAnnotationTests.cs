using System.Diagnostics;
using System.Drawing;
using System.IO;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Actions;
using GARSALIX.Components.PDF4NET.Annotations;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;
using GARSALIX.Components.PDF4NET.PDFFile;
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

        // A PDF split into pages (PDFEngine.SplitPDFFile) keeps the border of a link that has the
        // legacy /Border array.
        [Fact]
        public void SplitPageKeepsTheLinkBorderWidth()
        {
            string source = Path.Combine(Path.GetTempPath(), "p3-border-" + Path.GetRandomFileName() + ".pdf");
            string split = Path.Combine(Path.GetTempPath(), "p3-split-" + Path.GetRandomFileName() + ".pdf");
            File.WriteAllBytes(source, PdfDocumentTests.PdfOf(
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] /Annots [4 0 R] >>",
                "<< /Type /Annot /Subtype /Link /Rect [10 10 100 40] /Border [0 0 2] /C [1 0 0] /A << /S /URI /URI (http://www.example.com/) >> >>"));
            try
            {
                PDFFile file = PDFFile.FromFile(source);
                PDFDocument document = new PDFDocument();
                document.Pages.Add(file.ExtractPage(0));
                document.Save(split);
                file.Dispose();

                PDFLinkAnnotation link = (PDFLinkAnnotation)PDFFile.FromFile(split).ExtractPage(0).Annotations[0];
                Assert.Equal(2, link.Border.Width);
            }
            finally
            {
                File.Delete(source);
                File.Delete(split);
            }
        }

        // A page with a radio group, split into a page of its own, lists the group once, with both
        // of its buttons.
        [Fact]
        public void SplitPageKeepsARadioGroupAsOneField()
        {
            string source = Path.Combine(Path.GetTempPath(), "p3-radio-" + Path.GetRandomFileName() + ".pdf");
            File.WriteAllBytes(source, PdfDocumentTests.PdfOf(
                "<< /Type /Catalog /Pages 2 0 R /AcroForm << /Fields [4 0 R] >> >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] /Annots [5 0 R 6 0 R] >>",
                "<< /FT /Btn /Ff 32768 /T (group) /V /a /Kids [5 0 R 6 0 R] >>",
                "<< /Type /Annot /Subtype /Widget /Parent 4 0 R /Rect [10 10 30 30] /AS /a >>",
                "<< /Type /Annot /Subtype /Widget /Parent 4 0 R /Rect [40 10 60 30] /AS /Off >>"));
            try
            {
                PDFFile file = PDFFile.FromFile(source);
                PDFPage page = file.ExtractPage(0);
                file.Dispose();
                Assert.Equal(2, Assert.Single(page.Fields).Widgets.Count);
            }
            finally
            {
                File.Delete(source);
            }
        }

        // A 3D annotation of a loaded document keeps the opacity and intersection visibility that
        // its cross-section stores.
        [Fact]
        public void LoadedCrossSectionKeepsItsOpacityAndIntersection()
        {
            using (MemoryStream stream = new MemoryStream(PdfDocumentTests.PdfOf(
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] /Annots [4 0 R] >>",
                "<< /Type /Annot /Subtype /3D /Rect [10 10 100 100] /3DD 5 0 R >>",
                "<< /Type /3D /Subtype /U3D /VA [<< /Type /3DView /SA [<< /PO 0.2 /IV true >>] >>] /Length 0 >>\nstream\n\nendstream")))
            {
                PDFDocument document = new PDFDocument(stream);
                PDF3DCrossSection section = ((PDF3DAnnotation)document.Pages[0].Annotations[0]).Stream.Views[0].CrossSections[0];
                Assert.Equal(20, section.Opacity, 6);
                Assert.True(section.IntersectionIsVisible);
            }
        }

        // A note of a loaded document reports the state it stores as a name (/State /Accepted).
        [Fact]
        public void LoadedNoteReportsItsStoredState()
        {
            using (MemoryStream stream = new MemoryStream(PdfDocumentTests.PdfOf(
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] /Annots [4 0 R] >>",
                "<< /Type /Annot /Subtype /Text /Rect [10 10 30 30] /StateModel /Review /State /Accepted >>")))
            {
                PDFDocument document = new PDFDocument(stream);
                Assert.Equal(PDFTextAnnotationState.Accepted, ((PDFTextAnnotation)document.Pages[0].Annotations[0]).State);
            }
        }

        // The poster of a Flash annotation is saved as its appearance and read back as such.
        [Fact]
        public void FlashAnnotationPosterIsSavedAsItsAppearance()
        {
            PDFDocument document = new PDFDocument();
            PDFFlashAnnotation flash = new PDFFlashAnnotation();
            flash.Poster = new PDFFormXObject();
            document.AddPage().Annotations.Add(flash);
            using (MemoryStream stream = new MemoryStream())
            {
                document.Save(stream);
                stream.Position = 0;
                Assert.NotNull(new PDFDocument(stream).Pages[0].Annotations[0].Appearance);
            }
        }

        // A Flash annotation whose poster is cleared shows no appearance, also once placed.
        [Fact]
        public void FlashAnnotationWithItsPosterClearedHasNoAppearance()
        {
            PDFFlashAnnotation flash = new PDFFlashAnnotation();
            flash.Poster = new PDFFormXObject();
            flash.Poster = null;
            flash.DisplayRectangle = new DisplayRectangle(10, 10, 100, 100);
            Assert.Null(flash.Appearance);
        }

        // A named action reads back the command that was set, stored as a name (/N /LastPage).
        [Fact]
        public void NamedActionReadsBackItsCommand()
        {
            PDFNamedAction action = new PDFNamedAction();
            action.NamedAction = NamedAction.LastPage;
            Assert.Equal(NamedAction.LastPage, action.NamedAction);
        }

        // A JavaScript action whose script is first set long (stored compressed), then short,
        // reads back the short one.
        [Fact]
        public void JavaScriptActionSetShortAfterLongReadsBack()
        {
            PDFJavaScriptAction action = new PDFJavaScriptAction();
            action.Script = new string('a', 40);
            action.Script = "short";
            Assert.Equal("short", action.Script);
        }

        // A state set on a note is saved as names (/State /Accepted /StateModel /Review) and read back.
        [Fact]
        public void NoteStateIsSavedAsNames()
        {
            PDFDocument document = new PDFDocument();
            PDFTextAnnotation note = new PDFTextAnnotation("me", "note");
            document.AddPage().Annotations.Add(note);
            note.State = PDFTextAnnotationState.Accepted;
            using (MemoryStream stream = new MemoryStream())
            {
                document.Save(stream);
                string text = System.Text.Encoding.GetEncoding(28591).GetString(stream.ToArray());
                Assert.Matches(@"/State ?/Accepted", text);
                Assert.Matches(@"/StateModel ?/Review", text);
                stream.Position = 0;
                Assert.Equal(PDFTextAnnotationState.Accepted, ((PDFTextAnnotation)new PDFDocument(stream).Pages[0].Annotations[0]).State);
            }
        }
    }
}
