using System;
using System.Collections.Generic;
using System.Drawing;
using Vallator.ToolKit.PDF;

namespace ScanToPDF.Plugin
{
    #region Base classes

    /// <summary>
    /// Base of every plug-in event argument: the host instance that raises the event and the step
    /// it comes from (stamped by the host before the handlers are called).
    /// </summary>
    public class ScanToPDFBaseEventArgs : EventArgs
    {
        public IScanToPDF ScanToPDFInstance { get; private set; }
        public EventTriggerId EventTriggerId { get; set; }

        public ScanToPDFBaseEventArgs(IScanToPDF scanToPDFInstance)
        {
            ScanToPDFInstance = scanToPDFInstance;
            EventTriggerId = EventTriggerId.None;
        }
    }

    /// <summary>
    /// Event arguments a handler can use to veto the step.
    /// </summary>
    public class ScanToPDFCancelBaseEventArgs : ScanToPDFBaseEventArgs
    {
        public bool Cancel { get; set; }

        public ScanToPDFCancelBaseEventArgs(IScanToPDF scanToPDFInstance) : base(scanToPDFInstance)
        {
            Cancel = false;
        }
    }

    /// <summary>
    /// Event arguments of a job step: cancellable, and a handler tells the host it has done the
    /// work itself through JobDoneByPlugIn.
    /// </summary>
    public class ScanToPDFJobBaseEventArgs : ScanToPDFCancelBaseEventArgs
    {
        public bool JobDoneByPlugIn { get; set; }

        public ScanToPDFJobBaseEventArgs(IScanToPDF scanToPDFInstance) : base(scanToPDFInstance)
        {
            JobDoneByPlugIn = false;
        }
    }

    /// <summary>
    /// A job on a document (the batch or one output document).
    /// </summary>
    public class DocumentJobEventArgs : ScanToPDFJobBaseEventArgs
    {
        public ScanToPDFDocument Document { get; set; }

        public DocumentJobEventArgs(IScanToPDF scanToPDFInstance) : this(scanToPDFInstance, null) { }

        public DocumentJobEventArgs(IScanToPDF scanToPDFInstance, ScanToPDFDocument document) : base(scanToPDFInstance)
        {
            Document = document;
        }

        public bool DocumentHasPages
        {
            get { return Document != null && Document.Count > 0; }
        }
    }

    /// <summary>
    /// A document job that may leave a message for the status bar.
    /// </summary>
    public class StatusDocumentJobEventArgs : DocumentJobEventArgs
    {
        public string StatusBarMessage { get; set; }

        public StatusDocumentJobEventArgs(IScanToPDF scanToPDFInstance, ScanToPDFDocument document, string statusBarMessage)
            : base(scanToPDFInstance, document)
        {
            StatusBarMessage = statusBarMessage;
        }
    }

    /// <summary>
    /// The page to select after a capture or a save; GetNextPageToDisplayEvent is its full form.
    /// </summary>
    public class GetNextPageToDisplayEventArgs : GetNextPageToDisplayEvent
    {
        public GetNextPageToDisplayEventArgs(IScanToPDF scanToPDFInstance, ScanToPDFDocument document, bool userManuallySelectedPages)
            : base(scanToPDFInstance, document, userManuallySelectedPages) { }
    }

    #endregion

    #region Pages and images

    /// <summary>
    /// A job on one page.
    /// </summary>
    public class ImageEventArgs : ScanToPDFJobBaseEventArgs
    {
        public ScanToPDFPage Page { get; set; }

        public ImageEventArgs(IScanToPDF scanToPDFInstance, ScanToPDFPage page) : base(scanToPDFInstance)
        {
            Page = page;
        }
    }

    /// <summary>
    /// A page that pre-processing may unfold into several pages (or none): the pages to go on
    /// with are UnfoldedPages.
    /// </summary>
    public class ImagesEventArgs : ImageEventArgs
    {
        public List<ScanToPDFPage> UnfoldedPages { get; set; }

        public bool HasImages
        {
            get { return UnfoldedPages != null && UnfoldedPages.Count > 0; }
        }

        public ImagesEventArgs(IScanToPDF scanToPDFInstance, ScanToPDFPage page) : this(new ImageEventArgs(scanToPDFInstance, page)) { }

        public ImagesEventArgs(ImageEventArgs imageEventArgs) : base(imageEventArgs.ScanToPDFInstance, imageEventArgs.Page)
        {
            EventTriggerId = imageEventArgs.EventTriggerId;
            UnfoldedPages = new List<ScanToPDFPage>();
            if (imageEventArgs.Page != null)
                UnfoldedPages.Add(imageEventArgs.Page);
        }
    }

    /// <summary>
    /// A file about to be imported; a handler can skip it.
    /// </summary>
    public class ImportFileEventArgs : ScanToPDFJobBaseEventArgs
    {
        public string FilePath { get; set; }
        public bool Skip { get; set; }
        /// <summary>
        /// Number of pages the file gave.
        /// </summary>
        public int BitmapCount { get; set; }
        /// <summary>
        /// Import the text of a text-based PDF rather than its images.
        /// </summary>
        public bool RenderText { get; set; }
        public bool ErrorOnImport { get; set; }
        public bool ReportError { get; set; }
        public string ErrorMessage { get; set; }

        public bool IsImportingPDF
        {
            get { return string.Compare(System.IO.Path.GetExtension(FilePath ?? string.Empty), ".pdf", true) == 0; }
        }

        public bool IsImportingTextPDF
        {
            get { return IsImportingPDF && RenderText; }
        }

        public ImportFileEventArgs(IScanToPDF scanToPDFInstance, string filePath) : base(scanToPDFInstance)
        {
            FilePath = filePath;
            Skip = false;
        }
    }

    /// <summary>
    /// A file whose pages a plug-in turns into a document (text-based PDF import).
    /// </summary>
    public class DocumentImportEventArgs : DocumentJobEventArgs
    {
        public string FilePath { get; set; }
        public Exception Exception { get; set; }
        public bool RaisedError { get { return Exception != null; } }

        public DocumentImportEventArgs(IScanToPDF scanToPDFInstance, ScanToPDFDocument document, string filePath)
            : base(scanToPDFInstance, document)
        {
            FilePath = filePath;
        }
    }

    /// <summary>
    /// Pages moved by drag and drop in the batch.
    /// </summary>
    public class DragDropEventArgs : ImageEventArgs
    {
        public DragDropEventArgs(IScanToPDF scanToPDFInstance, ScanToPDFPage page) : base(scanToPDFInstance, page) { }
    }

    /// <summary>
    /// The context menu of a thumbnail, built for a page.
    /// </summary>
    public class BuildContextMenuEventArgs : ImageEventArgs
    {
        public System.Windows.Forms.ContextMenuStrip ContextMenu { get; set; }

        public BuildContextMenuEventArgs(IScanToPDF scanToPDFInstance, ScanToPDFPage page, System.Windows.Forms.ContextMenuStrip contextMenu) : base(scanToPDFInstance, page)
        {
            ContextMenu = contextMenu;
        }
    }

    /// <summary>
    /// Painting of one thumbnail item, so a plug-in can draw over it.
    /// </summary>
    public class ThumbnailListItemPaintEventArgs : ScanToPDFBaseEventArgs
    {
        public Vallator.Gui.ThumbnailListBox.ThumbnailListBoxItem ListThumbnailItem { get; private set; }
        public System.Windows.Forms.DrawItemEventArgs ItemDrawEventArgs { get; private set; }

        public ThumbnailListItemPaintEventArgs(IScanToPDF scanToPDFInstance, Vallator.Gui.ThumbnailListBox.ThumbnailListBoxItem listThumbnailItem, System.Windows.Forms.DrawItemEventArgs itemDrawEventArgs)
            : base(scanToPDFInstance)
        {
            ListThumbnailItem = listThumbnailItem;
            ItemDrawEventArgs = itemDrawEventArgs;
        }
    }

    #endregion

    #region UI

    /// <summary>
    /// A button or menu command, seen by the plug-ins before the host runs it.
    /// </summary>
    public class ButtonClickEventArgs : ScanToPDFJobBaseEventArgs
    {
        public string ButtonName { get; set; }

        public ButtonClickEventArgs(IScanToPDF scanToPDFInstance, string buttonName) : base(scanToPDFInstance)
        {
            ButtonName = buttonName;
        }
    }

    /// <summary>
    /// Building or updating the user interface.
    /// </summary>
    public class UIEventArgs : ScanToPDFJobBaseEventArgs
    {
        public System.Windows.Forms.MenuStrip MenuStrip { get; set; }
        public System.Windows.Forms.ToolStrip ToolStrip { get; set; }
        public Vallator.Gui.ClientAreaPanel ClientAreaPanel { get; set; }
        public UICommand UICommand { get; set; }
        /// <summary>
        /// A plug-in provides the import folder (the options show OverrideImportFolderParameterComment).
        /// </summary>
        public bool OverrideImportFolderParameter { get; set; }
        public string OverrideImportFolderParameterComment { get; set; }
        /// <summary>
        /// A plug-in decides the save options (the options show OverrideSaveOptionsComment).
        /// </summary>
        public bool OverrideSaveOptions { get; set; }
        public string OverrideSaveOptionsComment { get; set; }
        public object[] UICommandParameters { get; set; }
        public object UICommandResult { get; set; }
        public bool AllowActivationKeyEditing { get; set; }
        public bool AllowDocumentProfileChange { get; set; }
        public bool AllowCapture { get; set; }
        public bool AllowFileDrop { get; set; }
        public bool AllowDocumentRelease { get; set; }
        public bool AllowOpenSaveFolder { get; set; }
        public bool AllowViewLastSavedFile { get; set; }
        public bool AllowClearBatch { get; set; }
        public bool AllowOptionsEditing { get; set; }

        public UIEventArgs(IScanToPDF scanToPDFInstance) : base(scanToPDFInstance)
        {
            AllowActivationKeyEditing = true;
            AllowDocumentProfileChange = true;
            AllowCapture = true;
            AllowFileDrop = true;
            AllowDocumentRelease = true;
            AllowOpenSaveFolder = true;
            AllowViewLastSavedFile = true;
            AllowClearBatch = true;
            AllowOptionsEditing = true;
        }
    }

    /// <summary>
    /// A named message sent to the plug-ins.
    /// </summary>
    public class MessageEventArgs : ScanToPDFJobBaseEventArgs
    {
        public string MessageName { get; private set; }
        public object Message { get; set; }

        public MessageEventArgs(IScanToPDF scanToPDFInstance, string messageName, object message) : base(scanToPDFInstance)
        {
            MessageName = messageName;
            Message = message;
        }
    }

    /// <summary>
    /// A step that waits for the plug-ins: a plug-in still at work clears FollowThrough and runs
    /// FollowThroughFunctionEventHandler itself once done, reporting through ProgressEventHandler.
    /// </summary>
    public class WaitEventArgs : ScanToPDFCancelBaseEventArgs
    {
        public bool FollowThrough { get; set; }
        public EventHandler<PDFProgressEventArgs> ProgressEventHandler { get; private set; }
        public EventHandler<ScanToPDFBaseEventArgs> FollowThroughFunctionEventHandler { get; private set; }

        public WaitEventArgs(IScanToPDF scanToPDFInstance, EventTriggerId eventTriggerId,
            EventHandler<PDFProgressEventArgs> progressEventHandler, EventHandler<ScanToPDFBaseEventArgs> followThroughFunction)
            : base(scanToPDFInstance)
        {
            EventTriggerId = eventTriggerId;
            FollowThrough = true;
            ProgressEventHandler = progressEventHandler;
            FollowThroughFunctionEventHandler = followThroughFunction;
        }
    }

    #endregion

    #region Save

    /// <summary>
    /// Choosing or formatting the output path of a document.
    /// </summary>
    public class OutputPathEventArgs : DocumentJobEventArgs
    {
        public string DefaultSaveFolder { get; set; }
        public string OutputFilePath { get; set; }
        /// <summary>
        /// Whether the save goes on with the path: true (the default) until a plug-in or the save
        /// dialog says false. The core asks the dialog (DecideOnOutputFilePath) and keeps a preset
        /// or temporary path only while it is true (ScanToPDFCore.OutputProduction.cs:81, 96).
        /// </summary>
        public bool? DialogResult { get; set; }

        public OutputPathEventArgs(IScanToPDF scanToPDFInstance, ScanToPDFDocument document, string defaultFolder)
            : base(scanToPDFInstance, document)
        {
            DefaultSaveFolder = defaultFolder;
            DialogResult = true;
        }
    }

    /// <summary>
    /// A dialog about a document (metadata, send).
    /// </summary>
    public class DocumentDialogEventArgs : DocumentJobEventArgs
    {
        /// <summary>
        /// Answer of the dialog: true OK (the default, also when none was shown), false cancelled.
        /// MainFrame's save steps go on only while it is true (MainFrame.ExpressionsAndCapture.cs, MainFrame.OutputProduction.cs).
        /// </summary>
        public bool? DialogResult { get; set; }

        public DocumentDialogEventArgs(IScanToPDF scanToPDFInstance, ScanToPDFDocument document) : base(scanToPDFInstance, document) { DialogResult = true; }
    }

    /// <summary>
    /// A save that was given up, with the reason.
    /// </summary>
    public class SaveCancelledEventArgs : ScanToPDFBaseEventArgs
    {
        public SaveCancellationReason SaveCancellationReason { get; private set; }

        public SaveCancelledEventArgs(IScanToPDF scanToPDFInstance, SaveCancellationReason reason) : base(scanToPDFInstance)
        {
            SaveCancellationReason = reason;
        }
    }

    public class StartOfSaveBatchEventArgs : DocumentJobEventArgs
    {
        public StartOfSaveBatchEventArgs(IScanToPDF scanToPDFInstance, ScanToPDFDocument document) : base(scanToPDFInstance, document) { }
    }

    public class EndOfSaveBatchEventArgs : StatusDocumentJobEventArgs
    {
        /// <summary>
        /// The batch was saved to its end.
        /// </summary>
        public bool Complete { get; private set; }

        public EndOfSaveBatchEventArgs(IScanToPDF scanToPDFInstance, ScanToPDFDocument document, bool complete, string statusBarMessage)
            : base(scanToPDFInstance, document, statusBarMessage)
        {
            Complete = complete;
        }
    }

    /// <summary>
    /// Whether the save goes on with the remaining pages of the batch.
    /// </summary>
    public class DecideOnLoopSaveEventArgs : ScanToPDFJobBaseEventArgs
    {
        public bool UserManuallySelectedPages { get; private set; }
        public bool RetainImagesAfterSave { get; private set; }
        public bool DoLoopSave { get; set; }
        public SaveMode SaveMode { get; set; }

        public DecideOnLoopSaveEventArgs(IScanToPDF scanToPDFInstance, bool userManuallySelectedPages, bool retainImagesAfterSave)
            : base(scanToPDFInstance)
        {
            UserManuallySelectedPages = userManuallySelectedPages;
            RetainImagesAfterSave = retainImagesAfterSave;
            DoLoopSave = false;
            SaveMode = SaveMode.PDFFilePerBatch;
        }
    }

    /// <summary>
    /// The document profile to use for a document.
    /// </summary>
    public class DecideOnDocumentProfileEventArgs : DocumentJobEventArgs
    {
        public string DocumentProfile { get; set; }

        public DecideOnDocumentProfileEventArgs(IScanToPDF scanToPDFInstance, ScanToPDFDocument document) : base(scanToPDFInstance, document) { }
    }

    /// <summary>
    /// A change of the current document profile.
    /// </summary>
    public class DocumentProfileEventArgs : ScanToPDFCancelBaseEventArgs
    {
        public string DocumentProfile { get; private set; }
        public string PreviousDocumentProfile { get; private set; }

        public DocumentProfileEventArgs(IScanToPDF scanToPDFInstance, string previousDocumentProfile, string documentProfile)
            : base(scanToPDFInstance)
        {
            PreviousDocumentProfile = previousDocumentProfile;
            DocumentProfile = documentProfile;
        }
    }

    /// <summary>
    /// Bookmarks of the PDF being built.
    /// </summary>
    public class BookmarkingEventArgs : DocumentJobEventArgs
    {
        public object DocumentProducer { get; private set; }
        public int PageNumber { get; private set; }
        public ScanToPDFPage Page { get; private set; }

        public BookmarkingEventArgs(IScanToPDF scanToPDFInstance, ScanToPDFDocument document, object documentProducer)
            : this(scanToPDFInstance, document, documentProducer, 0, null) { }

        public BookmarkingEventArgs(IScanToPDF scanToPDFInstance, ScanToPDFDocument document, object documentProducer, int pageNumber, ScanToPDFPage page)
            : base(scanToPDFInstance, document)
        {
            DocumentProducer = documentProducer;
            PageNumber = pageNumber;
            Page = page;
        }
    }

    /// <summary>
    /// Signing of the PDF file just written.
    /// </summary>
    public class PDFDigitalSignatureEventArgs : ScanToPDFCancelBaseEventArgs
    {
        public string OutputFilePath { get; private set; }
        public object PDFDocument { get; private set; }

        public PDFDigitalSignatureEventArgs(IScanToPDF scanToPDFInstance, string outputFilePath, object pdfDocument) : base(scanToPDFInstance)
        {
            OutputFilePath = outputFilePath;
            PDFDocument = pdfDocument;
        }
    }

    #endregion

    #region Variables, functions, scripts

    /// <summary>
    /// The value of a variable that the host does not know, asked from the plug-ins.
    /// </summary>
    public class GetVariableValueEventArgs : ScanToPDFJobBaseEventArgs
    {
        public string VariableName { get; private set; }
        public ScanToPDFDocument Document { get; private set; }
        public ScanToPDFPage Page { get; private set; }
        private object _Value;
        public object Value
        {
            get { return _Value; }
            set { _Value = value; HasValue = true; }
        }
        public bool HasValue { get; set; }

        public GetVariableValueEventArgs(IScanToPDF scanToPDFInstance, string variableName) : this(scanToPDFInstance, null, null, variableName) { }

        public GetVariableValueEventArgs(IScanToPDF scanToPDFInstance, ScanToPDFDocument document, string variableName) : this(scanToPDFInstance, document, null, variableName) { }

        public GetVariableValueEventArgs(IScanToPDF scanToPDFInstance, ScanToPDFPage page, string variableName) : this(scanToPDFInstance, null, page, variableName) { }

        private GetVariableValueEventArgs(IScanToPDF scanToPDFInstance, ScanToPDFDocument document, ScanToPDFPage page, string variableName)
            : base(scanToPDFInstance)
        {
            VariableName = variableName;
            Document = document;
            Page = page;
            HasValue = false;
        }
    }

    /// <summary>
    /// A function of an expression that the host does not know, asked from the plug-ins.
    /// </summary>
    public class EvaluateFunctionEventArgs : ScanToPDFJobBaseEventArgs
    {
        public ScanToPDFDocument Document { get; private set; }
        public ScanToPDFPage CurrentPage { get; private set; }
        public string FunctionName { get; private set; }
        public string UnparsedFunctionParameters { get; private set; }
        public List<object> FunctionParameters { get; private set; }
        private object _Value;
        public object Value
        {
            get { return _Value; }
            set { _Value = value; HasValue = true; }
        }
        public bool HasValue { get; set; }

        public EvaluateFunctionEventArgs(IScanToPDF scanToPDFInstance, ScanToPDFDocument document, ScanToPDFPage page, string functionName, List<object> functionParameters)
            : this(scanToPDFInstance, document, page, functionName, null, functionParameters) { }

        public EvaluateFunctionEventArgs(IScanToPDF scanToPDFInstance, ScanToPDFDocument document, ScanToPDFPage page, string functionName, Vallator.Parsers.ParameterList functionParameters)
            : this(scanToPDFInstance, document, page, functionName, null, functionParameters == null ? null : functionParameters.ConvertAll(operand => operand.Value)) { }

        public EvaluateFunctionEventArgs(IScanToPDF scanToPDFInstance, ScanToPDFDocument document, ScanToPDFPage page, string functionName, string unparsedFunctionParameters, List<object> functionParameters)
            : base(scanToPDFInstance)
        {
            Document = document;
            CurrentPage = page;
            FunctionName = functionName;
            UnparsedFunctionParameters = unparsedFunctionParameters;
            FunctionParameters = functionParameters;
            HasValue = false;
        }
    }

    /// <summary>
    /// Script code handed to the plug-ins to run.
    /// </summary>
    public class RunScriptEventArgs : ScanToPDFJobBaseEventArgs
    {
        public string Script { get; private set; }
        public object Value { get; set; }
        public bool Success { get; set; }

        public RunScriptEventArgs(IScanToPDF scanToPDFInstance, string script) : base(scanToPDFInstance)
        {
            Script = script;
        }
    }

    #endregion

    #region Plug-ins, settings, licence

    /// <summary>
    /// Loading of a plug-in: it ORs the licence modules it needs into RequiredModules, and may ask
    /// the host to stop or ignore the load.
    /// </summary>
    public class PlugInLoadEventArgs : ScanToPDFCancelBaseEventArgs
    {
        public ScanToPDFModule.ScanToPDFModuleID RequiredModules { get; set; }
        public PlugInLoadErrorAction ErrorAction { get; set; }

        public PlugInLoadEventArgs(IScanToPDF scanToPDFInstance) : base(scanToPDFInstance)
        {
            RequiredModules = ScanToPDFModule.ScanToPDFModuleID.None;
            ErrorAction = PlugInLoadErrorAction.OK;
        }
    }

    public class PlugInUnloadEventArgs : ScanToPDFBaseEventArgs
    {
        public PlugInUnloadEventArgs(IScanToPDF scanToPDFInstance) : base(scanToPDFInstance) { }
    }

    /// <summary>
    /// An exception thrown by a plug-in handler, reported by the host.
    /// </summary>
    public class PlugInUnhandledExceptionEvent : ScanToPDFBaseEventArgs
    {
        public string EventName { get; private set; }
        public Delegate PlugInDelegate { get; private set; }
        public ScanToPDFBaseEventArgs PlugInEventArgs { get; private set; }
        public Exception PlugInException { get; private set; }

        public PlugInUnhandledExceptionEvent(IScanToPDF scanToPDFInstance, string eventName, EventTriggerId eventTriggerId, Delegate plugInDelegate, ScanToPDFBaseEventArgs evArgs, Exception exception)
            : base(scanToPDFInstance)
        {
            EventName = eventName;
            EventTriggerId = eventTriggerId;
            PlugInDelegate = plugInDelegate;
            PlugInEventArgs = evArgs;
            PlugInException = exception;
        }
    }

    /// <summary>
    /// Settings management (init, load, flush, change...) broadcast to the plug-ins for a
    /// document profile.
    /// </summary>
    public class ParametersManagementEventArgs : ScanToPDFCancelBaseEventArgs
    {
        public DocumentProfile Profile { get; set; }
        /// <summary>
        /// Target profile of a copy or rename.
        /// </summary>
        public string DestinationProfileName { get; set; }

        public ParametersManagementEventArgs(IScanToPDF scanToPDFInstance, EventTriggerId eventTriggerId, string documentProfileName)
            : base(scanToPDFInstance)
        {
            EventTriggerId = eventTriggerId;
            Profile = new DocumentProfile(documentProfileName);
        }
    }

    /// <summary>
    /// Resource managers that plug-ins add to the localiser.
    /// </summary>
    public class LoadLanguageResourceManagersEventArgs : ScanToPDFBaseEventArgs
    {
        public List<System.Resources.ResourceManager> ResourceManagers { get; set; }

        public LoadLanguageResourceManagersEventArgs(IScanToPDF scanToPDFInstance) : base(scanToPDFInstance)
        {
            ResourceManagers = new List<System.Resources.ResourceManager>();
        }
    }

    /// <summary>
    /// Activation keys for the serial number: a plug-in may supply the licence XML (InnerXML)
    /// and mark the job done, name a floating licence server, or cancel the start.
    /// </summary>
    public class ActivationEventArgs : ScanToPDFJobBaseEventArgs
    {
        public string SerialNo { get; private set; }
        public bool FixedSerialNo { get; private set; }
        public ScanToPDFModule.ScanToPDFModuleID RequestedModules { get; private set; }
        public ScanToPDFModule.ScanToPDFModuleID RequiredModules { get; private set; }
        public string InnerXML { get; set; }
        public string FloatingLicenseServer { get; set; }

        public ActivationEventArgs(IScanToPDF scanToPDFInstance, string serialNo, bool fixedSerialNo,
            ScanToPDFModule.ScanToPDFModuleID requestedModules, ScanToPDFModule.ScanToPDFModuleID requiredModules)
            : base(scanToPDFInstance)
        {
            SerialNo = serialNo;
            FixedSerialNo = fixedSerialNo;
            RequestedModules = requestedModules;
            RequiredModules = requiredModules;
        }

        /// <summary>
        /// The modules asked for by the program and those the plug-ins require.
        /// </summary>
        public ScanToPDFModule.ScanToPDFModuleID ModulesToLicense
        {
            get { return RequestedModules | RequiredModules; }
        }

        /// <summary>
        /// Licences come from a floating licence server rather than from licence files.
        /// </summary>
        public bool ConcurrentLicensingModel
        {
            get { return !string.IsNullOrEmpty(FloatingLicenseServer); }
        }

        public void Reset()
        {
            Cancel = false;
            JobDoneByPlugIn = false;
            InnerXML = null;
            FloatingLicenseServer = null;
        }
    }

    /// <summary>
    /// Exchange between the host and a licence module plug-in: the plug-in answers with its hash
    /// code and a list of messages.
    /// </summary>
    public class ModuleCommunicationEventArgs : ScanToPDFJobBaseEventArgs
    {
        public ScanToPDFModule.ScanToPDFModuleID ModuleID { get; set; }
        public int ModuleHashCode { get; set; }
        public List<string> Messages { get; set; }

        public ModuleCommunicationEventArgs(IScanToPDF scanToPDFInstance, ScanToPDFModule.ScanToPDFModuleID moduleID) : base(scanToPDFInstance)
        {
            ModuleID = moduleID;
        }
    }

    #endregion
}
