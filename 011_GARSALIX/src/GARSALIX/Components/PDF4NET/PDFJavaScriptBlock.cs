using System;
using System.IO;
using System.Text;
using System.Globalization;

namespace GARSALIX.Components.PDF4NET
{
	/// <summary>
	/// Represents a script file which is executed when the PDF document is opened.
	/// </summary>
	public class PDFJavaScriptBlock : PDFObject, IComparable
	{
		PDFDocument _document;
		
		// object index in a stream
		// it's used while writing the reference for this object from PDFDocument object
		int _objectIndex;


		// contains offset from the beginning of the stream
		int _objectOffset;


		// support for managed streams
		// used while assigning object ids and while saving
	    pdf4net_symbol011.pdf4net_symbol01 _linearizedStream;

		string _name = "";

		/// <summary>
		/// Represents the JavaScript code to be executed when the PDF document is opened.
		/// </summary>
		protected string script = "";

		/// <summary>
		/// Initializes a new instance of the PDFJavaScriptBlock object.
		/// </summary>
		public PDFJavaScriptBlock()
		{
			_linearizedStream = new pdf4net_symbol011.pdf4net_symbol01();
		}

		/// <summary>
		/// Initializes a new instance of the PDFJavaScriptBlock object.
		/// </summary>
		/// <param name="javaScript">JavaScript script.</param>
		public PDFJavaScriptBlock(string javaScript) : this("", javaScript)
		{
		}

		/// <summary>
		/// Initializes a new instance of the PDFJavaScriptBlock object.
		/// </summary>
		/// <param name="name">JavaScript name.</param>
		/// <param name="javaScript">JavaScript script.</param>
		public PDFJavaScriptBlock(string name, string javaScript) : this()
		{
			_name = name;
			script = javaScript;
		}


		new internal void pdf4net_symbol00(PDFDocument document)
		{
			_document = document;
		}

		/// <summary>
        /// Gets or sets the JaveScript name.
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		/// <summary>
		/// Gets or sets the JavaScript script.
		/// </summary>
		public string Script
		{
			get
			{
				return script;
			}
			set
			{
				script = value;
			}
		}

		internal override void pdf4net_symbol02(Stream stream,ref int objectNumber)
		{
			// The script stream has to be written first so that _objectIndex and _objectOffset are
			// set before the action text uses them.
			this.pdf4net_symbol00(stream,ref objectNumber);
			base.pdf4net_symbol02 (stream,ref objectNumber);
			StringBuilder formattedResult = new StringBuilder();
			formattedResult.AppendFormat("{0} 0 obj\n<<\n/S /JavaScript\n/JS {1} 0 R\n>>\nendobj\n", 
				objectID,
				_objectIndex
				);
			writeStringToStream(stream, formattedResult.ToString());
		}

		internal override void pdf4net_symbol03(Stream stream)
		{
			// A cross-reference entry is a ten-digit zero-padded offset, generation 00000 and "n".
			// Offset 1234 becomes "0000001234 00000 n".
			string result = _objectOffset.ToString("0000000000") +" 00000 n \n";
			writeStringToStream(stream,result);
			base.pdf4net_symbol03(stream);
		}

		internal void pdf4net_symbol00(Stream stream,ref int objectNumber)
		{
			// The script stream takes the current object number, and the action object written
			// afterwards refers to it with "/JS n 0 R".
			_objectIndex = objectNumber;
			_objectOffset = (int)stream.Position;
			// Prefixing U+FEFF and encoding big-endian UTF-16 writes the byte order mark FE FF
			// first, which marks the script as a Unicode text string in the PDF.
			MemoryStream scriptStream = new MemoryStream(System.Text.Encoding.BigEndianUnicode.GetBytes("\uFEFF"+script));
			// Writes the script stream object to the output, so it lands in the file before the
			// action object that refers to it.
			_document.pdf4net_symbol00(scriptStream,stream,objectNumber);
			// Uses up one object number for the script stream. With objectNumber 7 on entry, the
			// stream gets 7 and the caller continues from 8.
			objectNumber++;
		}

		#region IComparable Members

		/// <summary>
		/// Compares the objects by name.
		/// </summary>
		/// <param name="obj">An object to compare to.</param>
		/// <returns>0 if the names are equal, otherwise a value giving their relative order.</returns>
		public int CompareTo(object obj)
		{
			PDFJavaScriptBlock other = (PDFJavaScriptBlock)obj;
			// Ordinal comparison, so names sort by character code and the result does not depend
			// on the current culture. Throws InvalidCastException when obj is not a
			// PDFJavaScriptBlock.
			return CultureInfo.InvariantCulture.CompareInfo.Compare(_name, other.Name, CompareOptions.Ordinal);
		}

		#endregion

		#region support for managed streams

		/// <summary>
		/// This version of the method accepts streamID as parameter and returns a new pdfObjectID.
		/// </summary>
		/// <param name="assignMode">AssignMode.Normal or AssignMode.Linearized</param>
		protected internal override void AssignObjectID(int saveSessionID, ref long pdfObjectID, int assignMode)
		{
			// The script stream receives its object ID before this block does, so the two never
			// share an ID.
			_linearizedStream.AssignObjectID(saveSessionID, ref pdfObjectID, assignMode);
			base.AssignObjectID(saveSessionID, ref pdfObjectID, assignMode);
		}

		/// <summary>
		/// Writes the object to the PDF stream.
		/// </summary>
        protected internal override void SaveObject(PDFDocument doc, Stream pdfStream)
		{
			// Skips writing when this object has already been written in the current save session.
			if(IsSaved(doc.pdf4net_symbol00()))
				return;
			// Uses the same BOM and UTF-16BE encoding as the non-linearized path, so both save
			// modes write the same script bytes.
			_linearizedStream.pdf4net_symbol00(System.Text.Encoding.BigEndianUnicode.GetBytes("\uFEFF"+script));
			_linearizedStream.SaveObject(doc, pdfStream);
			base.SaveObject(doc, pdfStream);
			StringBuilder objBuilder = new StringBuilder();
			objBuilder.AppendFormat("{0} 0 obj\n<<\n/S /JavaScript\n/JS {1} 0 R\n>>\nendobj\n", 
				objectID, 
				_linearizedStream.pdf4net_symbol00()
				);
			long objectPosition = pdfStream.Position;
			// The number of bytes written is measured from the stream position and passed to the
			// document along with the object ID.
			WriteObjectToStream(pdfStream, objBuilder);
			long objectLength = pdfStream.Position - objectPosition;
			// write object info
			doc.pdf4net_symbol00(objectID, objectLength);
		}

		#endregion
	}
}
