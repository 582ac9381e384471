/*
 * Event data that names a scanning device and may carry an image; the one-argument constructor
 * leaves ScanImage null.
 */
using System;
using System.Drawing;

namespace Vallator.ToolKit.Wia
{
	public class WiaEventArgs : EventArgs
	{
		public Image ScanImage = null;

		public string DeviceName = string.Empty;

		public WiaEventArgs(string deviceName)
		{
			DeviceName = deviceName;
		}

		public WiaEventArgs(string deviceName, Image scanImage)
		{
			DeviceName = deviceName;
			ScanImage = scanImage;
		}
	}
}
