/*
 * Writes the document's XMP metadata as a PDF stream object. The schemas are serialized into a
 * memory buffer first, so their byte count can go into /Length. When the document has a security
 * manager, the bytes are encrypted, and they are then written between stream and endstream.
 */
namespace PdfObjects 
{
	using System;
	using System.IO;
	using System.Text;
	using GARSALIX.Components.PDF4NET;

	/// <summary>
	/// This class implements the XMP metadata stream.
	/// </summary>
	/// <remarks>
	/// internal class
	/// </remarks>
	internal class XmpMetadata : GARSALIX.Components.PDF4NET.PDFObject
	{
        private GARSALIX.Components.PDF4NET.PDFDocument parent;
        private GARSALIX.Components.PDF4NET.PDFMetadataSchemas metadataSchemas;

		internal XmpMetadata(GARSALIX.Components.PDF4NET.PDFDocument document)
		{
			this.metadataSchemas = new PDFMetadataSchemas(document);
			this.parent = document;
		}

		#region Accessors
		/// <summary>
		/// This property returns the metadata schemas written to the metadata stream.
		/// </summary>
		public GARSALIX.Components.PDF4NET.PDFMetadataSchemas Schemas
		{
			get
			{
				return this.metadataSchemas;
			}
		}
		#endregion

		#region Overriden methods
		internal override void SavePDFObject(Stream outputStream, ref int objID)
		{
			// A scratch number for the schemas' write into the buffer, so objID is not touched by
			// it.
			int dummyID = -1;
			base.SavePDFObject(outputStream, ref objID);
			StringBuilder sb = new StringBuilder(256);
			System.IO.MemoryStream msData = new System.IO.MemoryStream();
			this.Schemas.SavePDFObject(msData, ref dummyID);
			sb.AppendFormat("{0} 0 obj\n<<\n/Type /Metadata\n/Subtype /XML\n/Length {1}>>\nstream\n", this.ObjectID, msData.Length);
			this.writeStringToStream(outputStream, sb.ToString());
			byte[] metadataBuffer = msData.ToArray();
			if(this.parent.SecurityManager != null)
			{
				byte[] buffer = this.parent.SecurityManager.ComputeObjectKey((int)this.ObjectID, 0);
				this.parent.SecurityManager.InitCipher(buffer, 0, buffer.Length);
				// Encrypts in place into the same array with a key built from this object's number
				// and generation 0. The written byte count is still the unencrypted length already
				// put in /Length.
				this.parent.SecurityManager.EncryptData(metadataBuffer, 0, metadataBuffer.Length, metadataBuffer);
			}
			outputStream.Write(metadataBuffer, 0, metadataBuffer.Length);
			this.writeStringToStream(outputStream, "\nendstream\nendobj\n");
		}
		#endregion
		#region End of class
	}
	#endregion
}
