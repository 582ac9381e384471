/*
 * A capture device with no capture engine and an empty identifier. Selecting it always succeeds,
 * releasing it does nothing, and it never reports capabilities.
 */
using Vallator.Capture;
using ScanToPDF.Plugin;

namespace Vallator.FileImport
{
    internal class FileImportDevice : CaptureDevice
    {
        public FileImportDevice(IScanToPDF scanToPDFinstance)
            : base(scanToPDFinstance, ImageCaptureEngine.None, "")
        { }

        // Always available
        public override bool Select()
        {
            return true;
        }

        public override void Release()
        {

        }

        /// <summary>
        /// Returns false with caps set to null, so callers get no capability object from this
        /// device.
        /// </summary>
        public override bool GetCaptureDeviceCapabilities(out ICaptureDeviceCapabilities caps)
        {
            caps = null;
            return false;
        }
    }
}
