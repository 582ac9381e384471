/*
 * Implements the scanner backend on Windows Image Acquisition, driving its automation objects by
 * name through ComUtil. Scanners are listed from a DeviceManager or picked in the WIA device
 * dialog, and are identified by device ID. Scan reconnects to that ID. It then either lets the
 * driver dialog pick the item or sets intent, data type, depth, resolution and full extents on the
 * first item itself. It transfers one image in the best format offered. COM objects are released
 * in finally blocks, and COMExceptions are turned into ScanException messages for the user.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ScanToPDF.Scanning
{
    /// <summary>
    /// WIA backend, driven through late-bound automation of
    /// WIA.DeviceManager and WIA.CommonDialog.
    /// </summary>
    internal sealed class WiaScanner : IScannerBackend
    {
        /// <summary>
        /// WIA image format IDs, compared against the upper-cased strings from the item's Formats
        /// list.
        /// </summary>
        private const string FormatJpeg = "{B96B3CAE-0728-11D3-9D7B-0000F81EF32E}";
        private const string FormatBmp = "{B96B3CAB-0728-11D3-9D7B-0000F81EF32E}";
        private const string FormatPng = "{B96B3CAF-0728-11D3-9D7B-0000F81EF32E}";
        private const string FormatTiff = "{B96B3CB1-0728-11D3-9D7B-0000F81EF32E}";

        /// <summary>
        /// Property IDs matched against each Property's PropertyID in FindProperty and ReadName.
        /// </summary>
        private const int PropDeviceName = 7;
        private const int PropIntent = 6146;
        private const int PropXResolution = 6147;
        private const int PropYResolution = 6148;
        private const int PropXStart = 6149;
        private const int PropYStart = 6150;
        private const int PropXExtent = 6151;
        private const int PropYExtent = 6152;
        private const int PropDataType = 4103; // WIA_IPA_DATATYPE
        private const int PropBitDepth = 4104; // WIA_IPA_DEPTH

        private const int WiaDeviceTypeScanner = 1;
        /// <summary>
        /// Passed as the bias argument of ShowSelectItems.
        /// </summary>
        private const int BiasMaximizeQuality = 0x00020000;

        public string Name { get { return "WIA"; } }

        public bool IsAvailable
        {
            // Only checks that the ProgID is registered; actual creation failures are reported by
            // CreateOrThrow.
            get { return Type.GetTypeFromProgID("WIA.DeviceManager", false) != null; }
        }

        public IList<ScannerInfo> ListScanners()
        {
            var result = new List<ScannerInfo>();
            object dm = CreateOrThrow("WIA.DeviceManager");
            try
            {
                object infos = ComUtil.Get(dm, "DeviceInfos");
                int n = ComUtil.Count(infos);
                // WIA collections index from 1, so the loop runs from 1 to n.
                for (int i = 1; i <= n; i++)
                {
                    object info = ComUtil.Item(infos, i);
                    try
                    {
                        int type = Convert.ToInt32(ComUtil.Get(info, "Type"));
                        // Device types other than scanner are skipped.
                        if (type != WiaDeviceTypeScanner) continue;
                        result.Add(new ScannerInfo
                        {
                            Id = Convert.ToString(ComUtil.Get(info, "DeviceID")),
                            Name = ReadName(ComUtil.Get(info, "Properties")),
                        });
                    }
                    finally { ComUtil.Release(info); }
                }
                ComUtil.Release(infos);
            }
            catch (COMException ex) { throw Translate(ex); }
            finally { ComUtil.Release(dm); }
            return result;
        }

        public ScannerInfo SelectScanner(IWin32Window owner)
        {
            object dlg = CreateOrThrow("WIA.CommonDialog");
            object dev = null;
            try
            {
                // With CancelError false, cancelling returns null instead of raising an error;
                // AlwaysSelectDevice true shows the dialog even when there is only one scanner.
                dev = ComUtil.Call(dlg, "ShowSelectDevice", WiaDeviceTypeScanner, true, false);
                if (dev == null) return null; // cancelled
                return new ScannerInfo
                {
                    Id = Convert.ToString(ComUtil.Get(dev, "DeviceID")),
                    Name = ReadName(ComUtil.Get(dev, "Properties")),
                };
            }
            catch (COMException ex) { throw Translate(ex); }
            finally { ComUtil.Release(dev); ComUtil.Release(dlg); }
        }

        /// <summary>
        /// Returns an empty list when the user cancels; otherwise it returns a list holding exactly
        /// one image.
        /// </summary>
        public IList<ScanImage> Scan(IWin32Window owner, ScannerInfo scanner, ScanSettings settings)
        {
            var result = new List<ScanImage>();
            object dlg = CreateOrThrow("WIA.CommonDialog");
            object device = null;
            object item = null;
            object transfer = null;
            try
            {
                // ScannerInfo holds only an ID, so a live Device is obtained by reconnecting.
                device = Connect(scanner.Id);

                // 1=Color, 2=Grayscale, 4=BlackAndWhite
                int intent = settings.Color == ColorMode.Color ? 1 : (settings.Color == ColorMode.Grayscale ? 2 : 4);

                if (settings.UseDriverDialog)
                {
                    // The driver dialog sets its own options on the chosen item, so ApplySettings
                    // is skipped on this path; cancelling returns null rather than throwing.
                    object picked = ComUtil.Call(dlg, "ShowSelectItems", device, intent, BiasMaximizeQuality, true, true, false);
                    // A cancel or an empty selection yields an empty result, not an error.
                    if (picked == null || ComUtil.Count(picked) == 0) return result;
                    item = ComUtil.Item(picked, 1);
                }
                else
                {
                    object items = ComUtil.Get(device, "Items");
                    if (ComUtil.Count(items) == 0)
                        throw new ScanException("The scanner reported no paper source (flatbed or document feeder).", null);
                    // The first item is taken as the paper source; any further items are ignored.
                    item = ComUtil.Item(items, 1);
                    ApplySettings(item, intent, settings);
                }

                string format = ChooseFormat(item, settings);
                // CancelError false again: a cancelled transfer returns null.
                transfer = ComUtil.Call(dlg, "ShowTransfer", item, format, false);
                if (transfer == null) return result; // cancelled

                object fileData = ComUtil.Get(transfer, "FileData");
                // BinaryData is the whole encoded file in the chosen format, not raw pixels.
                byte[] bytes = (byte[])ComUtil.Get(fileData, "BinaryData");
                ComUtil.Release(fileData);

                float dpi = 0f;
                // Some transfers don't expose a resolution; any failure leaves it at 0.
                try { dpi = Convert.ToSingle(ComUtil.Get(transfer, "HorizontalResolution")); }
                catch { }
                // Values below 50 count as missing and fall back to the item's X resolution, then
                // to the requested DPI. For example, a reported 0 with no readable property gives
                // settings.Dpi, which defaults to 300.
                if (dpi < 50f) dpi = ReadInt(item, PropXResolution, settings.Dpi);

                result.Add(new ScanImage { Data = bytes, Dpi = dpi });
                return result;
            }
            catch (COMException ex) { throw Translate(ex); }
            finally
            {
                ComUtil.Release(transfer);
                ComUtil.Release(item);
                ComUtil.Release(device);
                ComUtil.Release(dlg);
            }
        }

        private static object CreateOrThrow(string progId)
        {
            object o = null;
            // An unregistered ProgID and a COMException on creation both end in the same
            // service-unavailable message.
            try { o = ComUtil.Create(progId); } catch (COMException) { o = null; }
            if (o == null) throw new ScanException(
                "The Windows Image Acquisition (WIA) service is not available.\nMake sure the “Windows Image Acquisition (WIA)” service is running.", null);
            return o;
        }

        /// <summary>Re-find a device by id through a fresh DeviceManager (WIA hands
        /// back DeviceInfo; the driver dialog / properties need a connected Device).</summary>
        private static object Connect(string deviceId)
        {
            // IDs are compared case-insensitively. The first match is connected and returned;
            // leaving the loop without a match means the device is gone.
            object dm = CreateOrThrow("WIA.DeviceManager");
            object infos = ComUtil.Get(dm, "DeviceInfos");
            try
            {
                int n = ComUtil.Count(infos);
                for (int i = 1; i <= n; i++)
                {
                    object info = ComUtil.Item(infos, i);
                    if (string.Equals(Convert.ToString(ComUtil.Get(info, "DeviceID")), deviceId, StringComparison.OrdinalIgnoreCase))
                        return ComUtil.Call(info, "Connect");
                    ComUtil.Release(info);
                }
            }
            finally
            {
                ComUtil.Release(infos);
                ComUtil.Release(dm);
            }
            // Reached only when no listed device has the requested ID.
            throw new ScanException("The selected scanner is not available right now.\nCheck that it is switched on and connected, or choose another one.", null);
        }

        private static void ApplySettings(object item, int intent, ScanSettings s)
        {
            // Every property is set best-effort: if the device lacks or rejects one, it keeps its
            // own value and the scan still proceeds.
            TrySet(item, PropIntent, intent);
            // DataType: 0 BlackAndWhite, 2 GrayScale, 3 Color(RGB). BitDepth bpp.
            int dataType = s.Color == ColorMode.Color ? 3 : (s.Color == ColorMode.Grayscale ? 2 : 0);
            // Depth pairs with DataType: 24 bits for RGB, 8 for gray, 1 for black and white.
            int depth = s.Color == ColorMode.Color ? 24 : (s.Color == ColorMode.Grayscale ? 8 : 1);
            TrySet(item, PropDataType, dataType);
            TrySet(item, PropBitDepth, depth);
            TrySet(item, PropXResolution, s.Dpi);
            TrySet(item, PropYResolution, s.Dpi);
            // The origin is set to 0,0 and the extents to their maximum, after the resolution, so
            // the maximum is read once the new resolution is in place.
            TrySet(item, PropXStart, 0);
            TrySet(item, PropYStart, 0);
            TrySetToMax(item, PropXExtent);
            TrySetToMax(item, PropYExtent);
        }

        /// <summary>
        /// Device formats arrive as format GUID strings; prefer PNG (no loss),
        /// then BMP (uncompressed), then TIFF, then JPEG. Otherwise BMP.
        /// </summary>
        private static string ChooseFormat(object item, ScanSettings s)
        {
            var formats = new List<string>();
            try
            {
                object coll = ComUtil.Get(item, "Formats");
                int n = ComUtil.Count(coll);
                for (int i = 1; i <= n; i++)
                    formats.Add(Convert.ToString(ComUtil.Item(coll, i)).ToUpperInvariant());
                ComUtil.Release(coll);
            }
            catch (COMException) { /* Formats optional in some objects */ }

            // An item without a readable format list gets BMP. Example: a device offering only
            // JPEG and TIFF gets TIFF.
            if (formats.Count == 0) return FormatBmp;
            if (formats.Contains(FormatPng)) return FormatPng;
            if (formats.Contains(FormatBmp)) return FormatBmp;
            if (formats.Contains(FormatTiff)) return FormatTiff;
            if (formats.Contains(FormatJpeg)) return FormatJpeg;
            return FormatBmp;
        }

        /// <summary>
        /// Linear search over the item's properties. It returns the matching Property still
        /// referenced, which the caller must release, or null.
        /// </summary>
        private static object FindProperty(object item, int id)
        {
            object props = ComUtil.Get(item, "Properties");
            int n = ComUtil.Count(props);
            for (int i = 1; i <= n; i++)
            {
                object p = ComUtil.Item(props, i);
                int pid = Convert.ToInt32(ComUtil.Get(p, "PropertyID"));
                if (pid == id) { ComUtil.Release(props); return p; }
                ComUtil.Release(p);
            }
            ComUtil.Release(props);
            return null;
        }

        private static void TrySet(object item, int id, int value)
        {
            object p = null;
            // A missing property is skipped without error.
            try { p = FindProperty(item, id); if (p != null) ComUtil.Set(p, "Value", value); }
            catch (COMException) { } // device rejected the value / read-only
            catch (ArgumentException) { }
            finally { ComUtil.Release(p); }
        }

        private static void TrySetToMax(object item, int id)
        {
            object p = null;
            try
            {
                p = FindProperty(item, id);
                if (p == null) return;
                // SubTypeMax is the upper bound of a range property; if reading or converting it
                // fails, the property is left as it was.
                object max = ComUtil.Get(p, "SubTypeMax");
                ComUtil.Set(p, "Value", Convert.ToInt32(max));
            }
            catch (COMException) { }
            catch (ArgumentException) { }
            catch (InvalidCastException) { }
            finally { ComUtil.Release(p); }
        }

        private static int ReadInt(object item, int id, int fallback)
        {
            object p = null;
            try
            {
                p = FindProperty(item, id);
                // Any failure, not only a COM error, returns the fallback.
                return p == null ? fallback : Convert.ToInt32(ComUtil.Get(p, "Value"));
            }
            catch { return fallback; }
            finally { ComUtil.Release(p); }
        }

        /// <summary>
        /// Releases the Properties collection it is given, so callers must not use it afterwards.
        /// </summary>
        private static string ReadName(object props)
        {
            try
            {
                int n = ComUtil.Count(props);
                for (int i = 1; i <= n; i++)
                {
                    object p = ComUtil.Item(props, i);
                    int pid = Convert.ToInt32(ComUtil.Get(p, "PropertyID"));
                    if (pid == PropDeviceName)
                        return Convert.ToString(ComUtil.Get(p, "Value"));
                }
            }
            catch (COMException) { }
            finally { ComUtil.Release(props); }
            // Default display name when the device name property is absent or unreadable.
            return "Scanner";
        }

        /// <summary>Maps WIA error codes to messages the user can act on.</summary>
        private static ScanException Translate(COMException ex)
        {
            // ErrorCode is a signed HRESULT; reinterpreting it as uint lets the cases be written
            // as hex literals.
            uint hr = unchecked((uint)ex.ErrorCode);
            string msg;
            switch (hr)
            {
                case 0x80210001: msg = "The scanner reported a general error. Restart the scanner and try again."; break;
                case 0x80210002: msg = "Paper jam in the scanner."; break;
                case 0x80210003: msg = "The document feeder is empty."; break;
                case 0x80210005: msg = "The scanner is offline or not responding.\nCheck its power and the cable / network."; break;
                case 0x80210006: msg = "The scanner is busy with another program. Please try again later."; break;
                case 0x80210007: msg = "The scanner is warming up. Wait a few seconds and try again."; break;
                case 0x8021000A: msg = "Lost connection to the scanner. Check how it is connected."; break;
                case 0x8021000C: msg = "The scanner does not support these settings. Try another resolution or colour mode."; break;
                case 0x80210015: msg = "No scanners found.\nConnect the scanner and switch it on, then click “Select scanner”."; break;
                case 0x80210016: msg = "The scanner lid is open."; break;
                // Unknown codes keep the system message and append the HRESULT as eight upper-case
                // hex digits.
                default: msg = "Scanning failed: " + ex.Message.Trim() + string.Format(" (0x{0:X8})", hr); break;
            }
            // The original COMException is kept as the inner exception.
            return new ScanException(msg, ex);
        }
    }
}
