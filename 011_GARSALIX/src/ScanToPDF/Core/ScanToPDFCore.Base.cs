/*
 * Keeps the state of the capture-and-save core and the host services it offers plug-ins, which it
 * reaches through many events raised by name via TriggerPlugInEvent. The constructor parses the
 * command line and loads the application settings and user preferences. It then builds the
 * licence, variables, profiles, plug-in collection, page batch and saved device in that order.
 * AttachUI later supplies the user interface and captures the synchronisation context on which
 * QueueCommand runs commands one by one through ExecuteCommand. Save commands lead into SaveBatch,
 * which takes a batch through separation, output and removal of saved pages; once past its
 * empty-batch check, its finally resets the state to Idle.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Vallator;
using Vallator.Capture;
using Vallator.Core.CommandLine;
using Vallator.Core.Localisation;
using Vallator.ToolKit.PDF;
using ScanToPDF.Plugin;

namespace ScanToPDF.Core
{
    using SaveCancellationReason = ScanToPDF.Plugin.SaveCancellationReason;

    /// <summary>
    /// The piece of ScanToPDFCore that holds its state: construction from the program mode and the
    /// command line, the plug-in events, the settings, licence, localiser and documents, the
    /// attached user interface and the disposal.
    /// </summary>
    public partial class ScanToPDFCore : IInternalScanToPDFInstance
    {
        #region Constants

        private const string AppConfigXMLFile = "AppConfig.xml";
        private const string OptionsConfigXMLFile = "OptionsConfig.xml";
        private const string ServiceOptionsConfigXMLFile = "ServiceOptionsConfig.xml";
        /// <summary>
        /// Activation files imported beside the program or in its Activations folder.
        /// </summary>
        private const string ImportedActivationFilter = "*.sia";
        /// <summary>
        /// Both plug-in filters are read from ResourceMaster on every access rather than stored
        /// here, so a later change there is seen at the next read.
        /// </summary>
        private static string ExternalPluginFilter { get { return ResourceMaster.ExternalPluginFilter; } }
        private static string InternalPluginFilter { get { return ResourceMaster.InternalPluginFilter; } }

        /// <summary>
        /// Follows the bitness of the running process, not of Windows: a 32-bit process on 64-bit
        /// Windows yields "x86".
        /// </summary>
        public static string CPUX86OrX64String { get { return Environment.Is64BitProcess ? "x64" : "x86"; } }

        #endregion

        #region Plug-in events

        /// <summary>
        /// The methods below raise these through TriggerPlugInEvent, passing the event's name as a
        /// string next to the delegate and an EventTriggerId, so keep each string in step with its
        /// event when renaming.
        /// </summary>
        public event EventHandler<ScanToPDFCancelBaseEventArgs> plugInApplicationStartup;
        public event EventHandler<ScanToPDFCancelBaseEventArgs> plugInApplicationTermination;
        public event EventHandler<ActivationEventArgs> plugInGetActivationKey;
        public event EventHandler<ModuleEventArgs> plugInDetermineModulesToLicense;
        public event EventHandler<UIEventArgs> plugInBuildUI;
        public event EventHandler<BuildMenuEventArgs> plugInBuildMenu;
        public event EventHandler<MessageEventArgs> plugInMessage;
        public event EventHandler<CaptureDeviceEventArgs> plugInCaptureDevice;
        public event EventHandler<UIEventArgs> plugInUpdateUIState;
        public event EventHandler<DocumentJobEventArgs> plugInDocumentSaved;
        public event EventHandler<DocumentJobEventArgs> plugInTemplateDocumentSaved;
        public event EventHandler<SaveCancelledEventArgs> plugInSaveCancelled;
        public event EventHandler<ImportFileEventArgs> plugInFileImport;
        public event EventHandler<ImportFileEventArgs> plugInFileImportException;
        public event EventHandler<ImageEventArgs> plugInScannedDib;
        public event EventHandler<ImageEventArgs> plugInImportBitmap;
        public event EventHandler<ImagesEventArgs> plugInPreprocessBitmap;
        public event EventHandler<ImageEventArgs> plugInBitmapCapture;
        public event EventHandler<ImageEventArgs> plugInFileCapture;
        public event EventHandler<ImageEventArgs> plugInResetPageData;
        public event EventHandler<ImageEventArgs> plugInDeleteImage;
        public event EventHandler<DragDropEventArgs> plugInDragDropImages;
        public event EventHandler<ImageEventArgs> plugInADRPageAnalysis;
        public event EventHandler<ImageEventArgs> plugInPageAnalysis;
        public event EventHandler<ImageCaptureEventArgs> plugInCaptureStart;
        public event EventHandler<StatusDocumentJobEventArgs> plugInCaptureComplete;
        public event EventHandler<DocumentBatchEventArgs> plugInDocumentVisualisation;
        public event EventHandler<DocumentBatchEventArgs> plugInBatchSeparation;
        public event EventHandler<DocumentJobEventArgs> plugInClearBatch;
        public event EventHandler<ImageEventArgs> plugInSelectPage;
        public event EventHandler<ClonePageEventArgs> plugInClonePage;
        public event EventHandler<ButtonClickEventArgs> plugInButtonClick;
        public event EventHandler<DocumentImportEventArgs> plugInConvertTextBasedPDF;
        public event EventHandler<StartOfSaveBatchEventArgs> plugInStartOfSaveBatch;
        public event EventHandler<EndOfSaveBatchEventArgs> plugInEndOfSaveBatch;
        public event EventHandler<ImageEventArgs> plugInDocumentPagesAnalysis;
        public event EventHandler<DocumentJobEventArgs> plugInDocumentSupervision;
        public event EventHandler<DecideOnDocumentProfileEventArgs> plugInDecideOnDocumentProfile;
        public event EventHandler<GetTasksToWaitForEventArgs> plugInGetTasksToWaitFor;
        public event EventHandler<DocumentDialogEventArgs> plugInShowMetaDataDialog;
        public event EventHandler<DocumentJobEventArgs> plugInSetMetaData;
        public event EventHandler<DocumentJobEventArgs> plugInGetPossibleOutputFileFormats;
        public event EventHandler<OutputPathEventArgs> plugInGetOutputPath;
        public event EventHandler<OutputPathEventArgs> plugInFormatOutputPath;
        public event EventHandler<BuildOutputDocumentEventArgs> plugInBuildOutputDocument;
        public event EventHandler<DocumentOperationEventArgs> plugInDocumentOperation;
        public event EventHandler<GetPageMetricsAndContentEventArgs> plugInGetPageMetricsAndContent;
        public event EventHandler<LanguageEventArgs> plugInLoadLanguageDependentResources;
        public event EventHandler<DocumentProfileEventArgs> plugInDocumentProfileChanged;
        public event EventHandler<PDFStampingEventArgs> plugInPDFPageStamping;
        public event EventHandler<BookmarkingEventArgs> plugInPDFPageBookmarking;
        public event EventHandler<PDFDigitalSignatureEventArgs> plugInPDFDigitalSignature;
        public event EventHandler<CaptureImportSourceEventArgs> plugInGetImportSource;
        public event EventHandler<GetNextPageToDisplayEventArgs> plugInGetNextPageToDisplay;
        public event EventHandler<DocumentProductionEventArgs> plugInResolveAppendSituation;
        public event EventHandler<DocumentDialogEventArgs> plugInDocumentSend;
        public event EventHandler<GetVariableValueEventArgs> plugInGetVariableValue;
        public event EventHandler<EvaluateFunctionEventArgs> plugInEvaluateFunction;
        public event EventHandler<SyntaxEventArgs> plugInGetSyntax;
        public event EventHandler<ThumbnailListItemPaintEventArgs> plugInThumbnailListItemPaint;
        public event EventHandler<ImageEventArgs> plugInThumbnailListItemToolTip;
        public event EventHandler<RunScriptEventArgs> plugInRunDynamicCode;
        public event EventHandler<LoadLanguageResourceManagersEventArgs> plugInLoadLanguageResourceManagers;
        public event EventHandler<ModuleCommunicationEventArgs> plugInModuleCommunication;
        public event EventHandler<ParametersManagementEventArgs> plugInParametersManagement;

        /// <summary>
        /// SaveBatch raises plugInDecideOnLoopSave and plugInEndOfProcessIdleCallback from this
        /// group to decide on further save rounds and on ending the program.
        /// </summary>
        public event EventHandler<UIEventArgs> plugInBuildMainUI;
        public event EventHandler<UIEventArgs> plugInNegotiateUIState;
        public event EventHandler<UIEventArgs> plugInActualiseUI;
        public event EventHandler<BuildContextMenuEventArgs> plugInBuildThumbnailMenu;
        public event EventHandler<WaitEventArgs> plugInWaitUntilIdleEvent;
        public event EventHandler<ScanToPDFCancelBaseEventArgs> plugInEndOfProcessIdleCallback;
        public event EventHandler<DocumentDialogEventArgs> plugInShowAppendChoiceDialog;
        public event EventHandler<DecideOnLoopSaveEventArgs> plugInDecideOnLoopSave;
        /// <summary>
        /// A CancelEventHandler rather than EventHandler&lt;T&gt;, so its subscribers receive a
        /// plain CancelEventArgs that carries no reference to the core.
        /// </summary>
        public event System.ComponentModel.CancelEventHandler plugInSaveFileDialogFileOk;

        #endregion

        #region Fields

        /// <summary>
        /// Set once from the constructor's mode argument; being readonly, it cannot change for the
        /// life of the core.
        /// </summary>
        private readonly ScanToPDFMode scanToPDFMode;
        private LanguageMaster languageMaster;
        /// <summary>
        /// Created in the constructor and filled from the settings file only when that file exists;
        /// otherwise it keeps what the AppSettings constructor gives it.
        /// </summary>
        private AppSettings _AppSettings;
        private AppSettings cSettings;
        private ImageCaptureEventArgs _CaptureStartEvArgs;
        /// <summary>
        /// Shared by ExecuteCommand, which calls Set(true) before a scan-and-send, and SaveBatch,
        /// which reads ScanAndSend to force send-only output and calls Set(false) in its finally.
        /// </summary>
        private CaptureSettings _CaptureProperties = new CaptureSettings();
        /// <summary>
        /// SendOnly is set at the start of each SaveBatch and put back to false in its finally, so
        /// it is only true while a save runs.
        /// </summary>
        private OutputProperties _outputProperties = new OutputProperties();
        /// <summary>
        /// Left null until the SaveOptionsDefinition property first builds it.
        /// </summary>
        private SaveOptionsDefinition _SaveOptionsDefinition;
        /// <summary>
        /// Starts from the preferences in the constructor and is replaced by RetrieveImportSource
        /// for each capture that calls it.
        /// </summary>
        private ImportSourceDefinition currentImportSourceDefinition;
        private bool _WiaEnabled = true;
        private bool _IsWiaAvailable;
        private bool _IsTwainAvailable;
        private int _FirstTimeRun = -1;
        private bool alreadyNegotiatedWithScanner;
        private bool firstDocumentCreated;
        private string externallySetPDFFilePath;
        private string appSettingsFilePath;
        private string allUsersPreferencesFilePath;
        private string userPreferencesFilePath;
        private string appInfoTextFilePath;
        private string _LocalLicenceFilePath;
        private int pageCaptureCounter;
        private List<Task> pageCaptureTasks = new List<Task>();
        /// <summary>
        /// CancellationToken hands out this source's token; Dispose releases the source, and
        /// reading CancellationToken afterwards throws ObjectDisposedException.
        /// </summary>
        private CancellationTokenSource pageCaptureCancellationTokenSource = new CancellationTokenSource();
        // Page tasks run one at a time in the order they were queued, so pages join the batch in capture order.
        private TaskScheduler pageCaptureTaskScheduler = new ConcurrentExclusiveSchedulerPair().ExclusiveScheduler;
        /// <summary>
        /// Nesting counter for LockProfileChange and UnlockProfileChange; while it is above zero
        /// the DocumentProfile setter ignores new values.
        /// </summary>
        private int profileChangeLocks;
        /// <summary>
        /// Locked on itself in QueueCommand and RunQueuedCommands, so commands can be queued from a
        /// thread other than the one draining the queue.
        /// </summary>
        private readonly Queue<ScanToPDFCommand> commandQueue = new Queue<ScanToPDFCommand>();

        #endregion

        #region Construction and disposal

        /// <summary>
        /// Creates the core for the program mode and its command line: reads the switches, the
        /// application settings (AppConfig.xml) and the user preferences (OptionsConfig.xml),
        /// prepares the localiser, the licence, the batch and the plug-in collection.
        /// </summary>
        public ScanToPDFCore(ScanToPDFMode mode, string[] args)
        {
            // Later steps read CoreSettings.CapturePreferences for the import source, the saved
            // device and the JPEG quality, so they must stay below the loading of the settings and
            // preferences.
            scanToPDFMode = mode;
            CurrentApplicationState = ApplicationState.Startup;
            // A null args array becomes an empty one, so the parser is never handed null.
            CommandLineArguments = new CommandLineArguments(args ?? new string[0]);
            ResourceSuppliers = new List<IResourceSupplier>();
            languageMaster = new LanguageMaster(null);
            CoreSettings = new CoreSettings(this);
            _AppSettings = new AppSettings(this);
            // A missing settings file is not an error; the object keeps its constructed values.
            if (File.Exists(AppSettingsFilePath))
                _AppSettings.LoadFromXMLFile(AppSettingsFilePath);
            LoadUserPreferencesFromFile(LocateUserPreferencesFilePath());
            // The first flag is true except in the e-mail program, the second is IsService (false
            // in this class), the third tells whether /randomserial is on the command line; the
            // others are fixed values and the current time.
            ScanToPDFLicence = new ScanToPDFLicence(this, new Tuple<bool, bool, bool, bool, DateTime, string, object>(
                !IsScanToEmail, IsService, CommandLineArguments["randomserial"] != null, false, DateTime.Now, string.Empty, null));
            VariableList = new ScanToPDFVariableCollection();
            GlobalVars = VariableList;
            DocumentProfiles = new DocumentProfileList();
            PlugInCollection = new ScanToPDFPlugInCollection(this);
            // A /tmp value redirects the static ScanToPDFPage.TemporaryFilesPath shared by every
            // page; an empty value, or one equal to true.ToString() ("True"), leaves it unchanged.
            string tmp = CommandLineArguments["tmp"];
            if (!string.IsNullOrEmpty(tmp) && tmp != true.ToString())
                ScanToPDFPage.TemporaryFilesPath = tmp;
            // CapturedPageCollection is the capture batch that commands save from and that
            // SaveBatch removes saved pages from.
            CapturedPageCollection = new ScanToPDFDocument(this);
            currentImportSourceDefinition = new ImportSourceDefinition(CoreSettings.CapturePreferences.ImportSourceDefinition);
            // Until a device is selected, captures use the device saved in the preferences (its
            // engine and id; the engine's default device when none is saved).
            CaptureDeviceDescriptor savedDevice = CoreSettings.CapturePreferences.CaptureDeviceDescriptor;
            // Only a device object is built here; no TWAIN or WIA manager selection takes place
            // until SetCaptureDevice is called.
            SelectedDevice = new CaptureDevice(this, savedDevice.Engine, savedDevice.DeviceId, savedDevice.DisplayName);
            ScanToPDFDocument.SetJpegQuality(CoreSettings.CapturePreferences.JpegQuality);
            // TWAIN availability depends on the switch alone; below, && short-circuits, so
            // CreateWIAControl is not called at all when WIA is disabled by switch.
            _IsTwainAvailable = !TwainDisabledBySwitch;
            // WIA's device manager is started here, among the constructor's helpers (CreateWIAControl).
            _IsWiaAvailable = !WiaDisabledBySwitch && CreateWIAControl();
        }

        /// <summary>
        /// Attaches the user interface the core drives; mainUI tells that it is the program's
        /// main window, which runs the start sequence itself (plug-ins, languages, activations:
        /// MainFrame's OnStarted). True when the user interface is attached.
        /// </summary>
        public bool AttachUI(IScanToPDFUI ui, bool mainUI)
        {
            // A null ui is accepted and makes the method return false, but the synchronisation
            // context is captured either way.
            ScanToPDFUI = ui;
            // Queued commands run later on the thread that attached the user interface.
            uiSynchronizationContext = SynchronizationContext.Current;
            return ScanToPDFUI != null;
        }

        /// <summary>
        /// Null when AttachUI has not run or ran on a thread without a synchronisation context;
        /// QueueCommand then drains the queue on the thread pool instead.
        /// </summary>
        private SynchronizationContext uiSynchronizationContext;

        /// <summary>
        /// The task that uploads the usage statistics; waited for at the end of the program.
        /// </summary>
        public Task TelemetryUploadTask { get; private set; }

        /// <summary>
        /// Ends the program: the user interface is asked to close (End, ForcedEnd or Restart);
        /// with User the window is already closed by the user and only the plug-ins are told.
        /// </summary>
        public void ExitApplication(TerminationMode terminationMode = TerminationMode.Normal)
        {
            // The restart flag is set on the UI before the Restart command is broadcast further
            // down.
            if (terminationMode == TerminationMode.Restart && ScanToPDFUI != null)
                ScanToPDFUI.IsRestarting = true;
            // The state becomes Idle before plug-ins or the UI are told, which releases any caller
            // looping in WaitUntilApplicationIsIdleOrTimeOut.
            CurrentApplicationState = ApplicationState.Idle;
            if (terminationMode == TerminationMode.User)
            {
                TriggerPlugInEvent("plugInApplicationTermination", plugInApplicationTermination, null,
                    new ScanToPDFCancelBaseEventArgs(this), EventTriggerId.None);
            }
            else if (ScanToPDFUI != null && ScanToPDFUI.HasUI)
            {
                // Forced maps to ForcedEnd, Restart to Restart, and Normal or any other mode to
                // End. Without a UI that has a window, a non-User termination does nothing beyond
                // the state change.
                BroadcastUICommand(terminationMode == TerminationMode.Forced ? UICommand.ForcedEnd :
                                   terminationMode == TerminationMode.Restart ? UICommand.Restart : UICommand.End);
            }
        }

        private bool disposed;

        public void Dispose()
        {
            // Repeat calls return at once; the flag is set before the cleanup, so a call made
            // during it also returns.
            if (disposed)
                return;
            disposed = true;
            // Plug-ins are unloaded first, then the batch pages are cleared, and the cancellation
            // source is released last.
            if (PlugInCollection != null)
                PlugInCollection.UnloadPlugIns();
            if (CapturedPageCollection != null)
                CapturedPageCollection.ClearAllPages(true);
            pageCaptureCancellationTokenSource.Dispose();
        }

        #endregion

        #region Properties

        public IScanToPDFUI ScanToPDFUI { get; private set; }
        public List<IResourceSupplier> ResourceSuppliers { get; private set; }
        /// <summary>
        /// The localiser is the LanguageMaster made in the constructor, and the core is its own
        /// resourcer.
        /// </summary>
        public ILocaliser Localiser { get { return languageMaster; } }
        public IResourcer Resourcer { get { return this; } }
        public CommandLineArguments CommandLineArguments { get; set; }
        public CoreSettings CoreSettings { get; set; }
        public ScanToPDFLicence ScanToPDFLicence { get; set; }
        public ScanToPDFPlugInCollection PlugInCollection { get; set; }
        public ActivationEventArgs ActivationEventArgs { get; set; }
        public LanguageEventArgs LanguageEventArgs { get; private set; }
        public ScanToPDFDocument CapturedPageCollection { get; set; }
        public ScanToPDFDocument ActiveOutputDocument { get; set; }
        /// <summary>
        /// Set only by SeparateOutputDocuments; SaveBatch reads it right after separation.
        /// </summary>
        public List<ScanToPDFDocument> SeparatedOutputDocuments { get; private set; }
        /// <summary>
        /// Replaced by a new collection at the start of every SaveBatch.
        /// </summary>
        public ScanToPDFDocumentCollection DocumentSavedCollection { get; set; }
        public ScanToPDFVariableCollection VariableList { get; private set; }
        public IScanToPDFVariableCollection GlobalVars { get; private set; }
        public DocumentProfileList DocumentProfiles { get; private set; }
        /// <summary>
        /// UIDrawThumbnailListBoxItem sets this to the painted item's page before raising the paint
        /// event.
        /// </summary>
        public ScanToPDFPage CurrentlyProcessedPage { get; set; }
        /// <summary>
        /// Startup from the constructor, Save while SaveBatch runs, Idle after a save or on exit.
        /// </summary>
        public ApplicationState CurrentApplicationState { get; set; }
        public CaptureDevice SelectedDevice { get; private set; }
        public string LastOutputFilePath { get; private set; }
        /// <summary>
        /// Example: LastOutputFilePath "out\scan.pdf" gives "out"; a null or empty path gives null.
        /// </summary>
        public string LastSaveFolder { get { return string.IsNullOrEmpty(LastOutputFilePath) ? null : Path.GetDirectoryName(LastOutputFilePath); } }
        public int CaptureBatchCounter { get; private set; }
        public bool AutoFileImportMode { get; set; }
        public bool UseDocumentTemplates { get; set; }
        public bool UserManuallySelectedPages { get; set; }
        public bool RetainImagesAfterSave { get; set; }
        public OutputProperties OutputProperties { get { return _outputProperties; } }
        public CancellationToken CancellationToken { get { return pageCaptureCancellationTokenSource.Token; } }
        public DateTime LicCreationTime { get; set; } = DateTime.MaxValue;

        public bool IsService { get { return false; } }
        /// <summary>
        /// The entry assembly name is compared case-insensitively; with no entry assembly the ?.
        /// gives null, the comparison is non-zero and the result is false.
        /// </summary>
        public bool IsScanToEmail { get { return string.Compare(Assembly.GetEntryAssembly()?.GetName().Name, "scantoemail", true) == 0; } }
        public bool IsScanToPDF { get { return !IsScanToEmail; } }
        /// <summary>
        /// Any /foreground switch, whatever its value, turns tasks off.
        /// </summary>
        public bool UseTasks { get { return CommandLineArguments["foreground"] == null; } }
        public bool UseRefreshEcoMode { get { return ScanToPDFUI != null && ScanToPDFUI.UseRefreshEcoMode; } }
        /// <summary>
        /// typeof(ScanToPDFCore).Namespace is "ScanToPDF.Core", so this yields "ScanToPDF";
        /// GetImageList uses it when no namespace is given.
        /// </summary>
        public string Namespace { get { return typeof(ScanToPDFCore).Namespace.Split('.')[0]; } }
        public string SystemName { get { return null; } }
        public bool IsIdle { get { return CurrentApplicationState == ApplicationState.Idle; } }
        public bool CanScan { get { return !HardwareCaptureDevicesNotAvailable; } }
        /// <summary>
        /// False as soon as either the settings context or UseGlobalSettings is global.
        /// </summary>
        public bool CoreSettingsAreUserSpecific { get { return !(AppSettings.CoreSettingsContextIsGlobal || UseGlobalSettings); } }
        public int GetMaxBatchCount { get { return CoreSettings.CapturePreferences.MaxBatchCount; } }
        /// <summary>
        /// RetrieveImportSource ignores this value when it is empty or equals true.ToString().
        /// </summary>
        public string ScanFromFolderArg { get { return CommandLineArguments["scanfromfolder"]; } }
        public bool ScanFromFile { get { return CommandLineArguments["scanfromfile"] != null; } }
        public string ImportFileArg { get { return CommandLineArguments["importfile"]; } }
        public ScanToPDFEdition Edition { get { return ScanToPDFLicence.Edition; } }

        public SaveOptionsDefinition SaveOptionsDefinition
        {
            get
            {
                // Built on first read from CoreSettings.CapturePreferences and kept for later
                // reads.
                if (_SaveOptionsDefinition == null)
                    _SaveOptionsDefinition = new SaveOptionsDefinition(CoreSettings.CapturePreferences.SaveOptionsDefinition);
                return _SaveOptionsDefinition;
            }
        }

        private string documentProfile;
        public string DocumentProfile
        {
            // An unset profile reads as "Default" while the field stays null, so a first set to
            // "Default" still counts as a change: null differs from "Default" and the event fires
            // with previous null.
            get { return string.IsNullOrEmpty(documentProfile) ? "Default" : documentProfile; }
            set
            {
                // Ignored while locked or when equal; string == is ordinal and case-sensitive, so
                // going from "Default" to "default" is a change.
                if (profileChangeLocks > 0 || value == documentProfile)
                    return;
                string previous = documentProfile;
                documentProfile = value;
                // The field is updated before the event, so handlers reading DocumentProfile see
                // the new value.
                TriggerPlugInEvent("plugInDocumentProfileChanged", plugInDocumentProfileChanged, null,
                    new DocumentProfileEventArgs(this, previous, value), EventTriggerId.DocumentProfileChange);
            }
        }

        /// <summary>
        /// Calls nest: two locks need two unlocks, and an unlock with no lock held is ignored
        /// rather than going negative.
        /// </summary>
        public void LockProfileChange() { profileChangeLocks++; }
        public void UnlockProfileChange() { if (profileChangeLocks > 0) profileChangeLocks--; }

        #endregion

        #region Capture state

        /// <summary>
        /// Makes the device the one captures use, with its engine's manager (TWAIN or WIA).
        /// False when the manager does not know the device.
        /// </summary>
        public bool SetCaptureDevice(CaptureDevice captureDevice)
        {
            // Null is rejected without touching the current selection.
            if (captureDevice == null)
                return false;
            // The selection is replaced before the manager check, so it stays even when the method
            // returns false.
            SelectedDevice = captureDevice;
            if (captureDevice.Engine == ImageCaptureEngine.WIA)
            {
                // A device that already is a WiaDevice is used directly; otherwise the WIA manager
                // looks one up by DeviceId.
                Vallator.Wia.WiaDevice wiaDevice = captureDevice as Vallator.Wia.WiaDevice ??
                    Vallator.Wia.WIAManager.GetDevice(captureDevice.DeviceId) as Vallator.Wia.WiaDevice;
                WIA.Device device;
                return wiaDevice != null && Vallator.Wia.WIAManager.SelectDevice(wiaDevice, out device);
            }
            // Every engine other than WIA takes this TWAIN path; the manager's selection is
            // assigned even when the lookup gives null, and the false result reports that.
            Vallator.Twain.TwainDevice twainDevice = captureDevice as Vallator.Twain.TwainDevice ??
                Vallator.Capture.TWAINManager.GetDevice(captureDevice.DeviceId);
            Vallator.Capture.TWAINManager.SelectedDevice = twainDevice;
            return twainDevice != null;
        }

        /// <summary>
        /// The counter only rises here and goes back to zero in ResetCaptureBatchCounter.
        /// </summary>
        private void IncrementCaptureBatchCounter() { CaptureBatchCounter++; }
        private void ResetCaptureBatchCounter() { CaptureBatchCounter = 0; }

        /// <summary>
        /// After a capture: Idle, or straight to the save when it is automatic.
        /// </summary>
        private void ResetStateToIdleOrWaitingForSave()
        {
            CurrentApplicationState = ApplicationState.Idle;
            BroadcastUICommand(UICommand.Refresh);
        }

        /// <summary>
        /// Selects the page in the batch view (at the index when page is null).
        /// </summary>
        private void SelectPageToDisplay(ScanToPDFPage page, int index = -1)
        {
            // Nothing happens without a window and a main view.
            if (ScanToPDFUI == null || !ScanToPDFUI.HasUI || ScanToPDFUI.MainView == null)
                return;
            // A given page takes precedence: its position in the batch replaces the index
            // argument.
            if (page != null)
                index = CapturedPageCollection.IndexOf(page);
            // Out-of-range positions, such as the default -1, are dropped; with 5 pages only 0 to
            // 4 select a thumbnail.
            if (index >= 0 && index < CapturedPageCollection.Count)
                ScanToPDFUI.ExecuteUIAction(() => ScanToPDFUI.MainView.SetCurrentThumbnail(index));
        }

        /// <summary>
        /// The import folder and filter for this capture: a plug-in may supply them, otherwise the
        /// preferences (or the /scanfromfolder switch) do.
        /// </summary>
        private void RetrieveImportSource(EventTriggerId eventTriggerId)
        {
            // Sources are applied in order, each able to override the previous one: the
            // preferences, then plugInGetImportSource handlers, then a plug-in value for the
            // import-source variable, then the /scanfromfolder folder.
            CaptureImportSourceEventArgs evArgs = new CaptureImportSourceEventArgs(this);
            evArgs.ImportSource = new ImportSourceDefinition(CoreSettings.CapturePreferences.ImportSourceDefinition);
            TriggerPlugInEvent("plugInGetImportSource", plugInGetImportSource, null, evArgs, eventTriggerId);
            // A plug-in may also answer the _ImportSourceDefinition variable, as for MainFrame.ImportSourceDefinition.
            GetVariableValueEventArgs gvv = new GetVariableValueEventArgs(this, MainFrame.STR_ImportSourceDefinition) { Value = evArgs.ImportSource.Clone() };
            // The variable's answer is applied only when the event was handled, a value was
            // reported and that value is an ImportSourceDefinition; any other type is ignored.
            if (TriggerPlugInEvent("plugInGetVariableValue", plugInGetVariableValue, null, gvv, EventTriggerId.GetVariableValue) && gvv.HasValue && gvv.Value is ImportSourceDefinition)
                evArgs.ImportSource.Set((ImportSourceDefinition)gvv.Value);
            currentImportSourceDefinition = evArgs.ImportSource;
            string folder = ScanFromFolderArg;
            // The switch loses when a plug-in set OverrideImportSource, and an empty value or one
            // equal to true.ToString() is not a folder; only Folder is replaced, other settings
            // stay.
            if (!evArgs.OverrideImportSource && !string.IsNullOrEmpty(folder) && folder != true.ToString())
                currentImportSourceDefinition.Folder = folder;
        }

        #endregion

        #region Host services for the plug-ins

        /// <summary>
        /// The command line of this process as it was typed (without the program path), for a
        /// second launch to hand over to the first.
        /// </summary>
        public static bool GetCommandLineArguments(ref string commandLine)
        {
            string line = Environment.CommandLine;
            string[] args = Environment.GetCommandLineArgs();
            if (string.IsNullOrEmpty(line) || args.Length == 0)
                return false;
            // With a quoted program path the arguments start after the closing quote, else after
            // as many characters as args[0] holds. For the line "C:\p\a.exe" /scan (quotes
            // included) the closing quote is at 11, start becomes 12 and the result is /scan.
            int start = line.StartsWith("\"") ? line.IndexOf('"', 1) + 1 : args[0].Length;
            // A quoted path with no closing quote gives IndexOf -1, so start 0 and an empty
            // result, while true is still returned.
            commandLine = start > 0 && start <= line.Length ? line.Substring(start).Trim() : string.Empty;
            return true;
        }

        /// <summary>
        /// Both dictionaries compare keys case-insensitively under the current culture, so "Name"
        /// and "name" are one key.
        /// </summary>
        public List<Vallator.Parsers.FunctionDefinition> PluginFunctions { get; } = new List<Vallator.Parsers.FunctionDefinition>();
        public IDictionary<string, VariableDefinition> VariableDefinitions { get; } = new Dictionary<string, VariableDefinition>(StringComparer.CurrentCultureIgnoreCase);
        public IDictionary<string, List<string>> DynamicVariablesDictionary { get; } = new Dictionary<string, List<string>>(StringComparer.CurrentCultureIgnoreCase);

        public void AddFunction(string functionName, int minParameters, int maxParameters)
        {
            AddFunction(new Vallator.Parsers.FunctionDefinition(functionName, minParameters, maxParameters));
        }

        public void AddFunction(string functionName, int minParameters, int maxParameters, Vallator.Parsers.FunctionEvaluatorDelegate functionEvaluator)
        {
            AddFunction(new Vallator.Parsers.FunctionDefinition(functionName, minParameters, maxParameters, functionEvaluator));
        }

        private void AddFunction(Vallator.Parsers.FunctionDefinition functionDefinition)
        {
            // The list keeps every registration while FunctionDefinitions keeps the last one per
            // name, so adding a name twice leaves two list entries and one dictionary entry.
            PluginFunctions.Add(functionDefinition);
            FunctionDefinitions[functionDefinition.Name] = functionDefinition;
        }

        /// <summary>
        /// Names of the variables a plug-in (module) makes available; all of them without a module.
        /// </summary>
        public List<string> GetDynamicVariables(string module = null)
        {
            List<string> variables = new List<string>();
            // Keys match case-insensitively; with module null every list is added, so a name given
            // by two modules appears twice.
            foreach (KeyValuePair<string, List<string>> entry in DynamicVariablesDictionary)
            {
                if (module == null || string.Compare(entry.Key, module, true) == 0)
                    variables.AddRange(entry.Value);
            }
            return variables;
        }

        /// <summary>
        /// Splits the batch into the output documents: the batch-separation plug-ins decide, else
        /// the batch is one document.
        /// </summary>
        public void SeparateOutputDocuments(DocumentBatchEventArgs evArgs)
        {
            // Separation runs first; a null or empty OutputDocuments list means a single document,
            // the event's own Document or the whole batch when that is null. Three documents from
            // a plug-in give three; none gives one.
            TriggerPlugInEvent("plugInBatchSeparation", plugInBatchSeparation, null, evArgs, EventTriggerId.BatchSeparation);
            SeparatedOutputDocuments = (evArgs.OutputDocuments != null && evArgs.OutputDocuments.Count > 0)
                ? evArgs.OutputDocuments : new List<ScanToPDFDocument> { evArgs.Document ?? CapturedPageCollection };
        }

        /// <summary>
        /// Plug-in data folder: the Redirection expression of AppConfig.xml when it expands, else
        /// the plug-ins folder.
        /// </summary>
        public string PluginsDataFolder
        {
            get
            {
                // Expanded on every read; when expansion fails an error is traced, if enabled, and
                // the plug-ins folder is returned instead.
                string unevaluatedPluginsDataFolder = AppSettings.UnevaluatedRedirectionPluginsDataFolder;
                if (!string.IsNullOrEmpty(unevaluatedPluginsDataFolder))
                {
                    string pluginsDataFolder;
                    if (ExpandVariableExpression(unevaluatedPluginsDataFolder, out pluginsDataFolder))
                        return pluginsDataFolder;
                    if (TraceSwitch.TraceError)
                        WriteLine("Cannot redirect global settings location to " + unevaluatedPluginsDataFolder);
                }
                return PluginsFolder;
            }
        }

        /// <summary>
        /// Replaces the command line (one handed over by a second launch) and applies it.
        /// </summary>
        public void UpdateCommandLineArguments(string commandLineStr)
        {
            // The new command line replaces the old one entirely before ReloadCommandLinesValues
            // reapplies it.
            CommandLineArguments = new CommandLineArguments(commandLineStr);
            ReloadCommandLinesValues(true);
        }

        public void UpdateCommandLineArgument(string arg)
        {
            // Unlike the replacement above, the existing arguments stay and one more is added
            // before reloading.
            CommandLineArguments.AddArgument(arg);
            ReloadCommandLinesValues(true);
        }

        /// <summary>
        /// Waits, pumping messages, until the core is idle; no time limit when secTimeOut is 0 or
        /// less. False when the time ran out.
        /// </summary>
        public bool WaitUntilApplicationIsIdleOrTimeOut(int secTimeOut)
        {
            // Spins without sleeping, pumping the calling thread's messages with DoEvents so work
            // on that thread can move the state to Idle. With secTimeOut 5 it returns false at the
            // first check past 5 seconds; an already idle core returns true at once.
            DateTime start = DateTime.Now;
            while (CurrentApplicationState != ApplicationState.Idle)
            {
                System.Windows.Forms.Application.DoEvents();
                if (secTimeOut > 0 && (DateTime.Now - start).TotalSeconds > secTimeOut)
                    return false;
            }
            return true;
        }

        #endregion

        #region Window services for the plug-ins (forwarded to the user interface)

        /// <summary>
        /// Each window service forwards to the UI and does nothing before AttachUI or when AttachUI
        /// was given null.
        /// </summary>
        public void LoadListControl(System.Windows.Forms.ListControl ctrl, object[] dataNames, object defaultValue)
        {
            if (ScanToPDFUI != null)
                ScanToPDFUI.LoadListControl(ctrl, dataNames, defaultValue);
        }

        public void LoadListControl<TObject>(System.Windows.Forms.ListControl ctrl, IDictionary<TObject, string> keyValueDictionary, object defaultValue)
        {
            if (ScanToPDFUI != null)
                ScanToPDFUI.LoadListControl(ctrl, keyValueDictionary, defaultValue);
        }

        public void InitialiseHelpTopics(object containerObject)
        {
            if (ScanToPDFUI != null)
                ScanToPDFUI.InitialiseHelpTopics(containerObject);
        }

        public void RefreshUI()
        {
            if (ScanToPDFUI != null)
                ScanToPDFUI.RefreshUI();
        }

        /// <summary>
        /// The page shown in the window; null without one.
        /// </summary>
        public ScanToPDFPage GetCurrentPage()
        {
            return ScanToPDFUI != null ? ScanToPDFUI.GetCurrentPage() : null;
        }

        #endregion

        #region Resources of other assemblies

        /// <summary>
        /// The image list of an assembly's embedded images
        /// "&lt;nameSpace&gt;.Resources.&lt;folder&gt;&lt;W&gt;x&lt;H&gt;.&lt;enum name&gt;-&lt;W&gt;x&lt;H&gt;.png", one per name of
        /// the enum, in the enum's order (a plug-in's toolbar images).
        /// </summary>
        public System.Windows.Forms.ImageList GetImageList(Assembly assembly, string nameSpace, string folder, Type resourceEnumType, System.Drawing.Size size)
        {
            // An empty nameSpace falls back to Namespace, the core's root namespace.
            if (string.IsNullOrEmpty(nameSpace))
                nameSpace = Namespace;
            System.Windows.Forms.ImageList imageList = new System.Windows.Forms.ImageList();
            imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            imageList.ImageSize = size;
            // Interpolation fills the size now, while "{0}" is concatenated as literal text for
            // string.Format below. Namespace "P", folder "Bar", size 16x16 and enum name Open give
            // "P.Resources.Bar16x16.Open-16x16.png".
            string path = $"{nameSpace}.Resources.{folder}{size.Width}x{size.Height}." + "{0}" + $"-{size.Width}x{size.Height}.png";
            foreach (string name in Enum.GetNames(resourceEnumType))
            {
                System.Drawing.Bitmap bitmap = Vallator.Core.ResourceHelper.LoadBitmap(assembly, string.Format(path, name));
                // A missing bitmap is skipped without leaving a gap, so from there on image
                // indexes no longer match the enum's order.
                if (bitmap != null)
                    imageList.Images.Add(bitmap);
            }
            return imageList;
        }

        #endregion

        #region Legacy host services (IInternalScanToPDFInstance)

        /// <summary>
        /// Plug-ins may supply a resource (string, image, stream) before the program's own.
        /// </summary>
        public event EventHandler<LoadExternalResourceEventArgs> plugInLoadExternalResources;

        public void LoadExternalResource(LoadExternalResourceEventArgs evArgs)
        {
            TriggerPlugInEvent("plugInLoadExternalResources", plugInLoadExternalResources, null, evArgs, EventTriggerId.LoadExternalResource);
        }

        /// <summary>
        /// Functions known by name to the legacy parser (filled by
        /// ScanToPDF.Plugin.ExpressionParser.InitialiseVariableAndFunctionDefinitions and AddFunction).
        /// </summary>
        public Dictionary<string, Vallator.Parsers.FunctionDefinition> FunctionDefinitions { get; } =
            new Dictionary<string, Vallator.Parsers.FunctionDefinition>(StringComparer.CurrentCultureIgnoreCase);

        public bool MailUI { get { return ScanToPDFUI != null && ScanToPDFUI.MailUI; } }

        /// <summary>
        /// Evaluates a condition; defaultValue when it cannot be evaluated (the result is false
        /// then).
        /// </summary>
        public bool ResolveCondition(string condition, bool defaultValue, out bool resultCondition)
        {
            // On success TryParseCondition fills resultCondition; on failure it is overwritten
            // with defaultValue, so callers may use it either way.
            if (GetExpressionParser(condition).TryParseCondition(out resultCondition))
                return true;
            resultCondition = defaultValue;
            return false;
        }

        public object EvaluateExternalFunction(string functionName, string unparsedFunctionParameters, List<object> funcParameters, ScanToPDFDocument document, ScanToPDFPage page)
        {
            // A value counts only when a plug-in handled the event and set one; otherwise null,
            // the same result as a plug-in returning null.
            EvaluateFunctionEventArgs ev = new EvaluateFunctionEventArgs(this, document, page, functionName, unparsedFunctionParameters, funcParameters);
            if (TriggerPlugInEvent("plugInEvaluateFunction", plugInEvaluateFunction, null, ev, EventTriggerId.EvaluateFunction) && ev.HasValue)
                return ev.Value;
            return null;
        }

        /// <summary>
        /// Lets the plug-ins paint over a thumbnail (the item's page is made current first).
        /// </summary>
        public void UIDrawThumbnailListBoxItem(System.Windows.Forms.DrawItemEventArgs itemDrawEventArgs, Vallator.Gui.ThumbnailListBox.ThumbnailListBoxItem thumbnailListBoxItem)
        {
            // The null check leaves CurrentlyProcessedPage untouched when no plug-in subscribes;
            // with subscribers it keeps pointing at the painted item's page afterwards.
            if (plugInThumbnailListItemPaint != null)
            {
                CurrentlyProcessedPage = thumbnailListBoxItem.Page;
                TriggerPlugInEvent("plugInThumbnailListItemPaint", plugInThumbnailListItemPaint, null,
                    new ThumbnailListItemPaintEventArgs(this, thumbnailListBoxItem, itemDrawEventArgs), EventTriggerId.ListBoxItemPaint);
            }
        }

        #endregion

        #region Save

        /// <summary>
        /// Saves the given pages as one output document (the pages the user selected, or one page
        /// of the viewer).
        /// </summary>
        private Task<bool> SaveManuallySelectedPages(ScanToPDFDocument document, bool retainImagesAfterSave)
        {
            // Never send-only; the saved pages leave the batch unless retainImagesAfterSave is
            // true.
            return SaveBatch(document, true, retainImagesAfterSave, false);
        }

        /// <summary>
        /// The save of a batch: the plug-ins see its start, split it into output documents (one
        /// when none does), each document is produced and distributed (DocumentSaved), the saved
        /// pages then leave the batch unless they are retained, and the plug-ins see its end. A
        /// cancelled save is reported to them. sendOnly writes temporary files that are mailed, as
        /// does every save of the e-mail program and of a scan-and-send (MainFrame.DoOnlySend).
        /// </summary>
        private async Task<bool> SaveBatch(ScanToPDFDocument pages, bool userManuallySelectedPages, bool retainImagesAfterSave, bool sendOnly)
        {
            // An empty or null batch returns false before any state changes, so the finally below,
            // with its Idle and refresh, does not run.
            if (pages == null || pages.Count == 0)
                return false;
            UserManuallySelectedPages = userManuallySelectedPages;
            RetainImagesAfterSave = retainImagesAfterSave;
            // The e-mail program and a scan-and-send force send-only whatever the caller passed.
            _outputProperties.SendOnly = sendOnly || IsScanToEmail || _CaptureProperties.ScanAndSend;
            CurrentApplicationState = ApplicationState.Save;
            // A new collection per save; its count is compared across each round below to tell
            // whether that round saved anything.
            DocumentSavedCollection = new ScanToPDFDocumentCollection(this);
            bool saved = false;
            try
            {
                StartOfSaveBatchEventArgs startArgs = new StartOfSaveBatchEventArgs(this, pages);
                TriggerPlugInEvent("plugInStartOfSaveBatch", plugInStartOfSaveBatch, null, startArgs, EventTriggerId.StartOfSaveBatch);
                // The cancel becomes the exception so the catch below reports it to plug-ins as
                // SupervisionBatchCancelled.
                if (startArgs.Cancel)
                    throw new SaveCancellationException(SaveCancellationReason.SupervisionBatchCancelled);
                bool loopSave;
                do
                {
                    // As MainFrame's BatchSeparation: the plug-ins fill an empty document (a
                    // separating plug-in takes the batch's first document), else it takes the pages.
                    DocumentBatchEventArgs batchArgs = new DocumentBatchEventArgs(this, CreateEmptyActiveDocument());
                    // Separation comes before the pages are added: when no plug-in returns
                    // documents, SeparatedOutputDocuments holds batchArgs.Document itself, and the
                    // AddRange below fills that same object before the loop reads it.
                    SeparateOutputDocuments(batchArgs);
                    if (!batchArgs.JobDoneByPlugIn && !batchArgs.DocumentHasPages)
                        batchArgs.Document.AddRange(pages);
                    int savedBefore = DocumentSavedCollection.Count;
                    foreach (ScanToPDFDocument document in SeparatedOutputDocuments)
                    {
                        // Documents without included pages are skipped, so a separation giving
                        // only empty documents saves nothing.
                        if (document.IncludedPageCount == 0)
                            continue;
                        ActiveOutputDocument = document;
                        DocumentJobEventArgs jobArgs = new DocumentJobEventArgs(this, document);
                        // Documents are awaited one after another; only a true result adds the
                        // document to DocumentSavedCollection and raises DocumentSaved.
                        if (await DecideOnDocumentProfileThenWaitAndProduceOutput(this, jobArgs))
                        {
                            DocumentSavedCollection.Add(jobArgs.Document);
                            DocumentSaved(this, jobArgs);
                            saved = true;
                        }
                    }
                    // After each round that saved something, the saved pages leave the view's
                    // thumbnails first and then the batch.
                    if (saved && !retainImagesAfterSave)
                    {
                        ScanToPDFDocument savedPages = DocumentSavedCollection.Pages;
                        if (ScanToPDFUI != null && ScanToPDFUI.MainView != null)
                            ScanToPDFUI.MainView.RemoveThumbnailsCorrespondingToPages(savedPages);
                        CapturedPageCollection.RemovePages(savedPages, true);
                    }
                    // As MainFrame's DocumentSaved: a plug-in may have the rest of the batch saved
                    // as further documents.
                    DecideOnLoopSaveEventArgs loopArgs = new DecideOnLoopSaveEventArgs(this, userManuallySelectedPages, retainImagesAfterSave);
                    TriggerPlugInEvent("plugInDecideOnLoopSave", plugInDecideOnLoopSave, null, loopArgs, EventTriggerId.DecideOnLoopSave);
                    // Another round needs a plug-in request without cancel, pages not retained,
                    // the batch itself being saved, a document saved this round and pages left.
                    // With 10 pages, 4 saved and 6 left, round two may follow; a round saving
                    // nothing stops the loop.
                    loopSave = !loopArgs.Cancel && loopArgs.DoLoopSave && !retainImagesAfterSave && pages == CapturedPageCollection
                        && DocumentSavedCollection.Count > savedBefore && pages.Count > 0;
                } while (loopSave);
                // Status text exists only when something was saved; its counts come from
                // DocumentSavedCollection.
                string savedPageNumberingText = saved ? Localiser.ResourceString("StatusBar.ScannedPages",
                    DocumentSavedCollection.StartOfSaveCapturedPageCount, DocumentSavedCollection.TotalIncludedPageCount, DocumentSavedCollection.Count) : null;
                TriggerPlugInEvent("plugInEndOfSaveBatch", plugInEndOfSaveBatch, null,
                    new EndOfSaveBatchEventArgs(this, ActiveOutputDocument, saved, savedPageNumberingText), EventTriggerId.EndOfSaveBatch);
                ScanToPDFCancelBaseEventArgs idleArgs = new ScanToPDFCancelBaseEventArgs(this);
                // Its Cancel flag is read just below; Exit goes through the command queue instead
                // of being called here, and Convert.ToBoolean turns an absent switch into false.
                TriggerPlugInEvent("plugInEndOfProcessIdleCallback", plugInEndOfProcessIdleCallback, null, idleArgs, EventTriggerId.EndOfSaveBatch);
                // As MainFrame's DocumentSaved: a plug-in's cancel or the terminateaftersave
                // argument ends the program once the batch is saved.
                if (saved && (idleArgs.Cancel || Convert.ToBoolean(CommandLineArguments["terminateaftersave"])))
                    QueueCommand(ScanToPDFCommand.Exit);
            }
            catch (SaveCancellationException e)
            {
                // Only SaveCancellationException is caught here; plug-ins get its reason, and
                // saved keeps the value it had when the cancel arrived.
                TriggerPlugInEvent("plugInSaveCancelled", plugInSaveCancelled, null,
                    new SaveCancelledEventArgs(this, e.SaveCancellationReason), EventTriggerId.SaveCancelled);
            }
            finally
            {
                // Whatever happened, the per-save state goes back: send-only off,
                // _CaptureProperties.Set(false), no manual selection, no active document, Idle and
                // a refresh.
                _outputProperties.SendOnly = false;
                _CaptureProperties.Set(false);
                UserManuallySelectedPages = false;
                ActiveOutputDocument = null;
                CurrentApplicationState = ApplicationState.Idle;
                BroadcastUICommand(UICommand.Refresh);
            }
            return saved;
        }

        /// <summary>
        /// The pages selected in the batch view, as a document.
        /// </summary>
        private ScanToPDFDocument GetSelectedPageCollection()
        {
            // With nothing selected the document stays empty, and SaveBatch then returns false at
            // once.
            ScanToPDFDocument document = CreateEmptyActiveDocument();
            if (ScanToPDFUI != null && ScanToPDFUI.HasSelectedPages)
                document.AddRange(ScanToPDFUI.GetSelectedPages());
            return document;
        }

        #endregion

        #region Commands and switches

        /// <summary>
        /// Reads the switches the core acts on itself (/assign sets global variables).
        /// </summary>
        private void DealWithSwitches()
        {
            // Of the switches DealWithSwitch knows, only /assign is handled from here.
            DealWithSwitch("assign");
        }

        /// <summary>
        /// Acts on one switch; true when it was present and handled.
        /// </summary>
        private bool DealWithSwitch(string switchName)
        {
            // A missing switch returns false; the name is lowered before matching, so "Assign" and
            // "assign" reach the same case.
            string value = CommandLineArguments[switchName];
            if (value == null)
                return false;
            switch (switchName.ToLower())
            {
                case "assign":
                    // Assignments split on ';'; blank pieces and those
                    // GetVarFromAssignmentExpression rejects are skipped, so three pieces with a
                    // blank middle one write at most two variables.
                    foreach (string assignment in value.Split(';'))
                    {
                        ScanToPDFVariable variable;
                        if (!string.IsNullOrWhiteSpace(assignment) && GetVarFromAssignmentExpression(assignment, out variable))
                            GlobalVars.Write(variable);
                    }
                    return true;
                case "cmd":
                    QueueCommandLineCommand(value);
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Queues a command: it runs after the current step, on the user interface thread (its
        /// message loop), the queued commands one after the other.
        /// </summary>
        public void QueueCommand(ScanToPDFCommand command)
        {
            // None is dropped before anything is queued or posted.
            if (command == ScanToPDFCommand.None)
                return;
            lock (commandQueue)
                commandQueue.Enqueue(command);
            // Each call posts one drain; the first drain empties the queue, so later posts find it
            // empty and return at once.
            if (uiSynchronizationContext != null)
                uiSynchronizationContext.Post(state => RunQueuedCommands(), null);
            else
                Task.Run((Action)RunQueuedCommands);
        }

        private void RunQueuedCommands()
        {
            // Each command is taken under the lock but run outside it, so QueueCommand is not held
            // up by a long command, and commands queued meanwhile are picked up by this same loop.
            while (true)
            {
                ScanToPDFCommand command;
                lock (commandQueue)
                {
                    if (commandQueue.Count == 0)
                        return;
                    command = commandQueue.Dequeue();
                }
                ExecuteCommand(command);
            }
        }

        private void ExecuteCommand(ScanToPDFCommand command)
        {
            switch (command)
            {
                case ScanToPDFCommand.ScannerCapture: Scan(); break;
                // Set(true) marks the scan-and-send before Scan; SaveBatch's finally calls
                // Set(false).
                case ScanToPDFCommand.ScanAndSend: _CaptureProperties.Set(true); Scan(); break;
                case ScanToPDFCommand.ImportFromFolder: Scan(CaptureMode.ImportFromFolder); break;
                case ScanToPDFCommand.ImportSingleFile: Scan(CaptureMode.ImportSingleFile); break;
                case ScanToPDFCommand.ImportSendToFiles: ImportFileList(-1, CommandLineArguments.PathArguments.ToArray()); break;
                case ScanToPDFCommand.AbandonBatch: AbandonBatchCommand(); break;
                case ScanToPDFCommand.SelectCaptureSource: SelectCaptureSource(); break;
                case ScanToPDFCommand.SelectTwainSource: SelectTwainSource(); break;
                case ScanToPDFCommand.SelectWiaSource: SelectWiaSource(); break;
                case ScanToPDFCommand.Exit: ExitApplication(TerminationMode.Normal); break;
                case ScanToPDFCommand.ForceExit: ExitApplication(TerminationMode.Forced); break;
                // The save's task is discarded, so ExecuteCommand returns once SaveBatch first
                // yields and the next queued command may start while the save still runs.
                case ScanToPDFCommand.Save: _ = SaveBatch(CapturedPageCollection, false, false, false); break;
                case ScanToPDFCommand.SendOnly: _ = SaveBatch(CapturedPageCollection, false, false, true); break;
                // Selected-page saves pass a new document, so SaveBatch's loop condition, which
                // requires the batch itself, never repeats them.
                case ScanToPDFCommand.SaveSelectedImages: _ = SaveBatch(GetSelectedPageCollection(), true, false, false); break;
                case ScanToPDFCommand.SaveSelectedImagesAndRetain: _ = SaveBatch(GetSelectedPageCollection(), true, true, false); break;
                default:
                    // Commands not handled here are only traced, and only when warnings are
                    // enabled.
                    if (TraceSwitch.TraceWarning)
                        WriteLine("Command not run by the core: " + command);
                    break;
            }
        }

        #endregion

    }
}
