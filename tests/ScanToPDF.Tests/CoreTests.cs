using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using ScanToPDF.Core;
using ScanToPDF.Plugin;
using Xunit;

namespace ScanToPDF.Tests
{
    public class CoreTests
    {
        // The core made as Program.cs makes it (with its MainFrame attached) takes two
        // imported image files as two pages of the batch, in order, each with its own picture.
        [Fact]
        public void ImportedImagesBecomePagesOfTheBatch()
        {
            string dir = Path.Combine(Path.GetTempPath(), "CoreTests_" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string a = Path.Combine(dir, "a.png"), b = Path.Combine(dir, "b.png");
            using (var bmp = new Bitmap(40, 20)) bmp.Save(a, ImageFormat.Png);
            using (var bmp = new Bitmap(30, 50)) bmp.Save(b, ImageFormat.Png);

            using (var core = new ScanToPDFCore(ScanToPDFMode.Default, new[] { "/noplugins", "/tmp=" + dir }))
            {
                // The start sequence (MainFrame.OnStarted) makes the shared data folder; without it
                // every usage-statistics write shows Error.XMLFileAccess in a message box.
                Directory.CreateDirectory(core.ScanToPDFCommonApplicationDataFolder);
                // Automatic save after a capture is on by default (FixedSaveOptions.SetDefaults) and
                // would open the save dialog: this test is about the import alone.
                core.CoreSettings.CapturePreferences.FixedSavedOptions.AutomaticSave = false;
                var mf = new MainFrame(core, null);
                core.ResourceSuppliers.Add(mf);
                Assert.True(core.AttachUI(mf, true));

                core.ImportFileList(-1, new[] { a, b });
                Assert.True(core.WaitUntilApplicationIsIdleOrTimeOut(30));
                Application.DoEvents();

                Assert.Equal(2, core.CapturedPageCollection.Count);
                Assert.Equal(a, core.CapturedPageCollection[0].ImportFilePath);
                Assert.Equal(new Size(40, 20), core.CapturedPageCollection[0].Bitmap.Size);
                Assert.Equal(b, core.CapturedPageCollection[1].ImportFilePath);
                Assert.Equal(new Size(30, 50), core.CapturedPageCollection[1].Bitmap.Size);
                mf.Dispose();
            }
            Directory.Delete(dir, true);
        }

        // Expressions (file names, document information, /assign) work out a difference.
        [Fact]
        public void ExpressionsWorkOutADifference()
        {
            using (var core = new ScanToPDFCore(ScanToPDFMode.Default, new[] { "/noplugins" }))
            {
                string text;
                Assert.True(core.ExpandVariableExpression("{100-25}", out text));
                Assert.Equal("75", text);
            }
        }

        // %ScanToPDFUserData% names the program's per-user data folder, in the core's parser and
        // in the main window's.
        [Fact]
        public void UserDataVariableNamesThePerUserFolder()
        {
            using (var core = new ScanToPDFCore(ScanToPDFMode.Default, new[] { "/noplugins" }))
            {
                string text;
                Assert.True(core.ExpandVariableExpression("{%ScanToPDFUserData%}", out text));
                Assert.Equal(core.ScanToPDFUserApplicationDataFolder, text);
                using (var mf = new MainFrame(core, null))
                {
                    Assert.True(mf.ExpandVariableExpression("{%ScanToPDFUserData%}", out text));
                    Assert.Equal(core.ScanToPDFUserApplicationDataFolder, text);
                }
            }
        }

        // Data kept through the core's application data file (device name, plug-in data) comes
        // back as it was written, '&' and '<' included.
        [Fact]
        public void ApplicationDataComesBackAsWritten()
        {
            string file = Path.Combine(Path.GetTempPath(), "CoreTests_" + Path.GetRandomFileName() + ".xml");
            using (var core = new ScanToPDFCore(ScanToPDFMode.Default, new[] { "/noplugins" }))
            {
                Assert.True(core.SaveApplicationData(file, "/ScanToPDF/UsageStats/Device", "Scan & Co <A4>"));
                string text;
                Assert.True(core.GetApplicationData(file, "/ScanToPDF/UsageStats/Device", out text));
                Assert.Equal("Scan & Co <A4>", text);
            }
            File.Delete(file);
        }
    }
}
