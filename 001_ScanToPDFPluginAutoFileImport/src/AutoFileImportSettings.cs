using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using ScanToPDF;

namespace ScanToPDF.Plugin.AutoFileImport
{
  public class AutoFileImportSettings : IPlugInSettings
  {
    private const string STR_AutoFileImportSettings = "AutoFileImportSettings";
    private const string STR_File = "File";

    private const string STR_FileAccessElapsed = "FileAccessElapsed";

    private const string STR_AutoStartOnStartup = "AutoStartOnStartup";
    private const string STR_TimerInterval = "TimerInterval";
    private const string STR_OperatingMode = "OperatingMode";
    private const string STR_CopyMode = "CopyMode";
    private const string STR_DeleteFilesFromSourceFolder = "DeleteFilesFromSourceFolder";
    private const string STR_AutoCreateFolder = "AutoCreateFolder";
    private const string STR_BackupFolder = "BackupFolder";
    private const string STR_SkipFileIfNoAccessFor = "SkipFileIfNoAccessFor";

    private PlugInMain PlugInMain { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether enabled.
    /// </summary>
    /// <value>
    ///   <c>true</c> if enabled; otherwise, <c>false</c>.
    /// </value>
    public bool Enabled { get; set; }

    /// <summary>
    /// Running unattended, a settings file that cannot be read gives way to the defaults.
    /// </summary>
    public bool CanBeDefaultedInUnattendedMode { get { return true; } }

    /// <summary>
    /// Gets or sets the import source definition.
    /// </summary>
    /// <value>
    /// The import source definition.
    /// </value>
    public ImportSourceDefinition ImportSourceDefinition { get; set; }

    /// <summary>
    /// Gets or sets the import timer interval.
    /// </summary>
    public int ImportTimerInterval { get; set; }

    public int FileAccessElapsed { get; set; }

    public int SkipFileIfNoAccessFor { get; set; }

    /// <summary>
    /// Gets or sets the backup folder.
    /// </summary>
    /// <value>
    /// The backup folder.
    /// </value>
    public string UnresolvedBackupFolder { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether backup folder is automatically created
    /// </summary>
    /// <value>
    ///   <c>true</c> automatically create folder; otherwise, <c>false</c>.
    /// </value>
    public bool AutoCreateFolder { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether delete file from source folder
    /// </summary>
    /// <value>
    ///   <c>true</c> automatically delete it; otherwise, <c>false</c>.
    /// </value>
    public bool DeleteFilesFromSourceFolder { get; set; }

    /// <summary>
    /// Gets or sets the CopyMode.
    /// </summary>
    /// <value>
    /// The CopyMode
    /// </value>
    public CopyMode CopyMode { get; set; }

    /// <summary>
    /// Gets or sets the OperatingMode.
    /// </summary>
    /// <value>
    /// The OperatingMode
    /// </value>
    public OperatingMode OperatingMode { set; get; }

    /// <summary>
    /// Manual mode corresponds to OperatingMode.None.
    /// </summary>
    public bool OperatingModeIsManual { get { return this.OperatingMode == OperatingMode.None; } }
    public bool OperatingModeIsTimer { get { return this.OperatingMode == OperatingMode.Timer; } }
    public bool OperatingModeIsWatch { get { return this.OperatingMode == OperatingMode.Watch; } }

    /// <summary>
    /// Gets or sets a value indicating whether auto start on startup.
    /// </summary>
    /// <value>
    ///   <c>true</c> if auto start on startup; otherwise, <c>false</c>.
    /// </value>
    public bool AutoStartOnStartup { get; set; }
    #region Constructor and default values

    public AutoFileImportSettings(PlugInMain plugInMain)
    {
      this.PlugInMain = plugInMain;
      this.ImportSourceDefinition = new ImportSourceDefinition();
      SetDefaults();
    }

    /// <summary>
    /// Makes a fresh default instance tied to the same PlugInMain, with no settings copied.
    /// </summary>
    public IPlugInSettings Create()
    {
      return new AutoFileImportSettings(this.PlugInMain);
    }

    public bool TryExpandBackupFolder(out string folderPath)
    {
      folderPath = string.Empty;
      // Expansion goes through the host instance. The bool result comes from that call, and
      // folderPath holds its output even when it returns false.
      return this.PlugInMain.ScanToPDFInstance.ExpandVariableExpression(UnresolvedBackupFolder, out folderPath);

    }

    public void SetDefaults()
    {
      AutoCreateFolder = true;
      DeleteFilesFromSourceFolder = true;
      this.OperatingMode = OperatingMode.None;
      this.CopyMode = CopyMode.MakeUniqueFileNameUsingIncrementSuffix;
      // FileAccessElapsed starts at 2 and SkipFileIfNoAccessFor at 0. ImportTimerInterval and
      // AutoStartOnStartup are not reset here and keep their current values.
      FileAccessElapsed = 2;
      SkipFileIfNoAccessFor = 0;
      this.ImportSourceDefinition.SetDefaults();
    }
    #endregion

    //Load the Settings of the plugin from file
    public bool LoadFromXMLFile(string xmlFilePath)
    {
      Trace.WriteLineIf(this.PlugInMain.ScanToPDFInstance.TraceSwitch.TraceVerbose, string.Format("[{0}] xmlFile: {1}", this.PlugInMain.Name, xmlFilePath));

      // Defaults are reset first so a missing file or a partial import never leaves values from an
      // earlier load. Returns true only when the file exists and ImportFromXmlElement ran, even if
      // it stopped early inside.
      SetDefaults();
      XmlDocument Document = new XmlDocument();
      // With no resolver, no external DTDs or entities are fetched while loading.
      Document.XmlResolver = null;
      try
      {
        if (File.Exists(xmlFilePath))
        {
          Document.Load(xmlFilePath);
          XmlElement element = Document.DocumentElement;
          ImportFromXmlElement(element);
          return true;
        }
      }
      catch (Exception exc)
      {
        Trace.WriteLineIf(this.PlugInMain.ScanToPDFInstance.TraceSwitch.TraceError, string.Format("[{0}]  An unhandled exception has been thrown by trying to load file: {1}\n{2}",
              this.PlugInMain.Name, xmlFilePath, exc.Message));
      }
      return false;
    }


    //Save the Settings of the plugin to file
    public bool SaveToXMLFile(string xmlFilePath)
    {


      FileInfo file = new FileInfo(xmlFilePath);
      // Creates the parent directory only when the file is missing. Any error is swallowed, and
      // Document.Save then reports it through the false return.
      if (!file.Exists)
      {
        try
        {
          Trace.WriteLineIf(this.PlugInMain.ScanToPDFInstance.TraceSwitch.TraceVerbose, string.Format("[{0}] creating: {1}", this.PlugInMain.Name, file.DirectoryName));
          Directory.CreateDirectory(file.DirectoryName);
        }
        catch { }
      }

      XmlDocument Document = new XmlDocument();
      XmlElement element = ExportToXmlElement(Document);

      Document.AppendChild(element);
      try
      {
        Trace.WriteLineIf(this.PlugInMain.ScanToPDFInstance.TraceSwitch.TraceVerbose, string.Format("[{0}] saving: {1}", this.PlugInMain.Name, xmlFilePath));
        Document.Save(xmlFilePath);
        return true;
      }
      catch (Exception exc)
      {
        Trace.WriteLineIf(this.PlugInMain.ScanToPDFInstance.TraceSwitch.TraceError, string.Format("[{0}]  An unhandled exception has been thrown by trying to save file: {1}\n{2}",
              this.PlugInMain.Name, xmlFilePath, exc.Message));
      }
      return false;
    }


    //Import a xml element bundle
    public void ImportFromXmlElement(XmlElement element)
    {
      if (element != null)
      {
        XmlElement fileElement = null;
        try
        {
          // Only the first child of the root is read, so the "File" element must stay the first
          // child written by ExportToXmlElement. A comment or whitespace node there would fail the
          // cast and leave every value at its default.
          fileElement = (XmlElement)element.ChildNodes[0];

          this.UnresolvedBackupFolder = Convert.ToString(fileElement.Attributes[STR_BackupFolder].InnerText);
          this.AutoCreateFolder = Convert.ToBoolean(fileElement.Attributes[STR_AutoCreateFolder].InnerText);
          this.DeleteFilesFromSourceFolder = Convert.ToBoolean(fileElement.Attributes[STR_DeleteFilesFromSourceFolder].InnerText);
          // CopyMode, OperatingMode, FileAccessElapsed and SkipFileIfNoAccessFor each have their
          // own try, so a missing attribute or bad value keeps only that setting at its default.
          // This lets older files without them still load.
          try
          {
            this.CopyMode = (CopyMode)Enum.Parse(typeof(CopyMode), fileElement.Attributes[STR_CopyMode].InnerText);
          }
          catch { }
          try
          {
            this.OperatingMode = (OperatingMode)Enum.Parse(typeof(OperatingMode), fileElement.Attributes[STR_OperatingMode].InnerText);
          }
          catch { }
          // TimerInterval and AutoStartOnStartup have no inner try, so a missing attribute here
          // also skips FileAccessElapsed, SkipFileIfNoAccessFor and the import source definition.
          this.ImportTimerInterval = Convert.ToInt32(fileElement.Attributes[STR_TimerInterval].InnerText);
          this.AutoStartOnStartup = Convert.ToBoolean(fileElement.Attributes[STR_AutoStartOnStartup].InnerText);

          try
          {
            this.FileAccessElapsed = Convert.ToInt32(fileElement.Attributes[STR_FileAccessElapsed].InnerText);
          }
          catch { }

          try
          {
            this.SkipFileIfNoAccessFor = Convert.ToInt32(fileElement.Attributes[STR_SkipFileIfNoAccessFor].InnerText);
          }
          catch { }
          this.ImportSourceDefinition.ImportFromXmlElement(fileElement);

        }
        catch { }
      }
    }

    //Export a xml element bundle
    public XmlElement ExportToXmlElement(XmlDocument doc)
    {
      XmlElement elementSetting = doc.CreateElement(STR_AutoFileImportSettings);

      XmlAttribute attribute;

      XmlElement element = doc.CreateElement(STR_File);

      attribute = doc.CreateAttribute(STR_BackupFolder);
      // A null folder is written as an empty attribute, so after a reload it comes back as an
      // empty string, not null.
      attribute.InnerText = (this.UnresolvedBackupFolder ?? string.Empty).ToString();
      element.Attributes.Append(attribute);

      attribute = doc.CreateAttribute(STR_AutoCreateFolder);
      attribute.InnerText = this.AutoCreateFolder.ToString();
      element.Attributes.Append(attribute);

      attribute = doc.CreateAttribute(STR_DeleteFilesFromSourceFolder);
      attribute.InnerText = this.DeleteFilesFromSourceFolder.ToString();
      element.Attributes.Append(attribute);

      attribute = doc.CreateAttribute(STR_CopyMode);
      // Enums are written by name, matching the Enum.Parse done in ImportFromXmlElement. Renaming
      // an enum member breaks reading older files, and only that setting falls back to its
      // default.
      attribute.InnerText = this.CopyMode.ToString();
      element.Attributes.Append(attribute);

      attribute = doc.CreateAttribute(STR_OperatingMode);
      attribute.InnerText = this.OperatingMode.ToString();
      element.Attributes.Append(attribute);

      attribute = doc.CreateAttribute(STR_TimerInterval);
      attribute.InnerText = this.ImportTimerInterval.ToString();
      element.Attributes.Append(attribute);

      attribute = doc.CreateAttribute(STR_AutoStartOnStartup);
      attribute.InnerText = this.AutoStartOnStartup.ToString();
      element.Attributes.Append(attribute);

      attribute = doc.CreateAttribute(STR_FileAccessElapsed);
      attribute.InnerText = FileAccessElapsed.ToString();
      element.Attributes.Append(attribute);


      attribute = doc.CreateAttribute(STR_SkipFileIfNoAccessFor);
      attribute.InnerText = SkipFileIfNoAccessFor.ToString();
      element.Attributes.Append(attribute);
      // The import source definition adds its own data to the same "File" element. It is read back
      // from that element in ImportFromXmlElement, so names must not clash with the attributes
      // above.
      this.ImportSourceDefinition.ExportToXmlElement(doc, element);

      elementSetting.AppendChild(element);


      return elementSetting;
    }

  }
}
