/*
 * Defines the contract the scanning host offers to plug-ins. It gives read access to its language,
 * folders, command line, scanner control, image list and thumbnail list. It also exposes settable
 * state such as the document type, preferences, output path, recognised pages and pages to save.
 * Plug-ins can subscribe to a set of events and call methods that drive the user interface,
 * scanning and PDF creation, and a name-keyed global variable store lets plug-ins share values.
 */
using System.ComponentModel;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Vallator.Core;

namespace ScanToPDF.Plugin
{
    public interface IScanToPDFMain
    {
        #region Public (interface) Properties
        Language Language { get; }
        string VallatorProductName { get; }
        string ApplicationFolder { get; }
        string DocumentType { get; set; }
        Vallator.Core.CommandLine.CommandLineArguments CommandLineArguments { get; }
        ScanToPDF.Core.UserPreferences UserPreferences { get; set; }
        Vallator.Twain.TwainCtrl TwainCtrl { get; }
        Vallator.Images.ImageArrayList.ImageArrayList ImageArrayList { get; }
        Vallator.Gui.ThumbnailListBox.ThumbnailListBox ScannedFilesListBox { get; }
        string PDFFilePath { get; set; }
        Hashtable RecognisedPages { get; set; }
        string[] PlugInNames { get; }
        string[] PlugInPaths { get; }
        bool IsDisposed { get; }
        #endregion

        #region Public (interface) Methods & Events
        /// <summary>
        /// Dispose pairs with IsDisposed, which lets a holder of this interface check the host's
        /// state before calling into it.
        /// </summary>
        void Dispose();
        /// <summary>
        /// Two forms: one takes a whole command-line string, the other a single argument.
        /// </summary>
        void UpdateCommandLineArguments(string commandLineStr);
        void UpdateCommandLineArgument(string arg);

        event PlugInFileSavedEvent plugInFileSaved;
        event PlugInFileSavedExEvent plugInFileSavedEx;
        event PlugInSaveCancelledEvent plugInSaveCancelled;
        event PlugInStartOfBatchEvent plugInStartOfBatch;
        event PlugInImportBitmapEvent plugInImportBitmap;
        event PlugInScannedDibEvent plugInScannedDib;
        /// <summary>
        /// Both bitmap events use PlugInScannedBmpEvent, whose ref Bitmap parameter lets a handler
        /// replace the image it is given; the DIB and file events pass their handle and path by ref
        /// in the same way.
        /// </summary>
        event PlugInScannedBmpEvent plugInScannedBitmap;
        event PlugInScannedBmpEvent plugInPreprocessScannedBitmap;
        event PlugInScannedFileEvent plugInScannedFile;
        event PlugInEndOfBatchEvent plugInEndOfBatch;
        event PlugInClearBatchEvent plugInClearBatch;
        event PlugInButtonClickEvent plugInButtonClick;
        event PlugInDeleteImageEvent plugInDeleteImage;
        event PlugInStartOfSaveBatchEvent plugInStartOfSaveBatch;
        event PlugInEndOfSaveBatchEvent plugInEndOfSaveBatch;
        event PlugInWaitUntilIdleEvent plugInWaitUntilIdleEvent;
        event PlugInShowMetaDataDialogEvent plugInShowMetaDataDialog;
        event PlugInGetPDFPathEvent plugInGetPDFPath;
        event PlugInInformOfToolbarAndMenuOptionsEvent plugInInformOfToolbarAndMenuOptions;
        event PlugInLoadLanguageDependentStuffEvent plugInLoadLanguageDependentStuff;
        event PlugInDocumentTypeChangedEvent plugInDocumentTypeChanged;
        event SplitterEventHandler plugInSplitterMoved;
        /// <summary>
        /// Typed as CancelEventHandler, so handlers receive a CancelEventArgs whose Cancel property
        /// they can set.
        /// </summary>
        event CancelEventHandler plugInSaveFileDialogFileOk;
        event PlugInPDFPageStampingEvent plugInPDFPageStamping;

        /// <summary>
        /// saveFilePath is passed by ref, so it can carry a starting path in and the chosen path
        /// out, while the DialogResult reports how the dialog closed; the second overload also
        /// takes an owner window and a default folder.
        /// </summary>
        DialogResult GetSavePath(ref string saveFilePath);
        DialogResult GetSavePath(System.Windows.Forms.IWin32Window owner, string defaultSaveFolder, ref string saveFilePath);
        int AddFileToThumbnailListBox(string filePath, ref System.Drawing.Image theImage);
        string ResourceString(string key);
        string ResourceString(string key, object[] args);
        void MessageBoxError(string msg);
        /// <summary>
        /// The sizableArea flag picks which client area the controls go to or come from;
        /// RefreshClientArea takes the same flag.
        /// </summary>
        void AddClientControls(bool sizableArea, Control[] controls);
        void RemoveClientControls(bool sizableArea, Control[] controls);
        void SetClientAreaSplitterAttributes(int splitterPosition, int splitterMinSize, int splitterMinExtra);
        void RefreshClientArea(bool sizableArea);
        void RefreshToolbarAndMenuOptions();
        System.Drawing.Size AvailableClientSize { get; }
        TraceLevel TraceLevel { get; }
        bool SettingsUpdatable { get; }
        bool DeviceUI { get; set; }
        bool MailUI { get; set; }
        bool MultiplePDFFilePerBatchFacilityEnabled { get; set; }
        bool SaveModeSettingInPreferencesFormEnabled { get; set; }
        ArrayList PagesToSave { get; set; }
        Hashtable GlobalVars { get; set; }
        /// <summary>
        /// These name-keyed accessors sit beside the GlobalVars Hashtable: write and remove return
        /// an int, and read returns the stored object.
        /// </summary>
        int WriteGlobalVar(string varName, object varValue);
        object ReadGlobalVar(string varName);
        int RemoveGlobalVar(string varName);
        bool ExpandFormatString(string format, out string formattedString);
        void SetStatusBarMessage(string msg);
        /// <summary>
        /// Toolbar buttons can be addressed either by name or by index; QueueButtonClick takes a
        /// name only.
        /// </summary>
        void ShowToolBarButton(string buttonName, bool flag);
        void ShowToolBarButton(int buttonIndex, bool flag);
        void EnableToolBarButton(string buttonName, bool flag);
        void EnableToolBarButton(int buttonIndex, bool flag);
        void QueueButtonClick(string buttonName);
        void Scan();
        void SavePDF();
        void MakePDFFile(string savePDFFilePath);
        void ProducePDF(string savePDFFilePath);
        void ShowWindow();
        void HideWindow();
        /// <summary>
        /// Images can be deleted by list position or by file path, each call returning a bool.
        /// </summary>
        bool DeleteImageAt(int position);
        bool DeleteImage(string filePath);
		bool AddPlugIn(string pluginFilePath);
		bool RegisterApiAsPlugIn(Assembly apiAssembly, bool flag);
        #endregion
    }
}
