using System.Diagnostics;
using System.IO;
using System.Text;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Forms;
using GARSALIX.Components.PDF4NET.Graphics.ColorSpaces;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;
using GARSALIX.Components.PDF4NET.Security;
using Xunit;

namespace ScanToPDF.Tests
{
    public class PdfLibraryTests
    {
        private static string PdfInfo(string path, string arguments, out int exitCode)
        {
            ProcessStartInfo info = new ProcessStartInfo("pdfinfo", arguments + " \"" + path + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            using (Process pdfinfo = Process.Start(info))
            {
                string output = pdfinfo.StandardOutput.ReadToEnd() + pdfinfo.StandardError.ReadToEnd();
                pdfinfo.WaitForExit();
                exitCode = pdfinfo.ExitCode;
                return output;
            }
        }

        // An editable drop-down list keeps a typed value that matches no option, also when an
        // option was selected before.
        [Fact]
        public void EditableListKeepsATypedValue()
        {
            PDFDropDownListField field = new PDFDropDownListField("choice");
            field.Edit = true;
            field.Items.Add(new PDFListItem("One", "1"));
            field.SelectedIndex = 0;
            field.SelectedValue = "typed";
            Assert.Equal("typed", field.SelectedValue);
        }

        // FromName finds an ink by the colorant name its property writes, not only the yellows.
        [Fact]
        public void PantoneInkIsFoundByItsName()
        {
            Assert.Equal("PANTONE Orange 021 C", ((PDFSeparationColorSpace)PDFPantoneColor.FromName("PANTONE Orange 021 C").ColorSpace).Colorant);
            Assert.Equal("PANTONE 409 C", ((PDFSeparationColorSpace)PDFPantoneColor.FromName("PANTONE 409 C").ColorSpace).Colorant);
        }

        // A Type 1 font cloned at another size has the metrics of the font it copies.
        [Fact]
        public void ClonedType1FontHasMetrics()
        {
            string afm = Path.Combine(Path.GetTempPath(), "p1-font-" + Path.GetRandomFileName() + ".afm");
            File.WriteAllText(afm, "StartFontMetrics 4.1\nFontName TestSans\nAscender 700\nDescender -200\nStartCharMetrics 1\nC 32 ; WX 250 ; N space ;\nEndCharMetrics\nEndFontMetrics\n");
            try
            {
                PostScriptFont clone = new PostScriptFont(new PostScriptFont(afm, null, 10, false), 20);
                Assert.Equal(700, clone.Metrics.Ascent);
            }
            finally
            {
                File.Delete(afm);
            }
        }

        // A text field of a loaded form takes new text in the font its /DA names: a Type 1 font
        // without /Widths (size 0: the text is measured to fit), a Type 0 font whose descendant
        // font has no descriptor.
        [Theory]
        [InlineData("0", "<< /Type /Font /Subtype /Type1 /BaseFont /Sample /FontDescriptor 6 0 R >>", "<< /Type /FontDescriptor /FontName /Sample /Ascent 700 >>")]
        [InlineData("12", "<< /Type /Font /Subtype /Type0 /BaseFont /Sample /Encoding /Identity-H /DescendantFonts [6 0 R] >>", "<< /Type /Font /Subtype /CIDFontType0 /BaseFont /Sample >>")]
        public void LoadedFieldTakesTextInItsOwnFont(string size, string font, string fontPart)
        {
            using (MemoryStream stream = new MemoryStream(PdfDocumentTests.PdfOf(
                "<< /Type /Catalog /Pages 2 0 R /AcroForm << /Fields [4 0 R] >> >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] /Annots [4 0 R] >>",
                "<< /Type /Annot /Subtype /Widget /FT /Tx /T (name) /Rect [10 10 150 40] /P 3 0 R /DA (/F1 " + size + " Tf 0 g) /DR << /Font << /F1 5 0 R >> >> >>",
                font,
                fontPart)))
            {
                PDFTextBoxField field = (PDFTextBoxField)new PDFDocument(stream).Form.Fields["name"];
                field.Text = "Hello";
                Assert.Equal("Hello", field.Text);
            }
        }

        // With a user password (as PDFEngine.PDFSecurity sets it) the file is encrypted: it opens
        // only with that password, with the algorithm and the permissions that were set. One row per
        // security handler path: AES 128 (revision 4) and AES-256 (revision 6); RC4 128 (revision 3),
        // the program's default, is SaveTests.SaveWithPasswordEncryptsThePdf.
        [Theory]
        [InlineData(EncryptionAlgorithm.Aes, EncryptionKeySize.Use128BitKey, "algorithm:AES)")]
        [InlineData(EncryptionAlgorithm.AesEnhanced, EncryptionKeySize.Use256BitKey, "algorithm:AES-256)")]
        public void PasswordEncryptsTheSavedDocument(EncryptionAlgorithm algorithm, EncryptionKeySize keySize, string reported)
        {
            string path = Path.Combine(Path.GetTempPath(), "p1-secure-" + Path.GetRandomFileName() + ".pdf");
            PDFDocument document = new PDFDocument();
            document.AddPage();
            document.SecurityManager = new PDFSecurityManager();
            document.SecurityManager.EncryptionAlgorithm = algorithm;
            document.SecurityManager.KeySize = keySize;
            document.SecurityManager.UserPassword = Encoding.ASCII.GetBytes("user");
            document.SecurityManager.OwnerPassword = Encoding.ASCII.GetBytes("owner");
            document.SecurityManager.AllowPrint = false;
            document.Save(path);
            try
            {
                int exitCode;
                PdfInfo(path, "", out exitCode);
                Assert.NotEqual(0, exitCode);
                string output = PdfInfo(path, "-upw user", out exitCode);
                Assert.Equal(0, exitCode);
                Assert.Contains("Encrypted:       yes (print:no", output);
                Assert.Contains(reported, output);
                PdfInfo(path, "-opw owner", out exitCode);
                Assert.Equal(0, exitCode);
            }
            finally
            {
                File.Delete(path);
            }
        }

        // XML form data of a field whose name starts with a digit is written with a declared
        // prefix and imports back.
        [Fact]
        public void XmlDataOfAFieldNamedWithADigitImportsBack()
        {
            using (MemoryStream source = new MemoryStream(PdfDocumentTests.PdfOf(
                "<< /Type /Catalog /Pages 2 0 R /AcroForm << /Fields [4 0 R] >> >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] /Annots [4 0 R] >>",
                "<< /Type /Annot /Subtype /Widget /FT /Tx /T (1st) /V (kept) /Rect [10 10 100 30] /P 3 0 R >>")))
            using (MemoryStream data = new MemoryStream())
            {
                PDFDocument document = new PDFDocument(source);
                document.Form.ExportData(data, PDFFormDataFormat.XML, PDFExportDataOptions.FormData, null);
                document.Form.Fields["1st"].Value = "changed";
                data.Position = 0;
                document.Form.ImportData(data, PDFFormDataFormat.XML);
                Assert.Equal("kept", document.Form.Fields["1st"].Value);
            }
        }

        // Each assignment of a text box's text sets its value, not only the first one.
        [Fact]
        public void TextBoxValueFollowsEachTextAssigned()
        {
            PDFTextBoxField field = new PDFTextBoxField("name");
            field.Text = "first";
            field.Text = "second";
            Assert.Equal("second", field.Value);
        }

        // A Type 4 (PostScript calculator) tint transform of a Separation image gives the grey its
        // code computes for the tint 0.2.
        [Theory]
        [InlineData("{ dup 0.5 gt { pop 1 } if dup 0.5 lt { pop 0.25 } if }", 64)]
        [InlineData("{dup 0.5 lt {pop 0.75} {pop 0.25} ifelse}", 191)]
        [InlineData("{ 1 copy add }", 102)]
        [InlineData("{ 0.5 1 index }", 51)]
        [InlineData("{ 0.5 2 1 roll }", 51)]
        [InlineData("{ pop 8 -1 bitshift 8 div }", 128)]
        [InlineData("{ pop 0.75 cvi }", 0)]
        [InlineData("{ pop 0.5 round }", 255)]
        [InlineData("{ pop 1 1 atan 90 div }", 128)]
        public void Type4TintTransformGivesTheGreyItComputes(string code, int grey)
        {
            System.Drawing.Bitmap[] images = PdfDocumentTests.ImportedImages(
                "<< /Type /XObject /Subtype /Image /Width 1 /Height 1 /ColorSpace [/Separation /Ink /DeviceGray 5 0 R] /BitsPerComponent 8 /Length 1 >>\nstream\n3\nendstream",
                "<< /FunctionType 4 /Domain [0 1] /Range [0 1] /Length " + code.Length + " >>\nstream\n" + code + "\nendstream");
            Assert.Equal(grey, images[0].GetPixel(0, 0).R);
        }

        // The calibrated gray white (gray 1 at the D65 white point) is converted to RGB white.
        [Fact]
        public void CalGrayWhiteConvertsToRgbWhite()
        {
            System.Reflection.MethodInfo convert = typeof(PDFCalGrayColorSpace).GetMethod("ConvertToRGB",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new[] { typeof(double[]) }, null);
            GARSALIX.Components.PDF4NET.Graphics.PDFRgbColor white =
                (GARSALIX.Components.PDF4NET.Graphics.PDFRgbColor)convert.Invoke(new PDFCalGrayColorSpace(), new object[] { new double[] { 1 } });
            Assert.Equal(new[] { 255, 255, 255 }, new int[] { white.R, white.G, white.B });
        }
    }
}
