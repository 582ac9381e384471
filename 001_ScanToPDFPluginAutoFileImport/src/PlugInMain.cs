/*
 * Imports files automatically from a configured folder, either on a repeating timer or when a
 * FileSystemWatcher reports a new file, then deletes, moves or copies the source files after the
 * document is saved. Load subscribes to host events and builds start and stop toolbar buttons,
 * which call ActOnAutoProcess to set up the timer or watcher and flip the shared started flag that
 * drives button state and UI negotiation. Each automatic trigger goes through TriggerImageCapture,
 * which queues a scan-from-folder button click once the host is idle. FileImport holds back
 * recently accessed files; DocumentSaved disposes of source files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Resources;
using System.Timers;

using Vallator.Gui.OptionsDialog;
using Vallator.Core;
using Vallator.Core.Localisation;
using static ScanToPDF.ScanToPDFModule;

namespace ScanToPDF.Plugin.AutoFileImport
{
    /// <summary>
    /// State lives in the timer, the watcher, the started flag and the busy flag below, and is
    /// touched from host events, toolbar clicks, watcher callbacks and timer ticks.
    /// </summary>
    public class PlugInMain
        :
            ScanToPDFPlugInWithSettingsBase<AutoFileImportSettings, AutoFileImportSettingsPage, PlugInMain>, IScanToPDFPlugIn
        , IScanToPDFPlugInSettings
    {
        #region Properties

        /// <summary>
        /// Name of the document variable that GetVariableValue resolves to the folder of the first
        /// page's import file; Load registers it with the host.
        /// </summary>
        private const string STR_ImportFolder = "ImportFolder";

        /// <summary>
        /// Member order matches the image positions used by BuildMainUI: start is image 0 and stop
        /// is image 1; the enum type is also passed to GetImageList.
        /// </summary>
        enum AFIToolbarBitmapStripIndexEnum
        {
            start,
            stop
        }

        /// <summary>
        /// Outcome chosen by DocumentSaved for the source files; Ignore is the starting value and
        /// leaves files where they are.
        /// </summary>
        enum FileAction
        {
            Delete,
            Move,
            Copy,
            Ignore
        }

        // File System Watcher object
        private FileSystemWatcher _FileSystemWatcher = null;
        /// <summary>
        /// Created lazily by ActOnAutoProcess in watch mode and kept afterwards; stays null while
        /// the import folder is empty or missing. OnCreated reads its EnableRaisingEvents to decide
        /// whether to act.
        /// </summary>
        private FileSystemWatcher FileGrabbingWatcher
        {
            get { return _FileSystemWatcher; }
            set
            {
                _FileSystemWatcher = value;
            }
        }

        // File capture timer object
        private System.Timers.Timer _Timer = null;
        /// <summary>
        /// Built once, on the first start in timer mode, with events off; ticks are paused in
        /// FileCaptureTimedEvent and resumed in EndOfProcessIdleCallback. Because it is only built
        /// while null, its interval is the one configured at that first start.
        /// </summary>
        private System.Timers.Timer FileCaptureTimer
        {
            get { return _Timer; }
            set
            {
                _Timer = value;
            }
        }

        /// <summary>
        /// Created in Load, given text in LoadLanguageDependentResources, and given images and a
        /// place on the tool strip in BuildMainUI.
        /// </summary>
        ToolStripButton tbStartButton;
        ToolStripButton tbEndButton;

        /// <summary>
        /// True whenever the last NegotiateUIState call saw a host state other than Idle;
        /// TriggerImageCapture does nothing while it is set.
        /// </summary>
        private bool ApplicationIsBusy;

        private bool _AutoGrabbingProcessStarted;
        /// <summary>
        /// Whether automatic importing is running. Setting it also refreshes the buttons and calls
        /// the host UI's Actualise, so the host instance must be reachable whenever it is assigned.
        /// </summary>
        private bool AutoGrabbingProcessStarted
        {
            get { return _AutoGrabbingProcessStarted; }
            set
            {
                _AutoGrabbingProcessStarted = value;
                RefreshButtons(true);
            }
        }

        #endregion

        #region InterfaceMethods

        /// <summary>
        /// The timer and watcher start out null; ActOnAutoProcess builds whichever one the
        /// operating mode needs.
        /// </summary>
        public PlugInMain()
            : base(Assembly.GetExecutingAssembly(), "AutoFileImport", "Auto File Import", ScanToPDFModuleID.AutoFileImport, true)
        {
            {
                this.FileCaptureTimer = null;
                this.FileGrabbingWatcher = null;
            }
        }

        /// <summary>
        /// Order matters: settings are created and loaded before the buttons and the document
        /// profile reload, so both see current values, and Initialisation runs last so the button
        /// refresh it causes applies to the buttons just created.
        /// </summary>
        public override void Load(object sender, PlugInLoadEventArgs plugInLoadEventArgs)
        {
            base.Load(sender, plugInLoadEventArgs);

            PlugInSettings = new AutoFileImportSettings(this);
            LoadPlugInSettings();

            {
                // buttons add new button
                tbStartButton = new System.Windows.Forms.ToolStripButton();
                // tbStartButton
                tbStartButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
                // Both buttons use no image scaling, so the 32 by 32 images assigned in
                // BuildMainUI are drawn at their own size.
                tbStartButton.Size = new System.Drawing.Size(16, 36);
                tbStartButton.Name = "tbStartButton";
                tbStartButton.Click += new System.EventHandler(this.tbStartButton_Click);
            }

            {
                // buttons add new button
                tbEndButton = new System.Windows.Forms.ToolStripButton();
                // tbEndButton
                tbEndButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
                tbEndButton.Size = new System.Drawing.Size(16, 36);
                tbEndButton.Name = "tbEndButton";
                tbEndButton.Click += new System.EventHandler(this.tbEndButton_Click);
            }

            // we need to reload the document profile at this point to take the settings update into account
            ReloadDocumentProfile();

            // Subscribes the eleven host callbacks this plug-in relies on; Unload removes the same
            // eleven.
            plugInLoadEventArgs.ScanToPDFInstance.plugInParametersManagement += new EventHandler<ParametersManagementEventArgs>(ParametersManagement);
            plugInLoadEventArgs.ScanToPDFInstance.plugInLoadLanguageResourceManagers += new EventHandler<LoadLanguageResourceManagersEventArgs>(LoadLanguageResourceManagers);
            plugInLoadEventArgs.ScanToPDFInstance.plugInLoadLanguageDependentResources += new EventHandler<LanguageEventArgs>(LoadLanguageDependentResources);
            plugInLoadEventArgs.ScanToPDFInstance.plugInDocumentProfileChanged += new EventHandler<DocumentProfileEventArgs>(DocumentProfileChanged);
            plugInLoadEventArgs.ScanToPDFInstance.plugInGetVariableValue += new EventHandler<GetVariableValueEventArgs>(GetVariableValue);

            plugInLoadEventArgs.ScanToPDFInstance.plugInBuildMainUI += new EventHandler<UIEventArgs>(BuildMainUI);
            plugInLoadEventArgs.ScanToPDFInstance.plugInNegotiateUIState += new EventHandler<UIEventArgs>(NegotiateUIState);
            plugInLoadEventArgs.ScanToPDFInstance.plugInApplicationStartup += new EventHandler<ScanToPDFCancelBaseEventArgs>(AfterStartup);
            plugInLoadEventArgs.ScanToPDFInstance.plugInFileImport += new EventHandler<ImportFileEventArgs>(FileImport);
            plugInLoadEventArgs.ScanToPDFInstance.plugInDocumentSaved += new EventHandler<DocumentJobEventArgs>(DocumentSaved);
            plugInLoadEventArgs.ScanToPDFInstance.plugInEndOfProcessIdleCallback += new EventHandler<ScanToPDFCancelBaseEventArgs>(EndOfProcessIdleCallback);

            // Registers the ImportFolder variable name with the host; GetVariableValue supplies
            // its value on request.
            plugInLoadEventArgs.ScanToPDFInstance.VariableDefinitions.Add(STR_ImportFolder, new VariableDefinition(STR_ImportFolder));

            Initialisation();
        }

        /// <summary>
        /// Removing handlers with fresh delegate instances works because C# delegates compare equal
        /// when they wrap the same method on the same target.
        /// </summary>
        public override void Unload(object sender, PlugInUnloadEventArgs plugInUnloadEventArgs)
        {
            base.Unload(sender, plugInUnloadEventArgs);

            plugInUnloadEventArgs.ScanToPDFInstance.plugInParametersManagement -= new EventHandler<ParametersManagementEventArgs>(ParametersManagement);
            plugInUnloadEventArgs.ScanToPDFInstance.plugInLoadLanguageResourceManagers -= new EventHandler<LoadLanguageResourceManagersEventArgs>(LoadLanguageResourceManagers);
            plugInUnloadEventArgs.ScanToPDFInstance.plugInLoadLanguageDependentResources -= new EventHandler<LanguageEventArgs>(LoadLanguageDependentResources);
            plugInUnloadEventArgs.ScanToPDFInstance.plugInDocumentProfileChanged -= new EventHandler<DocumentProfileEventArgs>(DocumentProfileChanged);
            plugInUnloadEventArgs.ScanToPDFInstance.plugInGetVariableValue -= new EventHandler<GetVariableValueEventArgs>(GetVariableValue);

            plugInUnloadEventArgs.ScanToPDFInstance.plugInBuildMainUI -= new EventHandler<UIEventArgs>(BuildMainUI);
            plugInUnloadEventArgs.ScanToPDFInstance.plugInNegotiateUIState -= new EventHandler<UIEventArgs>(NegotiateUIState);
            plugInUnloadEventArgs.ScanToPDFInstance.plugInApplicationStartup -= new EventHandler<ScanToPDFCancelBaseEventArgs>(AfterStartup);
            plugInUnloadEventArgs.ScanToPDFInstance.plugInFileImport -= new EventHandler<ImportFileEventArgs>(FileImport);
            plugInUnloadEventArgs.ScanToPDFInstance.plugInDocumentSaved -= new EventHandler<DocumentJobEventArgs>(DocumentSaved);
            plugInUnloadEventArgs.ScanToPDFInstance.plugInEndOfProcessIdleCallback -= new EventHandler<ScanToPDFCancelBaseEventArgs>(EndOfProcessIdleCallback);
        }

        /// <summary>
        /// Text is applied only when a localiser is supplied; otherwise the buttons keep their
        /// previous text. Both buttons must already have been created by Load.
        /// </summary>
        private void LoadLanguageDependentResources(object sender, LanguageEventArgs e)
        {
            base.LoadLanguageDependentResources(sender, e);

            if (e.Localiser != null)
            {
                //Resource tabpage name
                this.Name = e.Localiser.ResourceString(String.Format("{0}.Name", InternalName));

                //Resource tbStartButton button text
                this.tbStartButton.Text = e.Localiser.ResourceString("AutoFileImport.tbStartButton.Text");

                //Resource tbEndButton button text
                this.tbEndButton.Text = e.Localiser.ResourceString("AutoFileImport.tbEndButton.Text");
            }
        }

        /// <summary>
        /// Builds a new settings page whenever the base reports the current one as not valid, and
        /// always hands out a one-element array holding it.
        /// </summary>
        public PropertyPage[] PropertyPages
        {
            get
            {
                if (!SettingsPageValid)
                {
                    PropertyPage = new AutoFileImportSettingsPage(this);
                }
                return new PropertyPage[1] { PropertyPage };
            }
        }

        /// <summary>
        /// Runs after Load, so the buttons exist; it gives them images, appends them to the host
        /// tool strip and sets their visibility for the current mode.
        /// </summary>
        private void BuildMainUI(object sender, UIEventArgs e)
        {
            //Load public resources => strip of bitmap resources
            ImageList tmpTbImageList = e.ScanToPDFInstance.Resourcer.GetImageList(
                Assembly.GetExecutingAssembly(),
                "ScanToPDF.Plugin.AutoFileImport",
                "ToolBar",
                typeof(AFIToolbarBitmapStripIndexEnum),
                new System.Drawing.Size(32, 32));
            // Each image lookup is wrapped on its own, so a strip with too few images, or a null
            // list, leaves that button without an image instead of aborting the UI build.
            try { tbStartButton.Image = tmpTbImageList.Images[0]; }
            catch { };
            try { tbEndButton.Image = tmpTbImageList.Images[1]; }
            catch { };

            // The refresh that follows passes false so the host UI is not asked to update while it
            // is still being built.
            e.ToolStrip.Items.AddRange(new ToolStripItem[] { tbStartButton, tbEndButton });

            // Button visibility depends on operating mode
            RefreshButtons(false);
        }

        /// <summary>
        /// Answers two variable names, compared case-insensitively; any other name is left
        /// untouched. HasValue is set only when a value was actually found.
        /// </summary>
        private void GetVariableValue(object sender, GetVariableValueEventArgs e)
        {
            if (String.Compare(e.VariableName, STR_ImportFolder, true) == 0)
            {
                // use document instead of import source definition info
                string fullFilePath = null;
                // The value comes from the first page only: a first page imported from C:\In\a.tif
                // gives C:\In. An empty document, or a first page without an import path, leaves
                // the variable unanswered.
                if ((e.Document != null) && (e.Document.Count > 0))
                {
                    fullFilePath = e.Document[0].ImportFilePath;
                }
                if (!string.IsNullOrEmpty(fullFilePath))
                {
                    e.Value = Path.GetDirectoryName(fullFilePath);
                    e.HasValue = true;
                }
            }
            else if (String.Compare(e.VariableName, "_ImportSourceDefinition", true) == 0)
            {
                // A non-empty scanfromfolder command-line argument overwrites Folder on the object
                // just handed out as the value; a missing or empty argument keeps the configured
                // folder.
                if (PlugInSettings.ImportSourceDefinition != null)
                {
                    e.Value = PlugInSettings.ImportSourceDefinition;
                    e.HasValue = true;

                    // check if override by command line parameter
                    object argObj = e.ScanToPDFInstance.CommandLineArguments["scanfromfolder"];
                    if (argObj != null)
                    {
                        string folder = (string)argObj;
                        if (folder != string.Empty)
                        {
                            ((ImportSourceDefinition)e.Value).Folder = folder;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The import-folder override is offered only when a source definition exists, profile
        /// changes are blocked while automatic importing runs, and manual capture is allowed only
        /// in manual mode with automatic importing stopped. AllowCapture is set only when the host
        /// is idle; in any other state the busy flag is raised instead.
        /// </summary>
        private void NegotiateUIState(object sender, UIEventArgs e)
        {
            e.OverrideImportFolderParameter = !(PlugInSettings.ImportSourceDefinition == null);
            e.OverrideImportFolderParameterComment = e.ScanToPDFInstance.Localiser.ResourceString("AutoFileImport.OverrideImportFolderParameterComment.Text");
            e.AllowDocumentProfileChange = !this._AutoGrabbingProcessStarted;
            if (e.ScanToPDFInstance.CurrentApplicationState == ApplicationState.Idle)
            {
                e.AllowCapture = (PlugInSettings.OperatingModeIsManual) && (!this._AutoGrabbingProcessStarted);
                ApplicationIsBusy = false;
            }
            else
            {
                ApplicationIsBusy = true;
            }
        }

        /// <summary>
        /// Starts automatic importing when AutoStartOnStartup is on and the mode is not manual, or
        /// when the autoimportatstartup argument converts to true; Convert.ToBoolean turns a
        /// missing (null) argument into false.
        /// </summary>
        private void AfterStartup(object sender, ScanToPDFCancelBaseEventArgs e)
        {
            if ((PlugInSettings.AutoStartOnStartup && (!PlugInSettings.OperatingModeIsManual)) || Convert.ToBoolean(ScanToPDFInstance.CommandLineArguments["autoimportatstartup"]))
            {
                ActOnAutoProcess(true);
            }
        }

        /// <summary>
        /// Delays the import of a file whose last access is more recent than FileAccessElapsed
        /// seconds, and can mark it skipped. With FileAccessElapsed at 0 or below no check is made.
        /// </summary>
        private void FileImport(object sender, ImportFileEventArgs e)
        {
            // avoid watching half written files
            if (PlugInSettings.FileAccessElapsed > 0)
            {
                FileInfo fileInfo = new FileInfo(e.FilePath);
                if (fileInfo != null)
                {
                    Stopwatch sw = new Stopwatch();
                    sw.Start();

                    int watchdog = 0;

                    do
                    {
                        // Example: with FileAccessElapsed 10 and a last access 4 s ago, remain is
                        // 10 - 4 = 6 and the thread sleeps 6000 ms before the next pass. A last
                        // access 10 s or more ago, or one in the future (ts not above 0), ends the
                        // wait at once.
                        TimeSpan ts = DateTime.Now - fileInfo.LastAccessTime;
                        if ((ts.TotalSeconds > 0) && (ts.TotalSeconds < PlugInSettings.FileAccessElapsed))
                        {
                            int remain = PlugInSettings.FileAccessElapsed - (int)ts.TotalSeconds;
                            if (remain > 0)
                            {
                                Trace.WriteLineIf(e.ScanToPDFInstance.TraceSwitch.TraceVerbose, string.Format("[AutoFileImport] File '{0}' last access time {1} is less than {2} secs, sleeping for {3} secs", fileInfo.Name, fileInfo.LastAccessTime, PlugInSettings.FileAccessElapsed, remain));
                                Thread.Sleep(remain * 1000);
                            }
                        }
                        else
                        {
                            break;
                        }

                        // as last resource skip this file if we have to wait too long...
                        if (PlugInSettings.SkipFileIfNoAccessFor > 0)
                        {
                            if (sw.ElapsedMilliseconds > PlugInSettings.SkipFileIfNoAccessFor * 1000)
                            {
                                e.Skip = true;
                                Trace.WriteLineIf(e.ScanToPDFInstance.TraceSwitch.TraceVerbose, string.Format("[AutoFileImport] File '{0}' - {1} secs spend trying to access it (max={2} - Skipping", fileInfo.Name, sw.Elapsed.TotalSeconds, PlugInSettings.SkipFileIfNoAccessFor));
                                break;
                            }
                        }

                        // Separate limit on passes: the 101st pass marks the file skipped even
                        // when no time cap is configured.
                        if (++watchdog > 100)
                        {
                            // we tried 100 times already!
                            e.Skip = true;
                            break;
                        }
                    } while (true);

                    sw.Stop();
                }
            }
        }

        /// <summary>
        /// Disposes of the source files behind the saved document. The backup folder and
        /// DeleteFilesFromSourceFolder pick the action: no folder with delete on gives Delete, no
        /// folder with delete off gives Ignore, a folder with delete on gives Move, and a folder
        /// with delete off gives Copy.
        /// </summary>
        private void DocumentSaved(object sender, DocumentJobEventArgs e)
        {
            Trace.WriteLineIf(ScanToPDFInstance.TraceSwitch.TraceVerbose, "[AutoFileImport] DocumentSaved");

            bool deletePages = PlugInSettings.DeleteFilesFromSourceFolder;

            // determine if we have to treat imported files any further
            string relBackupFolder;
            // File actions run only when the expansion reports a fully formed path; otherwise the
            // folder text is still logged and still decides the action, but no file is touched.
            bool filePathFullyFormed = PlugInSettings.TryExpandBackupFolder(out relBackupFolder);

            string absBackupFolder = string.Empty;

            Trace.WriteLineIf(e.ScanToPDFInstance.TraceSwitch.TraceVerbose, string.Format("[AutoFileImport] FileSaved filePathFullyFormed={0} relBackupFolder={1}", filePathFullyFormed, relBackupFolder));

            // A fully formed, non-empty folder is passed through GlobalHelper.GetPathRelativeTo
            // with PlugInFolder; if that throws, the unresolved text is used as it is.
            if (filePathFullyFormed && (!string.IsNullOrEmpty(relBackupFolder)))
            {
                try
                {
                    if (!Path.IsPathRooted(absBackupFolder))
                    {
                        absBackupFolder = GlobalHelper.GetPathRelativeTo(relBackupFolder, PlugInFolder);
                    }
                    else
                    {
                        absBackupFolder = relBackupFolder;
                    }
                }
                catch (Exception exc)
                {
                    Trace.WriteLineIf(e.ScanToPDFInstance.TraceSwitch.TraceError, string.Format("[AutoFileImport] invalid path {0}:\n{1}", relBackupFolder, exc.Message));
                    absBackupFolder = relBackupFolder;
                }
            }
            else
            {
                absBackupFolder = relBackupFolder;
            }

            Trace.WriteLineIf(e.ScanToPDFInstance.TraceSwitch.TraceVerbose, string.Format("[AutoFileImport] FileSaved backupFolder={0}", absBackupFolder));

            FileAction fMode = FileAction.Ignore;

            // no backup folder: either delete the files or leave them alone
            if (string.IsNullOrEmpty(absBackupFolder))
            {
                Trace.WriteLineIf(ScanToPDFInstance.TraceSwitch.TraceVerbose, string.Format("[AutoFileImport] FileSaved ---) backupFolder={0} deletePages={1} ", absBackupFolder, deletePages));
                fMode = deletePages ? FileAction.Delete : FileAction.Ignore;
            }
            else
            {
                // AutoCreateFolder only attempts creation; a failure is logged, and the copy or
                // move below then finds the folder missing and logs that instead.
                if (PlugInSettings.AutoCreateFolder)
                {
                    if (filePathFullyFormed && (!Directory.Exists(absBackupFolder)))
                    {
                        try
                        {
                            Directory.CreateDirectory(absBackupFolder);
                        }
                        catch (Exception exc)
                        {
                            Trace.WriteLineIf(e.ScanToPDFInstance.TraceSwitch.TraceError, string.Format("[AutoFileImport] exception while creating folder {0}:\n{1}", absBackupFolder, exc.Message));
                        }
                    }
                }
                // With a backup folder the files go there: Move when source files should disappear
                // from the import folder, Copy when they stay.
                fMode = deletePages ? FileAction.Move : FileAction.Copy;
            }

            Trace.WriteLineIf(e.ScanToPDFInstance.TraceSwitch.TraceVerbose, string.Format("[AutoFileImport] FileSaved fMode={0}", fMode));

            if (fMode != FileAction.Ignore)
            {
                if (filePathFullyFormed)
                {
                    // Several pages can come from the same import file; fileList makes each file
                    // found on disk be handled only once.
                    List<string> fileList = new List<string>();
                    foreach (ScanToPDFPage page in e.Document)
                    {
                        if ((page != null) && (!string.IsNullOrEmpty(page.ImportFilePath) && (!fileList.Contains(page.ImportFilePath))))
                        {
                            // check if that file is still there
                            if (File.Exists(page.ImportFilePath))
                            {
                                switch (fMode)
                                {
                                    case FileAction.Delete:
                                        // delete file in original folder
                                        try
                                        {
                                            Trace.WriteLineIf(e.ScanToPDFInstance.TraceSwitch.TraceVerbose, string.Format("[AutoFileImport] Deleting {1}:\nMode={0}", fMode, page.ImportFilePath));
                                            File.Delete(page.ImportFilePath);
                                        }
                                        catch (Exception exc)
                                        {
                                            Trace.WriteLineIf(e.ScanToPDFInstance.TraceSwitch.TraceError, string.Format("[AutoFileImport] exception while deleting {0}:\n{1}", fMode, exc.Message));
                                        }
                                        break;

                                    case FileAction.Move:
                                    case FileAction.Copy:
                                        // copy or move file to destination folder
                                        if (Directory.Exists(absBackupFolder))
                                        {
                                            try
                                            {
                                                // determine destination file (name and path)
                                                string destImageFilePath = Path.Combine(absBackupFolder, Path.GetFileName(page.ImportFilePath));

                                                // Overwrite mode keeps the source file name and
                                                // replaces any file of that name already in the
                                                // backup folder.
                                                if (PlugInSettings.CopyMode == CopyMode.Overwrite)
                                                {
                                                    CopyOrMoveFile(fMode, page.ImportFilePath, destImageFilePath, true);
                                                }
                                                else
                                                {
                                                    // if same name exists
                                                    if (File.Exists(destImageFilePath))
                                                    {
                                                        // find a free name => make up a unique file name	
                                                        int i = 0;
                                                        // The first free suffix wins: if scan.tif exists,
                                                        // scan_1.tif, scan_2.tif and so on are tried in turn
                                                        // until one is not found.
                                                        string filenameWithoutExtension = Path.GetFileNameWithoutExtension(page.ImportFilePath);
                                                        string extension = Path.GetExtension(page.ImportFilePath);
                                                        do
                                                        {
                                                            i++;
                                                            destImageFilePath = Path.Combine(absBackupFolder, filenameWithoutExtension + "_" + i.ToString() + extension);
                                                        } while (File.Exists(destImageFilePath));
                                                    }
                                                    // we have now a unique (valid) file name in destImageFilePath
                                                    CopyOrMoveFile(fMode, page.ImportFilePath, destImageFilePath, false);
                                                }
                                            }
                                            catch (Exception exc)
                                            {
                                                Trace.WriteLineIf(e.ScanToPDFInstance.TraceSwitch.TraceError, string.Format("[AutoFileImport] exception in {0} operation:\n{1}", fMode, exc.Message));
                                            }
                                        }
                                        else
                                        {
                                            Trace.WriteLineIf(e.ScanToPDFInstance.TraceSwitch.TraceError, string.Format("[AutoFileImport] folder {0} does not exist - Cannot copy or move file!", absBackupFolder));
                                        }
                                        break;

                                }
                                // Recorded even when the action failed, so a later page with the
                                // same path does not try it again.
                                fileList.Add(page.ImportFilePath);
                            }
                            else
                            {
                                Trace.WriteLineIf(e.ScanToPDFInstance.TraceSwitch.TraceError, string.Format("[AutoFileImport] file {0} does not exist - Cannot copy/move/delete file!", page.ImportFilePath));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This is the only place the timer is started, so after each tick the next one waits for
        /// this callback. While no timer has been built, nothing happens.
        /// </summary>
        private void EndOfProcessIdleCallback(object sender, ScanToPDFCancelBaseEventArgs e)
        {
            // Start the file capture timer to run again after the interval is reached
            if (FileCaptureTimer != null)
            {
                FileCaptureTimer.Start();
            }
        }

        #endregion

        #region EventHandling

        /// <summary>
        /// A click while importing already runs does nothing, so the timer or watcher is not set up
        /// twice.
        /// </summary>
        private void tbStartButton_Click(object sender, EventArgs e)
        {
            if (!AutoGrabbingProcessStarted)
            {
                ActOnAutoProcess(true);
            }
        }

        /// <summary>
        /// Ignored when importing is not running, so stopping twice has no further effect.
        /// </summary>
        private void tbEndButton_Click(object sender, EventArgs e)
        {
            if (AutoGrabbingProcessStarted)
            {
                ActOnAutoProcess(false);
            }
        }

        // The Create event raised when a file or directory is created
        // This will happen for File copy, move and save operations with newly created files
        // We will catch it and trigger an import
        private FileSystemWatcher CreateWatcher()
        {
            // Returns null when the configured folder is empty or missing, which ActOnAutoProcess
            // treats as no watcher. The watcher uses the settings' file filter, handles Created
            // events only and comes back with events off; the caller turns them on. Since it is
            // built only once, folder and filter are those configured at the first start.
            FileSystemWatcher fw = null;
            // Make sure folder exists
            if (
                (!string.IsNullOrEmpty(PlugInSettings.ImportSourceDefinition.Folder))
                &&
                Directory.Exists(PlugInSettings.ImportSourceDefinition.Folder)
                )
            {
                //Create the new FileSystemWatcher and configure it
                fw = new FileSystemWatcher(PlugInSettings.ImportSourceDefinition.Folder,
                    PlugInSettings.ImportSourceDefinition.FileFilter);

                // Watching name, write and access changes
                fw.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.LastAccess;

                //Monitor Created events
                fw.Created += new FileSystemEventHandler(OnCreated);

                //Stop the watcher from responding to events       
                fw.EnableRaisingEvents = false;
            }
            return fw;
        }

        //The event handler that gets called when a file is created
        private void OnCreated(Object source, FileSystemEventArgs e)
        {
            // Don't take any conversion actions if the FileSystemWatcher event handler is disabled
            if (FileGrabbingWatcher != null)
            {
                // Events arriving after the watcher was switched off are ignored here. Each
                // created file raises its own capture request, passed to TriggerImageCapture with
                // a timeout argument of 0.
                if (FileGrabbingWatcher.EnableRaisingEvents)
                {
                    ScanToPDFInstance.ScanToPDFUI.SetStatusBarMessage(
                       ScanToPDFInstance.Localiser.ResourceString(
                       "AutoFileImport.ProcessingNewFile.Msg",
                       DateTime.Now, PlugInSettings.ImportSourceDefinition.Folder));
                    // trigger import with watch dirs: we need to do this in all cases
                    // if file filter is incorrect the file is not grabbed anyway!
                    TriggerImageCapture(0);
                }
            }
        }

        // specifies what is to be done when the timer event is raised
        public void FileCaptureTimedEvent(Object source, ElapsedEventArgs e)
        {
            // Prevent re-entrancy while collecting the batch of images automatically
            if (FileCaptureTimer != null)
            {
                // Stopped even when importing has been stopped; only EndOfProcessIdleCallback
                // starts it again.
                FileCaptureTimer.Stop();
            }

            // trigger import with timer: only if we are in auto mode!
            if (AutoGrabbingProcessStarted)
            {
                // A tick arriving after the stop button leaves the timer stopped and triggers
                // nothing.
                TriggerImageCapture(2);
            }
        }

        #endregion

        #region CustomMethods

        /// <summary>
        /// Starts or stops automatic importing in the configured mode. The host's
        /// AutoFileImportMode is switched on first when starting and off only at the end when
        /// stopping, so it spans the whole change; the host UI is refreshed last.
        /// </summary>
        private void ActOnAutoProcess(bool startFlag)
        {
            string timingMessageTxt = null;
            if (startFlag)
            {
                ScanToPDFInstance.AutoFileImportMode = true;
            }

            if (PlugInSettings.OperatingModeIsTimer)
            {
                // initialise the file capture timer here
                if (FileCaptureTimer == null)
                {
                    // ImportTimerInterval is treated as seconds and scaled to the timer's
                    // milliseconds: 60 gives 60000 ms. The timer stays disabled here; starting
                    // runs one capture at once and the timer is first started by
                    // EndOfProcessIdleCallback.
                    FileCaptureTimer = new System.Timers.Timer(PlugInSettings.ImportTimerInterval * 1000);
                    FileCaptureTimer.Enabled = false;
                    FileCaptureTimer.Elapsed += new ElapsedEventHandler(FileCaptureTimedEvent);
                }

                if (FileCaptureTimer != null)
                {
                    if (startFlag)
                    {
                        AutoGrabbingProcessStarted = true;
                        TriggerImageCapture(2);
                    }
                    else
                    {
                        AutoGrabbingProcessStarted = false;
                        FileCaptureTimer.Stop();
                    }

                    // this section sets the status message
                    timingMessageTxt = ScanToPDFInstance.Localiser.ResourceString(
                        startFlag ? 
                        "AutoFileImport.TimerStarted.Msg" : "AutoFileImport.TimerStopped.Msg",
                        DateTime.Now, PlugInSettings.ImportTimerInterval);
                }
            }
            else
            {
                // Don't take any conversion actions if the FileSystemWatcher event handler is disabled
                // otherwise we get duplicate import files for each file copy operation.
                if (FileGrabbingWatcher != null)
                {
                    FileGrabbingWatcher.EnableRaisingEvents = false;
                }

                // Update toolstrip buttons
                AutoGrabbingProcessStarted = startFlag;

                // Files already in the folder are picked up by this immediate request, because the
                // watcher only reports files created later.
                if (startFlag)
                {
                    // Start off the auto process by grabbing up any files in the source folder
                    // when starting the automatic grabbing process
                    TriggerImageCapture(0);
                }

                // Built on the first pass only; a start with a missing folder leaves it null, and
                // a later start tries again.
                if (FileGrabbingWatcher == null)
                {
                    // Create the new file system watcher
                    FileGrabbingWatcher = CreateWatcher();
                }

                if (FileGrabbingWatcher != null)
                {
                    // The confirmation is shown as a warning box here and also in the status bar
                    // below; when no watcher could be built, neither message appears.
                    FileGrabbingWatcher.EnableRaisingEvents = startFlag;

                    timingMessageTxt = ScanToPDFInstance.Localiser.ResourceString(
                        startFlag ?
                        "AutoFileImport.FolderWatcherStarted.Msg" : "AutoFileImport.FolderWatcherStopped.Msg",
                        DateTime.Now);
                    ScanToPDFInstance.ScanToPDFUI.MessageBoxWarning(timingMessageTxt);
                }
            }
            if (!string.IsNullOrEmpty(timingMessageTxt))
            {
                ScanToPDFInstance.ScanToPDFUI.SetStatusBarMessage(timingMessageTxt);
            }
            // Timer mode reaches here too, so stopping clears the host's AutoFileImportMode in
            // both modes.
            if (!startFlag)
            {
                ScanToPDFInstance.AutoFileImportMode = false;
            }
            ScanToPDFInstance.RefreshUI();
        }

        // triggers import of the files in the import folder
        private void TriggerImageCapture(int timeOut)
        {
            // Queues a click on the host button named tbScanFromFolder rather than importing
            // directly, so the host's own scan-from-folder path does the work. It needs the busy
            // flag clear and the host idle within the timeout, and checks idleness again after
            // posting the status message. Watcher paths pass 0, timer paths pass 2.
            if (!ApplicationIsBusy && ScanToPDFInstance.WaitUntilApplicationIsIdleOrTimeOut(timeOut))
            {
                ScanToPDFInstance.ScanToPDFUI.SetStatusBarMessage(ScanToPDFInstance.Localiser.ResourceString(
                        "AutoFileImport.CheckingImagesInFolder.Msg",
                        DateTime.Now, PlugInSettings.ImportSourceDefinition.Folder));
                if (ScanToPDFInstance.WaitUntilApplicationIsIdleOrTimeOut(timeOut))
                {
                    ScanToPDFInstance.ScanToPDFUI.QueueButtonClick("tbScanFromFolder");
                }
            }
        }

        private void Initialisation()
        {
            // Goes through the property so the buttons and host UI are refreshed for the stopped
            // state.
            AutoGrabbingProcessStarted = false;
        }

        /// <summary>
        /// Both buttons are hidden in manual mode. Start is enabled only while importing is stopped
        /// and the mode is not manual; stop is enabled whenever importing runs. With actualise true
        /// the host UI is asked to update; BuildMainUI passes false.
        /// </summary>
        private void RefreshButtons(bool actualise)
        {
            if (tbStartButton != null)
            {
                tbStartButton.Visible = !PlugInSettings.OperatingModeIsManual;
                tbStartButton.Enabled = !this._AutoGrabbingProcessStarted && (!PlugInSettings.OperatingModeIsManual);
            }
            if (tbEndButton != null)
            {
                tbEndButton.Visible = !PlugInSettings.OperatingModeIsManual;
                tbEndButton.Enabled = this._AutoGrabbingProcessStarted;
            }
            if (actualise)
            {
                ScanToPDFInstance.ScanToPDFUI.Actualise();
            }
        }

        private bool MoreFilesToProcessInFolder(string folder, string importFilter, bool importSubFolder)
        {
            if (!Directory.Exists(folder))
            {
                return false;
            }

            if (string.IsNullOrEmpty(importFilter))
            {
                importFilter = "*";
            }
            if (Directory.GetFiles(folder, importFilter).Length > 0)
            {
                return true;
            }

            if (importSubFolder)
            {
                foreach (string fld in Directory.GetDirectories(folder))
                {
                    if (MoreFilesToProcessInFolder(fld, importFilter, importSubFolder))
                    {
                        return true;
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// Failures are logged rather than thrown, so one bad file does not stop the rest of the
        /// document. For a move, an existing destination is deleted first because File.Move does
        /// not replace an existing file; in unique-name mode the caller passes a name already found
        /// to be free.
        /// </summary>
        private void CopyOrMoveFile(FileAction fMode, string importFilePath, string destImageFilePath, bool overwrite)
        {
            if (fMode == FileAction.Copy)
            {
                Trace.WriteLineIf(ScanToPDFInstance.TraceSwitch.TraceVerbose, string.Format("[AutoFileImport] copy {0} to {1}", importFilePath, destImageFilePath));
                // copy file
                try
                {
                    File.Copy(importFilePath, destImageFilePath, true);
                }
                catch (Exception e)
                {
                    Trace.WriteLineIf(ScanToPDFInstance.TraceSwitch.TraceError, string.Format("[AutoFileImport] exception while copying {0}:\n{1}", destImageFilePath, e.Message));
                }
            }
            else
            {
                if (File.Exists(destImageFilePath))
                {
                    // overwrite
                    Trace.WriteLineIf(ScanToPDFInstance.TraceSwitch.TraceVerbose, string.Format("[AutoFileImport] delete existing {0}", importFilePath));
                    try
                    {
                        File.Delete(destImageFilePath);
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLineIf(ScanToPDFInstance.TraceSwitch.TraceError, string.Format("[AutoFileImport] exception while deleting {0}:\n{1}", destImageFilePath, e.Message));
                    }
                }
                Trace.WriteLineIf(ScanToPDFInstance.TraceSwitch.TraceVerbose, string.Format("[AutoFileImport] move {0} to {1}", importFilePath, destImageFilePath));
                // now move it
                try
                {
                    File.Move(importFilePath, destImageFilePath);
                }
                catch (Exception e)
                {
                    Trace.WriteLineIf(ScanToPDFInstance.TraceSwitch.TraceError, string.Format("[AutoFileImport] exception while moving {0}:\n{1}", destImageFilePath, e.Message));
                }
            }
        }
        #endregion
    }
}
