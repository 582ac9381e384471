/*
 * Keeps an ordered list of metadata schemas and writes them, together with the document
 * information, as one RDF metadata packet. SavePDFObject writes the packet header, then
 * WriteDocumentInfoRdf adds two descriptions built from the document's information, then each
 * schema writes its own RDF in list order, and finally the byte count in the header is patched.
 * The collection can be enumerated two ways: through its own MoveNext/Current/Reset cursor, which
 * all callers share, or through GetEnumerator, which returns a separate enumerator over the list.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Globalization;

namespace GARSALIX.Components.PDF4NET
{
	/// <summary>
	/// Represents a collection of metadata schemas.
	/// </summary>
	public sealed class PDFMetadataSchemas : PDFObject, IEnumerator, IEnumerable
	{
		PDFDocument _document;
		/// <summary>
		/// Cursor used only by this class's own IEnumerator members; -1 means before the first
		/// schema.
		/// </summary>
		int _schemaIndex;
		ArrayList _schemas;

		#region constructors

		internal PDFMetadataSchemas(PDFDocument document)
		{
			_schemaIndex = -1;
			_schemas = new ArrayList();
			_document = document;
		}
		#endregion

		#region properties

		public int Count {get{return _schemas.Count;}}
		public PDFMetadataSchema this[int index]
		{
			get 
			{
				if(index < 0 || index >= _schemas.Count)
					throw new ArgumentOutOfRangeException("Index", index, "The index for the schema you are trying to access is out of range.");
				return (PDFMetadataSchema)_schemas[index];
			}
			set 
			{
				if(index < 0 || index >= _schemas.Count)
					throw new ArgumentOutOfRangeException("Index", index, "The index for the schema you are trying to access is out of range.");
				_schemas[index] = value;
			}
		}
		#endregion
	
		#region IEnumerator Members
		public object Current
		{
			// Valid only after MoveNext has returned true; at -1 the ArrayList indexer throws
			// ArgumentOutOfRangeException.
			get{return _schemas[_schemaIndex];}
		}


		public bool MoveNext()
		{
			_schemaIndex++;
			// Passing the end resets the cursor, so with two schemas the calls return true, true,
			// false, and the next call starts again at the first schema.
			if(_schemaIndex >= _schemas.Count)
			{
				Reset();
				return false;
			}
			return true;
		}

		public void Reset()
		{
			_schemaIndex = -1;
		}

		#endregion
		#region IEnumerable Members
		/// <summary>
		/// Returns a new enumerator over the schemas, so each enumeration has its own cursor.
		/// </summary>
		public System.Collections.IEnumerator GetEnumerator()
		{
			// foreach uses this enumerator, so it never moves _schemaIndex; changing the list
			// during such an enumeration makes the ArrayList enumerator throw
			// InvalidOperationException.
			return _schemas.GetEnumerator();
		}
		#endregion
		#region list elements operations
		public void Add(PDFMetadataSchema schema)
		{
			// Neither null nor duplicate schemas are rejected, and each entry is written once per
			// occurrence on save.
			_schemas.Add(schema);
		}

		public PDFMetadataSchema Add()
		{
			PDFMetadataSchema schema = new PDFMetadataSchema();
			_schemas.Add(schema);
			return schema;
		}

		public void Insert(int index, PDFMetadataSchema schema)
		{
			_schemas.Insert(index, schema);
		}

		public PDFMetadataSchema Insert(int index)
		{
			PDFMetadataSchema schema = new PDFMetadataSchema();
			_schemas.Insert(index, schema);
			return schema;
		}

		/// <summary>
		/// Only the first matching entry is removed; an absent schema is ignored.
		/// </summary>
		public void Remove(PDFMetadataSchema schema)
		{
			_schemas.Remove(schema);
		}

		public void RemoveAt(int index)
		{
			_schemas.RemoveAt(index);
		}

		#endregion

		internal void WriteDocumentInfoRdf(Stream stream)
		{
			StringBuilder result = new StringBuilder(1024);
			DateTimeFormatInfo dateFormat = new DateTimeFormatInfo();
			dateFormat.FullDateTimePattern = "yyyy-MM-ddTHH:mm:ssZ";
			DateTime creationTime = _document.DocumentInformation.CreationDate;
			// Format "F" takes FullDateTimePattern from dateFormat; the letters T and Z are copied
			// literally, and the time is written as stored, without time zone conversion.
			string createDate = creationTime.ToString("F", dateFormat);
			DateTime currentTime = DateTime.Now;
			currentTime = currentTime.AddSeconds(1);
			string currentDate = currentTime.ToString("F", dateFormat);
			result.Append("<rdf:Description about='' xmlns='http://ns.adobe.com/pdf/1.3/' xmlns:pdf='http://ns.adobe.com/pdf/1.3/'>\r");
			result.AppendFormat("  <pdf:Title>{0}</pdf:Title>\r", xmlEncodeString(_document.DocumentInformation.Title));
			result.AppendFormat("  <pdf:Author>{0}</pdf:Author>\r", xmlEncodeString(_document.DocumentInformation.Author));
			result.AppendFormat("  <pdf:Subject>{0}</pdf:Subject>\r", xmlEncodeString(_document.DocumentInformation.Subject));
			result.AppendFormat("  <pdf:Keywords>{0}</pdf:Keywords>\r", xmlEncodeString(_document.DocumentInformation.Keywords));
			result.AppendFormat("  <pdf:Creator>{0}</pdf:Creator>\r", xmlEncodeString(_document.DocumentInformation.Creator));
			result.AppendFormat("  <pdf:Producer>{0}</pdf:Producer>\r", xmlEncodeString(_document.DocumentInformation.Producer));
			result.AppendFormat("  <pdf:CreationDate>{0}</pdf:CreationDate>\r", createDate);
			result.Append("</rdf:Description>");
			result.Append("<rdf:Description about='' xmlns='http://ns.adobe.com/xap/1.0/' xmlns:xap='http://ns.adobe.com/xap/1.0/'>\r");
			result.AppendFormat("  <xap:Title><rdf:Alt><rdf:li xml:lang='x-default'>{0}</rdf:li></rdf:Alt></xap:Title>\r", xmlEncodeString(_document.DocumentInformation.Title));
			result.AppendFormat("  <xap:Author>{0}</xap:Author>\r", xmlEncodeString(_document.DocumentInformation.Author));
			result.AppendFormat("  <xap:Description><rdf:Alt><rdf:li xml:lang='x-default'>{0}</rdf:li></rdf:Alt></xap:Description>\r", xmlEncodeString(_document.DocumentInformation.Subject));
			result.AppendFormat("  <xap:CreateDate>{0}</xap:CreateDate>\r", createDate);
			result.AppendFormat("  <xap:MetadataDate>{0}</xap:MetadataDate>\r", currentDate);
			result.Append("</rdf:Description>");
			writeStringToStream(stream, result.ToString());
		}
        
		internal override void SavePDFObject(Stream stream,ref int objectNumber)
		{
			// write metadata header
			long objPos = stream.Position;
			// The twelve zero digits after bytes=' are a fixed-width placeholder that is
			// overwritten once the packet length is known.
			writeStringToStream(stream, "<?xpacket begin='' id='W5M0MpCehiHzreSzNTczkc9d' bytes='000000000000'?>\r<rdf:RDF xmlns:rdf='http://www.w3.org/1999/02/22-rdf-syntax-ns#' xmlns:iX='http://ns.adobe.com/iX/1.0/'>\r");
			this.WriteDocumentInfoRdf(stream);
			int i;
			for(i=0;i<_schemas.Count;i++)
				((PDFMetadataSchema)_schemas[i]).WriteRdf(stream);
			writeStringToStream(stream, "</rdf:RDF>\r<?xpacket end='r'?>\r");
			
			// rewrite length in header
			long pos2 = stream.Position;
			// The length covers the whole packet, header and footer included; for example, a
			// 1500-byte packet gives 000000001500.
			long len = pos2 - objPos;
			// 56 is the number of header characters before the placeholder digits, so this lands
			// on them when each of those characters is written as one byte; twelve digits keep the
			// header width unchanged.
			stream.Position = objPos + 56;
			writeStringToStream(stream, len.ToString("000000000000"));
			// The position is restored so that later writes continue after the packet;
			// objectNumber is left unchanged.
			stream.Position = pos2;
		}
	}
}
