using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using System.Reflection;
using Vallator.Gui.PictureViewer;
using Vallator.Win32;
using Microsoft.Win32;
using ScanToPDF;
using ScanToPDF.Core;
using ScanToPDF.Plugin;
using Vallator.ToolKit.PDF;
using Vallator.Gui.ThumbnailListBox;
using Vallator.ToolKit;

using Vallator.Core;
using Vallator.Core.Localisation;

namespace ScanToPDF
{
	public partial class MainFrame
	{
		private void BuildMainUIObjects()
		{								
			bool isScanToEmail = IsScanToEmail;

			// The strip is emptied first so the menus can be rebuilt without duplicate entries.
			mainFrameMenuStrip.Items.Clear();
			MainMenuStrip = mainFrameMenuStrip;
            SetMenuImages();

			menuShowDeviceUI.Checked = true;

			// Sort out File menu items
			menuFile.DropDownItems.AddRange(new ToolStripItem[]{menuSelectDevice, menuScan, menuImport});

			// In scan-to-email mode, save, open-folder and last-file items are left out, and the
			// mail UI toggle is left out of the Edit menu.
			if (!isScanToEmail)
			{
				menuFile.DropDownItems.AddRange(new ToolStripItem[] {new ToolStripSeparator(), menuSave, menuSend });
			}
			menuFile.DropDownItems.AddRange(new ToolStripItem[]{new ToolStripSeparator(), menuClear});

			if (!isScanToEmail)
			{
				menuFile.DropDownItems.AddRange(new ToolStripItem[]{new ToolStripSeparator(), menuOpenSaveFolder, menuViewLastSavedFile});
			}
			menuFile.DropDownItems.AddRange(new ToolStripItem[]{new ToolStripSeparator(), menuExit});

			// Sort out Select Scanner sub-menu items
			menuSelectDevice.DropDownItems.AddRange(new ToolStripItem[]{menuSelSrc, menuSelWIADevice});
		
			// Sort out Import menu sub-menu items
			menuImport.DropDownItems.AddRange(new ToolStripItem[]{menuImportSingleFile,menuImportFromFolder});

			// Sort out Edit menu items
			menuEdit.DropDownItems.Add(menuShowDeviceUI);
				
			if (!isScanToEmail)
			{
				menuEdit.DropDownItems.AddRange(new ToolStripItem[] { menuShowMailUI});
			}
			menuEdit.DropDownItems.AddRange(new ToolStripItem[]{new ToolStripSeparator(), menuOptions});

			// Sort out Help menu items
			menuHelp.DropDownItems.AddRange(new ToolStripItem[]{menuShowHelp , menuActivateLicences, new ToolStripSeparator(), menuAbout});

			// Add all the menus
			mainFrameMenuStrip.Items.AddRange(new ToolStripItem[]{menuFile, menuEdit, menuHelp});

			// Create the client panel and add it to the client area
			clientAreaPanel = new Vallator.Gui.ClientAreaPanel();
			clientAreaPanel.Location = new Point(0,0);
			clientAreaPanel.Width =  mainSplitContainer.Panel1.Width;
			clientAreaPanel.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			clientAreaPanel.Visible = true;
			mainSplitContainer.Panel1.Controls.Add(clientAreaPanel);
			
			UIEventArgs.MenuStrip = mainFrameMenuStrip;
			UIEventArgs.ToolStrip = toolBar;
			UIEventArgs.ClientAreaPanel = clientAreaPanel;
			TriggerPlugInEvent("plugInBuildMainUI", plugInBuildMainUIHandler, UIEventArgs, EventTriggerId.BuildMainUI);

			// A plug-in sets Cancel to supply its own toolbar layout, in which case the width here
			// is left alone.
			if (!UIEventArgs.Cancel) // if not cancelled by a plug-in then use the toolbar supplied
			{
				// Align the toolbar with the width of client area
		   		toolBar.Width = ToolBarClientWidth;
			}

		}

		/// <summary>
		/// Call to resize and repostion 
		/// </summary>
		public void RefreshClientUI()
		{
			if(clientAreaPanel != null)
			{
				// As wide as the list below it (its anchoring does not follow a column laid out after it was made).
				clientAreaPanel.Width = mainSplitContainer.Panel1.Width;
				clientAreaPanel.RecalulateSize();
				// The thumbnail list fills what remains below the panel. For example, a Panel1
				// height of 600 with a measured panel height of 80 gives a list 520 high starting
				// at y = 80.
				int clientAreaPanelH = (clientAreaPanel == null) ? 0 : clientAreaPanel.MeasuredHeight;
				capturedPagesthumbnailList.Left = 0;
				capturedPagesthumbnailList.Top = clientAreaPanelH;
				capturedPagesthumbnailList.Width = mainSplitContainer.Panel1.Width;
				capturedPagesthumbnailList.Height = mainSplitContainer.Panel1.Height - clientAreaPanelH;
			}
		}

		#region event handling
		private void RespondToImageRotateFromViewer(object sender, ImageRotateEventArgs e)
		{
			ScanToPDFPage currentPage = GetCurrentPage();
			if(currentPage != null)
			{
				int currentListBoxIndex = GetIndexFromScanToPDFPage(currentPage);
				// When the viewer has already rotated its own image, that bitmap is copied onto
				// the page. Otherwise the page itself is rotated, with the direction taken from
				// whether the viewer asked for Rotate270FlipNone.
				if(pictureViewer.DoRotateBeforeEvent)
				{
					currentPage.Bitmap = pictureViewer.Image as Bitmap;
					currentPage.InvalidateThumbnail();
					capturedPagesthumbnailList.RefreshItem(currentListBoxIndex);
				}
				else
				{
					RotatePage(currentListBoxIndex, e.RotateFlipType == RotateFlipType.Rotate270FlipNone);
					AssignViewerToPage(currentPage);
				}
				capturedPagesthumbnailList.Invalidate();
				pictureViewer.Refresh();
			}
		}

		private void MainFrame_Closing(object sender, System.ComponentModel.CancelEventArgs evArgs)
		{
			// Returning true from ClearBatchCommand cancels the close and leaves the window open.
			evArgs.Cancel = ClearBatchCommand();
		}

		private void MainFrame_Closed(object sender, System.EventArgs evArgs)
		{
			// Preferences are taken from the live controls before they are saved. Swapping these
			// two lines would write out the values loaded at startup.
			FlushDisplayPreferences();
			scanToPDFCore.SaveSettings();
			// ClearBatchCommand runs again after closing, and its result is not used because the
			// close can no longer be cancelled.
			ClearBatchCommand();
			if(IamOnFirstRun)
			{
				string url = Resourcer.GetResource(ResourceMaster.FirstRunWebPageUrlKey) as string;
				if(!string.IsNullOrEmpty(url))
				{
					ScanToPDFStaticCore.VisitLink(url);
				}
			}
		}
		#endregion

		#region Host Display
		/// <summary>
		/// Sets the display preferences from the Main Frame's property values
		/// </summary>
		private void SetDisplayPreferences()
		{
			if  (TraceSwitch.TraceVerbose) WriteLine("SetDisplayPreferences();");

			// Convert.ToBoolean returns false for a missing argument. With "reset" true, only the
			// language is recorded and the window, splitter and rendering settings are left at
			// their defaults.
			bool resetToDefaultOptions = Convert.ToBoolean(StaticCommandLineArguments["reset"]);
			if(resetToDefaultOptions)
			{
				UserPreferences.UserSettings.language = Language.CurrentLanguage;
				return;
			}
			if(UserPreferences.UserSettings.windowPosition != Rectangle.Empty)
			{
				// Screen.GetBounds returns the screen containing the point (0,0). The saved
				// position is applied only when its top-left corner lies on that screen, otherwise
				// the designer position stays.
				Rectangle monitorRect = Screen.GetBounds(new Point(0, 0));
				Rectangle SavedDesktopBounds = UserPreferences.UserSettings.windowPosition;
				if(monitorRect.Contains(SavedDesktopBounds.Location))
				{
					SetDesktopBounds(SavedDesktopBounds.Left, SavedDesktopBounds.Top, SavedDesktopBounds.Width, SavedDesktopBounds.Height);
				}
			}
		
			// This setter raises an exception if the stored distance does not fit the current
			// container size.
			mainSplitContainer.SplitterDistance = UserPreferences.UserSettings.splitterPosition;
	
			// Use these preferences to ensure that the current display is updated too
			pictureViewer.ImageRendering = UserPreferences.UserSettings.imageRendering;
		}

		/// <summary>
		/// Sets the Main Frame's property values from the current display
		/// </summary>
		private void FlushDisplayPreferences()
		{											
			// Bounds are not stored while minimized, so the last normal position survives a close
			// from the taskbar.
			if(this.WindowState != FormWindowState.Minimized)
			{
				UserPreferences.UserSettings.windowPosition = this.DesktopBounds;
			}
			UserPreferences.UserSettings.splitterPosition = this.mainSplitContainer.SplitterDistance;
			UserPreferences.UserSettings.imageRendering = pictureViewer.ImageRendering;
		}
		#endregion

		#region UI Management

		/// <summary>
		/// Takes care of dispatching the UI update from anywhere
		/// </summary>
		public void RefreshUI()
		{
			// When the handle does not exist yet, DynamicInvoke runs ActualiseUI on the calling
			// thread. When the caller is off the UI thread, the call is marshalled onto the UI
			// thread with BeginInvoke. Any exception raised here is discarded.
			if((!this.HandleHasBeenCreated) || this.InvokeRequired)
			{
				try
				{
					if(this.HandleHasBeenCreated) this.BeginInvoke(new System.EventHandler<UIEventArgs>(ActualiseUI), this, UIEventArgs);
					else new System.EventHandler<UIEventArgs>(ActualiseUI).DynamicInvoke(this, UIEventArgs);
				}
				catch{}
			}
			else
			{
				ActualiseUI(this, UIEventArgs);
			}
		}

		/// <summary>
		/// Called to update the UI via the event-handler
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="evArgs"></param>
		private void ActualiseUI(object sender, UIEventArgs evArgs)
		{	
			bool isAppIdle  = (CurrentApplicationState == ApplicationState.Idle);

			evArgs.MenuStrip = mainFrameMenuStrip;
			evArgs.ToolStrip = toolBar;
	
			evArgs.AllowFileDrop = isAppIdle && UserPreferences.CapturePreferences.AllowImageFileDrop;
			evArgs.AllowDocumentProfileChange = isAppIdle;
			evArgs.AllowCapture = isAppIdle;
			// Save, send and clear need an idle application and at least one captured page. With
			// an empty list all three stay disabled.
			evArgs.AllowDocumentRelease = (isAppIdle && (capturedPagesthumbnailList.Items.Count > 0));
			evArgs.AllowClearBatch = evArgs.AllowDocumentRelease;
			// The open-folder action is enabled whenever a folder can be resolved, which does not
			// depend on the application being idle.
			evArgs.AllowOpenSaveFolder = !string.IsNullOrEmpty(GetDefaultOrLastSaveFolder());
			evArgs.AllowViewLastSavedFile = !string.IsNullOrEmpty(LastOutputFilePath);
			evArgs.AllowOptionsEditing = isAppIdle;
	
			// Plug-ins first negotiate the Allow flags and are then told the outcome. Host
			// Actualise applies whatever flags are left, so this order lets a plug-in override the
			// defaults set above.
			TriggerPlugInEvent("plugInNegotiateUIState", plugInNegotiateUIStateHandler, evArgs, EventTriggerId.NegotiateUIState);
			TriggerPlugInEvent("plugInActualiseUI", plugInActualiseUIHandler, evArgs, EventTriggerId.ActualiseUI);

			if(ScanToPDFUI != null) ScanToPDFUI.Actualise(this, evArgs);
		}

		#endregion

		#region IScanToPDF Implementation

		/// <summary>
		/// Interface for Plug-ins to cleanly shut down Scan To PDF gracefully
		/// </summary>
		public void ExitApplication()
		{
			// Pending window messages are processed before Close so that queued UI work is not
			// dropped.
			System.Windows.Forms.Application.DoEvents();
            Close();
		}
		#endregion

		#region IScanToPDFUI Implementation

		/// <summary>
		/// Maintain the host as the implementor of the IWin32Window interface for an assured parent
		/// </summary>
		public System.Windows.Forms.IWin32Window IWin32Window
		{
			get { return this; }
		}

		/// <summary>
		/// Maintain the host as the implementor of the Form-type MainWindow
		/// </summary>
		public System.Windows.Forms.Form MainWindow
		{
			get { return this; }
		}

		/// <summary>
		/// Allows directly calling the UI Actualise function to refresh button-enables/disables and whole-UI status 
		/// controls depending on the whole-UI holistic business logic
		/// </summary>
		public void Actualise()
		{
			this.Actualise(this, ScanToPDFUI.UIEventArgs);
		}

		/// <summary>
		/// Allows directly implementing the UI Actualise function to refresh button-enables/disables and whole-UI status 
		/// controls depending on the whole-UI holistic business logic
		/// </summary>
		public void Actualise(object sender, UIEventArgs evArgs)
		{
			// Manage File menu
			capturedPagesthumbnailList.AllowDropFile = evArgs.AllowFileDrop;

			menuScan.Enabled = (evArgs.AllowCapture);
			tbScanButton.Enabled = (evArgs.AllowCapture);

			menuImport.Enabled = (evArgs.AllowCapture);

			menuSave.Enabled = (evArgs.AllowDocumentRelease);
			tbSaveButton.Enabled = (evArgs.AllowDocumentRelease);

			// Both scan-only mode to email, and non-scan-only mode to email, require Send menu- and tool-bar button to be triggered
			menuSend.Enabled = (evArgs.AllowDocumentRelease);
			tbSendOnlyButton.Enabled = (evArgs.AllowDocumentRelease);

			menuOpenSaveFolder.Enabled = evArgs.AllowOpenSaveFolder;
			
			menuViewLastSavedFile.Enabled = evArgs.AllowViewLastSavedFile;
			
			menuClear.Enabled = evArgs.AllowClearBatch;
			tbClearButton.Enabled = evArgs.AllowClearBatch;

			// Manage Edit menu
			menuOptions.Enabled = evArgs.AllowOptionsEditing;

			// Activation is hidden as well as disabled when editing is not allowed.
			menuActivateLicences.Enabled = evArgs.AllowActivationKeyEditing;
			menuActivateLicences.Visible = evArgs.AllowActivationKeyEditing;
		}

		
		/// <summary>
		/// Brings Scan To PDF window to a visible state
		/// </summary>
		public void ShowWindow()
		{
			if(!this.Visible)
			{
				base.Show();
			}
			
			if(WindowState == FormWindowState.Minimized) WindowState = FormWindowState.Normal;
			
			if(!Focused) Activate();
		}

		/// <summary>
		/// Hides the Scan To PDF window but does not dispose it
		/// </summary>
		public void HideWindow()
		{
			if(Visible) Hide();
		}

		/// <summary>
		/// Property to allow plug-ins to determine the full client area of Scan To PDF
		/// window. Used, for example, to drapes the Viewer window as a non-window object
		/// </summary>
		public Size AvailableClientSize
		{
			get { return capturedPagesthumbnailList.Size; }
		}

		/// <summary>
		/// UI feedback after ordering the process to restart
		/// </summary>
		/// <returns>bool: TRUE if the process should re-start</returns>
		public bool OnRestartWarningOKDecision()
		{
			DialogResult res = ScanToPDFUI.MessageBoxWarningDialog(Localiser.ResourceString("Warning.RestartApplication", Resourcer.ProductName));
			return (res == DialogResult.Yes);
		}

		/// <summary>
		/// Display an error message
		/// </summary>
		/// <param name="message">Message to be displayed</param>
		public void MessageBoxError(IWin32Window windowHandle, string message)
		{
			if(!Silent)
			{
				// MessageBox must be shown on the UI thread, so calls from worker threads are
				// marshalled through Invoke.
				if (InvokeRequired)  {Invoke((MethodInvoker)(()=> {MessageBox.Show(windowHandle, message, Localiser.ResourceString("Error.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Hand );}));}
				else		{MessageBox.Show(windowHandle, message, Localiser.ResourceString("Error.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Hand );}
			}
		}

		/// <summary>
		/// Display an error message
		/// </summary>
		/// <param name="message">Message to be displayed</param>
		public void MessageBoxError(string message)
		{
			MessageBoxError(this, message);
		}

		/// <summary>
		/// Display a warning message
		/// </summary>
		/// <param name="message">Message to be displayed</param>
		public void MessageBoxWarning(IWin32Window windowHandle, string message)
		{
			if(!Silent)
			{
				if (InvokeRequired) {Invoke((MethodInvoker)(()=> {MessageBox.Show(windowHandle, message, Resourcer.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);}));}
				else				{MessageBox.Show(windowHandle, message, Resourcer.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);}
			}
		}

		/// <summary>
		/// Display a warning message
		/// </summary>
		/// <param name="message">Message to be displayed</param>
		public void MessageBoxWarning(string message)
		{
			MessageBoxWarning(this, message);
		}

		public DialogResult MessageBoxWarningDialog(string msg)
		{
			// When Silent is set no dialog appears and Yes is returned, so callers proceed as if
			// the user agreed.
			DialogResult dr = DialogResult.Yes;
			if(!Silent)
			{
				if (InvokeRequired) 
				{
					// Invoke waits for the delegate to finish on the UI thread, so dr holds the
					// user's answer before it is returned.
					Invoke((MethodInvoker)(()=> 
						{dr = MessageBox.Show(msg,
						Resourcer.ProductName,
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Exclamation,
						MessageBoxDefaultButton.Button1);}));
				}
				else
				{
					dr = MessageBox.Show(
						msg,
						Resourcer.ProductName,
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Exclamation,
						MessageBoxDefaultButton.Button1);
				}
			}
			return dr;
		}

		public void MessageBoxInfo(string msg, string caption)
		{
			if(!Silent)
			{
				if (InvokeRequired) 
				{
					Invoke((MethodInvoker)(()=> 
						{MessageBox.Show(msg,
						caption,
						MessageBoxButtons.OK,
						MessageBoxIcon.Asterisk);}));
				}
				else
				{
					MessageBox.Show(msg,
						caption,
						MessageBoxButtons.OK,
						MessageBoxIcon.Asterisk);
				}
			}
		}

		public string HelpFileName
		{
			get
			{
				string fileName = Resourcer.GetResource(ResourceMaster.HelpFileKey) as string;
				if(string.IsNullOrEmpty(fileName))
				{
					fileName = string.Format("{0}.chm", Resourcer.ProductName);	
				}
                // With no help file resource, the name falls back to the product name plus ".chm"
                // in the application folder.
                return Path.Combine(ScanToPDFStaticCore.ApplicationFolder, fileName);
			}
		}

		#endregion
		
		private void InitializeScannedFilesList()
		{
			if (TraceSwitch.TraceVerbose) WriteLine("InitializeScannedFilesList();");
			// Each thumbnail row is 120 pixels high.
			capturedPagesthumbnailList.ItemHeight = 120;
		}

		/// <summary>
		/// Returns the current page of the main listbox control, or null if no items
		/// or if there is no selection
		/// </summary>
		/// <returns><code>IScanToPDFPage</code>reference</returns>
		public ScanToPDFPage GetCurrentPage()
		{
			int curr = capturedPagesthumbnailList.SelectedIndex;
			if(curr == -1) return null;
			return GetPageFromThumbnailsListItem(curr);
		}

		/// <summary>
		/// Returns the page which has just been the target of a right-click
		/// event, or null if that event was not within the control, or did 
		/// not result in a selection
		/// </summary>
		/// <returns><code>IScanToPDFPage</code>reference</returns>
		public ScanToPDFPage GetHitPage()
		{
			// This returns the page from the last list click, or null when there are no capture
			// properties or the click hit no page.
			if(captureProperties != null && captureProperties.ListClickEventArgs.Page != null)
			{
				return captureProperties.ListClickEventArgs.Page;
			}
			return null;
		}

		/// <summary>
		/// Gets the SequenceNo of a ScanToPDFPage
		/// </summary>
		/// <returns>int</returns>
		private int GetIndexFromScanToPDFPage(ScanToPDFPage page)
		{
			// The counter starts at -1 so the first match returns 0. The result is a position in
			// CapturedPageCollection, and the callers use it as a list box index, which relies on
			// both lists keeping the same order.
			int i=-1;
			if(page != null)
			{
				foreach(ScanToPDFPage p in CapturedPageCollection)
				{
					i++;
					if(p == page) return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Returns a ScanToPDFPage for a given index into the thumbnails listbox
		/// </summary>
		/// <returns><code>IScanToPDFPage</code>reference</returns>
		private ScanToPDFPage GetPageFromThumbnailsListItem(int index)
		{
			ThumbnailListBoxItem item = GetThumbnailListBoxItem(index);
			return (item == null) ? null : item.Page;
		}

		/// <summary>
		/// Returns a <code>ThumbnailsListBoxItem</code>reference, or null if not found
		/// </summary>
		/// <param name="index">index from listbox view</param>
		/// <returns><code>ThumbnailsListBoxItem</code>reference</returns>
		private ThumbnailListBoxItem GetThumbnailListBoxItem(int index)
		{
			int count = capturedPagesthumbnailList.Items.Count;
			// Any index outside 0 to count-1, including -1 for no selection, yields null instead
			// of an exception.
			if(index >= 0 && count > 0 && index < count)
			{
				return (ThumbnailListBoxItem)capturedPagesthumbnailList[index];
			}
			return null;
		}

		/// <summary>
		/// Updates the PictureViewer's bitmap with the supplied page's
		/// </summary>
		private void AssignViewerToPage(ScanToPDFPage page)
		{
			try
			{
				if(page != null)
				{
					pictureViewer.Image = page.Bitmap;
				}
				else
				{
					pictureViewer.Image = null;
				}
				pictureViewer.Refresh();
				// The viewer toolbar is enabled only while an image is shown. If assignment
				// throws, the exception is swallowed and the previous viewer state stays.
				pictureViewer.ToolStrip.Enabled = (pictureViewer.Image != null);
			}
			catch(System.OutOfMemoryException)
			{
			}
			catch(Exception)
			{
			}
		}
		
		/// <summary>
		/// Gets or sets the ShowDeviceUI flag
		/// </summary>
		public bool DeviceUI
		{
			get { return UserPreferences.CapturePreferences.ShowDeviceUI; }
			set
			{
				this.UserPreferences.CapturePreferences.ShowDeviceUI = value;
				// The setter can run before the menus are built, hence the null check.
				if(menuShowDeviceUI != null) menuShowDeviceUI.Checked = value;
			}
		}

		/// <summary>
		/// Toggles the ShowDeviceUI flag
		/// </summary>
		private void ToggleDeviceUIFlag()
		{
			SetDeviceUIFlag(!UserPreferences.CapturePreferences.ShowDeviceUI);
		}

		/// <summary>
		/// Sets the ShowDeviceUI flag and tidies up the menu item and display icon - 
		/// UI feedback for the flag
		/// </summary>
		/// <param name="flag">Indicates if the Scanning/Source UI should be shown during scanning</param>
		private void SetDeviceUIFlag(bool flag)
		{
			this.DeviceUI = flag;
			if((ScanToPDFUI != null) && (ScanToPDFUI.ToolBarImages != null) && (ScanToPDFUI.ToolBarImages.Images != null))
			{
				// Image 3 is used while the device UI is on and image 4 while it is off. The list
				// must hold at least five images.
				tbShowDeviceUI.Image = ScanToPDFUI.ToolBarImages.Images[(DeviceUI) ? 3 : 4];
			}
		}

		/// <summary>
		/// Holds Mail UI flag as its a real-time setting
		/// </summary>
		public bool MailUI
		{
			get { return UserPreferences.CapturePreferences.LaunchMailClient; }
			set
			{
				UserPreferences.CapturePreferences.LaunchMailClient = value;
				RefreshMailUIIcon();
				if(menuShowMailUI != null) menuShowMailUI.Checked = value;
			}
		}

		/// <summary>
		/// Toggles the Mail UI flag
		/// </summary>
		private void ToggleMailUIFlag()
		{
			MailUI = !UserPreferences.CapturePreferences.LaunchMailClient;
		}

		/// <summary>
		/// Refreshes the display of the email-start toolbar button
		/// </summary>
		private void RefreshMailUIIcon()
		{
			if((tbShowMailUI != null) && (ScanToPDFUI.ToolBarImages != null))
			{
				// Image 6 is used while the mail client is launched and image 7 otherwise.
				tbShowMailUI.Image = ScanToPDFUI.ToolBarImages.Images[(MailUI) ? 6 : 7];
			}
		}

		/// <summary>
		/// Handles the process of saving the PDF to disk and sets flags accordingly
		/// </summary>
		public void SavePDFGroupOfPages(bool userManuallySelectedPages, bool retainImagesAfterSave)
		{
			UserManuallySelectedPages = userManuallySelectedPages;
			RetainImagesAfterSave = retainImagesAfterSave;
			// With no pages there is nothing to save, so the viewer is cleared and no wait event
			// is raised.
			if(CapturedPageCollection.Count <= 0)
			{
				AssignViewerToPage(null);
				return;
			}
			DealWithGetNextPageToDisplayEvent(CapturedPageCollection, EventTriggerId.StartOfSaveBatch);

			// Pages picked by hand go straight to the document profile decision, while a full
			// batch goes through batch separation first.
			EventHandler<ScanToPDFBaseEventArgs> nextStep = (userManuallySelectedPages)
				? new System.EventHandler<ScanToPDFBaseEventArgs>(DecideOnDocumentProfile)
				: new System.EventHandler<ScanToPDFBaseEventArgs>(BatchSeparation);

			TriggerWaitEventOrFollowThrough(EventTriggerId.WaitBeforeMetadataDialog,
									new System.EventHandler<PDFProgressEventArgs>(PlugInWaitUntilIdleProgress),
									nextStep);
		}

		#region Variable Handling
		/// <summary>
		/// Used by plug-ins to allow them to present a list of variables and a method to resolve them
		/// </summary>
		public ScanToPDFVariableCollection VariableList
		{
			get
			{
				ScanToPDFVariableCollection list = new ScanToPDFVariableCollection();
				// Add variables
				foreach(VariableDefinition vd in VariableDefinitions.Values)
				{
					list.Add(vd.DisplayName, new ScanToPDFVariable(vd.DisplayName));
				}

				// Add functions
				foreach(Vallator.Parsers.FunctionDefinition fd in FunctionDefinitions.Values)
				{
					list.Add(fd.DisplayNameWithBrackets, new ScanToPDFVariable(fd.DisplayNameWithBrackets));
				}

				return list;
			}
		}
		#endregion
		private string GetPresetPdfFilePath()
		{
			string pdfFilePath = PDFFilePath;
			// A PDF path set on the instance wins, and the command-line path is used only when
			// that is null or empty.
			if(pdfFilePath != null && pdfFilePath != string.Empty) return pdfFilePath;
			pdfFilePath = CommandLinePDFPath;
			return pdfFilePath;
		}

		private bool DoOnlySend
		{
			// Send-only mode applies when it is requested directly, when running as scan-to-email,
			// or when the capture properties ask to scan and send.
			get {  return doOnlySend || IsScanToEmail || captureProperties.ScanAndSend; }
		}

		/// <summary>
		/// Returns the folder to which output will be sent by default
		/// </summary>
		/// <returns>String</returns>
		private string GetDefaultOrLastSaveFolder()
		{ 
            string lastSaveFolder = string.Empty;

			// The chain is: local application data when only sending, then the last folder if it
			// still exists within the timeout, then the command-line default, then the save
			// options default, and finally the Personal folder.
			if (DoOnlySend)
			{
                lastSaveFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData).ToString();
            }
            else if (!string.IsNullOrEmpty(LastSaveFolder) &&
                    IOHelper.FolderExists(LastSaveFolder, INT_FolderExistTimeout))
            {
                lastSaveFolder = LastSaveFolder;
            }
            else
            {
                // Override next
                lastSaveFolder = GetCmdDefaultSaveFolder();
                if (lastSaveFolder == string.Empty)
                {
                    // Override next
                    lastSaveFolder = SaveOptionsDefinition.DefaultFolder;
                }
            }
			// Whichever source was used, an empty result falls back to the Personal folder, so the
			// method never returns an empty string.
			if(lastSaveFolder.Length == 0)
			{
                lastSaveFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString();
			}	

			return lastSaveFolder;
		}

        /// <summary>
        /// Gets a specified default output folder from the command line, if present
        /// </summary>
        /// <returns>Default output folder string if present, otherwise returns empty string</returns>
        private string GetCmdDefaultSaveFolder()
        {
            object objFolder = StaticCommandLineArguments["defaultoutputfolder"];
            if (objFolder != null)
            {
                string folder = Convert.ToString(objFolder);
                // A relative command-line folder is resolved against the application folder.
                folder = GlobalHelper.GetPathRelativeTo(folder, ScanToPDFStaticCore.ApplicationFolder);
                return folder;
            }

            return string.Empty;
        }

		private void OpenDefaultOrLastSaveFolder()
		{	
			string folder = GetDefaultOrLastSaveFolder();
			try
			{
				ScanToPDFStaticCore.ShellFolder(folder);
			}
			catch(Exception e)
			{
				string exceptionMessage = Localiser.ResourceString("Error.OpenSaveFolder", string.Empty, folder, e.Message);
				ScanToPDFUI.MessageBoxError(exceptionMessage);
				if(TraceSwitch.TraceError) WriteLine(exceptionMessage);
			}
		}

		private void ViewLastSavedFile(bool displayError)
		{
			if(!string.IsNullOrEmpty(LastOutputFilePath))
			{
				try
				{
					ViewShellDocument(Handle, LastOutputFilePath);
				}
				catch(Exception e)
				{
					string exceptionMessage = Localiser.ResourceString("Error.ViewPDFFile", LastOutputFilePath, e.Message);
					// The error is always traced when tracing allows, but it is shown to the user
					// only when displayError is true.
					if(displayError) ScanToPDFUI.MessageBoxError(exceptionMessage);
					if(TraceSwitch.TraceError) WriteLine(exceptionMessage);
				}
			}
		}

		internal static void ViewShellDocument(IntPtr wndHandle, string docPath)
		{
			Process document = new Process();
			document.StartInfo.FileName = docPath;
			// Outside Windows the shell is the desktop's opener, xdg-open (Mono's shell execute
			// does not run it).
			if(!EnvironmentHelper.IsWindows())
			{
				document.StartInfo.FileName = "xdg-open";
				document.StartInfo.Arguments = "\"" + docPath + "\"";
				document.StartInfo.UseShellExecute = false;
			}
			document.Start();
		}

		/// <summary>
		/// Event handler intent used to scupper local path-selection if set to a different route
		/// </summary>
		private void saveFileDialogFileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			string folder = SaveOptionsDefinition.DefaultFolder;
			// The restriction applies only when a default folder is configured and OnlySubFolders
			// is set.
			if(SaveOptionsDefinition.OnlySubFolders && folder.Length > 0)
			{
				// Both paths are lowercased, so the prefix test ignores case. Cancelling keeps the
				// save dialog open so the user can choose again.
				string filename = ((System.Windows.Forms.SaveFileDialog)sender).FileName.ToLower();
				if(!filename.StartsWith(folder.ToLower()))
				{
					e.Cancel = true;
					// Error message
					string errorMessage = Localiser.ResourceString("Error.SubFolder", folder);
					ScanToPDFUI.MessageBoxError(errorMessage);
				}
			}
		}

		#region Email Sending
		/// <summary>
		/// Send the specified attachment by email.
		/// </summary>
		/// <param name="attachPath">The complete file path of the PDF to attach</param>
		public bool SendEmailUsingMapi(string toAddress, string subject, string bodyText, string attachPath)
		{
			try
			{
				// The error starts as non-zero, so on a non-Windows system nothing is sent and
				// false is returned.
				long err =  1;
				if(TraceSwitch.TraceVerbose) WriteLine(string.Format("MAPISendMail: {0}", attachPath));
				if(EnvironmentHelper.IsWindows()) err = MAPI.SendMail(attachPath, toAddress ?? string.Empty);
				if(err == 0)
				{
					return true;
				}
				else
				{
					if(TraceSwitch.TraceError) WriteLine(string.Format("MAPISendMail failed with error= {0}", err));
				}
			}
			catch(Exception e)
			{
				if(TraceSwitch.TraceError) WriteLine(string.Format("MAPISendDocuments error: {0}", e.Message));
			}
			return false;
		}

		/// <summary>
		/// Opens the user's default client; for this to work it is necessary to 
		/// have at least one email client installed
		/// </summary>
		/// <param name="toAddress">recipient</param>
		/// <param name="subject">Sunject text</param>
		/// <param name="bodyText">Email text</param>
		/// <param name="attachPath">Attachment path</param>
		/// <returns>Success/fail indicator</returns>
		internal static bool SendEmailUsingMailto(string toAddress, string subject, string bodyText, string attachPath)
		{
			try
			{
				// Format mailto
				string mailtoCommand = "mailto:";
				if(toAddress != null && toAddress != string.Empty) mailtoCommand += toAddress;
				mailtoCommand += "?";
				if(subject != null && subject != string.Empty) mailtoCommand = mailtoCommand + "subject=" + subject + "&";
				if(bodyText != null && bodyText != string.Empty) mailtoCommand = mailtoCommand + "body=" + bodyText + "&";
				if(attachPath != null && attachPath != string.Empty) mailtoCommand = mailtoCommand + "Attach=" + attachPath + "&";
				// The trailing separator is removed. For example, a subject of Hi with no other
				// values gives "mailto:?subject=Hi&", which becomes "mailto:?subject=Hi".
				if(mailtoCommand.EndsWith("&")) mailtoCommand = mailtoCommand.Substring(0, mailtoCommand.Length-1);
				
				// Create new process and execute the mailto command
				if(StaticTraceSwitch.TraceVerbose) StaticWriteLine(string.Format("Launch process: {0}", mailtoCommand));
				Process process = new Process();
				process.StartInfo.FileName = mailtoCommand;
				// A mailto string is not an executable, so it only starts through the shell, which
				// hands it to the default mail client.
				process.StartInfo.UseShellExecute = true;
				process.StartInfo.RedirectStandardOutput = false;
				// Outside Windows the mail client is reached through the desktop's opener.
				if(!EnvironmentHelper.IsWindows())
				{
					process.StartInfo.FileName = "xdg-open";
					process.StartInfo.Arguments = "\"" + mailtoCommand + "\"";
					process.StartInfo.UseShellExecute = false;
				}
				process.Start();
				process.Dispose();
				return true;
			}
			catch
			{
			}
			return false;
		}
		#endregion

		#region Scanned Data Processing / Threading
		private void SetupThreadPools()
		{
			if (TraceSwitch.TraceVerbose) WriteLine("SetupThreadPools()");
			// This only creates the pool if it does not exist yet, so repeated calls keep the
			// existing pool and its pending results.
			if(scanThreadPool == null)
			{
				// The arguments are an idle timeout of 10000 ms and at most one worker thread, so
				// queued page work runs one item at a time, in the order it was added.
				scanThreadPool = new Amib.Threading.SmartThreadPool(10000, 1);
				scanAsyncResults = new System.Collections.Generic.List<Amib.Threading.IWorkItemResult>();
			}
		}

		private void ShutDownThreadPools()
		{
			if (scanThreadPool != null)
			{
				// Shutdown stops the worker thread before Dispose releases the pool. Setting the
				// field to null lets SetupThreadPools create a fresh pool later.
				scanThreadPool.Shutdown();
				scanThreadPool.Dispose();
				scanThreadPool = null;
			}
		}

		/// <summary>
		/// This callback function is called by the second thread to do a nice work in the back-end,
		/// without utilizing the resources of the thread that handles the Windows messages
		/// </summary>
		private static void ProcessDibCallback(object dibWorkTask)
		{
			((DibWorkTask)dibWorkTask).DoWork(null);
		}
		
		/// <summary>
		/// This callback function is called by the second thread to do a nice work in the back-end,
		/// without utilizing the resources of the thread that handles the Windows messages
		/// </summary>
		private static void ProcessImageCallback(object imageWorkTask)
		{
			((ImageWorkTask)imageWorkTask).DoWork(null);
		}

		/// <summary>
		/// This callback function is called by the second thread to do a nice work in the back-end,
		/// without utilizing the resources of the thread that handles the Windows messages
		/// </summary>
		private static void RefreshThumbnailCallBack(object thumbnailWorkTask)
		{
			((ThumbnailWorkTask)thumbnailWorkTask).DoWork(null);
		}

		/// <summary>
		/// Creates DibWorkTask and queues it up on a seperate thread
		/// </summary>
		private void AddDibForAsyncProcess(IntPtr hDIB, int listPosition)
		{
			try
			{
				DibWorkTask dibWorkTask = new DibWorkTask(this,
					hDIB,
					listPosition,
					capturedPagesthumbnailList.MaximumThumbNailSize,
					UserPreferences.CapturePreferences.JpegQuality,
					dibReadyCallback,
					pageReadyCallback,
					thumbnailReadyCallback,
					workCompletedCallback,
					ScanToPDFStaticCore.delayThumbnail);
				
				// If the pool has not been set up, work goes to the .NET ThreadPool instead. Those
				// items are not recorded in scanAsyncResults, so WaitForScanCompleted does not
				// wait for them.
				if (scanThreadPool != null)
				{
					scanAsyncResults.Add(scanThreadPool.QueueWorkItem(new Amib.Threading.WorkItemCallback(dibWorkTask.DoWork)));

				}
				else
				{
					ThreadPool.QueueUserWorkItem(new WaitCallback(ProcessDibCallback), dibWorkTask);
				}
			}
			catch {}
		}

		/// <summary>
		/// Creates ImageWorkTask and queues it up on a seperate thread
		/// </summary>
		private void AddBitmapFormAsyncProcess(Bitmap bm, int listPosition)
		{
			try
			{
				ImageWorkTask imageWorkTask = new ImageWorkTask(this,
					bm,
					listPosition,
					capturedPagesthumbnailList.MaximumThumbNailSize,
					UserPreferences.CapturePreferences.JpegQuality,
					pageReadyCallback,
					thumbnailReadyCallback,
					workCompletedCallback,
					ScanToPDFStaticCore.delayThumbnail);

				if (scanThreadPool != null)
				{
					scanAsyncResults.Add(scanThreadPool.QueueWorkItem(new Amib.Threading.WorkItemCallback(imageWorkTask.DoWork)));
				}
				else
				{
					ThreadPool.QueueUserWorkItem(new WaitCallback(ProcessImageCallback), imageWorkTask);
				}
			}
			catch {}
		}

		private void WaitForScanCompleted()
		{
			if (scanThreadPool != null)
			{
				if (TraceSwitch.TraceVerbose) WriteLine("WaitForScanCompleted (WaitForIdle)");
				try
				{
					// This blocks the caller until every tracked work item has finished, and any
					// exception from the wait is ignored. Clearing the list afterwards releases
					// the results, which hold the task state.
					Amib.Threading.SmartThreadPool.WaitAll(scanAsyncResults.ToArray());
				}
				catch {}
				if (TraceSwitch.TraceVerbose) WriteLine("WaitForScanCompleted (finished waiting)");
				//Wait until the thread has completed all tasks, and cancel IAsyncResults for so that memory can be freed (since they keep the state LP object).
				scanAsyncResults.Clear();
			}
			// This runs whether or not a pool exists, so capture completion is always routed
			// through the wait event.
			TriggerWaitEventOrFollowThrough(EventTriggerId.WaitBeforeCaptureComplete,
									new System.EventHandler<PDFProgressEventArgs>(PlugInWaitUntilIdleProgress),
									new System.EventHandler<ScanToPDFBaseEventArgs>(CaptureCompleted));
		}
		#endregion

		/// <summary>
		/// As this is a static function, the trace listeners should have been instantiated already before
		/// we enter here
		/// </summary>
		private static void SetupTraceListener(string debugLogFilePath)
		{
			try
			{
				// Set the trace level
				// Default setting
				StaticTraceSwitch.Level = System.Diagnostics.TraceLevel.Info;

				string preferredTraceLevel;
				// User-set preferred level
				if(StaticCommandLineArguments["tracelevel"] != null)
				{
					preferredTraceLevel = StaticCommandLineArguments["tracelevel"];
					try
					{
						// The level name is matched without regard to case. An unknown value keeps
						// the Info default.
						StaticTraceSwitch.Level = (TraceLevel)Enum.Parse(typeof(TraceLevel), preferredTraceLevel, true);
					}
					catch
					{
						// keep default
					}
				}
				
				// Handle absolute/relative path for debug log
				string absolutePath = debugLogFilePath;
				if(!Path.IsPathRooted(debugLogFilePath))
				{
					absolutePath = GlobalHelper.GetPathRelativeTo(debugLogFilePath, ScanToPDFStaticCore.ApplicationFolder);
				}

				// The log file is deleted on every start, so it only ever holds the current
				// session.
				GlobalHelper.DeleteFile(absolutePath);

				// The listener is added only once, so repeated setup does not write every line
				// twice.
				if(!Trace.Listeners.Contains(tl))
				{
					tl = new TextWriterTraceListener(absolutePath, Application.ProductName + " Log");
					Trace.Listeners.Add(tl);
				}
				// AutoFlush writes each line straight to disk, so the log is complete even if the
				// process ends abruptly.
				Trace.AutoFlush = true;
				
				// Point toolkit to trace switch
				Vallator.Images.ImageHelper.TraceSwitch.Level = StaticTraceSwitch.Level;
			}
			catch(Exception e)
			{
				// Failure to open the log is reported only when not Silent. Tracing then goes on
				// without a file listener.
				if(!Silent)
				{
					System.Windows.Forms.MessageBox.Show("Failed to open a trace stream onto: " + debugLogFilePath + " \n" + e.Message,
						ResourceMaster.StaticProductName,
						MessageBoxButtons.OK,
						MessageBoxIcon.Hand);
				}
			}

			// The startup banner records version, OS, framework, command line, user and current
			// folder, and it is written only at Info level or above.
			if (StaticTraceSwitch.TraceInfo) 
			{
				string startupMsg = string.Format("{0} v{1} Debug Log - {2} - {3}\nOS {4}\nFramework {5}\n{6} {7}\n({8} {9}) Current folder: {10}",
					Application.ProductName,
					ScanToPDFCore.ProductVersion,
					DateTime.Now,
					StaticTraceSwitch.Level,
					Environment.OSVersion,
					Environment.Version,
					Application.ExecutablePath,
					StaticCommandLineArguments.CommandLine,
					Environment.UserDomainName,
					Environment.UserName,
					Environment.CurrentDirectory);
				StaticWriteLine(startupMsg);
			}
		}
	}
}
