/*
 * Holds the settings a TWAIN device is set up with, as a group of read-write properties that start
 * from fixed defaults when constructed. Clone builds a fresh instance and copies every property
 * across, so a caller can change the copy without touching the source's simple values.
 */
using System;
using Vallator.Twain;

namespace Vallator.Twain
{
	/// <summary>
	/// Class to hold the settings of a twain device.
	/// </summary>
	public class TwainDeviceSettings : IDeviceParameters, ICloneable
	{
		public string Name { get; set; }
		public bool AutoBrightness { get; set; }
		public float Brightness { get; set; }
		public float Contrast { get; set; }
		public float Threshold { get; set; }
		public TwPT PixelType { get; set; }
		public float Resolution { get; set; }
		public bool UseADF { get; set; }
		public bool UseAutoFeed { get; set; }
		public bool EnableDuplex { get; set; }
		public bool ShowDeviceUI { get; set; }
		public bool ShowTwainProgress { get; set; }
		public TwSS PaperSize { get; set; }
		public TwOR ScanOrientation { get; set; }
		public ScanSizeRectangle CustomScanSize { get; set; }
        public bool AutoNegate { get; set; }
        
        /// <summary>
        /// Defaults are monochrome at a resolution of 200, A4Letter portrait paper, automatic feed
        /// and auto negate on, the device's own UI shown, and the flatbed used rather than the ADF;
        /// Name starts as an empty string, not null.
        /// </summary>
        public TwainDeviceSettings ()
		{
			Name = string.Empty;
			AutoBrightness = false;
			Brightness = 0;
			Contrast = 0;
			Threshold = 0;
			PixelType = TwPT.Monochrome;
			Resolution = 200;
			UseADF = false;
            UseAutoFeed = true;
			EnableDuplex = false;
			ShowDeviceUI = true;
			ShowTwainProgress = false;
			PaperSize = TwSS.A4Letter;
			ScanOrientation = TwOR.Portrait;
            CustomScanSize = new ScanSizeRectangle();
            AutoNegate = true;
		}

        /// <summary>
        /// The returned object must be cast back to TwainDeviceSettings by the caller.
        /// </summary>
        public object Clone()
        {
            TwainDeviceSettings d = new TwainDeviceSettings();
            d.Name = this.Name;
            d.AutoBrightness = this.AutoBrightness;
            d.Brightness = this.Brightness;
            d.Contrast = this.Contrast;
            d.Threshold = this.Threshold;
            d.PixelType = this.PixelType;
            d.Resolution = this.Resolution;
            d.UseADF = this.UseADF;
            d.UseAutoFeed = this.UseAutoFeed;
            d.EnableDuplex = this.EnableDuplex;
            d.ShowDeviceUI = this.ShowDeviceUI;
            d.ShowTwainProgress = this.ShowTwainProgress;
            d.PaperSize = this.PaperSize;
            d.ScanOrientation = this.ScanOrientation;
            // The rectangle is copied through ScanSizeRectangle's own Clone rather than by sharing
            // the reference; if CustomScanSize was set to null, this line throws a
            // NullReferenceException.
            d.CustomScanSize = (ScanSizeRectangle)this.CustomScanSize.Clone();
			d.AutoNegate = this.AutoNegate;
            
			return d;
        }
	}
}
