using System;
using System.Collections.Generic;
using ScanToPDF.Plugin;
using Vallator.Twain;
using Vallator.Twain.EZTwain;

namespace Vallator.Capture
{
	/// <summary>
	/// The TWAIN sources reached through EZTwain: lists them, opens (selects) and closes (releases) one,
	/// and keeps the one chosen for scanning.
	/// </summary>
	public static class TWAINManager
	{
		private static IScanToPDF scanToPDFInstance;
		private static readonly Dictionary<string, TwainDevice> devices = new Dictionary<string, TwainDevice>();

		/// <summary>
		/// Sets the program the devices report to; must run before devices are asked for.
		/// </summary>
		public static void Initialise(IScanToPDF instance)
		{
			scanToPDFInstance = instance;
		}

		/// <summary>
		/// TWAIN can be used (the EZTwain library and a source manager are there).
		/// </summary>
		public static bool IsAvailable
		{
			get
			{
				try
				{
					return NativeMethods.IsAvailable();
				}
				catch (Exception)
				{
					// No EZTwain library (DllNotFoundException, EntryPointNotFoundException)
					return false;
				}
			}
		}

		/// <summary>
		/// The device chosen for scanning.
		/// </summary>
		public static TwainDevice SelectedDevice { get; set; }

		/// <summary>
		/// The source TWAIN opens when none is named, null when there is none.
		/// </summary>
		public static TwainDevice DefaultDevice
		{
			get
			{
				string name = NativeMethods.DefaultSourceName();
				return string.IsNullOrEmpty(name) ? null : GetDevice(name);
			}
		}

		/// <summary>
		/// The source names TWAIN lists.
		/// </summary>
		private static List<string> GetSourceNames()
		{
			var names = new List<string>();
			if (NativeMethods.GetSourceList())
			{
				string name;
				while (!string.IsNullOrEmpty(name = NativeMethods.NextSourceName()))
				{
					names.Add(name);
				}
			}
			return names;
		}

		/// <summary>
		/// The device of the source with this name (TWAIN sources are known by name), null when TWAIN
		/// does not list it.
		/// </summary>
		public static TwainDevice GetDevice(string deviceId)
		{
			if (string.IsNullOrEmpty(deviceId) || !GetSourceNames().Contains(deviceId)) return null;
			lock (devices)
			{
				TwainDevice device;
				if (!devices.TryGetValue(deviceId, out device))
				{
					device = new TwainDevice(scanToPDFInstance, deviceId);
					devices[deviceId] = device;
				}
				return device;
			}
		}

		/// <summary>
		/// Opens the device's source (closing another one that is open); it becomes the selected device.
		/// </summary>
		public static bool SelectDevice(TwainDevice device)
		{
			if (device == null) return false;
			if (NativeMethods.State() >= 4 && NativeMethods.SourceName() != device.DeviceId)
			{
				NativeMethods.CloseSource();
			}
			if (NativeMethods.State() < 4 && !NativeMethods.OpenSource(device.DeviceId))
			{
				return false;
			}
			SelectedDevice = device;
			return true;
		}

		/// <summary>
		/// Closes the device's source after a capture; it stays the selected device.
		/// </summary>
		public static void Release(TwainDevice device)
		{
			if (NativeMethods.State() >= 4)
			{
				NativeMethods.CloseSource();
			}
		}

		/// <summary>
		/// Lets the user choose the source in TWAIN's dialog; the choice becomes the selected device.
		/// </summary>
		public static bool SelectDeviceWithUI(IntPtr parentWindowHandle)
		{
			if (!NativeMethods.SelectImageSource(parentWindowHandle)) return false;
			TwainDevice device = DefaultDevice;
			if (device == null) return false;
			SelectedDevice = device;
			return true;
		}
	}
}
