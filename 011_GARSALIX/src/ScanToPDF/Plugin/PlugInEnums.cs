namespace ScanToPDF.Plugin
{
    /// <summary>
    /// Identifies the step of the application that raises a plug-in event; the host stamps it on
    /// the event arguments before calling the handlers. None is the default, NoEvent marks a call
    /// made outside any event.
    /// </summary>
    public enum EventTriggerId
    {
        None,
        ADRAnalysis,
        ActualiseUI,
        AfterStartup,
        BatchSeparation,
        BitmapCapture,
        BuildMainUI,
        BuildOutputDocument,
        BuildOutputDocumentMultipageImageFormat,
        BuildOutputDocumentPDF,
        BuildOutputDocumentSinglePageImageFormat,
        BuildThumbmailMenu,
        ButtonClick,
        CaptureComplete,
        CaptureCompleteIdle,
        CaptureStart,
        ClearBatch,
        ConvertTextBasedPDF,
        DecideOnDocumentProfile,
        DecideOnLoopSave,
        DecodeRegularExpression,
        DeletePage,
        DetermineModulesToLicense,
        DibCapture,
        DocumentGetPageContent,
        DocumentGetPageMetricsAndContent,
        DocumentLoad,
        DocumentOpenStream,
        DocumentPagesAnalysis,
        DocumentPrint,
        DocumentProfileChange,
        DocumentSaved,
        DocumentStartAppend,
        DocumentStartBuild,
        DocumentStartWrite,
        DocumentSupervision,
        DragDropImages,
        EndOfSaveBatch,
        EvaluateFunction,
        FileCapture,
        FileCapturedFileBegin,
        FileImport,
        FileImportError,
        FormatOuputPath,
        GetActivationKey,
        GetExportedSyntax,
        GetImportSource,
        GetImportSourceForSingleFile,
        GetOutputPath,
        GetPossibleOutputFileFormats,
        GetVariableValue,
        LanguageChange,
        LanguageLoadResource,
        ListBoxItemPaint,
        ListBoxItemToolTip,
        LoadActivations,
        LoadExtendedActivations,
        LoadExternalResource,
        Message,
        MetadataDialog,
        NegotiateUIState,
        NoEvent,
        PDFBookmarkPage,
        PDFBookmarkTreeCreation,
        PDFBookmarkTreeRunout,
        PDFBuildProgress,
        PDFBuildProgressError,
        PDFDigitalSignature,
        PDFStamping,
        PageAnalysis,
        ParametersChange,
        ParametersCopy,
        ParametersCreate,
        ParametersDelete,
        ParametersFlush,
        ParametersInit,
        ParametersLoad,
        ParametersRename,
        PreProcessBitmap,
        PreProcessBitmapData,
        PreviewOutputPath,
        ResolveAppendSituation,
        SaveCancelled,
        SaveDocument,
        SaveSelectedImages,
        ScriptCode,
        SendMail,
        SetMetaData,
        ShowAppendChoiceDialog,
        StartOfSaveBatch,
        VerifyActivationKeyScope,
        WaitAfterMetaDataDialog,
        WaitBeforeBuildOutputDocument,
        WaitBeforeCaptureComplete,
        WaitBeforeMetadataDialog,
        WaitBeforeOutputPath,
        WaitForCapturedPages,
        // The names plug-in 009 gives the wait steps: after the batch scan ("finish early") and just
        // before the output document is built ("finish late").
        eTriggerAfterBatchScan = WaitForCapturedPages,
        PDFSaveCompleted = WaitForCapturedPages,
        PluginExecutionCompleted = WaitBeforeBuildOutputDocument
    }

    /// <summary>
    /// How pages are captured: from a device or by importing files.
    /// </summary>
    public enum CaptureMode
    {
        Scan,
        ScanFromDevice,
        Device,
        ImportFromFileOrPlugIn,
        ImportFromFolder,
        ImportSingleFile,
        ImportSingleTextPDFFile,
        FileOrFolderDrop
    }

    /// <summary>
    /// What the application is busy with; Idle when it waits for the user.
    /// </summary>
    public enum ApplicationState
    {
        Startup,
        Idle,
        Scan,
        Scanning,
        ScanningLocal,
        Import,
        Save
    }

    /// <summary>
    /// Application data stores: Data is ScanToPDFAppData.xml, Settings is ScanToPDFAppSettings.xml.
    /// </summary>
    public enum DataType
    {
        Data,
        Settings
    }

    /// <summary>
    /// Which analysis a page went through.
    /// </summary>
    public enum AnalysisType
    {
        NotAnalysed,
        ADR,
        Page,
        DocumentPage
    }

    /// <summary>
    /// Position of a page inside the output document it belongs to.
    /// </summary>
    public enum DocumentPagePositions
    {
        NotSelected,
        FirstPage,
        LastPage,
        FirstAndLastPage,
        Other
    }

    /// <summary>
    /// The library that drives a capture device.
    /// </summary>
    public enum ImageCaptureEngine
    {
        None,
        EZTwain,
        VallatorTwain,
        ImageManTwain,
        TWAIN,
        WIA
    }

    /// <summary>
    /// Noise tolerance used when deciding whether a page is blank.
    /// </summary>
    public enum NoiseMode
    {
        Normal
    }

    /// <summary>
    /// Margin handling used when deciding whether a page is blank.
    /// </summary>
    public enum MarginMode
    {
        Normal
    }

    /// <summary>
    /// How the program runs; Default is the desktop program.
    /// </summary>
    public enum ScanToPDFMode
    {
        Default
    }
}

namespace ScanToPDF
{
    /// <summary>
    /// Criterion used to sort the files of an import folder.
    /// </summary>
    public enum FileCompareMode
    {
        None,
        Name,
        Size,
        CreationDate,
        LastAccessDate,
        ModifiedDate
    }
}

namespace ScanToPDF.Core
{
    /// <summary>
    /// Whether the device's own dialog closes by itself after a capture.
    /// </summary>
    public enum DeviceUIClosureMode
    {
        AutomaticallyCloseAfterCapture,
        DoNotAutomaticallyClose
    }
}
