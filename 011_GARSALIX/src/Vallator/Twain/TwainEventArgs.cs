using System;

namespace Vallator.Twain
{
	/// <summary>
	/// Event arguments passed from TwainCtrl with scan results.
	/// </summary>
	public class TwainEventArgs : EventArgs
	{
		/// <summary>
		/// Unmanaged DIB handle returned by the driver; handlers receive it as is, and its release
		/// is up to them.
		/// </summary>
		public IntPtr hDIB = IntPtr.Zero;
		public int PictureIndex = 0;
		public int PendingTranferCount = 0;
	}
}
