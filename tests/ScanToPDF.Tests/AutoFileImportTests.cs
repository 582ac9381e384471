using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ScanToPDF.Core;
using ScanToPDF.Plugin;
using Xunit;

namespace ScanToPDF.Tests
{
    /// <summary>
    /// The Auto File Import plug-in (001), loaded from the program's Plugins folder as
    /// MainFrame.OnStarted loads it, with its toolbar buttons built by the start step that raises
    /// plugInBuildMainUI (MainFrame.BuildMainUIObjects).
    /// </summary>
    public class AutoFileImportTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "AutoFileImportTests_" + Path.GetRandomFileName());
        string Watch => Path.Combine(dir, "watch");
        string Backup => Path.Combine(dir, "backup");
        string Pdf => Path.Combine(dir, "out.pdf");
        IScanToPDFPlugIn PlugIn;

        public AutoFileImportTests() { Directory.CreateDirectory(Path.Combine(dir, "watch")); }

        public void Dispose() { Directory.Delete(dir, true); }

        // The plug-in's settings (Plugins/AutoFileImport/Default.xml).
        static string Settings(string mode, string folder, string backup, bool delete, int accessElapsed = 1, int skipAfter = 0, bool autoStart = false)
        {
            return "<AutoFileImportSettings><File BackupFolder=\"" + backup + "\" AutoCreateFolder=\"True\" DeleteFilesFromSourceFolder=\"" + delete
                + "\" CopyMode=\"Overwrite\" OperatingMode=\"" + mode + "\" TimerInterval=\"1\" AutoStartOnStartup=\"" + autoStart + "\" FileAccessElapsed=\"" + accessElapsed + "\" SkipFileIfNoAccessFor=\"" + skipAfter + "\">"
                + "<Folder>" + folder + "</Folder><FileCompareMode>Name</FileCompareMode><Ascending>True</Ascending><Filter>*.png</Filter><SubFolders>False</SubFolders><Max>0</Max></File></AutoFileImportSettings>";
        }

        internal static bool WaitFor(Func<bool> done, int seconds = 30)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(50); }
            return done();
        }

        void Png(string path) { using (var bmp = new Bitmap(60, 80)) bmp.Save(path, ImageFormat.Png); }

        // Core and MainFrame as Program.cs makes them, the plug-in loaded, its strings read and the
        // main UI built; returns the messages shown to the user.
        string[] Run(string settingsXml, Action<ScanToPDFCore, MainFrame, ToolStrip> job)
        {
            using (var closer = new MessageBoxCloser())
            using (var core = new ScanToPDFCore(ScanToPDFMode.Default, new[] { "/noplugins", "/tmp=" + dir, "/pdfpath=" + Pdf }))
            {
                Directory.CreateDirectory(core.ScanToPDFCommonApplicationDataFolder);
                core.CoreSettings.CapturePreferences.FixedSavedOptions.AutomaticSave = false;
                string settings = Path.Combine(core.PluginsDataFolder, "AutoFileImport", "Default.xml");
                Directory.CreateDirectory(Path.GetDirectoryName(settings));
                File.WriteAllText(settings, settingsXml);
                var mf = new MainFrame(core, null);
                core.ResourceSuppliers.Add(mf);
                Assert.True(core.AttachUI(mf, true));
                var plugIns = new ScanToPDFPlugInCollection(core);
                try
                {
                    plugIns.LoadPlugin(Path.Combine(FloatingLicenceTests.ProgramDir, "Plugins", "ScanToPDF.Plugin.AutoFileImport.dll"), true);
                    Assert.True(plugIns.LoadPlugInInterfaces(new PlugInLoadEventArgs(core)));
                    PlugIn = plugIns.Values.Single().ActivatedInstance;
                    core.LanguageChangeNotification(core, new LanguageChangeEventArgs(core, core.Localiser.Language));
                    typeof(MainFrame).GetMethod("BuildMainUIObjects", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mf, null);
                    core.CurrentApplicationState = ApplicationState.Idle; // as MainFrame.OnStarted leaves it
                    job(core, mf, (ToolStrip)mf.Controls.Find("toolBar", true)[0]);
                }
                finally
                {
                    plugIns.UnloadPlugIns();
                    // Mono's TableLayout now and then throws while the closing window leaves its
                    // owner (seen once in a full run): that is teardown, not the job under test.
                    try { mf.Dispose(); } catch (NullReferenceException) { }
                    File.Delete(settings);
                }
                return closer.Messages.Where(m => !m.StartsWith("The mail program")).ToArray();
            }
        }

        // Watch mode: Start on the toolbar watches the folder; two files dropped in it are imported
        // (once fully written), and the toolbar Save moves them to the backup folder.
        [Fact]
        public void WatchedFolderImportsDroppedFilesAndSaveMovesThem()
        {
            string[] messages = Run(Settings("Watch", Watch, Backup, true), (core, mf, toolBar) =>
            {
                ToolStripItem start = toolBar.Items["tbStartButton"];
                Assert.Equal("Start", start.Text);
                start.PerformClick();
                Assert.True(WaitFor(() => core.CurrentApplicationState == ApplicationState.Idle));
                Assert.False(toolBar.Items["tbScanButton"].Enabled);
                Png(Path.Combine(Watch, "a.png"));
                Png(Path.Combine(Watch, "b.png"));
                Assert.True(WaitFor(() => core.CapturedPageCollection.Select(p => Path.GetFileName(p.ImportFilePath)).Distinct().Count() == 2
                    && core.CurrentApplicationState == ApplicationState.Idle));
                mf.QueueButtonClick("tbSaveButton");
                Assert.True(WaitFor(() => File.Exists(Pdf) && File.Exists(Path.Combine(Backup, "b.png"))));
                Assert.Empty(Directory.GetFiles(Watch));
                Assert.True(File.Exists(Path.Combine(Backup, "a.png")));
                toolBar.Items["tbEndButton"].PerformClick();
            });
            Assert.Contains(messages, m => m.EndsWith("Watching the import folder"));
        }

        // Timer mode: after Start, the next tick (the timer restarts when the program is idle again)
        // imports the two files dropped meanwhile, once.
        [Fact]
        public void TimerImportsTheFolderOnItsNextTick()
        {
            Run(Settings("Timer", Watch, "", false), (core, mf, toolBar) =>
            {
                toolBar.Items["tbStartButton"].PerformClick();
                Assert.True(WaitFor(() => core.CurrentApplicationState == ApplicationState.Idle));
                Png(Path.Combine(Watch, "a.png"));
                Png(Path.Combine(Watch, "b.png"));
                Assert.True(WaitFor(() => core.CapturedPageCollection.Count == 2 && core.CurrentApplicationState == ApplicationState.Idle));
                toolBar.Items["tbEndButton"].PerformClick();
                Assert.Equal(new[] { "a.png", "b.png" }, core.CapturedPageCollection.Select(p => Path.GetFileName(p.ImportFilePath)).ToArray());
            });
        }

        // Start at program start: the start sequence's startup event starts the timer import.
        [Fact]
        public void AutoStartImportsWithoutStart()
        {
            Png(Path.Combine(Watch, "a.png"));
            Run(Settings("Timer", Watch, "", false, 0, 0, true), (core, mf, toolBar) =>
            {
                var startup = (Delegate)typeof(ScanToPDFCore).GetField("plugInApplicationStartup", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(core);
                mf.TriggerPlugInEvent("plugInApplicationStartup", startup, new ScanToPDFCancelBaseEventArgs(core), EventTriggerId.AfterStartup);
                Assert.True(WaitFor(() => core.CapturedPageCollection.Count == 1 && core.CurrentApplicationState == ApplicationState.Idle));
                Assert.False(toolBar.Items["tbStartButton"].Enabled);
                toolBar.Items["tbEndButton"].PerformClick();
            });
        }

        // An import folder that does not exist: nothing is watched or imported, and the core tells
        // (in its trace) that the folder does not exist.
        [Fact]
        public void MissingImportFolderGivesTheCodesMessage()
        {
            string missing = Path.Combine(dir, "missing");
            var trace = new StringWriter();
            var listener = new TextWriterTraceListener(trace);
            TraceLevel level = ScanToPDFCore.StaticTraceSwitch.Level;
            Trace.Listeners.Add(listener);
            ScanToPDFCore.StaticTraceSwitch.Level = TraceLevel.Error;
            try
            {
                string[] messages = Run(Settings("Watch", missing, "", false), (core, mf, toolBar) =>
                {
                    toolBar.Items["tbStartButton"].PerformClick();
                    Assert.True(WaitFor(() => core.CurrentApplicationState == ApplicationState.Idle));
                    Assert.Equal(0, core.CapturedPageCollection.Count);
                });
                Assert.Empty(messages);
            }
            finally
            {
                ScanToPDFCore.StaticTraceSwitch.Level = level;
                Trace.Listeners.Remove(listener);
            }
            Assert.Contains(missing + " does not exist or cannot be accessed - Nothing to import", trace.ToString());
        }

        // A file accessed too recently is waited for, and skipped when that takes longer than set.
        [Fact]
        public void FileStillInUseIsSkippedAfterTheSetTime()
        {
            Png(Path.Combine(Watch, "a.png"));
            Run(Settings("None", Watch, "", false, 3, 1), (core, mf, toolBar) =>
            {
                mf.QueueButtonClick("tbScanFromFolder");
                Assert.True(WaitFor(() => core.CurrentApplicationState == ApplicationState.Idle));
                Assert.Equal(0, core.CapturedPageCollection.Count);
            });
        }

        // The settings page, as the options dialog shows it: the stored folder is shown, and the
        // mode and folder chosen there are stored.
        [Fact]
        public void SettingsPageStoresModeAndFolder()
        {
            Run(Settings("None", Watch, "", false), (core, mf, toolBar) =>
            {
                var page = ((IScanToPDFPlugInSettings)PlugIn).PropertyPages[0];
                page.OnInit();
                var folder = (TextBox)page.Controls.Find("importFolderTextBox", true)[0];
                Assert.Equal(Watch, folder.Text);
                folder.Text = Backup;
                ((ComboBox)page.Controls.Find("operatingModeComboBox", true)[0]).SelectedIndex = 1;
                page.OnApply();
                string xml = File.ReadAllText(Path.Combine(core.PluginsDataFolder, "AutoFileImport", "Default.xml"));
                Assert.Contains("OperatingMode=\"Watch\"", xml);
                Assert.Contains("<Folder>" + Backup + "</Folder>", xml);
                page.Dispose();
            });
        }

        // Manual mode: the menu's Import from folder takes the plug-in's folder (its
        // _ImportSourceDefinition), and its ImportFolder variable names that folder.
        [Fact]
        public void ImportFromFolderUsesThePlugInsFolderAndItsVariable()
        {
            Png(Path.Combine(Watch, "a.png"));
            Run(Settings("None", Watch, "", false), (core, mf, toolBar) =>
            {
                Assert.False(toolBar.Items["tbStartButton"].Available);
                mf.QueueButtonClick("tbScanFromFolder");
                Assert.True(WaitFor(() => core.CapturedPageCollection.Count == 1 && core.CurrentApplicationState == ApplicationState.Idle));
                string folder;
                Assert.True(core.ExpandVariableExpression("{ImportFolder}", out folder));
                Assert.Equal(Watch, folder);
            });
        }
    }
}
