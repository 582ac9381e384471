using System;

namespace ScanToPDF
{
	/// <summary>
	/// Progress notifications for the scan side. This version has no message, password or file
	/// fields.
	/// </summary>
	public class ProgressEventArgs : EventArgs
	{
		public ActionType Action = ActionType.Progress;
		public string Message = string.Empty;
		public int minValue = 0;
		public int maxValue = 0;
		public int currentValue = 0;
		public int step = 1;
		public float percent = 0;
		public Exception ex = null;
		public ProgressEventArgs(ProgressEventArgs.ActionType action)
		{
			this.Action = action;
		}
		public ProgressEventArgs(ProgressEventArgs.ActionType action,
			int minValue, int maxValue,
			int step, int currentValue)
		{
			this.Action = action;
			this.minValue = minValue;
			this.maxValue = maxValue;
			this.step = step;
			this.currentValue = currentValue;
			try
			{
				// Float division never throws, so equal bounds yield Infinity or NaN. A reversed
				// range such as 10..0 with current 15 gives -0.5, which is flipped to 0.5 below.
				percent = (float)(currentValue-minValue)/(float)(maxValue-minValue);
				if(percent<0)
				{
					percent = -percent;
				}
			}
			catch
			{}
		}
		public enum ActionType : short
		{
			Start = 0,
			Progress = 1,
			ChangeBounds = 2,
			End = 3,
			Error = 4
		}
	}
}
