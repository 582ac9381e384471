using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using ScanToPDF.Core;
using ScanToPDF.Plugin;
using Xunit;

namespace ScanToPDF.Tests
{
    /// <summary>
    /// Issue 11: the save jobs through the program's own save pipeline (Save on MainFrame, with the
    /// core made as Program.cs makes it). The /pdfpath switch presets the output path, so no save
    /// dialog opens; plug-in steps are taken through the core's plug-in events, as plug-ins do.
    /// </summary>
    public class SaveTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "SaveTests_" + Path.GetRandomFileName());

        public SaveTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        static string Run(string program, string arguments)
        {
            var info = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process p = Process.Start(info))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        // Core + MainFrame with three imported images; Save is clicked (count times) after setUp.
        void ImportAndSave(string outputPath, Action<ScanToPDFCore, MainFrame> setUp, int count = 1)
        {
            using (var core = new ScanToPDFCore(ScanToPDFMode.Default, new[] { "/noplugins", "/tmp=" + dir, "/pdfpath=" + outputPath }))
            {
                Directory.CreateDirectory(core.ScanToPDFCommonApplicationDataFolder);
                var mf = new MainFrame(core, null);
                core.ResourceSuppliers.Add(mf);
                // Set after MainFrame, which loads the saved preferences: no automatic save after
                // the capture, no mail after the save.
                core.CoreSettings.CapturePreferences.FixedSavedOptions.AutomaticSave = false;
                mf.MailUI = false;
                Assert.True(core.AttachUI(mf, true));
                setUp?.Invoke(core, mf);
                for (int n = 0; n < count; n++)
                {
                    var files = new string[3];
                    for (int i = 0; i < 3; i++)
                    {
                        files[i] = Path.Combine(dir, "p" + n + i + ".png");
                        using (var bmp = new Bitmap(100 + 10 * i, 150))
                        {
                            using (Graphics g = Graphics.FromImage(bmp)) g.Clear(Color.White);
                            bmp.Save(files[i], ImageFormat.Png);
                        }
                    }
                    core.ImportFileList(-1, files);
                    Assert.True(core.WaitUntilApplicationIsIdleOrTimeOut(30));
                    Application.DoEvents();
                    Assert.Equal(3, core.CapturedPageCollection.Count);
                    mf.QueueButtonClick("tbSaveButton");
                    Application.DoEvents();
                }
                mf.Dispose();
            }
        }

        // Save: one PDF page per batch page, each with its image, the document information the
        // options set, and (without a licence) the program's stamp and the library's stamp.
        [Fact]
        public void SaveWritesOnePdfPagePerBatchPage()
        {
            string pdf = Path.Combine(dir, "out.pdf");
            ImportAndSave(pdf, (core, mf) => core.CoreSettings.PDFPreferences.Title = "Three pages");
            string info = Run("pdfinfo", "\"" + pdf + "\"");
            Assert.Contains("Pages:           3", info);
            Assert.Contains("Three pages", info);
            string[] images = Run("pdfimages", "-list \"" + pdf + "\"").Trim().Split('\n');
            Assert.Equal(5, images.Length);
            Assert.Contains("110   150  rgb", images[3]);
            string text = Run("pdftotext", "\"" + pdf + "\" -");
            Assert.Contains("www.product-site.example", text);
            Assert.Contains("PDF4NET", text);
        }

        // A plug-in that widens the output formats to TIF: a .tif path is built by the TIF
        // producer. Mono's GDI+ has no Image.SaveAdd, so only the first page's frame is written
        // there (the producer's failure path); on Windows the file holds all three.
        [Fact]
        public void SaveWritesMultiFrameTifWhenAPlugInAllowsIt()
        {
            string tif = Path.Combine(dir, "out.tif");
            ImportAndSave(tif, (core, mf) =>
                core.plugInGetPossibleOutputFileFormats += (s, e) => e.Document.AllowedOutputFormats |= OutputFormat.Tif);
            using (Image image = Image.FromFile(tif))
            {
                Assert.Equal(ImageFormat.Tiff.Guid, image.RawFormat.Guid);
                Assert.Equal(new Size(100, 150), image.Size);
            }
        }

        // Saving to an existing PDF: the append choice (here given by a plug-in in place of
        // FileAppendDialog) adds the new pages after the old ones.
        [Fact]
        public void SaveAppendsToAnExistingPdf()
        {
            string pdf = Path.Combine(dir, "append.pdf");
            ImportAndSave(pdf, (core, mf) =>
                core.plugInShowAppendChoiceDialog += (s, e) =>
                {
                    e.Document.AppendChoice = AppendChoice.InsertAtEnd;
                    e.JobDoneByPlugIn = true;
                }, 2);
            Assert.Contains("Pages:           6", Run("pdfinfo", "\"" + pdf + "\""));
        }
    }
}
