using System;
using System.Collections.Generic;
using System.Drawing;
using ScanToPDF.Plugin;

namespace Vallator.Twain
{
    /// <summary>
    /// Instance of a TWAIN Device accessed through EZTwain.NativeMethods.
    /// </summary>
    internal class EZTwainDevice : ITwain, IDeviceCapabilities
    {
        #region Private Members

        private IScanToPDF ScanToPDFinstance { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Construct an instance of an TWAIN Device accessed through EZTwain
        /// </summary>
        public EZTwainDevice(IScanToPDF scanToPDFinstance)
        {
            ScanToPDFinstance = scanToPDFinstance;
            ScanToPDFinstance.WriteLineIf(ScanToPDFinstance.TraceSwitch.TraceVerbose, "(EZTwain) Constructor");

            // Default license key
            int SDK_TempKey = 0;

            try
            {
                EZTwain.NativeMethods.ApplicationLicense("ScanToPDF", SDK_TempKey);
                ScanToPDFinstance.WriteLineIf(ScanToPDFinstance.TraceSwitch.TraceVerbose, "(EZTwain) Constructed OK");
            }
            catch (Exception ex)
            {
                ScanToPDFinstance.WriteLineIf(ScanToPDFinstance.TraceSwitch.TraceError, "(EZTwain) Constructoin exception: " + ex.Message);
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// List of available sources (scanners) connected to the machine.
        /// </summary>
        public List<string> Sources
        {
            get
            {
                List<string> sources = new List<string>();

                if (EZTwain.NativeMethods.GetSourceList())
                {
                    string sourceName = null;
                    // NextSourceName returns null or empty after the last source, which ends the
                    // walk.
                    do
                    {
                        sourceName = EZTwain.NativeMethods.NextSourceName();
                        if (!string.IsNullOrEmpty(sourceName))
                        {
                            sources.Add(sourceName);
                        }
                    } while (!string.IsNullOrEmpty(sourceName));
                }
                return sources;
            }
        }

        /// <summary>
        /// Get the state of the TWAIN device as an integer between 0 and 7
        /// </summary>
        public int State
        {
            get { return EZTwain.NativeMethods.State(); }
        }

        /// <summary>
        /// Name of the TWAIN device
        /// </summary>
        public string Name
        {
            get { return CurrentSourceName; }
        }

        /// <summary>
        /// Name of the currently selected TWAIN device
        /// </summary>
        public string CurrentSourceName
        {
            get { return EZTwain.NativeMethods.SourceName(); }
            // Setting the name opens that source rather than just storing it.
            set { EZTwain.NativeMethods.OpenSource(value); }
        }

        /// <summary>
        /// Name of the default TWAIN device
        /// </summary>
        public string DefaultSourceName
        {
            get { return EZTwain.NativeMethods.DefaultSourceName(); }
        }
        #endregion

        #region Public Functions

        /// <summary>
        /// Set the device parameters
        /// </summary>
        /// <param name="deviceParameters">Device parameters</param>
        public void SetParameters(IDeviceParameters deviceParameters)
        {
            ScanToPDFinstance.WriteLineIf(ScanToPDFinstance.TraceSwitch.TraceVerbose, "(EZTwain) InitializeDevice");

            this.SetPixelType(deviceParameters.PixelType);
            this.DebugLog("SetPixelType");

            // Resolution is set after the pixel type because the device may offer different
            // resolutions per pixel type.
            EZTwain.NativeMethods.SetResolution(deviceParameters.Resolution);
            this.DebugLog("SetResolution");

            EZTwain.NativeMethods.SetPixelFlavor(0);
            this.DebugLog("SetPixelFlavor");

            // Units are set to 0 before any region is sent; custom sizes below are converted to
            // inches to match.
            EZTwain.NativeMethods.SetUnits((int)TwUN.Inches);
            this.DebugLog("SetUnits");

            ScanToPDFinstance.WriteLineIf(ScanToPDFinstance.TraceSwitch.TraceVerbose, "(EZTwain) paper size=" + deviceParameters.PaperSize.ToString());
            if (deviceParameters.PaperSize != TwSS.None)
            {
                EZTwain.NativeMethods.SetPaperSize((short)deviceParameters.PaperSize);
            }
            else
            {
                // Paper size 0 clears any fixed size so the custom region set next takes effect.
                EZTwain.NativeMethods.SetPaperSize((int)TwSS.None);
                ScanToPDFinstance.WriteLineIf(ScanToPDFinstance.TraceSwitch.TraceVerbose, "(EZTwain) customScanSize=" + deviceParameters.CustomScanSize.ToString());
                RectangleF r = deviceParameters.CustomScanSize.GetCoordinates(TwUN.Inches);
                EZTwain.NativeMethods.SetRegion(r.Left, r.Top, r.Right, r.Bottom);
            }

            EZTwain.NativeMethods.SetCapOneValue((int)TwCap.Orientation, (int)TwType.Int16, (short)deviceParameters.ScanOrientation);
            this.DebugLog("ICAP_ORIENTATION");

            EZTwain.NativeMethods.SelectFeeder(deviceParameters.UseADF);
            this.DebugLog("SelectFeeder");

            EZTwain.NativeMethods.SetAutoFeed(deviceParameters.UseAutoFeed);
            this.DebugLog("SetAutoFeed");

            EZTwain.NativeMethods.EnableDuplex(deviceParameters.EnableDuplex);
            this.DebugLog("EnableDuplex");

            EZTwain.NativeMethods.SetAutoBright(deviceParameters.AutoBrightness);
            EZTwain.NativeMethods.SetBrightness(deviceParameters.Brightness);
            EZTwain.NativeMethods.SetContrast(deviceParameters.Contrast);
            EZTwain.NativeMethods.SetThreshold(deviceParameters.Threshold);
            this.DebugLog("SetAutoBright/SetBrightness/SetContrast/SetThreshold");

            // Only the indicators are set here; the log label also names SetHideUI, which is not
            // called.
            EZTwain.NativeMethods.SetIndicators(deviceParameters.ShowTwainProgress);

            this.DebugLog("SetHideUI/SetIndicators");

            EZTwain.NativeMethods.SetAutoNegate(deviceParameters.AutoNegate);
        }

        /// <summary>
        /// Indicates the device supports a feeder
        /// </summary>
        public bool HasFeeder
        {
            get { return EZTwain.NativeMethods.HasFeeder(); }
        }

        /// <summary>
        /// Indicates the device has a feeder, and it's currently set to do auto feeding
        /// </summary>
        public bool CanDoAutoFeed
        {
            // Reading this property turns auto-feed on as a side effect.
            get { return EZTwain.NativeMethods.SetAutoFeed(true); }
        }

        /// <summary>
        /// Indicates the device supports scanning from a flatbed
        /// </summary>
        public bool HasFlatBed
        {
            // A device without a feeder counts as flatbed; otherwise this selects the flatbed, so
            // reading it changes the feeder setting.
            get { return (HasFeeder == false || EZTwain.NativeMethods.SelectFeeder(false)); }
        }

        /// <summary>
        /// Indicates the device has a feeder, and it's currently set to do duplex scanning.
        /// </summary>
        public bool CanDoDuplex
        {
            // Any non-zero duplex support counts, including an accessory that may not be fitted.
            get { return (DuplexSupport > 0); }
        }

        /// <summary>
        /// Indicates what duplex support the device has: 0=not available; 1=fixed; 2=Accessory; 3=Configurable.
        /// </summary>
        public int DuplexSupport
        {
            get { return EZTwain.NativeMethods.GetDuplexSupport(); }
        }

        /// <summary>
        /// List of resolution values supported by the device/
        /// </summary>
        public List<float> SupportedResolutions
        {
            get
            {
                List<float> supportedResolutionslist = new List<float>();

                // Units are set first so the reported resolutions are in the same unit used by
                // SetParameters.
                EZTwain.NativeMethods.SetUnits((int)TwUN.Inches);
                int capabilityContainer = EZTwain.NativeMethods.Get((int)TwCap.ICapXResolution);
                if (capabilityContainer != 0)
                {
                    int containerTypeFormat = EZTwain.NativeMethods.CONTAINER_Format(capabilityContainer);
                    switch (containerTypeFormat)
                    {
                        case (int)TwOn.Range:
                            CapabilityRange capabilityValueRange = new CapabilityRange();
                            capabilityValueRange.Min = (float)EZTwain.NativeMethods.CONTAINER_MinValue(capabilityContainer);
                            capabilityValueRange.Max = (float)EZTwain.NativeMethods.CONTAINER_MaxValue(capabilityContainer);
                            capabilityValueRange.Step = (float)EZTwain.NativeMethods.CONTAINER_StepSize(capabilityContainer);
                            // Max is included; e.g. Min 100, Max 600, Step 100 gives 100 to 600.
                            // A zero step gives only Min and Max.
                            for (float f = capabilityValueRange.Min; f <= capabilityValueRange.Max; f += capabilityValueRange.Step)
                            {
                                supportedResolutionslist.Add(f);
                                if (capabilityValueRange.Step <= 0)
                                {
                                    if (capabilityValueRange.Max > f)
                                    {
                                        supportedResolutionslist.Add(capabilityValueRange.Max);
                                    }
                                    break;
                                }
                            }
                            break;
                        default:
                            for (int i = 0; i < EZTwain.NativeMethods.CONTAINER_ItemCount(capabilityContainer); i++)
                            {
                                double d = EZTwain.NativeMethods.CONTAINER_FloatValue(capabilityContainer, i);
                                supportedResolutionslist.Add((float)d);
                            }
                            break;
                    }

                    // Containers are freed after reading, so each call of this property asks the
                    // device afresh.
                    EZTwain.NativeMethods.CONTAINER_Free(capabilityContainer);
                }
                // Resets the X resolution to its default, so any resolution set earlier is lost
                // when the list is read.
                EZTwain.NativeMethods.Reset((int)TwCap.ICapXResolution);
                return supportedResolutionslist;
            }
        }

        /// <summary>
        /// List of paper sizes supported by the device.
        /// </summary>
        public List<int> SupportedPaperSizes
        {
            get { return GetIntCapList((int)TwCap.SupportedSizes); }
        }

        /// <summary>
        /// List of scan orientations supported by the device.
        /// </summary>
        public List<int> SupportedOrientations
        {
            get { return GetIntCapList((int)TwCap.Orientation); }
        }

        /// <summary>
        /// List of pixel types supported by the device.
        /// </summary>
        public List<int> SupportedPixelTypes
        {
            get { return GetIntCapList((int)TwCap.IPixelType); }
        }

        /// <summary>
        /// Indicates the TWAIN device supports a controllable UI
        /// </summary>
        public int HasControllableUI
        {
            get { return EZTwain.NativeMethods.HasControllableUI(); }
        }

        private List<int> GetIntCapList(int capability)
        {
            var list = new List<int>();
            int capabilityContainer = EZTwain.NativeMethods.Get(capability);
            // A zero handle means the device does not report the capability, giving an empty list.
            if (capabilityContainer != 0)
            {
                for (int i = 0; i < EZTwain.NativeMethods.CONTAINER_ItemCount(capabilityContainer); i++)
                {
                    list.Add(EZTwain.NativeMethods.CONTAINER_IntValue(capabilityContainer, i));
                }
                EZTwain.NativeMethods.CONTAINER_Free(capabilityContainer);
            }
            return list;
        }
        /// <summary>
        /// Set the device pixel type.
        /// </summary>
        /// <param name="pixelType">The pixel type.</param>
        /// <returns>`TRUE` if successful, `FALSE` on error.</returns>
        public bool SetPixelType(TwPT pixelType)
        {
            return EZTwain.NativeMethods.SetPixelType((short)pixelType);
        }

        /// <summary>
        /// Determine if the device supports the specified capablitiy.
        /// </summary>
        /// <param name="capability">The capability to query.</param>
        /// <returns>`true` if the device supports the specified capability; otherwise, `false`.</returns>
        public bool SupportsCapability(int capability)
        {
            bool returnValue = false;
            int capabilityContainer = this.GetCapabilityContainer(capability);
            // A zero container means unsupported; a non-zero one is freed after its validity
            // check.
            if (capabilityContainer != 0)
            {
                returnValue = EZTwain.NativeMethods.CONTAINER_IsValid(capabilityContainer);
                this.FreeCapabilityContainer(capabilityContainer);
                return returnValue;
            }
            return returnValue;
        }

        /// <summary>
        /// Reset capability to original setting.
        /// </summary>
        public void ResetAllCapabilities()
        {
            EZTwain.NativeMethods.ResetAll();
        }

        /// <summary>
        /// Reset a capability to its original setting
        /// </summary>
        /// <param name="capability">The capability to reset.</param>
        public void ResetCapability(int capability)
        {
            EZTwain.NativeMethods.Reset(capability);
        }

        /// <summary>
        /// Get the container for a capability
        /// </summary>
        /// <param name="capability">The capability to get.</param>
        /// <returns>A pointer to an EZTwain capability container.</returns>
        public int GetCapabilityContainer(int capability)
        {
            return EZTwain.NativeMethods.Get(capability);
        }

        /// <summary>
        /// Get the format of an EZTwain capability container
        /// </summary>
        /// <param name="capabilityContainer">An EZTwain capability container.</param>
        /// <returns>The format of the container (0 thru 6).</returns>
        public int GetCapabilityContainerFormat(int capabilityContainer)
        {
            return EZTwain.NativeMethods.CONTAINER_Format(capabilityContainer);
        }

        /// <summary>
        /// Free EZTwain capability container
        /// </summary>
        /// <param name="capabilityContainer">An EZTwain capability container.</param>
        public void FreeCapabilityContainer(int capabilityContainer)
        {
            EZTwain.NativeMethods.CONTAINER_Free(capabilityContainer);
        }

        /// <summary>
        /// Get the default value of a TWAIN capability.
        /// </summary>
        /// <param name="capabilityContainer">Pointer to an EZTwain capability container.</param>
        /// <returns>The default capability value</returns>
        public float GetCapabilityDefaultValueFloat(int capabilityContainer)
        {
            // Zero is both the "no container" marker and a possible real default; callers cannot
            // tell them apart.
            if (capabilityContainer != 0)
            {
                return ((float)EZTwain.NativeMethods.CONTAINER_DefaultValue(capabilityContainer));
            }
            return 0.0f;
        }

        /// <summary>
        /// Get the range of a EZTwain capability container of format TwOn.Range
        /// </summary>
        /// <param name="capabilityContainer">Pointer to an EZTwain capability container.</param>
        /// <param name="capabilityRange">Output the range</param>
        /// <returns>`true` if `capabilityContainer` is a valid container with format TwOn.Range; otherwise `false`.</returns>
        public bool GetContainerCapabilityRange(int capabilityContainer, out CapabilityRange capabilityRange)
        {
            bool returnValue = false;
            this.ScanToPDFinstance.WriteLineIf(ScanToPDFinstance.TraceSwitch.TraceVerbose, "Attempt at reading TWON_RANGE");
            capabilityRange = new CapabilityRange();
            // Only TWON_RANGE containers fill the range; other formats return false with a zeroed
            // range.
            if (capabilityContainer != 0 && EZTwain.NativeMethods.CONTAINER_Format(capabilityContainer) == (int)TwOn.Range)
            {
                capabilityRange.Min = (float)EZTwain.NativeMethods.CONTAINER_MinValue(capabilityContainer);
                capabilityRange.Max = (float)EZTwain.NativeMethods.CONTAINER_MaxValue(capabilityContainer);
                capabilityRange.Step = (float)EZTwain.NativeMethods.CONTAINER_StepSize(capabilityContainer);
                if (ScanToPDFinstance.TraceSwitch.TraceVerbose)
                {
                    ScanToPDFinstance.WriteLine(string.Format("TWON_RANGE is Min={0}, Max={1}, Step={2}", capabilityRange.Min, capabilityRange.Max, capabilityRange.Step));
                }
                returnValue = true;
            }
            return returnValue;
        }

        /// <summary>
        /// Get the number of items in a EZTwain capability container.
        /// </summary>
        /// <param name="capabilityContainer">Pointer to an EZTwain capability container.</param>
        /// <returns>Number of items in the container</returns>
        public int GetCapabilityListItemCount(int capabilityContainer)
        {
            int returnValue = 0;
            if (capabilityContainer != 0)
            {
                returnValue = EZTwain.NativeMethods.CONTAINER_ItemCount(capabilityContainer);
            }
            return returnValue;
        }

        /// <summary>
        /// Get the item at a given index of a EZTwain capability container.
        /// </summary>
        /// <param name="capabilityContainer">Pointer to an EZTwain capability container.</param>
        /// <param name="index">Index of the item in the container.</param>
        /// <param name="capabilityValue">Output, the item value.</param>
        /// <returns>`true` if `capabilityContainer` is a valid container; otherwise, `false`.</returns>
        public bool GetCapabilityListContainerFloatValue(int capabilityContainer, int index, out float capabilityValue)
        {
            capabilityValue = 0f;
            // The index is not range-checked; callers should stay below
            // GetCapabilityListItemCount.
            if (capabilityContainer != 0)
            {
                capabilityValue = (float)EZTwain.NativeMethods.CONTAINER_FloatValue(capabilityContainer, index);
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Clear the device error status
        /// </summary>
        public void ClearError()
        {
            EZTwain.NativeMethods.ClearError();
        }

        /// <summary>
        /// Read the last error code that was set by a EZTwain API function
        /// </summary>
        public int LastError
        {
            get { return EZTwain.NativeMethods.LastErrorCode(); }
        }

        /// <summary>
        /// Log a message
        /// </summary>
        /// <param name="msg">The message to log.</param>
        private void DebugLog(string msg)
        {
            if (ScanToPDFinstance.TraceSwitch.TraceVerbose)
            {
                int state = EZTwain.NativeMethods.State();
                // Argument order is swapped in the format so the message comes first and the state
                // last.
                ScanToPDFinstance.WriteLine(string.Format("(EZTwain) {1} (TwainSate={0})", state, msg));
            }
        }
    }
}
