/*
 * Joins the WinForms main window to ScanToPDFCore. Tracing, the command line, licences, capture
 * and language loading are handed to the core, which in turn drives the window through the
 * IScanToPDFUI and IScanToPDFBatchView members here: tabs, floating controls, message boxes, file
 * dialogs, thumbnails, the viewer and numbered UI commands, each carried to the UI thread when
 * called from another thread. IResourceSupplier asks the core for images first and falls back to
 * blank bitmaps. The plug-in handler properties at the end look up each delegate by event name,
 * first in a field of the core, then in a field of this form, then in a local dictionary, so
 * subscriptions made on the form are stored on the core's delegates. Most members use
 * scanToPDFCore without a null check, so it must be set before they run.
 */
namespace ScanToPDF
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Xml;
    using Vallator.Gui.ThumbnailListBox;
    using Vallator.Core.CommandLine;
    using Vallator.Core.Localisation;
    using ScanToPDF.Core;
    using ScanToPDF.Plugin;
    using ScanToPDF.UI;
    using Vallator.ToolKit.PDF;
    using ResourceTypes = ScanToPDF.Plugin.LoadExternalResourceEventArgs.ResourceTypes;

    /// <summary>
    /// The part of MainFrame that joins it to ScanToPDFCore: the core is the plug-in host and
    /// drives this form through IScanToPDFUI; this form supplies the core with its resources.
    /// </summary>
    public partial class MainFrame : IResourceSupplier, IScanToPDFBatchView
    {
        #region Joining with the core
        /// <summary>
        /// Only GetPlugInEvent and SetPlugInEvent test this for null. While it is null, handlers go
        /// into uiPlugInEvents. Once it is set, GetPlugInEvent reads the core's field first for any
        /// name the core has, so a handler stored in the dictionary before then is no longer
        /// returned for that name.
        /// </summary>
        private ScanToPDFCore scanToPDFCore;
        /// <summary>
        /// Null means this window has no tabbed frame. Every tab member below then does nothing and
        /// returns false or null instead of throwing.
        /// </summary>
        private TabbedMainFrame tabbedMainFrame;
        /// <summary>
        /// Static access to the command line goes through this instance. Its getter uses
        /// null-conditional reads, so it gives null before the singleton or its core exists. Its
        /// setter has no such guard.
        /// </summary>
        private static MainFrame theMainFrameSingleton;
        private static TextWriterTraceListener tl;
        /// <summary>
        /// Counts the debug image batches, so their colours alternate.
        /// </summary>
        private int randBrush;

        /// <summary>
        /// The core has parsed the command line already; this window reads the same arguments.
        /// </summary>
        private void ProcessSwitches(CommandLineArguments args)
        {
            // This assignment goes through the static setter, which writes onto
            // theMainFrameSingleton's core. It reaches this window's core only when this window is
            // that singleton.
            StaticCommandLineArguments = args;
        }

        internal static CommandLineArguments StaticCommandLineArguments
        {
            // Returns null, rather than throwing, while the singleton or its core is still unset.
            get { return theMainFrameSingleton?.scanToPDFCore?.CommandLineArguments; }
            set { theMainFrameSingleton.scanToPDFCore.CommandLineArguments = value; }
        }

        /// <summary>
        /// There is one switch for the whole process, owned by the core. TraceLevel and the
        /// TraceError test in LoadSpecificAssembly both read it.
        /// </summary>
        public static System.Diagnostics.TraceSwitch StaticTraceSwitch
        {
            get { return ScanToPDFCore.StaticTraceSwitch; }
        }

        /// <summary>
        /// Writes to the core's trace, so scanToPDFCore must already be set. LoadSpecificAssembly
        /// and WriteLogMessage both come through here.
        /// </summary>
        private void WriteLine(string traceMessage)
        {
            scanToPDFCore.WriteLine(traceMessage);
        }

        /// <summary>
        /// This is the counterpart for static members, which have no core instance to write
        /// through.
        /// </summary>
        private static void StaticWriteLine(string traceMessage)
        {
            ScanToPDFCore.StaticWriteLine(traceMessage);
        }

        public bool IsRestarting { get; set; }

        /// <summary>
        /// The folder given on the command line to import from (the core reads the switch).
        /// </summary>
        private string ScanFromFileFolderPath
        {
            // This reads the value the core parsed from its own arguments. It is not cached, so it
            // reflects the core's current command line.
            get { return scanToPDFCore.ScanFromFolderArg; }
        }

        public ScanToPDFEdition Edition
        {
            // Reads the licence held in ScanToPDFLicence, which LoadScanToPDFLicence replaces, so
            // the edition changes once the licence is reloaded.
            get { return ScanToPDFLicence.Edition; }
        }

        /// <summary>
        /// The capture itself is the core's: it runs the device or import and hands each page
        /// back to this window.
        /// </summary>
        public void Scan()
        {
            // With no mode given, the capture runs as a plain scan.
            Scan(CaptureMode.Scan);
        }

        /// <summary>
        /// The capture properties set for this command (scan and send, the page clicked for an
        /// insert) go to the core with the capture.
        /// </summary>
        public void Scan(CaptureMode captureMode)
        {
            // The insert position is the clicked index only when the click carried a page, and -1
            // otherwise. For example, a click on the page at index 3 gives 3, and a toolbar scan
            // with no click gives -1. AddNewThumbnail, for instance, appends for any position
            // outside 0 to Count-1.
            int insertPosition = (captureProperties.ListClickEventArgs != null && captureProperties.ListClickEventArgs.Page != null)
                ? captureProperties.ListClickEventArgs.Index : -1;
            // The properties are set before the capture starts so the core reads this command's
            // values and not those of an earlier one.
            scanToPDFCore.CaptureProperties.Set(captureProperties.ScanAndSend, insertPosition);
            scanToPDFCore.Scan(captureMode);
        }

        private void ImportFileList(int index, string[] fileDropList)
        {
            // The index and the file list are passed to the core unchanged. The core imports the
            // files and then hands the pages back through AddNewThumbnail.
            scanToPDFCore.ImportFileList(index, fileDropList);
        }

        /// <summary>
        /// Reads the licence activations through the core; the trigger id names the step asking.
        /// </summary>
        private void LoadScanToPDFLicence(EventTriggerId eventTriggerId)
        {
            // The activations are reloaded first and then the core's licence is copied. In the
            // other order, the window would keep the licence as it stood before the reload.
            scanToPDFCore.LoadModuleActivations();
            ScanToPDFLicence = scanToPDFCore.ScanToPDFLicence;
        }

        private void ActivateLicences()
        {
            // The About form is shown modally. This call returns only when the user closes it,
            // after any activation done there.
            var aboutForm = new AboutForm(this, ScanToPDFLicence, this.PlugInCollection, false);
            aboutForm.ShowDialog(this);
        }

        private void DealWithSwitches()
        {
            // Each of the four names is passed to DealWithSwitch in this fixed order, whether or
            // not it is on the command line. ProcessCommandLineArgument, by contrast, checks that
            // the switch is present first.
            foreach (var switchStr in new[] { "foreground", "twainui", "windowstate", "assign" })
            {
                DealWithSwitch(switchStr);
            }
        }
        /// <summary>
        /// The core this window belongs to.
        /// </summary>
        internal ScanToPDFCore ScanToPDFCore
        {
            get { return scanToPDFCore; }
        }

        /// <summary>
        /// A second launch of the program hands its command line to this window (WM_COPYDATA,
        /// SingleProgramInstance.PassArguments): the core takes its switches in place of the current ones.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // Only WM_COPYDATA is handled here. All other messages fall through to the base window
            // procedure at the end.
            if (m.Msg == (int)Win32Interop.User32.WindowsMessages.COPYDATA)
            {
                // The lParam points to the sender's COPYDATASTRUCT. It is copied into a managed
                // struct so that lpData can be read.
                var copyData = (Win32Interop.User32.COPYDATASTRUCT)m.GetLParam(typeof(Win32Interop.User32.COPYDATASTRUCT));
                // The payload is read as UTF-16 text up to its first null character, so the sender
                // must pass the command line in that form.
                string commandLine = System.Runtime.InteropServices.Marshal.PtrToStringUni(copyData.lpData);
                // An empty or missing command line leaves the current arguments as they are, but
                // the message is still acknowledged below.
                if (!string.IsNullOrEmpty(commandLine))
                {
                    scanToPDFCore.UpdateCommandLineArguments(commandLine);
                }
                // A result of 1 tells the sending instance that the message was handled. The early
                // return keeps the base procedure from handling it again.
                m.Result = (IntPtr)1;
                return;
            }
            base.WndProc(ref m);
        }
        #endregion

        #region IScanToPDFUI
        public bool HasUI
        {
            // This form always has a visible UI. The core can use this to tell it apart from a UI
            // that has none.
            get { return true; }
        }

        public bool IsTerminalServerSession
        {
            // This is true when the process runs in a remote desktop session.
            get { return SystemInformation.TerminalServerSession; }
        }

        public UIType UIType
        {
            get { return UIType.WinForms; }
        }

        /// <summary>
        /// This is read from the live window state, so it is only meaningful on the UI thread.
        /// </summary>
        public bool IsMinimized
        {
            get { return WindowState == FormWindowState.Minimized; }
        }

        /// <summary>
        /// Eco mode: while the core captures, the window is not refreshed after each page.
        /// </summary>
        public bool UseRefreshEcoMode
        {
            // The preference is read on each call, so a change made in the options takes effect at
            // the next read without a restart.
            get { return UserPreferences.CapturePreferences.UseRefreshEcoMode; }
        }

        public bool AllowFileDrop
        {
            // Dropping files is switched on the thumbnail list itself, which is the only drop
            // target this property governs.
            get { return capturedPagesthumbnailList.AllowDropFile; }
            set { capturedPagesthumbnailList.AllowDropFile = value; }
        }

        /// <summary>
        /// This is set only through SetUIState, which then calls Actualise. It is not changed here
        /// in any other way.
        /// </summary>
        private ScanToPDFUIState uiState;

        public ScanToPDFUIState UIState
        {
            get { return uiState; }
        }

        public void SetUIState(ScanToPDFUIState state)
        {
            // The state is stored before Actualise runs, so Actualise sees the new value when it
            // updates the window.
            uiState = state;
            Actualise();
        }

        public bool SupportsTabbedUI
        {
            // This reports true only when a tabbed frame was given. All four tab methods below
            // depend on the same test.
            get { return tabbedMainFrame != null; }
        }

        public bool ContainsTab(string key)
        {
            // Without a tabbed frame, no tab exists.
            return tabbedMainFrame != null && tabbedMainFrame.ContainsTab(key);
        }

        public object GetTab(string key)
        {
            // Returns null both when there is no tabbed frame and when the tabbed frame returns
            // null.
            return tabbedMainFrame != null ? tabbedMainFrame.GetTab(key) : null;
        }

        public bool SelectTab(string key)
        {
            // Returns false when there is no tabbed frame, so the caller cannot tell that case
            // from an unknown key.
            return tabbedMainFrame != null && tabbedMainFrame.SelectTab(key);
        }

        public void AddTab(string key, object tab, bool selectIt)
        {
            // Without a tabbed frame, the tab is dropped without notice.
            if (tabbedMainFrame != null)
            {
                tabbedMainFrame.AddTab(key, tab, selectIt);
            }
        }

        /// <summary>
        /// A floating form or control is shown over the chosen area of this window.
        /// </summary>
        public void AttachFloatingObject(object floatingObject, UIClientArea uiClientArea)
        {
            // Any object that is not a Control is ignored without notice, and nothing is attached.
            var control = floatingObject as Control;
            if (control == null)
            {
                return;
            }
            // Windows Forms refuses to add a top-level form as a child control, so a form must
            // first be set to TopLevel false.
            var form = control as Form;
            if (form != null)
            {
                form.TopLevel = false;
            }
            // The form itself is the default area. Any UIClientArea value other than the two cases
            // below attaches the object to the whole window.
            Control area = this;
            switch (uiClientArea)
            {
                case UIClientArea.ClientPanel:
                    area = mainSplitContainer.Panel1;
                    break;
                case UIClientArea.PictureViewer:
                    area = pictureViewer;
                    break;
            }
            // The control is added last, brought in front of the children already there, and then
            // made visible, because a form that has not been shown is still hidden.
            area.Controls.Add(control);
            control.BringToFront();
            control.Visible = true;
        }

        public void DetachFloatingObject(object floatingObject)
        {
            // The control is removed from whichever parent it has, not only from the area it was
            // attached to. It is not disposed here, so the caller still owns it.
            var control = floatingObject as Control;
            if (control != null && control.Parent != null)
            {
                control.Parent.Controls.Remove(control);
            }
        }

        public object GetUIElement(UIElement uiElement)
        {
            // Each case returns a live object of this window. The ViewMenu value and any other
            // value not listed give null.
            switch (uiElement)
            {
                case UIElement.Icon:
                    return Icon;
                case UIElement.MainForm:
                    return this;
                case UIElement.MainFormHandle:
                    // Reading Handle creates the window handle if it does not exist yet.
                    return Handle;
                case UIElement.ToolStrip:
                    return toolBar;
                case UIElement.MenuStrip:
                    return mainFrameMenuStrip;
                case UIElement.FileMenu:
                    return menuFile;
                case UIElement.ClientAreaSize:
                    // This is returned boxed, as the size available for client content.
                    return AvailableClientSize;
                case UIElement.TypeOfSettingsForm:
                    // This returns the settings form's type and not an instance, so the caller
                    // creates and shows the form itself.
                    return typeof(OptionsForm);
                case UIElement.StatusAreaPanel:
                    return statusStrip;
                case UIElement.ToolBarImages:
                    return ToolBarImages;
            }
            return null;
        }

        /// <summary>
        /// Each UI event maps to a method of this window. Any other value gives null, so the caller
        /// must check before invoking.
        /// </summary>
        public EventHandler<PDFProgressEventArgs> GetProgressEventHandler(UIEvent uiEvent)
        {
            switch (uiEvent)
            {
                case UIEvent.PDFProgress:
                    return PDFBuildProgress;
                case UIEvent.WaitUntilIdleProgress:
                    return PlugInWaitUntilIdleProgress;
            }
            return null;
        }

        /// <summary>
        /// The core has loaded the strings of the language: menus and toolbar take their text.
        /// </summary>
        public void LanguageDependentResources(object sender, LanguageEventArgs languageEventArgs)
        {
            // The language strings come from the localiser in the event args. They are applied the
            // same way as in a direct call.
            LoadLanguageDependentResources(languageEventArgs.Localiser);
        }

        public void LoadLanguageDependentResources(ILocaliser localiser)
        {
            // Menus, the toolbar and the picture viewer are updated in turn from the same
            // localiser, so all three show one language.
            LoadMenuText(localiser);
            LoadToolBarText(localiser);
            pictureViewer.LoadLanguageDependentResources(localiser);
        }

        public void LoadUIElementText(ILocaliser iLocaliser, UIElement uiObject)
        {
            // ViewMenu and FileMenu reload the text of all menus, not just their own items. Values
            // other than these and ToolStrip are ignored.
            switch (uiObject)
            {
                case UIElement.ToolStrip:
                    LoadToolBarText(iLocaliser);
                    break;
                case UIElement.MenuStrip:
                case UIElement.FileMenu:
                case UIElement.ViewMenu:
                    LoadMenuText(iLocaliser);
                    break;
            }
        }

        public void ExecuteUIAction(Action action)
        {
            // When called from a worker thread, Invoke runs the action on the UI thread and blocks
            // until it finishes. An exception the action throws is raised again in the calling
            // thread.
            if (InvokeRequired)
            {
                Invoke(action);
            }
            else
            {
                action();
            }
        }

        public T ExecuteUIFunction<T>(Func<T> func)
        {
            if (InvokeRequired)
            {
                // Invoke returns the function's result as an object, so it is cast back to T.
                return (T)Invoke(func);
            }
            return func();
        }

        public void GetOutputFilePathUsingDialog(object sender, OutputPathEventArgs evArgs)
        {
            // The dialog path is used as the output path resolver that the core can hand to a
            // save.
            DecideOnOutputFilePath(sender, evArgs);
        }

        /// <summary>
        /// The output file exists: the user chooses how the new pages go into it; closing the
        /// dialog without OK cancels the save.
        /// </summary>
        public void ResolveAppendSituation(DocumentProductionEventArgs evArgs, SaveOptionsDefinition saveOptionsDefinition)
        {
            // The using block disposes the dialog only after its choices are copied into the
            // document.
            using (FileAppendDialog appendDlg = new FileAppendDialog(evArgs, saveOptionsDefinition))
            {
                // Any result other than OK, such as closing the dialog, cancels the save.
                evArgs.Cancel = (appendDlg.ShowDialog(this) != DialogResult.OK);
                // The insertion page and the append choice are copied even when the save is
                // cancelled. Whoever reads them must check Cancel first.
                evArgs.Document.InsertionPageNumber = appendDlg.InsertAfterPageNumber;
                evArgs.Document.AppendChoice = appendDlg.AppendChoice;
            }
        }

        /// <summary>
        /// The core has read new arguments: this window applies the switches it acts on.
        /// </summary>
        public void ProcessCommandLineArguments(CommandLineArguments args)
        {
            // The switches are applied again through the fixed list in DealWithSwitches, not
            // through the args passed in.
            DealWithSwitches();
        }

        public bool ProcessCommandLineArgument(string switchStr, CommandLineArguments args)
        {
            // A switch that is absent from args returns false without calling DealWithSwitch. Only
            // a present switch is acted on.
            if (args[switchStr] == null)
            {
                return false;
            }
            DealWithSwitch(switchStr);
            return true;
        }

        public bool ProcessCommandLineArgument(string switchStr, string switchValue)
        {
            // The switch is first added to the shared arguments in the form "/name=value", so
            // DealWithSwitch finds it there. For example, "assign" with "x" adds "/assign=x". This
            // overload always returns true.
            StaticCommandLineArguments.AddArgument(string.Format("/{0}={1}", switchStr, switchValue));
            DealWithSwitch(switchStr);
            return true;
        }

        public void InitialiseHelpTopics(object containerObject)
        {
            // The object is cast to Control, so a non-control argument throws an
            // InvalidCastException.
            InitialiseHelpTopics((Control)containerObject);
        }

        public void InitialiseHelpTopics(object parentObject, object childObject)
        {
            // Both objects must be controls. The cast throws an InvalidCastException for any other
            // type.
            InitialiseHelpTopics((Control)parentObject, (Control)childObject);
        }

        /// <summary>
        /// Topics from another help table (a plug-in's) are read into the help provider's table
        /// before the controls are given their topics.
        /// </summary>
        public void InitialiseHelpTopics(object parentObject, object childObject, Stream resourceStream)
        {
            var parentControl = (Control)parentObject;
            // The parent is set to open the table of contents before the table is read, so it
            // keeps that setting even if loading fails.
            helpProvider.SetHelpNavigator(parentControl, HelpNavigator.TableOfContents);
            var topicXMLDoc = new XmlDocument();
            // With no resolver set, no external resource named in the XML is fetched while the
            // document loads.
            topicXMLDoc.XmlResolver = null;
            try
            {
                // Any failure to read the stream or to match topics is swallowed. The child
                // control then simply gets no topic.
                topicXMLDoc.Load(resourceStream);
                SetTopicForControl(topicXMLDoc, parentControl, (Control)childObject);
            }
            catch
            {
            }
        }

        public void WriteLogMessage(string msg)
        {
            // Plug-in log messages go to the same trace as the window's own messages.
            WriteLine(msg);
        }

        void IScanToPDFUI.MessageBox(MessageBoxType messageBoxType, string message, string caption)
        {
            // Error and Warning messages use their own boxes and drop the caption. Every other
            // type, including Information and Normal, shows the caption.
            switch (messageBoxType)
            {
                case MessageBoxType.Error:
                    MessageBoxError(message);
                    break;
                case MessageBoxType.Warning:
                    MessageBoxWarning(message);
                    break;
                default:
                    MessageBoxInfo(message, caption);
                    break;
            }
        }

        public int MessageBoxQuestion(MessageBoxType messageBoxType, string question, string caption, MessageBoxButtonType messageBoxButtons, bool defaultToYes)
        {
            // The callers read a positive result as Yes (or OK): No and Cancel come back negative.
            if (Silent)
            {
                // In silent mode no box is shown, and the result follows the default. Using the
                // DialogResult values, Yes gives 6 and No gives -7.
                return defaultToYes ? (int)DialogResult.Yes : -(int)DialogResult.No;
            }
            // Question is the icon for any message type that is not listed below.
            var icon = MessageBoxIcon.Question;
            switch (messageBoxType)
            {
                case MessageBoxType.Error:
                    icon = MessageBoxIcon.Error;
                    break;
                case MessageBoxType.Warning:
                    icon = MessageBoxIcon.Warning;
                    break;
                case MessageBoxType.Information:
                    icon = MessageBoxIcon.Information;
                    break;
                case MessageBoxType.Normal:
                    icon = MessageBoxIcon.None;
                    break;
            }
            // The button set is matched by enum name. A MessageBoxButtonType name that
            // MessageBoxButtons lacks makes Enum.Parse throw an ArgumentException.
            var buttons = (MessageBoxButtons)Enum.Parse(typeof(MessageBoxButtons), messageBoxButtons.ToString());
            // The first button is the default for a Yes answer, otherwise the second. For YesNo,
            // the second button is No.
            var defaultButton = defaultToYes ? MessageBoxDefaultButton.Button1 : MessageBoxDefaultButton.Button2;
            // ExecuteUIFunction lets worker threads ask a question. The box is then shown and
            // answered on the UI thread.
            var result = ExecuteUIFunction(() => System.Windows.Forms.MessageBox.Show(this, question, caption, buttons, icon, defaultButton));
            // The result is signed so that callers only need to test it for a positive value. For
            // example, OK gives 1, Yes gives 6, Cancel gives -2 and No gives -7.
            return (result == DialogResult.Yes || result == DialogResult.OK) ? (int)result : -(int)result;
        }

        public string OpenFileDialogBrowseForFile(string caption, string filter, string initialDirectory)
        {
            var files = BrowseForFiles(caption, filter, initialDirectory, false);
            // A cancelled dialog or silent mode gives an empty string, not null.
            return files.Length > 0 ? files[0] : string.Empty;
        }

        public string[] OpenFileDialogBrowseForFiles(string caption, string filter, string initialDirectory)
        {
            return BrowseForFiles(caption, filter, initialDirectory, true);
        }

        private string[] BrowseForFiles(string caption, string filter, string initialDirectory, bool multiselect)
        {
            if (Silent)
            {
                // In silent mode no dialog opens and the result is an empty array, as if the user
                // had cancelled.
                return new string[0];
            }
            // The dialog is disposed when the block ends, after its file names have been copied.
            using (var ofd = new OpenFileDialog())
            {
                ofd.Title = caption;
                ofd.Filter = filter;
                ofd.InitialDirectory = initialDirectory;
                ofd.Multiselect = multiselect;
                // FileNames is used for both modes. In single-selection mode it holds the one
                // chosen path.
                return ofd.ShowDialog(this) == DialogResult.OK ? ofd.FileNames : new string[0];
            }
        }

        public bool HasSelectedPages
        {
            // This is true when at least one thumbnail is selected.
            get { return capturedPagesthumbnailList.SelectedIndices.Count > 0; }
        }

        public List<ScanToPDFPage> GetSelectedPages(bool getUnselected = false)
        {
            var pages = new List<ScanToPDFPage>();
            // Every thumbnail is visited in list order, and the pages keep that order.
            for (int index = 0; index < capturedPagesthumbnailList.Items.Count; index++)
            {
                // A thumbnail is taken when its selection state differs from the flag. For
                // example, with items 0 to 3 and items 1 and 3 selected, false gives pages 1 and
                // 3, and true gives pages 0 and 2.
                if (capturedPagesthumbnailList.GetSelected(index) != getUnselected)
                {
                    pages.Add(GetPageFromThumbnailsListItem(index));
                }
            }
            return pages;
        }

        public IScanToPDFBatchView MainView
        {
            // The main window is the batch view that the core updates.
            get { return this; }
        }
        #endregion

        #region IScanToPDFBatchView
        public bool AddNewThumbnail(int position, ScanToPDFPage scanToPDFPage)
        {
            // When the list cannot make an item for the page, false is returned and nothing is
            // added.
            ThumbnailListBoxItem item = capturedPagesthumbnailList.CreateItem(scanToPDFPage);
            if (item == null)
            {
                return false;
            }
            // An in-range position inserts the item before the item at that index. For example,
            // with 5 items, position 2 moves the old item 2 to index 3. Both -1 and 5 append at
            // the end.
            if (position > -1 && position < capturedPagesthumbnailList.Items.Count)
            {
                capturedPagesthumbnailList.Items.Insert(position, item);
            }
            else
            {
                capturedPagesthumbnailList.Items.Add(item);
            }
            return true;
        }

        public void RemoveThumbnailsCorrespondingToPage(ScanToPDFPage pageToRemove)
        {
            // The list is walked from the end so that RemoveAt does not shift the items still to
            // be checked. Every thumbnail showing the page is removed, not just the first.
            for (int index = capturedPagesthumbnailList.Items.Count - 1; index >= 0; index--)
            {
                if (GetPageFromThumbnailsListItem(index) == pageToRemove)
                {
                    capturedPagesthumbnailList.Items.RemoveAt(index);
                }
            }
            // The viewer is cleared only when it still shows an image and GetCurrentPage returns
            // null after the removal.
            if (pictureViewer.Image != null && GetCurrentPage() == null)
            {
                AssignViewerToPage(null);
            }
        }

        public void RemoveThumbnailsCorrespondingToPages(IEnumerable<ScanToPDFPage> pagesToRemove)
        {
            // Each page is removed separately, so a page listed twice is simply not found on its
            // second pass.
            foreach (var page in pagesToRemove)
            {
                RemoveThumbnailsCorrespondingToPage(page);
            }
            // As MainFrame's ClearTheBatch: the saved pages' images are disposed, the viewer shows
            // a page that stays.
            AssignViewerToPage(GetCurrentPage() ?? GetPageFromThumbnailsListItem(0));
        }

        public bool RefreshThumbnail(int index)
        {
            // An index outside the list returns false and refreshes nothing.
            if (index < 0 || index >= capturedPagesthumbnailList.Items.Count)
            {
                return false;
            }
            capturedPagesthumbnailList.RefreshItem(index);
            return true;
        }

        public bool RefreshThumbnail(ScanToPDFPage page)
        {
            // Only the first thumbnail showing the page is refreshed. The result is false when no
            // thumbnail shows it.
            for (int index = 0; index < capturedPagesthumbnailList.Items.Count; index++)
            {
                if (GetPageFromThumbnailsListItem(index) == page)
                {
                    return RefreshThumbnail(index);
                }
            }
            return false;
        }

        /// <summary>
        /// Empties the thumbnail list and the viewer; null tells the core to clear all its pages.
        /// </summary>
        public List<ScanToPDFPage> EmptyThumbnailList(DocumentJobEventArgs evArgs)
        {
            // The list and the viewer are emptied before the current image is disposed, so neither
            // still points at it when it is freed.
            capturedPagesthumbnailList.Items.Clear();
            AssignViewerToPage(null);
            if (theCurrentImage != null)
            {
                theCurrentImage.Dispose();
                // The field is set to null so that a later call does not dispose the same image
                // twice.
                theCurrentImage = null;
            }
            // The method always returns null, whatever is in evArgs.
            return null;
        }

        public void SetCurrentThumbnail(int index)
        {
            // An index out of range is ignored, and the selection and viewer are left as they
            // were.
            if (index > -1 && index < capturedPagesthumbnailList.Items.Count)
            {
                // The current page is the only one selected.
                capturedPagesthumbnailList.ClearSelected();
                // The item is focused and selected, then the viewer is pointed at its page.
                SetFocusToThumbnailListBoxItem(index, true);
                AssignViewerToPage(GetPageFromThumbnailsListItem(index));
            }
        }

        public void SetCurrentThumbnail(ScanToPDFPage page)
        {
            // The first thumbnail showing the page becomes current. When none shows it, nothing
            // changes.
            for (int index = 0; index < capturedPagesthumbnailList.Items.Count; index++)
            {
                if (GetPageFromThumbnailsListItem(index) == page)
                {
                    SetCurrentThumbnail(index);
                    return;
                }
            }
        }
        #endregion

        #region Menus, toolbar, viewer and help
        /// <summary>
        /// The strings of the language are loaded by the core.
        /// </summary>
        private void LoadInitialLanguageResources(object sender, LanguageEventArgs languageEventArgs)
        {
            // The core loads the base strings. This window takes its texts later, through
            // LoadLanguageDependentResources.
            scanToPDFCore.LoadInitialLanguageResources(sender, languageEventArgs);
        }

        /// <summary>
        /// The plug-ins' strings are added by the core, which then has this window and the
        /// plug-ins load their texts.
        /// </summary>
        private void LoadPluginsLanguageResources(object sender, LanguageEventArgs languageEventArgs)
        {
            // The plug-in strings are loaded by the core after the base strings.
            scanToPDFCore.LoadPluginsLanguageResources(sender, languageEventArgs);
        }

        /// <summary>
        /// Each menu item's text is the string "MainFrame.(item name).Text".
        /// </summary>
        private void LoadMenuText(ILocaliser localiser)
        {
            // The key comes from each item's Name. For example, menuScan reads the string
            // "MainFrame.menuScan.Text".
            foreach (var item in new ToolStripItem[] { menuFile, menuSelectDevice, menuSelSrc, menuSelWIADevice, menuScan,
                menuImport, menuImportSingleFile, menuImportFromFolder, menuSave, menuSend, menuClear, menuOpenSaveFolder,
                menuViewLastSavedFile, menuExit, menuEdit, menuShowDeviceUI, menuShowMailUI, menuOptions, menuHelp,
                menuShowHelp, menuActivateLicences, menuAbout })
            {
                item.Text = localiser.ResourceString(string.Format("MainFrame.{0}.Text", item.Name));
            }
            // The context items are keyed by an explicit string equal to the field's name, because
            // an item may still be null. A null item has no Name to read.
            var contextItems = new Dictionary<string, ToolStripItem> {
                { "miDeleteImages", miDeleteImages }, { "miSaveImages", miSaveImages }, { "miSaveImagesRetain", miSaveImagesRetain },
                { "miSelectAllPages", miSelectAllPages }, { "miClearSelection", miClearSelection },
                { "miRotateAntiClockwise", miRotateAntiClockwise }, { "miRotateClockwise", miRotateClockwise },
                { "miReplacePage", miReplacePage }, { "miCaptureReplacePageScan", miCaptureReplacePageScan },
                { "miCaptureReplacePageImportSingleFile", miCaptureReplacePageImportSingleFile },
                { "miCaptureReplacePageFromFolder", miCaptureReplacePageFromFolder }, { "miCaptureInsertImages", miCaptureInsertImages },
                { "miCaptureInsertImagesScan", miCaptureInsertImagesScan },
                { "miCaptureInsertImagesImportSingleFile", miCaptureInsertImagesImportSingleFile },
                { "miCaptureInsertImagesImportFromFolder", miCaptureInsertImagesImportFromFolder } };
            foreach (var contextItem in contextItems)
            {
                // The context menu items exist once CreateContextMenuItems has run.
                if (contextItem.Value != null)
                {
                    // For example, miDeleteImages reads the string
                    // "MainFrame.miDeleteImages.Text".
                    contextItem.Value.Text = localiser.ResourceString(string.Format("MainFrame.{0}.Text", contextItem.Key));
                }
            }
        }

        /// <summary>
        /// Each toolbar button's text is the string "MainFrame.(button name).Text".
        /// </summary>
        private void LoadToolBarText(ILocaliser localiser)
        {
            foreach (var item in new ToolStripItem[] { tbScanButton, tbScanFromSelectedDevice, tbScanFromFolder, tbScanAndSend,
                tbClearButton, tbSaveButton, tbSaveOpButton, tbSendOnlyButton, tbShowDeviceUI, tbShowMailUI })
            {
                // The key is built from the button's Name, as in the menus.
                item.Text = localiser.ResourceString(string.Format("MainFrame.{0}.Text", item.Name));
                // The tooltip repeats the localised text, so both show the same language.
                item.ToolTipText = item.Text;
            }
        }

        /// <summary>
        /// The toolbar images (ToolbarBitmapStripIndexEnum, 32x32) from the resources; the two
        /// toggle buttons show the image of their state.
        /// </summary>
        private void SetButtonImages()
        {
            // The toolbar images come from the core. When it returns null, the toolbar keeps
            // whatever images it had before.
            var images = scanToPDFCore.GetImageList("Toolbar.", typeof(ResourceMaster.ToolbarBitmapStripIndexEnum), new Size(32, 32));
            if (images == null)
            {
                return;
            }
            var imageList = new ImageList();
            // With 32-bit colour depth, the images keep their alpha channel in the list.
            imageList.ColorDepth = ColorDepth.Depth32Bit;
            imageList.ImageSize = new Size(32, 32);
            imageList.Images.AddRange(images.ToArray());
            // The list is kept so that GetUIElement can hand it to plug-ins for their own toolbar
            // buttons.
            ToolBarImages = imageList;

            // Images are picked by the enum's value. The two scan buttons share one image, and so
            // do the two save buttons.
            tbScanButton.Image = imageList.Images[(int)ResourceMaster.ToolbarBitmapStripIndexEnum.scanner];
            tbScanFromSelectedDevice.Image = imageList.Images[(int)ResourceMaster.ToolbarBitmapStripIndexEnum.scanner];
            tbScanFromFolder.Image = imageList.Images[(int)ResourceMaster.ToolbarBitmapStripIndexEnum.folderimport];
            tbScanAndSend.Image = imageList.Images[(int)ResourceMaster.ToolbarBitmapStripIndexEnum.scanandsend];
            tbClearButton.Image = imageList.Images[(int)ResourceMaster.ToolbarBitmapStripIndexEnum.abandon];
            tbSaveButton.Image = imageList.Images[(int)ResourceMaster.ToolbarBitmapStripIndexEnum.save];
            tbSaveOpButton.Image = imageList.Images[(int)ResourceMaster.ToolbarBitmapStripIndexEnum.save];
            tbSendOnlyButton.Image = imageList.Images[(int)ResourceMaster.ToolbarBitmapStripIndexEnum.sendonly];
            // The device UI and mail UI buttons are left to their own methods, which pick the
            // image for the current state.
            SetDeviceUIFlag(DeviceUI);
            RefreshMailUIIcon();
        }

        /// <summary>
        /// The menu images (MenuIconsIndexEnum, 16x16) from the resources.
        /// </summary>
        private void SetMenuImages()
        {
            // The menu images come from the core. When it returns null, the menus keep their
            // current icons.
            var images = scanToPDFCore.GetImageList("Menu.", typeof(ResourceMaster.MenuIconsIndexEnum), new Size(16, 16));
            if (images == null)
            {
                return;
            }
            // Each icon is taken at the index of its enum value in the returned list.
            menuAbout.Image = images[(int)ResourceMaster.MenuIconsIndexEnum.menuAbout];
            menuOpenSaveFolder.Image = images[(int)ResourceMaster.MenuIconsIndexEnum.menuOpenSaveFolder];
            menuSave.Image = images[(int)ResourceMaster.MenuIconsIndexEnum.menuSave];
            menuScan.Image = images[(int)ResourceMaster.MenuIconsIndexEnum.menuScan];
            menuSend.Image = images[(int)ResourceMaster.MenuIconsIndexEnum.menuSend];
            menuOptions.Image = images[(int)ResourceMaster.MenuIconsIndexEnum.menuOptions];
            menuShowHelp.Image = images[(int)ResourceMaster.MenuIconsIndexEnum.menuShowHelp];
            menuActivateLicences.Image = images[(int)ResourceMaster.MenuIconsIndexEnum.menuActivateLicences];
            menuViewLastSavedFile.Image = images[(int)ResourceMaster.MenuIconsIndexEnum.menuViewLastSavedFile];
            menuImportSingleFile.Image = images[(int)ResourceMaster.MenuIconsIndexEnum.menuImportFile];
            menuImportFromFolder.Image = images[(int)ResourceMaster.MenuIconsIndexEnum.menuImportFolder];
        }

        /// <summary>
        /// In refresh eco mode the viewer draws with the fast interpolation, otherwise with the
        /// high quality one.
        /// </summary>
        private void SetPictureViewerInterpolation()
        {
            // This is recomputed from the preference each time SetPictureDisplaySettings arrives.
            pictureViewer.InterpolationMode = UseRefreshEcoMode
                ? System.Drawing.Drawing2D.InterpolationMode.Low
                : System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
        }

        /// <summary>
        /// The help table lists topics as &lt;Topic control="name" [parent="name"] keyword="topic"/&gt;;
        /// a control with a topic opens it with F1.
        /// </summary>
        private void SetTopicForControl(XmlDocument topicXMLDoc, Control parentControl, Control control)
        {
            // Topics are matched by control name, so a control with no name is skipped.
            if (control == null || string.IsNullOrEmpty(control.Name))
            {
                return;
            }
            // For example, control tbScan under parent toolBar gives //Topic[@control='tbScan' and
            // (not(@parent) or @parent='toolBar')]. This matches topics that name no parent or
            // that name this parent. The first match in document order wins.
            string xpath = (parentControl != null && !string.IsNullOrEmpty(parentControl.Name))
                ? string.Format("//Topic[@control='{0}' and (not(@parent) or @parent='{1}')]", control.Name, parentControl.Name)
                : string.Format("//Topic[@control='{0}']", control.Name);
            var topic = topicXMLDoc.SelectSingleNode(xpath) as XmlElement;
            if (topic != null)
            {
                // The keyword, the topic navigator and ShowHelp are all set so that F1 on the
                // control opens this topic.
                helpProvider.SetHelpKeyword(control, topic.GetAttribute("keyword"));
                helpProvider.SetHelpNavigator(control, HelpNavigator.Topic);
                helpProvider.SetShowHelp(control, true);
            }
        }

        private void SetTopicForControlCollection(XmlDocument topicXMLDoc, Control.ControlCollection controls)
        {
            // The walk is depth-first. Each control is matched against its own parent before its
            // children are visited.
            foreach (Control control in controls)
            {
                SetTopicForControl(topicXMLDoc, control.Parent, control);
                SetTopicForControlCollection(topicXMLDoc, control.Controls);
            }
        }

        private void MainFrame_Shown(object sender, EventArgs e)
        {
            // The client area is laid out before the resize handler places the viewer toolbar.
            RefreshClientUI();
            // The viewer toolbar is placed again once the load has scaled the form to its font.
            MainFrame_Resize(this, EventArgs.Empty);
        }

        /// <summary>
        /// The thumbnail list fills the thumbnail side below the plug-ins' client panel.
        /// </summary>
        private void mainSplitContainer_Panel1_Resize(object sender, EventArgs e)
        {
            // Any change in the panel's size lays out the client area again.
            RefreshClientUI();
        }
        #endregion

        #region Commands from the core
        public bool ExecuteCommand(UICommand uiCommand)
        {
            object result;
            // The result is discarded, and only the handled flag is returned.
            return ExecuteCommand(uiCommand, out result);
        }

        public bool ExecuteCommand(UICommand uiCommand, params object[] parameters)
        {
            object result;
            // The parameters are passed on, and the result is discarded.
            return ExecuteCommand(uiCommand, out result, parameters);
        }

        /// <summary>
        /// Runs a command of the core (or of Program) on this window with the handler it already
        /// has; false when the command is not one this window carries out.
        /// </summary>
        public bool ExecuteCommand(UICommand uiCommand, out object result, params object[] parameters)
        {
            // The result is null unless a case sets it.
            result = null;
            if (InvokeRequired)
            {
                object invokeResult = null;
                // A lambda cannot use the method's out parameter, so the UI-thread call writes to
                // a local copy. Invoke returns the handled flag boxed, so it is cast back to bool.
                bool done = (bool)Invoke((Func<bool>)(() => ExecuteCommand(uiCommand, out invokeResult, parameters)));
                result = invokeResult;
                return done;
            }
            // The first parameter is read once for the cases that need it, and is null when none
            // was given.
            object p0 = (parameters != null && parameters.Length > 0) ? parameters[0] : null;
            switch (uiCommand)
            {
                case UICommand.AboutBox:
                    ShowAbout(string.Empty);
                    return true;
                case UICommand.DoEvents:
                    // This pumps pending window messages so the UI stays responsive during a long
                    // job on the UI thread.
                    Application.DoEvents();
                    return true;
                case UICommand.SetStatusBarMessage:
                    SetStatusBarMessage(p0 as string);
                    return true;
                case UICommand.SetEcoMode:
                    // In eco mode the thumbnail list is not redrawn while pages arrive.
                    if (Convert.ToBoolean(p0))
                    {
                        // BeginUpdate stops list redraws until the matching EndUpdate.
                        // Convert.ToBoolean gives false for a null parameter, so a missing value
                        // ends eco mode.
                        capturedPagesthumbnailList.BeginUpdate();
                    }
                    else
                    {
                        capturedPagesthumbnailList.EndUpdate();
                        // Mono moves the list's top item to a page selected while the list is not
                        // redrawn but not its scroll bar; out of step, the list draws items past its
                        // end once pages leave it. Setting the top item again brings them in step.
                        int topIndex = capturedPagesthumbnailList.TopIndex;
                        capturedPagesthumbnailList.TopIndex = 0;
                        capturedPagesthumbnailList.TopIndex = topIndex;
                    }
                    return true;
                case UICommand.SetPictureDisplaySettings:
                    SetPictureViewerInterpolation();
                    return true;
                case UICommand.SetButtonImages:
                    SetButtonImages();
                    return true;
                case UICommand.ViewDocument:
                    // The document path is opened from this window's handle. A parameter that is
                    // not a string gives null.
                    ViewShellDocument(Handle, p0 as string);
                    return true;
                case UICommand.OpenPathInExplorer:
                    // The folder path is opened in the shell. A parameter that is not a string
                    // gives null.
                    ScanToPDFStaticCore.ShellFolder(p0 as string);
                    return true;
                case UICommand.SendMail:
                    var documentJobEventArgs = p0 as DocumentJobEventArgs;
                    // A parameter of any other type sends nothing, but the command still counts as
                    // handled.
                    if (documentJobEventArgs != null)
                    {
                        SendPDFFile(this, new SendMailEventArgs(documentJobEventArgs.ScanToPDFInstance, documentJobEventArgs.Document));
                    }
                    return true;
                case UICommand.SelectCaptureSource:
                    // Only SelectWiaSource picks the WIA source. Any other value, including null,
                    // opens the TWAIN source selection.
                    if (p0 is ScanToPDFCommand && (ScanToPDFCommand)p0 == ScanToPDFCommand.SelectWiaSource)
                    {
                        SelectWiaSource();
                    }
                    else
                    {
                        SelectTwainSource();
                    }
                    return true;
                case UICommand.SavePreferences:
                    FlushDisplayPreferences();
                    return true;
                case UICommand.RestoreWindowState:
                    ShowWindow();
                    return true;
                case UICommand.MinimizeUI:
                    WindowState = FormWindowState.Minimized;
                    return true;
                case UICommand.Refresh:
                case UICommand.RefreshUIObjects:
                    RefreshUI();
                    return true;
                case UICommand.RefreshClientUI:
                    RefreshClientUI();
                    return true;
                case UICommand.Invalidate:
                    Invalidate(true);
                    return true;
                case UICommand.CaptureCompleted:
                    // The core has finished the capture and tells the plug-ins; the window shows the
                    // page count and a page.
                    SetStatusBarToNumberOfPages();
                    // With no pages, or in eco mode, the viewer is left as it is. Only the status
                    // bar and Actualise run.
                    if (CapturedPageCollection.Count > 0 && !UserPreferences.CapturePreferences.UseRefreshEcoMode)
                    {
                        AssignViewerToPage(GetCurrentPage() ?? GetPageFromThumbnailsListItem(0));
                    }
                    Actualise();
                    return true;
                case UICommand.GetImportFile:
                    // The filter and the starting folder are optional second and third parameters,
                    // each empty when absent.
                    result = OpenFileDialogBrowseForFile(p0 as string,
                        (parameters.Length > 1) ? parameters[1] as string : string.Empty,
                        (parameters.Length > 2) ? parameters[2] as string : string.Empty);
                    // A cancelled or empty choice returns false, with an empty string as the
                    // result.
                    return !string.IsNullOrEmpty((string)result);
                case UICommand.InputBox:
                    if (Silent)
                    {
                        // In silent mode no input box is shown, and the result stays null.
                        return false;
                    }
                    // The title defaults to the product name and the default text to empty. A
                    // cancelled box gives an empty string and the command still returns true.
                    result = Microsoft.VisualBasic.Interaction.InputBox(p0 as string ?? string.Empty,
                        (parameters.Length > 1 && parameters[1] != null) ? parameters[1].ToString() : Resourcer.ProductName,
                        (parameters.Length > 2 && parameters[2] != null) ? parameters[2].ToString() : string.Empty);
                    return true;
                case UICommand.End:
                case UICommand.ForcedEnd:
                case UICommand.Restart:
                    // For a restart the core has set IsRestarting; Program restarts once the
                    // window has closed.
                    ExitApplication();
                    return true;
            }
            // This is reached only by commands without a case. Callers read it as "not handled by
            // this window".
            return false;
        }
        #endregion

        #region IResourceSupplier
        /// <summary>
        /// Resources come from the program's assembly through the core; an icon or bitmap that is
        /// not there is given as a blank placeholder of the usual size.
        /// </summary>
        public bool SupplyResource(ResourceTypes resourceType, string resourceKey, out object result)
        {
            // The core's resource is used whenever it reports success. The placeholders below
            // apply only when it fails.
            if (scanToPDFCore.SupplyResource(resourceType, resourceKey, out result))
            {
                return true;
            }
            switch (resourceType)
            {
                case ResourceTypes.Icon:
                    // The placeholder icon is made from a blank 32x32 bitmap. The bitmap is
                    // disposed once its icon handle has been taken.
                    using (var bitmap = new Bitmap(32, 32))
                    {
                        result = Icon.FromHandle(bitmap.GetHicon());
                    }
                    return true;
                case ResourceTypes.Bitmap:
                    // A blank 32x32 bitmap stands in for a missing image. The caller owns it.
                    result = new Bitmap(32, 32);
                    return true;
            }
            // Other resource types give false. The result is whatever the core's call left in it.
            return false;
        }

        /// <summary>
        /// The images named by the enum (toolbar, menus, options) from the program's assembly, or
        /// blank placeholders of the size asked, one per name, where the images are not there.
        /// </summary>
        public bool SupplyImageList(string folder, Type resourceEnumType, Size size, out List<Image> result)
        {
            if (scanToPDFCore.SupplyImageList(folder, resourceEnumType, size, out result))
            {
                return true;
            }
            // One blank image of the requested size is made per enum name, so code that indexes
            // the list by enum still finds an entry. For example, an enum of 11 names gives 11
            // blanks.
            result = new List<Image>();
            foreach (string name in Enum.GetNames(resourceEnumType))
            {
                result.Add(new Bitmap(size.Width, size.Height));
            }
            // This fallback always succeeds, so the method never returns false.
            return true;
        }
        #endregion

        #region Plug-in events
        // The plug-ins are loaded by the core and subscribe to its events. The delegates below are
        // the core's events of the same name; an event the core does not have is kept here.
        private readonly Dictionary<string, Delegate> uiPlugInEvents = new Dictionary<string, Delegate>();

        private FieldInfo CorePlugInEventField(string eventName)
        {
            // Both public and non-public fields are searched. A C# event declared without
            // accessors is stored in a field of its own name, so the event name finds it.
            return typeof(ScanToPDFCore).GetField(eventName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        }

        /// <summary>
        /// The events this form declares itself (MainFrame.OwnPlugInEvents.cs) are read from its own fields.
        /// </summary>
        private FieldInfo OwnPlugInEventField(string eventName)
        {
            // Only non-public instance fields of this form are searched. This covers the events
            // declared without accessors in OwnPlugInEvents.
            return typeof(MainFrame).GetField(eventName, BindingFlags.Instance | BindingFlags.NonPublic);
        }

        private Delegate GetPlugInEvent(string eventName)
        {
            // The core's field wins when the core exists. A name the core also declares is never
            // read from this form's field.
            var field = CorePlugInEventField(eventName);
            if (field != null && scanToPDFCore != null)
            {
                return field.GetValue(scanToPDFCore) as Delegate;
            }
            // This form's field is checked only when the core has no field of this name or the
            // core is still null.
            field = OwnPlugInEventField(eventName);
            if (field != null)
            {
                return field.GetValue(this) as Delegate;
            }
            Delegate d;
            // For a name found nowhere, this returns null, meaning no handlers.
            uiPlugInEvents.TryGetValue(eventName, out d);
            return d;
        }

        private void SetPlugInEvent(string eventName, Delegate value)
        {
            // The write goes to the core's field or the dictionary, never to this form's own
            // field. Reads and writes therefore match only when the core holds the name, or when
            // the name is absent from this form's fields.
            var field = CorePlugInEventField(eventName);
            if (field != null && scanToPDFCore != null)
            {
                field.SetValue(scanToPDFCore, value);
            }
            else
            {
                // While the core is null, even a name the core declares is stored here. Once the
                // core is set, GetPlugInEvent reads the core's field for that name instead.
                uiPlugInEvents[eventName] = value;
            }
        }

        /// <summary>
        /// Plug-ins that still work on the pages (OCR...) may hold the next step of a job until
        /// they are done: they clear FollowThrough and call the step themselves. Otherwise the
        /// step runs at once.
        /// </summary>
        private void TriggerWaitEventOrFollowThrough(EventTriggerId eventTriggerId,
            EventHandler<PDFProgressEventArgs> progressEventHandler,
            EventHandler<ScanToPDFBaseEventArgs> followThroughFunctionEventHandler)
        {
            // The wait arguments carry the step to run later, so a plug-in that holds the job can
            // call it itself when it is done.
            var waitEventArgs = new WaitEventArgs(scanToPDFCore, eventTriggerId, progressEventHandler, followThroughFunctionEventHandler);
            // The handlers run synchronously. FollowThrough is read only after all of them have
            // returned.
            TriggerPlugInEvent("plugInWaitUntilIdleEvent", GetPlugInEvent("plugInWaitUntilIdleEvent"), waitEventArgs, eventTriggerId);
            if (waitEventArgs.FollowThrough)
            {
                // When no handler cleared FollowThrough, including when there are no handlers, the
                // step runs here on the calling thread.
                followThroughFunctionEventHandler(this, new ScanToPDFBaseEventArgs(scanToPDFCore));
            }
        }

        // The steps a page goes through on the work threads (ImageWorkTask, DibWorkTask).
        private EventHandler<ImageEventArgs> dibReadyCallback { get { return plugInScannedDibHandler; } }
        /// <summary>
        /// Each page is first passed through this form's preprocessing method, not straight to the
        /// plug-in handlers.
        /// </summary>
        private EventHandler<ImagesEventArgs> pageReadyCallback { get { return DelegatedPreprocessBitmap; } }
        /// <summary>
        /// This step creates thumbnails.
        /// </summary>
        private EventHandler<ImageEventArgs> thumbnailReadyCallback { get { return DelegatedScannedBitmap; } }
        /// <summary>
        /// When a page's work ends, ScannedImage receives it.
        /// </summary>
        private EventHandler<ImageEventArgs> workCompletedCallback { get { return ScannedImage; } }

        /// <summary>
        /// Each handler property reads the combined delegate, and the event accessor combines the
        /// new handler with it and writes the result back. The read and the write are two separate
        /// reflection calls with nothing locking between them.
        /// </summary>
        private EventHandler<ScanToPDFCancelBaseEventArgs> plugInApplicationStartupHandler { get { return GetPlugInEvent("plugInApplicationStartup") as EventHandler<ScanToPDFCancelBaseEventArgs>; } set { SetPlugInEvent("plugInApplicationStartup", value); } }
        /// <summary>
        /// This property stores its delegates under plugInGetActivationKey, the name that event's
        /// accessors use.
        /// </summary>
        private EventHandler<ActivationEventArgs> df { get { return GetPlugInEvent("plugInGetActivationKey") as EventHandler<ActivationEventArgs>; } set { SetPlugInEvent("plugInGetActivationKey", value); } }
        private EventHandler<UIEventArgs> plugInBuildMainUIHandler { get { return GetPlugInEvent("plugInBuildMainUI") as EventHandler<UIEventArgs>; } set { SetPlugInEvent("plugInBuildMainUI", value); } }
        private EventHandler<BuildContextMenuEventArgs> plugInBuildThumbnailMenuHandler { get { return GetPlugInEvent("plugInBuildThumbnailMenu") as EventHandler<BuildContextMenuEventArgs>; } set { SetPlugInEvent("plugInBuildThumbnailMenu", value); } }
        private EventHandler<MessageEventArgs> plugInMessageHandler { get { return GetPlugInEvent("plugInMessage") as EventHandler<MessageEventArgs>; } set { SetPlugInEvent("plugInMessage", value); } }
        private EventHandler<UIEventArgs> plugInNegotiateUIStateHandler { get { return GetPlugInEvent("plugInNegotiateUIState") as EventHandler<UIEventArgs>; } set { SetPlugInEvent("plugInNegotiateUIState", value); } }
        private EventHandler<UIEventArgs> plugInActualiseUIHandler { get { return GetPlugInEvent("plugInActualiseUI") as EventHandler<UIEventArgs>; } set { SetPlugInEvent("plugInActualiseUI", value); } }
        private EventHandler<SaveCancelledEventArgs> plugInSaveCancelledHandler { get { return GetPlugInEvent("plugInSaveCancelled") as EventHandler<SaveCancelledEventArgs>; } set { SetPlugInEvent("plugInSaveCancelled", value); } }
        private EventHandler<DocumentJobEventArgs> plugInDocumentSavedHandler { get { return GetPlugInEvent("plugInDocumentSaved") as EventHandler<DocumentJobEventArgs>; } set { SetPlugInEvent("plugInDocumentSaved", value); } }
        private EventHandler<ImageCaptureEventArgs> plugInCaptureStartHandler { get { return GetPlugInEvent("plugInCaptureStart") as EventHandler<ImageCaptureEventArgs>; } set { SetPlugInEvent("plugInCaptureStart", value); } }
        private EventHandler<ImportFileEventArgs> plugInFileImportHandler { get { return GetPlugInEvent("plugInFileImport") as EventHandler<ImportFileEventArgs>; } set { SetPlugInEvent("plugInFileImport", value); } }
        private EventHandler<ImageEventArgs> plugInScannedDibHandler { get { return GetPlugInEvent("plugInScannedDib") as EventHandler<ImageEventArgs>; } set { SetPlugInEvent("plugInScannedDib", value); } }
        private EventHandler<ImageEventArgs> plugInImportBitmapHandler { get { return GetPlugInEvent("plugInImportBitmap") as EventHandler<ImageEventArgs>; } set { SetPlugInEvent("plugInImportBitmap", value); } }
        private EventHandler<ImagesEventArgs> plugInPreprocessBitmapHandler { get { return GetPlugInEvent("plugInPreprocessBitmap") as EventHandler<ImagesEventArgs>; } set { SetPlugInEvent("plugInPreprocessBitmap", value); } }
        private EventHandler<ImageEventArgs> plugInBitmapCaptureHandler { get { return GetPlugInEvent("plugInBitmapCapture") as EventHandler<ImageEventArgs>; } set { SetPlugInEvent("plugInBitmapCapture", value); } }
        private EventHandler<ImageEventArgs> plugInFileCaptureHandler { get { return GetPlugInEvent("plugInFileCapture") as EventHandler<ImageEventArgs>; } set { SetPlugInEvent("plugInFileCapture", value); } }
        private EventHandler<ImageEventArgs> plugInPageAnalysisHandler { get { return GetPlugInEvent("plugInPageAnalysis") as EventHandler<ImageEventArgs>; } set { SetPlugInEvent("plugInPageAnalysis", value); } }
        private EventHandler<ImageEventArgs> plugInDocumentPagesAnalysisHandler { get { return GetPlugInEvent("plugInDocumentPagesAnalysis") as EventHandler<ImageEventArgs>; } set { SetPlugInEvent("plugInDocumentPagesAnalysis", value); } }
        private EventHandler<ImageEventArgs> plugInDeleteImageHandler { get { return GetPlugInEvent("plugInDeleteImage") as EventHandler<ImageEventArgs>; } set { SetPlugInEvent("plugInDeleteImage", value); } }
        private EventHandler<DragDropEventArgs> plugInDragDropImagesHandler { get { return GetPlugInEvent("plugInDragDropImages") as EventHandler<DragDropEventArgs>; } set { SetPlugInEvent("plugInDragDropImages", value); } }
        private EventHandler<StatusDocumentJobEventArgs> plugInCaptureCompleteHandler { get { return GetPlugInEvent("plugInCaptureComplete") as EventHandler<StatusDocumentJobEventArgs>; } set { SetPlugInEvent("plugInCaptureComplete", value); } }
        private EventHandler<BuildOutputDocumentEventArgs> plugInBuildOutputDocumentHandler { get { return GetPlugInEvent("plugInBuildOutputDocument") as EventHandler<BuildOutputDocumentEventArgs>; } set { SetPlugInEvent("plugInBuildOutputDocument", value); } }
        private EventHandler<DocumentDialogEventArgs> plugInShowAppendChoiceDialogHandler { get { return GetPlugInEvent("plugInShowAppendChoiceDialog") as EventHandler<DocumentDialogEventArgs>; } set { SetPlugInEvent("plugInShowAppendChoiceDialog", value); } }
        private EventHandler<DocumentDialogEventArgs> plugInSendMailHandler { get { return GetPlugInEvent("plugInSendMail") as EventHandler<DocumentDialogEventArgs>; } set { SetPlugInEvent("plugInSendMail", value); } }
        private EventHandler<DecideOnLoopSaveEventArgs> plugInDecideOnLoopSaveHandler { get { return GetPlugInEvent("plugInDecideOnLoopSave") as EventHandler<DecideOnLoopSaveEventArgs>; } set { SetPlugInEvent("plugInDecideOnLoopSave", value); } }
        private EventHandler<GetVariableValueEventArgs> plugInGetVariableValueHandler { get { return GetPlugInEvent("plugInGetVariableValue") as EventHandler<GetVariableValueEventArgs>; } set { SetPlugInEvent("plugInGetVariableValue", value); } }
        private EventHandler<EvaluateFunctionEventArgs> plugInEvaluateFunctionHandler { get { return GetPlugInEvent("plugInEvaluateFunction") as EventHandler<EvaluateFunctionEventArgs>; } set { SetPlugInEvent("plugInEvaluateFunction", value); } }
        private EventHandler<ThumbnailListItemPaintEventArgs> plugInThumbnailListItemPaintHandler { get { return GetPlugInEvent("plugInThumbnailListItemPaint") as EventHandler<ThumbnailListItemPaintEventArgs>; } set { SetPlugInEvent("plugInThumbnailListItemPaint", value); } }
        private EventHandler<ImageEventArgs> plugInThumbnailListItemToolTipHandler { get { return GetPlugInEvent("plugInThumbnailListItemToolTip") as EventHandler<ImageEventArgs>; } set { SetPlugInEvent("plugInThumbnailListItemToolTip", value); } }
        private EventHandler<RunScriptEventArgs> plugInRunDynamicCodeHandler { get { return GetPlugInEvent("plugInRunDynamicCode") as EventHandler<RunScriptEventArgs>; } set { SetPlugInEvent("plugInRunDynamicCode", value); } }
        private EventHandler<RegularExpressionDecodeEventArgs> plugInDecodeRegularExpressionHandler { get { return GetPlugInEvent("plugInDecodeRegularExpression") as EventHandler<RegularExpressionDecodeEventArgs>; } set { SetPlugInEvent("plugInDecodeRegularExpression", value); } }
        private EventHandler<LoadLanguageResourceManagersEventArgs> plugInLoadLanguageResourceManagersHandler { get { return GetPlugInEvent("plugInLoadLanguageResourceManagers") as EventHandler<LoadLanguageResourceManagersEventArgs>; } set { SetPlugInEvent("plugInLoadLanguageResourceManagers", value); } }
        /// <summary>
        /// This event uses the non-generic CancelEventHandler, so it is cast to that type instead
        /// of an EventHandler of T.
        /// </summary>
        private CancelEventHandler plugInSaveFileDialogFileOkHandler { get { return GetPlugInEvent("plugInSaveFileDialogFileOk") as CancelEventHandler; } set { SetPlugInEvent("plugInSaveFileDialogFileOk", value); } }
        private EventHandler<ModuleCommunicationEventArgs> plugInModuleCommunicationHandler { get { return GetPlugInEvent("plugInModuleCommunication") as EventHandler<ModuleCommunicationEventArgs>; } set { SetPlugInEvent("plugInModuleCommunication", value); } }
        private EventHandler<LoadExternalResourceEventArgs> plugInLoadExternalResourcesHandler { get { return GetPlugInEvent("plugInLoadExternalResources") as EventHandler<LoadExternalResourceEventArgs>; } set { SetPlugInEvent("plugInLoadExternalResources", value); } }
        private EventHandler<ParametersManagementEventArgs> plugInParametersManagementHandler { get { return GetPlugInEvent("plugInParametersManagement") as EventHandler<ParametersManagementEventArgs>; } set { SetPlugInEvent("plugInParametersManagement", value); } }

        // Other names under which the pieces of this form raise the same events.
        private Delegate plugInClearBatchHandler { get { return GetPlugInEvent("plugInClearBatch"); } }
        /// <summary>
        /// This and the properties below can only be read. They return the stored delegate untyped
        /// for TriggerPlugInEvent, which takes it together with the event name.
        /// </summary>
        private Delegate plugInDocumentProfileChangedHandler { get { return GetPlugInEvent("plugInDocumentProfileChanged"); } }
        private Delegate plugInButtonHandler { get { return GetPlugInEvent("plugInButtonClick"); } }
        private Delegate plugInStartOfSaveHandler { get { return GetPlugInEvent("plugInStartOfSaveBatch"); } }
        private Delegate onGetVariableValueHandler { get { return GetPlugInEvent("plugInGetVariableValue"); } }
        private Delegate onListBoxItemPaintHandler { get { return GetPlugInEvent("plugInThumbnailListItemPaint"); } }
        private Delegate onEvaluateExternalFunctionHandler { get { return GetPlugInEvent("plugInEvaluateFunction"); } }
        private Delegate onRunDynamicCodeHandler { get { return GetPlugInEvent("plugInRunDynamicCode"); } }
        private Delegate onDecodeRegularExpressionHandler { get { return GetPlugInEvent("plugInDecodeRegularExpression"); } }
        /// <summary>
        /// This reads the same entry as PlugInGetOutputPath, so both names see the same handlers.
        /// </summary>
        private Delegate onPreviewOutputPathHandler { get { return GetPlugInEvent("plugInGetOutputPath"); } }
        private Delegate onParameterManagementHandler { get { return GetPlugInEvent("plugInParametersManagement"); } }
        private Delegate onGetNextPageToDisplayHandler { get { return GetPlugInEvent("plugInGetNextPageToDisplay"); } }
        private Delegate onFileImportHandler { get { return GetPlugInEvent("plugInFileImport"); } }
        private Delegate onImportBitmapHandler { get { return GetPlugInEvent("plugInImportBitmap"); } }
        private Delegate onPreprocessBitmapHandler { get { return GetPlugInEvent("plugInPreprocessBitmap"); } }
        private Delegate onBitmapCaptureHandler { get { return GetPlugInEvent("plugInBitmapCapture"); } }
        private Delegate onFileCaptureHandler { get { return GetPlugInEvent("plugInFileCapture"); } }
        private Delegate onCaptureCompleteHandler { get { return GetPlugInEvent("plugInCaptureComplete"); } }
        private Delegate onPageAnalysisHandler { get { return GetPlugInEvent("plugInPageAnalysis"); } }
        private Delegate onDocumentVisualisationHandler { get { return GetPlugInEvent("plugInDocumentVisualisation"); } }
        /// <summary>
        /// This reads the same entry as PlugInCancelIdle.
        /// </summary>
        private Delegate onEndOfProcessIdleCallbackHandler { get { return GetPlugInEvent("plugInEndOfProcessIdleCallback"); } }
        private Delegate onBatchSeparationHandler { get { return GetPlugInEvent("plugInBatchSeparation"); } }
        private Delegate onDocumentPagesAnalysisHandler { get { return GetPlugInEvent("plugInDocumentPagesAnalysis"); } }
        private Delegate onDecideOnDocumentProfileHandler { get { return GetPlugInEvent("plugInDecideOnDocumentProfile"); } }
        private Delegate onMetaDataDialogHandler { get { return GetPlugInEvent("plugInShowMetaDataDialog"); } }
        private Delegate onSetMetaDataHandler { get { return GetPlugInEvent("plugInSetMetaData"); } }
        private Delegate PlugInGetPossibleOutputFileFormats { get { return GetPlugInEvent("plugInGetPossibleOutputFileFormats"); } }
        private Delegate PlugInGetOutputPath { get { return GetPlugInEvent("plugInGetOutputPath"); } }
        private Delegate PlugInFormatOutputPath { get { return GetPlugInEvent("plugInFormatOutputPath"); } }
        private Delegate PlugInShowAppendChoiceDialog { get { return GetPlugInEvent("plugInShowAppendChoiceDialog"); } }
        private Delegate PlugInBuildOutputDocument { get { return GetPlugInEvent("plugInBuildOutputDocument"); } }
        private Delegate PlugInDocumentSaved { get { return GetPlugInEvent("plugInDocumentSaved"); } }
        private Delegate PlugInSendMail { get { return GetPlugInEvent("plugInSendMail"); } }
        private Delegate PlugInDecideOnLoopSave { get { return GetPlugInEvent("plugInDecideOnLoopSave"); } }
        private Delegate PlugInEndOfSaveBatch { get { return GetPlugInEvent("plugInEndOfSaveBatch"); } }
        /// <summary>
        /// This is a second name for the end-of-process idle event, sharing its handlers with
        /// onEndOfProcessIdleCallbackHandler.
        /// </summary>
        private Delegate PlugInCancelIdle { get { return GetPlugInEvent("plugInEndOfProcessIdleCallback"); } }
        private Delegate PlugInSaveCancelled { get { return GetPlugInEvent("plugInSaveCancelled"); } }
        private Delegate PlugInMessage { get { return GetPlugInEvent("plugInMessage"); } }
        /// <summary>
        /// This is another name for the typed save dialog handler above. It reads the same stored
        /// delegate.
        /// </summary>
        private CancelEventHandler PlugInFileDialogFileOk { get { return plugInSaveFileDialogFileOkHandler; } }
        /// <summary>
        /// The as-cast returns null when the delegate under this name has another type, and the
        /// caller then sees no handlers.
        /// </summary>
        private EventHandler<PDFStampingEventArgs> PlugInPDFStampingInitiated { get { return GetPlugInEvent("plugInPDFPageStamping") as EventHandler<PDFStampingEventArgs>; } }
        /// <summary>
        /// As with the stamping event, a delegate of another type under this name reads as null.
        /// </summary>
        private EventHandler<BookmarkingEventArgs> PlugInPDFBookmarkingInitiated { get { return GetPlugInEvent("plugInPDFPageBookmarking") as EventHandler<BookmarkingEventArgs>; } }
        #endregion
    }
}
