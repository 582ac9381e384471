using System;
namespace Vallator.ToolKit.PDF
{
	/// <summary>
	/// Carries progress, password and error notifications from the PDF toolkit. Which fields are
	/// meaningful depends on Action.
	/// </summary>
	public class PDFProgressEventArgs : EventArgs
	{
		// progress event parameters
		public ActionType Action = ActionType.Progress;
		public string buildMessage = string.Empty;
		public int minValue = 0;
		public int maxValue = 0;
		public int currentValue = 0;
		public int step = 1;
		public float percent = 0;
		// PasswordError and Password event parameters
		public string Password = string.Empty;
		public string FileName = string.Empty;
		// Error event paramter
		public Exception ex = null;

		public PDFProgressEventArgs(PDFProgressEventArgs.ActionType action)
		{
			this.Action = action;
		}
		public PDFProgressEventArgs(PDFProgressEventArgs.ActionType action,
									string buildMessage,
									int minValue, int maxValue,
									int step, int currentValue)
		{
			this.Action = action;
			this.buildMessage = buildMessage;
			this.minValue = minValue;
			this.maxValue = maxValue;
			this.step = step;
			this.currentValue = currentValue;
			try
			{
				// Float division, so equal bounds give Infinity or NaN rather than an exception.
				// The catch is never reached. Example: current 5 of 0..20 gives 0.25. minValue is
				// not subtracted from currentValue.
				percent = (float)currentValue/(float)(maxValue-minValue);
			}
			catch
			{}
		}
		public PDFProgressEventArgs(PDFProgressEventArgs.ActionType action, 
									string FileName)
		{
			this.Action = action;
			this.FileName = FileName;
		}

		/// <summary>
		/// The explicit numeric values may be stored or compared elsewhere, so reordering or
		/// renumbering changes their meaning.
		/// </summary>
		public enum ActionType : short
		{
			Start = 0,
			Progress = 1,
			ChangeBounds = 2,
			End = 3,
			Error = 4,
			PasswordError = 5,
			Password = 6
		}
	}
}
