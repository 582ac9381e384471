using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using ScanToPDF.Plugin;

namespace Vallator.Wia
{
	/// <summary>
	/// The WIA scanners (WIA Automation): lists them, selects one, scans its pages and reports
	/// devices that come and go and scans started from a device.
	/// </summary>
	public static class WIAManager
	{
		private static IScanToPDF scanToPDFInstance;
		private static WIA.DeviceManager deviceManager;
		private static readonly Dictionary<string, WiaDevice> devices = new Dictionary<string, WiaDevice>();
		private static readonly Dictionary<string, WIA.Device> connectedDevices = new Dictionary<string, WIA.Device>();

		/// <summary>A WIA device was connected.</summary>
		public static event EventHandler<WiaEventArgs> DeviceConnected;

		/// <summary>A WIA device was disconnected.</summary>
		public static event EventHandler<WiaEventArgs> DeviceDisconnected;

		/// <summary>A scan was started from the device (a new item was created on it).</summary>
		public static event EventHandler<WiaEventArgs> DeviceScanButton;

		/// <summary>
		/// Starts listening to the WIA device manager; throws when WIA cannot be used.
		/// </summary>
		public static void Initialise(IScanToPDF instance)
		{
			scanToPDFInstance = instance;
			deviceManager = new WIA.DeviceManager();
			deviceManager.OnEvent += DeviceManager_OnEvent;
			deviceManager.RegisterEvent(WIA.EventID.wiaEventDeviceConnected, "*");
			deviceManager.RegisterEvent(WIA.EventID.wiaEventDeviceDisconnected, "*");
			foreach (WIA.DeviceInfo info in deviceManager.DeviceInfos)
			{
				deviceManager.RegisterEvent(WIA.EventID.wiaEventItemCreated, info.DeviceID);
			}
		}

		private static void DeviceManager_OnEvent(string eventID, string deviceID, string itemID)
		{
			EventHandler<WiaEventArgs> handler = null;
			if (eventID == WIA.EventID.wiaEventDeviceConnected)
			{
				handler = DeviceConnected;
				deviceManager.RegisterEvent(WIA.EventID.wiaEventItemCreated, deviceID);
			}
			else if (eventID == WIA.EventID.wiaEventDeviceDisconnected)
			{
				handler = DeviceDisconnected;
				lock (connectedDevices) connectedDevices.Remove(deviceID);
			}
			else if (eventID == WIA.EventID.wiaEventItemCreated)
			{
				handler = DeviceScanButton;
			}
			if (handler != null) handler(null, new WiaEventArgs(deviceID));
		}

		/// <summary>
		/// WIA can be used (its device manager can be created).
		/// </summary>
		public static bool IsAvailable
		{
			get
			{
				try
				{
					if (deviceManager == null) deviceManager = new WIA.DeviceManager();
					return true;
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		/// <summary>
		/// The device chosen for scanning.
		/// </summary>
		public static WiaDevice SelectedDevice { get; private set; }

		private static WIA.DeviceInfo FindDeviceInfo(string deviceId)
		{
			if (deviceManager == null || string.IsNullOrEmpty(deviceId)) return null;
			foreach (WIA.DeviceInfo info in deviceManager.DeviceInfos)
			{
				if (info.DeviceID == deviceId) return info;
			}
			return null;
		}

		/// <summary>
		/// The name WIA gives the device, its id when it has none.
		/// </summary>
		public static string GetDeviceName(string deviceId)
		{
			WIA.DeviceInfo info = FindDeviceInfo(deviceId);
			if (info != null)
			{
				try
				{
					return Convert.ToString(info.Properties["Name"].get_Value());
				}
				catch (ArgumentException)
				{
				}
			}
			return deviceId;
		}

		/// <summary>
		/// The device with this id, null when WIA does not list it.
		/// </summary>
		public static Vallator.Capture.CaptureDevice GetDevice(string deviceId)
		{
			WIA.DeviceInfo info = FindDeviceInfo(deviceId);
			if (info == null) return null;
			lock (devices)
			{
				WiaDevice device;
				if (!devices.TryGetValue(deviceId, out device))
				{
					device = new WiaDevice(scanToPDFInstance, deviceId, GetDeviceName(deviceId));
					devices[deviceId] = device;
				}
				return device;
			}
		}

		/// <summary>
		/// Connects to the device; it becomes the selected device.
		/// </summary>
		public static bool SelectDevice(WiaDevice device, out WIA.Device wiaDevice)
		{
			wiaDevice = null;
			if (device == null) return false;
			lock (connectedDevices)
			{
				if (!connectedDevices.TryGetValue(device.DeviceId, out wiaDevice))
				{
					WIA.DeviceInfo info = FindDeviceInfo(device.DeviceId);
					if (info == null) return false;
					try
					{
						wiaDevice = info.Connect();
					}
					catch (Exception ex)
					{
						Trace(string.Format("WIA Connect({0}) failed: {1}", device.DeviceId, ex.Message));
						return false;
					}
					connectedDevices[device.DeviceId] = wiaDevice;
				}
			}
			SelectedDevice = device;
			return true;
		}

		/// <summary>
		/// Lets the user choose the scanner in WIA's dialog; the choice becomes the selected device.
		/// </summary>
		public static bool SelectDeviceWithUI()
		{
			WIA.Device wiaDevice;
			try
			{
				wiaDevice = new WIA.CommonDialog().ShowSelectDevice(WIA.WiaDeviceType.ScannerDeviceType, true, false);
			}
			catch (Exception ex)
			{
				Trace("WIA ShowSelectDevice failed: " + ex.Message);
				return false;
			}
			if (wiaDevice == null) return false;
			WiaDevice device = GetDevice(wiaDevice.DeviceID) as WiaDevice;
			if (device == null) return false;
			lock (connectedDevices) connectedDevices[device.DeviceId] = wiaDevice;
			SelectedDevice = device;
			return true;
		}

		/// <summary>
		/// Lets go of the device after a capture; it stays the selected device.
		/// </summary>
		public static void Release(WiaDevice device)
		{
			if (device == null) return;
			lock (connectedDevices) connectedDevices.Remove(device.DeviceId);
		}

		/// <summary>
		/// Scans with the selected device: with its user interface one page through WIA's dialog,
		/// without it every page the device holds (at most maxBatchCount when that is above 0).
		/// </summary>
		public static IEnumerable<Bitmap> ScanIteration(IScanToPDF instance, bool showDeviceUI, bool doScan, int maxBatchCount, ImageCaptureEventArgs evArgs)
		{
			if (!doScan) yield break;

			if (showDeviceUI)
			{
				WIA.ImageFile image = null;
				try
				{
					image = new WIA.CommonDialog().ShowAcquireImage(WIA.WiaDeviceType.ScannerDeviceType,
																	 WIA.WiaImageIntent.UnspecifiedIntent,
																	 WIA.WiaImageBias.MaximizeQuality,
																	 WIA.FormatID.wiaFormatTIFF, false, true, false);
				}
				catch (Exception ex)
				{
					Trace("WIA ShowAcquireImage failed: " + ex.Message);
				}
				if (image != null) yield return ToBitmap(image);
				yield break;
			}

			WIA.Device wiaDevice;
			if (SelectedDevice == null || !SelectDevice(SelectedDevice, out wiaDevice)) yield break;

			List<WIA.Item> items = new List<WIA.Item>();
			foreach (WIA.Item item in wiaDevice.Items) items.Add(item);

			int count = 0;
			foreach (WIA.Item item in items)
			{
				if (maxBatchCount > 0 && count >= maxBatchCount) break;
				if (evArgs != null && evArgs.CaptureInterruption) break;
				Bitmap bitmap = null;
				try
				{
					bitmap = ToBitmap((WIA.ImageFile)item.Transfer(WIA.FormatID.wiaFormatTIFF));
				}
				catch (Exception ex)
				{
					Trace(string.Format("WIA Transfer({0}) failed: {1}", item.ItemID, ex.Message));
				}
				if (bitmap != null)
				{
					count++;
					yield return bitmap;
				}
			}
		}

		private static Bitmap ToBitmap(WIA.ImageFile image)
		{
			byte[] data = (byte[])image.FileData.BinaryData;
			using (var stream = new MemoryStream(data))
			using (var decoded = Image.FromStream(stream))
			{
				var bitmap = new Bitmap(decoded);
				if (decoded.HorizontalResolution > 0) bitmap.SetResolution(decoded.HorizontalResolution, decoded.VerticalResolution);
				return bitmap;
			}
		}

		private static void Trace(string message)
		{
			if (scanToPDFInstance != null && scanToPDFInstance.TraceSwitch.TraceError) scanToPDFInstance.WriteLine(message);
		}
	}
}
