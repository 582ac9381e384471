using System;
using System.Collections.Generic;
using System.Diagnostics;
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
    /// Closes every message box the program opens while a test runs and keeps its text, so that no
    /// modal dialog is left open and the test can check what the user was told.
    /// </summary>
    internal sealed class MessageBoxCloser : IDisposable
    {
        public readonly List<string> Messages = new List<string>();
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };

        public MessageBoxCloser()
        {
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (f.GetType().Name != "MessageBoxForm") continue;
                    Messages.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                    f.Close();
                }
            };
            timer.Start();
        }

        public void Dispose() { timer.Dispose(); }
    }

    public class FloatingLicenceTests
    {
        internal static string ProgramDir => typeof(FloatingLicenceTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "ProgramDir").Value;

        // The floating-licence plug-in stpe-lic.dll, loaded as MainFrame.OnStarted loads an
        // invisible plug-in, is asked for the activation key at the licence step. Without a server
        // set it tells the user and cancels the start; with the stand-in server set, the server
        // refuses the seat, the user is told so, and the start is cancelled as well.
        [Fact]
        public void StartStopsWithoutServerAndWhenTheServerRefuses()
        {
            string dir = Path.Combine(Path.GetTempPath(), "FloatingLicenceTests_" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string dll = Path.Combine(dir, "stpe-lic.dll"), xml = Path.Combine(dir, "stpe-lic.xml");
            File.Copy(Path.Combine(ProgramDir, "FloatingLicence", "stpe-lic.dll"), dll, true);
            Process server = null;
            try
            {
                Assert.Equal(new[] { "No licence server is set, and the server selection program OiCSelectServer.exe is missing." },
                    Start(dll).Distinct());

                File.WriteAllText(xml, "<LicenseServerSettings><ServerName>127.0.0.1</ServerName></LicenseServerSettings>");
                server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(ProgramDir, "LicenceServer", "LicenceServerStandIn.exe") + "\" --seconds 60")
                    { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardInput = true });
                server.StandardOutput.ReadLine(); // its first line: it is listening
                Assert.Equal(new[] { "The licence server has no licence available." }, Start(dll).Distinct());
            }
            finally
            {
                if (server != null && !server.HasExited) server.Kill();
                Directory.Delete(dir, true);
            }
        }

        // The start steps of MainFrame.OnStarted from the plug-ins to the licence, with the plug-in
        // at pluginPath as the only (invisible) plug-in; returns the messages shown.
        private static List<string> Start(string pluginPath)
        {
            using (var closer = new MessageBoxCloser())
            using (var core = new ScanToPDFCore(ScanToPDFMode.Default, new[] { "/noplugins" }))
            {
                Directory.CreateDirectory(core.ScanToPDFCommonApplicationDataFolder);
                var mf = new MainFrame(core, null);
                core.ResourceSuppliers.Add(mf);
                Assert.True(core.AttachUI(mf, true));
                core.PlugInCollection = new ScanToPDFPlugInCollection(core);
                core.PlugInCollection.LoadPlugin(pluginPath, true);
                core.PlugInCollection.LoadPlugInInterfaces(new PlugInLoadEventArgs(core));
                typeof(ScanToPDFCore).GetMethod("LoadPluginsLanguageResources", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(core, new object[] { mf, new Vallator.Core.Localisation.LanguageEventArgs(core, core.Localiser) });
                core.LoadModuleActivations();
                Assert.True(core.ActivationEventArgs.Cancel);
                mf.Dispose();
                return closer.Messages;
            }
        }
    }
}
