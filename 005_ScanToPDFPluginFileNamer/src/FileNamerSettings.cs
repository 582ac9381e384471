/*
 * Holds the FileNamer plugin's settings and moves them to and from an XML file. The settings are a
 * primary and an alternate FileNamer, a counter with an automatic-reset range, and a few values
 * kept only from loading. The constructor calls SetDefaults, so every member has a value before
 * any load, and a load overwrites only what the file supplies. Loading sends each child of the
 * root element to the matching FileNamer or counter field by element name. Saving builds a
 * DocumentDef root with Destination, DestinationError and Counter children in that order.
 */
using System;
using System.IO;
using System.Xml;

using Vallator.Core;

namespace ScanToPDF.Plugin.FileNamer
{
    /// <summary>
    /// Represents user settings for the FileNamer plugin
    /// </summary>
    public class FileNamerSettings : IPlugInSettings
    {
        /// <summary>
        /// Element names compared with LocalName in ImportFromXmlElement and created by
        /// ExportToXmlElement; the name of the root element itself is not checked on load.
        /// </summary>
        private const string cstDocumentType = "DocumentType";
        private const string cstDocumentDef = "DocumentDef";
        private const string cstDestination = "Destination";
        private const string cstDestinationError = "DestinationError";
        private const string cstFile = "File";
        private const string cstCounter = "Counter";

        internal PlugInMain PlugInMain { get; private set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// Running unattended, a settings file that cannot be read gives way to the defaults.
        /// </summary>
        public bool CanBeDefaultedInUnattendedMode { get { return true; } }

        internal FileNamer FileNamer { get; private set; }

        internal bool UseAltFileNamer { get; set; }

        internal FileNamer FileNamerAlt { get; private set; }

        /// <summary>
        /// Set only from the Destination and File elements on load; these initial values stand when
        /// the attributes are absent or fail to parse.
        /// </summary>
        private AppendChoice tmpAppendChoice = AppendChoice.InsertAtEnd;

        private bool tmpShowAppendChoiceDialog = true;

        private string tmpFileFormat = string.Empty;

        /// <summary>
        /// Saved as the Counter element's value attribute and reset to 0 by SetDefaults.
        /// </summary>
        internal long IncrementValue { get; set; }

        /// <summary>
        /// Saved as the Counter element's reset, min and max attributes; the default maximum of
        /// 9999999999 is above the int range, which is why these are long.
        /// </summary>
        internal bool AutomaticReset { get; set; }
        internal long AutomaticResetMin { get; set; }
        internal long AutomaticResetMax { get; set; }

        /// <param name="plugInMain">the communication interface to the main ScanToPDF instance</param>
        public FileNamerSettings(PlugInMain plugInMain)
        {
            // Assigned before SetDefaults so that this object, handed to both FileNamer
            // constructors there, already carries PlugInMain.
            this.PlugInMain = plugInMain;
            this.SetDefaults();
        }

        #region IPlugInSettings Members

        /// <returns>an initiated plug-in instance</returns>
        public IPlugInSettings Create()
        {
            // Gives a fresh instance with default values that shares the same PlugInMain; the
            // current settings are not copied.
            return new FileNamerSettings(this.PlugInMain);
        }

        /// <summary>
        /// Default application settings
        /// </summary>
        public void SetDefaults()
        {
            this.AutomaticReset = false;
            this.AutomaticResetMin = 0;
            this.AutomaticResetMax = 9999999999;

            this.IncrementValue = 0;

            // Both namers are replaced with new instances, which discards any state the previous
            // ones held.
            this.FileNamer = new FileNamer(this);
            this.UseAltFileNamer = false;
            this.FileNamerAlt = new FileNamer(this);
        }

        /// <summary>
        /// Load application settings from XML file.
        /// </summary>
        /// <param name="xmlFilePath">Path om the XML file.</param>
        /// <returns>True, if XML file could be loaded successfully. False, if an error occured during load process.</returns>
        public bool LoadFromXMLFile(string xmlFilePath)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external references such as a DTD named in the file are not
            // fetched while loading.
            doc.XmlResolver = null;
            bool returnValue;

            try
            {
                // A missing file counts as success and leaves the current values in place; the
                // FileNotFoundException catch covers a file that disappears between the check and
                // Load. Only other failures, such as malformed XML, return false, and they are
                // traced first.
                if (File.Exists(xmlFilePath))
                {
                    doc.Load(xmlFilePath);
                    XmlElement tmpList = doc.DocumentElement;
                    this.ImportFromXmlElement(tmpList);
                }
                returnValue = true;
            }
            catch (FileNotFoundException)
            {
                returnValue = true;
            }
            catch (System.Exception exp)
            {
                returnValue = false;
                System.Diagnostics.Trace.WriteLineIf(this.PlugInMain.ScanToPDFInstance.TraceSwitch.TraceError, "[FileNamer] An unhandled exception has been thrown by trying to load file " + xmlFilePath + "\n" + exp.Message);
            }

            return returnValue;
        }

        /// <summary>
        /// Save application settings to XML file
        /// </summary>
        /// <param name="xmlFilePath">Path and filename for exporting to XML file.</param>
        /// <returns>True, if XML file could be created successfully. False, if an error occured during create process.</returns>
        public bool SaveToXMLFile(string xmlFilePath)
        {
            XmlDocument doc = new XmlDocument();
            System.IO.FileInfo fileInfo = new FileInfo(xmlFilePath);
            // Creates the parent directory only when the target file does not exist yet; a failure
            // here is ignored, and the Save below reports the problem instead.
            if (!fileInfo.Exists)
            {
                try
                {
                    System.Diagnostics.Trace.WriteLineIf(this.PlugInMain.ScanToPDFInstance.TraceSwitch.TraceVerbose, String.Format("[{0}] creating: {1}", this.PlugInMain.Name, fileInfo.DirectoryName));
                    System.IO.Directory.CreateDirectory(fileInfo.DirectoryName);
                }
                catch
                {
                }
            }

            // If the export throws, the error is swallowed and the document is saved without that
            // root element.
            try
            {
                XmlElement root = this.ExportToXmlElement(doc);
                doc.AppendChild(root);
            }
            catch
            {
            }

            try
            {
                doc.Save(xmlFilePath);
            }
            catch
            {
                // The localised Error.XMLFileAccess text is a format string that receives the file
                // path as its first argument; the user sees it in an error box.
                string errorMessage = this.PlugInMain.ScanToPDFInstance.Localiser.ResourceString("Error.XMLFileAccess");
                errorMessage = String.Format(errorMessage, xmlFilePath);
                this.PlugInMain.ScanToPDFInstance.ScanToPDFUI.MessageBoxError(errorMessage);
                return false;
            }
            return true;
        }

        private void ImportFromXmlElement(XmlElement element)
        {
            if (element != null)
            {
                // Unknown children are skipped, and a repeated element overwrites the values of an
                // earlier one. Each read has its own try, so a missing attribute makes
                // Attributes[...] null and the value keeps its prior setting. For example,
                // <Counter value="5"/> sets IncrementValue to 5 and leaves the reset fields
                // unchanged.
                foreach (XmlNode node in element.ChildNodes)
                {
                    if (node.LocalName == cstDestination)
                    {
                        try { this.FileNamer.ImportFromXmlElement((XmlElement)node); }
                        catch { }
                        try
                        {
                            // Both attributes share one try, so if appendchoice is missing or
                            // invalid, showappendchoicedialog is not read either.
                            this.tmpAppendChoice = (AppendChoice)EnumHelper.GetInternalValueFromText(typeof(AppendChoice), node.Attributes["appendchoice"].InnerText);
                            this.tmpShowAppendChoiceDialog = Convert.ToBoolean(node.Attributes["showappendchoicedialog"].InnerText);
                        }
                        catch
                        {
                        }
                    }
                    else if (node.LocalName == cstFile)
                    {
                        try
                        {
                            // Only the File element's format attribute is read, into
                            // tmpFileFormat.
                            this.tmpFileFormat = Convert.ToString(node.Attributes["format"].InnerText);
                        }
                        catch
                        {
                        }
                    }
                    else if (node.LocalName == cstDestinationError)
                    {
                        try { this.FileNamerAlt.ImportFromXmlElement((XmlElement)node); }
                        catch { }
                    }
                    else if (node.LocalName == cstCounter)
                    {
                        try
                        {
                            this.IncrementValue = Convert.ToInt64(node.Attributes["value"].InnerText);
                            System.Diagnostics.Trace.WriteLineIf(this.PlugInMain.ScanToPDFInstance.TraceSwitch.TraceVerbose, "[FileNamer] load Counter value=" + this.IncrementValue);
                        }
                        catch
                        { }
                        // The reset, min and max values are assigned in sequence inside one try,
                        // so a failure stops the later ones only. For example, reset="True"
                        // min="x" sets AutomaticReset to true but keeps the old minimum and
                        // maximum.
                        try
                        {
                            this.AutomaticReset = Convert.ToBoolean(node.Attributes["reset"].InnerText);
                            System.Diagnostics.Trace.WriteLineIf(this.PlugInMain.ScanToPDFInstance.TraceSwitch.TraceVerbose, "[FileNamer] load reset value=" + this.AutomaticReset);
                            this.AutomaticResetMin = Convert.ToInt64(node.Attributes["min"].InnerText);
                            System.Diagnostics.Trace.WriteLineIf(this.PlugInMain.ScanToPDFInstance.TraceSwitch.TraceVerbose, "[FileNamer] load min value=" + this.AutomaticResetMin);
                            this.AutomaticResetMax = Convert.ToInt64(node.Attributes["max"].InnerText);
                            System.Diagnostics.Trace.WriteLineIf(this.PlugInMain.ScanToPDFInstance.TraceSwitch.TraceVerbose, "[FileNamer] load max value=" + this.AutomaticResetMax);
                        }
                        catch
                        { }
                    }
                }
            }
        }

        private XmlElement ExportToXmlElement(XmlDocument doc)
        {
            // Each FileNamer writes its own content into the empty element it is given before that
            // element is attached to the root.
            XmlElement root = doc.CreateElement(cstDocumentDef);

            XmlElement child = doc.CreateElement(cstDestination);
            this.FileNamer.ExportToXmlElement(doc, child);
            root.AppendChild(child);
            child = doc.CreateElement(cstDestinationError);
            this.FileNamerAlt.ExportToXmlElement(doc, child);
            root.AppendChild(child);

            System.Diagnostics.Trace.WriteLineIf(this.PlugInMain.ScanToPDFInstance.TraceSwitch.TraceVerbose, "[FileNamer] save Counter=" + this.IncrementValue);
            child = doc.CreateElement(cstCounter);
            XmlAttribute at = doc.CreateAttribute("value");
            at.InnerText = this.IncrementValue.ToString();
            child.Attributes.Append(at);
            at = doc.CreateAttribute("reset");
            // bool.ToString writes "True" or "False", which Convert.ToBoolean accepts when the
            // file is loaded again.
            at.InnerText = this.AutomaticReset.ToString();
            child.Attributes.Append(at);
            at = doc.CreateAttribute("min");
            at.InnerText = this.AutomaticResetMin.ToString();
            child.Attributes.Append(at);
            at = doc.CreateAttribute("max");
            at.InnerText = this.AutomaticResetMax.ToString();
            child.Attributes.Append(at);
            root.AppendChild(child);

            return root;
        }
        #endregion
    }
}
