// Stand-in for the WIA Automation library (outside code: the COM types of namespace WIA from wiaaut.dll, with the
// Windows WIA service and a scanner driver behind them), used by Vallator.Wia and Vallator/ToolKit/Wia/WiaCtrl.
// Only the members they call are here. It acts as one scanner, "Folder scanner", whose pages are the image files
// (BMP, PNG, JPEG, GIF, TIF) of the folder named by the environment variable SCANTOPDF_SCANNER_FOLDER (no variable
// or no such folder: no device). Its items are those files in file-name order; a transfer reads the file and
// hands it back encoded in the format asked for (the WIA format IDs are the GDI+ image format GUIDs). A file that
// appears in the folder raises wiaEventItemCreated for a device registered for it, as a scanner's push button does.
// The device choice needs no dialog: there is at most this one device.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace WIA
{
    public enum WiaDeviceType
    {
        UnspecifiedDeviceType = 0,
        ScannerDeviceType = 1,
    }

    public enum WiaImageIntent
    {
        UnspecifiedIntent = 0,
    }

    public enum WiaImageBias
    {
        MaximizeQuality = 131072,
    }

    public static class EventID
    {
        public const string wiaEventDeviceConnected = "{A28BBADE-64B6-11D2-A231-00C04FA31809}";
        public const string wiaEventDeviceDisconnected = "{143E4E5E-6804-11D2-A231-00C04FA31809}";
        public const string wiaEventItemCreated = "{4C8F4EF5-E14F-11D2-B326-00C04F68CE61}";
    }

    public static class FormatID
    {
        public const string wiaFormatTIFF = "{B96B3CB1-0728-11D3-9D7B-0000F81EF32E}";
    }

    public delegate void _IDeviceManagerEvents_OnEventEventHandler(string EventID, string DeviceID, string ItemID);

    /// <summary>The folder that acts as the scanner.</summary>
    internal static class FolderScanner
    {
        internal const string DeviceID = "{6BDD1FC6-810F-11D0-BEC7-08002BE2092F}\\FolderScanner";
        internal const string Name = "Folder scanner";
        private static readonly string[] extensions = { ".bmp", ".png", ".jpg", ".jpeg", ".gif", ".tif", ".tiff" };

        internal static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("SCANTOPDF_SCANNER_FOLDER");
                return !string.IsNullOrEmpty(folder) && Directory.Exists(folder) ? folder : null;
            }
        }

        internal static bool IsPage(string path)
        {
            return Array.IndexOf(extensions, Path.GetExtension(path).ToLowerInvariant()) >= 0 && !Path.GetFileName(path).StartsWith(".");
        }

        /// <summary>The page files, in file-name order.</summary>
        internal static List<string> Pages()
        {
            var pages = new List<string>();
            string folder = Folder;
            if (folder == null) return pages;
            foreach (string f in Directory.GetFiles(folder))
                if (IsPage(f)) pages.Add(f);
            pages.Sort(StringComparer.Ordinal);
            return pages;
        }

        internal static COMException NoDevice()
        {
            // WIA_S_NO_DEVICE_AVAILABLE
            return new COMException("No WIA device of the selected type is available.", unchecked((int)0x80210015));
        }
    }

    public class Property
    {
        private readonly object value;

        internal Property(string name, object value)
        {
            Name = name;
            this.value = value;
        }

        public string Name { get; private set; }
        public object get_Value() { return value; }
    }

    public class Properties : IEnumerable
    {
        private readonly List<Property> list = new List<Property>();

        internal Properties(params Property[] properties)
        {
            list.AddRange(properties);
        }

        public int Count { get { return list.Count; } }

        /// <summary>By name, or by 1-based position.</summary>
        public Property this[object index]
        {
            get
            {
                if (index is string)
                {
                    foreach (Property p in list) if (p.Name == (string)index) return p;
                    throw new ArgumentException("No such property: " + index);
                }
                return list[Convert.ToInt32(index) - 1];
            }
        }

        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }

    public class Vector
    {
        internal Vector(byte[] data) { BinaryData = data; }
        public object BinaryData { get; private set; }
    }

    public class ImageFile
    {
        private readonly byte[] data;

        internal ImageFile(byte[] data)
        {
            this.data = data;
        }

        public Vector FileData { get { return new Vector(data); } }
    }

    public class Item
    {
        internal Item(string path)
        {
            Path = path;
            ItemID = System.IO.Path.GetFileName(path);
        }

        internal string Path { get; private set; }
        public string ItemID { get; private set; }

        /// <summary>Reads the page and returns it as an ImageFile in the format asked for.</summary>
        public object Transfer(string FormatID)
        {
            if (!File.Exists(Path))
                // WIA_ERROR_PAPER_EMPTY
                throw new COMException("There are no documents in the document feeder.", unchecked((int)0x80210003));
            var format = new ImageFormat(new Guid(FormatID));
            using (var stream = new MemoryStream(File.ReadAllBytes(Path)))
            using (Image file = Image.FromStream(stream),
                // libgdiplus writes no indexed (palette, bitonal) image as TIFF: such a page goes over in full colour.
                image = (file.PixelFormat & PixelFormat.Indexed) != 0 ? new Bitmap(file) : file)
            using (var output = new MemoryStream())
            {
                // The first page of the file is the page of this item.
                image.Save(output, format.Guid == ImageFormat.Tiff.Guid || format.Guid == ImageFormat.Bmp.Guid
                    || format.Guid == ImageFormat.Png.Guid || format.Guid == ImageFormat.Jpeg.Guid || format.Guid == ImageFormat.Gif.Guid
                    ? format : ImageFormat.Bmp);
                return new ImageFile(output.ToArray());
            }
        }
    }

    public class Items : IEnumerable
    {
        private readonly List<Item> list;

        internal Items(List<Item> list) { this.list = list; }

        public int Count { get { return list.Count; } }

        /// <summary>1-based, as in WIA.</summary>
        public Item this[object index] { get { return list[Convert.ToInt32(index) - 1]; } }

        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }

    public class Device
    {
        public string DeviceID { get { return FolderScanner.DeviceID; } }
        public Properties Properties { get { return new Properties(new Property("Name", FolderScanner.Name)); } }

        /// <summary>One item per page now in the folder.</summary>
        public Items Items
        {
            get { return new Items(FolderScanner.Pages().ConvertAll(p => new Item(p))); }
        }

        public Item GetItem(string ItemID)
        {
            string folder = FolderScanner.Folder;
            if (folder == null || ItemID == null) return null;
            string path = System.IO.Path.Combine(folder, System.IO.Path.GetFileName(ItemID));
            return File.Exists(path) && FolderScanner.IsPage(path) ? new Item(path) : null;
        }
    }

    public class DeviceInfo
    {
        public string DeviceID { get { return FolderScanner.DeviceID; } }
        public Properties Properties { get { return new Properties(new Property("Name", FolderScanner.Name)); } }

        public Device Connect()
        {
            if (FolderScanner.Folder == null) throw FolderScanner.NoDevice();
            return new Device();
        }
    }

    public class DeviceInfos : IEnumerable
    {
        private readonly List<DeviceInfo> list = new List<DeviceInfo>();

        internal DeviceInfos()
        {
            if (FolderScanner.Folder != null) list.Add(new DeviceInfo());
        }

        public int Count { get { return list.Count; } }

        /// <summary>By device ID, or by 1-based position.</summary>
        public DeviceInfo this[object index]
        {
            get
            {
                if (index is string)
                {
                    foreach (DeviceInfo d in list) if (d.DeviceID == (string)index) return d;
                    throw new ArgumentException("No such device: " + index);
                }
                return list[Convert.ToInt32(index) - 1];
            }
        }

        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }

    public class DeviceManager
    {
        private readonly HashSet<string> registered = new HashSet<string>();
        private FileSystemWatcher watcher;

        public event _IDeviceManagerEvents_OnEventEventHandler OnEvent;

        public DeviceInfos DeviceInfos { get { return new DeviceInfos(); } }

        /// <summary>Asks for EventID on the device; wiaEventItemCreated is raised for each page file that appears
        /// in the scanner's folder.</summary>
        public void RegisterEvent(string EventID, string DeviceID)
        {
            lock (registered)
            {
                registered.Add(EventID + "|" + DeviceID);
                string folder = FolderScanner.Folder;
                if (watcher == null && folder != null && EventID == WIA.EventID.wiaEventItemCreated && DeviceID == FolderScanner.DeviceID)
                {
                    watcher = new FileSystemWatcher(folder);
                    watcher.Created += (s, e) => Raise(WIA.EventID.wiaEventItemCreated, e.FullPath);
                    watcher.Renamed += (s, e) => Raise(WIA.EventID.wiaEventItemCreated, e.FullPath);
                    watcher.EnableRaisingEvents = true;
                }
            }
        }

        public void UnregisterEvent(string EventID, string DeviceID)
        {
            lock (registered)
            {
                registered.Remove(EventID + "|" + DeviceID);
                if (watcher != null && !registered.Contains(WIA.EventID.wiaEventItemCreated + "|" + FolderScanner.DeviceID))
                {
                    watcher.Dispose();
                    watcher = null;
                }
            }
        }

        private void Raise(string eventID, string path)
        {
            if (!FolderScanner.IsPage(path)) return;
            var handler = OnEvent;
            if (handler != null) handler(eventID, FolderScanner.DeviceID, Path.GetFileName(path));
        }
    }

    public class CommonDialog
    {
        /// <summary>Returns the folder scanner (the only device); throws when there is none and CancelError is
        /// set, else returns null.</summary>
        public Device ShowSelectDevice(WiaDeviceType DeviceType, bool AlwaysSelectDevice, bool CancelError)
        {
            if (FolderScanner.Folder == null || (DeviceType != WiaDeviceType.UnspecifiedDeviceType && DeviceType != WiaDeviceType.ScannerDeviceType))
            {
                if (CancelError) throw FolderScanner.NoDevice();
                return null;
            }
            return new Device();
        }

        /// <summary>Scans one page: the first page file of the folder (the page on the glass).</summary>
        public ImageFile ShowAcquireImage(WiaDeviceType DeviceType, WiaImageIntent Intent, WiaImageBias Bias, string FormatID, bool AlwaysSelectDevice, bool UseCommonUI, bool CancelError)
        {
            Device device = ShowSelectDevice(DeviceType, AlwaysSelectDevice, true);
            Items items = device.Items;
            if (items.Count == 0)
                throw new COMException("There are no documents in the document feeder.", unchecked((int)0x80210003));
            return (ImageFile)items[1].Transfer(FormatID);
        }

        public object ShowTransfer(Item Item, string FormatID, bool CancelError)
        {
            return Item.Transfer(FormatID);
        }
    }
}
