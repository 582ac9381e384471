/*
 * Base plug-in settings that store a single Enabled flag as the "active" attribute on an XML root
 * element named after the master's InternalName. LoadFromXMLFile resets to defaults, then reads
 * the file through ImportFromXmlElement. SaveToXMLFile builds a fresh document, lets
 * ExportToXmlElements decorate the root and supply child elements, and writes it out. Failures are
 * traced rather than thrown, and both file methods return a success flag. The defaults, import,
 * export and Create members are virtual, so derived settings can add fields to the same flow.
 */
using System;
using System.IO;
using System.Xml;
using Vallator;

namespace ScanToPDF.Plugin
{
    public class ScanToPDFPlugInSettings<MASTER, TRACER> : IPlugInSettings, IXMLConvertable
        where MASTER : IInternalNamed
        where TRACER : ITracer
    {
        const string STR_Enabled = "active";

        /// <summary>
        /// This says if the Plugin is active
        /// </summary>
        public virtual bool Enabled { get; set; }

        public bool CanBeDefaultedInUnattendedMode { get; set; }
        public bool CanBeSavedInUnattendedMode { get; set; }


        #region Properties usually set by constructor

        protected IScanToPDF ScanToPDFInstance { get; private set; }
        public MASTER MasterInstance { get; private set; }
        protected internal TRACER Tracer { get; private set; }

        #endregion

        public ScanToPDFPlugInSettings(IScanToPDF scanToPDFInstance, MASTER masterInstance, TRACER tracer)
        {
            ScanToPDFInstance = scanToPDFInstance;
            MasterInstance = masterInstance;
            Tracer = tracer;
        }

        /// <summary>
        /// The new instance shares the same instance, master and tracer references, but none of
        /// this instance's property values are copied.
        /// </summary>
        public virtual IPlugInSettings Create()
        {
            return new ScanToPDFPlugInSettings<MASTER, TRACER>(ScanToPDFInstance, MasterInstance, Tracer);
        }

        public virtual void SetDefaults()
        {
            Enabled = false;
            CanBeDefaultedInUnattendedMode = true;
            CanBeSavedInUnattendedMode = false;
        }

        public virtual bool LoadFromXMLFile(string xmlFilePath)
        {
            // Defaults are applied first, so a missing or unreadable file still leaves a defined
            // state.
            SetDefaults();
            if (File.Exists(xmlFilePath))
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched.
                doc.XmlResolver = null;
                try
                {
                    doc.Load(xmlFilePath);
                    XmlElement root = doc.DocumentElement;
                    ImportFromXmlElement(doc, root);
                    return true;
                }
                catch (Exception e)
                {
                    if (Tracer.TraceSwitch.TraceError)
                        Tracer.WriteLine(MasterInstance.InternalName,
                                   string.Format("An unhandled exception has been thrown by trying to load file: {0}\n{1}", xmlFilePath, e.Message));
                }
            }
            return false;
        }

        public virtual bool SaveToXMLFile(string xmlFilePath)
        {
            // Running as a service without save permission writes nothing but still returns true,
            // so callers treat the settings as saved.
            if (ScanToPDFInstance.IsService && !this.CanBeSavedInUnattendedMode)
                return true;

            // A null or empty path returns false without tracing.
            if (!string.IsNullOrEmpty(xmlFilePath))
            {
                var fi = new FileInfo(xmlFilePath);
                // An existing read-only file is left untouched, and the call returns false.
                if (fi.Exists && fi.IsReadOnly)
                {
                    if (Tracer.TraceSwitch.TraceInfo)
                        Tracer.WriteLine(MasterInstance.InternalName,
                                   string.Format("Skip attempt to save file: '{0}' - File is read-only", xmlFilePath));
                }
                else
                {
                    if (!fi.Exists)
                        try
                        {
                            if (Tracer.TraceSwitch.TraceVerbose)
                                Tracer.WriteLine(MasterInstance.InternalName,
                                       string.Format("Creating: {0}", fi.DirectoryName));
                            // Directory creation errors are ignored; if the folder still doesn't
                            // exist, the Save below fails and is traced.
                            Directory.CreateDirectory(fi.DirectoryName);
                        }
                        catch { }

                    XmlDocument doc = new XmlDocument();
                    // The root is named from InternalName plus "Settings", e.g. "ScanSettings" for
                    // an InternalName of "Scan".
                    XmlElement root = doc.CreateElement(MasterInstance.InternalName + "Settings");
                    doc.AppendChild(root);
                    var elements = ExportToXmlElements(doc, root);
                    // A null result means the export put everything on the root itself, as the
                    // base implementation does.
                    if (elements != null)
                    {
                        foreach (XmlElement element in elements)
                            root.AppendChild(element);
                    }
                    try
                    {
                        if (Tracer.TraceSwitch.TraceVerbose)
                            Tracer.WriteLine(MasterInstance.InternalName,
                                   string.Format("saving: {0}", xmlFilePath));
                        doc.Save(xmlFilePath);
                        return true;
                    }
                    catch (Exception e)
                    {
                        if (Tracer.TraceSwitch.TraceError)
                            Tracer.WriteLine(MasterInstance.InternalName,
                                   string.Format("An unhandled exception has been thrown by trying to save file: {0}\n{1}", xmlFilePath, e.Message));
                    }
                }
            }
            return false;
        }

        public virtual void ImportFromXmlElement(XmlDocument doc, XmlElement element)
        {
            try
            {
                // A missing "active" attribute, or a value bool.Parse rejects, throws and is
                // swallowed, so Enabled keeps its current value, which is false after
                // LoadFromXMLFile's reset.
                Enabled = bool.Parse(element.Attributes[STR_Enabled].InnerText);
            }
            catch { }
        }

        public virtual XmlElement[] ExportToXmlElements(XmlDocument doc, XmlElement parentElement)
        {
            XmlAttribute aEnabled = doc.CreateAttribute(STR_Enabled);
            // Written as "True" or "False", which bool.Parse in ImportFromXmlElement reads back.
            aEnabled.InnerText = Enabled.ToString();
            parentElement.Attributes.Append(aEnabled);
            // Null tells SaveToXMLFile there are no child elements to append.
            return null;
        }
    }
}
