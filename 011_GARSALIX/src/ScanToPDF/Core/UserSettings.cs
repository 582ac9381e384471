/*
 * Per-user preferences: interface language, default capture command, the multiple-capture-buttons
 * option, main-window bounds, splitter distance and image rendering mode. They are kept in public
 * fields and mapped to attributes of a single User element. ImportFromXmlElement keeps a field's
 * current value when its attribute is absent or does not parse, except that the language attribute
 * must be present. ExportToXmlElements always writes all six attributes.
 */
using System;
using Vallator.Core.Serialization;
using System.Xml;
using Vallator.Core.Localisation;
using ScanToPDF.Plugin;

namespace ScanToPDF.Core
{
	public class UserSettings: IXMLConvertable, ICloneable
	{
		/// <summary>
		/// Set to the current language when the object is created; exported by its Name.
		/// </summary>
		public ILanguage language = Language.CurrentLanguage;
		/// <summary>
		/// Starts as scanner capture; scanActionDefaultIsImport is derived from it.
		/// </summary>
		public ScanToPDFCommand captureActionDefault = ScanToPDFCommand.ScannerCapture;
		public bool disableMultipleCaptureCommandButtons = false;
		// Window state of the main window (kept by the window itself): bounds, splitter and the
		// viewer's zoom. 146 is the window's own splitter distance.
		public System.Drawing.Rectangle windowPosition = System.Drawing.Rectangle.Empty;
		public int splitterPosition = 146;
		/// <summary>
		/// Starts by showing the whole image; round-trips through the enum name.
		/// </summary>
		public Vallator.Gui.PictureViewer.ImageRendering imageRendering = Vallator.Gui.PictureViewer.ImageRendering.WholeImage;

		/// <summary>
		/// The default capture imports files rather than scanning.
		/// </summary>
		public bool scanActionDefaultIsImport {
			// True only for the two import commands. It is computed, not stored, so it never
			// appears in the XML.
			get { return captureActionDefault == ScanToPDFCommand.ImportFromFolder || captureActionDefault == ScanToPDFCommand.ImportSingleFile; }
		}
		
		#region IXmlConvertable
		public void ImportFromXmlElement(XmlDocument doc, XmlElement element)
		{
			// A missing language attribute throws a NullReferenceException out of this method
			// before any field changes.
			string languageId = element.Attributes["language"].InnerText;
			this.language = Language.GetLanguageFromXMLID(languageId);
			
			bool _disableMultipleCaptureCommandButtons = false;
			XmlAttribute disableMultipleCaptureCommandButtonsAttribute = element.Attributes["disableMultipleCaptureCommandButtons"];
			// bool.TryParse accepts "True" or "false" in any case; failure keeps the previous
			// value.
			if(disableMultipleCaptureCommandButtonsAttribute != null && bool.TryParse(disableMultipleCaptureCommandButtonsAttribute.InnerText, out _disableMultipleCaptureCommandButtons))
			{
				disableMultipleCaptureCommandButtons = _disableMultipleCaptureCommandButtons;
			}
			try{
				ScanToPDFCommand _captureActionDefault;
				// A missing attribute throws inside the try and is ignored. Enum.TryParse is
				// case-sensitive here and also accepts numbers, so "3" becomes command value 3.
				if(Enum.TryParse<ScanToPDFCommand>(element.Attributes["captureActionDefault"].InnerText, out _captureActionDefault)){
					captureActionDefault = _captureActionDefault;
				}
			}catch{
				//Do nothing
			}
			XmlAttribute windowPositionAttribute = element.Attributes["windowPosition"];
			if(windowPositionAttribute != null){
				string[] parts = windowPositionAttribute.InnerText.Split(',');
				int x, y, w, h;
				// Expects "x,y,w,h", e.g. "10,20,800,600" gives Rectangle(10,20,800,600). Any
				// other part count or non-integer keeps the current bounds.
				if(parts.Length == 4 && int.TryParse(parts[0], out x) && int.TryParse(parts[1], out y) && int.TryParse(parts[2], out w) && int.TryParse(parts[3], out h)){
					windowPosition = new System.Drawing.Rectangle(x, y, w, h);
				}
			}
			int _splitterPosition;
			XmlAttribute splitterPositionAttribute = element.Attributes["splitterPosition"];
			// Any integer is accepted, including negative values.
			if(splitterPositionAttribute != null && int.TryParse(splitterPositionAttribute.InnerText, out _splitterPosition)){
				splitterPosition = _splitterPosition;
			}
			Vallator.Gui.PictureViewer.ImageRendering _imageRendering;
			XmlAttribute imageRenderingAttribute = element.Attributes["imageRendering"];
			if(imageRenderingAttribute != null && Enum.TryParse(imageRenderingAttribute.InnerText, out _imageRendering)){
				imageRendering = _imageRendering;
			}
		}
		
		/// <summary>
		/// Returns one detached User element; adding it to a parent is left to the caller. Booleans
		/// are written as True or False and enums by name, which the importer parses back.
		/// </summary>
		public XmlElement[] ExportToXmlElements(XmlDocument doc, XmlElement parentElement) {
			XmlElement userElement = doc.CreateElement("User");
			XmlAttribute languageAttribute = doc.CreateAttribute("language");
			languageAttribute.InnerText = this.language.Name;
			userElement.Attributes.Append(languageAttribute);
			XmlAttribute disableMultipleCaptureCommandButtonsAttribute = doc.CreateAttribute("disableMultipleCaptureCommandButtons");
			disableMultipleCaptureCommandButtonsAttribute.InnerText = this.disableMultipleCaptureCommandButtons.ToString();
			userElement.Attributes.Append(disableMultipleCaptureCommandButtonsAttribute);
			XmlAttribute captureActionDefaultAttribute = doc.CreateAttribute("captureActionDefault");
			captureActionDefaultAttribute.InnerText = this.captureActionDefault.ToString();
			userElement.Attributes.Append(captureActionDefaultAttribute);
			XmlAttribute windowPositionAttribute = doc.CreateAttribute("windowPosition");
			// An empty rectangle is written as "0,0,0,0" and reads back as the same empty bounds.
			windowPositionAttribute.InnerText = string.Format("{0},{1},{2},{3}", windowPosition.X, windowPosition.Y, windowPosition.Width, windowPosition.Height);
			userElement.Attributes.Append(windowPositionAttribute);
			XmlAttribute splitterPositionAttribute = doc.CreateAttribute("splitterPosition");
			splitterPositionAttribute.InnerText = splitterPosition.ToString();
			userElement.Attributes.Append(splitterPositionAttribute);
			XmlAttribute imageRenderingAttribute = doc.CreateAttribute("imageRendering");
			imageRenderingAttribute.InnerText = imageRendering.ToString();
			userElement.Attributes.Append(imageRenderingAttribute);
			return new XmlElement[]{userElement};
		}
		#endregion IXmlConvertable ===================================================
		
		#region DataMap IDataMap
		/// <summary>
		/// The shallow copy shares only the language object; every other field is a value type and
		/// is copied.
		/// </summary>
		public object Clone()
		{
			return this.MemberwiseClone();
		}
		#endregion IDataMap ==================================================================
	}
}
