using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ScanToPDF.Core;
using ScanToPDF.Plugin;
using Xunit;

namespace ScanToPDF.Tests
{
    /// <summary>
    /// Plug-in 009 (OCRRecognition), loaded from the program's Plugins folder as the
    /// program loads it, picks the TOCR engine by the TOCRRService.exe beside it (the stand-in hands
    /// the recognition on to tesseract) and reads the text of imported pages in the background.
    /// </summary>
    public class OcrRecognitionTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "OcrTests_" + Path.GetRandomFileName());

        public OcrRecognitionTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        // A page of printed text and a blank page, imported with OCR on (/ocr=1) and saved at once
        // by the automatic save (/autosave) to the /pdfpath file: the plug-in holds the save until the pages
        // are read, so the PDF's text layer holds the printed words; GetOCRText() gives them too.
        // The blank page adds no text.
        [Fact]
        public void SavedPdfHoldsTheTextOfThePage()
        {
            string printed = Path.Combine(dir, "text.png"), blank = Path.Combine(dir, "blank.png"), pdf = Path.Combine(dir, "out.pdf");
            using (var page = new Bitmap(1200, 300))
            {
                using (Graphics g = Graphics.FromImage(page))
                using (var font = new Font(FontFamily.GenericSansSerif, 28f))
                {
                    g.Clear(Color.White);
                    g.DrawString("Invoice number 4711 for Springfield", font, Brushes.Black, 40, 100);
                }
                page.Save(printed, ImageFormat.Png);
            }
            using (var page = new Bitmap(600, 400))
            {
                using (Graphics g = Graphics.FromImage(page)) g.Clear(Color.White);
                page.Save(blank, ImageFormat.Png);
            }

            using (var core = new ScanToPDFCore(ScanToPDFMode.Default, new[] { "/tmp=" + dir, "/ocr=1", "/autosave=true", "/pdfpath=" + pdf }))
            {
                Directory.CreateDirectory(core.ScanToPDFCommonApplicationDataFolder);
                var mf = new MainFrame(core, null);
                // Saved options (read by MainFrame) may turn on the mail client after a save.
                mf.MailUI = false;
                // The plug-in hands its end of work back through the window's message queue.
                Assert.NotEqual(IntPtr.Zero, mf.Handle);
                core.ResourceSuppliers.Add(mf);
                Assert.True(core.AttachUI(mf, true));
                core.PlugInCollection.LoadPlugin(Path.Combine(FloatingLicenceTests.ProgramDir, "Plugins", "ScanToPDF.Plugin.OCRRecognition.dll"), true);
                Assert.True(core.PlugInCollection.LoadPlugInInterfaces(new PlugInLoadEventArgs(core)));

                // GetOCRText() as a file-naming plug-in evaluates it for the document being saved.
                string ocrText = null;
                core.plugInFormatOutputPath += (sender, e) =>
                {
                    Vallator.Parsers.ExpressionParser parser = core.GetExpressionParser("GetOCRText()");
                    parser.ContextualDocument = e.Document;
                    object value;
                    if (parser.TryParseValue(out value)) ocrText = value as string;
                };
                core.ImportFileList(-1, new[] { printed, blank });
                var clock = Stopwatch.StartNew();
                while (!File.Exists(pdf) && clock.Elapsed.TotalSeconds < 60)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                }
                Assert.True(core.WaitUntilApplicationIsIdleOrTimeOut(30));
                Application.DoEvents();

                Assert.Contains("Springfield", ocrText);
                mf.Dispose();
            }

            var info = new ProcessStartInfo("pdftotext", "-raw \"" + pdf + "\" -") { UseShellExecute = false, RedirectStandardOutput = true };
            string pdfText;
            using (Process process = Process.Start(info))
            {
                pdfText = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
            }
            string[] pages = pdfText.Split('\f');
            Assert.Contains("Invoice number 4711 for Springfield", pages[0].Replace("\n", " "));
            Assert.DoesNotContain("Invoice", pages[1]);
        }

        // Loads the OCR plug-in into a core with its window, as the start sequence does.
        static object LoadPlugIn(ScanToPDFCore core, out MainFrame mf)
        {
            Directory.CreateDirectory(core.ScanToPDFCommonApplicationDataFolder);
            mf = new MainFrame(core, null);
            core.ResourceSuppliers.Add(mf);
            Assert.True(core.AttachUI(mf, true));
            core.PlugInCollection.LoadPlugin(Path.Combine(FloatingLicenceTests.ProgramDir, "Plugins", "ScanToPDF.Plugin.OCRRecognition.dll"), true);
            Assert.True(core.PlugInCollection.LoadPlugInInterfaces(new PlugInLoadEventArgs(core)));
            return core.PlugInCollection["ScanToPDF.Plugin.OCRRecognition"].ActivatedInstance;
        }

        // The engine's job ends while its status is polled (here the engine is shut down, as when
        // the plug-in unloads): the read returns the engine's error, not OK with no words.
        [Fact]
        public void JobEndedWhilePollingIsAnError()
        {
            string printed = Path.Combine(dir, "text.png");
            using (var page = new Bitmap(600, 200))
            {
                using (Graphics g = Graphics.FromImage(page)) g.Clear(Color.White);
                page.Save(printed, ImageFormat.Png);
            }
            using (var core = new ScanToPDFCore(ScanToPDFMode.Default, new[] { "/tmp=" + dir }))
            {
                MainFrame mf;
                object plugIn = LoadPlugIn(core, out mf);
                object engine = plugIn.GetType().GetField("ocrEngine").GetValue(plugIn);
                Assert.Equal("TOCR2", engine.GetType().Name);
                Assert.Equal(0, (int)engine.GetType().GetMethod("WorkerThreadInitialise").Invoke(engine, null));
                MethodInfo read = engine.GetType().GetMethod("GetOCRFromFile");
                Func<int, bool> shutDown = job => { engine.GetType().GetMethod("Terminate").Invoke(engine, null); return false; };
                Delegate cancelled = Delegate.CreateDelegate(read.GetParameters()[3].ParameterType, shutDown.Target, shutDown.Method);
                object[] args = { printed, -1, false, cancelled, null, null, null, null };
                Assert.NotEqual(0, (int)read.Invoke(engine, args));
                mf.Dispose();
            }
        }

        // The settings page shows its texts from the plug-in's strings and writes "finish late"
        // back as the wait before the output document is built.
        [Fact]
        public void SettingsPageWritesBackTheWaitStep()
        {
            using (var core = new ScanToPDFCore(ScanToPDFMode.Default, new[] { "/tmp=" + dir }))
            {
                MainFrame mf;
                object plugIn = LoadPlugIn(core, out mf);
                // The start sequence then loads the plug-ins' strings.
                typeof(ScanToPDFCore).GetMethod("LoadPluginsLanguageResources", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(core, new object[] { mf, new Vallator.Core.Localisation.LanguageEventArgs(core, core.Localiser) });
                var page = (Vallator.Gui.OptionsDialog.PropertyPage)((Array)plugIn.GetType().GetProperty("PropertyPages").GetValue(plugIn)).GetValue(0);
                page.OnInit();
                Assert.Equal("OCR Recognition", page.DisplayName);
                Assert.Equal("Disable OCR", page.Controls.Find("disableCheckBox", true)[0].Text);
                var finishLate = (RadioButton)page.Controls.Find("finishLateRadioButton", true)[0];
                finishLate.Checked = true;
                page.GetType().GetMethod("FlushData").Invoke(page, null);
                object settings = plugIn.GetType().GetProperty("PlugInSettings").GetValue(plugIn);
                Assert.Equal((int)EventTriggerId.WaitBeforeBuildOutputDocument, (int)settings.GetType().GetProperty("WaitTrigger").GetValue(settings));
                page.Dispose();
                mf.Dispose();
            }
        }
    }
}
