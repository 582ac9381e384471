using System;
using System.IO;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET
{
	/// <summary>
	/// Wrapper of PDF embedded-file steam.
	/// </summary>
	internal class PDFEmbeddedFile
	{
		#region Private Field

		/// <summary>
		/// PDF embedded-file stream dictionary.
		/// </summary>
		private PDFCosObject m_EmbeddedFileObject;

		#endregion

		#region Construct/Destruct

		/// <summary>
		/// Create a new embedded-file stream.
		/// </summary>
		internal PDFEmbeddedFile()
		{
			m_EmbeddedFileObject = new PDFCosObject();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Embedded-file stream object.
		/// </summary>
		internal PDFCosObject EmbeddedFileObject
		{
			get { return m_EmbeddedFileObject; }
		}

		/// <summary>
		/// Gets or sets the embedded file data.
		/// </summary>
		public byte[] FileData
		{
			get
			{
				byte[] fileData = m_EmbeddedFileObject.DecodedStream;
				return fileData;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("fileData", "fileData cannot be null.");
				}

				// The data is always compressed here, and /DL and /Size hold the uncompressed
				// length.
				m_EmbeddedFileObject.Stream = PDFIO.FlateEncode(value);
				m_EmbeddedFileObject.Dictionary.SetName("/Filter", "/FlateDecode");
				m_EmbeddedFileObject.Dictionary.SetValue("/DL", value.Length);

				// Set the file size.
				PDFDictionary paramsDict = m_EmbeddedFileObject.Dictionary.GetDictionary("/Params", null);
				if (paramsDict == null)
				{
					paramsDict = new PDFDictionary();
					m_EmbeddedFileObject.Dictionary.SetValue("/Params", paramsDict);
				}
				paramsDict.SetValue("/Size", value.Length);

				// Update the modification date.
				ModifyDate = DateTime.Now;
			}
		}

		/// <summary>
		/// Gets or sets the mimeType.
		/// </summary>
		/// <remarks>
		/// See Mime Type registry.
		/// RFC 2046 specifies the format of mimeType names. 
		/// </remarks>
		public string MimeType
		{
			get
			{
				string mimeType = m_EmbeddedFileObject.Dictionary.GetString("/Subtype", "");
				if (mimeType.Length > 0)
				{
					// Skip the leading '/'. Convert escaped names.
					mimeType = PDFIO.UnescapeName(mimeType.Substring(1));
				}

				return mimeType;
			}
			set
			{
				// Ensure the mimeType name will not break the PDF file.
				string escapedMimeType = PDFIO.EscapeName(value);

				// Set the subtype name.
				m_EmbeddedFileObject.Dictionary.SetName("/Subtype", "/" + escapedMimeType);

			}
		}

		/// <summary>
		/// Gets/Sets the date of creation of the embedded file.
		/// </summary>
		public DateTime CreationDate
		{
			get
			{
				DateTime creationDate = DateTime.MinValue;

				// Get parameters dictionary.
				PDFDictionary paramsDict = m_EmbeddedFileObject.Dictionary.GetDictionary("/Params", null);

				// Get creation date.
				if (paramsDict != null)
				{
					string dateString = paramsDict.GetString("/CreationDate", "");

					// A missing /CreationDate entry or missing /Params reads as DateTime.MinValue.
					if (dateString != "")
					{
						creationDate = GARSALIX.Components.PDF4NET.PDFDate.ToDateTime(dateString);
					}
				}

				return creationDate;
			}
			set
			{
				// Get parameters dictionary.
				PDFDictionary paramsDict = m_EmbeddedFileObject.Dictionary.GetDictionary("/Params", null);

				// Create dictionary if it did not exist.
				if (paramsDict == null)
				{
					paramsDict = new PDFDictionary();
					m_EmbeddedFileObject.Dictionary.SetValue("/Params", paramsDict);
				}

				// Set creation date.
				paramsDict.SetValue("/CreationDate", value);
			}
		}

		/// <summary>
		/// Gets/Sets the date of last modification of the embedded file.
		/// </summary>
		public DateTime ModifyDate
		{
			get
			{
				DateTime modifyDate = DateTime.MinValue;

				// Get parameters dictionary.
				PDFDictionary paramsDict = m_EmbeddedFileObject.Dictionary.GetDictionary("/Params", null);

				// Get modification date.
				if (paramsDict != null)
				{
					string dateString = paramsDict.GetString("/ModDate", "");

					if (dateString != "")
					{
						modifyDate = GARSALIX.Components.PDF4NET.PDFDate.ToDateTime(dateString);
					}
				}

				return modifyDate;
			}
			set
			{
				// Get parameters dictionary.
				PDFDictionary paramsDict = m_EmbeddedFileObject.Dictionary.GetDictionary("/Params", null);

				// Create dictionary if it did not exist.
				if (paramsDict == null)
				{
					paramsDict = new PDFDictionary();
					m_EmbeddedFileObject.Dictionary.SetValue("/Params", paramsDict);
				}

				// Set modification date.
				paramsDict.SetValue("/ModDate", value);
			}
		}

		#endregion
	}
}
