/*
 * Carries one notification from PDF building and writing: an ActionType saying what happened, plus
 * progress bounds, a message, a password or file name, an exception and a save format as that
 * action needs. Every constructor ends in one of the three that call ScanToPDFCancelBaseEventArgs,
 * passing the IScanToPDF instance on; overloads without one pass null. Only the full progress
 * constructor computes percent.
 */
using System;
using ScanToPDF.Plugin;
namespace Vallator.ToolKit.PDF
{
	public class PDFProgressEventArgs : ScanToPDFCancelBaseEventArgs
	{
		// progress event parameters
		public ActionType Action = ActionType.Progress;
		/// <summary>
		/// Also read and written through the Message property; both reach this same field.
		/// </summary>
		public string buildMessage = string.Empty;
		public int minValue = 0;
		public int maxValue = 0;
		public int currentValue = 0;
		public int step = 1;
		public float percent = 0;
		// PasswordError and Password event parameters
		public string Password = string.Empty;
		/// <summary>
		/// Set by the file-name and exception constructors; otherwise stays empty.
		/// </summary>
		public string FileName = string.Empty;
		// Error event paramter
		public Exception ex = null;

		/// <summary>
		/// The message (a resource key for progress steps).
		/// </summary>
		public string Message
		{
			get { return buildMessage; }
			set { buildMessage = value; }
		}

		/// <summary>
		/// The exception of an error notification.
		/// </summary>
		public Exception Exception
		{
			// Shares the public ex field, so setting either changes the other.
			get { return ex; }
			set { ex = value; }
		}

		/// <summary>
		/// The save format of the document that failed to be written.
		/// </summary>
		public PDFDocumentSaveFormat PDFDocumentSaveFormat { get; private set; }

		/// <summary>
		/// Chains with a null instance, so the base receives no IScanToPDF.
		/// </summary>
		public PDFProgressEventArgs(PDFProgressEventArgs.ActionType action)
			: this(null, action)
		{
		}
		public PDFProgressEventArgs(IScanToPDF scanToPDFInstance, PDFProgressEventArgs.ActionType action)
			: base(scanToPDFInstance)
		{
			this.Action = action;
		}
		public PDFProgressEventArgs(PDFProgressEventArgs.ActionType action,
									string buildMessage,
									int minValue, int maxValue,
									int step, int currentValue)
			: this(null, action, buildMessage, minValue, maxValue, step, currentValue)
		{
		}
		/// <summary>
		/// Sets exception and file name after the chained progress constructor has filled the
		/// bounds and percent.
		/// </summary>
		public PDFProgressEventArgs(IScanToPDF scanToPDFInstance, PDFProgressEventArgs.ActionType action,
									string buildMessage,
									int minValue, int maxValue,
									int step, int currentValue,
									Exception exception, string fileName)
			: this(scanToPDFInstance, action, buildMessage, minValue, maxValue, step, currentValue)
		{
			this.ex = exception;
			this.FileName = fileName;
		}
		public PDFProgressEventArgs(IScanToPDF scanToPDFInstance, PDFProgressEventArgs.ActionType action,
									string buildMessage,
									int minValue, int maxValue,
									int step, int currentValue,
									Exception exception, string fileName, PDFDocumentSaveFormat saveFormat)
			: this(scanToPDFInstance, action, buildMessage, minValue, maxValue, step, currentValue, exception, fileName)
		{
			// The property's setter is private, so only this constructor gives it a value; all
			// other overloads leave the enum's default.
			this.PDFDocumentSaveFormat = saveFormat;
		}
		public PDFProgressEventArgs(IScanToPDF scanToPDFInstance, PDFProgressEventArgs.ActionType action,
									string buildMessage,
									int minValue, int maxValue,
									int step, int currentValue)
			: base(scanToPDFInstance)
		{
			this.Action = action;
			this.buildMessage = buildMessage;
			this.minValue = minValue;
			this.maxValue = maxValue;
			this.step = step;
			this.currentValue = currentValue;
			try
			{
				// Divides currentValue by the width of the range, e.g. current 5 with bounds 0..10
				// gives 0.5.
				percent = (float)currentValue/(float)(maxValue-minValue);
			}
			catch
			{}
		}
		public PDFProgressEventArgs(PDFProgressEventArgs.ActionType action, 
									string FileName)
			: this(null, action, FileName)
		{
		}
		public PDFProgressEventArgs(IScanToPDF scanToPDFInstance, PDFProgressEventArgs.ActionType action,
									string FileName)
			: base(scanToPDFInstance)
		{
			this.Action = action;
			this.FileName = FileName;
		}

		/// <summary>
		/// Stored as short; 0–4 match ProgressEventArgs.ActionType by name and number, 5–6 cover
		/// password events, and 7 onward the build steps and error or password requests.
		/// </summary>
		public enum ActionType : short
		{
			Start = 0,
			Progress = 1,
			ChangeBounds = 2,
			End = 3,
			Error = 4,
			PasswordError = 5,
			Password = 6,
			// Steps of building and writing a document (PDFEngine, PDFProducer)
			Minimum = 7,
			Step = 8,
			StepProgressShow = 9,
			StepProgressUpdate = 10,
			StepProgressDispose = 11,
			OpenFile = 12,
			// Errors and requests
			ReportException = 13,
			ReportWarning = 14,
			IOError = 15,
			InvalidFormat = 16,
			LoadError = 17,
			LoadRequirePassword = 18,
			RequestPassword = 19,
			PDFA1bError = 20
		}
	}
}
