/*
 * Runs one captured bitmap through the plug-in stages and onto the UI list. DoWork wraps the
 * bitmap in a page and lets the preprocess plug-in cancel or reshape it. For each resulting page
 * with a bitmap, it triggers the bitmap-capture plug-in and sets the flush-to-file flag at the
 * configured JPEG quality. Once a file exists, it triggers the file-capture plug-in and marshals
 * the page to MainFrame through Invoke. Any stage whose handler is null is skipped.
 */
using System;
using System.Drawing;
using System.Threading;
using ScanToPDF;
using ScanToPDF.Plugin;

namespace ScanToPDF
{
	/// <summary>
	/// An asynchronous WaitCallback task that does
	/// - Preprocess Image with PlugIns
	/// - Flush the Images to file
	/// - Add The Images to the UI_List
	/// </summary>
	internal class ImageWorkTask
	{
		private Bitmap Bitmap;
		private int listPosition;
		private MainFrame mainFrame;
		private EventHandler<ImagesEventArgs> PreprocessBitmapHandler;
		private EventHandler<ImageEventArgs> BitmapCaptureHandler;
		private EventHandler<ImageEventArgs> FileCaptureEventHandler;
        private bool delayThumbnail;
		private Size thumbnailSize = Size.Empty;
		private long jpegQuality = 100;
        
		internal ImageWorkTask (MainFrame mainFrame, Bitmap bitmap, int listPosition, Size thumbnailSize, long jpegQuality, EventHandler<ImagesEventArgs> preprocessBitmapHandler, EventHandler<ImageEventArgs> bitmapCapture, EventHandler<ImageEventArgs> fileCaptureEventHandler, bool delayThumbnail)
		{
			this.mainFrame = mainFrame;
			this.Bitmap = bitmap;
			this.listPosition = listPosition;
			this.thumbnailSize = thumbnailSize;
            this.jpegQuality = jpegQuality;
			this.PreprocessBitmapHandler = preprocessBitmapHandler;
			this.BitmapCaptureHandler = bitmapCapture;
			this.FileCaptureEventHandler = fileCaptureEventHandler;
			this.delayThumbnail = delayThumbnail;
		}

		/// <summary>
		/// Returns null only when the preprocess plug-in cancels, otherwise 1, even when Bitmap is
		/// null or no pages result; the state argument is not read.
		/// </summary>
		public object DoWork (object state)
		{
			if (Bitmap != null) {
				ScanToPDFPage page = new ScanToPDFPage (Bitmap, false);
				ImagesEventArgs ee = new ImagesEventArgs (mainFrame.ScanToPDFCore, page);
                if (PreprocessBitmapHandler != null) {
                    this.mainFrame.TriggerPlugInEvent("plugInPreprocessBitmap", PreprocessBitmapHandler, ee, EventTriggerId.PreProcessBitmap, null, true);
                    if (ee.Cancel)
                    {
                        return null;
                    }
                }
                if (ee.HasImages) {
                    // Iterates the unfolded pages after preprocessing, so one scan may yield
                    // several pages or none.
                    foreach (ScanToPDFPage processedImage in ee.UnfoldedPages)
                    {
                        ImageEventArgs e = new ImageEventArgs(ee.ScanToPDFInstance, processedImage);
                        if (processedImage.Bitmap != null)
                        {
                            if (BitmapCaptureHandler != null)
                            {
                                this.mainFrame.TriggerPlugInEvent("plugInBitmapCapture", BitmapCaptureHandler, e, EventTriggerId.BitmapCapture, null, true);
                            }
                            // JpegQuality is assigned on the type rather than the page, so the
                            // value is shared with every page and every other task.
                            ScanToPDFPage.JpegQuality = jpegQuality;

                            processedImage.FlushToFileFlag = true;
                            // Pages that still have no file after flagging skip the file-capture
                            // plug-in and never reach the UI.
                            if (processedImage.HasFile) {
                                if (FileCaptureEventHandler != null)
                                {
                                    this.mainFrame.TriggerPlugInEvent("plugInFileCapture", FileCaptureEventHandler, e,
                                                          EventTriggerId.FileCapture, null, true);
                                }
                                // Invoke runs AddCapturedPageToUI on the UI thread and blocks this
                                // worker until it returns, passing this task as the sender.
                                this.mainFrame.Invoke(new EventHandler<ImageEventArgs>(this.mainFrame.AddCapturedPageToUI),
                                                      new object[] { this, e });
                            }
                        }
                    }
                }
            }
            return 1;
        }
    }
}
