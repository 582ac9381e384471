/*
 * Builds the XMP metadata stream of a PDF and holds user metadata schemas. Save writes an
 * xpacket-wrapped RDF document in this order: a description built from the document information,
 * each schema's own RDF, any raw XMP text set by the caller, and, for PDF/A-1b output, the PDF/A
 * extension schema and identification blocks. The first Save overload writes into a memory stream
 * and makes that the metadata object's stream. MapToDocInfo copies the properties of flagged
 * schemas into the document information dictionary. Reading XMPMetadata decodes the stored stream,
 * while setting it only keeps text that the next Save appends.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;

namespace GARSALIX.Components.PDF4NET
{
    /// <summary>
    /// Represents an XMP (Extensible Metadata Platform) metadata. Maintains a collection if metadata schemas. <seealso cref="PDFMetadataSchema"/>.
    /// </summary>
    public class PDFXMPMetadata
    {
        PDFCosObject metadataObject;
        /// <summary>
        /// The schema collection is created with a null parent, and both constructors start with it
        /// empty.
        /// </summary>
        PDFMetadataSchemaCollection metadataSchemas= new PDFMetadataSchemaCollection(null);
        string xmpMetadata;

        /// <summary>
        /// Initializes a new instance of <see cref="PDFXMPMetadata"/> class.
        /// </summary>
        public PDFXMPMetadata()
        {
            // A new metadata object is marked /Type /Metadata, /Subtype /XML. The internal
            // constructor instead wraps an object read from an existing document and leaves its
            // dictionary as it is.
            metadataObject = new PDFCosObject();
            metadataObject.Dictionary.SetValue("/Type", "/Metadata");
            metadataObject.Dictionary.SetValue("/Subtype", "/XML");
        }

        internal PDFXMPMetadata(PDFCosObject metadataObject)
        {
            this.metadataObject = metadataObject;
        }

        internal PDFCosObject MetadataObject
        {
            get { return metadataObject; }
            set { metadataObject = value; }
        }

        /// <summary>
        /// Gets the collection of metadata schemas that belong to the XMP metadata.
        /// </summary>
        public PDFMetadataSchemaCollection MetadataSchemas
        {
            get { return metadataSchemas; }
        }

        /// <summary>
        /// Gets or sets XMP metadata. Note that when setting XMP metadata using this property, the metadata schemas <see cref="MetadataSchemas"/>
        /// are not affected by the setter and not reflected in the metadata.
        /// </summary>
        public string XMPMetadata
        {
            get
            {
                // Reads the stored stream bytes as UTF-8, or "" when there is no stream. Text
                // assigned through the setter is not returned until a Save has written it into the
                // stream.
                if (metadataObject.InternalStream == null)
                {
                    return "";
                }
                else
                {
                    return Encoding.UTF8.GetString(metadataObject.DecodedStream);
                }
            }
            set
            {
                xmpMetadata = value;
                // Marking the object modified flags the metadata object as changed. The text
                // itself is written only by the next Save.
                metadataObject.Modified = true;
            }
        }

        /// <summary>
        /// The whole packet is built in memory and then becomes the metadata object's stream,
        /// replacing any previous content.
        /// </summary>
        internal void Save(PDFDocument doc, PDFDocumentSaveOptions sop)
        {
            MemoryStream ms = new MemoryStream();
            Save(ms, doc, sop);
            metadataObject.InternalStream = ms;
        }

        /// <summary>
        /// Only the header and footer strings are fixed. The middle parts are emitted in a set
        /// order, and the raw XMP text is placed after the schemas and before the PDF/A extension
        /// blocks.
        /// </summary>
        internal void Save(Stream stream, PDFDocument doc, PDFDocumentSaveOptions sop)
        {
            //Write XMP header
            StreamHelper.WriteString(stream, "<?xpacket begin=\"\" id=\"W5M0MpCehiHzreSzNTczkc9d\"?>\r\n");
            StreamHelper.WriteString(stream, "<x:xmpmeta xmlns:x=\"adobe:ns:meta/\" x:xmptk=\"Adobe XMP Core 4.2.1-c041\">\r\n");
            StreamHelper.WriteString(stream, "<rdf:RDF xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\" >\r\n");

            //Write document metadata
            SaveDocumentMetadata(stream, doc);
            StreamHelper.WriteString(stream, "\r\n");

            //Write metadata schemas
            for (int i = 0; i < metadataSchemas.Count; i++)
            {
                metadataSchemas[i].WriteRdf(stream);
            }

            if(!string.IsNullOrEmpty(xmpMetadata))
            {
                StreamHelper.WriteString(stream, xmpMetadata);
            }

            // Only the PDF/A-1b save format adds the extension schema and pdfaid blocks.
            if (sop.SaveFormat == PDFDocumentSaveFormat.PDFA1b)
            {
                SaveExtensionSchemasMetadata(stream);
            }

            //Write XMP footer 
            StreamHelper.WriteString(stream, "</rdf:RDF>\r\n</x:xmpmeta>\r\n");
            StreamHelper.WriteString(stream, "<?xpacket end=\"w\"?>\r\n");
        }

        /// <summary>
        /// For each schema with StoreSchemaInDocInfo set, every property becomes a custom document
        /// information entry. With IncludeNamespacePrefixInDocInfo, prefix "ex" and key "Id" give
        /// "ex:Id"; without it the key is just "Id". A later schema that produces the same key
        /// overwrites the earlier value.
        /// </summary>
        internal void MapToDocInfo(PDFDocumentInformation docInfo)
        {
            for (int i = 0; i < metadataSchemas.Count; i++)
            {
                if (metadataSchemas[i].StoreSchemaInDocInfo)
                {
                    string namespacePrefix = metadataSchemas[i].IncludeNamespacePrefixInDocInfo ? metadataSchemas[i].NamespacePrefix + ":" : "";
                    foreach (KeyValuePair<string, string> key in metadataSchemas[i].Properties)
                    {
                        docInfo.CustomProperties[namespacePrefix + key.Key] = key.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Writes three rdf:Description blocks, using the dc, pdf and xmp prefixes, from the
        /// document information. When DocumentInformation is null, text values are empty, the
        /// creation date is the current time and the modify date is one second later. Otherwise
        /// every value, dates included, comes from the document information.
        /// </summary>
        internal void SaveDocumentMetadata(Stream stream, PDFDocument doc)
        {
            //Standart PDF metadata
            string strCreationDate = PDFDate.ToPDFSupportedTime(DateTime.Now);
            DateTime dtModDate = DateTime.Now;
            string strModDate = PDFDate.ToPDFSupportedTime(dtModDate.AddSeconds(1));

            string strAuthor = "";
            string strTitle = "";
            string strSubject = "";
            string strKeywords = "";
            string strCreator = "";
            string strProducer = "";
            if (doc.DocumentInformation != null)
            {
                strTitle = doc.DocumentInformation.Title;
                strAuthor = doc.DocumentInformation.Author;
                strSubject = doc.DocumentInformation.Subject;
                strKeywords = doc.DocumentInformation.Keywords;
                strCreator = doc.DocumentInformation.Creator;
                strProducer = doc.DocumentInformation.Producer;
                strCreationDate = PDFDate.ToPDFSupportedTime(doc.DocumentInformation.CreationDate);
                strModDate = PDFDate.ToPDFSupportedTime(doc.DocumentInformation.ModDate);

            }

            // The parameterless UTF8Encoding writes no byte-order mark, so no BOM lands in the
            // middle of the packet. The writer is flushed and not closed, because closing an
            // XmlTextWriter also closes the underlying stream, which Save still writes to.
            XmlTextWriter writer = new XmlTextWriter(stream, new UTF8Encoding());
            writer.Formatting = Formatting.Indented;
            writer.WriteStartElement("rdf:Description");
            writer.WriteAttributeString("rdf:about", "");
            writer.WriteAttributeString("xmlns:dc", "http://purl.org/dc/elements/1.1/");
            writer.WriteElementString("dc:format", "application/pdf");

            writer.WriteStartElement("dc:title");
            writer.WriteStartElement("rdf:Alt");
            writer.WriteStartElement("rdf:li");
            writer.WriteAttributeString("xml:lang", "x-default");
            writer.WriteString(strTitle);
            writer.WriteEndElement();//rdf:li
            writer.WriteEndElement();//rdf:Alt
            writer.WriteEndElement();//dc:title

            writer.WriteStartElement("dc:description");
            writer.WriteStartElement("rdf:Alt");
            writer.WriteStartElement("rdf:li");
            writer.WriteAttributeString("xml:lang", "x-default");
            writer.WriteString(strSubject);
            writer.WriteEndElement();//rdf:li
            writer.WriteEndElement();//rdf:Alt
            writer.WriteEndElement();//dc:description

            // Keywords are split on commas and semicolons, and empty pieces are dropped without
            // trimming. For example, "a, b;;c" gives "a", " b" and "c". The full keyword string is
            // also written unsplit as pdf:Keywords below.
            if (strKeywords.Length > 0)
            {
                writer.WriteStartElement("dc:subject");
                writer.WriteStartElement("rdf:Bag");
                string[] s = strKeywords.Split(new char[]{',', ';'}, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < s.Length; i++)
                {
                    writer.WriteStartElement("rdf:li");
                    writer.WriteString(s[i]);
                    writer.WriteEndElement();//rdf:li
                }
                writer.WriteEndElement();//rdf:Bag
                writer.WriteEndElement();//dc:subject
            }
        

            writer.WriteStartElement("dc:creator");
            writer.WriteStartElement("rdf:Seq");
            // The author is written as the only entry of the creator sequence, even when it is
            // empty.
            writer.WriteElementString("rdf:li", strAuthor);
            writer.WriteEndElement();//rdf:Seq
            writer.WriteEndElement();//dc:creator

            writer.WriteEndElement();//rdf:Description


            writer.WriteStartElement("rdf:Description");
            writer.WriteAttributeString("rdf:about", "");
            writer.WriteAttributeString("xmlns:pdf", "http://ns.adobe.com/pdf/1.3/");
            writer.WriteElementString("pdf:Keywords", strKeywords);
            writer.WriteElementString("pdf:Producer", strProducer);
            writer.WriteEndElement();//rdf:Description

            writer.WriteStartElement("rdf:Description");
            writer.WriteAttributeString("rdf:about", "");
            writer.WriteAttributeString("xmlns:xmp", "http://ns.adobe.com/xap/1.0/");
            writer.WriteElementString("xmp:CreatorTool", strCreator);
            writer.WriteElementString("xmp:CreateDate", strCreationDate);
            writer.WriteElementString("xmp:ModifyDate", strModDate);
            writer.WriteEndElement();//rdf:Description

            writer.Flush();
        }

        /// <summary>
        /// Writes a fixed extension schema block that declares properties from the pdf, xmpMM and
        /// pdfaid namespaces. After it comes a pdfaid description with part 1 and conformance B.
        /// The second writer is flushed and not closed, for the same stream-ownership reason as in
        /// SaveDocumentMetadata.
        /// </summary>
        void SaveExtensionSchemasMetadata(Stream stream)
        {
            string extensionSchemas = "<rdf:Description rdf:about=\"\"\r\n" + 
                @"    xmlns:pdfaExtension=""http://www.aiim.org/pdfa/ns/extension/""" +
                @"    xmlns:pdfaSchema=""http://www.aiim.org/pdfa/ns/schema#""" +
                @"    xmlns:pdfaProperty=""http://www.aiim.org/pdfa/ns/property#"">
<pdfaExtension:schemas>
   <rdf:Bag>
      <rdf:li rdf:parseType=""Resource"">
         <pdfaSchema:namespaceURI>http://ns.adobe.com/pdf/1.3/</pdfaSchema:namespaceURI>
         <pdfaSchema:prefix>pdf</pdfaSchema:prefix>
         <pdfaSchema:schema>Adobe PDF Schema</pdfaSchema:schema>
         <pdfaSchema:property>
            <rdf:Seq>
               <rdf:li rdf:parseType=""Resource"">
                  <pdfaProperty:category>internal</pdfaProperty:category>
                  <pdfaProperty:description>A name object indicating whether the document has been modified to include trapping information</pdfaProperty:description>
                  <pdfaProperty:name>Trapped</pdfaProperty:name>
                  <pdfaProperty:valueType>Text</pdfaProperty:valueType>
               </rdf:li>
            </rdf:Seq>
         </pdfaSchema:property>
      </rdf:li>
      <rdf:li rdf:parseType=""Resource"">
         <pdfaSchema:namespaceURI>http://ns.adobe.com/xap/1.0/mm/</pdfaSchema:namespaceURI>
         <pdfaSchema:prefix>xmpMM</pdfaSchema:prefix>
         <pdfaSchema:schema>XMP Media Management Schema</pdfaSchema:schema>
         <pdfaSchema:property>
            <rdf:Seq>
               <rdf:li rdf:parseType=""Resource"">
                  <pdfaProperty:category>internal</pdfaProperty:category>
                  <pdfaProperty:description>UUID based identifier for specific incarnation of a document</pdfaProperty:description>
                  <pdfaProperty:name>InstanceID</pdfaProperty:name>
                  <pdfaProperty:valueType>URI</pdfaProperty:valueType>
               </rdf:li>
            </rdf:Seq>
         </pdfaSchema:property>
      </rdf:li>
      <rdf:li rdf:parseType=""Resource"">
         <pdfaSchema:namespaceURI>http://www.aiim.org/pdfa/ns/id/</pdfaSchema:namespaceURI>
         <pdfaSchema:prefix>pdfaid</pdfaSchema:prefix>
         <pdfaSchema:schema>PDF/A ID Schema</pdfaSchema:schema>
         <pdfaSchema:property>
            <rdf:Seq>
               <rdf:li rdf:parseType=""Resource"">
                  <pdfaProperty:category>internal</pdfaProperty:category>
                  <pdfaProperty:description>Part of PDF/A standard</pdfaProperty:description>
                  <pdfaProperty:name>part</pdfaProperty:name>
                  <pdfaProperty:valueType>Integer</pdfaProperty:valueType>
               </rdf:li>
               <rdf:li rdf:parseType=""Resource"">
                  <pdfaProperty:category>internal</pdfaProperty:category>
                  <pdfaProperty:description>Amendment of PDF/A standard</pdfaProperty:description>
                  <pdfaProperty:name>amd</pdfaProperty:name>
                  <pdfaProperty:valueType>Text</pdfaProperty:valueType>
               </rdf:li>
               <rdf:li rdf:parseType=""Resource"">
                  <pdfaProperty:category>internal</pdfaProperty:category>
                  <pdfaProperty:description>Conformance level of PDF/A standard</pdfaProperty:description>
                  <pdfaProperty:name>conformance</pdfaProperty:name>
                  <pdfaProperty:valueType>Text</pdfaProperty:valueType>
               </rdf:li>
            </rdf:Seq>
         </pdfaSchema:property>
      </rdf:li>
   </rdf:Bag>
</pdfaExtension:schemas>
</rdf:Description>
";
            StreamHelper.WriteString(stream, extensionSchemas);

            XmlTextWriter writer = new XmlTextWriter(stream, new UTF8Encoding());
            writer.Formatting = Formatting.Indented;
            writer.WriteStartElement("rdf:Description");
            writer.WriteAttributeString("rdf:about", "");
            writer.WriteAttributeString("xmlns:pdfaid", "http://www.aiim.org/pdfa/ns/id/");

            writer.WriteElementString("pdfaid:part", "1");
            writer.WriteElementString("pdfaid:conformance", "B");

            writer.WriteEndElement();//rdf:Description

            writer.Flush();
        }
    }
}
