/*
 * Each test gets a core with a MainFrame, loads only the plug-in assemblies it names, imports
 * three pages and then starts a save through the UI. A WinForms timer ticking every 300 ms finds
 * whatever dialog the save opened and answers it. The timer only fires because the test thread
 * pumps messages with Application.DoEvents while it waits, for at most about ten seconds, for the
 * expected file or state. Outcomes are checked through global variables, message-box texts caught
 * by MessageBoxCloser, and the output of the pdfinfo command-line tool.
 */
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
    /// Plug-ins 003 BatchMode and 008 MetaData, loaded from the program's Plugins folder as
    /// the start sequence loads the configured plug-ins, in a core with its MainFrame that saves.
    /// </summary>
    public class BatchModeMetaDataTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test works in its own random
        /// temporary folder.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "BatchModeMetaDataTests_" + Path.GetRandomFileName());

        public BatchModeMetaDataTests() { Directory.CreateDirectory(dir); }

        /// <summary>
        /// The delete is recursive because the folder holds the copied plug-ins, the page images,
        /// the MetaData settings and the PDFs written.
        /// </summary>
        public void Dispose() { Directory.Delete(dir, true); }

        // Core + MainFrame with the plug-ins (file names in the program's Plugins folder, copied
        // into the test folder) loaded, and three imported pages.
        ScanToPDFCore Start(string pdfPath, params string[] plugIns)
        {
            // The save writes to the path given by /pdfpath, which is the file the tests wait for.
            var core = new ScanToPDFCore(ScanToPDFMode.Default, new[] { "/noplugins", "/tmp=" + dir, "/pdfpath=" + pdfPath });
            Directory.CreateDirectory(core.ScanToPDFCommonApplicationDataFolder);
            // With automatic save off, a save happens only when a test asks for one, and no mail
            // client opens afterwards.
            core.CoreSettings.CapturePreferences.FixedSavedOptions.AutomaticSave = false;
            core.CoreSettings.CapturePreferences.LaunchMailClient = false;
            var mf = new MainFrame(core, null);
            core.ResourceSuppliers.Add(mf);
            Assert.True(core.AttachUI(mf, true));
            mf.MailUI = false;
            // A fresh collection means only the plug-ins loaded just below are present.
            core.PlugInCollection = new ScanToPDFPlugInCollection(core);
            foreach (string plugIn in plugIns)
            {
                File.Copy(Path.Combine(FloatingLicenceTests.ProgramDir, "Plugins", plugIn), Path.Combine(dir, plugIn));
                core.PlugInCollection.LoadPlugin(Path.Combine(dir, plugIn), true);
            }
            core.PlugInCollection.LoadPlugInInterfaces(new PlugInLoadEventArgs(core));
            var images = new string[3];
            for (int i = 0; i < 3; i++)
            {
                images[i] = Path.Combine(dir, "p" + i + ".png");
                // Pages are 100, 101 and 102 pixels wide and 140 high, saved blank.
                using (var bmp = new Bitmap(100 + i, 140)) bmp.Save(images[i], ImageFormat.Png);
            }
            core.ImportFileList(-1, images);
            Assert.True(core.WaitUntilApplicationIsIdleOrTimeOut(30));
            // This pumps the queued UI work of the import before the page count is checked.
            Application.DoEvents();
            Assert.Equal(3, core.CapturedPageCollection.Count);
            return core;
        }

        static string PdfInfo(string pdf)
        {
            // pdfinfo must be on the PATH. The quotes keep a path with spaces as one argument.
            var p = Process.Start(new ProcessStartInfo("pdfinfo", "\"" + pdf + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            // Reading all output before WaitForExit keeps the child process from blocking on a
            // full output pipe.
            string info = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return info;
        }

        // MetaData: the save shows the dialog built from MetaData/Default.xml beside the plug-in;
        // OK with the required field empty gives the code's message and keeps the dialog open;
        // once filled, the values become variables and the PDF's author, title, subject and keywords.
        [Fact]
        public void MetaDataDialogAtSaveGivesVariablesAndDocumentInformation()
        {
            Directory.CreateDirectory(Path.Combine(dir, "MetaData"));
            File.WriteAllText(Path.Combine(dir, "MetaData", "Default.xml"),
                "<MetaData><Window caption=\"Document\"/><Fields><docinfo_author Prompt=\"Author\" Mandatory=\"true\"/>" +
                "<docinfo_title Prompt=\"Title\"/><docinfo_subject Prompt=\"Subject\"/><docinfo_keywords Prompt=\"Keywords\"/><Reference Prompt=\"Reference\"/></Fields></MetaData>");
            string pdf = Path.Combine(dir, "out.pdf");
            // This counts the timer ticks on which the dialog was visible.
            int shown = 0;
            using (var closer = new MessageBoxCloser())
            using (var core = Start(pdf, "ScanToPDF.Plugin.MetaDataPlugin.dll"))
            using (var timer = new System.Windows.Forms.Timer { Interval = 300 })
            {
                timer.Tick += delegate
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MetaDataDialog" && f.Visible);
                    if (dialog == null) return;
                    // On the first visible tick OK is pressed with every field empty, which brings
                    // up the mandatory-field message. From the second tick on, the fields are
                    // filled before OK is pressed.
                    if (++shown > 1)
                    {
                        dialog.Controls["docinfo_author"].Text = "Ann Author";
                        dialog.Controls["docinfo_title"].Text = "A Title";
                        dialog.Controls["docinfo_subject"].Text = "A Subject";
                        dialog.Controls["docinfo_keywords"].Text = "Some Keywords";
                        dialog.Controls["Reference"].Text = "R-42";
                    }
                    ((Button)dialog.AcceptButton).PerformClick();
                };
                timer.Start();
                ((MainFrame)core.ScanToPDFUI).QueueButtonClick("tbSaveButton");
                // The loop runs up to 100 rounds of 100 ms. DoEvents lets the timer's ticks and
                // the save's queued work run on this thread.
                for (int i = 0; i < 100 && !File.Exists(pdf); i++) { Application.DoEvents(); System.Threading.Thread.Sleep(100); }
                Assert.Contains("The field docinfo_author must be filled in.", closer.Messages);
                // Reference is not a docinfo_ field, so it shows up only as a global variable, not
                // in the PDF.
                Assert.Equal("R-42", core.GlobalVars.ReadStringValue("Reference", true));
                string info = PdfInfo(pdf);
                // pdfinfo prints each entry as its key, a colon, padding and the value, ending in
                // a newline.
                Assert.Matches(@"Author:\s+Ann Author\n", info);
                Assert.Matches(@"Title:\s+A Title\n", info);
                Assert.Matches(@"Subject:\s+A Subject\n", info);
                Assert.Matches(@"Keywords:\s+Some Keywords\n", info);
                ((MainFrame)core.ScanToPDFUI).Dispose();
            }
        }

        // MetaData: a label field has no prompt label; making the resizable dialog taller lays the
        // fields out again, and the save goes on.
        [Fact]
        public void MetaDataDialogWithALabelFieldResizes()
        {
            Directory.CreateDirectory(Path.Combine(dir, "MetaData"));
            File.WriteAllText(Path.Combine(dir, "MetaData", "Default.xml"),
                "<MetaData><Window caption=\"Document\" windowmode=\"FullResizing\"/><Fields><Reference Prompt=\"Reference\"/>" +
                "<Note Type=\"Label\" Default=\"Check the pages\"/></Fields></MetaData>");
            string pdf = Path.Combine(dir, "out.pdf");
            Exception resizeError = null;
            using (var closer = new MessageBoxCloser())
            using (var core = Start(pdf, "ScanToPDF.Plugin.MetaDataPlugin.dll"))
            using (var timer = new System.Windows.Forms.Timer { Interval = 300 })
            {
                timer.Tick += delegate
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MetaDataDialog" && f.Visible);
                    if (dialog == null) return;
                    // The resize is wrapped so an exception thrown while the fields are laid out
                    // again is kept and asserted at the end, not lost inside the tick handler.
                    try { dialog.Height += 100; } catch (Exception x) { resizeError = x; }
                    ((Button)dialog.AcceptButton).PerformClick();
                };
                timer.Start();
                ((MainFrame)core.ScanToPDFUI).QueueButtonClick("tbSaveButton");
                for (int i = 0; i < 100 && !File.Exists(pdf); i++) { Application.DoEvents(); System.Threading.Thread.Sleep(100); }
                // A null error together with the existing file shows that the resize did not stop
                // the save.
                Assert.Null(resizeError);
                Assert.True(File.Exists(pdf));
                ((MainFrame)core.ScanToPDFUI).Dispose();
            }
        }

        // BatchMode: after the user saves the first page alone, the pages left in the batch go to
        // a further PDF file in the same save (several PDFs per batch), so none remains. The second
        // file has the same path here: the append dialog then asks, and is told to overwrite.
        [Fact]
        public void BatchModeSavesThePagesLeftToAFurtherPdf()
        {
            string pdf = Path.Combine(dir, "out.pdf"), first = Path.Combine(dir, "first.pdf");
            using (new MessageBoxCloser())
            using (var core = Start(pdf, "ScanToPDF.Plugin.dll"))
            using (var timer = new System.Windows.Forms.Timer { Interval = 300 })
            {
                timer.Tick += delegate
                {
                    // The File.Exists(first) guard makes the handler act only once, at the first
                    // showing of the append dialog.
                    Form append = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "FileAppendDialog" && f.Visible);
                    if (append == null || File.Exists(first)) return;
                    // At that moment out.pdf holds the first save, its single page, so that page
                    // is copied aside before the overwrite replaces it.
                    File.Copy(pdf, first);
                    // Overwrite is chosen, so the second file holds only the remaining pages
                    // instead of being appended to the first.
                    append.Controls.OfType<RadioButton>().First(r => r.Text == "Overwrite").Checked = true;
                    ((Button)append.AcceptButton).PerformClick();
                };
                timer.Start();
                var mf = (MainFrame)core.ScanToPDFUI;
                // A document holding only the first captured page becomes the active output, so
                // the save starts with that page alone.
                var firstPage = new ScanToPDFDocument();
                firstPage.AddLast(core.CapturedPageCollection[0]);
                core.ActiveOutputDocument = firstPage;
                mf.SavePDFGroupOfPages(true, false);
                // The wait ends once every captured page has been saved and removed, or after
                // about ten seconds.
                for (int i = 0; i < 100 && core.CapturedPageCollection.Count > 0; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(100); }
                Assert.Equal(0, core.CapturedPageCollection.Count);
                // The first file has 1 page and the overwritten out.pdf has the other 2, which
                // accounts for all three imported pages.
                Assert.Matches(@"Pages:\s+1\n", PdfInfo(first));
                Assert.Matches(@"Pages:\s+2\n", PdfInfo(pdf));
                mf.Dispose();
            }
        }
    }
}
