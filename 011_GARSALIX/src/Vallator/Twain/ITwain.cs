namespace Vallator.Twain
{
	/// <summary>
	/// A TWAIN device the program opens and scans with.
	/// </summary>
	public interface ITwain
	{
	}

	/// <summary>
	/// What a capture device can do (feeder, duplex, resolutions, ...).
	/// </summary>
	public interface IDeviceCapabilities
	{
	}

	/// <summary>
	/// The settings a TWAIN device is set up with before a scan.
	/// </summary>
	public interface IDeviceParameters
	{
		TwPT PixelType { get; }
		float Resolution { get; }
		TwSS PaperSize { get; }
		ScanSizeRectangle CustomScanSize { get; }
		TwOR ScanOrientation { get; }
		bool UseADF { get; }
		bool UseAutoFeed { get; }
		bool EnableDuplex { get; }
		bool AutoBrightness { get; }
		float Brightness { get; }
		float Contrast { get; }
		float Threshold { get; }
		bool ShowTwainProgress { get; }
		bool AutoNegate { get; }
	}
}
