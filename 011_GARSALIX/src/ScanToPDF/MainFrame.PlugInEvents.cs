using System;
using System.Windows.Forms;
using ScanToPDF.Plugin;
using Vallator.Core.Localisation;
namespace ScanToPDF
{
    public partial class MainFrame : Form, IScanToPDFUI, ILocalisable
    {
        /// <summary>
        /// Each plug-in event below forwards add and remove to a private delegate field of the same
        /// handler type, declared in another part of this partial class. Raising, ordering and null
        /// handling happen through those fields, not through these accessors.
        /// </summary>
        public event EventHandler<ScanToPDFCancelBaseEventArgs> plugInApplicationStartup
        {
            // The += and -= operators combine and remove delegates on the field without locking,
            // so subscribing from several threads at once can lose a handler.
            add { de += value; }
            // Removing a handler that was never added leaves the field unchanged, and removing one
            // added twice drops only its last occurrence.
            remove { de -= value; }
        }
        /// <summary>
        /// Takes ActivationEventArgs, so a plug-in can supply or inspect an activation key through
        /// the event arguments.
        /// </summary>
        public event EventHandler<ActivationEventArgs> plugInGetActivationKey
        {
            add { df += value; }
            remove { df -= value; }
        }
        public event EventHandler<UIEventArgs> plugInBuildMainUI
        {
            add { dg += value; }
            remove { dg -= value; }
        }
        public event EventHandler<BuildContextMenuEventArgs> plugInBuildThumbnailMenu
        {
            add { dj += value; }
            remove { dj -= value; }
        }
        public event EventHandler<MessageEventArgs> plugInMessage
        {
            add { dk += value; }
            remove { dk -= value; }
        }
        public event EventHandler<UIEventArgs> plugInNegotiateUIState
        {
            add { dl += value; }
            remove { dl -= value; }
        }
        public event EventHandler<UIEventArgs> plugInActualiseUI
        {
            add { dm += value; }
            remove { dm -= value; }
        }
        /// <summary>
        /// SaveCancelledEventArgs and DocumentJobEventArgs separate a cancelled save from a
        /// completed one, so subscribers can react to each outcome.
        /// </summary>
        public event EventHandler<SaveCancelledEventArgs> plugInSaveCancelled
        {
            add { dn += value; }
            remove { dn -= value; }
        }
        public event EventHandler<DocumentJobEventArgs> plugInDocumentSaved
        {
            add { dp += value; }
            remove { dp -= value; }
        }
        public event EventHandler<ImageCaptureEventArgs> plugInCaptureStart
        {
            add { dq += value; }
            remove { dq -= value; }
        }
        public event EventHandler<ImportFileEventArgs> plugInFileImport
        {
            add { dr += value; }
            remove { dr -= value; }
        }
        public event EventHandler<ImageEventArgs> plugInScannedDib
        {
            add { ds += value; }
            remove { ds -= value; }
        }
        public event EventHandler<ImageEventArgs> plugInImportBitmap
        {
            add { du += value; }
            remove { du -= value; }
        }
        /// <summary>
        /// Unlike the single-image events around it, this one carries ImagesEventArgs, so handlers
        /// may receive several bitmaps at once.
        /// </summary>
        public event EventHandler<ImagesEventArgs> plugInPreprocessBitmap
        {
            add { dv += value; }
            remove { dv -= value; }
        }
        public event EventHandler<ImageEventArgs> plugInBitmapCapture
        {
            add { dw += value; }
            remove { dw -= value; }
        }
        public event EventHandler<ImageEventArgs> plugInFileCapture
        {
            add { dz += value; }
            remove { dz -= value; }
        }
        public event EventHandler<ImageEventArgs> plugInPageAnalysis
        {
            add { eb += value; }
            remove { eb -= value; }
        }
        public event EventHandler<ImageEventArgs> plugInDocumentPagesAnalysis
        {
            add { ed += value; }
            remove { ed -= value; }
        }
        public event EventHandler<ImageEventArgs> plugInDeleteImage
        {
            add { ee += value; }
            remove { ee -= value; }
        }
        public event EventHandler<DragDropEventArgs> plugInDragDropImages
        {
            add { ef += value; }
            remove { ef -= value; }
        }
        public event EventHandler<StatusDocumentJobEventArgs> plugInCaptureComplete
        {
            add { eg += value; }
            remove { eg -= value; }
        }
    }
}
