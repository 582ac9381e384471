using System;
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
    /// The File Namer plug-in (005), loaded from the program's Plugins folder as
    /// MainFrame.OnStarted loads it, names the files of the toolbar Save from its expression.
    /// </summary>
    public class FileNamerTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "FileNamerTests_" + Path.GetRandomFileName());
        string settingsAfterSave;

        public FileNamerTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        // The plug-in's settings (Plugins/FileNamer/Default.xml): the rules, the alternative rules
        // and the counter.
        static string Settings(string format, string onError = "CancelSave", string altFormat = "", string postFormat = "", bool saveDialog = false, string counter = "value=\"6\" reset=\"False\" min=\"0\" max=\"9999999999\"")
        {
            string rules = " onlysubfolders=\"True\" autocreatefolder=\"True\" showfilesavedialog=\"" + saveDialog + "\" appendchoice=\"InsertAtEnd\" showappendchoicedialog=\"False\"";
            return "<DocumentDef><Destination onerrorproceedwith=\"" + onError + "\" format=\"" + format + "\"" + rules
                + " postformatenabled=\"" + (postFormat != "") + "\" postformat=\"" + postFormat + "\" />"
                + "<DestinationError onerrorproceedwith=\"CancelSave\" format=\"" + altFormat + "\"" + rules + " />"
                + "<Counter " + counter + " /></DocumentDef>";
        }

        // Core and MainFrame as Program.cs makes them, the File Namer loaded and its strings read;
        // runs a menu command, then imports a page and clicks Save, as many times as asked. A
        // dialog the program opens is handed to the test (closed when none is given). Returns the
        // messages shown.
        string[] SaveWith(string settingsXml, int saves = 1, Action<Form> dialog = null, string menuCommand = null)
        {
            using (var closer = new MessageBoxCloser())
            using (var dialogCloser = new Timer { Interval = 300 })
            using (var core = new ScanToPDFCore(ScanToPDFMode.Default, new[] { "/noplugins", "/tmp=" + dir }))
            {
                Directory.CreateDirectory(core.ScanToPDFCommonApplicationDataFolder);
                core.CoreSettings.CapturePreferences.FixedSavedOptions.AutomaticSave = false;
                // Only the plug-in's sub-folder rule, not the program's own, is in play here.
                core.CoreSettings.CapturePreferences.SaveOptionsDefinition.OnlySubFolders = false;
                string settings = Path.Combine(core.PluginsDataFolder, "FileNamer", "Default.xml");
                Directory.CreateDirectory(Path.GetDirectoryName(settings));
                File.WriteAllText(settings, settingsXml);
                var mf = new MainFrame(core, null);
                core.ResourceSuppliers.Add(mf);
                Assert.True(core.AttachUI(mf, true));
                dialogCloser.Tick += delegate
                {
                    Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(o => o.Modal);
                    if (f != null && f.GetType().Name != "MessageBoxForm")
                    {
                        if (dialog != null) dialog(f); else f.Close();
                    }
                };
                dialogCloser.Start();
                try
                {
                    var plugIns = new ScanToPDFPlugInCollection(core);
                    plugIns.LoadPlugin(Path.Combine(FloatingLicenceTests.ProgramDir, "Plugins", "ScanToPDF.Plugin.FileNamer.dll"), true);
                    Assert.True(plugIns.LoadPlugInInterfaces(new PlugInLoadEventArgs(core)));
                    core.PlugInCollection = plugIns;
                    core.LanguageChangeNotification(core, new LanguageChangeEventArgs(core, core.Localiser.Language));
                    if (menuCommand != null)
                    {
                        ((ToolStripItem)typeof(MainFrame).GetField(menuCommand, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mf)).PerformClick();
                    }

                    string page = Path.Combine(dir, "p.png");
                    using (var bmp = new Bitmap(100, 150)) bmp.Save(page, ImageFormat.Png);
                    for (int i = 0; i < saves; i++)
                    {
                        core.ImportFileList(-1, new[] { page });
                        Assert.True(core.WaitUntilApplicationIsIdleOrTimeOut(30));
                        mf.QueueButtonClick("tbSaveButton");
                        Application.DoEvents();
                    }
                    plugIns.UnloadPlugIns();
                    settingsAfterSave = File.ReadAllText(settings);
                    // Only the messages of this job (the mail launch after a save is another's).
                    return closer.Messages.Where(m => !m.StartsWith("The mail program")).ToArray();
                }
                finally
                {
                    mf.Dispose();
                    File.Delete(settings);
                }
            }
        }

        string[] SavedFiles() { return Directory.GetFiles(dir, "*.pdf").Select(Path.GetFileName).OrderBy(n => n).ToArray(); }

        // A prefix, the counter, the date, a property of the batch and a function: two saves give the
        // next two numbers, and the counter is kept in the settings.
        [Fact]
        public void SavesNameTheFilesFromTheExpression()
        {
            string date = DateTime.Now.ToString("yyyyMMdd");
            Assert.Empty(SaveWith(Settings(dir + "/Scan_{%increment%:000}_{%DateTime%:yyyyMMdd}_{capturedpages.Count}{SubString(&quot;abcdef&quot;,1,3)}.pdf"), 2));
            Assert.Equal(new[] { "Scan_007_" + date + "_1bcd.pdf", "Scan_008_" + date + "_1bcd.pdf" }, SavedFiles());
            Assert.Contains("<Counter value=\"8\"", settingsAfterSave);
        }

        // The counter restarts at 1 after 2, and both names are taken: the save is cancelled
        // instead of trying the same names for ever.
        [Fact]
        public void CounterWithEveryNameTakenCancelsTheSave()
        {
            File.WriteAllText(Path.Combine(dir, "Scan_1.pdf"), "");
            File.WriteAllText(Path.Combine(dir, "Scan_2.pdf"), "");
            // A save that still runs after 20 seconds is stopped (its thread aborted).
            var test = System.Threading.Thread.CurrentThread;
            var clock = System.Diagnostics.Stopwatch.StartNew();
            using (new System.Threading.Timer(_ => test.Abort(), null, 20000, System.Threading.Timeout.Infinite))
                SaveWith(Settings(dir + "/Scan_{%increment%}.pdf", counter: "value=\"2\" reset=\"True\" min=\"1\" max=\"2\""));
            Assert.True(clock.Elapsed.TotalSeconds < 20, "The save hangs.");
            Assert.Equal(new[] { "Scan_1.pdf", "Scan_2.pdf" }, SavedFiles());
        }

        // An expression with an error: the parser's message, and the save is cancelled.
        [Fact]
        public void ExpressionWithAnErrorGivesTheMessage()
        {
            Assert.Equal(new[] { "The expression has unmatched brackets." }, SaveWith(Settings(dir + "/Scan_{(%increment%}.pdf")));
            Assert.Empty(SavedFiles());
        }

        // The rules fail and are set to go on with the alternative rules, which name the file.
        [Fact]
        public void AlternativeRulesNameTheFileWhenTheRulesFail()
        {
            SaveWith(Settings(dir + "/Scan_{(%increment%}.pdf", "ErrorCase", dir + "/Alt_{%increment%}.pdf"));
            Assert.Equal(new[] { "Alt_8.pdf" }, SavedFiles());
        }

        // The post-format builds the path again once the host has taken it, with the next number.
        [Fact]
        public void PostFormatRenamesThePath()
        {
            SaveWith(Settings(dir + "/Scan_{%increment%}.pdf", postFormat: dir + "/Post_{%increment%}.pdf"));
            Assert.Equal(new[] { "Post_8.pdf" }, SavedFiles());
        }

        // With the Save dialog shown, a path outside the rules' folder is refused (the plug-in's
        // FileOk handler, raised by the host's dialog); the suggested name in the folder is taken.
        [Fact]
        public void SaveDialogKeepsToSubFoldersOfTheRulesFolder()
        {
            string outside = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".pdf");
            int tries = 0;
            string[] messages = SaveWith(Settings(dir + "/Scan_{%increment%}.pdf", saveDialog: true), 1, saveAs =>
            {
                if (tries == 2) { saveAs.Close(); return; }
                // The file name box holds the plug-in's suggestion when the dialog opens.
                var fileName = saveAs.Controls.OfType<ComboBox>().First(c => c.Text == "Scan_7.pdf" || c.Text == outside);
                fileName.Text = tries++ == 0 ? outside : "Scan_7.pdf";
                saveAs.Controls.OfType<Button>().First(b => b.Text == "Save").PerformClick();
            });
            Assert.Equal(new[] { "The file must be saved in the folder " + dir + " or one of its subfolders." }, messages);
            Assert.False(File.Exists(outside));
            Assert.Equal(new[] { "Scan_7.pdf" }, SavedFiles());
        }

        // The settings page, in the program's Options: a new expression typed there names the
        // next saved file.
        [Fact]
        public void SettingsPageSetsTheExpression()
        {
            SaveWith(Settings(dir + "/Scan_{%increment%}.pdf"), 1, options =>
            {
                var tabs = options.Controls.OfType<TabControl>().First();
                tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().First(t => t.Text == "File Namer");
                tabs.SelectedTab.Controls.Find("fileFormatTextBox", true)[0].Text = dir + "/Page_{%increment%}.pdf";
                options.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
            }, "menuOptions");
            Assert.Equal(new[] { "Page_7.pdf" }, SavedFiles());
        }
    }
}
