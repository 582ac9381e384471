using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using Vallator.Core;
using Vallator.Gui.ThumbnailListBox;
using Vallator.Images;
using Vallator.ToolKit.PDF;
using Vallator.Twain;
using ScanToPDF.Core;

namespace ScanToPDF.Plugin
{
    /// <summary>
    /// A true return signals to the host that the plug-in handled the event.
    /// </summary>
    public delegate bool PlugInButtonClickEvent(string buttonName);
    public delegate bool PlugInClearBatchEvent(ArrayList pagesToClear);
    public delegate bool PlugInDeleteImageEvent(int index, string filePath);
    public delegate void PlugInDocumentTypeChangedEvent(string documentType);
    public delegate bool PlugInEndOfBatchEvent(object[] filePaths);
    public delegate void PlugInEndOfSaveBatchEvent(bool complete, Hashtable metaData);
    public delegate bool PlugInFileSavedEvent(string filePath, ArrayList pagesSaved, Hashtable metaData);
    public delegate bool PlugInFileSavedExEvent(string filePath, ArrayList pagesSaved, Hashtable metaData, Hashtable ocrData);
    /// <summary>
    /// A plug-in that supplies the path returns the dialog result and the chosen path through the
    /// out parameters.
    /// </summary>
    public delegate bool PlugInGetPDFPathEvent(out DialogResult dialogResult, string saveFolder, object[] images, out string pdfFilePath);
    public delegate void PlugInImportBitmapEvent(string filePath, int pageIndex, ref Bitmap bmp);
    public delegate void PlugInInformOfToolbarAndMenuOptionsEvent(ref bool saveEnabled, ref bool openSaveFolderEnabled, ref bool clearBatchEnabled, ref bool preferencesEnabled);
    public delegate void PlugInLoadLanguageDependentStuffEvent(Language language);
    public delegate void PlugInPDFPageStampingEvent(object sender, Vallator.ToolKit.PDF.PDFStampingEventArgs e);
    public delegate bool PlugInSaveCancelledEvent(SaveCancellationReason reason);
    /// <summary>
    /// Passed by ref so a handler can replace the bitmap that later steps receive.
    /// </summary>
    public delegate void PlugInScannedBmpEvent(ref Bitmap bmp);
    /// <summary>
    /// Passed by ref so a handler can substitute a different DIB handle.
    /// </summary>
    public delegate void PlugInScannedDibEvent(ref IntPtr hDib);
    public delegate void PlugInScannedFileEvent(ref string filePath);
    public delegate DialogResult PlugInShowMetaDataDialogEvent(IWin32Window owner, ref Hashtable metaData);
    /// <summary>
    /// Through doScan the handler decides whether scanning goes ahead, and it may replace the
    /// preferences by ref.
    /// </summary>
    public delegate bool PlugInStartOfBatchEvent(TwainCtrl twainCtrl, ref UserPreferences userPreferences, out bool doScan);
    public delegate bool PlugInStartOfSaveBatchEvent();
    public delegate void PlugInWaitUntilIdleEvent(object objectToInform, DelegatePlugInWorkProgress delegatedFunction);

    public delegate void DelegatePlugInWorkProgress(object sender, ProgressEventArgs e);

    public interface IScanToPDFPlugInAppendChoice
    {
        /// <summary>
        /// This function allows you to intercept the append choice dialog and put up your own user interface in its place
        /// </summary>
        /// <param name="owner">Window (dialog) from which to parent any child windows.</param>
        /// <param name="savePDFFilePath">PDF file path about to be saved</param>
        /// <param name="dialogResult">Out parameter containing dialogresult from your append choice form</param>
        /// <param name="appendChoice">Out parameter containing user's append choice for sending to BuildPDF</param>
        /// <param name="insertAfterPageNumber">Out parameter containing page number after which to insert new 
        /// document(s). This parameter is only applicable if user's chosen appendChoice is AppendChoice.InsertAfterPage
        /// </param>
        /// <returns>Your plugin should return true if it intercepted this method else return false (if it didn't intercept this
        /// method). In the latter case ScanToPDF will call a collection of other plugins until the function is intercepted.
        /// If no other plugin intercepts this method the system behaviour will ensue.</returns>
        bool ShowAppendChoiceDialog(IWin32Window owner, string savePDFFilePath, 
            out DialogResult dialogResult, ref AppendChoice appendChoice, ref int insertAfterPageNumber);
    }

    /// <summary>
    /// Lets a plug-in take over building the PDF; a true return means it intercepted the call, with
    /// the outcome in success and dialogResult.
    /// </summary>
    public interface IScanToPDFPlugInBuildPDF
    {
        bool BuildPDFFile(IWin32Window owner, string savePDFFilePath, Hashtable metaData, 
            object[] images, Hashtable recognisedPages, PDFPreferences PDFPreferences,
            AppendChoice appendChoice, int insertAfterPageNumber, out bool success, out DialogResult dialogResult);
    }

    public interface IScanToPDFPlugInImageSaveSelection
    {
        /// <summary>
        /// This method allows you to intercept the GetSavePath function and present the user with your own means of
        /// selecting the images s/he wishes to save (as opposed to ScanToPDF selecting them instead)
        /// </summary>
        /// <param name="fileList">List (array) of filepaths (jpegs or bmps) UI is currently set to save</param>
        /// <param name="imagesToSave">Out parameter to containg the actual filepaths (jpegs or bmps) you want saving to PDF file</param>
        /// <returns>Should return true if dialog handled</returns>
        bool GetImagesToSave(object[] fileList, ref ArrayList imagesToSave, out bool carryOn);
    }

    public interface IScanToPDFPlugInMenus
    {
        /// <summary>
        /// Supplies menu items that the plug-in adds to the host.
        /// </summary>
        MenuItem[] GetPlugInMenus();
    }

    public interface IScanToPDFPlugInPDFPath
    {
        /// <summary>
        /// A true return means the plug-in chose the save path, returned in saveFilePath.
        /// </summary>
        bool ShowPDFFilePathDialog(IWin32Window owner, out DialogResult dialogResult, string defaultSaveFolder, 
            object[] images, out string saveFilePath);
    }

    public interface IScanToPDFPlugInPDFText
    {
        /// <summary>
        /// PDFText is passed by ref so the plug-in can replace the whole table.
        /// </summary>
        bool GetPDFText(IWin32Window owner, ref Hashtable PDFText, out DialogResult dialogResult);
    }

    public interface IScanToPDFPlugInSendEMail
    {
        /// <summary>
        /// A true return means the plug-in handled sending the e-mail.
        /// </summary>
        bool SendEMail(IWin32Window owner, string pdfFilePath, out DialogResult dialogResult);
    }
}
