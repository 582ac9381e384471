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
using ZXing;
using ZXing.Common;

namespace ScanToPDF.Tests
{
    /// <summary>
    /// Plug-in 002 (BarcodeRecognition), loaded from the program's Plugins folder as the
    /// program loads it, reads the barcodes of imported pages through its DTK reader stand-in.
    /// </summary>
    public class BarcodeRecognitionTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "BarcodeTests_" + Path.GetRandomFileName());

        public BarcodeRecognitionTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        // Core and MainFrame as Program.cs makes them, the plug-in loaded from the program's folder.
        static object LoadPlugIn(ScanToPDFCore core, out MainFrame mf)
        {
            Directory.CreateDirectory(core.ScanToPDFCommonApplicationDataFolder);
            mf = new MainFrame(core, null);
            core.CoreSettings.CapturePreferences.FixedSavedOptions.AutomaticSave = false;
            core.ResourceSuppliers.Add(mf);
            Assert.True(core.AttachUI(mf, true));
            // The program's resolver takes the reader from Plugins/DTK beside the program (here the test host).
            Assembly.LoadFile(Path.Combine(FloatingLicenceTests.ProgramDir, "Plugins", "DTK", "x64", "DTK.BarReader.dll"));
            core.PlugInCollection.LoadPlugin(Path.Combine(FloatingLicenceTests.ProgramDir, "Plugins", "ScanToPDF.Plugin.BarcodeRecognition.dll"), true);
            Assert.True(core.PlugInCollection.LoadPlugInInterfaces(new PlugInLoadEventArgs(core)));
            // The start sequence then loads the plug-ins' strings.
            typeof(ScanToPDFCore).GetMethod("LoadPluginsLanguageResources", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(core, new object[] { mf, new Vallator.Core.Localisation.LanguageEventArgs(core, core.Localiser) });
            return core.PlugInCollection["ScanToPDF.Plugin.BarcodeRecognition"].ActivatedInstance;
        }

        static void Set(object o, string property, object value)
        {
            PropertyInfo p = o.GetType().GetProperty(property);
            p.SetValue(o, p.PropertyType.IsEnum ? Enum.ToObject(p.PropertyType, value) : value);
        }

        // A page with a Code 128 and a QR code: the Code 128 becomes the page's barcode, the named
        // group of the capture pattern a page variable, the action script runs for it with
        // %Barcode%, and GetBarcode() gives its text.
        // The QR code stays unread: 2D types are read only with the "barcode2D" add-on plug-in,
        // which is not there. A page without barcodes gets none.
        [Fact]
        public void ImportedPagesGetTheirBarcodesAndCapturedVariables()
        {
            string codes = Path.Combine(dir, "codes.png"), blank = Path.Combine(dir, "blank.png");
            using (var page = new Bitmap(800, 600))
            {
                using (Graphics g = Graphics.FromImage(page))
                {
                    g.Clear(Color.White);
                    var writer = new BarcodeWriter { Format = BarcodeFormat.CODE_128, Options = new EncodingOptions { Width = 400, Height = 100, Margin = 10 } };
                    using (Bitmap code = writer.Write("ORDER-12345")) g.DrawImageUnscaled(code, 50, 50);
                    writer = new BarcodeWriter { Format = BarcodeFormat.QR_CODE, Options = new EncodingOptions { Width = 200, Height = 200, Margin = 4 } };
                    using (Bitmap code = writer.Write("INV:778899")) g.DrawImageUnscaled(code, 500, 300);
                }
                page.Save(codes, ImageFormat.Png);
            }
            using (var page = new Bitmap(400, 300))
            {
                using (Graphics g = Graphics.FromImage(page)) g.Clear(Color.White);
                page.Save(blank, ImageFormat.Png);
            }

            using (var core = new ScanToPDFCore(ScanToPDFMode.Default, new[] { "/tmp=" + dir }))
            {
                MainFrame mf;
                object plugIn = LoadPlugIn(core, out mf);
                // The settings page's choices: Code 128 and QR, two barcodes, a capture pattern, a script.
                object settings = plugIn.GetType().GetProperty("PlugInSettings").GetValue(plugIn);
                Set(settings, "BarCodeType", 0x1 | 0x400);
                Set(settings, "NumberOfBarcodeRequested", 2);
                Set(settings, "RegexCaptureScript", @"ORDER-(?<OrderNo>\d+)");
                Set(settings, "ActionScript", "SetVariable(\"LastCode\", %Barcode%)");
                settings.GetType().GetMethod("ReactivateValues").Invoke(settings, null);

                core.ImportFileList(-1, new[] { codes, blank });
                Assert.True(core.WaitUntilApplicationIsIdleOrTimeOut(30));
                Application.DoEvents();

                Assert.Equal(2, core.CapturedPageCollection.Count);
                ScanToPDFPage withCodes = core.CapturedPageCollection[0];
                Assert.Equal(new[] { "ORDER-12345" }, withCodes.BarcodeList.Select(b => b.Text));
                Assert.Equal("12345", core.GetVariableValueFromPage(withCodes, "OrderNo"));
                Assert.Equal("ORDER-12345", core.GlobalVars.Read("LastCode"));
                Vallator.Parsers.ExpressionParser parser = core.GetExpressionParser("GetBarcode()");
                parser.ContextualPage = withCodes;
                object value;
                Assert.True(parser.TryParseValue(out value));
                Assert.Equal("ORDER-12345", value);

                Assert.Empty(core.CapturedPageCollection[1].BarcodeList);
                Assert.Null(core.GetVariableValueFromPage(core.CapturedPageCollection[1], "OrderNo"));
                mf.Dispose();
            }
        }

        // A read that outlasts its timeout (a 300 dpi A4 page with every cleaning step, 1 second)
        // with "report an error" set shows the message and returns an error, not success.
        [Fact]
        public void TimeoutReportedAsErrorIsNotSuccess()
        {
            using (var closer = new MessageBoxCloser())
            using (var core = new ScanToPDFCore(ScanToPDFMode.Default, new[] { "/tmp=" + dir }))
            {
                MainFrame mf;
                object plugIn = LoadPlugIn(core, out mf);
                object settings = plugIn.GetType().GetProperty("PlugInSettings").GetValue(plugIn);
                foreach (string step in new[] { "AdvancedModeEnabled", "ImageDespekle", "ImageErode", "ImageDilate", "ImageSharpen" })
                    Set(settings, step, true);
                Set(settings, "RecognitionTimeout", 1);
                Set(settings, "OnTimeoutProceedWithAction", 1); // ErrorCase
                object engine = plugIn.GetType().GetField("barcodeEngine", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(plugIn);
                using (var bmp = new Bitmap(2480, 3508))
                {
                    using (Graphics g = Graphics.FromImage(bmp)) g.Clear(Color.White);
                    object[] args = { new ScanToPDFPage(bmp), settings, null };
                    Assert.NotEqual(0, (int)engine.GetType().GetMethod("DoRecognizeBarCodes").Invoke(engine, args));
                }
                Assert.Single(closer.Messages);
                mf.Dispose();
            }
        }

        // The settings page shows its texts from the plug-in's strings, offers no 2D type without
        // the "barcode2D" add-on, and writes the checked types back into the settings.
        [Fact]
        public void SettingsPageShowsAndWritesBackTheBarcodeTypes()
        {
            using (var core = new ScanToPDFCore(ScanToPDFMode.Default, new[] { "/tmp=" + dir }))
            {
                MainFrame mf;
                object plugIn = LoadPlugIn(core, out mf);
                var page = (Vallator.Gui.OptionsDialog.PropertyPage)((Array)plugIn.GetType().GetProperty("PropertyPages").GetValue(plugIn)).GetValue(0);
                page.OnInit();
                Assert.Equal("Barcode recognition", page.DisplayName);
                Assert.Equal("Disable barcode recognition", page.Controls.Find("disableCheckBox", true)[0].Text);
                var types = (CheckedListBox)page.Controls.Find("barcodeTypeComboBox", true)[0];
                Assert.DoesNotContain("BT_2D_QR", types.Items.Cast<object>().Select(i => i.ToString()));
                types.SetItemChecked(types.Items.IndexOf("Code128"), true);
                page.GetType().GetMethod("FlushData").Invoke(page, null);
                object settings = plugIn.GetType().GetProperty("PlugInSettings").GetValue(plugIn);
                Assert.Equal("Code128, Code39", settings.GetType().GetProperty("BarCodeType").GetValue(settings).ToString());
                page.Dispose();
                mf.Dispose();
            }
        }
    }
}
