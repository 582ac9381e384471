using System;
using System.Windows.Forms;
using Drawing = System.Drawing;
using System.Security.Cryptography;
using Vallator.Core.Localisation;
using ScanToPDF.Plugin;
using Vallator.ToolKit.PDF;

namespace ScanToPDF
{
    public partial class MainFrame : Form, IScanToPDFUI, ILocalisable
    {
        #region Events
        /// <summary>
        /// Event raised by a plugin to show document on ScanTo PDF.
        /// </summary>
        public event EventHandler<DocumentJobEventArgs> plugInDocumentVisualisation;
        /// <summary>
        /// Event raised by a plugin to tell ScanToPDF that a save of multiple lots of documents
        /// is about to start.
        /// </summary>
        public event EventHandler<StartOfSaveBatchEventArgs> plugInStartOfSaveBatch;
        /// <summary>
        /// Event raised by a plugin to tell ScanToPDF that a save of multiple lots of documents
        /// has ended
        /// </summary>
        public event EventHandler<EndOfSaveBatchEventArgs> plugInEndOfSaveBatch;
        /// <summary>
        /// Event raised by a plugin to break up large batches into smaller ones on saving.
        /// </summary>
        public event EventHandler<DocumentJobEventArgs> plugInBatchSeparation;
        /// <summary>
        /// Event raised by a plugin to clear the batch between document export batches
        /// </summary>
        public event EventHandler<DocumentJobEventArgs> plugInClearBatch;
        /// <summary>
        /// Event raised by a plugin to request a button click
        /// </summary>
        public event EventHandler<ButtonClickEventArgs> plugInButtonClick;
        /// <summary>
        /// Event raised by a plugin to request that ScanToPDF should import a text based PDF
        /// </summary>
        public event EventHandler<DocumentImportEventArgs> plugInConvertTextBasedPDF;
        /// <summary>
        /// Event raised by a plugin to request a decision on the document profile
        /// </summary>
        public event EventHandler<DecideOnDocumentProfileEventArgs> plugInDecideOnDocumentProfile;
        /// <summary>
        /// Event raised by a plugin to request ScanToPDF wait until idle
        /// </summary>
        public event EventHandler<WaitEventArgs> plugInWaitUntilIdleEvent;
        /// <summary>
        /// Event raised by a plugin at the end of processing when idle; can be cancelled
        /// </summary>
        public event EventHandler<ScanToPDFCancelBaseEventArgs> plugInEndOfProcessIdleCallback;
        /// <summary>
        /// Event raised by a plugin to request a metadata document dialogue to open
        /// </summary>
        public event EventHandler<DocumentDialogEventArgs> plugInShowMetaDataDialog;
        /// <summary>
        /// Event raised by a plugin to request a metadata dialogue to save metadata settings
        /// </summary>
        public event EventHandler<DocumentJobEventArgs> plugInSetMetaData;
        /// <summary>
        /// Event raised by a plugin to request the possible output file formats
        /// </summary>
        public event EventHandler<DocumentJobEventArgs> plugInGetPossibleOutputFileFormats;
        /// <summary>
        /// Event raised by a plugin to request an output path
        /// </summary>
        public event EventHandler<OutputPathEventArgs> plugInGetOutputPath;
        /// <summary>
        /// Event raised by a plugin to allow output path to be formatted
        /// </summary>
        public event EventHandler<OutputPathEventArgs> plugInFormatOutputPath;
        /// <summary>
        /// Event raised by a plugin to request the UI to load any resources
        /// which are dependent on the selected user language.
        /// </summary>
        public event EventHandler<LanguageEventArgs> plugInLoadLanguageDependentResources;
        /// <summary>
        /// Event raised upon creation or modification of a documentProfile
        /// </summary>
        public event EventHandler<DocumentProfileEventArgs> plugInDocumentProfileChanged;
        /// <summary>
        /// Notify a plugin of stamping of PDF pages
        /// </summary>
        public event EventHandler<PDFStampingEventArgs> plugInPDFPageStamping;
        /// <summary>
        /// Notify a plugin of bookmarking of PDF pages
        /// </summary>
        public event EventHandler<BookmarkingEventArgs> plugInPDFPageBookmarking;
        /// <summary>
        /// Notify a plugin to get the page of a document to display
        /// </summary>
        public event EventHandler<GetNextPageToDisplayEvent> plugInGetNextPageToDisplay;
        #endregion
    }
}
