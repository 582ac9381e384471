using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GARSALIX.Components.PDF4NET;
using ScanToPDF.Core;
using ScanToPDF.Plugin;
using Xunit;

namespace ScanToPDF.Tests
{
    // Each capture job through core + MainFrame as Program.cs joins them: scanning from the
    // folder scanner of the stand-ins (stubs/eztwain, stubs/wia) after choosing it in the menu,
    // single-file and folder imports, files dropped on the thumbnail list, files on the command
    // line at the first start, scan and send, and the message of an import folder without images.
    // /globalsettings keeps the preferences file in the test's folder.
    public class CaptureTests : IDisposable
    {
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "CaptureTests_" + Path.GetRandomFileName())).FullName;

        public void Dispose()
        {
            try { Directory.Delete(dir, true); } catch { }
        }

        private string Png(string folder, string name, int width, int height)
        {
            string path = Path.Combine(Directory.CreateDirectory(Path.Combine(dir, folder)).FullName, name);
            using (var bmp = new Bitmap(width, height)) bmp.Save(path, ImageFormat.Png);
            return path;
        }

        private ScanToPDFCore Core(params string[] args)
        {
            return new ScanToPDFCore(ScanToPDFMode.Default, new[] { "/noplugins", "/tmp=" + dir, "/globalsettings=" + Path.Combine(dir, "OptionsConfig.xml") }.Concat(args).ToArray());
        }

        private static Size[] Sizes(ScanToPDFCore core) => core.CapturedPageCollection.Cast<ScanToPDFPage>().Select(p => p.Bitmap.Size).ToArray();

        // Runs onShown on each form that opens while the action runs (modal ones included); it closes the form.
        private static void WithDialogs(Action action, Action<Form> onShown)
        {
            var seen = new System.Collections.Generic.HashSet<Form>(Application.OpenForms.Cast<Form>());
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (var form in Application.OpenForms.Cast<Form>().ToArray())
                        if (form.Visible && seen.Add(form))
                            onShown(form);
                };
                timer.Start();
                action();
            }
        }

        // TWAIN: File > Select scanner > TWAIN source makes the stand-in's source the capture
        // device; Scan then brings every page of the scanner, in the scanner's order.
        [Fact]
        public void TwainSourceChosenInTheMenuScansEveryPageInOrder()
        {
            Png("scanner", "1.png", 40, 20);
            Png("scanner", "2.png", 30, 50);
            Png("scanner", "3.png", 60, 10);
            Environment.SetEnvironmentVariable("SCANTOPDF_SCANNER_FOLDER", Path.Combine(dir, "scanner"));
            using (var core = Core())
            {
                var mf = ShellTests.Start(core);
                ShellTests.Field<ToolStripMenuItem>(mf, "menuSelSrc").PerformClick();
                Assert.Equal(ImageCaptureEngine.TWAIN, core.SelectedDevice.Engine);

                mf.QueueButtonClick("tbScanButton");
                ShellTests.Settle(core);

                Assert.Equal(new[] { new Size(40, 20), new Size(30, 50), new Size(60, 10) }, Sizes(core));
                mf.Dispose();
            }
        }

        // WIA: File > Select scanner > WIA device makes the WIA device the capture device; WIA
        // scans with the device's dialog, which brings the first page. Its image has no resolution
        // (Mono's TIFF round trip), so the page is sized at 96 dpi: 40 pixels make 30 points.
        [Fact]
        public void WiaDeviceChosenInTheMenuIsTheOneScanned()
        {
            Png("scanner", "1.png", 40, 20);
            Png("scanner", "2.png", 30, 50);
            Environment.SetEnvironmentVariable("SCANTOPDF_SCANNER_FOLDER", Path.Combine(dir, "scanner"));
            using (var core = Core())
            {
                var mf = ShellTests.Start(core);
                // The start sequence (run when the window is first shown) enables the WIA menu item.
                WithDialogs(() => { mf.Show(); ShellTests.Settle(core); }, form => { if (!(form is MainFrame)) form.Close(); });
                ShellTests.Field<ToolStripMenuItem>(mf, "menuSelWIADevice").PerformClick();
                Assert.Equal(ImageCaptureEngine.WIA, core.SelectedDevice.Engine);

                mf.QueueButtonClick("tbScanButton");
                ShellTests.Settle(core);

                Assert.Equal(new[] { new Size(40, 20) }, Sizes(core));
                Assert.Equal(30, ((ScanToPDFPage)core.CapturedPageCollection[0]).PageWidthInPoints);
                mf.Dispose();
            }
        }

        // A two-page TIF named by /importfile (no file dialog in a silent run) gives two pages, each
        // with the file's resolution.
        [Fact]
        public void ImportedMultiPageTifGivesOnePagePerFrame()
        {
            string tif = Path.Combine(dir, "two.tif");
            File.WriteAllBytes(tif, Convert.FromBase64String(TwoPageTif));
            using (var core = Core("/silent", "/importfile=" + tif))
            {
                var mf = ShellTests.Start(core);
                mf.QueueButtonClick("tbImportSingleFile");
                ShellTests.Settle(core);

                Assert.Equal(new[] { new Size(4, 2), new Size(3, 5) }, Sizes(core));
                // Each page keeps the file's resolution (100 dpi), which sizes it in the saved PDF.
                Assert.All(core.CapturedPageCollection.Cast<ScanToPDFPage>(), p => Assert.Equal(tif, p.ImportFilePath));
                Assert.All(core.CapturedPageCollection.Cast<ScanToPDFPage>(), p => Assert.Equal(100f, p.Bitmap.HorizontalResolution));
                mf.Dispose();
            }
        }

        // Import from folder takes the files of the import folder that the filter lets through,
        // each once (b.png matches two of its patterns), in the order set (names, descending), a
        // PDF through the images of its pages.
        [Fact]
        public void FolderImportFollowsTheFilterAndTheOrder()
        {
            string a = Png("in", "a.png", 40, 20);
            string b = Png("in", "b.png", 30, 50);
            File.WriteAllText(Path.Combine(dir, "in", "notes.txt"), "not an image");
            string c = Path.Combine(dir, "in", "c.pdf");
            var document = new PDFDocument();
            var page = new PDFPage();
            document.Pages.Add(page);
            using (var bmp = new Bitmap(50, 25)) page.Canvas.DrawImage(bmp, 10, 10, 100, 50, 0.0);
            document.Save(c);
            using (var core = Core())
            {
                var mf = ShellTests.Start(core);
                var source = core.CoreSettings.CapturePreferences.ImportSourceDefinition;
                source.Folder = Path.Combine(dir, "in");
                source.FileFilter = "*.png;*.pdf;b*";
                source.FileSortMode = FileCompareMode.Name;
                source.AscendingSort = false;

                mf.QueueButtonClick("tbScanFromFolder");
                ShellTests.Settle(core);

                Assert.Equal(new[] { c, b, a }, core.CapturedPageCollection.Cast<ScanToPDFPage>().Select(p => p.ImportFilePath));
                Assert.Equal(new[] { new Size(50, 25), new Size(30, 50), new Size(40, 20) }, Sizes(core));
                mf.Dispose();
            }
        }

        // An import folder with no image gives the code's notice (an information box, closed here).
        [Fact]
        public void EmptyImportFolderGivesTheNoImageNotice()
        {
            string empty = Directory.CreateDirectory(Path.Combine(dir, "empty")).FullName;
            using (var core = Core())
            {
                var mf = ShellTests.Start(core);
                core.CoreSettings.CapturePreferences.ImportSourceDefinition.Folder = empty;
                string notice = null;
                WithDialogs(() => { mf.QueueButtonClick("tbScanFromFolder"); ShellTests.Settle(core); }, form =>
                {
                    notice = ShellTests.Field<string>(form, "msgbox_text");
                    form.Close();
                });

                Assert.Equal(core.Localiser.ResourceString("Warning.NoImageFilesFound.Message", empty), notice);
                Assert.Equal(0, core.CapturedPageCollection.Count);
                mf.Dispose();
            }
        }

        // Files dropped on the thumbnail list go in where they are dropped (here before the page
        // there), in the order given, in the batch and on the thumbnails.
        [Fact]
        public void FilesDroppedOnTheThumbnailListGoInWhereDropped()
        {
            string first = Png("in", "first.png", 40, 20);
            string x = Png("in", "x.png", 30, 50);
            string y = Png("in", "y.png", 60, 10);
            using (var core = Core())
            {
                var mf = ShellTests.Start(core);
                core.CoreSettings.CapturePreferences.AllowImageFileDrop = true;
                core.ImportFileList(-1, new[] { first });
                ShellTests.Settle(core);

                var list = ShellTests.Field<Vallator.Gui.ThumbnailListBox.ThumbnailListBox>(mf, "capturedPagesthumbnailList");
                Point top = list.PointToScreen(new Point(1, 1));
                var drop = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { x, y }), 0, top.X, top.Y, DragDropEffects.Copy, DragDropEffects.Copy);
                typeof(Control).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { drop });
                ShellTests.Settle(core);

                Assert.Equal(new[] { x, y, first }, core.CapturedPageCollection.Cast<ScanToPDFPage>().Select(p => p.ImportFilePath));
                Assert.Equal(new[] { x, y, first }, Enumerable.Range(0, list.Items.Count).Select(i => list[i].Page.ImportFilePath));
                mf.Dispose();
            }
        }

        // Files named on the command line are imported by the start sequence (MainFrame.OnStarted,
        // run when the window is first shown); the boxes of the start are closed.
        [Fact]
        public void CommandLineFilesAreImportedAtTheFirstStart()
        {
            string a = Png("in", "a.png", 40, 20);
            string b = Png("in", "b.png", 30, 50);
            using (var core = Core(a, b))
            {
                var mf = ShellTests.Start(core);
                WithDialogs(() => { mf.Show(); ShellTests.Settle(core); }, form => { if (!(form is MainFrame)) form.Close(); });
                ShellTests.Settle(core);

                Assert.Equal(new[] { a, b }, core.CapturedPageCollection.Cast<ScanToPDFPage>().Select(p => p.ImportFilePath));
                mf.Dispose();
            }
        }

        // Scan and send: the scan is saved at once (to a temporary PDF, /mailto) and handed to the
        // mail client (the stand-in records the message in $SCANTOPDF_MAIL_FOLDER).
        [Fact]
        public void ScanAndSendMailsTheScannedBatch()
        {
            Png("scanner", "1.png", 40, 20);
            Png("scanner", "2.png", 30, 50);
            Environment.SetEnvironmentVariable("SCANTOPDF_SCANNER_FOLDER", Path.Combine(dir, "scanner"));
            string mail = Directory.CreateDirectory(Path.Combine(dir, "mail")).FullName;
            Environment.SetEnvironmentVariable("SCANTOPDF_MAIL_FOLDER", mail);
            string programDir = FloatingLicenceTests.ProgramDir;
            Environment.SetEnvironmentVariable("PATH", Path.Combine(programDir, "stubs") + ":" + Environment.GetEnvironmentVariable("PATH"));
            using (var core = Core("/mailto"))
            {
                var mf = ShellTests.Start(core);
                int savedPages = 0;
                core.plugInFormatOutputPath += (sender, e) => savedPages = e.Document.Count;
                mf.QueueButtonClick("tbScanAndSend");
                ShellTests.Settle(core);
                // The automatic save is queued to the window's message loop; the mail client runs apart.
                var clock = System.Diagnostics.Stopwatch.StartNew();
                while (Directory.GetFiles(mail).Length == 0 && clock.Elapsed.TotalSeconds < 10)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                }

                Assert.Equal(2, savedPages);
                ShellTests.AttachmentStaysForTheClient(File.ReadAllText(Directory.GetFiles(mail).Single()));
                mf.Dispose();
            }
        }

        // Two frames, 4x2 yellow and 3x5 pink, uncompressed RGB (Mono cannot write a multi-page TIF).
        private const string TwoPageTif =
            "SUkqACAAAAD//wD//wD//wD//wD//wD//wD//wD//wATAP4ABAABAAAAAgAAAAABAwABAAAABAAAAAEBAwABAAAAAgAAAAIBAwADAAAAGgEAAAMBAwABAAAAAQAAAAYBAwABAAAAAgAAAAoBAwABAAAAAQAAABEBBAABAAAACAAAABIBAwABAAAAAQAAABUBAwABAAAAAwAAABYBAwABAAAAAgAAABcBBAABAAAAGAAAABoBBQABAAAACgEAABsBBQABAAAAEgEAABwBAwABAAAAAQAAACgBAwABAAAAAgAAACkBAwACAAAAAAACAD4BBQACAAAAUAEAAD8BBQAGAAAAIAEAAI4BAABkAAAAAQAAAGQAAAABAAAACAAIAAgAhetRAAAAgADD9agAAAAAAs3MTAAAAAABzcxMAAAAgADNzEwAAAAAAo/C9QAAAAAQNxqgAAAAAAIrhwoAAAAgAP/Ay//Ay//Ay//Ay//Ay//Ay//Ay//Ay//Ay//Ay//Ay//Ay//Ay//Ay//AywATAP4ABAABAAAAAgAAAAABAwABAAAAAwAAAAEBAwABAAAABQAAAAIBAwADAAAAiAIAAAMBAwABAAAAAQAAAAYBAwABAAAAAgAAAAoBAwABAAAAAQAAABEBBAABAAAAYAEAABIBAwABAAAAAQAAABUBAwABAAAAAwAAABYBAwABAAAABQAAABcBBAABAAAALQAAABoBBQABAAAAeAIAABsBBQABAAAAgAIAABwBAwABAAAAAQAAACgBAwABAAAAAgAAACkBAwACAAAAAQACAD4BBQACAAAAvgIAAD8BBQAGAAAAjgIAAAAAAABkAAAAAQAAAGQAAAABAAAACAAIAAgAhetRAAAAgADD9agAAAAAAs3MTAAAAAABzcxMAAAAgADNzEwAAAAAAo/C9QAAAAAQNxqgAAAAAAIrhwoAAAAgAA==";
    }
}
