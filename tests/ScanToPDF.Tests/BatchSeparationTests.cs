using System;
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
    /// The Batch Separation plug-in (004), loaded from the program's Plugins folder as
    /// MainFrame.OnStarted loads it (with the File Namer naming the documents), splits a six-page
    /// batch (pages 3 and 5 blank) at its separators when the toolbar Save runs.
    /// </summary>
    public class BatchSeparationTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "BatchSeparationTests_" + Path.GetRandomFileName());

        public BatchSeparationTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        // The plug-in's settings (Plugins/BatchSeparation/Default.xml): one PDF per document, the
        // separator starting a document, brackets on the thumbnails.
        static string Settings(int separatorType, bool keepSeparators, string expression = "")
        {
            return "<DocumentDef><Batch savemode=\"MultiplePDFFilesPerBatch\" fixedpages=\"False\" concatenationcount=\"0\" separatormarksstartofdocument=\"True\""
                + " includesparatorpage=\"" + keepSeparators + "\" includeblankpage=\"True\" SeparatorType=\"" + separatorType + "\" expression=\"" + expression + "\" />"
                + "<BatchVisualisation visualisation=\"True\" bracketcolor=\"FF2E8B57\" documentexpression=\"Doc {DocumentNumber}: {DocumentIncludedPageCount} page(s)\" docexpcolor=\"FF2E8B57\""
                + " documentftrexpression=\"\" docexpftrcolor=\"FF2E8B57\" pageexpression=\"\" pageexpcolor=\"FF4169E1\" /></DocumentDef>";
        }

        // The File Namer's rules: Doc_001.pdf, Doc_002.pdf... (or the name given) in the test folder, no dialog.
        string NamerSettings(string name)
        {
            string rules = " onlysubfolders=\"True\" autocreatefolder=\"True\" showfilesavedialog=\"False\" appendchoice=\"InsertAtEnd\" showappendchoicedialog=\"False\"";
            return "<DocumentDef><Destination onerrorproceedwith=\"CancelSave\" format=\"" + dir + "/" + name + ".pdf\"" + rules + " postformatenabled=\"False\" postformat=\"\" />"
                + "<DestinationError onerrorproceedwith=\"CancelSave\" format=\"\"" + rules + " /><Counter value=\"0\" reset=\"False\" min=\"0\" max=\"9999999999\" /></DocumentDef>";
        }

        // Core and MainFrame as Program.cs makes them, the plug-ins loaded and their strings read,
        // six pages imported (3 and 5 blank, or with a Code 39 read by plug-in 002); then the job.
        void Run(string settingsXml, Action<ScanToPDFCore, MainFrame, IScanToPDFPlugIn> job, bool barcodes = false, string name = "Doc_{%increment%:000}")
        {
            using (var closer = new MessageBoxCloser())
            using (var core = new ScanToPDFCore(ScanToPDFMode.Default, new[] { "/noplugins", "/tmp=" + dir }))
            {
                Directory.CreateDirectory(core.ScanToPDFCommonApplicationDataFolder);
                core.CoreSettings.CapturePreferences.FixedSavedOptions.AutomaticSave = false;
                string settings = Path.Combine(core.PluginsDataFolder, "BatchSeparation", "Default.xml");
                string namer = Path.Combine(core.PluginsDataFolder, "FileNamer", "Default.xml");
                Directory.CreateDirectory(Path.GetDirectoryName(settings));
                Directory.CreateDirectory(Path.GetDirectoryName(namer));
                if (settingsXml != null) File.WriteAllText(settings, settingsXml);
                File.WriteAllText(namer, NamerSettings(name));
                var mf = new MainFrame(core, null);
                core.ResourceSuppliers.Add(mf);
                Assert.True(core.AttachUI(mf, true));
                var plugIns = new ScanToPDFPlugInCollection(core);
                try
                {
                    if (barcodes)
                    {
                        // The program's resolver takes the reader from Plugins/DTK beside the program (here the test host).
                        System.Reflection.Assembly.LoadFile(Path.Combine(FloatingLicenceTests.ProgramDir, "Plugins", "DTK", "x64", "DTK.BarReader.dll"));
                        plugIns.LoadPlugin(Path.Combine(FloatingLicenceTests.ProgramDir, "Plugins", "ScanToPDF.Plugin.BarcodeRecognition.dll"), true);
                    }
                    plugIns.LoadPlugin(Path.Combine(FloatingLicenceTests.ProgramDir, "Plugins", "ScanToPDF.Plugin.BatchSeparation.dll"), true);
                    plugIns.LoadPlugin(Path.Combine(FloatingLicenceTests.ProgramDir, "Plugins", "ScanToPDF.Plugin.FileNamer.dll"), true);
                    Assert.True(plugIns.LoadPlugInInterfaces(new PlugInLoadEventArgs(core)));
                    core.LanguageChangeNotification(core, new LanguageChangeEventArgs(core, core.Localiser.Language));
                    core.CurrentApplicationState = ApplicationState.Idle; // as MainFrame.OnStarted leaves it
                    var pages = new string[6];
                    for (int i = 0; i < 6; i++)
                    {
                        pages[i] = Path.Combine(dir, "p" + (i + 1) + ".png");
                        using (var bmp = new Bitmap(300, 420))
                        {
                            using (Graphics g = Graphics.FromImage(bmp))
                            {
                                g.Clear(Color.White);
                                if (i != 2 && i != 4) g.FillRectangle(Brushes.Black, 30, 30, 240, 180);
                                else if (barcodes)
                                    using (Bitmap code = new ZXing.BarcodeWriter { Format = ZXing.BarcodeFormat.CODE_39, Options = new ZXing.Common.EncodingOptions { Width = 280, Height = 80, Margin = 10 } }.Write("SEP-" + i))
                                        g.DrawImageUnscaled(code, 10, 150);
                            }
                            bmp.Save(pages[i], ImageFormat.Png);
                        }
                    }
                    core.ImportFileList(-1, pages);
                    Assert.True(AutoFileImportTests.WaitFor(() => core.CapturedPageCollection.Count == 6 && core.CurrentApplicationState == ApplicationState.Idle));
                    job(core, mf, plugIns[ScanToPDFPlugIn.GetIdFromPath("ScanToPDF.Plugin.BatchSeparation.dll")].ActivatedInstance);
                }
                finally
                {
                    plugIns.UnloadPlugIns();
                    mf.Dispose();
                    File.Delete(settings);
                    File.Delete(namer);
                }
            }
        }

        // Toolbar Save (without MainFrame: the core's Save, as the automatic save queues it); the page counts of the PDFs written, in name order.
        int[] SaveAndCountPages(ScanToPDFCore core, MainFrame mf, int documents)
        {
            if (mf != null) mf.QueueButtonClick("tbSaveButton"); else core.QueueCommand(ScanToPDFCommand.Save);
            Assert.True(AutoFileImportTests.WaitFor(() => Directory.GetFiles(dir, "Doc_*.pdf").Length == documents && core.CapturedPageCollection.Count == 0),
                string.Join(" ", Directory.GetFiles(dir, "Doc_*.pdf").Select(Path.GetFileName)) + ", pages left: " + core.CapturedPageCollection.Count);
            return Directory.GetFiles(dir, "Doc_*.pdf").OrderBy(f => f).Select(f =>
            {
                using (var pdf = UglyToad.PdfPig.PdfDocument.Open(f)) return pdf.NumberOfPages;
            }).ToArray();
        }

        // Blank pages separate: the brackets on the thumbnails show three documents, and the save
        // writes three PDFs, with or without the separator pages as set.
        [Theory]
        [InlineData(false, new[] { 2, 1, 1 })]
        [InlineData(true, new[] { 2, 2, 2 })]
        public void SixPageBatchWithBlankPagesAt3And5SavesAsItsSettingsSay(bool keepSeparators, int[] pageCounts)
        {
            Run(Settings(8, keepSeparators), (core, mf, plugIn) =>
            {
                var pages = core.CapturedPageCollection.ToList();
                Assert.Equal(new[] { 1, 1, 2, 2, 3, 3 }, pages.Select(p => p.DocumentNumberId).ToArray());
                Assert.Equal(new[] { DocumentPagePositions.FirstPage, DocumentPagePositions.LastPage }, pages.Skip(2).Take(2).Select(p => p.DocumentPagePosition).ToArray());
                Assert.Equal(keepSeparators, pages[4].IncludeInOutputDocument);
                Assert.Equal(pageCounts, SaveAndCountPages(core, mf, 3));
            });
        }

        // While the thumbnails are drawn, the plug-in's document and page variables name the page's
        // place (what the bracket headers show): pages 3 and 4 are page 1 and 2 of document 2.
        [Fact]
        public void DocumentVariablesNameThePaintedPage()
        {
            Run(Settings(8, true), (core, mf, plugIn) =>
            {
                var seen = new System.Collections.Generic.List<string>();
                core.plugInThumbnailListItemPaint += (s, e) =>
                {
                    string text;
                    core.ExpandVariableExpression("{DocumentNumber}.{DocumentPageNumber}/{DocumentIncludedPageCount}", out text);
                    seen.Add(text);
                };
                Control list = mf.Controls.Find("capturedPagesthumbnailList", true)[0];
                list.Size = new Size(150, 1200);
                using (var bmp = new Bitmap(150, 1200)) list.DrawToBitmap(bmp, new Rectangle(0, 0, 150, 1200));
                Assert.Equal(new[] { "1.1/2", "1.2/2", "2.1/2", "2.2/2", "3.1/2", "3.2/2" }, seen.Distinct().ToArray());
            });
        }

        // The core's Save (the one the automatic save after a capture queues) splits the same way.
        [Fact]
        public void CoreSaveSeparatesToo()
        {
            Run(Settings(8, false), (core, mf, plugIn) => Assert.Equal(new[] { 2, 1, 1 }, SaveAndCountPages(core, null, 3)));
        }

        // At its defaults (one PDF per batch) the plug-in leaves the batch whole: one PDF of six pages.
        [Fact]
        public void DefaultsSaveTheBatchAsOnePdf()
        {
            Run(null, (core, mf, plugIn) => Assert.Equal(new[] { 6 }, SaveAndCountPages(core, mf, 1)));
        }

        // Barcoded pages (read by plug-in 002) separate, and are dropped as set.
        [Fact]
        public void BarcodedPagesSeparate()
        {
            Run(Settings(2, false), (core, mf, plugIn) =>
            {
                Assert.Equal("SEP-2", core.CapturedPageCollection[2].BarcodeList.Single().Text);
                Assert.Equal(new[] { 2, 1, 1 }, SaveAndCountPages(core, mf, 3));
            }, true);
        }

        // GetBarcode() in the File Namer's expression gives the document's first barcode's text.
        [Fact]
        public void GetBarcodeNamesTheFile()
        {
            Run(null, (core, mf, plugIn) =>
            {
                mf.QueueButtonClick("tbSaveButton");
                Assert.True(AutoFileImportTests.WaitFor(() => core.CapturedPageCollection.Count == 0));
                Assert.Equal(new[] { "BC_SEP-2.pdf" }, Directory.GetFiles(dir, "*.pdf").Select(Path.GetFileName));
            }, true, "BC_{GetBarcode()}");
        }

        // A change in the expression's value separates: the pages' Code values A A B B B C give
        // documents of 2, 3 and 1 pages.
        [Fact]
        public void ChangingExpressionValueSeparates()
        {
            Run(Settings(16, true, "{Code}"), (core, mf, plugIn) =>
            {
                string[] codes = { "A", "A", "B", "B", "B", "C" };
                for (int i = 0; i < 6; i++) core.CapturedPageCollection[i].Variables.Write("Code", codes[i]);
                Assert.Equal(new[] { 2, 3, 1 }, SaveAndCountPages(core, mf, 3));
            });
        }

        // The settings page, as the options dialog shows it: keeping the separator pages is stored,
        // and the thumbnails' documents then count them (DocumentIncludedPageCount).
        [Fact]
        public void SettingsPageKeepsTheSeparatorPages()
        {
            Run(Settings(8, false), (core, mf, plugIn) =>
            {
                Assert.Equal(1, core.CapturedPageCollection[3].DocumentIncludedPageCount);
                Vallator.Gui.OptionsDialog.PropertyPage page = ((IScanToPDFPlugInSettings)plugIn).PropertyPages[0];
                page.OnInit();
                ((CheckBox)page.Controls.Find("includeSeparatorPageCheckBox", true)[0]).Checked = true;
                page.OnApply();
                Assert.Contains("includesparatorpage=\"True\"", File.ReadAllText(Path.Combine(core.PluginsDataFolder, "BatchSeparation", "Default.xml")));
                Assert.Equal(2, core.CapturedPageCollection[3].DocumentIncludedPageCount);
                page.Dispose();
            });
        }

        // A stored page count beyond the page's spin box (150) stops the page loading part way;
        // OK then keeps the settings the page did not show, such as the thumbnails' header.
        [Fact]
        public void SettingsPageThatFailedToLoadKeepsTheSettings()
        {
            Run(Settings(8, false).Replace("concatenationcount=\"0\"", "concatenationcount=\"150\""), (core, mf, plugIn) =>
            {
                Vallator.Gui.OptionsDialog.PropertyPage page = ((IScanToPDFPlugInSettings)plugIn).PropertyPages[0];
                page.OnInit();
                page.OnApply();
                Assert.Contains("documentexpression=\"Doc {DocumentNumber}: {DocumentIncludedPageCount} page(s)\"", File.ReadAllText(Path.Combine(core.PluginsDataFolder, "BatchSeparation", "Default.xml")));
                page.Dispose();
            });
        }
    }
}
