/*
 * Holds four save settings: automatic save, blank-page removal, and the noise and margin modes
 * used for blank-page removal. It also provides defaults, copying and an XML round trip. The
 * parameterless constructor applies SetDefaults, while the copy constructor and Clone both go
 * through Set, so a copy carries all four values. ImportFromXmlElement reads the attributes that
 * ExportToXmlElement writes; only automaticSave is required, and the other three keep their
 * current values when missing or unparseable.
 */
using System;
using System.Xml;

using ScanToPDF.Plugin;

namespace ScanToPDF
{
    public class FixedSaveOptions : ICloneable
    {
        public bool AutomaticSave { get; set; }
        public bool RemoveBlankPages { get; set; }

        public NoiseMode BlankPagesNoiseMode { get; set; }

        public MarginMode BlankPagesMarginMode { get; set; }


        //----------Construtor----------//
        public FixedSaveOptions()
        {
            SetDefaults();
        }

        //----------Clone Construtor----------//
        public FixedSaveOptions(FixedSaveOptions saveOptionsDefinition)
        {
            // Set reads every property from the argument, so passing null throws a
            // NullReferenceException here.
            Set(saveOptionsDefinition);
        }

        //----------Set Data----------//
        public void Set(FixedSaveOptions saveOptionsDefinition)
        {
            AutomaticSave = saveOptionsDefinition.AutomaticSave;
            RemoveBlankPages = saveOptionsDefinition.RemoveBlankPages;
            BlankPagesNoiseMode = saveOptionsDefinition.BlankPagesNoiseMode;
            BlankPagesMarginMode = saveOptionsDefinition.BlankPagesMarginMode;
        }

        //----------Set Defaults----------//
        public void SetDefaults()
        {
            AutomaticSave = true;
            RemoveBlankPages = false;
            BlankPagesNoiseMode = NoiseMode.Normal;
            BlankPagesMarginMode = MarginMode.Normal;
        }

        //----------Clone Data----------//
        public object Clone()
        {
            // Returns a separate instance through the copy constructor; all four properties are
            // bool or enum values, so later changes to either object do not affect the other.
            return new FixedSaveOptions(this);
        }

        //----------Export / Import Data----------//
        public void ImportFromXmlElement(XmlElement subElement)
        {
            // This line has no try block: a missing automaticSave attribute or a value bool.Parse
            // rejects throws, which ends the import before the remaining settings are read.
            AutomaticSave = bool.Parse(subElement.Attributes["automaticSave"].InnerText);

            // Errors are swallowed so that an element without this attribute leaves
            // RemoveBlankPages at its current value, for example false after SetDefaults.
            try
            {
                RemoveBlankPages = bool.Parse(subElement.Attributes["removeblankpages"].InnerText);
            }
            catch
            {

            }

            try
            {
                // Enum.Parse expects the enum name as ToString writes it on export, such as
                // "Normal"; any failure keeps the current mode.
                BlankPagesNoiseMode = (NoiseMode)Enum.Parse(typeof(NoiseMode), subElement.Attributes["blankpagesnoise"].InnerText);
            }
            catch
            {

            }

            try
            {
                BlankPagesMarginMode = (MarginMode)Enum.Parse(typeof(MarginMode), subElement.Attributes["blankpagesmargins"].InnerText);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Appends four attributes to the given element and returns that same element; bools are
        /// written as "True" or "False", which bool.Parse reads back, and the attribute names must
        /// match those ImportFromXmlElement looks up.
        /// </summary>
        public XmlElement ExportToXmlElement(XmlDocument doc, XmlElement subElement)
        {
            XmlAttribute attrib;

            //General Settings
            attrib = doc.CreateAttribute("automaticSave");
            attrib.InnerText = AutomaticSave.ToString();
            subElement.Attributes.Append(attrib);

            attrib = doc.CreateAttribute("removeblankpages");
            attrib.InnerText = RemoveBlankPages.ToString();
            subElement.Attributes.Append(attrib);

            attrib = doc.CreateAttribute("blankpagesnoise");
            attrib.InnerText = BlankPagesNoiseMode.ToString();
            subElement.Attributes.Append(attrib);

            attrib = doc.CreateAttribute("blankpagesmargins");
            attrib.InnerText = BlankPagesMarginMode.ToString();
            subElement.Attributes.Append(attrib);

            return subElement;
        }

    }
}
