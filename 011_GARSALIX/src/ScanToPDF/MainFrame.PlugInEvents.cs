/*
 * Exposes the main window's plug-in hooks as public events whose add and remove accessors only
 * attach or detach the subscriber on a matching delegate field. Registering here never invokes
 * anything. Each event keeps its subscribers in its own field, named after the event with a
 * Handler suffix, except plugInGetActivationKey, which uses df. Because these are custom
 * accessors, the events cannot be raised by name inside the class, so raising them must go through
 * those fields.
 */
using System;
using System.Windows.Forms;
using ScanToPDF.Plugin;
using Vallator.Core.Localisation;
namespace ScanToPDF
{
    public partial class MainFrame : Form, IScanToPDFUI, ILocalisable
    {
        /// <summary>
        /// Subscribing the same handler twice adds it twice, so it runs twice each time the event
        /// is raised. Removal takes out the last occurrence only, and removing a handler that was
        /// never added leaves the list unchanged.
        /// </summary>
        public event EventHandler<ScanToPDFCancelBaseEventArgs> plugInApplicationStartup
        {
            // Combining onto a null field yields just the new handler, so the first subscription
            // needs no prior initialisation of the field.
            add { plugInApplicationStartupHandler += value; }
            // When the last handler is removed, the field goes back to null, so code reading it
            // must allow for null.
            remove { plugInApplicationStartupHandler -= value; }
        }
        public event EventHandler<ActivationEventArgs> plugInGetActivationKey
        {
            // Unlike the other events here, this event's subscribers are stored in df rather than
            // in a Handler-suffixed field.
            add { df += value; }
            remove { df -= value; }
        }
        /// <summary>
        /// Three events share UIEventArgs, but each has its own field, so a subscriber to one is
        /// never called for another.
        /// </summary>
        public event EventHandler<UIEventArgs> plugInBuildMainUI
        {
            add { plugInBuildMainUIHandler += value; }
            remove { plugInBuildMainUIHandler -= value; }
        }
        public event EventHandler<BuildContextMenuEventArgs> plugInBuildThumbnailMenu
        {
            add { plugInBuildThumbnailMenuHandler += value; }
            remove { plugInBuildThumbnailMenuHandler -= value; }
        }
        public event EventHandler<MessageEventArgs> plugInMessage
        {
            add { plugInMessageHandler += value; }
            remove { plugInMessageHandler -= value; }
        }
        public event EventHandler<UIEventArgs> plugInNegotiateUIState
        {
            add { plugInNegotiateUIStateHandler += value; }
            remove { plugInNegotiateUIStateHandler -= value; }
        }
        public event EventHandler<UIEventArgs> plugInActualiseUI
        {
            add { plugInActualiseUIHandler += value; }
            remove { plugInActualiseUIHandler -= value; }
        }
        public event EventHandler<SaveCancelledEventArgs> plugInSaveCancelled
        {
            add { plugInSaveCancelledHandler += value; }
            remove { plugInSaveCancelledHandler -= value; }
        }
        public event EventHandler<DocumentJobEventArgs> plugInDocumentSaved
        {
            add { plugInDocumentSavedHandler += value; }
            remove { plugInDocumentSavedHandler -= value; }
        }
        public event EventHandler<ImageCaptureEventArgs> plugInCaptureStart
        {
            add { plugInCaptureStartHandler += value; }
            remove { plugInCaptureStartHandler -= value; }
        }
        public event EventHandler<ImportFileEventArgs> plugInFileImport
        {
            add { plugInFileImportHandler += value; }
            remove { plugInFileImportHandler -= value; }
        }
        /// <summary>
        /// The events typed with ImageEventArgs also keep separate fields, so a handler added to
        /// one runs only for that event.
        /// </summary>
        public event EventHandler<ImageEventArgs> plugInScannedDib
        {
            add { plugInScannedDibHandler += value; }
            remove { plugInScannedDibHandler -= value; }
        }
        public event EventHandler<ImageEventArgs> plugInImportBitmap
        {
            add { plugInImportBitmapHandler += value; }
            remove { plugInImportBitmapHandler -= value; }
        }
        /// <summary>
        /// This event alone takes ImagesEventArgs, the plural type, unlike the single-image events
        /// around it.
        /// </summary>
        public event EventHandler<ImagesEventArgs> plugInPreprocessBitmap
        {
            add { plugInPreprocessBitmapHandler += value; }
            remove { plugInPreprocessBitmapHandler -= value; }
        }
        public event EventHandler<ImageEventArgs> plugInBitmapCapture
        {
            add { plugInBitmapCaptureHandler += value; }
            remove { plugInBitmapCaptureHandler -= value; }
        }
        public event EventHandler<ImageEventArgs> plugInFileCapture
        {
            add { plugInFileCaptureHandler += value; }
            remove { plugInFileCaptureHandler -= value; }
        }
        public event EventHandler<ImageEventArgs> plugInPageAnalysis
        {
            add { plugInPageAnalysisHandler += value; }
            remove { plugInPageAnalysisHandler -= value; }
        }
        public event EventHandler<ImageEventArgs> plugInDocumentPagesAnalysis
        {
            add { plugInDocumentPagesAnalysisHandler += value; }
            remove { plugInDocumentPagesAnalysisHandler -= value; }
        }
        public event EventHandler<ImageEventArgs> plugInDeleteImage
        {
            add { plugInDeleteImageHandler += value; }
            remove { plugInDeleteImageHandler -= value; }
        }
        public event EventHandler<DragDropEventArgs> plugInDragDropImages
        {
            add { plugInDragDropImagesHandler += value; }
            remove { plugInDragDropImagesHandler -= value; }
        }
        /// <summary>
        /// Removal through -= compares delegates by target and method, so a lambda must be kept in
        /// a variable if it is to be unsubscribed later.
        /// </summary>
        public event EventHandler<StatusDocumentJobEventArgs> plugInCaptureComplete
        {
            add { plugInCaptureCompleteHandler += value; }
            remove { plugInCaptureCompleteHandler -= value; }
        }
    }
}
