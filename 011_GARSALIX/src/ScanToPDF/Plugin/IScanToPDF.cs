/*
 * Declares the contract a host gives its plug-ins, followed by the enumerations that contract and
 * its callers share. A plug-in subscribes to the host's events, each typed with its own
 * event-arguments class. It calls back through properties and methods grouped into application,
 * licensing, profiles and settings, documents and variables, commands, output and stored
 * application data. Several members have a twin on IScanToPDFUI with the same signature, and
 * ScanToPDFUI exposes that interface, so a caller holding either one can reach that user-interface
 * work. Callers share state through the host, including the settable application state, document
 * profile, core settings and currently processed page, and a read-only cancellation token.
 */
using System;
using Vallator.ToolKit.PDF;

using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Threading;
using Vallator.Capture;
using Vallator.Core.CommandLine;
using Vallator.Core.Localisation;
using Vallator.Parsers;
using ScanToPDF.Core;

namespace ScanToPDF.Plugin
{
    /// <summary>
    /// Because it extends ITracer, IInternalNamed and IDisposable, an implementer must also supply
    /// their members, including Dispose, and an instance can be used in a using block.
    /// </summary>
    public interface IScanToPDF : Vallator.ITracer, IInternalNamed, IDisposable
    {
        #region Plugin events

        /// <summary>
        /// Each event uses EventHandler&lt;T&gt;, so a handler has the shape (object sender, T e).
        /// Many events share an arguments type, such as ImageEventArgs or DocumentJobEventArgs, so
        /// one handler method can be attached to several of them.
        /// </summary>
        event EventHandler<ScanToPDFCancelBaseEventArgs> plugInApplicationStartup;
        event EventHandler<ScanToPDFCancelBaseEventArgs> plugInApplicationTermination;
        event EventHandler<ActivationEventArgs> plugInGetActivationKey;
        event EventHandler<ModuleEventArgs> plugInDetermineModulesToLicense;
        event EventHandler<UIEventArgs> plugInBuildUI;
        event EventHandler<BuildMenuEventArgs> plugInBuildMenu;
        event EventHandler<MessageEventArgs> plugInMessage;
        event EventHandler<CaptureDeviceEventArgs> plugInCaptureDevice;
        event EventHandler<UIEventArgs> plugInUpdateUIState;
        event EventHandler<DocumentJobEventArgs> plugInDocumentSaved;
        event EventHandler<DocumentJobEventArgs> plugInTemplateDocumentSaved;
        event EventHandler<SaveCancelledEventArgs> plugInSaveCancelled;
        event EventHandler<ImportFileEventArgs> plugInFileImport;
        event EventHandler<ImportFileEventArgs> plugInFileImportException;
        event EventHandler<ImageEventArgs> plugInScannedDib;
        event EventHandler<ImageEventArgs> plugInImportBitmap;
        /// <summary>
        /// Unlike the single-image events around it, preprocessing carries ImagesEventArgs, so a
        /// handler receives a set of images rather than one.
        /// </summary>
        event EventHandler<ImagesEventArgs> plugInPreprocessBitmap;
        event EventHandler<ImageEventArgs> plugInBitmapCapture;
        event EventHandler<ImageEventArgs> plugInFileCapture;
        event EventHandler<ImageEventArgs> plugInResetPageData;
        event EventHandler<ImageEventArgs> plugInDeleteImage;
        event EventHandler<DragDropEventArgs> plugInDragDropImages;
        event EventHandler<ImageEventArgs> plugInADRPageAnalysis;
        event EventHandler<ImageEventArgs> plugInPageAnalysis;
        event EventHandler<ImageCaptureEventArgs> plugInCaptureStart;
        /// <summary>
        /// Capture completion uses StatusDocumentJobEventArgs, while capture start uses
        /// ImageCaptureEventArgs, so handlers for the two ends of a capture take different argument
        /// types.
        /// </summary>
        event EventHandler<StatusDocumentJobEventArgs> plugInCaptureComplete;
        event EventHandler<DocumentBatchEventArgs> plugInDocumentVisualisation;
        event EventHandler<DocumentBatchEventArgs> plugInBatchSeparation;
        event EventHandler<DocumentJobEventArgs> plugInClearBatch;
        event EventHandler<ImageEventArgs> plugInSelectPage;
        event EventHandler<ClonePageEventArgs> plugInClonePage;
        event EventHandler<ButtonClickEventArgs> plugInButtonClick;
        event EventHandler<DocumentImportEventArgs> plugInConvertTextBasedPDF;
        event EventHandler<StartOfSaveBatchEventArgs> plugInStartOfSaveBatch;
        event EventHandler<EndOfSaveBatchEventArgs> plugInEndOfSaveBatch;
        event EventHandler<ImageEventArgs> plugInDocumentPagesAnalysis;
        event EventHandler<DocumentJobEventArgs> plugInDocumentSupervision;
        event EventHandler<DecideOnDocumentProfileEventArgs> plugInDecideOnDocumentProfile;
        event EventHandler<GetTasksToWaitForEventArgs> plugInGetTasksToWaitFor;
        event EventHandler<DocumentDialogEventArgs> plugInShowMetaDataDialog;
        event EventHandler<DocumentJobEventArgs> plugInSetMetaData;
        event EventHandler<DocumentJobEventArgs> plugInGetPossibleOutputFileFormats;
        event EventHandler<OutputPathEventArgs> plugInGetOutputPath;
        event EventHandler<OutputPathEventArgs> plugInFormatOutputPath;
        event EventHandler<BuildOutputDocumentEventArgs> plugInBuildOutputDocument;
        event EventHandler<DocumentOperationEventArgs> plugInDocumentOperation;
        event EventHandler<GetPageMetricsAndContentEventArgs> plugInGetPageMetricsAndContent;
        event EventHandler<LanguageEventArgs> plugInLoadLanguageDependentResources;
        event EventHandler<DocumentProfileEventArgs> plugInDocumentProfileChanged;
        event EventHandler<PDFStampingEventArgs> plugInPDFPageStamping;
        event EventHandler<BookmarkingEventArgs> plugInPDFPageBookmarking;
        event EventHandler<PDFDigitalSignatureEventArgs> plugInPDFDigitalSignature;
        event EventHandler<CaptureImportSourceEventArgs> plugInGetImportSource;
        event EventHandler<GetNextPageToDisplayEventArgs> plugInGetNextPageToDisplay;
        event EventHandler<DocumentProductionEventArgs> plugInResolveAppendSituation;
        event EventHandler<DocumentDialogEventArgs> plugInDocumentSend;
        event EventHandler<GetVariableValueEventArgs> plugInGetVariableValue;
        event EventHandler<EvaluateFunctionEventArgs> plugInEvaluateFunction;
        event EventHandler<SyntaxEventArgs> plugInGetSyntax;
        event EventHandler<ThumbnailListItemPaintEventArgs> plugInThumbnailListItemPaint;
        event EventHandler<ImageEventArgs> plugInThumbnailListItemToolTip;
        event EventHandler<RunScriptEventArgs> plugInRunDynamicCode;
        event EventHandler<LoadLanguageResourceManagersEventArgs> plugInLoadLanguageResourceManagers;
        event EventHandler<ModuleCommunicationEventArgs> plugInModuleCommunication;
        /// <summary>
        /// Its arguments type is the same one ParameterManagement takes, so arguments built for the
        /// method can also be passed to handlers of this event.
        /// </summary>
        event EventHandler<ParametersManagementEventArgs> plugInParametersManagement;

        /// <summary>
        /// Events of the main window's own steps (menus and toolbar, thumbnail menu, waits, append
        /// and loop-save decisions, the save dialog), raised by the user interface.
        /// </summary>
        event EventHandler<UIEventArgs> plugInBuildMainUI;
        event EventHandler<UIEventArgs> plugInNegotiateUIState;
        event EventHandler<UIEventArgs> plugInActualiseUI;
        event EventHandler<BuildContextMenuEventArgs> plugInBuildThumbnailMenu;
        event EventHandler<WaitEventArgs> plugInWaitUntilIdleEvent;
        event EventHandler<ScanToPDFCancelBaseEventArgs> plugInEndOfProcessIdleCallback;
        event EventHandler<DocumentDialogEventArgs> plugInShowAppendChoiceDialog;
        event EventHandler<DecideOnLoopSaveEventArgs> plugInDecideOnLoopSave;
        /// <summary>
        /// This one alone uses the framework CancelEventHandler instead of EventHandler&lt;T&gt;,
        /// so its handlers take System.ComponentModel.CancelEventArgs and can set Cancel.
        /// </summary>
        event System.ComponentModel.CancelEventHandler plugInSaveFileDialogFileOk;

        #endregion

        #region Application

        /// <summary>
        /// The user-interface object, typed as the IScanToPDFUI interface so plug-ins need not know
        /// whether it is WinForms, WPF or none.
        /// </summary>
        IScanToPDFUI ScanToPDFUI { get; }
        ScanToPDF.Core.ScanToPDFPlugInCollection PlugInCollection { get; }
        Dictionary<string, FunctionDefinition> FunctionDefinitions { get; }
        /// <summary>
        /// Window services, forwarded to the user interface.
        /// </summary>
        void LoadListControl(System.Windows.Forms.ListControl ctrl, object[] dataNames, object defaultValue);
        /// <summary>
        /// The generic overload takes pairs whose keys are of any type TObject and whose values are
        /// strings, while the first overload takes a plain array of data names.
        /// </summary>
        void LoadListControl<TObject>(System.Windows.Forms.ListControl ctrl, IDictionary<TObject, string> keyValueDictionary, object defaultValue);
        void InitialiseHelpTopics(object containerObject);
        void RefreshUI();
        ScanToPDFPage GetCurrentPage();
        ILocaliser Localiser { get; }
        IResourcer Resourcer { get; }
        string VallatorProductName { get; }
        bool IsService { get; }
        bool IsScanToPDF { get; }
        bool IsScanToEmail { get; }
        bool UseTasks { get; }
        bool IsTwainAvailable { get; }
        bool IsWiaAvailable { get; }

        bool RegisterExternalAssembly(Assembly apiAssembly);
        bool UnregisterExternalAssembly(Assembly apiAssembly);
        /// <summary>
        /// It returns an Assembly, the same type that RegisterExternalAssembly and
        /// UnregisterExternalAssembly take.
        /// </summary>
        Assembly LoadSpecificAssembly(string assemblyPath);

        string ApplicationFolder { get; }
        string PluginsFolder { get; }
        string PluginsDataFolder { get; }
        string ScanToPDFCommonApplicationDataFolder { get; }
        string TemplatesFolder { get; }

        #endregion

        #region Licensing

        ScanToPDFEdition Edition { get; }
        bool IsFullyLicensed { get; }
        /// <summary>
        /// The module is named by the nested enumeration ScanToPDFModule.ScanToPDFModuleID, not by
        /// a string.
        /// </summary>
        bool IsModuleLicensed(ScanToPDFModule.ScanToPDFModuleID moduleID);

        #endregion

        #region Profiles and settings

        string DocumentProfile { get; set; }
        DocumentProfileList DocumentProfiles { get; }
        bool SaveCurrentProfileValueToFile(string profileValue);
        /// <summary>
        /// Follows the bool-plus-out shape, so an implementation must assign profileValue before it
        /// returns, even when it returns false.
        /// </summary>
        bool LoadCurrentProfileValueFromFile(out string profileValue);
        void LockProfileChange();
        /// <summary>
        /// Lock and unlock are declared as two void methods with no state query beside them, so the
        /// interface itself offers no way to ask whether profile change is locked.
        /// </summary>
        void UnlockProfileChange();
        bool CoreSettingsAreUserSpecific { get; }
        /// <summary>
        /// The broadcastToPlugins flag is the only difference from a plain handler signature; the
        /// sender and arguments have the same shape as a plugInParametersManagement handler.
        /// </summary>
        void ParameterManagement(object sender, ParametersManagementEventArgs evArgs, bool broadcastToPlugins);
        SaveOptionsDefinition SaveOptionsDefinition { get; }
        CaptureSettings CaptureProperties { get; }
        OutputProperties OutputProperties { get; }
        /// <summary>
        /// A settable property on the shared host, so any caller holding the interface can change
        /// the state every other caller reads.
        /// </summary>
        ApplicationState CurrentApplicationState { get; set; }
        CommandLineArguments CommandLineArguments { get; }
        void UpdateCommandLineArguments(string commandLineStr);
        /// <summary>
        /// One overload takes a whole command-line string and the other takes a single argument.
        /// </summary>
        void UpdateCommandLineArgument(string arg);
        bool Silent { get; }
        bool Unattended { get; }
        bool AutomaticSave { get; }
        bool RemoveBlankPages { get; }
        bool ComputeBlankPages { get; set; }
        bool UseDocumentTemplates { get; set; }
        bool AutoFileImportMode { get; set; }
        CoreSettings CoreSettings { get; set; }
        int CaptureBatchCounter { get; }
        CaptureDevice SelectedDevice { get; }
        /// <summary>
        /// The parameter has the same name as the SelectedDevice property. Inside an implementation
        /// the bare name means the parameter, so the property has to be written
        /// this.SelectedDevice.
        /// </summary>
        bool SetCaptureDevice(CaptureDevice SelectedDevice);
        string ScanToPDFUserApplicationDataFolder { get; }
        /// <summary>
        /// A CancellationToken only lets callers observe cancellation, through
        /// IsCancellationRequested or Register; requesting it needs the CancellationTokenSource,
        /// which this interface does not expose.
        /// </summary>
        CancellationToken CancellationToken { get; }

        #endregion

        #region Documents and variables

        ScanToPDFVariableCollection VariableList { get; }
        ScanToPDFDocument CapturedPageCollection { get; }
        List<ScanToPDFDocument> SeparatedOutputDocuments { get; }
        /// <summary>
        /// It takes DocumentBatchEventArgs, the same type carried by plugInBatchSeparation and
        /// plugInDocumentVisualisation.
        /// </summary>
        void SeparateOutputDocuments(DocumentBatchEventArgs evArgs);
        ScanToPDFDocument ActiveOutputDocument { get; }
        ScanToPDFDocumentCollection DocumentSavedCollection { get; }
        /// <summary>
        /// module defaults to null, so GetDynamicVariables() is a valid call.
        /// </summary>
        List<string> GetDynamicVariables(string module = null);
        IDictionary<string, List<string>> DynamicVariablesDictionary { get; }
        IDictionary<string, VariableDefinition> VariableDefinitions { get; }
        void AddFunction(string functionName, int minParameters, int maxParameters);
        /// <summary>
        /// Both overloads take a minimum and a maximum parameter count; only the second also takes
        /// an evaluator delegate.
        /// </summary>
        void AddFunction(string functionName, int minParameters, int maxParameters, FunctionEvaluatorDelegate functionEvaluator);
        IScanToPDFVariableCollection GlobalVars { get; }
        Vallator.Parsers.ExpressionParser GetExpressionParser(string expression);
        Vallator.Parsers.ExpressionParser GetExpressionParser(string expression, IScanToPDFValueCollection vals);
        /// <summary>
        /// The three overloads differ only in the values given with the expression: none, one
        /// IScanToPDFValueCollection, or a list of them.
        /// </summary>
        Vallator.Parsers.ExpressionParser GetExpressionParser(string expression, List<IScanToPDFValueCollection> valCollection);
        bool ExpandVariableExpression(string format, out string formattedString);
        /// <summary>
        /// The overloads differ only in the out type. The declared type of the argument picks one:
        /// "out string s" picks the first and "out object o" the second, while "out var x" will not
        /// compile because it fits both.
        /// </summary>
        bool ExpandVariableExpression(string expression, out object formattedString);
        ScanToPDFDocument CreateEmptyDocument();
        object GetVariableValueFromDocument(ScanToPDFDocument document, string varName);
        object GetVariableValueFromPage(ScanToPDFPage page, string varName);

        #endregion

        #region Commands and events

        bool BroadcastUICommand(UICommand uiCommand);
        bool BroadcastUICommand(UICommand uiCommand, params object[] parameters);
        /// <summary>
        /// When no parameters are passed, BroadcastUICommand(cmd) binds to the first overload,
        /// since a normal-form match wins over a params expansion; these three shapes mirror
        /// IScanToPDFUI.ExecuteCommand.
        /// </summary>
        bool BroadcastUICommand(UICommand uiCommand, out object result, params object[] parameters);
        void QueueCommand(ScanToPDFCommand command);
        void Scan();
        void Scan(CaptureMode scanMode);
        object EvaluateExternalFunction(string functionName, ParameterList funcParameters, ScanToPDFDocument document, ScanToPDFPage page);
        /// <summary>
        /// The same evaluation is offered with the arguments either as a ParameterList or as a
        /// List&lt;object&gt;.
        /// </summary>
        object EvaluateExternalFunction(string functionName, List<object> funcParameters, ScanToPDFDocument document, ScanToPDFPage page);
        bool TriggerPlugInMessage(string msgName, object message);
        bool TriggerSpecificPlugInEvent(string eventName, ScanToPDFBaseEventArgs evArgs, EventTriggerId eventTriggerId);
        /// <summary>
        /// The event is passed as a plain Delegate, so one method serves every event type. target
        /// is optional and defaults to null.
        /// </summary>
        bool TriggerPlugInEvent(string eventName, Delegate plugInEvent, object sender, ScanToPDFBaseEventArgs evArgs, EventTriggerId eventTriggerId, string target = null);
        void TriggerSingleFileImport(string importFile, bool followWithCaptureComplete, bool deleteFileAfterUse);
        void TriggerBitmapImport(Bitmap bitmap, string importFile, int importFrame, IEnumerable<IOCRToken> txtTokenList);
        void PushImageFile(object sender, ImportFileEventArgs evArgs, string importFilePath);
        ScanToPDFPage CurrentlyProcessedPage { get; set; }

        #endregion

        #region Output

        string PDFFilePath { get; set; }
        void DecideOnOutputFilePath(object sender, OutputPathEventArgs evArgs);
        void PreviewOutputPath(object sender, OutputPathEventArgs evArgs);
        bool SettingsUpdatable { get; }
        bool WaitUntilApplicationIsIdleOrTimeOut(int secTimeOut);
        string SavePageAsTemplate(ScanToPDFPage page, string defaultTemplateFolder);
        bool ProducePDFDocument(ScanToPDFDocument scanToPDFDocument);
        /// <summary>
        /// Because of params, paths can be passed as separate arguments, for example
        /// MergePDFFiles(a, b, c), or as one string array.
        /// </summary>
        bool MergePDFFiles(params string[] filePaths);
        /// <summary>
        /// Calling with no argument uses TerminationMode.Normal.
        /// </summary>
        void ExitApplication(TerminationMode terminationMode = TerminationMode.Normal);

        #endregion

        #region Application data

        bool GetApplicationData(string xmlFilePath, string xmlPath, out bool val);
        bool GetApplicationData(DataType dataType, string xmlPath, out bool val);
        bool GetApplicationData(string xmlFilePath, string xmlPath, out int val);
        bool GetApplicationData(DataType dataType, string xmlPath, out int val);
        bool GetApplicationData(string xmlFilePath, string xmlPath, out long val);
        bool GetApplicationData(DataType dataType, string xmlPath, out long val);
        bool GetApplicationData(string xmlFilePath, string xmlPath, out string val);
        bool GetApplicationData(DataType dataType, string xmlPath, out string val);
        bool GetApplicationData(string xmlFilePath, string xmlPath, out List<string> val);
        /// <summary>
        /// Each value type has two getters, one addressed by an XML file path and one by DataType.
        /// The out type chooses the overload, so "out var" is ambiguous here.
        /// </summary>
        bool GetApplicationData(DataType dataType, string xmlPath, out List<string> val);
        bool SaveApplicationData(string xmlFilePath, string xmlPath, object val);
        /// <summary>
        /// The value is taken as object, so one save method covers all of the types the getters
        /// read.
        /// </summary>
        bool SaveApplicationData(DataType dataType, string xmlPath, object val);
        bool SplitPDFFile(string srcFilePath, string destFolder, string pattern, bool deleteSource, bool overwrite);
        string LastOutputFilePath { get; }
        string LastSaveFolder { get; }
        /// <summary>
        /// format is optional and defaults to null.
        /// </summary>
        string FormatTimeSpan(TimeSpan span, string format = null);

        #endregion
    }

    /// <summary>
    /// Two separate enumerations list kinds of variable: this one has Decimal, and VariableDataType
    /// has varDataType instead. No mapping between them is declared.
    /// </summary>
    public enum VariableType
    {
        String,
        Integer,
        Decimal,
        Date,
        Boolean
    };

    public enum VariableDataType
    {
        booleanDataType,
        integerDataType,
        stringDataType,
        dateDataType,
        varDataType
    }

    /// <summary>
    /// Values run from 0 (Global) to 2 (Page), so a default-initialised field of this type is
    /// Global.
    /// </summary>
    public enum VariableScope
    {
        Global,
        Document,
        Page
    }

    public enum ImagePositioningMode
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Centered
    };

    /// <summary>
    /// User interface technology
    /// </summary>
    public enum UIType
    {
        None,
        WinForms,
        WPF
    }

    /// <summary>
    /// Each format has its own bit, so formats combine. For example, PDF | Png is 9. Unknown is 0,
    /// and HasFlag(OutputFormat.Unknown) is true for every value, so test for it with ==.
    /// </summary>
    [Flags]
    public enum OutputFormat
    {
        Unknown = 0,
        PDF = 1,
        Tif = 2,
        Jpeg = 4,
        Png = 8,
        Bmp = 16
    }

    public enum OutputIOStatus
    {
        Create,
        Overwrite,
        Append,
        InsertAtStart,
        InsertInside
    }

    /// <summary>
    /// Regular is 0, meaning no bit is set, and Bold | Italic is 3.
    /// </summary>
    [Flags]
    public enum PDFBookmarkDisplayStyle
    {
        Regular = 0,
        Italic = 1,
        Bold = 2
    }

    public enum PDFDisplayMode
    {
        UseNone,
        UseOutlines,
        UseThumbs,
        FullScreen,
        UseOC,
        UseAttachments
    }

    public enum PDFDocumentSaveFormat
    {
        Regular,
        PDFA1b,
        PDFA2b,
        PDFA2u,
        PDFA3b,
        PDFA3u
    }

    public enum PDFEncryptionAlgorithm
    {
        Aes,
        AesEnhanced,
        RC4
    }

    public enum PDFEncryptionKeySize
    {
        /// <summary>
        /// Each value equals its key length in bits, so (int)Use128BitKey is 128.
        /// </summary>
        Use40BitKey = 40,
        Use128BitKey = 128,
        Use256BitKey = 256
    }

    public enum PDFFontFace
    {
        Courier,
        Helvetica,
        Symbol,
        TimesRoman,
        ZapfDingbats
    }

    public enum PDFPageLayout
    {
        SinglePage,
        OneColumn,
        TwoColumnLeft,
        TwoColumnRight,
        TwoPageLeft,
        TwoPageRight
    }

    /// <summary>
    /// For the first twelve members, the vertical part is a low bit (Top 1, Middle 2, Bottom 4)
    /// added to a horizontal part (Left 8, Center 16, Right 32, Justified 72). For example,
    /// MiddleCenter is 16 + 2 = 18 and TopJustified is 72 + 1 = 73. The type is not marked Flags.
    /// </summary>
    public enum PDFTextAlign
    {
        TopLeft = 9,
        MiddleLeft = 10,
        BottomLeft = 12,
        TopCenter = 17,
        MiddleCenter = 18,
        BottomCenter = 20,
        TopRight = 33,
        MiddleRight = 34,
        BottomRight = 36,
        TopJustified = 73,
        MiddleJustified = 74,
        BottomJustified = 76,
        BottomDescentLeft = 136,
        BottomDescentCenter = 144,
        BottomDescentRight = 240,
        MiddleDescentLeft = 264,
        MiddleDescentCenter = 272,
        MiddleDescentRight = 288
    }

    /// <summary>
    /// The value is ten times the major PDF version plus the minor one, so Version14 is 14 for PDF
    /// 1.4. Unknown is 0.
    /// </summary>
    public enum PDFVersion
    {
        Unknown = 0,
        Version10 = 10,
        Version11 = 11,
        Version12 = 12,
        Version13 = 13,
        Version14 = 14,
        Version15 = 15,
        Version16 = 16,
        Version17 = 17
    }

    public enum PlugInLoadErrorAction
    {
        OK,
        Ignore,
        StopApplication
    }

    /// <summary>
    /// None is 0, so a field of this type that has never been set reads as no cancellation.
    /// </summary>
    public enum SaveCancellationReason
    {
        None,
        BatchSeparationCancelled,
        PageSelectionCancelled,
        SaveDialogCancelled,
        AppendChoiceDialogCancelled,
        MetadataDialogCancelled,
        InvalidFileName,
        BuildPDFFileFailed,
        PluginWaitCancelled,
        InvalidPreferences,
        DocumentProfileDecisionCancelled,
        NoSupportedFormats,
        SupervisionBatchCancelled,
        SupervisionDocumentCancelled,
        CannotSignDocument,
        IOError
    }

    /// <summary>
    /// This is the command type that QueueCommand takes. None is 0.
    /// </summary>
    public enum ScanToPDFCommand
    {
        None,
        ScannerCapture,
        ImportFromFolder,
        ImportSingleFile,
        ImportSendToFiles,
        Save,
        ScanAndSend,
        SendOnly,
        PrintOnly,
        AbandonBatch,
        Exit,
        ForceExit,
        SelectCaptureSource,
        SelectTwainSource,
        SelectWiaSource,
        SaveSelectedImages,
        SaveSelectedImagesAndRetain,
        LoadAppSettings,
        ReprocessCaptureBatch
    }

    /// <summary>
    /// Editions run 0 to 5, and Universal is set apart at 999, so numeric comparisons treat it as
    /// above every other edition.
    /// </summary>
    public enum ScanToPDFEdition
    {
        None = 0,
        Demo = 1,
        Basic = 2,
        Standard = 3,
        Professional = 4,
        Service = 5,
        Universal = 999
    }

    /// <summary>
    /// The underlying type is short, so casts of this enumeration convert to and from a 16-bit
    /// integer.
    /// </summary>
    public enum StampType : short
    {
        Text,
        Barcode,
        Mask
    }

    /// <summary>
    /// ExitApplication takes this type and defaults to Normal.
    /// </summary>
    public enum TerminationMode
    {
        Normal,
        Forced,
        Restart,
        User
    }
}
