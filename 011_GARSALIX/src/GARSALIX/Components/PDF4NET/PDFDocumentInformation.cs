using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET
{
	/// <summary>
	/// Document information dictionary.
	/// </summary>
	public class PDFDocumentInformation
	{
		#region Private Fields

		/// <summary>
		/// Document information object.
		/// </summary>
		private PDFCosObject m_DocInfoObject;

		/// <summary>
		/// Custom document properties.
		/// </summary>
		private PDFCustomProperties m_CustomProperties;

		#endregion

		#region Construct/Destruct

		/// <summary>
		/// Create new document information object.
		/// </summary>
		public PDFDocumentInformation()
			: this(new PDFCosObject())
		{
			// These defaults are applied only to a new dictionary. Wrapped documents keep their
			// own values.
			this.Creator = "PDF4NET (http://www.pdf-producer.example)";
			this.Producer = "PDF4NET (http://www.pdf-producer.example)";
			this.CreationDate = DateTime.Now;
			this.ModDate = DateTime.Now;
		}

		/// <summary>
		/// Wrap existing document information object.
		/// </summary>
		internal PDFDocumentInformation(PDFCosObject rawDocInfo)
		{
			this.m_DocInfoObject = rawDocInfo;
			// These standard Info keys are passed so custom properties cover only the remaining
			// entries.
			string[] knownProperties = new string[]
            {
                "Title", "Author", "Subject", "Keywords",
                "Creator", "Producer", "CreationDate", "ModDate", "Trapped"
            };
			this.m_CustomProperties = new PDFCustomProperties(m_DocInfoObject.Dictionary, knownProperties);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the document information object.
		/// </summary>
		internal PDFCosObject DocInfoObject
		{
			get { return m_DocInfoObject; }
			set { m_DocInfoObject = value; }
		}

		/// <summary>
		/// Gets the underlying dictionary.
		/// </summary>
		public PDFDictionary Dictionary
		{
			get { return this.m_DocInfoObject.Dictionary; }
		}

		/// <summary>
		/// Gets or sets the title of the document.
		/// </summary>
		public string Title
		{
			get { return m_DocInfoObject.Dictionary.GetString("/Title", ""); }
			set { this.SetDictionaryStringValue("/Title", value); }
		}

		/// <summary>
		/// Gets or sets the author of the document.
		/// </summary>
		public string Author
		{
			get { return m_DocInfoObject.Dictionary.GetString("/Author", ""); }
			set { this.SetDictionaryStringValue("/Author", value); }
		}

		/// <summary>
		/// Gets or sets the subject of the document.
		/// </summary>
		public string Subject
		{
			get { return m_DocInfoObject.Dictionary.GetString("/Subject", ""); }
			set { this.SetDictionaryStringValue("/Subject", value); }
		}

		/// <summary>
		/// Gets or sets the keywords, if any, associated with the document.
		/// </summary>
		public string Keywords
		{
			get { return m_DocInfoObject.Dictionary.GetString("/Keywords", ""); }
			set { this.SetDictionaryStringValue("/Keywords", value); }
		}

		/// <summary>
		/// Gets or sets the name of the application that created the original PDF.
		/// </summary>
		public string Creator
		{
			get { return m_DocInfoObject.Dictionary.GetString("/Creator", ""); }
			set { this.SetDictionaryStringValue("/Creator", value); }
		}

		/// <summary>
		/// Gets or sets the name of the application used to create PDF from the original document.
		/// </summary>
		public string Producer
		{
			get { return m_DocInfoObject.Dictionary.GetString("/Producer", ""); }
			set { this.SetDictionaryStringValue("/Producer", value); }
		}

		/// <summary>
		/// Gets or sets the creation time of the document.
		/// </summary>
		public DateTime CreationDate
		{
			get
			{
				// Get the value as a string.
				string value = m_DocInfoObject.Dictionary.GetString("/CreationDate", "");

				// If it does not exist, return DateTime.MinValue.
				if (value.Length == 0) { return DateTime.MinValue; }

				// Otherwise convert the PDF date to DateTime.
				return GARSALIX.Components.PDF4NET.PDFDate.ToDateTime(value);
			}
			set
			{
				// Convert the new value to PDF date if it is not DateTime.MinValue, otherwise, null.
				string pdfValue = value == DateTime.MinValue ? null : GARSALIX.Components.PDF4NET.PDFDate.ToPDFString(value);

				// Set the dictionary value.
				this.SetDictionaryStringValue("/CreationDate", pdfValue);
			}
		}

		/// <summary>
		/// Gets or sets the modification time of the document.
		/// </summary>
		public DateTime ModDate
		{
			get
			{
				// Get the value as a string.
				string value = m_DocInfoObject.Dictionary.GetString("/ModDate", "");

				// If it does not exist, return DateTime.MinValue.
				if (value.Length == 0) { return DateTime.MinValue; }

				// Otherwise convert the PDF date to DateTime.
				return GARSALIX.Components.PDF4NET.PDFDate.ToDateTime(value);
			}
			set
			{
				// Convert the new value to PDF date if it is not DateTime.MinValue, otherwise, null.
				string pdfValue = value == DateTime.MinValue ? null : GARSALIX.Components.PDF4NET.PDFDate.ToPDFString(value);

				// Set the dictionary value.
				this.SetDictionaryStringValue("/ModDate", pdfValue);
			}
		}

		/// <summary>
		/// Gets the collection of custom document properties.
		/// </summary>
		public PDFCustomProperties CustomProperties
		{
			get { return m_CustomProperties; }
		}

		#endregion

		#region Private Methods

		private void SetDictionaryStringValue(string name, string value)
		{
			if (value == null)
			{
				// Null removes the key, while an empty string is stored as an empty value.
				m_DocInfoObject.Dictionary.RemoveObject(name);
			}
			else
			{
				m_DocInfoObject.Dictionary.SetValue(name, value);
			}
		}

		#endregion
	}
}
