using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Vallator;
using ScanToPDF.Messages;

namespace ScanToPDF.Plugin
{
    #region Base and Utility Event Argument Classes

    /// <summary>
    /// Event Arguments for Events which can be cancelled
    /// </summary>
    public class DocumentOperationEventArgs : DocumentJobEventArgs
    {
        /// <summary>
        /// If true the operation shall be repeated
        /// </summary>
        public bool RepeatOperation { get; set; }

        /// <summary>
        /// How many times has the operation been attempted
        /// </summary>
        public int AttemptCount { get; private set; }

        /// <summary>
        /// The Exception that occurred during the operation
        /// </summary>
        public Exception Exception { get; set; }

        public DocumentOperationEventArgs(IScanToPDF scanToPDFInstance, ScanToPDFDocument document, int attemptCount, Exception exception = null)
            : base(scanToPDFInstance, document)
        {
            AttemptCount = attemptCount;
            RepeatOperation = false;
            Exception = exception;
        }
    }

    /// <summary>
    /// Event Arguments for Events which can be cancelled
    /// </summary>
    public class DocumentProductionEventArgs : DocumentJobEventArgs
    {
        public IDocumentProducer DocumentProducer { get; private set; }
        public DocumentProductionEventArgs(IScanToPDF scanToPDFInstance, ScanToPDFDocument document, IDocumentProducer documentProducer)
            : base(scanToPDFInstance, document)
        {
            DocumentProducer = documentProducer;
        }

        public DocumentProductionEventArgs(DocumentJobEventArgs documentJobEventArgs, IDocumentProducer documentProducer)
            : base(documentJobEventArgs.ScanToPDFInstance, documentJobEventArgs.Document)
        {
            DocumentProducer = documentProducer;
        }
    }

    public class DocumentBatchEventArgs : StatusDocumentJobEventArgs
    {
        public List<ScanToPDFDocument> OutputDocuments { get; set; }

        public DocumentBatchEventArgs(IScanToPDF scanToPDFInstance, ScanToPDFDocument document)
            : base(scanToPDFInstance, document, null)
        {
        }
    }

    public class GetTasksToWaitForEventArgs : ScanToPDFCancelBaseEventArgs
    {
        public bool AutoClear;
        public List<Task> Tasks { get; set; }
        public EventHandler<AsyncTaskErrorEventArgs> AsyncTaskErrorEventHandler;

        public GetTasksToWaitForEventArgs(IScanToPDF ScanToPDF) : base(ScanToPDF)
        {
            Tasks = new List<Task>();
        }
    }

    /// <summary>
    /// EventArgs used by Event 'BuildContextMenu'
    /// </summary>
    public class BuildMenuEventArgs : ImageEventArgs
    {
        public object Menu { get; set; }
        public bool ShowSaveAsTemplate { get; set; }
        public bool ShowSelectDocument { get; set; }
        public bool ShowImageCrop { get; set; }

        public BuildMenuEventArgs(IScanToPDF ScanToPDF, ScanToPDFPage page, Object contextMenu)
            : base(ScanToPDF, page)
        {
            Menu = contextMenu;
            ShowSaveAsTemplate = false;
            ShowSelectDocument = false;
            ShowImageCrop = false;
        }
    }

    /// <summary>
    /// EventArgs used to capture the import source
    /// </summary>
    public class CaptureImportSourceEventArgs : ScanToPDFCancelBaseEventArgs
    {
        /// <summary>
        /// Get or Set whether the import source is overridden
        /// </summary>
        public bool OverrideImportSource { get; set; }

        /// <summary>
        /// Get or Set the override text value
        /// </summary>
        public string OverrideImportSourceComment { get; set; }

        public ImportSourceDefinition ImportSource { get; set; }

        public CaptureImportSourceEventArgs(IScanToPDF ScanToPDF)
            : base(ScanToPDF)
        {
            EventTriggerId = EventTriggerId.GetImportSource;
            OverrideImportSource = false;
            OverrideImportSourceComment = string.Empty;
            ImportSource = new ImportSourceDefinition();
        }
    }

    /// <summary>
    /// EventArgs used by Event if a Async Task (normally waited for) failed
    /// </summary>
    public class AsyncTaskErrorEventArgs : ScanToPDFCancelBaseEventArgs
    {
        /// <summary>
        /// Accessing the exception that occured and which we are about to clear
        /// </summary>
        public Exception Exception { get; private set; }

        /// <summary>
        /// Handled event means that the event handler shall not repropagate the exception but will have handled it.
        /// </summary>
        public bool Handled { get; set; }

        public AsyncTaskErrorEventArgs(IScanToPDF ScanToPDF, Exception exception)
            : base(ScanToPDF)
        {
            Exception = exception;
        }
    }

    /// <summary>
    /// EventArgs used by Event 'ClonePage'
    /// </summary>
    public class ClonePageEventArgs : ScanToPDFCancelBaseEventArgs
    {
        /// <summary>
        /// Returns the cloned page
        /// </summary>
        public ScanToPDFPage ClonePage { get; private set; }

        /// <summary>
        /// Returns the page the clone was made from
        /// </summary>
        public ScanToPDFPage SourcePage { get; private set; }

        public ClonePageEventArgs(IScanToPDF scanToPDFInstance, ScanToPDFPage sourcePage)
            : base(scanToPDFInstance)
        {
            if (sourcePage != null)
            {
                SourcePage = sourcePage;
                ClonePage = sourcePage.Clone();
            }
        }
    }

    public class CaptureDeviceEventArgs : ScanToPDFBaseEventArgs
    {
        public CaptureDeviceEventAction Action { get; private set; }
        public Vallator.Capture.CaptureDevice CaptureDevice { get; private set; }

        public CaptureDeviceEventArgs(IScanToPDF scanToPDFInstance, CaptureDeviceEventAction action, Vallator.Capture.CaptureDevice device)
            : base(scanToPDFInstance)
        {
            Action = action;
            CaptureDevice = device;
        }
    }
    #endregion

    #region GetPageMetricsAndContentEventArgs

    /// <summary>
    /// EventArgs used by Event 'GetPageMetricsAndContent'
    /// </summary>
    public class GetPageMetricsAndContentEventArgs : DocumentJobEventArgs
    {

        /// <summary>
        /// Will retrieve the reference to the Page Item
        /// </summary>
        public ScanToPDFPage Page { get; private set; }

        /// <summary>
        /// First of all the content (may be RectangleF or an Image e.g.)
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// If true the image will be OCRed (as well as its placeholders)
        /// </summary>
        public bool AllowOCRContent { get; set; }

        /// <summary>
        /// Obsolete and is set to 1f
        /// </summary>
        public float ImageResizingFactor { get; set; }

        /// <summary>
        /// Obsolete and its behaviour is now fixed
        /// </summary>
        public ImagePositioningMode ImagePositioningMode { get; set; }

        #region Constructor

        public GetPageMetricsAndContentEventArgs(IScanToPDF scanToPDFInstance, ScanToPDFDocument document, ScanToPDFPage page)
            : base(scanToPDFInstance, document)
        {
            Page = page;
            AllowOCRContent = true;
            ImageResizingFactor = 1f;
        }
        #endregion
    }

    #endregion
}
