using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET
{
	/// <summary>
	/// File specification dictionary.
	/// </summary>
	/// <remarks>
	/// File specification is a wrapper of PDF file specification dictionary.
	/// It is used to identify file. 
	/// </remarks>
	internal class PDFFileSpecification
	{
		#region Private Field

		/// <summary>
		/// PDF file specification dictionary.
		/// </summary>
		private PDFCosObject m_FileSpecificationObject;

		/// <summary>
		/// Embedded file referenced by this file specification.
		/// </summary>
		private PDFEmbeddedFile m_EmbeddedFile;

		#endregion

		#region Construct/Destruct

		/// <summary>
		/// Create a new file specification.
		/// </summary>
		internal PDFFileSpecification()
			: this(new PDFCosObject())
		{
			// /Type is set only for new specifications. Wrapped ones are left as found.
			m_FileSpecificationObject.Dictionary.SetName("/Type", "/Filespec");
		}

		/// <summary>
		/// Wrap an existing file specification.
		/// </summary>
		internal PDFFileSpecification(PDFCosObject fileSpecificationObject)
		{
			m_FileSpecificationObject = fileSpecificationObject;
		}

		#endregion

		#region Properties

		/// <summary>
		/// File specification object.
		/// </summary>
		internal PDFCosObject FileSpecificationObject
		{
			get { return m_FileSpecificationObject; }
		}

		/// <summary>
		/// The file name.
		/// </summary>
		internal string FileName
		{
			get
			{
				return m_FileSpecificationObject.Dictionary.GetString("/F", "");
			}
			set
			{
				m_FileSpecificationObject.Dictionary.SetValue("/F", value);
			}
		}

		internal PDFEmbeddedFile EmbeddedFile
		{
			get { return m_EmbeddedFile; }
			set
			{
				m_EmbeddedFile = value;
				if (m_EmbeddedFile != null)
				{
					// Create the embedded file dictionary if it did not exist.
					PDFDictionary embeddedFileDict = m_FileSpecificationObject.Dictionary.GetDictionary("/EF", null);
					if (embeddedFileDict == null)
					{
						embeddedFileDict = new PDFDictionary();
						m_FileSpecificationObject.Dictionary.SetValue("/EF", embeddedFileDict);
					}

					embeddedFileDict.SetValue("/F", m_EmbeddedFile.EmbeddedFileObject);
				}
				else
				{
					m_FileSpecificationObject.Dictionary.RemoveObject("/EF");
				}
			}
		}

		#endregion
	}
}
