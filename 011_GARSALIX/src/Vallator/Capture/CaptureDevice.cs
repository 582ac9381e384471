using System;
using System.Xml;
using ScanToPDF.Plugin;

namespace Vallator
{
	/// <summary>
	/// What happened to a capture device.
	/// </summary>
	public enum CaptureDeviceEventAction
	{
		DeviceAdded,
		DeviceRemoved,
		DeviceScanButton
	}
}

namespace Vallator.Capture
{
	/// <summary>
	/// Names a capture device: the engine that drives it, its id and the name shown to the user.
	/// It is what the settings keep of the device last used.
	/// </summary>
	public class CaptureDeviceDescriptor
	{
		private const string cstEngine = "captureEngine";
		private const string cstDeviceId = "captureDeviceId";
		private const string cstDisplayName = "captureDeviceName";

		public IScanToPDF ScanToPDFInstance { get; private set; }

		public ImageCaptureEngine Engine { get; protected set; }

		public string DeviceId { get; protected set; }

		public string DisplayName { get; protected set; }

		public CaptureDeviceDescriptor(IScanToPDF scanToPDFInstance)
		{
			ScanToPDFInstance = scanToPDFInstance;
			Engine = ImageCaptureEngine.None;
			DeviceId = string.Empty;
			DisplayName = string.Empty;
		}

		/// <summary>
		/// Reads the device from the attributes of the element; missing attributes leave the values as they are.
		/// </summary>
		public void ImportFromXmlElement(XmlElement element)
		{
			if (element == null) return;
			if (element.Attributes[cstEngine] != null)
			{
				Engine = (ImageCaptureEngine)Enum.Parse(typeof(ImageCaptureEngine), element.Attributes[cstEngine].InnerText, true);
			}
			if (element.Attributes[cstDeviceId] != null) DeviceId = element.Attributes[cstDeviceId].InnerText;
			if (element.Attributes[cstDisplayName] != null) DisplayName = element.Attributes[cstDisplayName].InnerText;
		}

		/// <summary>
		/// Writes the device as attributes of the element.
		/// </summary>
		public void ExportToXmlElement(XmlDocument doc, XmlElement element)
		{
			XmlAttribute attr = doc.CreateAttribute(cstEngine);
			attr.InnerText = Engine.ToString();
			element.Attributes.Append(attr);
			attr = doc.CreateAttribute(cstDeviceId);
			attr.InnerText = DeviceId ?? string.Empty;
			element.Attributes.Append(attr);
			attr = doc.CreateAttribute(cstDisplayName);
			attr.InnerText = DisplayName ?? string.Empty;
			element.Attributes.Append(attr);
		}
	}

	/// <summary>
	/// What a capture device can do; the TWAIN and WIA devices implement it.
	/// </summary>
	public interface ICaptureDeviceCapabilities
	{
	}

	/// <summary>
	/// A device pages are captured from. The engine's device classes (TWAIN, WIA, file import) select
	/// and release the device through their manager.
	/// </summary>
	public class CaptureDevice : CaptureDeviceDescriptor
	{
		public CaptureDevice(IScanToPDF scanToPDFInstance, ImageCaptureEngine engine, string deviceId)
			: this(scanToPDFInstance, engine, deviceId, deviceId)
		{
		}

		public CaptureDevice(IScanToPDF scanToPDFInstance, ImageCaptureEngine engine, string deviceId, string displayName)
			: base(scanToPDFInstance)
		{
			Engine = engine;
			DeviceId = deviceId ?? string.Empty;
			DisplayName = displayName ?? DeviceId;
		}

		/// <summary>
		/// Opens the device for a capture; the engine's device class does the opening.
		/// </summary>
		public virtual bool Select()
		{
			return true;
		}

		/// <summary>
		/// Closes the device after a capture; the engine's device class does the closing.
		/// </summary>
		public virtual void Release()
		{
		}

		/// <summary>
		/// The capabilities of the device, when its class knows them.
		/// </summary>
		public virtual bool GetCaptureDeviceCapabilities(out ICaptureDeviceCapabilities caps)
		{
			caps = this as ICaptureDeviceCapabilities;
			return caps != null;
		}

		public override string ToString()
		{
			return DisplayName;
		}
	}
}
