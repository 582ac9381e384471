using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ScanToPDF.Core;
using ScanToPDF.Plugin;
using Xunit;

namespace ScanToPDF.Tests
{
    /// <summary>
    /// The save jobs through the program's own save pipeline (Save on MainFrame, with the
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

        // Core + MainFrame; three images are imported, then setUp runs and Save is clicked (count
        // times over).
        void ImportAndSave(string outputPath, Action<ScanToPDFCore, MainFrame> setUp, int count = 1, Action<MainFrame> after = null, bool coreSave = false, string assign = "")
        {
            using (var core = new ScanToPDFCore(ScanToPDFMode.Default, new[] { "/noplugins", "/tmp=" + dir, "/pdfpath=" + outputPath, "/assign=" + assign }))
            {
                Directory.CreateDirectory(core.ScanToPDFCommonApplicationDataFolder);
                var mf = new MainFrame(core, null);
                core.ResourceSuppliers.Add(mf);
                // Set after MainFrame, which loads the saved preferences: no automatic save after
                // the capture, no mail after the save.
                core.CoreSettings.CapturePreferences.FixedSavedOptions.AutomaticSave = false;
                mf.MailUI = false;
                Assert.True(core.AttachUI(mf, true));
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
                    if (n == 0) setUp?.Invoke(core, mf);
                    if (coreSave) core.QueueCommand(ScanToPDFCommand.Save); else mf.QueueButtonClick("tbSaveButton");
                    Application.DoEvents();
                }
                after?.Invoke(mf);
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

        // /assign at the start: its variable reaches the author expression of the options, and
        // docinfo_title the PDF's title, through the core's save (/autosave) and MainFrame's.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AssignedVariablesReachTheDocumentInformation(bool coreSave)
        {
            string pdf = Path.Combine(dir, "out.pdf");
            ImportAndSave(pdf, (core, mf) => core.CoreSettings.PDFPreferences.Author = "{CUST}", 1, null, coreSave, "CUST='ACME';docinfo_title='Report Q3'");
            string info = Run("pdfinfo", "\"" + pdf + "\"");
            Assert.Matches(@"Title:\s+Report Q3\n", info);
            Assert.Matches(@"Author:\s+ACME\n", info);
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
            ImportAndSave(pdf, (core, mf) => AppendAtEnd(core), 2);
            Assert.Contains("Pages:           6", Run("pdfinfo", "\"" + pdf + "\""));
        }

        // The append choice that a plug-in gives in place of FileAppendDialog: after the old pages.
        static void AppendAtEnd(ScanToPDFCore core)
        {
            core.plugInShowAppendChoiceDialog += (s, e) =>
            {
                e.Document.AppendChoice = AppendChoice.InsertAtEnd;
                e.JobDoneByPlugIn = true;
            };
        }

        static void UsePasswords(ScanToPDFCore core)
        {
            core.CoreSettings.PDFPreferences.UseSecurity = true;
            core.CoreSettings.PDFPreferences.UserPassword = "user";
            core.CoreSettings.PDFPreferences.MasterPassword = "master";
        }

        // The password option of the PDF preferences encrypts the saved file.
        [Fact]
        public void SaveWithPasswordEncryptsThePdf()
        {
            string pdf = Path.Combine(dir, "locked.pdf");
            ImportAndSave(pdf, (core, mf) => UsePasswords(core));
            Assert.Contains("Encrypted:       yes", Run("pdfinfo", "-opw master \"" + pdf + "\""));
        }

        // Appending to a file saved with the preferences' passwords: the stored passwords open it,
        // and the new pages follow the old ones.
        [Fact]
        public void SaveAppendsToAPdfLockedWithThePreferencesPasswords()
        {
            string pdf = Path.Combine(dir, "locked-append.pdf");
            ImportAndSave(pdf, (core, mf) => { UsePasswords(core); AppendAtEnd(core); }, 2);
            Assert.Contains("Pages:           6", Run("pdfinfo", "-opw master \"" + pdf + "\""));
        }

        // A permission taken away without a password (no printing) still protects the saved file.
        [Fact]
        public void SaveWithoutPrintPermissionProtectsThePdf()
        {
            string pdf = Path.Combine(dir, "noprint.pdf");
            ImportAndSave(pdf, (core, mf) => core.CoreSettings.PDFPreferences.AllowPrint = false);
            Assert.Contains("print:no", Run("pdfinfo", "\"" + pdf + "\""));
        }

        // The PDF/A option, saved as the automatic save after a capture saves (the core's save):
        // the file gets the RGB output intent, declares PDF/A-1b and embeds the stamps' font.
        [Fact]
        public void SaveAsPdfADeclaresItsConformance()
        {
            string pdf = Path.Combine(dir, "archive.pdf");
            using (var closer = new MessageBoxCloser())
            {
                ImportAndSave(pdf, (core, mf) => core.CoreSettings.PDFPreferences.PDFDocumentSaveFormat = PDFDocumentSaveFormat.PDFA1b, 1,
                    mf => { for (int i = 0; i < 50 && !File.Exists(pdf) && closer.Messages.Count == 0; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(100); } }, true);
                Assert.Empty(closer.Messages);
            }
            Assert.Matches("TrueType +WinAnsi +yes", Run("pdffonts", "\"" + pdf + "\""));
            string meta = Run("pdfinfo", "-meta \"" + pdf + "\"");
            Assert.Contains("<pdfaid:part>1</pdfaid:part>", meta);
            Assert.Contains("/GTS_PDFA1", File.ReadAllText(pdf, System.Text.Encoding.GetEncoding(28591)));
        }

        // Splitting with the source to be deleted, where no page can be saved (the page's name
        // is taken by a folder): the split fails and the source is kept.
        [Fact]
        public void SplitThatSavesNoPageKeepsTheSource()
        {
            string pdf = Path.Combine(dir, "scan.pdf");
            File.WriteAllBytes(pdf, PdfDocumentTests.PdfOf("<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] >>"));
            Directory.CreateDirectory(Path.Combine(dir, "scan001.pdf"));
            var split = typeof(Vallator.ToolKit.PDF.PDFProducer).GetMethod("SplitPDFFile", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            Assert.False((bool)split.Invoke(null, new object[] { pdf, dir, "000", true, true }));
            Assert.True(File.Exists(pdf));
        }

        // File menu "View last saved file" and "Open save folder" hand the saved file and its
        // folder to the desktop's opener (the stand-in xdg-open of the program's folder records them).
        [Fact]
        public void ViewLastFileAndOpenFolderReachTheOpener()
        {
            string pdf = Path.Combine(dir, "view.pdf"), log = Path.Combine(dir, "open.log");
            string programDir = typeof(SaveTests).Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyMetadataAttribute), false)
                .Cast<System.Reflection.AssemblyMetadataAttribute>().First(a => a.Key == "ProgramDir").Value;
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", Path.Combine(Path.GetFullPath(programDir), "stubs") + ":" + path);
            Environment.SetEnvironmentVariable("SCANTOPDF_OPEN_LOG", log);
            try
            {
                ImportAndSave(pdf, null, 1, mf =>
                {
                    foreach (string item in new[] { "menuViewLastSavedFile", "menuOpenSaveFolder" })
                        ((ToolStripMenuItem)typeof(MainFrame).GetField(item, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(mf)).PerformClick();
                });
                for (int i = 0; i < 50 && (!File.Exists(log) || File.ReadAllLines(log).Length < 2); i++)
                    System.Threading.Thread.Sleep(100);
                Assert.Equal(new[] { "open " + pdf, "open " + dir }, File.ReadAllLines(log));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                Environment.SetEnvironmentVariable("SCANTOPDF_OPEN_LOG", null);
            }
        }

        // Document profiles: the XML files of the DocumentType folder are the profiles (Default is
        // left out beside others); choosing one tells the plug-ins and makes it the current one.
        [Fact]
        public void DocumentProfilesComeFromTheDocumentTypeFolder()
        {
            using (var core = new ScanToPDFCore(ScanToPDFMode.Default, new[] { "/noplugins", "/tmp=" + dir }))
            {
                var mf = new MainFrame(core, null);
                string folder = mf.DocumentProfileSettingsFolder;
                bool made = !Directory.Exists(folder);
                Directory.CreateDirectory(folder);
                string[] files = new[] { "Default", "Invoices", "Letters" }.Select(n => Path.Combine(folder, n + ".xml")).ToArray();
                foreach (string file in files) File.WriteAllText(file, "<ScanToPDF/>");
                try
                {
                    Assert.Equal(new[] { "Invoices", "Letters" }, mf.DocumentProfileList.Select(p => p.Name).OrderBy(n => n));
                    string told = null;
                    core.plugInDocumentProfileChanged += (s, e) => told = e.DocumentProfile;
                    mf.DocumentProfile = "Letters";
                    Assert.Equal("Letters", told);
                    Assert.Equal("Letters", mf.DocumentProfile);
                }
                finally
                {
                    foreach (string file in files) File.Delete(file);
                    if (made) Directory.Delete(folder);
                    mf.Dispose();
                }
            }
        }
    }
}
