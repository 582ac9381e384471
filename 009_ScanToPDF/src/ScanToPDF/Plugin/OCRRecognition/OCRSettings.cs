/*
 * Holds the OCR plug-in's settings and moves them to and from one XML element whose attributes
 * carry each value. LoadFromXMLFile resets the defaults and then overlays what the file's root
 * element holds, returning false when the file is missing or cannot be parsed. SaveToXMLFile
 * writes a new document with that element as its root, creating the folder first if the file does
 * not exist yet. Some attributes are optional and keep their current values when unreadable, while
 * others must be present for an import to succeed. MaxWorkerThreads is neither loaded nor saved,
 * so it keeps its default of 5.
 */
using System;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.Globalization;

namespace ScanToPDF.Plugin.OCRRecognition
{
    public class OCRSettings:IPlugInSettings
    {
		#region Constants
		/// <summary>
		/// These are the element and attribute names in the saved file, so renaming one stops
		/// existing files from loading that value.
		/// </summary>
		const string STR_OCRSettings = "OCRSettings";
		const string STR_Active = "active";
		const string STR_Threshold = "threshold";
		const string STR_PerformOCRBefore = "performOCRBefore";
		const string STR_Optimisetextextraction = "optimisetextextraction";
		const string STR_MaxTimeToOCROnePage = "maxTimeToOCROnePage";
		const string STR_Visible = "visible";
		const string STR_Silent = "silent";
		#endregion

        #region Properties
        PlugInMain PlugInMain { get; set; }
        public bool Enabled { get; set; }

        /// <summary>
        /// Running unattended, a settings file that cannot be read gives way to the defaults.
        /// </summary>
        public bool CanBeDefaultedInUnattendedMode { get { return true; } }
        public bool VisibleOnUI { get; set; }
        public bool Silent { get; set; }
		public int MaxTimeToOCROnePage { get; set; }
		public bool OptimiseTextExtraction { get; set; }
        /// <summary>
        /// Stored under the performOCRBefore attribute.
        /// </summary>
        public EventTriggerId WaitTrigger { get; set; }
		public int MaxWorkerThreads { get; set; }
		public float Threshold { get; set; }
		#endregion

		#region Constructor Method

		public OCRSettings(PlugInMain plugInMain)
		{
            PlugInMain = plugInMain;
            SetDefaults();
		}

		#endregion

        #region Public methods
        /// <summary>
        /// The new instance shares the same plug-in host and starts from the defaults.
        /// </summary>
        public IPlugInSettings Create()
        {
            return new OCRSettings(PlugInMain);
        }
        /// <summary>
        /// Enabled, Silent and VisibleOnUI are not touched here, so a reload keeps their previous
        /// values unless the file sets them.
        /// </summary>
        public void SetDefaults()
        {
				WaitTrigger = EventTriggerId.eTriggerAfterBatchScan;
				MaxTimeToOCROnePage = 60;
				OptimiseTextExtraction = false;
				MaxWorkerThreads = 5;
				Threshold = 0.6f;
        }
        public bool LoadFromXMLFile(string xmlFilePath)
        {
            Trace.WriteLineIf(PlugInMain.ScanToPDFInstance.TraceSwitch.TraceVerbose,
                String.Format("[{0}] xmlFile: {1}", PlugInMain.Name, xmlFilePath));
            // Resetting first stops values from an earlier load from leaking into a file that
            // omits optional attributes.
            SetDefaults();
            XmlDocument doc = new XmlDocument();


            try
            {
                // A missing file returns false after the defaults have been applied, without
                // throwing.
                if (File.Exists(xmlFilePath))
                {
                    doc.Load(xmlFilePath);
                    XmlElement root = doc.DocumentElement;
                    // An exception inside the import is caught below and returns false. Properties
                    // set before the failing attribute keep their new values.
                    ImportFromXmlElement(root);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(PlugInMain.ScanToPDFInstance.TraceSwitch.TraceError,
                    String.Format("[{0}]  An unhandled exception has been thrown by trying to load file: {1}\n{2}",
                    PlugInMain.Name, xmlFilePath, ex.Message));
            }

            return false;
        }
        public bool SaveToXMLFile(string xmlFilePath)
        {
            FileInfo itemFileInfo = new FileInfo(xmlFilePath);
            // The folder is created only when the file does not exist yet. A failure there is
            // ignored, and the later Save then fails and returns false.
            if (!itemFileInfo.Exists)
            {
                try
                {
                    Trace.WriteLineIf(PlugInMain.ScanToPDFInstance.TraceSwitch.TraceVerbose,
                        String.Format("[{0}] creating: {1}", PlugInMain.Name, itemFileInfo.DirectoryName));
                    Directory.CreateDirectory(itemFileInfo.DirectoryName);
                }
                catch { }
            }


            XmlDocument doc = new XmlDocument();
            XmlElement root = ExportToXmlElement(doc);


            // Making the element the document root lets LoadFromXMLFile read it back through
            // DocumentElement.
            doc.AppendChild(root);

            try
            {
                Trace.WriteLineIf(PlugInMain.ScanToPDFInstance.TraceSwitch.TraceVerbose,
                    String.Format("[{0}] saving: {1}", PlugInMain.Name, xmlFilePath));
                doc.Save(xmlFilePath);
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(PlugInMain.ScanToPDFInstance.TraceSwitch.TraceError,
                    String.Format("[{0}]  An unhandled exception has been thrown by trying to save file: {1}\n{2}",
                    PlugInMain.Name, xmlFilePath, ex.Message));
            }
            return false;
        }
        public void ImportFromXmlElement(XmlElement element)
        {
            // If the attribute is missing, the indexer returns null and the resulting exception is
            // swallowed, so Enabled keeps its value.
            try
            {Enabled = bool.Parse(element.Attributes[STR_Active].InnerText);}catch{}
            // Silent, visible and maxTimeToOCROnePage are required. A missing or unparsable
            // attribute throws to the caller, and LoadFromXMLFile turns that into false.
            Silent = bool.Parse(element.Attributes[STR_Silent].InnerText);
            VisibleOnUI = bool.Parse(element.Attributes[STR_Visible].InnerText);
            MaxTimeToOCROnePage = 60;
            // Convert.ToInt32 parses with the current culture, and text such as "abc" throws a
            // FormatException.
            MaxTimeToOCROnePage = Convert.ToInt32(element.Attributes[STR_MaxTimeToOCROnePage].InnerText);
            try
            {OptimiseTextExtraction = bool.Parse(element.Attributes[STR_Optimisetextextraction].InnerText);}catch{}
			try
			{
				// The attribute must hold an EventTriggerId name, as ExportToXmlElement writes it.
				// An unknown name leaves the default trigger.
				WaitTrigger = (EventTriggerId)Enum.Parse(typeof(EventTriggerId), element.Attributes[STR_PerformOCRBefore].InnerText);
			}
			catch{}
            // Parsing with the invariant culture matches how the value is written, so "0.6"
            // round-trips even under a locale that uses a decimal comma.
            try
            { Threshold = float.Parse(element.Attributes[STR_Threshold].InnerText, NumberStyles.Float, CultureInfo.InvariantCulture); }
            catch { }
        }
        public XmlElement ExportToXmlElement(XmlDocument doc)
        {
            XmlElement xmlElement = doc.CreateElement(STR_OCRSettings);

            XmlAttribute xmlAttribute = doc.CreateAttribute(STR_Active);
            // bool.ToString writes "True" or "False", which bool.Parse accepts on import.
            xmlAttribute.InnerText = Enabled.ToString();
            xmlElement.Attributes.Append(xmlAttribute);


            xmlAttribute = doc.CreateAttribute(STR_Silent);
            xmlAttribute.InnerText = Silent.ToString();
            xmlElement.Attributes.Append(xmlAttribute);

            xmlAttribute = doc.CreateAttribute(STR_Visible);
            xmlAttribute.InnerText = VisibleOnUI.ToString();
            xmlElement.Attributes.Append(xmlAttribute);

            xmlAttribute = doc.CreateAttribute(STR_MaxTimeToOCROnePage);
            xmlAttribute.InnerText = MaxTimeToOCROnePage.ToString();
            xmlElement.Attributes.Append(xmlAttribute);

            xmlAttribute = doc.CreateAttribute(STR_Optimisetextextraction);
            xmlAttribute.InnerText = OptimiseTextExtraction.ToString();
            xmlElement.Attributes.Append(xmlAttribute);

			xmlAttribute = doc.CreateAttribute(STR_PerformOCRBefore);
            // The enum is written by name, which is the form Enum.Parse reads back.
            xmlAttribute.InnerText = WaitTrigger.ToString();
            xmlElement.Attributes.Append(xmlAttribute);

            xmlAttribute = doc.CreateAttribute(STR_Threshold);
            xmlAttribute.InnerText = Threshold.ToString(CultureInfo.InvariantCulture);
            xmlElement.Attributes.Append(xmlAttribute);

            return xmlElement;
        }
        #endregion
    }
}
