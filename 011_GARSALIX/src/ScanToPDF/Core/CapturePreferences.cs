using System;
using Vallator.Capture;
using System.Xml;
using ScanToPDF.Plugin;

namespace ScanToPDF.Core
#region Documentation
/// <summary>
/// The <see cref="CapturePreferences"/> class contains scanning options for the ScanToPDF components.
/// </summary>
/// <example>
/// <code>
/// using System;
/// using System.Collections.Generic;
/// using System.Text;
/// 
/// namespace ScanToPDFApp
/// {
///    public class MyScanToPDFApp
///    {
///      public static void Main(string[] args)
///      {
///         // Create a ScanToPDF UI instance
///         ScanToPDFMainForm scanToPDFUI = new ScanToPDFMainForm();
/// 		
///         // create scanning options and load config file
///         CoreSettings aCoreSettings = new CoreSettings(scanToPDFUI);
///         aCoreSettings.LoadFromXMLFile(@".\MyConfigFile.xml");
/// 	
///         // open scanner
///         aCoreSettings.CaptureDeviceSettings.OpenDeviceFromName(aCoreSettings.CapturePreferences.CaptureDeviceDescriptor.Name, requireDriverSettings);
///
///         // enable ADF feeder
///         aCoreSettings.CaptureDeviceSettings.UseAutomaticDocumentFeeder = true;
/// 	
///         // set complex module mode
///         aCoreSettings.CaptureDeviceSettings.SelectedColourMode = CaptureColourMode.ToneMapping;
///         
///         aCoreSettings.CaptureDeviceSettings.SelectedColourMode = CaptureColourMode.DetectBW;
/// 	
///         // scan
///         aCoreSettings.CaptureDeviceSettings.Scan();
/// 	
///         // close scanner
///         aCoreSettings.CaptureDeviceSettings.CloseDevice();
///      }
///   }
/// }
/// </code>
/// </example>
#endregion
{
    public partial class CapturePreferences : IXMLConvertable, ICloneable
    {
        /// <summary>
        /// Element and attribute names below form the persisted XML schema; renaming any of them
        /// makes settings written by earlier builds unreadable.
        /// </summary>
        private const string cstScanOptions = "ScanOptions";
        private const string cstSaveOptions = "SaveOptions";
        private const string cstImportSources = "ImportSources";
        private const string cstSource = "Source";
        #region fields

        /// <summary>
        /// When false, the SaveOptions element is skipped on import so the defaults set in the
        /// constructor stay in force.
        /// </summary>
        private bool loadSaveOptions = true;

        #region Scan Options

        /// <summary>
        /// When true the refresh the ui will just display thumbs instead of displaying all images when scanning.
        /// This will improve scanning performance.
        /// </summary>
        public bool UseRefreshEcoMode { get; set; }

        /// <summary>
        /// When true the UI will be minimized during the capture.
        /// </summary>
        public bool MinimizeDuringCapture { get; set; }

        /// <summary>
        /// When true select first page after scanning.
        /// </summary>
        public bool SelectFirstPage { get; set; }

        /// <summary>
        /// When true image files can be dropped to be imported.
        /// </summary>
        public bool AllowImageFileDrop { get; set; }

        /// <summary>
        /// Gets or sets the device UI closure mode.
        /// </summary>
        /// <value>
        /// The device UI closure mode.
        /// </value>
        public DeviceUIClosureMode DeviceUIClosureMode { get; set; }

        /// <summary>
        /// This variable contains the selected jpeq mage quality.
        /// Default value is 60.
        /// </summary>
        public Int64 JpegQuality { get; set; }

        /// <summary>
        /// Scanned images resolution (if not null) will be maximized (default: 0)
        /// </summary>
        /// <value>
        /// The maximum DPI.
        /// </value>
        public int MaxImageResolution { get; set; }

        /// <summary>
        /// This variable contains the number of pages to be scanned (Automatic Document Feed only).
        /// A MaxBatchCount value greater or equals to zero will enable a fixed scanning mode.
        /// If driver's UI is automatically displayed after scanning, the value can be changed in the UI.
        /// A MaxBatchCount value equals to -1 will set scanning in unlimited mode.
        /// Switching to Fixed or Unlimited mode is driver dependent.
        /// Default value is unlimited mode.
        /// </summary>
        public Int16 MaxBatchCount { get; set; }

        /// <summary>
        /// When true launch email client after save to email.
        /// </summary>
        public bool LaunchMailClient { get; set; }

        /// <summary>
        /// When true the capture device shows its own dialog.
        /// </summary>
        public bool ShowDeviceUI { get; set; }

        /// <summary>
        /// This variable contains the selected device model.
        /// </summary>
        public CaptureDeviceDescriptor CaptureDeviceDescriptor { get; set; }

        #endregion

        #region Save Options

        /// <summary>
        /// Gets or sets the fixed save config associated to the instance.
        /// </summary>
        /// <value>
        /// The fixed saved options.
        /// </value>
        public FixedSaveOptions FixedSavedOptions { get; set; }

        /// <summary>
        /// Gets the image source dynamic definition.
        /// This is needed as image locations can be set from files or directly from the flatbed.
        /// </summary>
        /// <value>
        /// The import source definition.
        /// </value>
        public ImportSourceDefinition ImportSourceDefinition { get; set; }

        /// <summary>
        /// Gets the save options definition.
        /// Replaces the m_extProperties with a well defined class.
        /// <remarks> It is left public for .NET consumers.</remarks>
        /// </summary>
        /// <value>
        /// The save options definition.
        /// </value>
        public SaveOptionsDefinition SaveOptionsDefinition { get; set; }

        #endregion

        #endregion

        /// <summary>
        /// Defaults here are what a freshly created or partially loaded configuration keeps:
        /// unlimited batch (-1), JPEG quality 60, no resolution cap (0).
        /// </summary>
        public CapturePreferences(IScanToPDF scanToPDFInstance, bool loadSaveOptions)
        {
            this.loadSaveOptions = loadSaveOptions;
            this.UseRefreshEcoMode = true;
            this.MinimizeDuringCapture = false;
            this.SelectFirstPage = false;
            this.DeviceUIClosureMode = DeviceUIClosureMode.AutomaticallyCloseAfterCapture;
            this.AllowImageFileDrop = true;
            this.LaunchMailClient = false;

            // JpegQuality is Int64, but import parses it with Convert.ToInt32, so stored values
            // outside the Int32 range are ignored and leave the current value.
            this.JpegQuality = 60;
            this.MaxImageResolution = 0;
            this.MaxBatchCount = -1;
            this.CaptureDeviceDescriptor = new CaptureDeviceDescriptor(scanToPDFInstance);
            FixedSavedOptions = new FixedSaveOptions();
            this.ImportSourceDefinition = new ImportSourceDefinition();
            this.SaveOptionsDefinition = new SaveOptionsDefinition();
        }

        #region IXMLConvertable

        /// <summary>
        /// Only ScanOptions and SaveOptions children are read; unknown children are ignored, and a
        /// missing element leaves the matching properties untouched.
        /// </summary>
        public void ImportFromXmlElement(XmlDocument doc, XmlElement element)
        {
            foreach (XmlNode aNode in element.ChildNodes)
            {
                if (aNode.LocalName == cstScanOptions)
                {
                    this.ImportScanOptionsFromXmlElement((XmlElement)aNode);
                }
                else if (aNode.LocalName == cstSaveOptions)
                {
                    if (loadSaveOptions)//load save options
                        ImportSaveOptionsFromXmlElement((XmlElement)aNode);
                }
            }
        }

        /// <summary>
        /// Produces one Scan element whose ScanOptions and SaveOptions children mirror what
        /// ImportFromXmlElement reads back.
        /// </summary>
        public XmlElement[] ExportToXmlElements(XmlDocument doc, XmlElement parentElement)
        {
            // The literal "Scan" has to stay equal to CoreSettings.cstScan, or LoadFromXMLFile
            // will not route this element back here.
            XmlElement docElement = doc.CreateElement("Scan");

            docElement.AppendChild(ExportScanOptionsToXmlElement(doc));
            docElement.AppendChild(ExportSaveOptionsToXmlElement(doc));
            return new XmlElement[] { docElement };
        }

        #endregion
        /// <summary>
        /// Mandatory attributes (maxBatchCount) are parsed without a guard, so a missing or
        /// malformed one throws out of the whole import; optional ones are wrapped so they fall
        /// back to the current value.
        /// </summary>
        void ImportScanOptionsFromXmlElement(XmlElement subElement)
        {
            // Int16.Parse accepts -1 to 32767 here as meaningful values; anything outside Int16
            // range throws.
            this.MaxBatchCount = Int16.Parse(subElement.Attributes["maxBatchCount"].InnerText);
            try
            {
                this.UseRefreshEcoMode = Boolean.Parse(subElement.Attributes["displayOnlyThumbsWhileScanning"].InnerText);
            }
            catch { }
            try
            {
                this.MinimizeDuringCapture = Boolean.Parse(subElement.Attributes["minimizeDuringCapture"].InnerText);
            }
            catch { }

            // The device descriptor reads its own attributes from this same element, so its
            // attribute names must not clash with the ones used here.
            this.CaptureDeviceDescriptor.ImportFromXmlElement(subElement);
            // Presence of a scanFolder attribute marks the older flat layout; otherwise sources
            // are read from the nested ImportSources/Source element.
            if (subElement.Attributes["scanFolder"] != null)
            {//old setting parsing
                this.ImportSourceDefinition.ImportFromXmlElementAttr(subElement);
            }
            else
            {//new one
                if (subElement != null)
                {
                    // Enumerating an XmlElement yields its child nodes; the cast in foreach throws
                    // if a non-element child such as a comment or text node is present.
                    foreach (XmlElement e in subElement)
                    {
                        if (e.Name == CapturePreferences.cstImportSources)
                        {
                            foreach (XmlElement e2 in e)
                            {
                                if (e2.Name == cstSource)
                                {
                                    this.ImportSourceDefinition.ImportFromXmlElement(e2);
                                    // Only the first Source under ImportSources is used; any
                                    // further Source elements are ignored.
                                    break;
                                }

                            }
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Always writes the nested ImportSources/Source layout, so a file loaded in the old
        /// scanFolder form is converted on the next save.
        /// </summary>
        XmlElement ExportScanOptionsToXmlElement(XmlDocument doc)
        {
            XmlAttribute attr;
            XmlElement scanElement = doc.CreateElement(cstScanOptions);

            attr = doc.CreateAttribute("maxBatchCount");
            attr.InnerText = MaxBatchCount.ToString();
            scanElement.Attributes.Append(attr);

            attr = doc.CreateAttribute("displayOnlyThumbsWhileScanning");
            attr.InnerText = UseRefreshEcoMode.ToString();
            scanElement.Attributes.Append(attr);

            attr = doc.CreateAttribute("minimizeDuringCapture");
            attr.InnerText = MinimizeDuringCapture.ToString();
            scanElement.Attributes.Append(attr);
            // Device descriptor attributes are added to the ScanOptions element itself, matching
            // the import call that reads them from the same element.
            this.CaptureDeviceDescriptor.ExportToXmlElement(doc, scanElement);
            XmlElement sources = doc.CreateElement(cstImportSources);
            XmlElement sourceElement = doc.CreateElement(cstSource);
            this.ImportSourceDefinition.ExportToXmlElement(doc, sourceElement);
            sources.AppendChild(sourceElement);
            scanElement.AppendChild(sources);
            return scanElement;
        }
        /// <summary>
        /// selectFirstPage, allowImageFileDrop and launchMailClient are required: a missing
        /// attribute throws a NullReferenceException, and the caller discards the rest of this
        /// element.
        /// </summary>
        void ImportSaveOptionsFromXmlElement(XmlElement subElement)
        {
            // Nested option objects are imported first, so they are applied even if a later
            // required attribute is missing.
            this.FixedSavedOptions.ImportFromXmlElement(subElement);
            this.SaveOptionsDefinition.ImportFromXmlElement(subElement);

            this.SelectFirstPage = Boolean.Parse(subElement.Attributes["selectFirstPage"].InnerText);
            try
            {
                DeviceUIClosureMode aDeviceUIClosureMode;
                // Case-insensitive parse; an unknown name leaves the current closure mode
                // unchanged instead of failing.
                if (Enum.TryParse(subElement.Attributes["deviceUIClosureMode"].InnerText, true, out aDeviceUIClosureMode))
                {
                    this.DeviceUIClosureMode = aDeviceUIClosureMode;
                }
            }
            catch { }
            this.AllowImageFileDrop = Boolean.Parse(subElement.Attributes["allowImageFileDrop"].InnerText);
            try
            {
                this.JpegQuality = Convert.ToInt32(subElement.Attributes["jpegQuality"].InnerText);
            }
            catch { }
            try
            {
                this.MaxImageResolution = Convert.ToInt32(subElement.Attributes["maxResolution"].InnerText);
            }
            catch { }
            this.LaunchMailClient = Boolean.Parse(subElement.Attributes["launchMailClient"].InnerText);
            bool showDeviceUI;
            if (subElement.Attributes["showDeviceUI"] != null && Boolean.TryParse(subElement.Attributes["showDeviceUI"].InnerText, out showDeviceUI))
                this.ShowDeviceUI = showDeviceUI;
        }
        /// <summary>
        /// Attribute set must stay in step with ImportSaveOptionsFromXmlElement, since some of
        /// these attributes are mandatory on reload.
        /// </summary>
        XmlElement ExportSaveOptionsToXmlElement(XmlDocument doc)
        {
            XmlAttribute attr;
            XmlElement pdfOptionsElement = doc.CreateElement(cstSaveOptions);

            this.FixedSavedOptions.ExportToXmlElement(doc, pdfOptionsElement);
            this.SaveOptionsDefinition.ExportToXmlElement(doc, pdfOptionsElement);

            attr = doc.CreateAttribute("selectFirstPage");
            attr.InnerText = this.SelectFirstPage.ToString();
            pdfOptionsElement.Attributes.Append(attr);

            attr = doc.CreateAttribute("deviceUIClosureMode");
            attr.InnerText = this.DeviceUIClosureMode.ToString();
            pdfOptionsElement.Attributes.Append(attr);

            attr = doc.CreateAttribute("allowImageFileDrop");
            attr.InnerText = this.AllowImageFileDrop.ToString();
            pdfOptionsElement.Attributes.Append(attr);

            attr = doc.CreateAttribute("jpegQuality");
            attr.InnerText = this.JpegQuality.ToString();
            pdfOptionsElement.Attributes.Append(attr);

            attr = doc.CreateAttribute("maxResolution");
            attr.InnerText = this.MaxImageResolution.ToString();
            pdfOptionsElement.Attributes.Append(attr);

            attr = doc.CreateAttribute("launchMailClient");
            attr.InnerText = this.LaunchMailClient.ToString();
            pdfOptionsElement.Attributes.Append(attr);

            attr = doc.CreateAttribute("showDeviceUI");
            attr.InnerText = this.ShowDeviceUI.ToString();
            pdfOptionsElement.Attributes.Append(attr);

            return pdfOptionsElement;
        }

        #region ICloneable Membres

        /// <summary>
        /// Shallow copy: the clone shares CaptureDeviceDescriptor, FixedSavedOptions,
        /// ImportSourceDefinition and SaveOptionsDefinition with the original, so editing one of
        /// these through either object affects both.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion ICloneable Membres

    }
}
