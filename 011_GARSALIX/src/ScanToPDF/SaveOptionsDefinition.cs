/*
 * Holds the save settings: a default folder, a subfolder-only flag, the selected AppendChoice and
 * a bit mask of the append choices that may be offered. Defaults, copying and Clone work as in
 * ImportSourceDefinition. The settings are stored as attributes of one XML element, with the same
 * four names for reading and writing.
 */
using System;
using System.Xml;
using ScanToPDF.Core;

namespace ScanToPDF
{
    public class SaveOptionsDefinition : ICloneable
    {
        #region Public Properties
        public bool OnlySubFolders { get; set; }
        public string DefaultFolder { get; set; }
        public ScanToPDF.AppendChoice AppendChoice { get; set; }
        public int AppendChoicesEnabled { get; set; }
        #endregion

        #region Public Functions
        public SaveOptionsDefinition()
        {
            SetDefaults();
        }

        public SaveOptionsDefinition(SaveOptionsDefinition saveOptionsDefinition)
        {
            Set(saveOptionsDefinition);
        }
        #endregion

        #region ICloneable Members
        public void Set(SaveOptionsDefinition saveOptionsDefinition)
        {
            OnlySubFolders = saveOptionsDefinition.OnlySubFolders;
            DefaultFolder = saveOptionsDefinition.DefaultFolder;
            AppendChoice = saveOptionsDefinition.AppendChoice;
            AppendChoicesEnabled = saveOptionsDefinition.AppendChoicesEnabled;
        }

        public void SetDefaults()
        {
            OnlySubFolders = false;
            DefaultFolder = String.Empty;
            AppendChoice = ScanToPDF.AppendChoice.InsertAtEnd;
            // 30 is binary 11110, so the bits 2, 4, 8 and 16 are set and bit 1 is clear.
            AppendChoicesEnabled = 30;
        }

        public object Clone()
        {
            return new SaveOptionsDefinition(this);
        }
        #endregion

        #region XML Serialization

        public void ImportFromXmlElement(XmlElement subElement)
        {
            DefaultFolder = subElement.Attributes["defaultFolder"].InnerText;
            OnlySubFolders = Boolean.Parse(subElement.Attributes["onlySubFolders"].InnerText);

            try
            {
                // An unparsable choice is ignored and the previous AppendChoice is kept, while any
                // other missing attribute throws when its InnerText is read.
                AppendChoice = (ScanToPDF.AppendChoice)(Enum.Parse(typeof(ScanToPDF.AppendChoice), subElement.Attributes["appendChoice"].InnerText));
            }
            catch
            {

            }

            AppendChoicesEnabled = Convert.ToInt32(subElement.Attributes["appendChoicesEnabled"].InnerText);
        }

        public XmlElement ExportToXmlElement(XmlDocument doc, XmlElement subElement)
        {
            // Attributes.Append replaces an existing attribute of the same name, so exporting
            // twice into one element leaves a single set of attributes.
            XmlAttribute attr = doc.CreateAttribute("defaultFolder");
            attr.InnerText = DefaultFolder.ToString();
            subElement.Attributes.Append(attr);

            attr = doc.CreateAttribute("onlySubFolders");
            attr.InnerText = OnlySubFolders.ToString();
            subElement.Attributes.Append(attr);

            attr = doc.CreateAttribute("appendChoice");
            attr.InnerText = AppendChoice.ToString();
            subElement.Attributes.Append(attr);

            attr = doc.CreateAttribute("appendChoicesEnabled");
            attr.InnerText = AppendChoicesEnabled.ToString();
            subElement.Attributes.Append(attr);

            return subElement;
        }

        #endregion

        #region Public Functions

        public bool IsAppendChoiceAvailable(ScanToPDF.AppendChoice appendChoice)
        {
            // True when the choice shares any bit with the mask: with mask 30, a choice value of 4
            // gives 4 & 30 = 4 and is available, while 1 gives 0 and is not.
            return (((int)appendChoice & this.AppendChoicesEnabled) != 0);
        }

        public bool IsSingleAppendChoiceAvailable(ScanToPDF.AppendChoice appendChoice)
        {
            // Compares the whole mask instead of testing a bit: mask 4 with choice 4 gives true,
            // but mask 30 with choice 4 gives false.
            return ((int)appendChoice == this.AppendChoicesEnabled);
        }
        #endregion
    }
}
