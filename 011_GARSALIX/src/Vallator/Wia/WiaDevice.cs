/*
 * Represents a WIA scanner as a capture device. Construction passes the WIA engine tag and the
 * device id to the base class, and looks up the display name through WIAManager when none is
 * given. Select and Release run the base behaviour first and then hand the device to WIAManager.
 * The capability members report fixed values or feeder, flatbed and duplex flags. Brightness,
 * contrast and threshold are answered from optional ranges, which GetMultiValueCapability returns
 * as range-type values.
 */
using System;
using System.Collections.Generic;
using Vallator.Capture;
using WIA;
using ScanToPDF.Plugin;
using Vallator.Twain;

namespace Vallator.Wia
{
	public class WiaDevice : Vallator.Capture.CaptureDevice, Vallator.Capture.ICaptureDeviceCapabilities
	{
        /// <summary>
        /// The name is resolved from the id by WIAManager inside the base constructor call, so the
        /// lookup happens before any body code runs.
        /// </summary>
        public WiaDevice(IScanToPDF scanToPDFInstance, string deviceId)
			: base(scanToPDFInstance, ImageCaptureEngine.WIA, deviceId, WIAManager.GetDeviceName(deviceId))
		{ }

        public WiaDevice(IScanToPDF scanToPDFInstance, string deviceId, string deviceName)
            : base(scanToPDFInstance, ImageCaptureEngine.WIA, deviceId, deviceName)
		{ }

		public override bool Select()
		{
			base.Select();
            // WIAManager returns the selected WIA device here, but it is discarded; only the
            // success flag goes back to the caller.
            WIA.Device tmpWIADevice;
            return WIAManager.SelectDevice(this, out tmpWIADevice);
		}

		public override void Release()
		{
			base.Release ();
            WIAManager.Release(this);
		}

		// ICaptureDevice methods

        #region Brightness, contrast, threshold not supported

        private CapabilityRange BrightnessCapabilityRange { get; set; }
        private CapabilityRange ContrastCapabilityRange { get; set; }
        private CapabilityRange ThresholdCapabilityRange { get; set; }

        #endregion

		/// <summary>
		/// No error code is tracked, so this always reports 0.
		/// </summary>
		public int LastError
		{
			get { return 0; }
		}

		public int HasControllableUI
		{
			get { return 1; }
		}

		public bool HasControllableProgressUI
		{
			get { return true; }
		}

		public bool HasSheetFeeder
		{
			get;
			private set;
		}

		public bool CanDoAutoFeed
		{
            // Auto-feed is reported whenever a sheet feeder is present.
            get { return this.HasSheetFeeder; }
		}

		public bool HasFlatBed
		{
			get;
			private set;
		}

		public bool HasDuplexer
		{
			get;
			private set;
		}

        // 0 - simplex scanner
        //1 - duplexer
        public int DuplexerType
        {
            get { return this.HasDuplexer ? 1 : 0; }
        }

		public List<float> SupportedResolutions
		{
			get;
			private set;
		}

		public List<int> SupportedPaperSizes
		{
			get;
			private set;
		}

		public List<int> SupportedOrientations
		{
			get;
			private set;
		}

		public List<int> SupportedPixelTypes
		{
			get;
			private set;
		}

		/// <summary>
		/// Only brightness, contrast and threshold can report true, and only when the matching
		/// range is non-null; every other capability code gives false.
		/// </summary>
		public bool SupportsCapability(int capability)
		{
            if (capability == (int)TwCap.Brightness)
            {
                // device supports brightness                
                return this.BrightnessCapabilityRange != null;
            }

            if (capability == (int)TwCap.Contrast)
            {
                // device supports contrast                
                return this.ContrastCapabilityRange != null;
            }

            if (capability == (int)TwCap.Threshold)
            {
                // device supports threshold                
                return this.ThresholdCapabilityRange != null;
            }

			return false;
		}

		public bool GetMultiValueCapability(int capability, out TwOn capType, out object capHolder, out object defaultValue)
		{
			// The outputs are set before the support check, so an unsupported capability leaves
			// DontCare, null and a float 0.0f.
			capType = TwOn.DontCare;
			capHolder = null;
			defaultValue = 0.0f;

			if (!SupportsCapability(capability))
			{
				return false;
			}

			// A supported capability is described as a range, and defaultValue becomes a boxed int
			// 0 here instead of the float used above.
			capType = TwOn.Range;
			defaultValue = 0;

            // No default branch is needed because SupportsCapability has already limited
            // capability to these three codes.
            switch (capability)
            {
                case (int)TwCap.Brightness:
                    capHolder = this.BrightnessCapabilityRange;
                    break;
                case (int)TwCap.Contrast:
                    capHolder = this.ContrastCapabilityRange;
                    break;
                case (int)TwCap.Threshold:
                    capHolder = this.ThresholdCapabilityRange;
                    break;
            }

            return true;
		}
	}
}
