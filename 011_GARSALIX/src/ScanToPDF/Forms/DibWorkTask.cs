using System;
using System.Drawing;
using ScanToPDF.Plugin;

namespace ScanToPDF
{
	/// <summary>
	/// An asynchronous WaitCallback task for a page handed over by the scanner as a DIB: the
	/// plug-ins see the DIB, it becomes a bitmap, and the bitmap then goes the way of an
	/// ImageWorkTask (preprocess, flush to file, add to the UI list).
	/// </summary>
	internal class DibWorkTask
	{
		private IntPtr hDIB;
		private int listPosition;
		private MainFrame mainFrame;
		private Size thumbnailSize;
		private long jpegQuality;
		private EventHandler<ImageEventArgs> ScannedDibHandler;
		private EventHandler<ImagesEventArgs> PreprocessBitmapHandler;
		private EventHandler<ImageEventArgs> BitmapCaptureHandler;
		private EventHandler<ImageEventArgs> FileCaptureEventHandler;
		private bool delayThumbnail;

		internal DibWorkTask(MainFrame mainFrame, IntPtr hDIB, int listPosition, Size thumbnailSize, long jpegQuality, EventHandler<ImageEventArgs> scannedDibHandler, EventHandler<ImagesEventArgs> preprocessBitmapHandler, EventHandler<ImageEventArgs> bitmapCapture, EventHandler<ImageEventArgs> fileCaptureEventHandler, bool delayThumbnail)
		{
			this.mainFrame = mainFrame;
			this.hDIB = hDIB;
			this.listPosition = listPosition;
			this.thumbnailSize = thumbnailSize;
			this.jpegQuality = jpegQuality;
			this.ScannedDibHandler = scannedDibHandler;
			this.PreprocessBitmapHandler = preprocessBitmapHandler;
			this.BitmapCaptureHandler = bitmapCapture;
			this.FileCaptureEventHandler = fileCaptureEventHandler;
			this.delayThumbnail = delayThumbnail;
		}

		/// <summary>
		/// Returns null when a plug-in cancels the page or the DIB gives no bitmap.
		/// </summary>
		public object DoWork(object state)
		{
			ScanToPDFPage page = new ScanToPDFPage(hDIB);
			ImageEventArgs e = new ImageEventArgs(mainFrame.ScanToPDFCore, page);
			if (ScannedDibHandler != null)
			{
				mainFrame.TriggerPlugInEvent("plugInScannedDib", ScannedDibHandler, e, EventTriggerId.DibCapture, null, true);
			}
			if (e.Cancel || !page.HasDib || !page.GetBitmapFromDib(mainFrame.ReverseMonochromePalette))
			{
				page.FreeDib();
				return null;
			}
			ImageWorkTask imageWorkTask = new ImageWorkTask(mainFrame, page.Bitmap, listPosition, thumbnailSize, jpegQuality,
				PreprocessBitmapHandler, BitmapCaptureHandler, FileCaptureEventHandler, delayThumbnail);
			return imageWorkTask.DoWork(state);
		}
	}
}
