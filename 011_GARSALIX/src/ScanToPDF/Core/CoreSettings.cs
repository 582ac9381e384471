using System;
using System.Xml;
using Vallator;
using Vallator.Capture;
using Vallator.ToolKit.PDF;
using ScanToPDF.Plugin;

namespace ScanToPDF.Core
#region Documenentation
/// <summary>
/// The <see cref="CoreSettings"/> class contains scanning options for the ScanToPDF components.
/// </summary>
/// <example>
/// <code>
/// using System;
/// using System.Collections.Generic;
/// using System.Text;
/// using ScanToPDF.Plugin;
/// 
/// namespace ScanToPDFApp
/// {
///    public class MyScanToPDFApp
///    {
///      public static void Main(string[] args)
///      {
///         // Create a ScanToPDF UI instance.
///         // When scanToPDFUI is nulland OpenDeviceFromName is called with  requireDriverSettings = true ,VirtualDevice UI won't be displayed.
///         ScanToPDFMainForm scanToPDFUI = new ScanToPDFMainForm();
/// 		
///         // Create scanning options and load config file.
///         CoreSettings aCoreSettings = new CoreSettings(scanToPDFUI);
///         aCoreSettings.LoadFromXMLFile(@".\MyConfigFile.xml"); // make sur you have a valid config file
/// 	
///         // set device to scan.
///         aCoreSettings.CaptureDeviceSettings.OpenDeviceFromName(aCoreSettings.CapturePreferences.DeviceName, requireDriverSettings);
///
///         // enable ADF feeder.
///         aCoreSettings.CaptureDeviceSettings.UseAutomaticDocumentFeeder = true;
/// 	
///         // set scanner to tone mapping mode.
///         aCoreSettings.CaptureDeviceSettings.SelectedPixelType = PixelType.ToneMapping;
/// 	
///         // set scanner to detect BW mode.
///         aCoreSettings.CaptureDeviceSettings.SelectedPixelType = PixelType.DetectBW;
/// 	
///         // scan.
///         aCoreSettings.CaptureDeviceSettings.Scan();
/// 	
///         // close scanner.
///         aCoreSettings.CaptureDeviceSettings.CloseDevice();
///      }
///   }
/// }
/// </code>
/// </example>
#endregion
{
    /// <summary>
    /// Aggregates the four settings groups and maps each one to a top-level element of the
    /// configuration file.
    /// </summary>
    public class CoreSettings : ICloneable
    {
        private IScanToPDF scanToPDFinstance { get; set; }
        internal const string cstScan = "Scan";
        internal const string cstDocument = "PDFDocument";
        internal const string cstUser = "User";
        public const string cstTwain = "Twain";

        #region Capture Options

        /// <summary>
        /// Gets or sets the capture options.
        /// <remarks> There is no ICloneable interface as <see cref="Vallator.Capture.CaptureDeviceSettings"/> cannot be clonable.</remarks>
        /// </summary>
        /// <value>A <see cref="ScanToPDF.Core.CapturePreferences"/> object.</value>
        public CapturePreferences CapturePreferences { get; private set; }

        #endregion

        #region PDF Options

        /// <summary>
        /// Gets or sets the PDF options.
        /// </summary>
        /// <value>A <see cref="Vallator.ToolKit.PDF.PDFPreferences"/> object.</value>
        public PDFPreferences PDFPreferences { get; private set; }

        #endregion

        #region User Settings

        /// <summary>
        /// Gets or sets the User options.
        /// </summary>
        /// <value>A <see cref="UserSettings"/> object.</value>
        public UserSettings UserSettings { get; private set; }

        #endregion

        #region Sane Options

        /// <summary>
        /// Gets or sets the Device options.
        /// <remarks> There is no ICloneable interface as <see cref="Vallator.Capture.CaptureDeviceSettings"/> cannot be clonable.</remarks>
        /// </summary>
        /// <value>A <see cref="Vallator.Capture.CaptureDeviceSettings"/> object.</value>
        public CaptureDeviceSettings CaptureDeviceSettings { get; private set; }

        #endregion

        public CoreSettings(IScanToPDF scanToPDFinstance)
        {
            this.scanToPDFinstance = scanToPDFinstance;
            // Save options are not loaded in scan-to-email mode, so that mode keeps its
            // constructor defaults whatever the file contains.
            this.CapturePreferences = new CapturePreferences(scanToPDFinstance, !scanToPDFinstance.IsScanToEmail);
            PDFPreferences = new PDFPreferences();
            this.UserSettings = new UserSettings();
            this.CaptureDeviceSettings = new CaptureDeviceSettings(scanToPDFinstance);
        }

        /// <summary>
        /// Load errors are only traced; a missing or invalid file leaves device defaults applied
        /// and all other settings at their current values.
        /// </summary>
        public void LoadFromXMLFile(string xmlFilePath)
        {
            XmlDocument oXmlFile = new XmlDocument();
            // A null resolver stops the document from fetching external DTDs or entities while it
            // is parsed.
            oXmlFile.XmlResolver = null;
            try
            {
                oXmlFile.Load(xmlFilePath);
            }
            catch (Exception extraErr)
            {
                if (scanToPDFinstance.TraceSwitch.TraceError)
                {
                    scanToPDFinstance.WriteLine(String.Format("An exception has been thrown by trying to load file {0}\n{1}", xmlFilePath, extraErr.Message));
                }
            }
            // Device defaults are reset before parsing, so a file without a Twain element still
            // starts from defaults and not from the previous device state.
            CaptureDeviceSettings.SetDefaults();
            if (oXmlFile.DocumentElement == null)
                return;
            foreach (XmlNode rootNode in oXmlFile.DocumentElement.ChildNodes)
            {
                // Each top-level section is isolated: an exception in one section is swallowed so
                // the remaining sections still load, but that section may be left partially
                // applied.
                try
                {
                    if (rootNode.LocalName == cstScan)
                    {
                        this.CapturePreferences.ImportFromXmlElement(oXmlFile, (XmlElement)rootNode);
                    }
                    else if (rootNode.LocalName == cstDocument)
                    {
                        this.PDFPreferences.ImportFromXmlElement(oXmlFile, (XmlElement)rootNode);
                    }
                    else if (rootNode.LocalName == cstUser)
                    {
                        this.UserSettings.ImportFromXmlElement(oXmlFile, (XmlElement)rootNode);
                    }
                    else if (rootNode.LocalName == cstTwain)
                    {
                        CaptureDeviceSettings.ImportFromXmlElement(oXmlFile, (XmlElement)rootNode);
                    }
                }
                catch
                {
                }
            }
        }

        public void SaveToXMLFile(string xmlFilePath)
        {
            XmlDocument oXmlFile = new XmlDocument();

            // The root element is named after the product; loading ignores the root name and only
            // looks at its children.
            XmlElement root = oXmlFile.CreateElement(scanToPDFinstance.VallatorProductName);
            oXmlFile.AppendChild(root);
            XmlElement[] config;

            config = this.CapturePreferences.ExportToXmlElements(oXmlFile, root);
            FlushElements(oXmlFile, config);

            config = this.PDFPreferences.ExportToXmlElements(oXmlFile, root);
            FlushElements(oXmlFile, config);

            config = this.UserSettings.ExportToXmlElements(oXmlFile, root);
            FlushElements(oXmlFile, config);

            // Section order in the file follows these calls; loading does not depend on that
            // order.
            config = this.CaptureDeviceSettings.ExportToXmlElements(oXmlFile, root);
            FlushElements(oXmlFile, config);

            oXmlFile.Save(xmlFilePath);
            oXmlFile.Save(xmlFilePath);
        }

        /// <summary>
        /// Appends exported elements under the document root and returns how many were added; a
        /// null array adds nothing and returns 0.
        /// </summary>
        int FlushElements(XmlDocument doc, XmlElement[] elements)
        {
            int count = 0;
            if (elements != null)
            {
                foreach (XmlElement e in elements)
                {
                    doc.DocumentElement.AppendChild(e);
                    count++;
                }
            }
            return count;
        }

        #region ICloneable Membres

        public object Clone()
        {
            // Each settings group is cloned explicitly so the copy does not share the groups with
            // the original; how deep each group's own Clone goes is up to that group.
            CoreSettings aClone = (CoreSettings)this.MemberwiseClone();
            aClone.CapturePreferences = (CapturePreferences)this.CapturePreferences.Clone();
            aClone.PDFPreferences = (PDFPreferences)this.PDFPreferences.Clone();
            aClone.UserSettings = (UserSettings)this.UserSettings.Clone();
            aClone.CaptureDeviceSettings = (CaptureDeviceSettings)this.CaptureDeviceSettings.Clone();
            return aClone;
        }

        #endregion ICloneable Membres
    }


}
