/*
 * Runs optical character recognition on captured pages in the background and lets the host wait
 * for that work before it goes on. On load it picks an engine by probing files in the plug-in
 * folder, initialises it, starts a worker pool and subscribes to the host's events. FileCapture
 * queues each captured page to the pool, where OCRProcessPage makes a 1bpp TIFF when needed, calls
 * the engine and attaches the tokens to the page. Pending results are kept per page in
 * ocrWorkItemResults. When the configured wait trigger fires, WaitUntilPlugInIdle stores the
 * invoking control and event args in fields, then starts a thread that blocks on each page's
 * result, reports progress through that control and finally posts the follow-through handler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

using Amib.Threading;

using Vallator.Win32;
using Vallator.Gui;
using Vallator.Gui.OptionsDialog;
using Vallator.Parsers;
using Vallator.ToolKit.PDF;

using ScanToPDF;
using ScanToPDF.Plugin.OCREngines;

namespace ScanToPDF.Plugin.OCRRecognition
{
	public class PlugInMain : ScanToPDFPlugInWithSettingsBase<OCRSettings, OCRSettingsPage, PlugInMain>, IScanToPDFPlugInSettings
	{
		/// <summary>
		/// Registered with the host as a function taking zero arguments; EvaluateFunction matches
		/// this name case-insensitively.
		/// </summary>
		public static readonly string STR_GetOCRText = "GetOCRText";

		private string activeString;

		private string inactiveString;

		/// <summary>
		/// Message text sent with the Start and Progress events; it stays null until a localiser is
		/// supplied.
		/// </summary>
		private string statusBarMessage;

		/// <summary>
		/// Stays null when CreateOCREngine finds no engine file; HasEngine also checks that the
		/// engine reports itself available.
		/// </summary>
		public IOCREngine ocrEngine;

		/// <summary>
		/// Created only when the engine initialises with OK, so it may be null while the plug-in is
		/// loaded.
		/// </summary>
		private SmartThreadPool ocrSmartThreadPool;
		/// <summary>
		/// One pending work item per queued page, added by FileCapture and removed by the wait
		/// thread once that page's OCR has finished.
		/// </summary>
		private Dictionary<ScanToPDFPage, IWorkItemResult> ocrWorkItemResults;

		private CheckBox uiWindowCheckBox;
		private ToolStripMenuItem PlugInMainMenuItem;
		private ToolStripMenuItem ocrOptionOnMenuItem;
		private ToolStripMenuItem ocrOptionOffMenuItem;

		/// <summary>
		/// These four fields are written by WaitUntilPlugInIdle before the wait thread starts, and
		/// are read by that thread and by InformScanToPDFofProgress.
		/// </summary>
		private bool shouldInform;
		private Control ctrlToInvoke;
		private WaitEventArgs waitEventArgs;
		private Dictionary<ScanToPDFPage, IWorkItemResult> ocrItemsToWaitFor;


		/// <summary>
		/// Sequential layout with the palette marshalled inline as 256 entries, so CreateDIBSection
		/// receives the header and colour table as one block.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
		public struct BITMAPINFO
		{
			public uint biSize;
			public int biWidth;
			public int biHeight;
			public short biPlanes;
			public short biBitCount;
			public uint biCompression;
			public uint biSizeImage;
			public int biXPelsPerMeter;
			public int biYPelsPerMeter;
			public uint biClrUsed;
			public uint biClrImportant;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst=256)]
			public uint [] cols;
		}

		/// <summary>
		/// Win32 GDI and window functions used by CopyToBpp to blit a bitmap into a palettised DIB
		/// section.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr hObject);
		
		[DllImport("user32.dll")]
		public extern static int InvalidateRect(IntPtr hwnd, IntPtr rect, int bErase) ;

		[DllImport("user32.dll")]
		public extern static IntPtr GetDC(IntPtr hwnd);
		
		[DllImport("user32.dll")]
		public extern static int ReleaseDC(IntPtr hwnd, IntPtr hdc);
		
		[DllImport("gdi32.dll")]
		extern static IntPtr CreateDIBSection(         IntPtr hdc,      ref BITMAPINFO bmi,      uint Usage,  out IntPtr bits,          IntPtr hSection,      uint dwOffset ) ;
		
		[DllImport("gdi32.dll")]
		public extern static IntPtr CreateCompatibleDC( IntPtr hdc);
		[DllImport("gdi32.dll")]
		public extern static int DeleteDC( IntPtr hdc);
		[DllImport("gdi32.dll")]
		public extern static IntPtr SelectObject( IntPtr hdc,  IntPtr hgdiobj) ;
		[DllImport("gdi32.dll")]
		public extern static int BitBlt(IntPtr hdcDst, int xDst, int yDst, int w, int h,         IntPtr hdcSrc, int xSrc, int ySrc, int rop);
		static int SRCCOPY = 13369376;
		/// <summary>
		/// Uncompressed bitmap, and a palette holding literal RGB values.
		/// </summary>
		static uint BI_RGB = 0;
		static uint DIB_RGB_COLORS = 0;

		#region initialisation
		public PlugInMain() : base(System.Reflection.Assembly.GetExecutingAssembly(), "OCRRecognition", "OCR Recognition", ScanToPDFModule.ScanToPDFModuleID.OCRPlugIn, true) {}

		public override void Load(object sender, PlugInLoadEventArgs plugInLoadEventArgs)
		{
			base.Load(sender, plugInLoadEventArgs);
			// Settings must exist before LoadPlugInSettings fills them and before BuildUIObjects
			// reads VisibleOnUI.
			PlugInSettings = new OCRSettings(this);
			LoadLanguageStrings(plugInLoadEventArgs.ScanToPDFInstance.Localiser);
			LoadPlugInSettings();
			ReloadDocumentProfile();

			// The menu items must be built before the Active setter runs further down, because
			// Active stores its state in their Checked flags.
			BuildUIObjects();

			// The pool and result dictionary are created only when an engine is found and
			// initialises with OK.
			if(CreateOCREngine())
			{
				if(ocrEngine.Initialise(PlugInSettings.Silent) == OCREngineExitCode.OK)
				{
					InitializeThreadPool();
					ocrWorkItemResults = new Dictionary<ScanToPDFPage, IWorkItemResult>();
				}
			}

			plugInLoadEventArgs.ScanToPDFInstance.plugInParametersManagement += ParametersManagement;
			plugInLoadEventArgs.ScanToPDFInstance.plugInLoadLanguageResourceManagers += LoadLanguageResourceManagers;
			plugInLoadEventArgs.ScanToPDFInstance.plugInLoadLanguageDependentResources += LoadLanguageDependentResources;
			plugInLoadEventArgs.ScanToPDFInstance.plugInDocumentProfileChanged += DocumentProfileChanged;
			plugInLoadEventArgs.ScanToPDFInstance.plugInBuildMainUI += BuildMainUI;
			plugInLoadEventArgs.ScanToPDFInstance.plugInFileCapture += FileCapture;
			plugInLoadEventArgs.ScanToPDFInstance.plugInWaitUntilIdleEvent += WaitUntilPlugInIdle;
			plugInLoadEventArgs.ScanToPDFInstance.plugInEvaluateFunction += EvaluateFunction;
			plugInLoadEventArgs.ScanToPDFInstance.FunctionDefinitions.Add(STR_GetOCRText, new FunctionDefinition(STR_GetOCRText, 0, 0));

			// The menu and checkbox stay disabled when no engine is available, but Active is still
			// set below.
			EnableMe(HasEngine);

			bool activeState = PlugInSettings.Enabled;
			// An "ocr" command-line value overrides the saved setting: "0" turns OCR off and any
			// other string turns it on. A value that isn't a string fails the cast, and the saved
			// setting is kept.
			object ocr = plugInLoadEventArgs.ScanToPDFInstance.CommandLineArguments["ocr"];
			if(ocr != null)
			{
				try
				{
					if((string)ocr == "0") activeState = false;
					else activeState = true;
				}
				catch {}
			}
			Active = activeState;
		}

		private void DocumentProfileChanged(object sender, DocumentProfileEventArgs e)
		{
			base.DocumentProfileChanged(sender, e);
			// A profile change resets the on/off state to the new profile's Enabled setting.
			Active = PlugInSettings.Enabled;
			SetUIFieldsVisibility();
		}

		public override void Unload(object sender, PlugInUnloadEventArgs plugInUnloadEventArgs)
		{
			base.Unload(sender, plugInUnloadEventArgs);

			plugInUnloadEventArgs.ScanToPDFInstance.plugInParametersManagement -= ParametersManagement;
			plugInUnloadEventArgs.ScanToPDFInstance.plugInLoadLanguageResourceManagers -= LoadLanguageResourceManagers;
			plugInUnloadEventArgs.ScanToPDFInstance.plugInLoadLanguageDependentResources -= LoadLanguageDependentResources;
			plugInUnloadEventArgs.ScanToPDFInstance.plugInDocumentProfileChanged -= DocumentProfileChanged;
			plugInUnloadEventArgs.ScanToPDFInstance.plugInBuildMainUI -= BuildMainUI;
			plugInUnloadEventArgs.ScanToPDFInstance.plugInFileCapture -= FileCapture;
			plugInUnloadEventArgs.ScanToPDFInstance.plugInWaitUntilIdleEvent -= WaitUntilPlugInIdle;
			plugInUnloadEventArgs.ScanToPDFInstance.plugInEvaluateFunction -= EvaluateFunction;

			// The pool is shut down before the engine is terminated, so the workers'
			// WorkerThreadTerminate calls come first.
			TerminateThreadPool();
			if(HasEngine) ocrEngine.Terminate();
		}

		private void LoadLanguageDependentResources(object sender, Vallator.Core.Localisation.LanguageEventArgs e)
		{
			base.LoadLanguageDependentResources(sender, e);
			LoadLanguageStrings(e.Localiser);
			this.uiWindowCheckBox.Text = e.Localiser.ResourceString("OCRRecognition.OcrCheckBox.Text");
			this.PlugInMainMenuItem.Text = e.Localiser.ResourceString("OCRRecognition.OcrMenuItem.Text");
			this.ocrOptionOnMenuItem.Text = e.Localiser.ResourceString("Standard.OnText");
			this.ocrOptionOffMenuItem.Text = e.Localiser.ResourceString("Standard.OffText");
		}

		/// <summary>
		/// A null localiser leaves the three strings unchanged.
		/// </summary>
		private void LoadLanguageStrings(Vallator.Core.Localisation.ILocaliser localiser)
		{
			if(localiser != null)
			{
				this.activeString = localiser.ResourceString("Standard.OnText");
				this.inactiveString = localiser.ResourceString("Standard.OffText");
				this.statusBarMessage = localiser.ResourceString("OCR.StatusBar.Message");
			}

		}
		#endregion

		#region created user interface management
		public PropertyPage[] PropertyPages
		{
			get
			{
				// A new settings page is built whenever the base reports the current one is no
				// longer valid.
				if(!SettingsPageValid)
				{
					PropertyPage = new OCRSettingsPage(this);
				}
				return new PropertyPage[]{PropertyPage};
			}
		}

		internal void SaveEditSettings(OCRSettings editSettings)
		{
			// Menu and checkbox visibility follow PlugInSettings.VisibleOnUI, and then the base
			// saves the edited settings.
			SetUIFieldsVisibility();
			base.SaveEditSettings(editSettings);
		}

		private void SetUIFieldsVisibility()
		{
			PlugInMainMenuItem.Visible = PlugInSettings.VisibleOnUI;
			uiWindowCheckBox.Visible = PlugInSettings.VisibleOnUI;
			ScanToPDFInstance.ScanToPDFUI.RefreshClientUI();
		}
		#endregion

		#region uiFunctions

		private void EvaluateFunction(object sender, EvaluateFunctionEventArgs e)
		{
			// A value is produced only for a non-null document with at least one page; otherwise
			// HasValue is left untouched.
			if(string.Compare(e.FunctionName, STR_GetOCRText, true) == 0)
			{
				if(e.Document != null)
				{
					if(e.Document.Count > 0)
					{
						e.HasValue = true;
						e.Value = e.Document.GetOCRPlainText();
					}
				}
			}
		}
		#endregion

		#region user interface management
		private bool ShouldPerformOCR
		{
			get{return HasEngine && Active;}
		}

		internal bool Active
		{
			// The on/off state lives in the On menu item's Checked flag, and the setter keeps the
			// Off item and the checkbox in step.
			get{return ocrOptionOnMenuItem.Checked;}
			set
			{
				ocrOptionOnMenuItem.Checked = value;
				ocrOptionOffMenuItem.Checked = !value;
				if(uiWindowCheckBox != null) uiWindowCheckBox.Checked = value;
			}
		}

		public bool HasEngine
		{
			get{return ocrEngine != null && ocrEngine.IsEngineAvailable;}
		}

		private int MillisecondsMaxTimeToOCROnePageTimeout
		{
			get
			{
				// Converts the seconds setting to milliseconds: 30 gives 30000, and 0 or a
				// negative value gives -1.
				int timeout = -1;
				// -1 means infinite timeout
				if(PlugInSettings.MaxTimeToOCROnePage > 0)
					// timeout is in seconds
					timeout = PlugInSettings.MaxTimeToOCROnePage * 1000;
				return timeout;
			}
		}

		/// <summary>
		/// Engines are tried in a fixed order and the first whose file exists and passes the size
		/// check is created. A file at or under its size limit counts as missing, so a 800-byte DLL
		/// is skipped. Returns false and leaves ocrEngine null when nothing matches.
		/// </summary>
		private bool CreateOCREngine()
		{
			FileInfo TOCR3File = new FileInfo(Path.Combine(PlugInFolder, "TOCR3.teh"));
			FileInfo TOCR32 = new FileInfo(Path.Combine(PlugInFolder, "TOCR32.teh"));
			Boolean TOCREngine3Found = (TOCR3File.Exists && TOCR3File.Length > 0) || (TOCR32.Exists && TOCR32.Length > 0);
			if(TOCREngine3Found) ocrEngine = new TOCR3(this);
			if(ocrEngine != null) return true;

			FileInfo TOCR = new FileInfo(Path.Combine(PlugInFolder, "TOCRRService.exe"));
			Boolean TOCREngineFound = TOCR.Exists && TOCR.Length > 5000;
			if(TOCREngineFound) ocrEngine = new TOCR2(this);
			if(ocrEngine != null) return true;

			FileInfo DTK = new FileInfo(Path.Combine(PlugInFolder, "DTKOCR.dll"));
			Boolean DTKEngineFound = DTK.Exists && DTK.Length > 1000;
			if(DTKEngineFound) ocrEngine = new DTKOCR(this);
			if(ocrEngine != null) return true;

			return false;
		}
		#endregion

		#region background multi-threading
		private bool InitializeThreadPool()
		{
			STPStartInfo STPInfo = new STPStartInfo();
			// Starting suspended lets the thread init and termination handlers be attached before
			// any worker thread exists; Start is called after that.
			STPInfo.StartSuspended = true;
			STPInfo.ThreadPriority = ThreadPriority.AboveNormal;
			STPInfo.MinWorkerThreads = 1;
			// At most five workers run, or fewer if the engine allows fewer: an engine maximum of
			// 8 gives 5, and 2 gives 2.
			STPInfo.MaxWorkerThreads = Math.Min(ocrEngine.MaxNumberOfWorkerThreads, 5);
			// The pages passed as work-item state belong to the host, so the pool must not dispose
			// them.
			STPInfo.DisposeOfStateObjects = false;
			
			ocrSmartThreadPool = new SmartThreadPool(STPInfo);
			ocrSmartThreadPool.OnThreadInitialization += new ThreadInitializationHandler(this.OnThreadInitialization);
			ocrSmartThreadPool.OnThreadTermination += new ThreadTerminationHandler(this.OnThreadTermination);
			ocrSmartThreadPool.Start();
			
			return true;
		}

		private void TerminateThreadPool()
		{
			if(ocrSmartThreadPool != null)
			{
				ocrSmartThreadPool.Shutdown();
				ocrSmartThreadPool.Dispose();
			}
		}

		void OnThreadInitialization()
		{
			// Each pool thread calls the engine's per-thread setup when it starts and its
			// per-thread teardown when it ends.
			if(ocrEngine != null) ocrEngine.WorkerThreadInitialise();
		}
		
		void OnThreadTermination()
		{
			if(ocrEngine != null) ocrEngine.WorkerThreadTerminate();
		}
		#endregion

		#region UI building
		private void BuildUIObjects()
		{
			// Text and labels are English placeholders until LoadLanguageDependentResources
			// replaces them.
			uiWindowCheckBox = new CheckBox();
			uiWindowCheckBox.Name = "uiWindowCheckBox";
			uiWindowCheckBox.Dock = DockStyle.Bottom;
			uiWindowCheckBox.Size = new Size(536, 20);
			uiWindowCheckBox.Visible = PlugInSettings.VisibleOnUI;
			uiWindowCheckBox.Click += ocrOptionMenuItem_Click;

			PlugInMainMenuItem = new ToolStripMenuItem("OCR"); // localised during process
			ocrOptionOnMenuItem = new ToolStripMenuItem("On"); // localised during process
			ocrOptionOnMenuItem.Click += ocrOptionMenuItem_Click;
			ocrOptionOffMenuItem = new ToolStripMenuItem("Off");// localised during process
			ocrOptionOffMenuItem.Click += ocrOptionMenuItem_Click;
			
			// add sub-menu items to plug-in menu
			PlugInMainMenuItem.DropDownItems.AddRange(new ToolStripItem[] {ocrOptionOnMenuItem, ocrOptionOffMenuItem});
		}

		private void ocrOptionMenuItem_Click(object sender, EventArgs e)
		{
			// All three controls flip the current state, whichever one is clicked.
			Active = !Active;
		}

		private void EnableMe(bool flag)
		{
			PlugInMainMenuItem.Enabled = flag;
			uiWindowCheckBox.Enabled = flag;
		}

		private void BuildMainUI(object sender, UIEventArgs e)
		{
			try
			{
				// Inserts the menu at position 2 of the host's menu strip; any failure, such as a
				// strip with fewer items, is swallowed.
				e.MenuStrip.Items.Insert(2, PlugInMainMenuItem);
			}
			catch{}
			PlugInMainMenuItem.Visible = PlugInSettings.VisibleOnUI;
			try
			{
				e.ClientAreaPanel.AddClientControls(uiWindowCheckBox);
			}
			catch{}
		}
		#endregion

		#region scheduled background process
		private void FileCapture(object sender, ImageEventArgs e)
		{
			// Queues a page only while an engine is available and OCR is on. Queuing the same page
			// twice makes Dictionary.Add throw, and that error, like one from a null pool, is only
			// traced.
			if(ShouldPerformOCR)
			{
				try 
				{
					Trace.WriteLineIf(ScanToPDFInstance.TraceSwitch.TraceVerbose,"[OCRRecognition] queuing task (filePath" + e.Page.FilePath + ")");
					IWorkItemResult wi = ocrSmartThreadPool.QueueWorkItem(new Action<ScanToPDFPage>(OCRProcessPage), e.Page);
					ocrWorkItemResults.Add(e.Page, wi);
				}
				catch(Exception ex)
				{
					Trace.WriteLineIf(ScanToPDFInstance.TraceSwitch.TraceError, "[OCRRecognition] Exception: " + ex.Message);
				}
			}
		}
		
		/// <summary>
		/// Sends progress through the host control. maxJobs of zero or less sends End synchronously
		/// with Invoke, curJob 0 sends Start, and any other value sends Progress with BeginInvoke.
		/// Calls are dropped unless a wait is in progress.
		/// </summary>
		private void InformScanToPDFofProgress(Control ctrlToInvoke, Delegate delegatedFunctionToInvoke, int curJob, int maxJobs)
		{
			if(!shouldInform) return;
			Trace.WriteLineIf(ScanToPDFInstance.TraceSwitch.TraceVerbose, "[OCRRecognition] InformScanToPDFofProgress");
			
			if(ctrlToInvoke != null && delegatedFunctionToInvoke != null)
			{
				PDFProgressEventArgs pdfProgressEventArgs = null;
				
				if(maxJobs <= 0) 
				{
					pdfProgressEventArgs = new PDFProgressEventArgs(ScanToPDFInstance, PDFProgressEventArgs.ActionType.End);
					pdfProgressEventArgs.Message = string.Empty;
					ctrlToInvoke.Invoke(delegatedFunctionToInvoke, new object[2] {this, pdfProgressEventArgs});
					return;
				}
				
				if(curJob == 0)
				{
					pdfProgressEventArgs = new PDFProgressEventArgs(
						ScanToPDFInstance,
						PDFProgressEventArgs.ActionType.Start,
						statusBarMessage,
						0, maxJobs, 0, 1);
					ctrlToInvoke.BeginInvoke(delegatedFunctionToInvoke, new object[2] {this, pdfProgressEventArgs});
				}
				else
				{
					pdfProgressEventArgs = new PDFProgressEventArgs(
						ScanToPDFInstance,
						PDFProgressEventArgs.ActionType.Progress,
						statusBarMessage,
						0, maxJobs, 
						1, curJob);
					ctrlToInvoke.BeginInvoke(delegatedFunctionToInvoke, new object[2] {this, pdfProgressEventArgs});
				}
			}
		}

		private void WaitUntilPlugInIdle(object sender, WaitEventArgs waitEventArgs)
		{
			// Only the wait trigger chosen in the settings is handled; other triggers return at
			// once.
			if(waitEventArgs.EventTriggerId != PlugInSettings.WaitTrigger) return;

			// The follow-through is taken over by this plug-in. It runs either at the end of the
			// wait thread or, when nothing is pending, through the End call below.
			waitEventArgs.FollowThrough = false;
			
			shouldInform = true;
			ctrlToInvoke = (Control)sender;
			this.waitEventArgs = waitEventArgs;
			if(ocrWorkItemResults != null)
			{
				if(ocrWorkItemResults.Count > 0)
				{
					// Waits only for pages in the active output document, or for the captured
					// pages when there is no output document.
					ScanToPDFDocument doc = waitEventArgs.ScanToPDFInstance.ActiveOutputDocument;
					if(doc == null) doc = waitEventArgs.ScanToPDFInstance.CapturedPageCollection;
					ocrItemsToWaitFor = GetWorkItemsToWaitFor(doc);
					if(ocrItemsToWaitFor != null)
					{
						if(ocrItemsToWaitFor.Count > 0)
						{
						    Trace.WriteLineIf(ScanToPDFInstance.TraceSwitch.TraceVerbose, string.Format("[OCRRecognition] Wait for {0} pages", ocrItemsToWaitFor.Count));
			                Trace.WriteLineIf(ScanToPDFInstance.TraceSwitch.TraceVerbose, "[OCRRecognition] Starting waitOCRThread");
							Thread waitOCRThread = new Thread(WaitForOCRCompletedForRequiredPages);
							waitOCRThread.Name = "OCRWait";
							// A background thread, so a pending wait does not keep the process
							// alive.
							waitOCRThread.IsBackground = true;
							waitOCRThread.Start();
							return;
						}
					}
				}
			}
			// Nothing to wait for: the End event goes straight to the follow-through handler, and
			// every pending entry is dropped.
			InformScanToPDFofProgress(ctrlToInvoke, waitEventArgs.FollowThroughFunctionEventHandler, 0, -1);
			if(ocrWorkItemResults != null) ocrWorkItemResults.Clear();
		}
		
		private Dictionary<ScanToPDFPage, IWorkItemResult> GetWorkItemsToWaitFor(ScanToPDFDocument scanToPDFDocument)
		{
			Dictionary<ScanToPDFPage, IWorkItemResult> res = new Dictionary<ScanToPDFPage, IWorkItemResult>();
			if(scanToPDFDocument != null)
			{
				// The cast requires the document to be a List<ScanToPDFPage>. Pages that were
				// never queued are skipped, and a null document gives an empty result.
				List<ScanToPDFPage> pages = (List<ScanToPDFPage>)scanToPDFDocument;
				foreach(ScanToPDFPage p in pages)
				{
					IWorkItemResult workItemResult = null;
					if(ocrWorkItemResults.TryGetValue(p, out workItemResult))
					   res.Add(p, workItemResult);
				}
			}
			return res;
		}
		
		/// <summary>
		/// Waits for each page in turn. With three pages the calls are Start(0,3) before the loop,
		/// then Start(0,3), Progress 1 and Progress 2 after each result, then End.
		/// </summary>
		private void WaitForOCRCompletedForRequiredPages()
		{
			if(ocrItemsToWaitFor != null)
			{
				int nbJobs = ocrItemsToWaitFor.Count;
				
				InformScanToPDFofProgress(ctrlToInvoke, waitEventArgs.ProgressEventHandler, 0, nbJobs);
				
				int curJob = 0;
				foreach(KeyValuePair<ScanToPDFPage, IWorkItemResult> item in ocrItemsToWaitFor)
				{
				    IWorkItemResult wir = item.Value;
				    if(wir != null)
				    {
					    Trace.WriteLineIf(ScanToPDFInstance.TraceSwitch.TraceVerbose, string.Format("[OCRRecognition] Waiting for ocr on {0}", item.Key.FilePath));
					    // Blocks this thread until the page's work item has finished on the pool.
					    wir.GetResult();
					    
					    InformScanToPDFofProgress(ctrlToInvoke, waitEventArgs.ProgressEventHandler, curJob, nbJobs);
					    
					    // Removes the entry from the main dictionary, not from ocrItemsToWaitFor,
					    // which is being enumerated.
					    if(ocrWorkItemResults.ContainsKey(item.Key))
					       ocrWorkItemResults.Remove(item.Key);
				    }
				    curJob++;
				}
			}
			
			InformScanToPDFofProgress(ctrlToInvoke, waitEventArgs.ProgressEventHandler, 0, -1);
			shouldInform = false;

			if(waitEventArgs.FollowThroughFunctionEventHandler != null)
			{
				Trace.WriteLineIf(ScanToPDFInstance.TraceSwitch.TraceVerbose, string.Format("[OCRRecognition] BeginInvoke of {0} {1}", waitEventArgs.FollowThroughFunctionEventHandler.Method, waitEventArgs.FollowThroughFunctionEventHandler.Target));
				waitEventArgs.FollowThrough = false;
				// The follow-through is posted to the UI thread with null event args, after the
				// End progress event.
				ctrlToInvoke.BeginInvoke(waitEventArgs.FollowThroughFunctionEventHandler, new object[2] {this, null});
			}
		}
		
		/// <summary>
		/// Runs on a pool thread. A page with a file is converted unless it is already a monochrome
		/// TIFF: a colour JPEG is converted, while a 1-bit TIFF is read in place.
		/// </summary>
		private void OCRProcessPage(
			ScanToPDFPage pageToOCR
			)
		{
			if(pageToOCR != null)
			{
				Trace.WriteLineIf(MainFrame.StaticTraceSwitch.TraceVerbose, string.Format("[OCRPlugIn OcrWorkTask DoWork on {0}", pageToOCR.FilePath));
				SizeF dpi;
				List<IOCRToken> ocrTokens = null;
				string plainText = null;
				string filePath = pageToOCR.FilePath;
				bool disposeTempFile = false;
				bool imageNeedsConversion = pageToOCR.HasFile;
				imageNeedsConversion = imageNeedsConversion 
					&& ((pageToOCR.FavouredImageFormat != ImageFormat.Tiff) 
					    || !pageToOCR.IsMonochrome);
				if(imageNeedsConversion)
				{
					filePath = ConvertFileForOCR(pageToOCR);
					// Only a converted file that really exists is marked for deletion, so the
					// page's own file is never removed.
					disposeTempFile = filePath != null && File.Exists(filePath);
				}

				// A failed conversion returns null, and then the engine isn't called.
				if(!string.IsNullOrEmpty(filePath))
				{
					// Uses the timeout in milliseconds, with -1 for no limit. Tokens are attached
					// only when the call returns OK and at least one token came back.
					OCREngineExitCode exitCode = 
						ocrEngine.GetOCRFromFile(
							filePath, 
							MillisecondsMaxTimeToOCROnePageTimeout, 
							PlugInSettings.OptimiseTextExtraction, 
							null,
							pageToOCR.InchesFromPixelCoordinates,
							out dpi, 
							out ocrTokens, 
							out plainText);
						
					if(exitCode == OCREngineExitCode.OK)
					{
						if(ocrTokens != null)
						{
							if(ocrTokens.Count > 0)
								pageToOCR.AddOCRTokens(ocrTokens);
						}
					}
				}

				if(disposeTempFile)
					Vallator.Core.GlobalHelper.DeleteFile(filePath);
			}
		}
		
		/// <summary>
		/// Writes a 1bpp TIFF under a random name in the temp folder and returns its path, or null
		/// if saving fails or throws. A monochrome page's own bitmap is saved as is; any other
		/// bitmap is thresholded first.
		/// </summary>
		private string ConvertFileForOCR(ScanToPDFPage pageToOCR)
		{
			// the image has to be converted to temporary 1bpp tif 
			// for else some OCR engines such as THOCR cannot process them
			string convertedFilePath = null;
			Trace.WriteLineIf(MainFrame.StaticTraceSwitch.TraceVerbose, "[OCRRecognition] ConvertingToTiff");
			string tempConvertedFilePath = Path.ChangeExtension(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), ".tif");
			Bitmap monoBitmap = pageToOCR.IsMonochrome ? pageToOCR.Bitmap : FaqCopyTo1Bpp(pageToOCR.Bitmap, PlugInSettings.Threshold);
			if(monoBitmap != null)
			{
				bool saveSuccessful = false;
				try
				{
					saveSuccessful = ScanToPDFPage.SaveToTiffFormat(monoBitmap, tempConvertedFilePath);
				}
				catch
				{
					Vallator.Core.GlobalHelper.DeleteFile(tempConvertedFilePath);
					tempConvertedFilePath = null;
				}
				// Only the thresholded copy is disposed; the page's own bitmap is left to the
				// page.
				if(!pageToOCR.IsMonochrome) monoBitmap.Dispose();
				if(saveSuccessful) convertedFilePath = tempConvertedFilePath;
			}
			
			return convertedFilePath;
		}

		private Bitmap CopyToBpp(Bitmap sourceBitmap, int bpp)
		{
			// Only 1 or 8 bits per pixel are accepted.
			if(bpp != 1 && bpp != 8) throw new System.ArgumentException("1 or 8","bpp");

			int sourceWidth  = sourceBitmap.Width, 
				sourceHeight = sourceBitmap.Height;
				
			// create DDB...
			IntPtr hBitmap = sourceBitmap.GetHbitmap();

			// lets call windows to do a monochrome palletized  dib.
    
	        BITMAPINFO bmi = new BITMAPINFO();
			bmi.biSize = 40;
			bmi.biWidth = sourceWidth;
			bmi.biHeight = sourceHeight;
			bmi.biPlanes = 1;
			bmi.biBitCount =  (short)bpp;
			bmi.biCompression = BI_RGB;
			// Row width is rounded up to a multiple of 8 pixels: width 13 and height 10 give
			// (13+7)&~7 = 16, and 16*10/8 = 20 bytes.
			bmi.biSizeImage =  (uint)(((sourceWidth+7)&0xfffffff8)*sourceHeight/8);
			bmi.biXPelsPerMeter = 1000000;
			bmi.biYPelsPerMeter  = 1000000;

			// 2 palette entries for 1bpp and 256 for 8bpp; the array is always 256 long to match
			// the marshalled size.
			uint cols = (uint)(1 << bpp);
			bmi.biClrUsed = cols;
			bmi.biClrImportant = cols;
			bmi.cols = new uint[256];
        
	        // make a b&w palette
			if(bpp == 1)
			{
				bmi.cols[0] = MAKERGB(  0,  0,  0);
				bmi.cols[1] = MAKERGB(255,255,255);
			}
			else for(int i=0;i<cols;i++)
			{
				bmi.cols[i] =  MAKERGB(i,i,i);
			}
			// create our DIB section and select the bitmap into it

			IntPtr bits;
			IntPtr hdibsection = CreateDIBSection (IntPtr.Zero, ref bmi, DIB_RGB_COLORS, out bits, IntPtr.Zero, 0);

			IntPtr sourcedc = GetDC( IntPtr.Zero );
			IntPtr sourcehdc = CreateCompatibleDC( sourcedc );
			SelectObject( sourcehdc, hBitmap );
			IntPtr hdc = CreateCompatibleDC( sourcedc );

			SelectObject( hdc, hdibsection );

			// GDI copies the source pixels into the DIB section, mapping them to the section's
			// palette.
			BitBlt(hdc, 0, 0, sourceWidth, sourceHeight, sourcehdc,0, 0, SRCCOPY);
			
			Bitmap newBitmap = Image.FromHbitmap(hdibsection);
			newBitmap.SetResolution(sourceBitmap.HorizontalResolution, sourceBitmap.VerticalResolution);
			
			// Device contexts and both bitmap handles are released after the Bitmap has been made
			// from the DIB section.
			DeleteDC(sourcehdc);
			DeleteDC(hdc);
			ReleaseDC(IntPtr.Zero,sourcedc);
			DeleteObject(hBitmap);
			DeleteObject(hdibsection);
			
			return newBitmap;
		}

		private static uint MAKERGB( int r, int g, int b )
		{ 
			// Each channel is masked to 0–255, with b in bits 0–7, r in bits 8–15 and g in bits
			// 16–23; MAKERGB(255,255,255) is 0x00FFFFFF.
			return (uint)((b&255) | ((r&255)<<8) | ((g&255)<<16));
		}
		
		/// <summary>
		/// Thresholds a bitmap into a new 1bpp indexed bitmap. Any other pixel format is first
		/// drawn into a 32bpp PArgb copy, so each pixel is four bytes in B, G, R, A order. The new
		/// bitmap starts with all bits clear, so only pixels brighter than the threshold set a bit.
		/// </summary>
		private Bitmap FaqCopyTo1Bpp(Bitmap b, float threshold) 
		{
			int w = b.Width, h = b.Height;
			Rectangle r = new Rectangle(0, 0, w, h); // for cloning
			// Make a true (!) deep copy to a known format...
			if(b.PixelFormat != PixelFormat.Format32bppPArgb)
			{
				Bitmap tmp = new Bitmap(w, h,PixelFormat.Format32bppPArgb);
				Graphics g = Graphics.FromImage(tmp);
				g.DrawImage(b, r, 0, 0, w, h, GraphicsUnit.Pixel);
				g.Dispose();
				b = tmp;
			}
			BitmapData bd = b.LockBits(r, 
				ImageLockMode.ReadOnly, 
				b.PixelFormat
				);
			Bitmap bm = new Bitmap(w, h, 
				PixelFormat.Format1bppIndexed);
			BitmapData bmd = bm.LockBits(r, 
				ImageLockMode.ReadWrite,
				bm.PixelFormat
				);

			for(int y = 0; y < h; y++)
			{
				for(int x = 0; x < w; x++)
				{
					int bitmapOffSet = 0, thresholdOffSet = 0;
					byte bitmapByte = 0, combineByte = 0;
					// Byte offset of the pixel: row start from the stride plus four bytes per
					// pixel.
					int offSet = y * bd.Stride + x * 4;
					Color colour = Color.FromArgb(
						Marshal.ReadByte(bd.Scan0, offSet + 2), //R
						Marshal.ReadByte(bd.Scan0, offSet +1),  //G
						Marshal.ReadByte(bd.Scan0, offSet)      //B
						);
	    			// GetBrightness gives 0–1, so a threshold of 0.5 sets only pixels brighter
	    			// than mid-grey; alpha is ignored.
	    			if(colour.GetBrightness() > threshold)
					{
	      				// Calculate the bitmap byte we want to change...
	      				bitmapOffSet = (y * bmd.Stride) 
		  					+ (x >> 3);
	      
		  				// Read that byte...
		  				bitmapByte = Marshal.ReadByte(bmd.Scan0,
		      				bitmapOffSet);
	      
		  				// Work our the value we need to OR with this byte...
		  				combineByte = (byte)(0x80 >> (x & 0x7));
	      
		  				// Write out the threshholded bit to the bitmap...
	      				// The byte will now be Previous byte + (already calculated OR):
		  				Marshal.WriteByte(bmd.Scan0, 
      						bitmapOffSet,
							//Combine the first (threshold) byte with the read byte...
      						(byte)(bitmapByte | combineByte));
					}
				}
			}
	  		bm.UnlockBits(bmd);
	  		b.UnlockBits(bd);
			return(bm);
		}
		#endregion scheduled background process
	}
}
