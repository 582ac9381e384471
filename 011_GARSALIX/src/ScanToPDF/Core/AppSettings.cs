/*
 * Holds application-wide settings (a command line, a global-context flag, a redirection folder
 * string and a list of plug-in paths) and moves them to and from an XML document whose root
 * element is ScanToPDF. LoadFromXMLFile parses a file and passes its root to ImportFromXmlElement.
 * SaveToXMLFile builds that root with ExportToXmlElement and writes it. Both file methods swallow
 * load, parse and save errors.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using Vallator.Core.Serialization;
namespace ScanToPDF.Core
{
	public class AppSettings: IXmlConvertable
	{
		/// <summary>
		/// Owning core; this class uses it only for its TraceSwitch and WriteLine.
		/// </summary>
		ScanToPDFCore scanToPDFCore;
		public List<string> PlugInPaths; //eg, c:\pathto\myplugin1.dll
		
		private string _CommandLine;
		/// <summary>
		/// The getter removes every "/locked", ignoring case, while the setter stores the raw text.
		/// For example, "/Locked /x" reads back as " /x", so exports and EqualsTo never see that
		/// switch.
		/// </summary>
		public string CommandLine {
			get {
				return Regex.Replace(_CommandLine, "/locked", "",RegexOptions.IgnoreCase);
			}
			set {
				_CommandLine = value;
			}
		}
		
		/// <summary>
		/// Defaults to true. ExportToXmlElement writes it only when false, and an absent
		/// GlobalContext node leaves the current value on import.
		/// </summary>
		public bool CoreSettingsContextIsGlobal { get; set; } 
		/// <summary>
		/// Kept exactly as read from the Redirection node and written back unchanged; nothing in
		/// this class evaluates it.
		/// </summary>
		internal string UnevaluatedRedirectionPluginsDataFolder;
		
		
		public AppSettings(ScanToPDFCore scanToPDFCore)
		{
			this.scanToPDFCore = scanToPDFCore;
			PlugInPaths = new List<string>();
			CommandLine = string.Empty;
			CoreSettingsContextIsGlobal = true;
		}
		
		#region IXmlConvertable
		/// <summary>
		/// The XPath queries start with "/", so they search from the owning document's root
		/// whatever element is passed. A missing node leaves its field as it was.
		/// </summary>
		public void ImportFromXmlElement(XmlElement element) {
			//CommandLine
			XmlElement commandLineNode = (XmlElement)element.SelectSingleNode("/ScanToPDF/CommandLine");
			if(commandLineNode != null){
				CommandLine = commandLineNode.InnerText;
			}
			XmlElement settingsContextNodeIsGlobal = (XmlElement)element.SelectSingleNode("/ScanToPDF/GlobalContext");
			if(settingsContextNodeIsGlobal != null){
				// bool.Parse accepts "True" or "false" in any case; any other text is ignored and
				// the previous value stays.
				try{
					CoreSettingsContextIsGlobal = bool.Parse(settingsContextNodeIsGlobal.InnerXml);
				}catch{
					//do nothing
				}
			}
			XmlElement redirectionNode = (XmlElement)element.SelectSingleNode("/ScanToPDF/Redirection");
			if(redirectionNode != null){
				UnevaluatedRedirectionPluginsDataFolder = redirectionNode.InnerText;
			}
	
			//PlugIns
			XmlElement plugInsNode = (XmlElement)element.SelectSingleNode("/ScanToPDF/PlugIns");
			if(plugInsNode != null){
				// The list is replaced only when a PlugIns node exists, so a file without one
				// keeps the current paths.
				PlugInPaths.Clear();
				foreach(XmlElement plugInNode in plugInsNode){
					try{
						// Any child element name is accepted. A child without a path attribute
						// throws, which is caught and traced, and empty paths are skipped.
						string plugInPath = plugInNode.Attributes["path"].InnerText;
						if(!string.IsNullOrEmpty(plugInPath)){
							PlugInPaths.Add(plugInPath);
						}
					}catch{
						if(scanToPDFCore.TraceSwitch.TraceError) scanToPDFCore.WriteLine("Cannot read PlugIn Path in XML Settings File");
					}
				}
			}
		}
		
		public XmlElement ExportToXmlElement(XmlDocument doc) {
			XmlElement firstChildElement = doc.CreateElement("ScanToPDF");
			
			XmlElement commandLineNode = doc.CreateElement("CommandLine");
			commandLineNode.InnerText = CommandLine;
			firstChildElement.AppendChild(commandLineNode);
						
			if(CoreSettingsContextIsGlobal == false){
				XmlElement settingsContextNodeIsGlobal = doc.CreateElement("GlobalContext");
				settingsContextNodeIsGlobal.InnerXml = CoreSettingsContextIsGlobal.ToString();
				firstChildElement.AppendChild(settingsContextNodeIsGlobal);
			}
			
			if(!string.IsNullOrEmpty(UnevaluatedRedirectionPluginsDataFolder)){
				XmlElement redirectNode = doc.CreateElement("Redirection");
				redirectNode.InnerText = UnevaluatedRedirectionPluginsDataFolder;
				firstChildElement.AppendChild(redirectNode);
			}
			
			//PlugIns
			XmlElement plugInsElement = doc.CreateElement("PlugIns");
			if(PlugInPaths != null){
				foreach(string plugInPath in PlugInPaths){
					if(plugInPath.Length > 0){
						XmlElement plugInNode = doc.CreateElement("Assembly");
						XmlAttribute plugInPathAttribute = doc.CreateAttribute("path");
						plugInPathAttribute.InnerText = plugInPath.ToString();
						plugInNode.Attributes.Append(plugInPathAttribute);
						plugInsElement.AppendChild(plugInNode);
					}
				}
			}
			firstChildElement.AppendChild(plugInsElement);

			return firstChildElement;
		}
		#endregion IXmlConvertable ===================================================
		
		#region XML Settings File Utilities ==========================
		/// <summary>
		/// A missing file or malformed XML is swallowed. Because ImportFromXmlElement assigns field
		/// by field, a failure partway leaves the earlier fields updated.
		/// </summary>
		public void LoadFromXMLFile(string xmlFilePath) {
			XmlDocument doc = new XmlDocument();
			try{
				if(scanToPDFCore.TraceSwitch.TraceVerbose) scanToPDFCore.WriteLine("doc.Load(" + xmlFilePath);
				doc.Load(xmlFilePath);
				XmlElement root = doc.DocumentElement;
				if(scanToPDFCore.TraceSwitch.TraceVerbose) scanToPDFCore.WriteLine("XmlElement root = doc.DocumentElement");
				ImportFromXmlElement(root);
			}catch{
				//Do nothing
			}
		}
		
		public void SaveToXMLFile(string xmlFilePath) {
			XmlDocument doc = new XmlDocument();
			try {
				XmlElement xmlElement = this.ExportToXmlElement(doc);
				// The exported ScanToPDF element becomes the document root, which is where
				// ImportFromXmlElement's absolute paths look.
				doc.AppendChild(xmlElement);
				doc.Save(xmlFilePath);
			}catch{
				//do nothing
			}
		}
		#endregion XML Settings File Utilities ===================================================================
		
		#region IDataMap
		/// <summary>
		/// Plug-in paths are compared as sets in both directions, so order and duplicates don't
		/// matter: ["a","a"] equals ["a"].
		/// </summary>
		public bool EqualsTo(AppSettings appSettings) {
			if(CommandLine != appSettings.CommandLine) return false;	
			if(CoreSettingsContextIsGlobal != appSettings.CoreSettingsContextIsGlobal) return false;
			if(UnevaluatedRedirectionPluginsDataFolder != appSettings.UnevaluatedRedirectionPluginsDataFolder) return false;
			foreach(string path in PlugInPaths){
				if(!appSettings.PlugInPaths.Contains(path)) return false;
			}
			foreach(string path in appSettings.PlugInPaths){
				if(!PlugInPaths.Contains(path)) return false;
			}
			return true;
		}
		#endregion IDataMap =======================================


	}
}
