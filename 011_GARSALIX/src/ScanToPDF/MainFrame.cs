/*
 * Builds the main scanning window: a hidden toolbar of split buttons above a menu strip, a split
 * pane with page thumbnails on the left and a picture viewer on the right, and a status strip with
 * a hidden progress bar. Clicks on the toolbar and its split-button items go to shared handlers,
 * and the viewer's rotate, delete and save events are sent back to the frame. One frame, created
 * on demand, serves both the window and the plug-in interface. Its core object holds the plug-in
 * collection, licence and settings, and several properties here only forward to it. Static
 * properties read command-line switches each time they are accessed.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using System.Collections.Generic;
using System.Windows.Win32API;                        // for reading DPI
using Amib.Threading;

using Vallator.Core.Localisation;
using Vallator.Gui.ThumbnailListBox;
using Vallator.Gui.PictureViewer;
using Vallator.Core.CommandLine;
using Vallator.ToolKit.Wia;

using ScanToPDF.Core;
using ScanToPDF.Plugin;

namespace ScanToPDF {
    public partial class MainFrame : Form, IScanToPDFUI, ILocalisable
    {
      private const String STR_FilterDelimitor="|";
      private const int INT_FolderExistTimeout=500;

      /// <summary>
      /// The values of these public keys match the names of the two definition fields declared
      /// further down, underscore included.
      /// </summary>
      public const String STR_ImportSourceDefinition="_ImportSourceDefinition";
      public const String STR_SaveOptionsDefinition="_SaveOptionsDefinition";

      /// <summary>
      /// WM_USER is the Windows base value (0x0400) for messages an application defines for itself.
      /// </summary>
      private const int WM_USER=1024;
      private const int SCANTOPDF_USER_MSG=1041;

      private System.ComponentModel.IContainer components;
      private System.Windows.Forms.MenuStrip mainFrameMenuStrip;
      private System.Windows.Forms.ToolStripButton tbClearButton;
      private System.Windows.Forms.ToolStripSplitButton tbSaveButton;
      private System.Windows.Forms.ToolStripMenuItem tbSaveOpButton;
      private System.Windows.Forms.ToolStripMenuItem tbSendOnlyButton;
      private System.Windows.Forms.ToolStripButton tbShowDeviceUI;
      private System.Windows.Forms.ToolStripButton tbShowMailUI;
      private System.Windows.Forms.SplitContainer mainSplitContainer;
      private System.Windows.Forms.StatusStrip statusStrip;
      private System.Windows.Forms.ToolStripStatusLabel statusStripMessage;
      private System.Windows.Forms.ToolStripProgressBar statusStripProgressBar;
      private Vallator.Gui.ThumbnailListBox.ThumbnailListBox capturedPagesthumbnailList;
      private System.Windows.Forms.ToolStripSplitButton tbScanButton;
      private System.Windows.Forms.ToolStripMenuItem tbScanFromSelectedDevice;
      private System.Windows.Forms.ToolStripMenuItem tbScanFromFolder;
      private System.Windows.Forms.ToolStripMenuItem tbScanAndSend;
      internal Vallator.Gui.PictureViewer.PictureViewer pictureViewer;
      private System.Windows.Forms.ToolStrip toolBar;
      private System.Windows.Forms.ToolStripMenuItem menuFile;
      private System.Windows.Forms.ToolStripMenuItem menuSelectDevice;
      private System.Windows.Forms.ToolStripMenuItem menuSelSrc;
      private System.Windows.Forms.ToolStripMenuItem menuSelWIADevice;
      private System.Windows.Forms.ToolStripMenuItem menuScan;
      private System.Windows.Forms.ToolStripMenuItem menuImport;
      private System.Windows.Forms.ToolStripMenuItem menuImportSingleFile;
      private System.Windows.Forms.ToolStripMenuItem menuImportFromFolder;
      private System.Windows.Forms.ToolStripMenuItem menuSave;
      private System.Windows.Forms.ToolStripMenuItem menuSend;
      private System.Windows.Forms.ToolStripMenuItem menuClear;
      private System.Windows.Forms.ToolStripMenuItem menuExit;
      private System.Windows.Forms.ToolStripMenuItem menuEdit;
      private System.Windows.Forms.ToolStripMenuItem menuShowDeviceUI;
      private System.Windows.Forms.ToolStripMenuItem menuShowMailUI;
      private System.Windows.Forms.ToolStripMenuItem menuOptions;
      private System.Windows.Forms.ToolStripMenuItem menuHelp;
      private System.Windows.Forms.ToolStripMenuItem menuShowHelp;
      private System.Windows.Forms.ToolStripMenuItem menuActivateLicences;
      private System.Windows.Forms.ToolStripMenuItem menuAbout;
      private System.Windows.Forms.ToolStripMenuItem menuOpenSaveFolder;
      private System.Windows.Forms.ToolStripMenuItem menuViewLastSavedFile;

      private String _DocumentProfileSyntax;
      
      private System.Drawing.Image theCurrentImage=null;
      private ScanToPDF.Plugin.ImageCaptureEngine _ImageCaptureEngine;

      private WiaCtrl wiaCtrl;
      
      private String externallySetPDFFilePath=null;         // holder for locally defined PDF file name
      private ApplicationState _CurrentApplicationState;

      private SplashForm splashForm=null;
      
      private LanguageEventArgs LanguageEventArgs=null;
      private bool HandleHasBeenCreated = false;
      private System.Windows.Forms.HelpProvider helpProvider;
      private int startupFailureCode = 0;

      private ImageCaptureEventArgs captureStartEvArgs;

      private ImportSourceDefinition _ImportSourceDefinition;
      private SaveOptionsDefinition _SaveOptionsDefinition;

      private Thread importFromFolderThread=null;

      private int scannedDibListPosition=0;

      private System.Windows.Forms.ToolStripMenuItem miReplacePage;
      private System.Windows.Forms.ToolStripMenuItem miCaptureReplacePageScan;
      private System.Windows.Forms.ToolStripMenuItem miCaptureReplacePageImportSingleFile;
      private System.Windows.Forms.ToolStripMenuItem miCaptureReplacePageFromFolder;
      private System.Windows.Forms.ToolStripMenuItem miCaptureInsertImages;
      private System.Windows.Forms.ToolStripMenuItem miCaptureInsertImagesScan;
      private System.Windows.Forms.ToolStripMenuItem miCaptureInsertImagesImportSingleFile;
      private System.Windows.Forms.ToolStripMenuItem miCaptureInsertImagesImportFromFolder;
      private System.Windows.Forms.ToolStripMenuItem miDeleteImages;
      private System.Windows.Forms.ToolStripMenuItem miSaveImages;
      private System.Windows.Forms.ToolStripMenuItem miSaveImagesRetain;
      private System.Windows.Forms.ToolStripMenuItem miSelectAllPages;
      private System.Windows.Forms.ToolStripMenuItem miClearSelection;
      private System.Windows.Forms.ToolStripMenuItem miRotateAntiClockwise;
      private System.Windows.Forms.ToolStripMenuItem miRotateClockwise;

      private bool doOnlySend;
      private bool UserManuallySelectedPages=false;
      private bool RetainImagesAfterSave=false;

      /// <summary>
      /// The scan pool and its list of pending results both start out null and are not created by
      /// anything shown here.
      /// </summary>
      private SmartThreadPool scanThreadPool=null;
      private List <IWorkItemResult> scanAsyncResults=null;

      //--------------------------------------------------------------------------

      public void Dispose() {
        // Runs the disposing path once, then suppresses finalization so the finalizer does not
        // repeat that cleanup.
        Dispose(true);
        GC.SuppressFinalize(this);
      }

      /// <summary>
      /// MainFrameDisposal runs only on an explicit dispose and before the designer components are
      /// released, so it can still use them. The base class is called last so the form's own
      /// teardown follows this frame's cleanup.
      /// </summary>
      protected override void Dispose(bool disposing) {
        if (disposing) {
          MainFrameDisposal();
        }
        if (disposing && components != null) {
          components.Dispose();
        }
        base.Dispose(disposing);
      }

      /// <summary>
      /// Creates every control first, then suspends layout on the toolbar, split container, panels,
      /// status strip and form. This stops each property assignment from triggering its own
      /// relayout, and layout resumes from the inner controls outward once everything is set. The
      /// toolbar starts invisible and is placed at (0,24), just under the 24-pixel-high menu strip.
      /// Panel1 is the fixed panel, so resizing the window only grows or shrinks the viewer side.
      /// </summary>
      private void InitializeComponent() {
        toolBar = new ToolStrip();
        tbScanButton = new ToolStripSplitButton();
        tbScanFromSelectedDevice = new ToolStripMenuItem();
        tbScanFromFolder = new ToolStripMenuItem();
        tbScanAndSend = new ToolStripMenuItem();
        tbClearButton = new ToolStripButton();
        tbSaveButton = new ToolStripSplitButton();
        tbSaveOpButton = new ToolStripMenuItem();
        tbSendOnlyButton = new ToolStripMenuItem();
        tbShowDeviceUI = new ToolStripButton();
        tbShowMailUI = new ToolStripButton();
        mainFrameMenuStrip = new MenuStrip();
        menuFile = new ToolStripMenuItem();
        menuSelectDevice = new ToolStripMenuItem();
        menuSelSrc = new ToolStripMenuItem();
        menuSelWIADevice = new ToolStripMenuItem();
        menuScan = new ToolStripMenuItem();
        menuImport = new ToolStripMenuItem();
        menuImportSingleFile = new ToolStripMenuItem();
        menuImportFromFolder = new ToolStripMenuItem();
        menuSend = new ToolStripMenuItem();
        menuClear = new ToolStripMenuItem();
        menuExit = new ToolStripMenuItem();
        menuShowDeviceUI = new ToolStripMenuItem();
        menuEdit = new ToolStripMenuItem();
        menuShowMailUI = new ToolStripMenuItem();
        menuOptions = new ToolStripMenuItem();
        menuHelp = new ToolStripMenuItem();
        mainSplitContainer = new SplitContainer();
        capturedPagesthumbnailList = new ThumbnailListBox();
        pictureViewer = new PictureViewer();
        statusStrip = new StatusStrip();
        statusStripMessage = new ToolStripStatusLabel();
        statusStripProgressBar = new ToolStripProgressBar();
        menuSave = new ToolStripMenuItem();
        menuOpenSaveFolder = new ToolStripMenuItem();
        menuViewLastSavedFile = new ToolStripMenuItem();
        menuShowHelp = new ToolStripMenuItem();
        menuActivateLicences = new ToolStripMenuItem();
        menuAbout = new ToolStripMenuItem();
        toolBar.SuspendLayout();
        mainSplitContainer.Panel1.SuspendLayout();
        mainSplitContainer.Panel2.SuspendLayout();
        mainSplitContainer.SuspendLayout();
        statusStrip.SuspendLayout();
        
        SuspendLayout();
        // 
        // toolBar
        // 
        toolBar.AutoSize = false;
        toolBar.BackColor = System.Drawing.SystemColors.Control;
        toolBar.CanOverflow = false;
        toolBar.Dock = DockStyle.None;
        toolBar.GripStyle = ToolStripGripStyle.Hidden;
        toolBar.ImageScalingSize = new System.Drawing.Size(32, 32);
        toolBar.Items.AddRange(new ToolStripItem[] {
                tbScanButton,
                tbClearButton,
                tbSaveButton,
                tbShowDeviceUI,
                tbShowMailUI});
        toolBar.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
        toolBar.Location = new System.Drawing.Point(0, 24);
        toolBar.Name = "toolBar";
        toolBar.Size = new System.Drawing.Size(584, 39);
        toolBar.TabIndex = 1;
        toolBar.Visible = false;
        toolBar.ItemClicked += new ToolStripItemClickedEventHandler(this.toolBar_ButtonClick);
        // 
        // tbScanButton
        // 
        tbScanButton.DropDownItems.AddRange(new ToolStripItem[] {
                tbScanFromSelectedDevice,
                tbScanFromFolder,
                tbScanAndSend});
        tbScanButton.ImageScaling = ToolStripItemImageScaling.None;
        tbScanButton.Name = "tbScanButton";
        tbScanButton.Size = new System.Drawing.Size(16, 36);
        tbScanButton.ButtonClick += new EventHandler(this.SplitButtonClick);
        // 
        // tbScanFromSelectedDevice
        // 
        tbScanFromSelectedDevice.Name = "tbScanFromSelectedDevice";
        tbScanFromSelectedDevice.Size = new System.Drawing.Size(67, 22);
        tbScanFromSelectedDevice.Click += new EventHandler(this.SplitButtonClick);
        // 
        // tbScanFromFolder
        // 
        tbScanFromFolder.Name = "tbScanFromFolder";
        tbScanFromFolder.Size = new System.Drawing.Size(67, 22);
        tbScanFromFolder.Click += new EventHandler(this.SplitButtonClick);
        // 
        // tbScanAndSend
        // 
        tbScanAndSend.Name = "tbScanAndSend";
        tbScanAndSend.Size = new System.Drawing.Size(67, 22);
        tbScanAndSend.Click += new EventHandler(this.SplitButtonClick);
        // 
        // tbClearButton
        // 
        tbClearButton.Name = "tbClearButton";
        tbClearButton.Size = new System.Drawing.Size(23, 36);
        // 
        // tbSaveButton
        // 
        tbSaveButton.DropDownItems.AddRange(new ToolStripItem[] {
                tbSaveOpButton,
                tbSendOnlyButton});
        tbSaveButton.ImageScaling = ToolStripItemImageScaling.None;
        tbSaveButton.Name = "tbSaveButton";
        tbSaveButton.Size = new System.Drawing.Size(16, 36);
        tbSaveButton.ButtonClick += new EventHandler(this.SplitButtonClick);
        // 
        // tbSaveOpButton
        // 
        tbSaveOpButton.Name = "tbSaveOpButton";
        tbSaveOpButton.Size = new System.Drawing.Size(67, 22);
        tbSaveOpButton.Click += new EventHandler(this.SplitButtonClick);
        // 
        // tbSendOnlyButton
        // 
        tbSendOnlyButton.Name = "tbSendOnlyButton";
        tbSendOnlyButton.Size = new System.Drawing.Size(67, 22);
        tbSendOnlyButton.Click += new EventHandler(this.SplitButtonClick);
        // 
        // tbShowDeviceUI
        // 
        tbShowDeviceUI.DisplayStyle = ToolStripItemDisplayStyle.Image;
        tbShowDeviceUI.Margin = new Padding(20, 1, 0, 2);
        tbShowDeviceUI.Name = "tbShowDeviceUI";
        tbShowDeviceUI.Size = new System.Drawing.Size(23, 36);
        // 
        // tbShowMailUI
        // 
        tbShowMailUI.DisplayStyle = ToolStripItemDisplayStyle.Image;
        tbShowMailUI.Name = "tbShowMailUI";
        tbShowMailUI.Size = new System.Drawing.Size(23, 36);
        // 
        // mainFrameMenuStrip
        // 
        mainFrameMenuStrip.Location = new System.Drawing.Point(0, 0);
        mainFrameMenuStrip.Name = "mainFrameMenuStrip";
        mainFrameMenuStrip.Size = new System.Drawing.Size(979, 24);
        mainFrameMenuStrip.TabIndex = 22;
        // 
        // menuFile
        // 
        menuFile.Name = "menuFile";
        menuFile.Size = new System.Drawing.Size(32, 19);
        // 
        // menuSelectDevice
        // 
        menuSelectDevice.Name = "menuSelectDevice";
        menuSelectDevice.Size = new System.Drawing.Size(32, 19);
        // 
        // menuSelSrc
        // 
        menuSelSrc.Name = "menuSelSrc";
        menuSelSrc.Size = new System.Drawing.Size(32, 19);
        // 
        // menuSelWIADevice
        // 
        menuSelWIADevice.Name = "menuSelWIADevice";
        menuSelWIADevice.Size = new System.Drawing.Size(32, 19);
        // 
        // menuScan
        // 
        menuScan.Name = "menuScan";
        menuScan.Size = new System.Drawing.Size(32, 19);
        // 
        // menuImport
        // 
        menuImport.Name = "menuImport";
        menuImport.Size = new System.Drawing.Size(32, 19);
        // 
        // menuImportSingleFile
        // 
        menuImportSingleFile.Name = "menuImportSingleFile";
        menuImportSingleFile.Size = new System.Drawing.Size(32, 19);
        // 
        // menuImportFromFolder
        // 
        menuImportFromFolder.Name = "menuImportFromFolder";
        menuImportFromFolder.Size = new System.Drawing.Size(32, 19);
        // 
        // menuSend
        // 
        menuSend.Name = "menuSend";
        menuSend.Size = new System.Drawing.Size(32, 19);
        // 
        // menuClear
        // 
        menuClear.Name = "menuClear";
        menuClear.Size = new System.Drawing.Size(32, 19);
        // 
        // menuExit
        // 
        menuExit.Name = "menuExit";
        menuExit.Size = new System.Drawing.Size(32, 19);
        // 
        // menuShowDeviceUI
        // 
        menuShowDeviceUI.Name = "menuShowDeviceUI";
        menuShowDeviceUI.Size = new System.Drawing.Size(32, 19);
        // 
        // menuEdit
        // 
        menuEdit.Name = "menuEdit";
        menuEdit.Size = new System.Drawing.Size(32, 19);
        // 
        // menuShowMailUI
        // 
        menuShowMailUI.Name = "menuShowMailUI";
        menuShowMailUI.Size = new System.Drawing.Size(32, 19);
        // 
        // menuOptions
        // 
        menuOptions.Name = "menuOptions";
        menuOptions.Size = new System.Drawing.Size(32, 19);
        // 
        // menuHelp
        // 
        menuHelp.Name = "menuHelp";
        menuHelp.Size = new System.Drawing.Size(32, 19);
        // 
        // mainSplitContainer
        // 
        mainSplitContainer.FixedPanel = FixedPanel.Panel1;
        mainSplitContainer.Location = new System.Drawing.Point(0, 27);
        mainSplitContainer.Name = "mainSplitContainer";
        // 
        // mainSplitContainer.Panel1
        // 
        mainSplitContainer.Panel1.Controls.Add(this.capturedPagesthumbnailList);
        mainSplitContainer.Panel1MinSize = 100;
        // 
        // mainSplitContainer.Panel2
        // 
        mainSplitContainer.Panel2.Controls.Add(this.pictureViewer);
        mainSplitContainer.Panel2MinSize = 50;
        mainSplitContainer.Size = new System.Drawing.Size(979, 638);
        mainSplitContainer.SplitterDistance = 146;
        mainSplitContainer.SplitterWidth = 3;
        mainSplitContainer.TabIndex = 20;
        // 
        // capturedPagesthumbnailList
        // 
        capturedPagesthumbnailList.AllowDrop = true;
        capturedPagesthumbnailList.AllowDropFile = false;
        capturedPagesthumbnailList.AllowRowReorder = true;
        capturedPagesthumbnailList.Anchor = (AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right));
        capturedPagesthumbnailList.DisplayToolTips = false;
        capturedPagesthumbnailList.DrawBatchVisualisationMargin = 0;
        capturedPagesthumbnailList.DrawImagePosition = false;
        capturedPagesthumbnailList.DrawMode = DrawMode.OwnerDrawFixed;
        capturedPagesthumbnailList.Location = new System.Drawing.Point(0, 68);
        capturedPagesthumbnailList.Name = "capturedPagesthumbnailList";
        capturedPagesthumbnailList.Size = new System.Drawing.Size(146, 511);
        capturedPagesthumbnailList.TabIndex = 8;
        // 
        // pictureViewer
        // 
        pictureViewer.BackColor = System.Drawing.SystemColors.Control;
        pictureViewer.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
        pictureViewer.Dock = DockStyle.Fill;
        pictureViewer.DoRotateBeforeEvent = true;
        pictureViewer.Image = null;
        pictureViewer.ImageBorderStyle = BorderStyle.FixedSingle;
        pictureViewer.ImageRendering = ImageRendering.WholeImage;
        pictureViewer.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
        pictureViewer.Location = new System.Drawing.Point(0, 0);
        pictureViewer.Name = "pictureViewer";
        pictureViewer.RightToLeft = RightToLeft.No;
        pictureViewer.Selectable = true;
        pictureViewer.SelectionImagePixelRectangle = new Rectangle(0, 0, 0, 0);
        pictureViewer.SelectionMode = Vallator.Gui.PictureViewer.SelectionMode.Zoom;
        pictureViewer.Size = new System.Drawing.Size(830, 638);
        pictureViewer.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        pictureViewer.TabIndex = 14;
        pictureViewer.ToolBarAttached = true;
        pictureViewer.ImageRotate += new EventHandler<ImageRotateEventArgs>(this.RespondToImageRotateFromViewer);
        pictureViewer.ImageDelete += new EventHandler(pictureViewer_ImageDelete);
        pictureViewer.ImageSave += new EventHandler(pictureViewer_ImageSave);
        // 
        // statusStrip
        // 
        statusStrip.Items.AddRange(new ToolStripItem[] {
                statusStripMessage,
                statusStripProgressBar});
        statusStrip.Location = new System.Drawing.Point(0, 668);
        statusStrip.Name = "statusStrip";
        statusStrip.Size = new System.Drawing.Size(979, 22);
        statusStrip.TabIndex = 21;
        // 
        // statusStripMessage
        // 
        statusStripMessage.DisplayStyle = ToolStripItemDisplayStyle.Text;
        statusStripMessage.Name = "statusStripMessage";
        statusStripMessage.Size = new System.Drawing.Size(964, 17);
        statusStripMessage.Spring = true;
        statusStripMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // statusStripProgressBar
        // 
        statusStripProgressBar.Name = "statusStripProgressBar";
        statusStripProgressBar.Overflow = ToolStripItemOverflow.Never;
        statusStripProgressBar.Size = new System.Drawing.Size(100, 16);
        statusStripProgressBar.Style = ProgressBarStyle.Continuous;
        statusStripProgressBar.Visible = false;
        // 
        // menuSave
        // 
        menuSave.Name = "menuSave";
        menuSave.Size = new System.Drawing.Size(32, 19);
        // 
        // menuOpenSaveFolder
        // 
        menuOpenSaveFolder.Name = "menuOpenSaveFolder";
        menuOpenSaveFolder.Size = new System.Drawing.Size(32, 19);
        // 
        // menuViewLastSavedFile
        // 
        menuViewLastSavedFile.Name = "menuViewLastSavedFile";
        menuViewLastSavedFile.Size = new System.Drawing.Size(32, 19);
        // 
        // menuShowHelp
        // 
        menuShowHelp.Name = "menuShowHelp";
        menuShowHelp.Size = new System.Drawing.Size(32, 19);
        // 
        // menuActivateLicences
        // 
        menuActivateLicences.Name = "menuActivateLicences";
        menuActivateLicences.Size = new System.Drawing.Size(32, 19);
        // 
        // menuAbout
        // 
        menuAbout.Name = "menuAbout";
        menuAbout.Size = new System.Drawing.Size(32, 19);
        // 
        // MainFrame
        // 
        AutoScaleBaseSize = new System.Drawing.Size(5, 13);
        ClientSize = new System.Drawing.Size(979, 690);
        Controls.Add(this.statusStrip);
        Controls.Add(this.mainSplitContainer);
        Controls.Add(this.mainFrameMenuStrip);
        Controls.Add(this.toolBar);
        MinimumSize = new System.Drawing.Size(400, 400);
        Name = "MainFrame";
        Closing += new System.ComponentModel.CancelEventHandler(MainFrame_Closing);
        Closed += new EventHandler(MainFrame_Closed);
        Shown += new EventHandler(this.MainFrame_Shown);
        Resize += new EventHandler(MainFrame_Resize);
        toolBar.ResumeLayout(false);
        toolBar.PerformLayout();
        mainSplitContainer.Panel1.ResumeLayout(false);
        mainSplitContainer.Panel2.ResumeLayout(false);
        mainSplitContainer.ResumeLayout(false);
        statusStrip.ResumeLayout(false);
        statusStrip.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
      }
      private bool IamOnFirstRun = true;
      /// <summary>
      /// Makes a new frame when none exists or the previous one has been disposed, for example
      /// after its window was closed, so callers never receive a disposed form.
      /// </summary>
      internal static MainFrame GetMainFrameSingleton() {
        if(theMainFrameSingleton == null || theMainFrameSingleton.IsDisposed) {
          theMainFrameSingleton=new MainFrame();
        }
        return theMainFrameSingleton;
      }
          
      /// <summary>
      /// Calling this builds the whole form on first use, because it goes through the singleton
      /// accessor.
      /// </summary>
      public static ScanToPDF.Plugin.IScanToPDF  GetScanToPDFInstance() {
        ScanToPDF.Plugin.IScanToPDF res=null;
        // The plug-in interface is served by the singleton frame's core, so plug-ins and the UI
        // share one state.
        res=GetMainFrameSingleton().scanToPDFCore;
        return res;
      }

      //-------------- Command Line Support ------------------
      
      internal static bool Unattended
      {
        get
        {
          // Convert.ToBoolean turns a null value into false. If the value is text, only "true" or
          // "false" in any letter case is accepted, and other text throws FormatException.
          return Convert.ToBoolean(StaticCommandLineArguments["unattended"]);
        }
      }

      internal static bool Silent
      {
        get
        {
          // Unattended mode implies silent mode, so either switch alone makes this true.
          return (Convert.ToBoolean(StaticCommandLineArguments["silent"])
                 || Unattended);
        }
      }

      internal static string TodaysDateSymb
      {
        get
        {
          return "-}";
        }
      }
      //--------------------------------------------------------------------------------------
      
      private bool IsMaintenance { get; set; }                                                // true if application is being maintained
      //--- Helpers ---
      private static bool SupportsTiffCreation {
        get
        {
          // Parsed from the arguments on every access, with the same Convert.ToBoolean rules as
          // the unattended switch.
          return Convert.ToBoolean(StaticCommandLineArguments["tif"]);
        }
      }

      /// <summary>
      /// Returns false only when all of these hold: the licence check flag is false, there are no
      /// unlicensed plug-ins (the collection is null or empty), and the API is either disabled or
      /// its module is licensed. Every other path returns true. For example, a valid licence plus
      /// one unlicensed plug-in reports the licence as invalid.
      /// </summary>
      private bool InvalidLicense {
        get {
          if (ScanToPDFLicence.DoesNotContainAPermanentValidLicenceNorAValidTemporaryOne == false) {
            if ((PlugInCollection.UnlicencedPlugInsCollection == null) || PlugInCollection.UnlicencedPlugInsCollection.Count <= 0)
            {
              if (PlugInCollection.IsAPIEnabled)
              {
                if (IsModuleLicensed(ScanToPDFModule.ScanToPDFModuleID.ScanToPDFAPI) == false)
                {
                  return true;
                }
              }
              return false;
            }
          }

          return true;
        }
      }

      public bool AutoFileImportMode { get; set; }

      //--------------------------------------------------------------------------------------

      public ScanToPDFPlugInCollection PlugInCollection { get { return scanToPDFCore.PlugInCollection; } private set { scanToPDFCore.PlugInCollection = value; } }
            
      //--------------------------------------------------------------------------------------

      /// <summary>
      /// Returns module(s) for which license is required for this software
      /// </summary>
      
      public ScanToPDFModule.ScanToPDFModuleID RequestedModules { get; set; }
      /// <summary>
      /// Mirrors RequestedModules and keeps no state of its own, so setting the requested modules
      /// changes this too.
      /// </summary>
      public ScanToPDFModule.ScanToPDFModuleID RequiredModules { get { return this.RequestedModules; }  }

      public System.Diagnostics.TraceSwitch TraceSwitch { get { return StaticTraceSwitch; } }

      //--------------------------------------------------------------------------------------

    
      public String ApplicationFolder { get { return ScanToPDFStaticCore.ApplicationFolder;}  }
      public String PlugInsFolder { get { return ScanToPDFStaticCore.PluginsFolder;}  }

      public String PluginsDataFolder {
        // Recomputed on every get. A non-empty redirection setting is expanded, and the expanded
        // path is used only if the expansion succeeds. On failure, an error is traced at
        // TraceError level and the plug-ins folder is used, just as when no redirection is set.
        get {
          # region Check for redirected global settings files location.           // handle redirection of plugins data folder to some other place
            String unevaluatedPluginsDataFolder = scanToPDFCore.AppSettings.UnevaluatedRedirectionPluginsDataFolder;
            if (!String.IsNullOrEmpty(unevaluatedPluginsDataFolder)) {
              string pluginsDataFolder;
              bool conversionOK = ExpandVariableExpression(unevaluatedPluginsDataFolder, out pluginsDataFolder);

              if (conversionOK) {
                return pluginsDataFolder;
              } else {
                if (TraceSwitch.TraceError) this.WriteLine("Cannot redirect global settings location to " + unevaluatedPluginsDataFolder);
              }
            }

            return PlugInsFolder;
          #endregion
        }
      }

      /// <summary>
      /// Follows any redirection, so with a redirected data folder X the profiles live in
      /// X\DocumentType instead of under the plug-ins folder.
      /// </summary>
      public String DocumentProfileSettingsFolder { get { return Path.Combine(PluginsDataFolder, "DocumentType");}  }

      public String DocumentProfileDescriptionSyntax { get { return _DocumentProfileSyntax; }
                                                        set {  _DocumentProfileSyntax = value;  }
                                                      }

      /// <summary>
      /// Any nonzero failure code reports startup as failed. The code starts at zero.
      /// </summary>
      public bool StartUpStatusOK { get { return startupFailureCode == 0; } }
      
      private String _DocumentProfileName;

      bool restartHasOccured = false;        // true if restart has occured.  It is then time to close this instance

      public MainFrame ScanToPDFUI { get { return this; } }

      public UIEventArgs UIEventArgs { get; private set; }                                              // this is the one that does the UI job

      //--------------------------------------------------------------------------------------------

      public ILocaliser Localiser { get { return this.languageMaster; } }


      //--------------------------------------------------------------------------------------------
      
      public ResourceMaster Resourcer { get { return this.resourceMaster; } }


      //--------------------------------------------------------------------------------------------
      
      private ScanToPDF.Core.ScanToPDFLicence ScanToPDFLicence { get { return scanToPDFCore.ScanToPDFLicence; } set { scanToPDFCore.ScanToPDFLicence = value; } }

      //--------------------------------------------------------------------------------------------

      public String VallatorProductName                                                                          // product name with no spaces in it
      {
        get
        {
          return Resourcer.ProductName;
        }
      }
      //--------------------------------------------------------------------------------------------

      public bool IsTerminalServerOrVMWareOrCitrixSession { get {
        // Returns false unconditionally, so anything that branches on this always takes the
        // local-desktop path.
        return false;
      } }

      public Core.CoreSettings UserPreferences { get; set; }

      /// <summary>
      /// True only when the executable matches neither the ScanToEmail nor the ScanToPDF name.
      /// </summary>
      internal static bool IsCustomProduct {
        get {
          return (!IsScanToEmail && !IsScanToPDF);
        }
      }

      internal static bool IsScanToPDF {
        // The comparison is an exact, case-sensitive string match against lowercase text, so it
        // depends on how ExeNameWithoutExtension normalises the name.
        get { return ExeNameWithoutExtension == "scantopdf"; }
      }
   }
}
