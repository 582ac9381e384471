/*
 * Drives one TWAIN scanner through the EZTwain native wrapper: it selects and releases the device
 * via TWAINManager, probes its feeder, flatbed and duplex hardware, reports supported capability
 * values, and pushes scan settings before capture. The class implements ICaptureDeviceCapabilities
 * itself, so the capabilities object handed out is the device. Capability queries receive an
 * integer container handle from NativeMethods.Get, read it, and must release it with
 * CONTAINER_Free. GetCaptureDeviceCapabilities selects the device first; the capability properties
 * and SetTwainParameters never call Select themselves.
 */
using Vallator.Capture;
using Vallator.Twain.EZTwain;
using ScanToPDF.Plugin;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Vallator.Twain
{
    /// <summary>
    /// Returns itself as the capabilities object, so the hardware flags written by
    /// GetCaptureDeviceCapabilities stay on this instance.
    /// </summary>
    public class TwainDevice : CaptureDevice, ICaptureDeviceCapabilities
    {
        /// <summary>
        /// The constructor sets this to -1; nothing else in this class reads or writes it.
        /// </summary>
        public int MaxBatchCount { get; set; }

        /// <summary>
        /// deviceId is passed for both of the base constructor's last two arguments.
        /// </summary>
        public TwainDevice(IScanToPDF scanToPDFinstance, string deviceId) : base(scanToPDFinstance, ImageCaptureEngine.TWAIN, deviceId, deviceId)
        {
            this.MaxBatchCount = -1;
        }

        public override bool Select()
        {
            // The base selection runs first, but its result is discarded; only TWAINManager's
            // result is returned.
            base.Select();

            bool r = TWAINManager.SelectDevice(this);

            return r;
        }

        public override void Release()
        {
            // Mirrors Select: base cleanup first, then the TWAIN manager releases the device.
            base.Release();
            TWAINManager.Release(this);
        }

        public override bool GetCaptureDeviceCapabilities(out ICaptureDeviceCapabilities caps)
        {
            // Stays null when selection fails, so callers get false and no capabilities object.
            caps = null;
            // The state value is read but not used.
            NativeMethods.State();
            if (Select())
            {
                // Clears any earlier native error, so LastError afterwards reports only errors
                // raised by the probes below.
                NativeMethods.ClearError();

                caps = this;
                this.HasSheetFeeder = NativeMethods.HasFeeder();
                // Requests auto-feed on as a probe, so the device may keep auto-feed enabled until
                // SetTwainParameters sets it from the caller's parameters.
                this.CanDoAutoFeed = NativeMethods.SetAutoFeed(true);
                // A device without a feeder counts as flatbed; with a feeder, the flatbed counts
                // only if switching away from the feeder succeeds. Example: a feeder is present
                // and SelectFeeder(false) returns false, so HasFlatBed is false.
                this.HasFlatBed = (!this.HasSheetFeeder) || NativeMethods.SelectFeeder(false);

                // HasDuplexer is true only when this value is above zero.
                this.DuplexerType = NativeMethods.GetDuplexSupport();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends every setting to the currently addressed source in a fixed order and ignores each
        /// native call's return value, so it returns true even when the device rejects a setting.
        /// </summary>
        public bool SetTwainParameters(ICaptureDeviceParameters deviceParameters)
        {
            ScanToPDFInstance.WriteLineIf(ScanToPDFInstance.TraceSwitch.TraceVerbose, "(EZTwain) InitializeDevice");

            SetPixelType(deviceParameters.PixelType);
            DebugLog("SetPixelType");

            NativeMethods.SetResolution(deviceParameters.Resolution);
            DebugLog("SetResolution");

            NativeMethods.SetPixelFlavor(0);
            DebugLog("SetPixelFlavor");

            // Units are set to inches before the region is set, matching the inch coordinates
            // requested from CustomScanSize below.
            NativeMethods.SetUnits((int)TwUN.Inches);
            DebugLog("SetUnits");

            ScanToPDFInstance.WriteLineIf(ScanToPDFInstance.TraceSwitch.TraceVerbose, "(EZTwain) paper size=" + deviceParameters.PaperSize.ToString());

            // A paper size of None selects the custom-region branch instead of a standard size.
            if (deviceParameters.PaperSize != TwSS.None)
            {
                // standard paper size
                NativeMethods.SetPaperSize((int)deviceParameters.PaperSize);
            }
            else
            {
                // custom paper size
                NativeMethods.SetPaperSize((int)TwSS.None);

                ScanToPDFInstance.WriteLineIf(ScanToPDFInstance.TraceSwitch.TraceVerbose, "(EZTwain) customScanSize=" + deviceParameters.CustomScanSize.ToString());

                RectangleF r = deviceParameters.CustomScanSize.GetCoordinates(TwUN.Inches);
                NativeMethods.SetRegion(r.Left, r.Top, r.Right, r.Bottom);
            }

            // Orientation is sent as a single Int16 value.
            NativeMethods.SetCapOneValue(unchecked((int)TwCap.Orientation), (int)TwType.Int16, (short)deviceParameters.ScanOrientation);
            DebugLog("ICAP_ORIENTATION");

            // Feeder selection comes first, then auto-feed, then duplex.
            NativeMethods.SelectFeeder(deviceParameters.UseADF);
            DebugLog("SelectFeeder");
            NativeMethods.SetAutoFeed(deviceParameters.UseAutoFeed);
            DebugLog("SetAutoFeed");
            NativeMethods.EnableDuplex(deviceParameters.EnableDuplex);
            DebugLog("EnableDuplex");

            NativeMethods.SetAutoBright(deviceParameters.AutoBrightness);
            NativeMethods.SetBrightness(deviceParameters.Brightness);
            NativeMethods.SetContrast(deviceParameters.Contrast);
            NativeMethods.SetThreshold(deviceParameters.Threshold);
            DebugLog("SetAutoBright/SetBrightness/SetContrast/SetThreshold");

            // Only the progress indicators are set here.
            NativeMethods.SetIndicators(deviceParameters.ShowCaptureProgress);
            DebugLog("SetHideUI/SetIndicators");

            NativeMethods.SetAutoNegate(deviceParameters.AutoNegate);

            return true;
        }

        #region ICaptureDeviceCapabilities Members

        /// <summary>
        /// Read from the native layer on every access, so it reflects the most recent EZTwain call
        /// on any path.
        /// </summary>
        public int LastError
        {
            get
            {
                return NativeMethods.LastErrorCode();
            }
        }

        public bool HasSheetFeeder { get; private set; }

        public bool CanDoAutoFeed { get; private set; }

        public bool HasFlatBed { get; private set; }

        public bool HasDuplexer
        {
            get { return this.DuplexerType > 0; }
        }
        
        public int DuplexerType { get; private set; }

        /// <summary>
        /// Reads only the X resolution, with units forced to inches. The capability is reset
        /// afterwards even when no container was returned.
        /// </summary>
        public List<float> SupportedResolutions
        {
            get
            {
                List<float> resolutions = new List<float>();
                int resolutionCapability;

                NativeMethods.SetUnits((int)TwUN.Inches);

                resolutionCapability = NativeMethods.Get((int)TwCap.ICapXResolution);
                if (resolutionCapability != 0)
                {
                    // A range is expanded into discrete values. Any other container format is read
                    // item by item as floats.
                    if ((TwOn)NativeMethods.CONTAINER_Format(resolutionCapability) == TwOn.Range)
                    {
                        CapabilityRange range = new CapabilityRange(
                            (float)NativeMethods.CONTAINER_MinValue(resolutionCapability),
                            (float)NativeMethods.CONTAINER_MaxValue(resolutionCapability),
                            (float)NativeMethods.CONTAINER_StepSize(resolutionCapability));

                        // Lists every value from Min upward in Step increments, up to and including
                        // Max; for Min=100, Max=600, Step=100
                        // this yields 100 through 600. A Step of zero or below gives only Min and
                        // Max.
                        for (float res = range.Min; res <= range.Max; res += range.Step)
                        {
                            resolutions.Add(res);
                            if (range.Step <= 0)
                            {
                                if (range.Max > res)
                                {
                                    resolutions.Add(range.Max);
                                }
                                break;
                            }
                        }
                    }
                    else
                    {
                        // The item count is read again from the container on each loop pass.
                        for (int index = 0; index < NativeMethods.CONTAINER_ItemCount(resolutionCapability); index++)
                        {
                            resolutions.Add((float)NativeMethods.CONTAINER_FloatValue(resolutionCapability, index));
                        }
                    }

                    // Frees the container only after every value has been copied into the list.
                    NativeMethods.CONTAINER_Free(resolutionCapability);
                }

                NativeMethods.Reset((int)TwCap.ICapXResolution);

                return resolutions;
            }
        }

        /// <summary>
        /// Each of these lists is empty when the source returns no container, and none of them
        /// resets the capability afterwards.
        /// </summary>
        public List<int> SupportedPaperSizes
        {
            get
            {
                return this.GetIntCapList(unchecked((int)TwCap.SupportedSizes));
            }
        }

        public List<int> SupportedOrientations
        {
            get
            {
                return this.GetIntCapList(unchecked((int)TwCap.Orientation));
            }
        }

        public List<int> SupportedPixelTypes
        {
            get
            {
                return this.GetIntCapList(unchecked((int)TwCap.IPixelType));
            }
        }

        public int HasControllableUI
        {
            get
            {
                return NativeMethods.HasControllableUI();
            }
        }

        /// <summary>
        /// Always true, whatever the device.
        /// </summary>
        public bool HasControllableProgressUI
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns true if the device supports the capability
        /// </summary>
        /// <param name="capability"></param>
        /// <returns></returns>
        public bool SupportsCapability(int capability)
        {
            bool r = false;

            int container = GetCapabilityContainer(capability);
            if (container != 0)
            {
                r = NativeMethods.CONTAINER_IsValid(container);
                FreeCapabilityContainer(container);
                return r;
            }

            return r;
        }
        
        /// <summary>
        /// Resets the capability before reading it, then returns one of three holder shapes by
        /// container format: a sorted List&lt;float&gt; for Enum, a CapabilityRange for Range, or a
        /// Tuple of first and last item for anything else. defaultValue is a boxed float, left at
        /// 0.0f when there is no container. Returns false only when there is no container or a
        /// Range cannot be read.
        /// </summary>
        public bool GetMultiValueCapability(int capability, out TwOn capType, out object capHolder, out object defaultValue)
        {
            bool r = false;

            capType = TwOn.DontCare;
            capHolder = null;
            defaultValue = 0.0f;

            NativeMethods.Reset(capability);

            int capabilityContainer = GetCapabilityContainer(capability);
            if (capabilityContainer != 0)
            {
                capType = (TwOn)NativeMethods.CONTAINER_Format(capabilityContainer);
                defaultValue = GetCapabilityDefaultValueFloat(capabilityContainer);

                switch (capType)
                {
                    case TwOn.Enum:
                        {
                            List<float> holder = new List<float>();

                            int itemCount = GetCapabilityListItemCount(capabilityContainer);
                            for (int index = 0; index < itemCount; index++)
                            {
                                float itemValue;
                                // The helper succeeds whenever the container is non-zero, so every
                                // item is added here.
                                if (GetCapabilityListContainerFloatValue(capabilityContainer, index, out itemValue))
                                {
                                    holder.Add(itemValue);
                                }
                            }
                            // Example: items 300, 100, 200 become 100, 200, 300.
                            holder.Sort();
                            capHolder = holder;
                            r = true;
                            break;
                        }

                    case TwOn.Range:
                        {
                            CapabilityRange range;
                            // The container's format has already been checked, so this succeeds
                            // for a non-zero Range container.
                            if (GetContainerCapabilityRange(capabilityContainer, out range))
                            {
                                capHolder = range;
                                r = true;
                            }
                            break;
                        }
                    default:
                        {
                            // Emulate a CapabilityRange
                            //
                            // NOTE: Unfortunately, I have observed that despite having provided the asserted Min & Max,
                            //       the implementation of NativeMethods is systematically going through all the values
                            //       from -127.0 to +127.0. So, while I cannot define the exact value of Min & Max, I
                            //       must rely on the first & last value of the Sorted list.
                            float min;
                            if (!GetCapabilityListContainerFloatValue(capabilityContainer, 0, out min))
                            {
                                min = -127.0f;
                            }

                            float max;
                            int itemCount = GetCapabilityListItemCount(capabilityContainer);
                            // With zero items, max falls back to 127 while min is still read from
                            // index 0. Example: items 5, -3, 10 in that order give min 5 and max
                            // 10, because first and last are taken as stored, not sorted.
                            if (itemCount <= 0 || !GetCapabilityListContainerFloatValue(capabilityContainer, itemCount - 1, out max))
                            {
                                max = 127.0f;
                            }

                            Tuple<float, float> holder = new Tuple<float, float>(min, max);
                            capHolder = holder;
                            r = true;
                            break;
                        }
                }

                // Freed after every branch of the switch, so no path keeps the container open.
                FreeCapabilityContainer(capabilityContainer);
            }

            return r;
        }
        #endregion

        /// <summary>
        /// Returns a list of supported extended integer capabilities from a TWAIN datasource.
        /// </summary>
        /// <param name="capability">Only valid for ICAP_* capabilities</param>
        /// <returns></returns>
        private List<int> GetIntCapList(int capability)
        {
            List<int> values = new List<int>();

            int capabilityContainer = NativeMethods.Get(capability);
            if (capabilityContainer != 0)
            {
                for (int index = 0; index < NativeMethods.CONTAINER_ItemCount(capabilityContainer); index++)
                {
                    values.Add(NativeMethods.CONTAINER_IntValue(capabilityContainer, index));
                }
                NativeMethods.CONTAINER_Free(capabilityContainer);
            }

            return values;
        }

        #region EZTwain wrappers

        private bool SetPixelType(TwPT pixelType)
        {
            return NativeMethods.SetPixelType((short)pixelType);
        }

        #region TWAIN capability utils

        /// <summary>
        /// A non-zero result is an open container that the caller must pass to
        /// FreeCapabilityContainer.
        /// </summary>
        private int GetCapabilityContainer(int capability)
        {
            return NativeMethods.Get(capability);
        }

        private void FreeCapabilityContainer(int capabilityContainer)
        {
            NativeMethods.CONTAINER_Free(capabilityContainer);
        }

        /// <summary>
        /// Returns 0.0f for a zero handle instead of calling into the native layer.
        /// </summary>
        private float GetCapabilityDefaultValueFloat(int capabilityContainer)
        {
            if (capabilityContainer != 0)
            {
                return (float)NativeMethods.CONTAINER_DefaultValue(capabilityContainer);
            }
            return 0.0f;
        }

        /// <summary>
        /// The out value is always a new CapabilityRange, even when this returns false. It returns
        /// true only for a non-zero container whose format is Range.
        /// </summary>
        private bool GetContainerCapabilityRange(int capabilityContainer, out CapabilityRange capabilityRange)
        {
            bool r = false;

            ScanToPDFInstance.WriteLineIf(ScanToPDFInstance.TraceSwitch.TraceVerbose, "Attempt at reading TWON_RANGE");
            capabilityRange = new CapabilityRange();

            if (capabilityContainer != 0 && NativeMethods.CONTAINER_Format(capabilityContainer) == (int)TwOn.Range)
            {
                capabilityRange.Min = (float)NativeMethods.CONTAINER_MinValue(capabilityContainer);
                capabilityRange.Max = (float)NativeMethods.CONTAINER_MaxValue(capabilityContainer);
                capabilityRange.Step = (float)NativeMethods.CONTAINER_StepSize(capabilityContainer);

                if (ScanToPDFInstance.TraceSwitch.TraceVerbose)
                {
                    ScanToPDFInstance.WriteLine(string.Format("TWON_RANGE is Min={0}, Max={1}, Step={2}", capabilityRange.Min, capabilityRange.Max, capabilityRange.Step));
                }
                r = true;
            }

            return r;
        }

        /// <summary>
        /// Returns 0 for a zero handle.
        /// </summary>
        private int GetCapabilityListItemCount(int capabilityContainer)
        {
            int itemCount = 0;

            if (capabilityContainer != 0)
            {
                itemCount = NativeMethods.CONTAINER_ItemCount(capabilityContainer);
            }

            return itemCount;
        }

        /// <summary>
        /// Returns true for any non-zero container; the index is not checked against the item count
        /// before the native read.
        /// </summary>
        private bool GetCapabilityListContainerFloatValue(int capabilityContainer, int index, out float capabilityValue)
        {
            capabilityValue = 0.0f;

            if (capabilityContainer != 0)
            {
                capabilityValue = (float)NativeMethods.CONTAINER_FloatValue(capabilityContainer, index);
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// The native state is only queried when verbose tracing is on. The message is printed
        /// before the state number, even though the state is argument 0.
        /// </summary>
        private void DebugLog(string msg)
        {
            if (ScanToPDFInstance.TraceSwitch.TraceVerbose)
            {
                int state = NativeMethods.State();
                ScanToPDFInstance.WriteLine(string.Format("(EZTwain) {1} (TwainSate={0})", state, msg));
            }
        }
        #endregion
    }
}
