/*
 * Builds and starts the main scanning window around a core object that holds the command line,
 * settings, localiser, state and activation data. Every constructor ends in the one taking a core,
 * which processes switches, loads preferences, wires menu and thumbnail-list events, creates the
 * capture document and picks the TWAIN and WIA engines, all while the form stays hidden. OnLoad
 * applies the saved display settings and then calls OnStarted, which loads plug-ins, checks the
 * licence and fixed languages, raises the startup plug-in event and queues the first automatic
 * command, or exits when startup was cancelled. MainFrameDisposal later stops threads, unloads
 * plug-ins, releases devices and closes the trace listeners.
 */
namespace ScanToPDF
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Windows.Forms;
    using Vallator.Gui;
    using System.Diagnostics;
    using Vallator.Twain;
    using System.Resources;
    using System.Reflection;
    using Vallator.ToolKit.Wia;
    using Vallator.Core;
    using Vallator.Core.Localisation;
    using ScanToPDF.Core;
    using ScanToPDF.Plugin;
    using System.Xml;
    using ScanToPDF.UI;

    using System.Collections.Generic;

    /// <summary>
    /// Summary description for MainFrame.
    /// </summary>
    public partial class MainFrame : Form, IScanToPDFUI, Vallator.Core.Localisation.ILocalisable
    {
        #region Other derived classes
        /// <summary>
        /// This class holds values for several capture properties.
        /// These are:
        /// -- Output format of the captured images,
        /// -- Option 'automatically send captured document by email',
        /// -- Option automatically show last captured image
        /// </summary>
        public class CaptureProperties
        {
            /// <summary>
            /// The image format used for captured pages.
            /// </summary>
            public enum OutputFormatEnum
            {
                Bmp,
                Jpg,
                Png,
                Tif
            };

            public OutputFormatEnum OutputFormat { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether to send automatically.
            /// </summary>
            /// <value>
            ///   <c>true</c> if [send automatically]; otherwise, <c>false</c>.
            /// </value>
            public bool ScanAndSend { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether to [auto preview conversion output images].
            /// </summary>
            /// <value>
            ///   <c>true</c> if [auto preview conversion output images]; otherwise, <c>false</c>.
            /// </value>
            public bool AutoPreviewConversionOutputImages { get; set; }

            /// <summary>
            /// The thumbnail clicked to open the context menu: captured pages go in at its
            /// position. Null captures at the end of the batch.
            /// </summary>
            public Vallator.Gui.ThumbnailListBox.ListClickEventArgs ListClickEventArgs { get; set; }

            /// <summary>
            /// True when the captured page is to replace the clicked one.
            /// </summary>
            public bool ReplacePage { get; set; }

            /// <summary>
            /// A command from the toolbar or menu: the pages go at the end of the batch.
            /// </summary>
            public void Set(bool scanAndSend)
            {
                // The two-argument overload leaves ListClickEventArgs alone, so it is cleared
                // afterwards. Without that, a click stored by an earlier context-menu command
                // would still decide where toolbar-captured pages are inserted. ReplacePage is
                // forced to false, so a toolbar capture never replaces a page.
                Set(scanAndSend, false);
                ListClickEventArgs = null;
            }

            /// <summary>
            /// A command from the context menu: the clicked position is kept.
            /// </summary>
            public void Set(bool scanAndSend, bool replacePage)
            {
                // ListClickEventArgs is not touched here, so the click stored before this call
                // still sets the insertion or replacement position.
                ScanAndSend = scanAndSend;
                ReplacePage = replacePage;
            }
        }
        #endregion

        #region Construction and destruction procs
        /// <summary>
        /// Required default constructor for the Windows Form Designer.
        /// </summary>
        public MainFrame()
            : this(new string[] { string.Empty })
        {
        }

        /// <summary>
        /// 
        /// </summary>
        public MainFrame(bool mainT)
            : this(new string[] { "/kmaintenance" })
        {
        }

        /// <summary>
        /// 
        /// </summary>
        public MainFrame(string[] Args)
            : this(new ScanToPDFCore(ScanToPDFMode.Default, Args), null)
        {
            // Built on its own (key activation launcher), the frame is the UI and the resource
            // supplier of its own core, as Program sets them up.
            scanToPDFCore.ResourceSuppliers.Add(this);
            // This runs after the chained constructor has finished, so the core gets a frame that
            // is already fully built as its resource supplier and UI.
            scanToPDFCore.AttachUI(this, false);
        }

        /// <summary>
        /// Builds the main window for the core, which has read the command line and hosts the
        /// plug-ins; with a tabbed frame this window lives inside it as a tab.
        /// </summary>
        public MainFrame(ScanToPDFCore scanToPDFCore, TabbedMainFrame tabbedMainFrame)
        {
            // Both references are stored before anything else, because every step below reads
            // scanToPDFCore. tabbedMainFrame is null when the frame stands on its own.
            this.scanToPDFCore = scanToPDFCore;
            this.tabbedMainFrame = tabbedMainFrame;
            // Each new frame replaces the singleton, so the most recently constructed frame is the
            // one it points to.
            theMainFrameSingleton = this;
            var Args = scanToPDFCore.CommandLineArguments;

            // The window stays hidden through construction. OnStarted decides at its very end
            // whether it is shown.
            this.Visible = false;
            // The backing field is set directly, so no UI refresh runs yet. OnStarted moves the
            // state to Idle.
            _CurrentApplicationState = ApplicationState.Startup;

            if (Args != null)
            {
                // Switches are processed before the DealWithSwitch calls below, because those
                // calls read the parsed arguments.
                ProcessSwitches(Args);
            }

            // If no arguments were parsed, an empty argument set takes their place. This lets
            // every later lookup such as ["tmp"] or ["noplugins"] index an object and get null
            // back.
            if (StaticCommandLineArguments == null)
            {
                StaticCommandLineArguments = new Vallator.Core.CommandLine.CommandLineArguments(string.Empty);
            }

            // IsMaintenance has to be known before the splash-screen decision further down.
            DealWithSwitch("kmaintenance");

            // Native TWAIN logging is switched on before any TWAIN device object is created below.
            DealWithSwitch("twaindebug");

            try
            {
                // If designer initialisation fails, the error is only traced and construction
                // carries on.
                InitializeComponent();
            }
            catch (Exception ex)
            {
                if (TraceSwitch.TraceError)
                {
                    Trace.WriteLine(string.Format("An unhandled exception has been thrown by InitializeComponent()\n{0}", ex.Message));
                }
            }

            // The cast throws InvalidCastException unless the core's localiser is a
            // LanguageMaster.
            languageMaster = (LanguageMaster)scanToPDFCore.Localiser;
            resourceMaster = new ResourceMaster(scanToPDFCore);

            LanguageEventArgs = new LanguageEventArgs(scanToPDFCore, Localiser);

            // UserPreferences must be assigned before LoadUserPreferencesFromFile, which loads
            // into it.
            UserPreferences = scanToPDFCore.CoreSettings;

            // This subscription is removed again in MainFrameDisposal.
            plugInParametersManagement += new EventHandler<ParametersManagementEventArgs>(ParametersManagementHandler);

            // The file the core read its preferences from (/globalsettings=FILE, else the current
            // user's file, then the all-users file); an empty path is nothing to load.
            var preferencesFile = scanToPDFCore.LocateUserPreferencesFilePath();

            if (TraceSwitch.TraceInfo)
            {
                Trace.WriteLine("userPreferencesFilePath=" + preferencesFile);
            }

            // An empty path or a missing file leaves the settings as they are. Load errors are
            // traced, not thrown.
            LoadUserPreferencesFromFile(preferencesFile);

            // This is built from the preferences just loaded, so it must come after the load.
            _ImportSourceDefinition = new ImportSourceDefinition(UserPreferences.CapturePreferences.ImportSourceDefinition);

            LoadInitialLanguageResources(this, LanguageEventArgs);

            // Building the main menu and toolbar
            menuSelSrc.Click += new EventHandler(menuItemSelSrc_Click);
            menuSelWIADevice.Click += new EventHandler(menuSelWIADevice_Click);
            menuScan.Click += new EventHandler(menuScan_Click);
            menuImportFromFolder.Click += new EventHandler(menuImportFromFolder_Click);
            menuImportSingleFile.Click += new EventHandler(menuImportSingleFile_Click);
            menuSend.Click += new EventHandler(menuSend_Click);
            menuSave.Click += new EventHandler(menuSave_Click);
            menuClear.Click += new EventHandler(menuClear_Click);
            menuExit.Click += new EventHandler(menuExit_Click);
            menuShowDeviceUI.Click += new EventHandler(menuShowDeviceUI_Click);
            menuShowMailUI.Click += new EventHandler(menuShowMailUI_Click);
            menuOpenSaveFolder.Click += new EventHandler(menuOpenSaveFolder_Click);
            menuViewLastSavedFile.Click += new EventHandler(menuViewLastSavedFile_Click);
            menuOptions.Click += new EventHandler(menuOptions_Click);
            menuShowHelp.Click += new EventHandler(menuShowHelp_Click);
            menuActivateLicences.Click += new EventHandler(menuActivateLicences_Click);
            menuAbout.Click += new EventHandler(menuAbout_Click);

            // This is paired with IdlenessDestructor in MainFrameDisposal.
            IdlenessConstructor();

            // The captured-pages list accepts dropped files, lets rows be dragged into a new order
            // and allows several pages to be selected at once.
            capturedPagesthumbnailList.AllowDrop = true;

            capturedPagesthumbnailList.AllowRowReorder = true;

            capturedPagesthumbnailList.DisplayToolTips = true;

            // With OwnerDrawFixed, the list draws its own items, all at one height.
            capturedPagesthumbnailList.DrawMode = DrawMode.OwnerDrawFixed;

            // IntegralHeight is off, so the list can be any height instead of snapping to whole
            // rows.
            capturedPagesthumbnailList.IntegralHeight = false;

            capturedPagesthumbnailList.ScrollAlwaysVisible = true;

            capturedPagesthumbnailList.Multiselect = true;

            // Right-clicks, file drops, keys, resizes, selection changes, tooltips and image
            // drag-drop on the list all go to the scannedPagesListBox_ handlers.
            capturedPagesthumbnailList.ItemRightClick += new EventHandler<Vallator.Gui.ThumbnailListBox.ListClickEventArgs>(scannedPagesListBox_ItemRightClick);

            capturedPagesthumbnailList.FileDrop += new EventHandler<Vallator.Gui.ThumbnailListBox.FileDropEventArgs>(scannedPagesListBox_FileDrop);

            capturedPagesthumbnailList.KeyDown += new KeyEventHandler(scannedPagesListBox_KeyDown);

            capturedPagesthumbnailList.Resize += new EventHandler(scannedPagesListBox_Resize);

            capturedPagesthumbnailList.SelectedIndexChanged += new EventHandler(scannedPagesListBox_SelectedIndexChanged);

            capturedPagesthumbnailList.ShowToolTip += new EventHandler<Vallator.Gui.ThumbnailListBox.ThumnailListBoxItemToolTipEventArgs>(scannedPagesListBox_ShowToolTip);

            capturedPagesthumbnailList.ImageDragDrop += new DragEventHandler(scannedPagesListBox_ImageDragDrop);

            // With KeyPreview on, the form receives key events before the focused control does.
            KeyPreview = true;

            // No splash screen is shown in maintenance mode. If creating it fails, the error is
            // traced and splashForm stays null, so OnStarted skips closing it.
            if (!IsMaintenance)
            {
                try
                {
                    splashForm = new SplashForm(this, Localiser, Resourcer.GetResource(ResourceMaster.ProductLogoResourceId) as Bitmap);
                    splashForm.Show();
                    splashForm.Refresh();
                }
                catch (Exception ex)
                {
                    if (TraceSwitch.TraceError)
                    {
                        Trace.WriteLine(string.Format("An unhandled exception has been thrown by SplashForm creation()\n{0}", ex.Message));
                    }
                }
            }

            // These high-quality rendering defaults are set first. SetPictureViewerInterpolation
            // runs after them, and runs again whenever the command line is reloaded.
            pictureViewer.SmoothingMode = SmoothingMode.HighQuality;
            pictureViewer.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            pictureViewer.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
            SetPictureViewerInterpolation();
            // Images are not rotated before the viewer's event.
            pictureViewer.DoRotateBeforeEvent = false;

            UIEventArgs = new UIEventArgs(scanToPDFCore);


            // Names are compared ignoring case under the current culture, so "DocInfo_Title" and
            // "docinfo_title" are the same key.
            VariableDefinitions = new Dictionary<string, VariableDefinition>(StringComparer.CurrentCultureIgnoreCase);

            FunctionDefinitions = new Dictionary<string, Vallator.Parsers.FunctionDefinition>(StringComparer.CurrentCultureIgnoreCase);

            // The expression parser fills both dictionaries with its variable and function
            // definitions.
            ExpressionParser.InitialiseVariableAndFunctionDefinitions(VariableDefinitions, FunctionDefinitions);

            // ScanToPDFStaticCore.AppSettings is read further down (plug-in paths, the stored
            // command line), after this Init.
            ScanToPDFStaticCore.Init(scanToPDFCore);

            if (TraceSwitch.TraceVerbose)
            {
                Trace.WriteLine("Create ScanToPDFPageCollection");
            }

            // A /tmp folder that does not exist is reported through the trace and then dropped.
            // tempPath becomes null, and the document is created with null in its place.
            var tempPath = StaticCommandLineArguments["tmp"];
            if (!string.IsNullOrEmpty(tempPath) && !Directory.Exists(tempPath))
            {
                var errorTxt = string.Format(Localiser.ResourceString("Error.MissingFolder.DefaultWindowsTmp", tempPath));
                if (TraceSwitch.TraceError)
                {
                    Trace.WriteLine(errorTxt);
                }
                tempPath = null;
            }

            // Must be created before GlobalVars, which wraps this document's metadata.
            CapturedPageCollection = new ScanToPDFDocument(
                    tempPath, UserPreferences.CapturePreferences.JpegQuality);

            // GlobalVars is the metadata of the capture document, not a separate collection.
            GlobalVars = CapturedPageCollection.MetaData;

            // The pools are shut down in MainFrameDisposal.
            SetupThreadPools();

            // This chooses the engine from the switches and from TWAIN availability. It also sets
            // the menu checks through the ImageCaptureEngine setter.
            ResetToDefaultTwainEngine();

            if (!TwainDisabled)
            {
                // The switch has only a default branch, so an EZTwainDevice is created whenever
                // TWAIN is not disabled, whichever engine was chosen, even WIA or None.
                switch (ImageCaptureEngine)
                {
                    default:
                        TwainInterface = new Vallator.Twain.EZTwainDevice(scanToPDFCore);
                        break;
                }

                // The cast throws if the device does not implement IDeviceCapabilities.
                DeviceCapabilities = (IDeviceCapabilities)TwainInterface;
            }

            // This overrides the Enabled value the ImageCaptureEngine setter may have taken from
            // EZTwain's availability: the menu now follows only the notwain switch.
            menuSelSrc.Enabled = (!TwainDisabled);

            var wiaEnabled = false;
            if (!WiaDisabled)
            {
                // CreateWIAControl returns false when building or initialising the WIA control
                // throws. In that case the WIA menu stays disabled.
                wiaEnabled = CreateWIAControl();
            }

            if (TraceSwitch.TraceVerbose)
            {
                Trace.WriteLine(string.Format("(CreateWIAControl) enabled={0}", wiaEnabled));
            }

            menuSelWIADevice.Enabled = wiaEnabled;

            // The device-selection menu stays on while either TWAIN or WIA is not disabled.
            menuSelectDevice.Enabled = ((!TwainDisabled) || (!WiaDisabled));

            // A command line saved in the application settings is added to the current arguments,
            // and all values are then re-applied. Without one, only the twainui switch is applied
            // here.
            var cmdLine = ScanToPDFStaticCore.AppSettings.CommandLine;

            if (!string.IsNullOrEmpty(cmdLine))
            {
                StaticCommandLineArguments.AddArguments(cmdLine);
                ReloadCommandLinesValues(true);
            }
            else
            {
                DealWithSwitch("twainui");
            }

            if (TraceSwitch.TraceVerbose)
            {
                Trace.WriteLine("set up GUI objects");
            }

            // The main panel is positioned before the list and menus are filled.
            PositionMainPanel();

            // Set up the items in the scanned files list control
            InitializeScannedFilesList();

            // The user preferences are assigned to the interface items in OnLoad.

            // Clear the status bar
            ScanToPDFUI.SetStatusBarMessage(string.Empty);

            // Disable the picture viewer internal toolstrip
            pictureViewer.ToolStrip.Enabled = false;
            // The thumbnail list works against the same core as this frame.
            capturedPagesthumbnailList.InternalScanToPDFInstance = scanToPDFCore;

            // The assignments go to the core's global variables (see DealWithSwitch).
            DealWithSwitch("assign");

            // Set up the context menu for the scanned pages list box
            CreateContextMenuItems();

            if (TraceSwitch.TraceVerbose)
            {
                Trace.WriteLine("Initialise Help provider");
            }

            // The help provider must exist before InitialiseHelpTopics, which calls
            // SetHelpNavigator on it.
            InitialiseHelpProvider();
            this.InitialiseHelpTopics(this);
            // The left panel's resize is handled separately from the list's own Resize event.
            mainSplitContainer.Panel1.Resize += new EventHandler(mainSplitContainer_Panel1_Resize);
            this.Visible = false;
        }

        /// <summary>
        /// Attach what need to be done once the form's handle has been created.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHandleCreated(System.EventArgs e)
        {
            base.OnHandleCreated(e);
            // The flag is set after the base call, so HandleCreated subscribers, which the base
            // call raises, still see it as false.
            this.HandleHasBeenCreated = true;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Assign the user preferences to the interface items... after the load has scaled the
            // form to the font, so that the saved bounds (taken from the scaled form) are not
            // scaled once more at every start.
            SetDisplayPreferences();
            // Startup proper (plug-ins, licence, auto commands) runs here, once loading has begun,
            // rather than in the constructor.
            this.OnStarted(false);
        }

        private void OnStarted(bool isMaintenance)
        {
            // The window stays hidden until the end of this method. It is shown only if startup
            // succeeds and this is not maintenance mode.
            this.Visible = false;

            if (TraceSwitch.TraceVerbose)
            {
                Trace.WriteLine("ConstructorAfterHandleCreated()");
            }

            // The licence object is taken from the core, which has already read it.
            ScanToPDFLicence = scanToPDFCore.ScanToPDFLicence;

            this.Text = Resourcer.ProductName;
            this.Icon = Resourcer.GetResource(ResourceMaster.ProductIconResourceId) as Icon;

            var cancelledStart = false;

            // If the start-up status is bad, all loading is skipped and the application exits
            // below.
            if (StartUpStatusOK)
            {
                #region Requested Modules
                // The base module depends on the executable: ScanToEmail when IsScanToEmail holds,
                // otherwise ScanToPDF. Plug-ins may OR more modules in further down.
                RequestedModules = ScanToPDF.ScanToPDFModule.ScanToPDFModuleID.None;
                if (IsScanToEmail)
                {
                    RequestedModules = ScanToPDF.ScanToPDFModule.ScanToPDFModuleID.ScanToEmail;
                }
                else
                {
                    RequestedModules = ScanToPDF.ScanToPDFModule.ScanToPDFModuleID.ScanToPDF;
                }
                #endregion

                // A missing profile name falls back to "Default".
                if (string.IsNullOrEmpty(_DocumentProfileName))
                {
                    _DocumentProfileName = "Default";
                }

                // The collection is created in both modes, but only the scan-to-PDF mode loads
                // plug-ins into it. Scan-to-email keeps it empty and loads no plug-in interfaces.
                PlugInCollection = new ScanToPDFPlugInCollection(scanToPDFCore);

                if (!IsScanToEmail)
                {
                    #region load standard plugins from UserPreferences
                    // The noplugins switch skips only the standard plug-in paths. Invisible and
                    // systematic plug-ins further down still load.
                    if (StaticCommandLineArguments["noplugins"] == null)
                    {
                        PlugInCollection.LoadPlugIns(
                            ScanToPDFStaticCore.AppSettings.PlugInPaths,
                            true);
                    }
                    #endregion

                    #region load invisible plugins
                    var invisiblePlugins = scanToPDFCore.GetInvisiblePluginsFileInfos();
                    if (invisiblePlugins != null && invisiblePlugins.Count > 0)
                    {
                        foreach (var invisiblePluginFileInfo in invisiblePlugins)
                        {
                            // A listed plug-in file that does not exist is skipped silently.
                            if (invisiblePluginFileInfo.Exists)
                            {
                                PlugInCollection.LoadPlugin(
                                    invisiblePluginFileInfo.FullName,
                                    true);
                            }
                        }
                    }
                    #endregion

                    #region load systematic plugins
                    var systematicPlugins = scanToPDFCore.GetSystematicPluginsFileInfos();
                    if (systematicPlugins != null && systematicPlugins.Count > 0)
                    {
                        foreach (var systematicPluginFileInfo in systematicPlugins)
                        {
                            if (systematicPluginFileInfo.Exists)
                            {
                                PlugInCollection.LoadPlugin(
                                    systematicPluginFileInfo.FullName,
                                    true);
                            }
                        }
                    }
                    #endregion

                    #region load interface to standard plugins
                    var pluginLoadEventArgs = new PlugInLoadEventArgs(scanToPDFCore);
                    PlugInCollection.LoadPlugInInterfaces(pluginLoadEventArgs);
                    // Plug-ins add the modules they need to the requested set with a bitwise OR,
                    // so nothing already requested is lost.
                    this.RequestedModules |= pluginLoadEventArgs.RequiredModules;
                    #endregion
                }

                // Plug-in language resources are loaded only after the plug-ins themselves.
                LoadPluginsLanguageResources(this, LanguageEventArgs);

                #region Notice interested plugins before activating
                // The args are stored on the core through the ActivationEventArgs property. No
                // extra module is granted here.
                ActivationEventArgs = new ActivationEventArgs(
                    scanToPDFCore,
                    ScanToPDFLicence.SerialNo,
                    ScanToPDFLicence.FixedSerial,
                    this.RequestedModules,
                    ScanToPDF.ScanToPDFModule.ScanToPDFModuleID.None);
                // During licence loading, plug-ins can set Cancel on these args to stop the start.
                LoadScanToPDFLicence(EventTriggerId.GetActivationKey);
                #endregion

                //If plugins did not force-disable the application
                if (!this.ActivationEventArgs.Cancel)
                {
                    // Language IDs of 0 are skipped. If at least one non-zero ID remains, the
                    // language is limited to that list. When the current language has no resource
                    // file, startup fails with code -9 and an error box.
                    var fixedLids = ScanToPDFLicence.FixedLIDs;

                    if (fixedLids != null)
                    {
                        var fixedLcs = new List<Vallator.Core.Localisation.ILanguage>();

                        foreach (var itemLid in fixedLids)
                        {
                            if (itemLid != 0)
                            {
                                fixedLcs.Add(new Language(itemLid));
                            }
                        }

                        if (fixedLcs != null && fixedLcs.Count > 0)
                        {
                            var isLanguageStillPresent = languageMaster.SetFixedLanguage(fixedLcs);
                            if (!isLanguageStillPresent)
                            {
                                startupFailureCode = -9;
                                this.ActivationEventArgs.Cancel = true;
                                var abnormalTermination = string.Format("Abnormal application termination\nLanguage resource file for {0} is missing!", this.languageMaster.Language.NativeDisplayName);
                                if (TraceSwitch.TraceError)
                                {
                                    Trace.WriteLine(abnormalTermination);
                                }
                                ScanToPDFUI.MessageBoxError(abnormalTermination);
                            }
                        }
                    }
                }

                if (!this.ActivationEventArgs.Cancel)
                {
                    this.Text = Resourcer.ProductName; // for international version.
                    this.Icon = Resourcer.GetResource(ResourceMaster.ProductIconResourceId) as Icon;

                    // The toolbar images, main UI objects and scan-to-email UI are built only
                    // after a successful activation.
                    SetButtonImages();

                    BuildMainUIObjects();

                    ActOnScanToEMailUI();

                    SetDeviceUIFlag(UserPreferences.CapturePreferences.ShowDeviceUI);

                    RefreshMailUIIcon();

                    // The window state from the command line is applied after the UI exists.
                    DealWithSwitch("windowstate");

                    toolBar.Visible = true;
                    // The backing field is set so no UI refresh happens before the startup plugin
                    // event fires (the core, which the property reads, too); the property is assigned
                    // properly further down.
                    this._CurrentApplicationState = scanToPDFCore.CurrentApplicationState = ApplicationState.Idle;
                    // Plug-ins are told about startup with the state already Idle in the core and
                    // in the backing field.
                    TriggerPlugInEvent(
                    "plugInApplicationStartup",
                        plugInApplicationStartupHandler,
                        this.ActivationEventArgs,
                        EventTriggerId.AfterStartup);
                }

                // The splash screen is closed whether startup succeeded or was cancelled.
                if (splashForm != null)
                {
                    splashForm.CloseIt();
                }

                // On the first run, no licence warning is shown.
                IamOnFirstRun = scanToPDFCore.FirstTimeRun;
                if (!IamOnFirstRun)
                {
                    #region invalid license warning

                    // A warning appears only outside maintenance mode, when no plug-in handled
                    // activation and the licence is invalid. Any exception while building or
                    // showing it is swallowed.
                    if (!IsMaintenance && !ActivationEventArgs.JobDoneByPlugIn && this.InvalidLicense)
                    {
                        try
                        {
                            var wrnMsg = string.Empty;
                            var edition = this.Edition;
                            // For Standard and Demo editions, days remaining of 0 or more give the
                            // temporary warning with the count (for example 5 gives the text with
                            // 5), and a negative count gives the invalid-licence text. Other
                            // editions leave the message empty, so the plug-in and API checks
                            // below decide it.
                            switch (edition)
                            {
                                case ScanToPDFEdition.Standard:
                                case ScanToPDFEdition.Demo:
                                    {
                                        //Daily reminder
                                        var daReminder = ScanToPDFLicence.DaysRemaining;
                                        if (daReminder >= 0)
                                        {
                                            wrnMsg = Localiser.ResourceString("Licence.Temp.Warning.Text", daReminder);
                                        }
                                        else
                                        {
                                            wrnMsg = Localiser.ResourceString("Licence.Invalid.Warning.Text");
                                        }
                                    }
                                    break;
                            }

                            if (string.IsNullOrEmpty(wrnMsg) && this.InvalidLicense)
                            {
                                if (PlugInCollection.UnlicencedPlugInsCollection != null && PlugInCollection.UnlicencedPlugInsCollection.Count > 0)
                                {
                                    wrnMsg = Localiser.ResourceString("Licence.UnlicensedPlugins.Warning.Text");
                                }
                                else if (PlugInCollection.IsAPIEnabled && !IsModuleLicensed(ScanToPDFModule.ScanToPDFModuleID.ScanToPDFAPI))
                                {
                                    wrnMsg = Localiser.ResourceString("Licence.UnlicensedAPI.Warning.Text");
                                }
                            }

                            // An empty message shows no box.
                            if (wrnMsg.Length > 0)
                            {
                                ScanToPDFUI.MessageBoxWarning(wrnMsg);
                            }
                        }
                        catch
                        {
                        }
                    }
                    #endregion
                }

                // The property setter also updates the core's state and refreshes the UI.
                CurrentApplicationState = ApplicationState.Idle;

                // Only one automatic action is queued, in this order: path arguments, autostart,
                // autoscan, autoimport. For example, a file name together with autoscan queues
                // only the import.
                if (!ActivationEventArgs.Cancel)
                {
                    // Only the first matching mode is queued. Files and folders named on the
                    // command line come first, as for a second launch's command line
                    // (ScanToPDFCore.ReloadCommandLinesValues).
                    if (StaticCommandLineArguments.PathArguments.Count > 0)
                    {
                        scanToPDFCore.QueueCommand(ScanToPDFCommand.ImportSendToFiles);
                    }
                    else if (AutoStart)
                    {
                        QueueButtonClick("tbScanButton");
                    }
                    else if (AutoScan)
                    {
                        QueueButtonClick("tbScanFromSelectedDevice");
                    }
                    else if (AutoImport)
                    {
                        QueueButtonClick("tbScanFromFolder");
                    }
                }
                else
                {
                    cancelledStart = true;
                }
            }
            else
            {
                cancelledStart = true;
            }

            // For a cancelled start, the backing field is set without a UI refresh and the
            // application exits. The return keeps the window from being shown.
            if (cancelledStart)
            {
                this._CurrentApplicationState = ApplicationState.Idle;
                ExitApplication();
                return;
            }

            // In maintenance mode the window stays hidden.
            this.Visible = !IsMaintenance;
            ScanToPDFUI.RefreshClientUI();
        }


        /// <summary>
        /// Instance node for args triggered by command-line macros
        /// </summary>
        /// <param name="switchStr"></param>
        private void DealWithSwitch(string switchStr)
        {
            // Most cases check CommandLineArguments for the switch, but assign and windowstate
            // read their values from StaticCommandLineArguments. Unknown names do nothing.
            switch (switchStr)
            {
                case "foreground":
                    // A missing value converts to false, so backgroundDibs is true unless
                    // foreground=true is given. Text other than true or false throws
                    // FormatException.
                    ScanToPDFStaticCore.backgroundDibs = !Convert.ToBoolean(CommandLineArguments[switchStr]);
                    break;

                case "twainui":
                    if (CommandLineArguments[switchStr] != null)
                    {
                        // The device UI and its flag both take the StartDeviceUI value.
                        DeviceUI = this.StartDeviceUI;
                        SetDeviceUIFlag(this.StartDeviceUI);
                    }
                    break;

                case "twaindebug":
                    if (CommandLineArguments[switchStr] != null)
                    {
                        // Enables logging
                        Vallator.Core.GlobalHelper.DeleteFile("scantopdftwain.log");
                        // TWAIN logs go to the user's personal folder. LogFile(1) turns logging
                        // on, and MainFrameDisposal turns it off with LogFile(0).
                        string profolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                        Vallator.Twain.EZTwain.NativeMethods.SetLogFolder(profolder);
                        Vallator.Twain.EZTwain.NativeMethods.LogFile(1);
                    }
                    break;

                case "assign":
                    var assignExpression = StaticCommandLineArguments[switchStr];
                    if (assignExpression != null && assignExpression != string.Empty)
                    {
                        // Several assignments are separated by ';'; an entry that yields no
                        // variable or no name is skipped. They go to the core's global variables,
                        // which the expression parser reads (docinfo_ names: the PDF's information).
                        var assignExpressions = assignExpression.Split(";".ToCharArray());
                        // For example, "a=1;b=2" gives the two entries "a=1" and "b=2". A ';'
                        // inside a value splits it as well.
                        foreach (var expr in assignExpressions)
                        {
                            scanToPDFCore.GetVarFromAssignmentExpression(expr, out ScanToPDFVariable assignVar);
                            if (assignVar != null)
                            {
                                if (!string.IsNullOrEmpty(assignVar.Name))
                                {
                                    // Only the string form of the value is stored.
                                    scanToPDFCore.GlobalVars.Write(assignVar.Name, assignVar.StringValue);
                                }
                            }
                        }
                    }
                    break;

                case "windowstate":
                    if (CommandLineArguments[switchStr] != null)
                    {
                        try
                        {
                            // The parse ignores case, so "maximized" gives
                            // FormWindowState.Maximized. Text that is not a window state is
                            // ignored and the state stays as it was.
                            this.WindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), StaticCommandLineArguments[switchStr], true);
                        }
                        catch
                        {
                            // ignore it
                        }
                    }
                    break;
                case "kmaintenance":
                    if (CommandLineArguments[switchStr] != null)
                    {
                        // This only ever sets maintenance mode on. Nothing here turns it off.
                        IsMaintenance = true;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="xmlFile"></param>
        private void LoadUserPreferencesFromFile(string xmlFile)
        {
            // A null path also ends up here as skipped, because File.Exists(null) returns false.
            if (xmlFile != string.Empty && File.Exists(xmlFile))
            {
                if (TraceSwitch.TraceVerbose)
                {
                    Trace.WriteLine("userPreferences.LoadFromXMLFile(userPreferencesFilePath);");
                }
                try
                {
                    // If loading fails, the error is traced and startup continues with whatever
                    // the settings hold.
                    UserPreferences.LoadFromXMLFile(xmlFile);
                }
                catch (Exception ex)
                {
                    if (TraceSwitch.TraceError)
                    {
                        Trace.WriteLine("An unhandled exception has been thrown by trying to load file " + xmlFile + "\n" + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Attempt to restart the application.
        /// </summary>
        /// <param name="preRestartAction"></param>
        public void AttemptRestart(EventHandler preRestartAction)
        {
            // Nothing happens unless the user confirms the restart warning.
            if (ScanToPDFUI.OnRestartWarningOKDecision())
            {
                if (preRestartAction != null)
                {
                    // Invoke runs the action synchronously on the UI thread before the restart, so
                    // the form's handle must already exist.
                    this.Invoke(preRestartAction);
                }
                // Application.Restart shuts the application down and starts a new instance with
                // the same command line.
                Application.Restart();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        private bool CreateWIAControl()
        {
            var created = false;
            if (TraceSwitch.TraceVerbose)
            {
                Trace.WriteLine("CreateWIAControl()");
            }

            try
            {
                // The result is true only if both construction and InitializeIt succeed. If
                // InitializeIt throws, wiaCtrl stays assigned and MainFrameDisposal still calls
                // ReleaseDevice on it.
                wiaCtrl = new WiaCtrl(ScanToPDFUI);

                wiaCtrl.InitializeIt(
                    new EventHandler<WiaEventArgs>(WIA_DeviceConnected),
                    new EventHandler<WiaEventArgs>(WIA_DeviceDisconnected),
                    new EventHandler<WiaEventArgs>(WIA_DeviceSelected),
                    new EventHandler<WiaEventArgs>(WIA_DeviceReleased),
                    new EventHandler<WiaEventArgs>(WIA_PageScanned),
                    new EventHandler<WiaEventArgs>(WIA_BatchComplete));

                created = true;
            }
            catch (Exception ex)
            {
                if (TraceSwitch.TraceError)
                {
                    Trace.WriteLine("An unhandled exception has been thrown by OIC Wia Control: " + ex.Message);
                }
            }

            return created;
        }


        /// <summary>
        /// 
        /// </summary>
        private void MainFrameDisposal()
        {
            if (TraceSwitch.TraceVerbose)
                Trace.WriteLine("Disposing");

            // The pending scan results are dropped before the thread pools and the import thread
            // are stopped.
            if (scanAsyncResults != null)
            {
                scanAsyncResults.Clear();
                scanAsyncResults = null;
            }

            IdlenessDestructor();

            ShutDownThreadPools();

            ShutdownImportFromFolderThread();

            // Plug-ins are unloaded after the worker threads have stopped.
            if (PlugInCollection != null)
                PlugInCollection.UnloadPlugIns();

            // Removing a newly built delegate works because delegates compare equal by target and
            // method.
            plugInParametersManagement -= new EventHandler<ScanToPDF.Plugin.ParametersManagementEventArgs>(ParametersManagementHandler);

            try
            {
                // Any error while releasing the WIA device is ignored, so shutdown carries on.
                if (wiaCtrl != null)
                {
                    wiaCtrl.ReleaseDevice();
                }
            }
            catch
            {
            }
            // With only a default branch, EZTwain logging is turned off and EZTwain is shut down
            // whatever engine was in use. Errors from either call are ignored.
            switch (ImageCaptureEngine)
            {
                default:
                    #region EZTwain
                    try
                    {
                        Vallator.Twain.EZTwain.NativeMethods.LogFile(0);
                    }
                    catch
                    {
                    }

                    try
                    {
                        Vallator.Twain.EZTwain.NativeMethods.Shutdown();
                    }
                    catch
                    {
                    }
                    break;
                #endregion
            }

            ScanToPDFStaticCore.RemoveGPFErrMsgForWin98();

            if (TraceSwitch.TraceVerbose)
                Trace.WriteLine("Shutting down trace listeners");

            try
            {
                // The listeners are disposed and the list is cleared, so trace output after this
                // point reaches no listener.
                foreach (TraceListener tr in Trace.Listeners)
                {
                    tr.Dispose();
                }
            }
            catch
            {
            }

            Trace.Listeners.Clear();
        }

        /// <summary>
        /// 
        /// </summary>
        private void InitialiseHelpProvider()
        {
            // HelpNamespace is set only when there is a help file name. Without one, the provider
            // has no file to open.
            this.helpProvider = new HelpProvider();
            if (!string.IsNullOrEmpty(HelpFileName))
                helpProvider.HelpNamespace = HelpFileName;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="containerControl"></param>
        public void InitialiseHelpTopics(Control containerControl)
        {
            // Help topics come from the embedded XML resource. A null stream or bad XML throws
            // inside the try and is swallowed, leaving the controls without topics. Setting
            // XmlResolver to null stops external DTDs and entities from being fetched.
            helpProvider.SetHelpNavigator(containerControl, HelpNavigator.TableOfContents);

            using (var resTable = Resourcer.GetResource(ResourceMaster.HelpTableResourceId) as Stream)
            {
                XmlDocument topicXMLDoc = new XmlDocument();
                topicXMLDoc.XmlResolver = null;

                try
                {
                    topicXMLDoc.Load(resTable);
                    SetTopicForControl(topicXMLDoc, null, containerControl);
                    // The container itself is handled first, then each control it holds.
                    SetTopicForControlCollection(topicXMLDoc, containerControl.Controls);
                }
                catch
                {
                }
                finally
                {
                    if (resTable != null)
                    {
                        resTable.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Only the given child control gets a topic, looked up under its parent. No control
        /// collection is walked.
        /// </summary>
        public void InitialiseHelpTopics(Control parentControl, Control childControl)
        {
            helpProvider.SetHelpNavigator(parentControl, HelpNavigator.TableOfContents);

            var assembly = Assembly.GetExecutingAssembly();

            using (var resTable = Resourcer.GetResource(ResourceMaster.HelpTableResourceId) as Stream)
            {
                XmlDocument topicXMLDoc = new XmlDocument();
                topicXMLDoc.XmlResolver = null;

                try
                {
                    topicXMLDoc.Load(resTable);
                    SetTopicForControl(topicXMLDoc, parentControl, childControl);
                }
                catch
                {
                }
                finally
                {
                    if (resTable != null)
                    {
                        resTable.Close();
                    }
                }
            }
        }
        #endregion
    }
}
