using System.Text;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET
{
    /// <summary>
    /// Represents a metadata schema.
    /// </summary>
    /// <remarks>
    /// Custom metadata schemas can be used to store properties in a XMP metadata stream.
    /// </remarks>
    public class PDFMetadataSchema
    {
        #region Private Fields

        private string m_Name;

        private string m_Prefix;

        private bool m_StoreSchemaInDocInfo = false;

        private bool m_IncludePrefixInDocInfo = false;

        private Dictionary<string, string> m_Properties;

        #endregion

        #region Construct / Destruct

        /// <summary>
        /// Create a dummy schema.
        /// </summary>
        public PDFMetadataSchema()
        {
            m_Name = "http://ns.pdf-producer.example/schema/pdf/1.4/";
            // A new schema starts with this fixed namespace and prefix. Change both before use so
            // it does not collide with other schemas.
            m_Prefix = "garsalix";

            m_StoreSchemaInDocInfo = false;

            m_IncludePrefixInDocInfo = false;

            m_Properties = new Dictionary<string, string>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Name of the schema.
        /// </summary>
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>
        /// The name of the schema namespace prefix.
        /// </summary>
        public string NamespacePrefix
        {
            get { return m_Prefix; }
            set { m_Prefix = value; }
        }

        /// <summary>
        /// Stores the whole schema in a document information entry.
        /// </summary>
        public bool StoreSchemaInDocInfo
        {
            get { return m_StoreSchemaInDocInfo; }
            set { m_StoreSchemaInDocInfo = value; }
        }

        /// <summary>
        /// Stores <![CDATA[ <dc:title>value</dc:title> ]]> instead of
        /// <![CDATA[ <title>value</title> ]]> whenever possible.
        /// </summary>
        public bool IncludeNamespacePrefixInDocInfo
        {
            get { return m_IncludePrefixInDocInfo; }
            set { m_IncludePrefixInDocInfo = value; }
        }

        /// <summary>
        /// Gets the schema properties and values.
        /// </summary>
        public Dictionary<string, string> Properties
        {
            get { return m_Properties; }
        }

        /// <summary>
        /// Gets or sets property value.
        /// </summary>
        /// <param name="propertyName">
        /// Name of the property.
        /// </param>
        /// <returns>
        /// Value of the property as a string.
        /// </returns>
        public string this[string propertyName]
        {
            get
            {
                // An unknown key returns null instead of throwing, while the setter adds or
                // overwrites the key.
                if (m_Properties.ContainsKey(propertyName))
                {
                    return m_Properties[propertyName];
                }
                return null;
            }
            set
            {
                m_Properties[propertyName] = value;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Writes the schema as an RDF description to the given stream.
        /// </summary>
        /// <param name="stm">The destination stream.</param>
        internal void WriteRdf(Stream stm)
        {
            // The writer is flushed but never closed, so the caller's stream stays open for more
            // output.
            XmlTextWriter writer = new XmlTextWriter(stm, new UTF8Encoding());
            writer.Formatting = System.Xml.Formatting.Indented;

            // Write the schema properties.
            writer.WriteStartElement("rdf:Description");
            // The namespace is declared on the Description element itself, so each property
            // element can use the prefix.
            writer.WriteAttributeString("xmlns:" + this.NamespacePrefix, this.Name);
            foreach (KeyValuePair<string, string> pair in m_Properties)
            {
                // Property keys become element names after the prefix, so a key containing spaces
                // or other invalid XML name characters makes the writer throw.
                writer.WriteElementString(
                    NamespacePrefix + ":" + pair.Key, pair.Value);
            }
            writer.WriteEndElement();
            writer.Flush();
        }

        #endregion
    }
}
