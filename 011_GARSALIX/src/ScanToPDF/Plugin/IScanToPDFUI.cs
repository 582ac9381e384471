/*
 * Declares what the host's user-interface layer offers: state flags, access to named window
 * elements, running delegates and commands, message boxes, file and folder dialogs, tabs and
 * floating objects, and the thumbnail view with its page selection. The host exposes it through
 * IScanToPDF.ScanToPDFUI, and the ExecuteCommand overloads here have the same shapes as the host's
 * BroadcastUICommand. The enumerations at the end give the message-box kinds and buttons, client
 * areas, command numbers, named elements and progress events these members take.
 */
using ScanToPDF.Plugin;
using Vallator.Core.CommandLine;
using Vallator.Core.Localisation;
using System;
using Vallator.ToolKit.PDF;
using System.Collections.Generic;
using System.IO;
using ScanToPDF.Core;


namespace ScanToPDF.Plugin
{
    /// <summary>
    /// Because it extends ILocalisable, an implementer must also provide that interface's members.
    /// </summary>
    public interface IScanToPDFUI : ILocalisable
    {
        bool InvokeRequired { get; }
        bool HasUI { get; }
        bool IsTerminalServerSession { get; }
        UIType UIType { get; }
        /// <summary>
        /// Among the state flags, IsRestarting, DeviceUI, MailUI and AllowFileDrop are settable;
        /// the others are read-only.
        /// </summary>
        bool IsRestarting { get; set; }
        bool IsMinimized { get; }
        bool UseRefreshEcoMode { get; }
        bool DeviceUI { get; set; }
        bool MailUI { get; set; }
        bool AllowFileDrop { get; set; }
        ScanToPDFUIState UIState { get; }

        object GetUIElement(UIElement uiElement);
        /// <summary>
        /// Returns a handler for PDFProgressEventArgs chosen by a UIEvent value, which is
        /// PDFProgress or WaitUntilIdleProgress.
        /// </summary>
        EventHandler<PDFProgressEventArgs> GetProgressEventHandler(UIEvent uiEvent);
        void LanguageDependentResources(object sender, LanguageEventArgs languageEventArgs);
        void GetOutputFilePathUsingDialog(object sender, OutputPathEventArgs evArgs);
        void ResolveAppendSituation(DocumentProductionEventArgs evArgs, SaveOptionsDefinition saveOptionsDefinition);
        void Actualise(object sender, UIEventArgs evArgs);
        void Actualise();
        void SetUIState(ScanToPDFUIState state);
        void LoadUIElementText(ILocaliser iLocaliser, UIElement uiObject);
        void ExecuteUIAction(Action action);
        /// <summary>
        /// The work is handed over as a delegate. The Action form returns nothing, and the
        /// Func&lt;T&gt; form returns the delegate's T to the caller.
        /// </summary>
        T ExecuteUIFunction<T>(Func<T> func);
        bool ExecuteCommand(UICommand uiCommand);
        bool ExecuteCommand(UICommand uiCommand, params object[] parameters);
        /// <summary>
        /// These three overloads match BroadcastUICommand on IScanToPDF, including the out result
        /// and the params tail.
        /// </summary>
        bool ExecuteCommand(UICommand uiCommand, out object result, params object[] parameters);
        void ProcessCommandLineArguments(CommandLineArguments args);
        bool ProcessCommandLineArgument(string switchStr, CommandLineArguments args);
        bool ProcessCommandLineArgument(string switchStr, string switchValue);
        void InitialiseHelpTopics(object containerObject);
        void InitialiseHelpTopics(object parentObject, object childObject);
        void InitialiseHelpTopics(object parentObject, object childObject, Stream resourceStream);
        void WriteLogMessage(string msg);
        /// <summary>
        /// caption is optional and defaults to null, while MessageBoxInfo requires a caption.
        /// </summary>
        void MessageBox(MessageBoxType messageBoxType, string message, string caption = null);
        void SetStatusBarMessage(string message);
        void MessageBoxError(string message);
        void MessageBoxWarning(string message);
        /// <summary>
        /// This is the one message method that returns a WinForms DialogResult; MessageBoxQuestion
        /// returns an int instead.
        /// </summary>
        System.Windows.Forms.DialogResult MessageBoxWarningDialog(string message);
        void MessageBoxInfo(string message, string caption);
        System.Windows.Forms.ImageList ToolBarImages { get; }
        System.Windows.Forms.IWin32Window IWin32Window { get; }
        System.Windows.Forms.Form MainWindow { get; }
        void RefreshClientUI();
        bool OnRestartWarningOKDecision();
        UIEventArgs UIEventArgs { get; }
        /// <summary>
        /// Window services the plug-ins reach through the host: fill a list control, refresh the
        /// window or the thumbnails, the page shown, a command run later as a button click.
        /// </summary>
        void LoadListControl(System.Windows.Forms.ListControl ctrl, object[] dataNames, object defaultValue);
        void LoadListControl<TObject>(System.Windows.Forms.ListControl ctrl, IDictionary<TObject, string> keyValueDictionary, object defaultValue);
        void RefreshUI();
        void RefreshThumbnailList(int drawBatchVisualisationMargin);
        ScanToPDFPage GetCurrentPage();
        void QueueButtonClick(string buttonName);
        /// <summary>
        /// The buttons come from MessageBoxButtonType and the answer is returned as an int.
        /// defaultToYes is a required argument.
        /// </summary>
        int MessageBoxQuestion(MessageBoxType messageBoxType, string question, string caption, MessageBoxButtonType messageBoxButtons, bool defaultToYes);

        bool SupportsTabbedUI { get; }
        bool ContainsTab(string key);
        /// <summary>
        /// Tabs are keyed by string and passed as object, so callers cast the result of GetTab
        /// themselves. SupportsTabbedUI tells whether the tab members apply.
        /// </summary>
        object GetTab(string key);
        bool SelectTab(string key);
        void AddTab(string key, object tab, bool selectIt);
        void AttachFloatingObject(object floatingObject, UIClientArea uiClientArea);
        /// <summary>
        /// Attaching needs a UIClientArea, but detaching takes only the object.
        /// </summary>
        void DetachFloatingObject(object floatingObject);

        string OpenFileDialogBrowseForFile(string caption, string filter, string initialDirectory);
        /// <summary>
        /// The single-file form returns one string, and the multi-file form returns an array of
        /// paths.
        /// </summary>
        string[] OpenFileDialogBrowseForFiles(string caption, string filter, string initialDirectory);
        string BrowseForFolder(string caption, string tmpFolder);

        bool HasSelectedPages { get; }
        /// <summary>
        /// getUnselected defaults to false; passing true reverses which pages the call is asked
        /// for.
        /// </summary>
        List<ScanToPDFPage> GetSelectedPages(bool getUnselected = false);
        IScanToPDFBatchView MainView { get; }
    }

    /// <summary>
    /// What message boxes look like
    /// </summary>
    public enum MessageBoxType
    {
        Normal,
        Question,
        Information,
        Warning,
        Error
    };

    /// <summary>
    /// What message buttons look like
    /// </summary>
    public enum MessageBoxButtonType
    {
        OK,
        OKCancel,
        AbortRetryIgnore,
        YesNoCancel,
        YesNo,
        RetryCancel
    }

    /// <summary>
    /// Where floating forms are attached if they support tabbed UI
    /// </summary>
    public enum UIClientArea
    {
        MainForm,
        ClientPanel,
        PictureViewer,
        OptionsForm,
    }

    /// <summary>
    /// The numbers fall in two bands, 0 to 20 and 100 to 128, with Broadcast starting the second
    /// band.
    /// </summary>
    public enum UICommand
    {
        None = 0,
        Start = 1,
        End = 2,
        ForcedEnd = 3,
        Restart = 4,
        DoEvents = 5,
        BuildUIObjects = 6,
        RefreshUIObjects = 7,
        CaptureCompleted = 8,
        SetButtonImages = 9,
        InputBox = 10,
        SendMail = 11,
        ViewDocument = 12,
        OpenPathInExplorer = 13,
        AutoLoadSettings = 14,
        SplashFormShow = 15,
        SplashFormHide = 16,
        SplashFormCmd = 17,
        GetImportFile = 18,
        LoadPreferences = 19,
        DisplayOptionsWarning = 20,
        Broadcast = 100,
        SavePreferences = 101,
        DisposeClientUI = 102,
        Refresh = 103,
        RefreshClientUI = 104,
        RefreshViewMenu = 105,
        SetStatusBarMessage = 106,
        DisplayPageInViewer = 107,
        DisplayCurrentPageInViewer = 108,
        SetPictureDisplaySettings = 109,
        RestoreWindowState = 110,
        SetWindowState = 111,
        MinimizeUI = 112,
        SaveCancelled = 113,
        VisitUrl = 114,
        Invalidate = 115,
        InvalidateCurrentPage = 116,
        VerifyActivationStatusWithoutReload = 117,
        VerifyActivationStatus = 118,
        UpdatePropertyPage = 119,
        DataEntryStart = 120,
        DataEntryEnd = 121,
        ReloadThumbnails = 122,
        SetWaitCursor = 123,
        AllowProfileChange = 124,
        ExportSettings = 125,
        SelectCaptureSource = 126,
        SetEcoMode = 127,
        AboutBox = 128
    }

    /// <summary>
    /// GetUIElement and LoadUIElementText both select their element by this type.
    /// </summary>
    public enum UIElement
    {
        Icon,
        MainForm,
        MainFormHandle,
        ToolStrip,
        MenuStrip,
        ViewMenu,
        FileMenu,
        ClientAreaSize,
        TypeOfSettingsForm,
        SyntaxParser,
        LogPage,
        StatusAreaPanel,
        ToolBarImages
    }

    public enum UIEvent
    {
        PDFProgress,
        WaitUntilIdleProgress
    }
}
