using System;
using Vallator.Core.Serialization;
using System.Xml;
using Vallator.Core.Localisation;
using ScanToPDF.Plugin;

namespace ScanToPDF.Core
{
	public class UserSettings: IXMLConvertable, ICloneable
	{
		public ILanguage language = Language.CurrentLanguage;
		public ScanToPDFCommand captureActionDefault = ScanToPDFCommand.ScannerCapture;
		public bool disableMultipleCaptureCommandButtons = false;
		
		#region IXmlConvertable
		public void ImportFromXmlElement(XmlDocument doc, XmlElement element)
		{
			// Throws when the language attribute is missing; the caller must supply it.
			string languageId = element.Attributes["language"].InnerText;
			this.language = Language.GetLanguageFromXMLID(languageId);
			
			bool _disableMultipleCaptureCommandButtons = false;
			XmlAttribute disableMultipleCaptureCommandButtonsAttribute = element.Attributes["disableMultipleCaptureCommandButtons"];
			// An absent or unparsable flag leaves the current value.
			if(disableMultipleCaptureCommandButtonsAttribute != null && bool.TryParse(disableMultipleCaptureCommandButtonsAttribute.InnerText, out _disableMultipleCaptureCommandButtons))
			{
				disableMultipleCaptureCommandButtons = _disableMultipleCaptureCommandButtons;
			}
			try{
				ScanToPDFCommand _captureActionDefault;
				// A missing attribute throws and is swallowed, keeping the default command.
				if(Enum.TryParse<ScanToPDFCommand>(element.Attributes["captureActionDefault"].InnerText, out _captureActionDefault)){
					captureActionDefault = _captureActionDefault;
				}
			}catch{
				//Do nothing
			}
		}
		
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
			return new XmlElement[]{userElement};
		}
		#endregion IXmlConvertable ===================================================
		
		#region DataMap IDataMap
		public object Clone()
		{
			// Shallow copy: the language object is shared with the clone.
			return this.MemberwiseClone();
		}
		#endregion IDataMap ==================================================================
	}
}
