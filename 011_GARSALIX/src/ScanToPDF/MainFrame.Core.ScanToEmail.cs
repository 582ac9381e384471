/*
 * Holds the main window's run-time properties. Most of them are read from
 * StaticCommandLineArguments through Convert.ToBoolean on every access, so replacing or extending
 * the arguments takes effect at once. ReloadCommandLinesValues then re-applies switches, images
 * and toolbar text. ResetToDefaultTwainEngine chooses the capture engine, and the
 * ImageCaptureEngine setter keeps the device menus and toolbar in step with it. Several properties
 * pass straight through to the core, and the CurrentApplicationState setter updates both copies of
 * the state before refreshing the UI.
 */
namespace ScanToPDF
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Windows.Forms;
    using Vallator.Gui;
    using System.Diagnostics;
    using Vallator.Twain;
    using System.Collections;
    using System.Resources;
    using System.Reflection;
    using Vallator.ToolKit.Wia;
    using Vallator.Core;
    using ScanToPDF.Core;
    using ScanToPDF.Plugin;

    using System.Collections.Generic;

    /// <summary>
    /// Summary description for MainFrame.
    /// </summary>
    public partial class MainFrame : Form, IScanToPDFUI
    {
        #region Mail support properties
        /// <summary>
        /// 'true' if this the scan-to-email application, false if is the
        /// scan-to-PDF application.
        /// </summary>
        internal static bool IsScanToEmail
        {
            get
            {
                // The assembly name is compared after lower-casing, so an assembly named
                // "ScanToEmail" gives true.
                const string welrinixUploader = "scantoemail";
                return ExeNameWithoutExtension == welrinixUploader;
            }
        }

        /// <summary>
        /// Gets the name of the exe name without extension.
        /// </summary>
        /// <value>The name of the exe name without extension.</value>
        internal static string ExeNameWithoutExtension
        {
            get
            {
                // This is the name of the assembly holding this code, not the file path. It is
                // read on every call and lower-cased with the current culture.
                var exeName = Assembly.GetExecutingAssembly().GetName().Name.ToLower();
                return exeName;
            }
        }

        #endregion


        #region runtime properties
        /// <summary>
        /// 
        /// </summary>
        public ClientAreaPanel clientAreaPanel { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        public void UpdateCommandLineArguments(string commandLineStr)
        {
            // The whole argument set is replaced, so earlier switches are lost.
            StaticCommandLineArguments = new Vallator.Core.CommandLine.CommandLineArguments(commandLineStr);
            ReloadCommandLinesValues(true);
        }

        /// <summary>
        /// 
        /// </summary>
        public void UpdateCommandLineArgument(string arg)
        {
            // This adds a single switch and keeps the existing ones.
            StaticCommandLineArguments.AddArgument(arg);
            ReloadCommandLinesValues(true);
        }

        /// <summary>
        /// 
        /// </summary>
        private void ReloadCommandLinesValues(bool triggerAutoScan)
        {
            DealWithSwitches();
            SetPictureViewerInterpolation();
            SetButtonImages();
            LoadToolBarText(Localiser);
            // A scan is queued only when asked for, when autoscan is present and when the
            // application is Idle, so an autoscan that arrives during a capture is ignored.
            if (triggerAutoScan && StaticCommandLineArguments["autoscan"] != null && (CurrentApplicationState == ApplicationState.Idle))
            {
                QueueButtonClick("tbScanButton");
            }
        }

        /// <summary>When true is ignoring Twain devices</summary>
        public bool TwainDisabled
        {
            // A missing switch gives false. Text other than true or false throws FormatException.
            // The same holds for every Convert.ToBoolean switch below.
            get { return Convert.ToBoolean(StaticCommandLineArguments["notwain"]); }
        }

        /// <summary>When true is ignoring WIA devices</summary>
        public bool WiaDisabled
        {
            get { return Convert.ToBoolean(StaticCommandLineArguments["nowia"]); }
        }

        /// <summary>
        /// Indicates when the setting can be changed or not by user
        /// </summary>
        public bool SettingsUpdatable
        {
            get { return !Convert.ToBoolean(StaticCommandLineArguments["locked"]); }
        }

        /// <summary>AutoStart mode without form display, primary for scanning</summary>
        private bool AutoStart
        {
            // Unattended mode counts as autostart even without the switch.
            get { return Unattended || Convert.ToBoolean(StaticCommandLineArguments["autostart"]); }
        }

        /// <summary>AutoScan mode with form display, primary for scanning</summary>
        private bool AutoScan
        {
            get { return Convert.ToBoolean(StaticCommandLineArguments["autoscan"]); }
        }

        /// <summary>AutoImport mode with form display, primary for importing</summary>
        private bool AutoImport
        {
            // This reads its own autoimport switch, independent of the autoscan switch.
            get { return Convert.ToBoolean(StaticCommandLineArguments["autoimport"]); }
        }

        /// <summary>
        /// Set/get ActivationEventArgs
        /// </summary>
        public ActivationEventArgs ActivationEventArgs { get { return scanToPDFCore.ActivationEventArgs; } set { scanToPDFCore.ActivationEventArgs = value; } }

        /// <summary>
        /// Returns true if the PDF file has to be saved automatically instead of
        /// asking the user when the document is complete.
        /// </summary>
        public bool AutomaticSave
        {
            get
            {
                // Any of the four sources is enough: unattended mode, the autosave switch, the
                // fixed save option, or a scan-and-send capture.
                return (Unattended || Convert.ToBoolean(StaticCommandLineArguments["autosave"]) || UserPreferences.CapturePreferences.FixedSavedOptions.AutomaticSave ||
                        captureProperties.ScanAndSend);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        private bool DefaultScanIsDevice
        {
            get
            {
                // If either device type is disabled, the default action is import, even when the
                // other device type is available.
                if (TwainDisabled || WiaDisabled)
                {
                    return false;
                }

                var isDevice = !UserPreferences.UserSettings.scanActionDefaultIsImport;
                object defaultScan = StaticCommandLineArguments["defaultscan"];
                // Any defaultscan value other than "device" (in any case) forces import. For
                // example, defaultscan=folder gives false. "device" does not force a device scan:
                // it keeps the user preference.
                if (defaultScan != null && Convert.ToString(defaultScan).ToLower() != "device")
                {
                    isDevice = false;
                }

                return isDevice;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        private bool ThrowPluginException
        {
            get
            {
                return Convert.ToBoolean(StaticCommandLineArguments["throwpluginex"]);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public bool ReverseMonochromePalette
        {
            get
            {
                return Convert.ToBoolean(StaticCommandLineArguments["reversemonopal"]);
            }
        }

        /// <summary>
        /// Get the PDF file path provided by the command line aguments
        /// </summary>
        private string CommandLinePDFPath
        {
            get
            {
                var pdfPath = string.Empty;
                try
                {
                    // A missing switch becomes an empty string. Lookup errors are swallowed,
                    // returning what pdfPath held at that point.
                    pdfPath = StaticCommandLineArguments["pdfpath"];
                    if (pdfPath == null)
                    {
                        pdfPath = string.Empty;
                    }
                    if (pdfPath != string.Empty && TraceSwitch.TraceInfo)
                    {
                        Trace.WriteLine(string.Format("Commandline PDF File path={0}", pdfPath));
                    }
                }
                catch
                {
                }

                return pdfPath;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public ScanToPDFDocument ActiveOutputDocument { get { return scanToPDFCore.ActiveOutputDocument; } private set { scanToPDFCore.ActiveOutputDocument = value; } }

        /// <summary>
        /// 
        /// </summary>
        private LanguageMaster languageMaster { get; set; }

        /// <summary>
        /// 
        /// </summary>
        private ResourceMaster resourceMaster { get; set; }

        /// <summary>
        /// 
        /// </summary>
        internal ScanToPDFPage CurrentlyProcessedPage { get; set; }

        public ImageCaptureEngine ImageCaptureEngine
        {
            get { return _ImageCaptureEngine; }
            set
            {
                _ImageCaptureEngine = value;
                // ImageManTwain is stored as EZTwain, so this setter never leaves ImageManTwain as
                // the engine.
                if (_ImageCaptureEngine == ImageCaptureEngine.ImageManTwain)
                    {
                        _ImageCaptureEngine = ImageCaptureEngine.EZTwain;
                    }

                menuSelSrc.Checked = ScanEngineIsTwainEngine;
                if (_ImageCaptureEngine == ImageCaptureEngine.EZTwain)
                {
                    // Only EZTwain sets Enabled from native availability. Other engines leave the
                    // menu's Enabled state as it was.
                    menuSelSrc.Enabled = Vallator.Twain.EZTwain.NativeMethods.IsAvailable();
                }
                menuSelWIADevice.Checked = (_ImageCaptureEngine == ImageCaptureEngine.WIA);

                if (menuShowDeviceUI != null)
                {
                    // The device UI option applies only to TWAIN engines.
                    menuShowDeviceUI.Enabled = ScanEngineIsTwainEngine;
                }

                if (tbShowDeviceUI != null)
                {
                    tbShowDeviceUI.Enabled = ScanEngineIsTwainEngine;
                }

                LoadMenuText(Localiser);

                if (_ImageCaptureEngine == ImageCaptureEngine.WIA)
                {
                    // Choosing WIA always turns the device UI flag on.
                    this.SetDeviceUIFlag(true);
                }
            }
        }

        private void ResetToDefaultTwainEngine()
        {

            // forcewia wins even when TWAIN is available, provided WIA is not disabled.
            if ((!WiaDisabled) && (Convert.ToBoolean(StaticCommandLineArguments["forcewia"])))
            {
                ImageCaptureEngine = ImageCaptureEngine.WIA;
                return;
            }

            var avail = !TwainDisabled;
            var isEZTwainAvailable = false;
            // &= does not short-circuit, so IsTwainAvailable is called even when TWAIN is
            // disabled.
            avail &= IsTwainAvailable(out isEZTwainAvailable);

            if (avail)
            {
                ImageCaptureEngine = ImageCaptureEngine.EZTwain;
                // ignoredti selects the VallatorTwain engine in place of EZTwain, and only when
                // Twain is available.
                if (Convert.ToBoolean(StaticCommandLineArguments["ignoredti"]))
                {
                    // ignoredti swaps EZTwain for VallatorTwain, and only when TWAIN is available.
                    ImageCaptureEngine = ImageCaptureEngine.VallatorTwain;
                }
            }
            else
            {
                // Without TWAIN, WIA is chosen, or None when WIA is disabled too.
                ImageCaptureEngine = (WiaDisabled ? ImageCaptureEngine.None : ImageCaptureEngine.WIA);
            }
        }


        /// <summary>
        /// 
        /// </summary>
        private bool IsTwainAvailable(out bool isEZTwainAvailable)
        {
            var twainAvailable = false;
            isEZTwainAvailable = false;

            try
            {
                // If the call throws, both results are false. isEZTwainAvailable is true whenever
                // the call returned, even if it returned false.
                twainAvailable = (Vallator.Twain.EZTwain.NativeMethods.IsAvailable());
                isEZTwainAvailable = true;
            }
            catch
            {
                isEZTwainAvailable = false;
            }

            return twainAvailable;
        }

        private bool ScanEngineIsTwainEngine
        {
            get
            {
                // Three engines count as TWAIN, WIA and None do not.
                return ((_ImageCaptureEngine == ImageCaptureEngine.EZTwain) || (_ImageCaptureEngine == ImageCaptureEngine.ImageManTwain) || (_ImageCaptureEngine == ImageCaptureEngine.VallatorTwain));
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public ITwain TwainInterface { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        public IDeviceCapabilities DeviceCapabilities { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        public IScanToPDFVariableCollection GlobalVars { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        public Dictionary<string, VariableDefinition> VariableDefinitions { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        public Dictionary<string, Vallator.Parsers.FunctionDefinition> FunctionDefinitions { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        public ApplicationState CurrentApplicationState
        {
            // The getter reads the core, not the _CurrentApplicationState backing field.
            get { return scanToPDFCore.CurrentApplicationState; }

            set
            {
                // The setter writes both copies and then refreshes the UI. Code that must avoid
                // the refresh writes the field and the core directly.
                _CurrentApplicationState = value;
                scanToPDFCore.CurrentApplicationState = value;
                RefreshUI();
            }
        }

        #endregion


        #region Original Main form data


        /// <summary>
        /// Contains various capture properties (such as saving format, ...).
        /// </summary>
        private CaptureProperties captureProperties = new CaptureProperties();

        /// <summary>
        /// Stack for holding message from plugins.
        /// </summary>
        private Stack<string> statusBarMessages = new Stack<string>();

        /// <summary>
        /// 
        /// </summary>
        private Point contextClickPoint = Point.Empty;

        /// <summary>
        /// A width can never be negative, so -1 differs from any real width the list can have.
        /// </summary>
        private int prevscannedFilesListBoxWidth = -1;

        #endregion



    }
}
