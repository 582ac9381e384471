/*
 * Stores the scan settings for a capture device and can save and load them as XML. The values live
 * in a TwainDeviceSettings object, and each interface property reads or writes straight through to
 * it. Enabled is kept beside those values, not in them. Create clones the stored settings and
 * attaches a device to the clone, so scan parameters are separate from the stored object. Import
 * and export use the same attribute names, write numbers in the invariant culture, and leave a
 * value unchanged when its attribute is missing or cannot be parsed.
 */
using System;
using System.Globalization;
using System.Xml;
using ScanToPDF.Plugin;
using Vallator.Twain;

namespace Vallator.Capture
{
	/// <summary>
	/// The settings a capture device is set up with before a scan.
	/// </summary>
	public interface ICaptureDeviceParameters
	{
		/// <summary>
		/// On CaptureDeviceSettings this is null until Create sets it on a clone.
		/// </summary>
		CaptureDeviceDescriptor CaptureDeviceDescriptor { get; }
		bool ShowDeviceUI { get; }
		bool ShowCaptureProgress { get; }
		TwPT PixelType { get; }
		float Resolution { get; }
		TwSS PaperSize { get; }
		ScanSizeRectangle CustomScanSize { get; }
		TwOR ScanOrientation { get; }
		bool UseADF { get; }
		bool UseAutoFeed { get; }
		bool EnableDuplex { get; }
		bool AutoBrightness { get; }
		float Brightness { get; }
		float Contrast { get; }
		float Threshold { get; }
		bool AutoNegate { get; }
	}

	/// <summary>
	/// The capture device settings kept in the user's settings (element Twain): whether they are applied
	/// to the device before a scan (Enabled) and the values, held in a TwainDeviceSettings.
	/// </summary>
	public class CaptureDeviceSettings : ICaptureDeviceParameters, ICloneable
	{
		private const string cstTwain = "Twain";
		private const string cstCustomScanSize = "CustomSize";

		private IScanToPDF scanToPDFInstance;
		/// <summary>
		/// SetDefaults and Clone replace this object as a whole, so a reference taken from it
		/// earlier can go stale.
		/// </summary>
		private TwainDeviceSettings settings = new TwainDeviceSettings();

		public CaptureDeviceSettings(IScanToPDF scanToPDFInstance)
		{
			this.scanToPDFInstance = scanToPDFInstance;
			// This overwrites the field initialiser's object with another fresh one and turns
			// Enabled off.
			SetDefaults();
		}

		/// <summary>
		/// The settings are applied to the device before each scan.
		/// </summary>
		public bool Enabled { get; set; }

		/// <summary>
		/// The device these parameters are for (set by Create).
		/// </summary>
		public CaptureDeviceDescriptor CaptureDeviceDescriptor { get; private set; }

		public bool ShowDeviceUI { get { return settings.ShowDeviceUI; } set { settings.ShowDeviceUI = value; } }
		/// <summary>
		/// The progress flag is stored under ShowTwainProgress, and it is exported as the
		/// showProgress attribute.
		/// </summary>
		public bool ShowCaptureProgress { get { return settings.ShowTwainProgress; } set { settings.ShowTwainProgress = value; } }
		public TwPT PixelType { get { return settings.PixelType; } set { settings.PixelType = value; } }
		public float Resolution { get { return settings.Resolution; } set { settings.Resolution = value; } }
		public TwSS PaperSize { get { return settings.PaperSize; } set { settings.PaperSize = value; } }
		public ScanSizeRectangle CustomScanSize { get { return settings.CustomScanSize; } set { settings.CustomScanSize = value; } }
		public TwOR ScanOrientation { get { return settings.ScanOrientation; } set { settings.ScanOrientation = value; } }
		public bool UseADF { get { return settings.UseADF; } set { settings.UseADF = value; } }
		public bool UseAutoFeed { get { return settings.UseAutoFeed; } set { settings.UseAutoFeed = value; } }
		public bool EnableDuplex { get { return settings.EnableDuplex; } set { settings.EnableDuplex = value; } }
		public bool AutoBrightness { get { return settings.AutoBrightness; } set { settings.AutoBrightness = value; } }
		public float Brightness { get { return settings.Brightness; } set { settings.Brightness = value; } }
		public float Contrast { get { return settings.Contrast; } set { settings.Contrast = value; } }
		public float Threshold { get { return settings.Threshold; } set { settings.Threshold = value; } }
		public bool AutoNegate { get { return settings.AutoNegate; } set { settings.AutoNegate = value; } }

		/// <summary>
		/// Back to the defaults of a TWAIN device, not applied to the device.
		/// </summary>
		public void SetDefaults()
		{
			// A new object, not a reset of the old one, so a CustomScanSize fetched earlier is
			// left as it was.
			settings = new TwainDeviceSettings();
			Enabled = false;
		}

		/// <summary>
		/// The parameters for a scan with the given device.
		/// </summary>
		public ICaptureDeviceParameters Create(CaptureDevice captureDevice)
		{
			// Works on a clone, so the descriptor is set only on the returned parameters and never
			// on these stored settings.
			CaptureDeviceSettings parameters = (CaptureDeviceSettings)Clone();
			parameters.CaptureDeviceDescriptor = captureDevice;
			return parameters;
		}

		public object Clone()
		{
			// The constructor runs SetDefaults first; the next two lines then overwrite the values
			// and Enabled it set.
			CaptureDeviceSettings clone = new CaptureDeviceSettings(scanToPDFInstance);
			clone.settings = (TwainDeviceSettings)settings.Clone();
			clone.Enabled = Enabled;
			// The descriptor reference is shared with the clone, not copied.
			clone.CaptureDeviceDescriptor = CaptureDeviceDescriptor;
			return clone;
		}

		#region XML

		public void ImportFromXmlElement(XmlDocument doc, XmlElement element)
		{
			// Each read passes the current value as its fallback, so an element that lacks an
			// attribute keeps that setting as it is.
			Enabled = ReadBool(element, "enabled", Enabled);
			// An empty name attribute is taken as is and replaces the current name.
			settings.Name = element.Attributes["name"] != null ? element.Attributes["name"].InnerText : settings.Name;
			settings.ShowDeviceUI = ReadBool(element, "showDeviceUI", settings.ShowDeviceUI);
			settings.ShowTwainProgress = ReadBool(element, "showProgress", settings.ShowTwainProgress);
			settings.PixelType = (TwPT)ReadEnum(element, "pixelType", typeof(TwPT), settings.PixelType);
			settings.Resolution = ReadFloat(element, "resolution", settings.Resolution);
			settings.PaperSize = (TwSS)ReadEnum(element, "paperSize", typeof(TwSS), settings.PaperSize);
			settings.ScanOrientation = (TwOR)ReadEnum(element, "orientation", typeof(TwOR), settings.ScanOrientation);
			settings.UseADF = ReadBool(element, "useADF", settings.UseADF);
			settings.UseAutoFeed = ReadBool(element, "useAutoFeed", settings.UseAutoFeed);
			settings.EnableDuplex = ReadBool(element, "duplex", settings.EnableDuplex);
			settings.AutoBrightness = ReadBool(element, "autoBrightness", settings.AutoBrightness);
			settings.Brightness = ReadFloat(element, "brightness", settings.Brightness);
			settings.Contrast = ReadFloat(element, "contrast", settings.Contrast);
			settings.Threshold = ReadFloat(element, "threshold", settings.Threshold);
			settings.AutoNegate = ReadBool(element, "autoNegate", settings.AutoNegate);
			// Every CustomSize child element is passed, in document order, to the same
			// CustomScanSize object.
			foreach (XmlNode node in element.ChildNodes)
			{
				if (node is XmlElement && node.LocalName == cstCustomScanSize)
				{
					settings.CustomScanSize.ImportFromXmlElement((XmlElement)node);
				}
			}
		}

		public XmlElement[] ExportToXmlElements(XmlDocument doc, XmlElement parentElement)
		{
			// The element is returned and not appended to parentElement, so the caller has to
			// place it in the document.
			XmlElement element = doc.CreateElement(cstTwain);
			// bool.ToString writes "True" or "False", which the case-insensitive bool.TryParse in
			// ReadBool reads back.
			Write(doc, element, "enabled", Enabled.ToString());
			Write(doc, element, "name", settings.Name ?? string.Empty);
			Write(doc, element, "showDeviceUI", settings.ShowDeviceUI.ToString());
			Write(doc, element, "showProgress", settings.ShowTwainProgress.ToString());
			// Enum members are written by name, and ReadEnum parses them back ignoring case.
			Write(doc, element, "pixelType", settings.PixelType.ToString());
			// Invariant culture keeps the decimal point, so 300.5 is written as "300.5" even where
			// the machine's culture uses a comma, and ReadFloat reads it back the same way.
			Write(doc, element, "resolution", settings.Resolution.ToString(CultureInfo.InvariantCulture));
			Write(doc, element, "paperSize", settings.PaperSize.ToString());
			Write(doc, element, "orientation", settings.ScanOrientation.ToString());
			Write(doc, element, "useADF", settings.UseADF.ToString());
			Write(doc, element, "useAutoFeed", settings.UseAutoFeed.ToString());
			Write(doc, element, "duplex", settings.EnableDuplex.ToString());
			Write(doc, element, "autoBrightness", settings.AutoBrightness.ToString());
			Write(doc, element, "brightness", settings.Brightness.ToString(CultureInfo.InvariantCulture));
			Write(doc, element, "contrast", settings.Contrast.ToString(CultureInfo.InvariantCulture));
			Write(doc, element, "threshold", settings.Threshold.ToString(CultureInfo.InvariantCulture));
			Write(doc, element, "autoNegate", settings.AutoNegate.ToString());
			// The custom size is stored as a child element named by that object, not as attributes
			// on this element.
			element.AppendChild(settings.CustomScanSize.ExportToXmlElement(doc));
			return new XmlElement[] { element };
		}

		private static void Write(XmlDocument doc, XmlElement element, string name, string value)
		{
			XmlAttribute attr = doc.CreateAttribute(name);
			attr.InnerText = value;
			element.Attributes.Append(attr);
		}

		private static bool ReadBool(XmlElement element, string name, bool defaultValue)
		{
			bool value;
			// A missing attribute and a text such as "yes" that bool.TryParse rejects both return
			// defaultValue.
			return element.Attributes[name] != null && bool.TryParse(element.Attributes[name].InnerText, out value) ? value : defaultValue;
		}

		private static float ReadFloat(XmlElement element, string name, float defaultValue)
		{
			float value;
			// NumberStyles.Float allows white space, a sign, a decimal point and an exponent, but
			// no group separator, so "1,5" falls back to defaultValue.
			return element.Attributes[name] != null && float.TryParse(element.Attributes[name].InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		private static object ReadEnum(XmlElement element, string name, Type enumType, object defaultValue)
		{
			try
			{
				// Enum.Parse also accepts numeric text such as "7", even when no member has that
				// value; only an unknown name or unparsable text goes to the catch.
				return element.Attributes[name] != null ? Enum.Parse(enumType, element.Attributes[name].InnerText, true) : defaultValue;
			}
			catch (ArgumentException)
			{
				// An unknown name keeps the current setting instead of aborting the rest of the
				// import.
				return defaultValue;
			}
		}

		#endregion
	}
}
