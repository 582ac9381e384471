using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace GARSALIX.Components.PDF4NET.Forms
{
	/// <summary>
	/// Represents an XFDF field.
	/// </summary>
	/// <remarks>
	/// This class cannot be inherited.
	/// </remarks>
	public sealed class XFDFField
	{
		#region public properties

		/// <summary>
		/// Returns the name of the current XFDF field.
		/// </summary>
		public string Name
		{
			get
			{
				return name;
			}
			internal set
			{
				name = value;
			}
		}

		/// <summary>
		/// Returns the value of the current XFDF field.
		/// </summary>
		public string Value
		{
			get
			{
				return value;
			}
			internal set
			{
				this.value = value;
			}
		}

		#endregion

		#region internal functions

		/// <summary>
		/// Initializes a new XFDFField instance
		/// </summary>
		/// <param name="fieldName">The field name.</param>
		/// <param name="fieldValue">The field value.</param>
		internal XFDFField(string fieldName, string fieldValue)
		{
			name = fieldName;
			value = fieldValue;
		}

		#endregion

		#region internal properties

		/// <summary>
		/// Returns or sets the child fields.
		/// </summary>
		internal XFDFFieldCollection ChildFields
		{
			get
			{
				return childFields;
			}
			set
			{
				childFields = value;
			}
		}

		#endregion

		#region private members

		/// <summary>
		/// The Name property backing store.
		/// </summary>
		private string name;

		/// <summary>
		/// The Value property backing store.
		/// </summary>
		private string value;

		/// <summary>
		/// The child fields.
		/// </summary>
		private XFDFFieldCollection childFields = null;

		#endregion
	}

	/// <summary>
	/// Represents a collection of XFDFField instances.
	/// </summary>
	public sealed class XFDFFieldCollection : PDFCollection<XFDFField, XFDFFile>
	{
		/// <summary>
		/// Initializes a new XFDFFieldCollection instance.
		/// </summary>
		/// <param name="parent">The parent XFDF.</param>
		internal XFDFFieldCollection(XFDFFile parent) : base(parent)
		{
		}
	}

	/// <summary>
	/// Presents XFDF data.
	/// </summary>
	public class XFDFFile
	{
		#region construction and destruction

		/// <summary>
		/// Initializes a new XFDFFile instance.
		/// </summary>
		protected XFDFFile()
		{
			this.fileName = "";
		}

		#endregion

		#region internal properties

		/// <summary>
		/// Returns or sets the file name.
		/// </summary>
		internal string FileName
		{
			get
			{
				return fileName;
			}
			set
			{
				fileName = value;
			}
		}

		#endregion

		#region public properties

		/// <summary>
		/// Returns the name of the PDF file that is associated with the current XFDF file.
		/// </summary>
		public string PDFFileName
		{
			get
			{
				return pdfFileName;
			}
		}

		/// <summary>
		/// Gets a collection of XFDF fields.
		/// </summary>
		public XFDFFieldCollection Fields
		{
			get
			{
				return xfdfFields;
			}
		}

		/// <summary>
		/// Returns the annotations.
		/// </summary>
		internal ArrayList Annotations
		{
			get
			{
				return xfdfAnnotations;
			}
		}

		#endregion

		#region public functions

		/// <summary>
		/// Opens an XFDF file from disk.
		/// </summary>
		/// <param name="fileName">The file name of the XFDF file.</param>
		/// <returns>The XFDF Instance.</returns>
		public static XFDFFile FromFile(string fileName)
		{
			// The stream is closed by Open in its finally block, including when parsing fails.
			FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
			return Open(fileName, fs);
		}

		/// <summary>
		/// Opens an XFDF file from stream.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <returns>The XFDF Instance.</returns>
		public static XFDFFile FromStream(Stream stream)
		{
			// An empty file name is not null, so Open still closes the caller's stream after
			// parsing.
			return Open("", stream);
		}

		/// <summary>
		/// Releases all resources held by any managed objects that this XFDFFile object references.
		/// </summary>
		public void Close()
		{
			Dispose(true);
		}

		#endregion

		#region private functions

		/// <summary>
		/// Opens an XFDF file from stream.
		/// </summary>
		/// <param name="fileName">The file name.</param>
		/// <param name="stream">The stream.</param>
		/// <returns>The XFDF file instance.</returns>
		internal static XFDFFile Open(string fileName, Stream stream)
		{
			XFDFFile xfdf = new XFDFFile();

			try
			{
				xfdf.Parse(stream);
			}
			catch
			{
				throw;
			}
			finally
			{
				// Every shown caller passes a non-null name, so the stream is closed in all of
				// these paths.
				if (fileName != null)
					stream.Close();
			}
			return xfdf;
		}

		/// <summary>
		/// Releases the resources used by the current XFDFFile object.
		/// </summary>
		/// <param name="disposing"></param>
		protected void Dispose(bool disposing)
		{
			// Only sets a flag; closed starts as true, so this branch does not run for a fresh
			// instance.
			if (!closed && fileName != "")
			{
				closed = true;
			}
		}

		/// <summary>
		/// Parse the file.
		/// </summary>
		protected void Parse(Stream xfdfStream)
		{
			XmlDocument xmlDoc = new XmlDocument();
			// No resolver is set, so external DTDs and entities are not fetched while the document
			// is loaded.
			xmlDoc.XmlResolver = null;

			xmlDoc.Load(xfdfStream);

			Xfdf.XFDFParser xfdfParser = new Xfdf.XFDFParser(xmlDoc);
			xfdfParser.Parse();

			this.xfdfFields = xfdfParser.Fields;
			this.xfdfAnnotations = xfdfParser.Annotations;
			this.pdfFileName = xfdfParser.PDFFileName;

			// Parse leaves Fields null when the document has no fields element.
			xmlDoc = null;
		}

		#endregion

		#region private members

		private string fileName = "";

		private XFDFFieldCollection xfdfFields = null;
		private ArrayList xfdfAnnotations = null;
		private string pdfFileName = null;
		private bool closed = true;

		#endregion
	}
}

namespace GARSALIX.Components.PDF4NET.Forms.Xfdf
{
    using System;
    using System.Collections;
    using System.Xml;

    internal class XFDFParser
    {
        private XmlDocument dom;
        private GARSALIX.Components.PDF4NET.Forms.XFDFFieldCollection fields;
        private ArrayList annotations;
        private string pdfFileName;

        internal XFDFParser(XmlDocument xfdfDocument)
        {
            dom = xfdfDocument;
        }

        internal GARSALIX.Components.PDF4NET.Forms.XFDFFieldCollection Fields
        {
            get
            {
                return fields;
            }
        }

        internal ArrayList Annotations
        {
            get
            {
                return annotations;
            }
        }

        internal string PDFFileName
        {
            get
            {
                return pdfFileName;
            }
        }

        /// <summary>
        /// Queries use the XFDF namespace, so elements that are not in that namespace are ignored.
        /// </summary>
        internal void Parse()
        {
            XmlNamespaceManager xmlnsManager = new XmlNamespaceManager(dom.NameTable);
            xmlnsManager.AddNamespace("xfdf", "http://ns.adobe.com/xfdf/");

            XmlElement root = dom.DocumentElement;

            //Parse the 'f' tag
            XmlNode fNode = root.SelectSingleNode("xfdf:f", xmlnsManager);
            if (fNode != null)
            {
                if (fNode.Attributes["href"] != null)
                {
                    // The href is trimmed before it is exposed as the associated PDF file name.
                    pdfFileName = fNode.Attributes["href"].Value.Trim();
                }
            }

            //Parse the 'fields' tag
            XmlNode fieldsNode = root.SelectSingleNode("xfdf:fields", xmlnsManager);
            if (fieldsNode != null)
            {
                fields = ParseFieldsCollection(fieldsNode.ChildNodes, xmlnsManager);
            }
        }

        private GARSALIX.Components.PDF4NET.Forms.XFDFFieldCollection ParseFieldsCollection(XmlNodeList nodes, XmlNamespaceManager xmlnsManager)
        {
            // The field tree is parsed first and then flattened into dotted full names, so callers
            // see only leaf fields.
            GARSALIX.Components.PDF4NET.Forms.XFDFFieldCollection fields = ParseFields(nodes, xmlnsManager);
            fields = FlattenFields(fields);

            return fields;
        }

        private GARSALIX.Components.PDF4NET.Forms.XFDFFieldCollection ParseFields(XmlNodeList nodes, XmlNamespaceManager xmlnsManager)
        {
            // These collections are created without a parent file.
            GARSALIX.Components.PDF4NET.Forms.XFDFFieldCollection fields = new GARSALIX.Components.PDF4NET.Forms.XFDFFieldCollection(null);

            for (int i = 0; i < nodes.Count; i++)
            {
                string name = "";
                string value = "";
                XmlNode fieldNode = nodes[i];

                if (fieldNode.NodeType == XmlNodeType.Element)
                {
                    //(1) name
                    if (fieldNode.Attributes["name"] != null)
                    {
                        name = fieldNode.Attributes["name"].Value.Trim();
                    }

                    //Check if this field is valid
                    if (name.Length > 0)
                    {
                        GARSALIX.Components.PDF4NET.Forms.XFDFField field = new GARSALIX.Components.PDF4NET.Forms.XFDFField(name, value);
                        fields.Add(field);

                        //(2) the field children
                        XmlNodeList childrenFields = fieldNode.SelectNodes("xfdf:field", xmlnsManager);
                        // A field with child fields keeps an empty value; a value element is read
                        // only for leaf fields.
                        if (childrenFields.Count > 0)
                        {
                            field.ChildFields = ParseFields(childrenFields, xmlnsManager);
                        }
                        else
                        {
                            //(3) value
                            XmlNode valueNode = fieldNode.SelectSingleNode("xfdf:value", xmlnsManager);
                            if (valueNode != null)
                            {
                                field.Value = valueNode.InnerText;
                            }
                        }
                    }
                }
            }

            return fields;
        }

        private GARSALIX.Components.PDF4NET.Forms.XFDFFieldCollection FlattenFields(GARSALIX.Components.PDF4NET.Forms.XFDFFieldCollection fields)
        {
            GARSALIX.Components.PDF4NET.Forms.XFDFFieldCollection flattenedFields = new GARSALIX.Components.PDF4NET.Forms.XFDFFieldCollection(null);

            for (int i = 0; i < fields.Count; i++)
            {
                FlattenField(flattenedFields, fields[i].Name, fields[i]);
            }

            return flattenedFields;
        }

        private void FlattenField(GARSALIX.Components.PDF4NET.Forms.XFDFFieldCollection fields, string baseName, GARSALIX.Components.PDF4NET.Forms.XFDFField field)
        {
            // Intermediate nodes produce no entries of their own. Example: a field "a" containing
            // "b", which contains "c", becomes a single field "a.b.c".
            if (field.ChildFields != null && field.ChildFields.Count > 0)
            {
                for (int j = 0; j < field.ChildFields.Count; j++)
                {
                    FlattenField(fields, baseName + "." + field.ChildFields[j].Name, field.ChildFields[j]);
                }
            }
            else
            {
                GARSALIX.Components.PDF4NET.Forms.XFDFField tempField = new GARSALIX.Components.PDF4NET.Forms.XFDFField(baseName, field.Value);
                fields.Add(tempField);
            }
        }
    }
}
