/*
 * Holds the settings for one folder that files are imported from: the folder, the FileCompareMode
 * and direction used to order its files, a filter, whether subfolders are included, and a file
 * limit. An instance starts either with defaults or as a copy of another, and Clone goes through
 * the copy constructor. Settings are read from XML in two layouts, one with attributes on a single
 * element and one with a child element per setting. They are written back only in the
 * child-element layout, through either an XmlDocument or an XmlWriter.
 */
using System;
using System.Xml;
using ScanToPDF.Core;

namespace ScanToPDF
{
    public class ImportSourceDefinition : ICloneable
    {
        #region Public Properties
        public string Folder { get; set; }
        /// <summary>
        /// With the default None, FileComparer.Compare returns 0 for every pair of files, so all
        /// files compare as equal.
        /// </summary>
        public FileCompareMode FileSortMode { get; set; }
        public bool AscendingSort { get; set; }
        public string FileFilter { get; set; }
        public bool ImportSubFolders { get; set; }
        public int MaxNumberOfFilesToImport { get; set; }
        #endregion

        #region Public Functions
        public ImportSourceDefinition()
        {
            SetDefaults();
        }

        public ImportSourceDefinition(ImportSourceDefinition importSourceDefinition)
        {
            Set(importSourceDefinition);
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Copies all six settings from the given instance; a null argument throws
        /// NullReferenceException.
        /// </summary>
        public void Set(ImportSourceDefinition importSourceDefinition)
        {
            Folder = importSourceDefinition.Folder;
            FileSortMode = importSourceDefinition.FileSortMode;
            AscendingSort = importSourceDefinition.AscendingSort;
            FileFilter = importSourceDefinition.FileFilter;
            ImportSubFolders = importSourceDefinition.ImportSubFolders;
            MaxNumberOfFilesToImport = importSourceDefinition.MaxNumberOfFilesToImport;
        }

        public void SetDefaults()
        {
            Folder = String.Empty;
            FileSortMode = FileCompareMode.None;
            AscendingSort = true;
            MaxNumberOfFilesToImport = 0;
            FileFilter = String.Empty;
            ImportSubFolders = false;
        }

        public object Clone()
        {
            return new ImportSourceDefinition(this);
        }

        #endregion

        #region XML Serialization
        /// <summary>
        /// Each attribute is looked up by name, so a missing one yields null and reading its
        /// InnerText throws, leaving the settings already read in place.
        /// </summary>
        public void ImportFromXmlElementAttr(XmlElement subElement)
        {
            Folder = subElement.Attributes["scanFolder"].InnerText;
            // An unknown or misspelled sort mode is ignored, and FileSortMode keeps the value it
            // had before the call.
            try
            {
                FileSortMode = (FileCompareMode)Enum.Parse(typeof(FileCompareMode), subElement.Attributes["scanFileSortMode"].InnerText);
            }
            catch
            {
                
            }
            AscendingSort = Boolean.Parse(subElement.Attributes["scanFileSortAscending"].InnerText);
            FileFilter = subElement.Attributes["fileFilter"].InnerText;
            ImportSubFolders = Boolean.Parse(subElement.Attributes["importSubFolders"].InnerText);
            // short.Parse accepts only -32768 to 32767, so a value such as 40000 throws
            // OverflowException even though the property is an int.
            MaxNumberOfFilesToImport = short.Parse(subElement.Attributes["maxNumberOfFilesToImport"].InnerText);
        }

        public void ImportFromXmlElement(XmlElement importSourceDefinitionElement)
        {
            // Child nodes are matched by name, so their order doesn't matter, unknown names and
            // comment nodes are skipped, and a setting with no element keeps its current value.
            foreach (XmlNode subElement in importSourceDefinitionElement.ChildNodes)
            {
                switch (subElement.Name)
                {
                    case "Folder":
                        Folder = subElement.InnerText;
                        break;
                    case "FileCompareMode":
                        try
                        {
                            FileSortMode = (FileCompareMode)Enum.Parse(typeof(FileCompareMode), subElement.InnerText);
                        }
                        catch
                        {

                        }
                        break;
                    case "Ascending":
                        AscendingSort = Boolean.Parse(subElement.InnerText);
                        break;
                    case "Filter":
                        FileFilter = subElement.InnerText;
                        break;
                    case "SubFolders":
                        ImportSubFolders = Boolean.Parse(subElement.InnerText);
                        break;
                    case "Max":
                        MaxNumberOfFilesToImport = short.Parse(subElement.InnerText);
                        break;
                }
            }
        }

        /// <summary>
        /// Appends one child element per setting to the given element, using the names
        /// ImportFromXmlElement reads, and returns that same element.
        /// </summary>
        public XmlElement ExportToXmlElement(XmlDocument doc, XmlElement importSourceDefinitionElement)
        {
            XmlElement subElement = doc.CreateElement("Folder");
            subElement.InnerText = Folder;
            importSourceDefinitionElement.AppendChild(subElement);

            subElement = doc.CreateElement("FileCompareMode");
            subElement.InnerText = FileSortMode.ToString();
            importSourceDefinitionElement.AppendChild(subElement);

            subElement = doc.CreateElement("Ascending");
            // Boolean.ToString writes True or False, which Boolean.Parse reads back on import.
            subElement.InnerText = AscendingSort.ToString();
            importSourceDefinitionElement.AppendChild(subElement);

            subElement = doc.CreateElement("Filter");
            subElement.InnerText = FileFilter.ToString();
            importSourceDefinitionElement.AppendChild(subElement);

            subElement = doc.CreateElement("SubFolders");
            subElement.InnerText = ImportSubFolders.ToString();
            importSourceDefinitionElement.AppendChild(subElement);

            subElement = doc.CreateElement("Max");
            subElement.InnerText = MaxNumberOfFilesToImport.ToString();
            importSourceDefinitionElement.AppendChild(subElement);

            return importSourceDefinitionElement;
        }

        public void WriteToXmlWriter(XmlWriter writer)
        {
            // Wraps the settings in a Source element; the children come in a different order than
            // in ExportToXmlElement, which ImportFromXmlElement accepts since it matches by name.
            writer.WriteStartElement("Source");
            writer.WriteElementString("Folder", Folder);
            writer.WriteElementString("FileCompareMode", FileSortMode.ToString());
            writer.WriteElementString("Ascending", AscendingSort.ToString());
            writer.WriteElementString("SubFolders", ImportSubFolders.ToString());
            writer.WriteElementString("Filter", FileFilter);
            writer.WriteElementString("Max", MaxNumberOfFilesToImport.ToString());
            writer.WriteEndElement();
        }
        #endregion

    }
}
