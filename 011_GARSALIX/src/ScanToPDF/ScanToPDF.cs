using Vallator.Twain;
using Vallator.Images;
using Vallator.Gui.ThumbnailListBox;
using Vallator.ToolKit.PDF;
#if !NO_OCRINTERFACE
#endif
using Vallator.Core;
using Vallator.Core.CommandLine;
using ScanToPDF.Core;
using ScanToPDF.Plugin;
using System.Drawing;
using System.Drawing.Imaging;
using System.Resources;
using System.Windows.Forms;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.PDFFile;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;
using GARSALIX.Components.PDF4NET.Actions;
using GARSALIX.Components.PDF4NET.Annotations;

namespace ScanToPDF
{
	public enum AppendChoice
	{
        /// <summary>
        /// Insert new document(s) at the start of existing PDF file.
        /// </summary>
		InsertAtStart = 2,
        /// <summary>
        /// Insert new document(s) at the end of existing PDF file.
        /// </summary>
		InsertAtEnd = 4,
        /// <summary>
        /// Insert new document(s) after a given page number (may involved splitting the original PDF file).
        /// </summary>
		InsertAfterPage = 8,
        /// <summary>
        /// Overwrite existing PDF file (normal behaviour).
        /// </summary>
		OverWrite = 16
	}

    public delegate void DelegateButtonClick(string buttonName);
    public delegate bool DelegateImportBitmap(string importedImage, int pageIndex, ref Bitmap bmp);
    delegate void DelegateRemoveImage(object imageToRemove);
    public delegate bool DelegateScannedBitmap(ref Bitmap bmp);
    public delegate bool DelegateScannedFile(string filePath, int listPosition, Image theImage, Image theThumbnail);
    public delegate void DelegateWorkComplete();

    delegate void PreferencesChangedEvent(object sender, object appSettingsData, object userPreferencesData);

    public enum SaveCancellationReason
    {
        /// <summary>
        /// Save was not cancelled
        /// </summary>
        None,
        /// <summary>
        /// User cancelled save by cancelling out of the save file dialog
        /// </summary>
        SaveDialogCancelled,
        /// <summary>
        /// User cancelled save by cancelling out of the append choice dialog
        /// </summary>
        AppendChoiceDialogCancelled,
        /// <summary>
        /// User cancelled save by cancelling out of the meta-data input form
        /// </summary>
        MetadataDialogCancelled,
        /// <summary>
        /// BuildPDFFile function failed
        /// </summary>
        BuildPDFFileFailed,
        /// <summary>
        /// GetPDFTextAreaContents function failed
        /// </summary>
        GetPDFTextFailed
    }

	public enum SaveMode
	{
        /// <summary>
        ///  Holds everything in a batch and sends it off only when save operation is complete
        /// </summary>
		PDFFilePerBatch = 0,
        /// <summary>
        /// Sends off each page as it arrives and at the end of a batch sends off a hodge podge of remaining bits
        /// </summary>
		MultiplePDFFilesPerBatch = 1
    }
}
