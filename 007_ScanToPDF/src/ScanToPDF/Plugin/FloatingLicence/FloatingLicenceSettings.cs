/*
 * Holds the plug-in's one stored setting, the licence server name, and moves it between memory and
 * an XML file. Loading resets to defaults, reads the file's root element and copies the text of a
 * ServerName child. Saving builds a LicenseServerSettings root with a single ServerName child and
 * writes it, creating the folder first if needed. Both file methods report success as a boolean
 * and trace failures instead of throwing.
 */
using System;
using System.Xml;
using System.Diagnostics;
using System.IO;

namespace ScanToPDF.Plugin.FloatingLicence
{
  public class FloatingLicenceSettings : IPlugInSettings
  {
    #region Private properties
    private PlugInMain PlugInMain { get; set; }
    #endregion

    /// <summary>
    /// The plug-in reads this field when an activation key is requested; a null or empty value
    /// makes that request cancel and prompt the user for a server.
    /// </summary>
    public string serverName;
    #region Constructor
    public FloatingLicenceSettings(PlugInMain plugInMain) {
      PlugInMain = plugInMain;
      SetDefaults();
    }

    public IPlugInSettings Create() {
      return new FloatingLicenceSettings(PlugInMain);
    }
    #endregion

    #region IPlugInSettings Members
    /// <summary>
    /// Validity depends on validity of licence.
    /// </summary>
    public bool Enabled {
      get {
        return true;
      }
    }

    /// <summary>
    /// Running unattended, a settings file that cannot be read gives way to the defaults.
    /// </summary>
    public bool CanBeDefaultedInUnattendedMode {
      get {
        return true;
      }
    }

    /// <summary>
    /// Set default values
    /// </summary>
    public void SetDefaults() {
    }

    public bool LoadFromXMLFile(string xmlFilePath) {
      Trace.WriteLineIf(PlugInMain.ScanToPDFInstance.TraceSwitch.TraceVerbose, String.Format("[{0}] xmlFile: {1}", PlugInMain.Name, xmlFilePath));
      SetDefaults();
      XmlDocument doc = new XmlDocument();
      try {
        // A missing file returns false with the defaults in place, as a load that throws does.
        if(File.Exists(xmlFilePath)) {
          doc.Load(xmlFilePath);
          XmlElement el = doc.DocumentElement;
          ImportFromXmlElement(el);
          return true;
        }
      }
      catch(Exception x) {
        Trace.WriteLineIf(PlugInMain.ScanToPDFInstance.TraceSwitch.TraceError, String.Format("[{0}]  An unhandled exception has been thrown by trying to load file: {1}\n{2}", PlugInMain.Name, xmlFilePath, x.Message));
      }
      return false;
    }

    public bool SaveToXMLFile(string xmlFilePath) {
      FileInfo fi = new FileInfo(xmlFilePath);
      // Errors while creating the folder are ignored here; only the save below decides the return
      // value.
      if(!fi.Exists) {
        try {
          Trace.WriteLineIf(PlugInMain.ScanToPDFInstance.TraceSwitch.TraceVerbose, String.Format("[{0}] creating: {1}", PlugInMain.Name, fi.DirectoryName));
          Directory.CreateDirectory(fi.DirectoryName);
        }
        catch {
        }
      }
      XmlDocument doc = new XmlDocument();
      XmlElement el = ExportToXmlElement(doc);
      doc.AppendChild(el);

      try {
        Trace.WriteLineIf(PlugInMain.ScanToPDFInstance.TraceSwitch.TraceVerbose, String.Format("[{0}] saving: {1}", PlugInMain.Name, xmlFilePath));
        doc.Save(xmlFilePath);
        return true;
      }
      catch(Exception x) {
        Trace.WriteLineIf(PlugInMain.ScanToPDFInstance.TraceSwitch.TraceError, String.Format("[{0}]  An unhandled exception has been thrown by trying to save file: {1}\n{2}", PlugInMain.Name, xmlFilePath, x.Message));
      }
      return false;
    }

    public void ImportFromXmlElement(XmlElement element) {
      if (element != null) {
        // Unknown child elements are skipped, and if ServerName appears more than once the last
        // one wins.
        foreach(XmlElement el in element) {
          switch(el.Name) {
            case "ServerName":
              serverName = el.InnerText;
              break;
          }
        }
      }
    }

    public XmlElement ExportToXmlElement(XmlDocument doc) {
      XmlElement root = doc.CreateElement("LicenseServerSettings");

      XmlElement el = doc.CreateElement("ServerName");
      el.InnerText = serverName;
      root.AppendChild(el);

      return root;
    }
    #endregion
  }
}
