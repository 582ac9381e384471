/*
 * Describes one image capture request and the results a handler can write back. Three constructors
 * cover a plain capture in a given mode, a scan that may apply device parameters, and a drop of
 * files or folders at a position. Each constructor first calls Init to reset the common fields and
 * then sets only what is specific to its case. CaptureMode and MinimizeDuringCapture are fixed
 * after construction, while the other fields stay writable for handlers.
 */
using Vallator.Capture;

namespace ScanToPDF.Plugin
{
    public class ImageCaptureEventArgs : ScanToPDFJobBaseEventArgs {
        public CaptureMode CaptureMode { get; private set; }
        public bool MinimizeDuringCapture { get; private set; }
        public int CapturePosition { get; set; }
        public string ImportFolder { get; set; }
        public string[] FileOrFolderDropList { get; set; }
        public ICaptureDeviceParameters DeviceParameters { get; set; }
        public bool DoSetParameters { get; set; }
        public bool CaptureInterruption { get; set; }
        public bool CaptureSourceInterruption { get; set; }
        /// <summary>
        /// Shared reset used by every constructor: no device parameters, no drop list, no
        /// interruption and CapturePosition -1. Fields set after the call overwrite these values.
        /// </summary>
        private void Init(CaptureMode captureMode, bool minimizeDuringCapture, bool setParams) {
            CaptureMode = captureMode;
            MinimizeDuringCapture = minimizeDuringCapture;
            CaptureInterruption = false;
            DeviceParameters = null;
            DoSetParameters = setParams;
            FileOrFolderDropList = null;
            CapturePosition = -1;
        }
        public ImageCaptureEventArgs(IScanToPDF scanToPDFInstance, CaptureMode captureMode, bool minimizeDuringCapture) : base(scanToPDFInstance) {
            Init(captureMode, minimizeDuringCapture, false);
        }
        public ImageCaptureEventArgs(IScanToPDF scanToPDFInstance, bool minimizeDuringCapture, bool setParams, ICaptureDeviceParameters deviceParameters) : base(scanToPDFInstance) {
            Init(CaptureMode.Scan, minimizeDuringCapture, setParams);
            // Must follow Init, because Init clears DeviceParameters to null.
            DeviceParameters = deviceParameters;
        }
        public ImageCaptureEventArgs(IScanToPDF scanToPDFInstance, int position, bool minimizeDuringCapture, string[] fileOrFolderDropList) : base(scanToPDFInstance) {
            Init(CaptureMode.FileOrFolderDrop, minimizeDuringCapture, false);
            FileOrFolderDropList = fileOrFolderDropList;
            // Only the drop constructor sets a position; the other two leave CapturePosition at
            // -1.
            CapturePosition = position;
        }
    }
}
