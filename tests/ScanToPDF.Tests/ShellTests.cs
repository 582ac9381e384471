using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ScanToPDF.Core;
using ScanToPDF.Plugin;
using Xunit;

namespace ScanToPDF.Tests
{
    // E-mail, options, licence screen, help, command line hand-off, exit and restart, each
    // through core + MainFrame as Program.cs joins them. /globalsettings keeps the preferences file
    // in the test's folder instead of the shared CommonApplicationData one.
    public class ShellTests : IDisposable
    {
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ShellTests_" + Path.GetRandomFileName())).FullName;

        private string Settings => Path.Combine(dir, "OptionsConfig.xml");

        private string Png(string name)
        {
            string path = Path.Combine(dir, name);
            using (var bmp = new Bitmap(40, 20)) bmp.Save(path, ImageFormat.Png);
            return path;
        }

        internal static MainFrame Start(ScanToPDFCore core)
        {
            Directory.CreateDirectory(core.ScanToPDFCommonApplicationDataFolder);
            var mf = new MainFrame(core, null);
            core.ResourceSuppliers.Add(mf);
            Assert.True(core.AttachUI(mf, true));
            // The MainFrame constructor loads the shared preferences file when there is one: set
            // after it. Automatic save would open the save dialog after a capture.
            core.CoreSettings.CapturePreferences.FixedSavedOptions.AutomaticSave = false;
            return mf;
        }

        /// <summary>
        /// The one message the mail client recorded: the client runs as its own process, so its
        /// record may come a moment after the send.
        /// </summary>
        private static string MailRecord(string mail)
        {
            for (int i = 0; i < 100 && Directory.GetFiles(mail).Length == 0; i++)
                System.Threading.Thread.Sleep(100);
            return Directory.GetFiles(mail).Single();
        }

        /// <summary>
        /// The attachment the mail client recorded, with the size it found: the file is still
        /// there for the client (the mailto: client reads it after it has been started).
        /// </summary>
        internal static void AttachmentStaysForTheClient(string message)
        {
            var m = System.Text.RegularExpressions.Regex.Match(message, @"Attachment: (/\S+\.pdf)\nAttachment size: (\d+) bytes\n");
            Assert.True(m.Success, message);
            Assert.Equal(new FileInfo(m.Groups[1].Value).Length.ToString(), m.Groups[2].Value);
        }

        internal static void Settle(ScanToPDFCore core)
        {
            Assert.True(core.WaitUntilApplicationIsIdleOrTimeOut(30));
            Application.DoEvents();
        }

        internal static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        /// <summary>
        /// Runs onShown on each form that opens (modal ones included) while the action runs, from
        /// the message loop, so that a dialog it opens is seen in turn; the form is closed after it.
        /// </summary>
        private static void WithDialogs(Action action, Action<Form> onShown)
        {
            var seen = new System.Collections.Generic.HashSet<Form>(Application.OpenForms.Cast<Form>());
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (var form in Application.OpenForms.Cast<Form>().ToArray())
                        if (form.Visible && seen.Add(form))
                            form.BeginInvoke((Action)(() =>
                            {
                                try { onShown(form); }
                                finally { if (!form.IsDisposed && form.Visible && !(form is MainFrame)) form.Close(); }
                            }));
                };
                timer.Start();
                action();
            }
        }

        // E-mail: the toolbar toggle turns on launching the mail client; Send only saves the batch
        // to a temporary PDF and hands it to the mail client (the mailto: path, /mailto).
        [Fact]
        public void SendOnlyHandsTheSavedPdfToTheMailClient()
        {
            string mail = Directory.CreateDirectory(Path.Combine(dir, "mail")).FullName;
            Environment.SetEnvironmentVariable("SCANTOPDF_MAIL_FOLDER", mail);
            Environment.SetEnvironmentVariable("PATH", Path.Combine(FloatingLicenceTests.ProgramDir, "stubs") + ":" + Environment.GetEnvironmentVariable("PATH"));
            // The temporary file that is mailed goes to the local application data folder, which a
            // user's account has.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
            using (var core = new ScanToPDFCore(ScanToPDFMode.Default, new[] { "/noplugins", "/mailto", "/tmp=" + dir, "/globalsettings=" + Settings }))
            {
                var mf = Start(core);
                core.CoreSettings.CapturePreferences.LaunchMailClient = false;
                mf.QueueButtonClick("tbShowMailUI");
                Assert.True(core.CoreSettings.CapturePreferences.LaunchMailClient);

                core.ImportFileList(-1, new[] { Png("a.png") });
                Settle(core);
                WithDialogs(() => { mf.QueueButtonClick("tbSendOnlyButton"); Settle(core); }, form => { });

                AttachmentStaysForTheClient(File.ReadAllText(MailRecord(mail)));
                mf.Dispose();
            }
        }

        // Options: the device-UI toggle and OK in the options dialog save the preferences to
        // OptionsConfig.xml, and the next start loads them.
        [Fact]
        public void OptionsAreSavedToOptionsConfigAndLoadedAtTheNextStart()
        {
            var args = new[] { "/noplugins", "/tmp=" + dir, "/globalsettings=" + Settings };
            bool deviceUI;
            using (var core = new ScanToPDFCore(ScanToPDFMode.Default, args))
            {
                var mf = Start(core);
                deviceUI = core.CoreSettings.CapturePreferences.ShowDeviceUI;
                mf.QueueButtonClick("tbShowDeviceUI");
                Assert.Equal(!deviceUI, core.CoreSettings.CapturePreferences.ShowDeviceUI);
                WithDialogs(() => Field<ToolStripMenuItem>(mf, "menuOptions").PerformClick(), form =>
                {
                    var options = Assert.IsType<OptionsForm>(form);
                    var grid = options.Controls.OfType<TabControl>().Single().TabPages[0].Controls.OfType<PropertyGrid>().Single();
                    ((CapturePreferences)grid.SelectedObject).JpegQuality = 77;
                    Field<Button>(options, "okButton").PerformClick();
                });
                Assert.Equal(77, core.CoreSettings.CapturePreferences.JpegQuality);
                mf.Dispose();
            }
            Assert.Contains("jpegQuality=\"77\"", File.ReadAllText(Settings));
            using (var core = new ScanToPDFCore(ScanToPDFMode.Default, args))
            {
                Assert.Equal(77, core.CoreSettings.CapturePreferences.JpegQuality);
                Assert.Equal(!deviceUI, core.CoreSettings.CapturePreferences.ShowDeviceUI);
            }
        }

        // Options: the grid shows the preferences' public fields and their nested settings, and OK
        // takes what is changed there; a computed value stays read-only.
        [Fact]
        public void OptionsGridChangesFieldsAndNestedSettings()
        {
            using (var core = new ScanToPDFCore(ScanToPDFMode.Default, new[] { "/noplugins", "/tmp=" + dir, "/globalsettings=" + Settings }))
            {
                var mf = Start(core);
                WithDialogs(() => Field<ToolStripMenuItem>(mf, "menuOptions").PerformClick(), form =>
                {
                    var grids = Field<TabControl>(form, "tabControl").TabPages.Cast<TabPage>().Select(p => p.Controls[0]).OfType<PropertyGrid>().ToArray();
                    System.Collections.Generic.IEnumerable<GridItem> All(GridItem i) => new[] { i }.Concat(i.GridItems.Cast<GridItem>().SelectMany(All));
                    GridItem Item(int page, string label)
                    {
                        var root = grids[page].SelectedGridItem;
                        while (root.Parent != null) root = root.Parent;
                        return All(root).First(i => i.Label == label);
                    }
                    void Set(GridItem item, object owner, string text) => item.PropertyDescriptor.SetValue(owner, item.PropertyDescriptor.Converter.ConvertFromString(text));
                    Set(Item(1, "UserPassword"), grids[1].SelectedObject, "secret");
                    Set(Item(1, "PDFDocumentSaveFormat"), grids[1].SelectedObject, "PDFA1b");
                    Assert.True(Item(1, "UsePDFAFormat").PropertyDescriptor.IsReadOnly);
                    var automaticSave = Item(0, "AutomaticSave");
                    Set(automaticSave, automaticSave.Parent.Value, "True");
                    Field<Button>(form, "okButton").PerformClick();
                });
                Assert.Equal("secret", core.CoreSettings.PDFPreferences.UserPassword);
                Assert.Equal(PDFDocumentSaveFormat.PDFA1b, core.CoreSettings.PDFPreferences.PDFDocumentSaveFormat);
                Assert.True(core.CoreSettings.CapturePreferences.FixedSavedOptions.AutomaticSave);
                mf.Dispose();
            }
        }

        // /globalsettings=FILE: the window's start reads FILE, not the shared preferences file.
        [Fact]
        public void GlobalSettingsFileIsReadAtTheStart()
        {
            var args = new[] { "/noplugins", "/tmp=" + dir, "/globalsettings=" + Settings };
            string shared, kept;
            using (var core = new ScanToPDFCore(ScanToPDFMode.Default, args))
            {
                // The shared file is written over (what the machine had there is put back after).
                shared = core.AllUsersPreferencesFilePath;
                kept = File.Exists(shared) ? File.ReadAllText(shared) : null;
                Directory.CreateDirectory(core.ScanToPDFCommonApplicationDataFolder);
                core.CoreSettings.SaveToXMLFile(shared);
                core.CoreSettings.PDFPreferences.keywords = "Global";
                core.CoreSettings.SaveToXMLFile(Settings);
            }
            try
            {
                using (var core = new ScanToPDFCore(ScanToPDFMode.Default, args))
                {
                    Start(core).Dispose();
                    Assert.Equal("Global", core.CoreSettings.PDFPreferences.keywords);
                }
            }
            finally
            {
                if (kept == null) File.Delete(shared); else File.WriteAllText(shared, kept);
            }
        }

        // Help: the main window's controls take their topics from the help topic table shipped in
        // the program; F1 on one opens that page of the help file.
        [Fact]
        public void HelpTopicTableGivesTheMainWindowItsTopics()
        {
            using (var core = new ScanToPDFCore(ScanToPDFMode.Default, new[] { "/noplugins", "/tmp=" + dir, "/globalsettings=" + Settings }))
            {
                var mf = Start(core);
                var help = Field<HelpProvider>(mf, "helpProvider");
                Assert.EndsWith("ScanToPDF.chm", help.HelpNamespace);
                // The help file it names is in the program's folder (the tests run from another one).
                Assert.True(File.Exists(Path.Combine(FloatingLicenceTests.ProgramDir, Path.GetFileName(help.HelpNamespace))));
                Assert.Equal("toolbar.htm", help.GetHelpKeyword(Field<ToolStrip>(mf, "toolBar")));
                Assert.Equal(HelpNavigator.Topic, help.GetHelpNavigator(Field<ToolStrip>(mf, "toolBar")));
                mf.Dispose();
            }
        }

        // Licence: the key activation launcher makes MainFrame(true) and calls MaintainLicences,
        // which opens the licence screen; an activation key typed there that is not valid for this
        // serial number is refused with the invalid-licence message and not kept.
        [Fact]
        public void LicenceScreenRefusesAnInvalidKey()
        {
            var mf = new MainFrame(true);
            var core = (ScanToPDFCore)MainFrame.GetScanToPDFInstance();
            var licence = core.ScanToPDFLicence;
            var edition = licence.Edition;
            string refusal = null;
            WithDialogs(mf.MaintainLicences, form =>
            {
                if (form is AboutForm about)
                {
                    Field<TextBox>(about, "nameTextBox").Text = "Test";
                    Field<TextBox>(about, "keyTextBox").Text = "ABCD-EFGH-IJKL-MNOP";
                    Field<Button>(about, "activateButton").PerformClick();
                    about.Close();
                }
                else
                {
                    refusal = Field<string>(form, "msgbox_text");
                    form.Close();
                }
            });
            Assert.Equal(mf.Localiser.ResourceString("Licence.Invalid.Warning.Text"), refusal);
            Assert.False(licence.ContainsKey("ABCD-EFGH-IJKL-MNOP"));
            Assert.Equal(edition, licence.Edition);
            core.Dispose();
            mf.Dispose();
        }

        // Command line: a second launch hands its command line to the running window
        // (WM_COPYDATA, as SingleProgramInstance.PassArguments sends it); the window takes it in
        // place of its own and imports the file named in it.
        [Fact]
        public void SecondLaunchCommandLineIsTakenByTheRunningWindow()
        {
            using (var core = new ScanToPDFCore(ScanToPDFMode.Default, new[] { "/noplugins", "/tmp=" + dir, "/globalsettings=" + Settings }))
            {
                var mf = Start(core);
                string file = Png("b.png");
                string commandLine = "/noplugins /tmp=" + dir + " /globalsettings=" + Settings + " " + file;
                IntPtr text = Marshal.StringToHGlobalUni(commandLine);
                IntPtr data = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Win32Interop.User32.COPYDATASTRUCT)));
                Marshal.StructureToPtr(new Win32Interop.User32.COPYDATASTRUCT { cbData = commandLine.Length * 2 + 2, lpData = text }, data, false);
                var message = Message.Create(mf.Handle, (int)Win32Interop.User32.WindowsMessages.COPYDATA, IntPtr.Zero, data);
                var args = new object[] { message };
                typeof(MainFrame).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mf, args);
                Marshal.FreeHGlobal(data);
                Marshal.FreeHGlobal(text);
                Settle(core);

                Assert.Equal((IntPtr)1, ((Message)args[0]).Result);
                Assert.Equal(new[] { file }, core.CommandLineArguments.PathArguments);
                Assert.Equal(file, core.CapturedPageCollection.Single().ImportFilePath);
                mf.Dispose();
            }
        }

        // Command line at start: /locked makes the options read-only (their OK is disabled).
        [Fact]
        public void LockedSwitchMakesTheOptionsReadOnly()
        {
            using (var core = new ScanToPDFCore(ScanToPDFMode.Default, new[] { "/noplugins", "/locked", "/tmp=" + dir, "/globalsettings=" + Settings }))
            {
                var mf = Start(core);
                bool? okEnabled = null;
                WithDialogs(() => Field<ToolStripMenuItem>(mf, "menuOptions").PerformClick(),
                    form => okEnabled = Field<Button>(form, "okButton").Enabled);
                Assert.False(okEnabled);
                mf.Dispose();
            }
        }

        // Exit and restart: a restart asked of the core marks the window as restarting (Program
        // then starts the program again) and closes it.
        [Fact]
        public void RestartClosesTheWindowMarkedForRestart()
        {
            using (var core = new ScanToPDFCore(ScanToPDFMode.Default, new[] { "/noplugins", "/tmp=" + dir, "/globalsettings=" + Settings }))
            {
                var mf = Start(core);
                WithDialogs(mf.Show, form => { if (!(form is MainFrame)) form.Close(); });
                Application.DoEvents();
                Assert.True(mf.Visible);

                core.ExitApplication(TerminationMode.Restart);
                Application.DoEvents();

                Assert.True(mf.IsRestarting);
                Assert.True(mf.IsDisposed || !mf.Visible);
                mf.Dispose();
            }
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }
    }
}
