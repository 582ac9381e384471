namespace PdfObjects
{
	using System.IO;
	using System.Text;
	using GARSALIX.Components.PDF4NET;

	/// <summary>
	/// This class implements a compressed data stream with an optional subtype.
	/// </summary>
	internal class PdfDataStream : PDFObject
	{
		protected byte[] data = null;
		protected string subtype = "";
		protected PDFDocument document = null;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public PdfDataStream()
		{
		}

		#region Accessors
		/// <summary>
		/// This property gets or sets the uncompressed stream data.
		/// </summary>
		public byte[] Data
		{
			get
			{
				return this.data;
			}
			set
			{
				this.data = value;
			}
		}

		/// <summary>
		/// This property gets or sets the stream subtype.
		/// </summary>
		public string Subtype
		{
			get
			{
				return this.subtype;
			}
			set
			{
				this.subtype = value;
			}
		}

		/// <summary>
		/// This property gets or sets the owning document.
		/// </summary>
		public PDFDocument Document
		{
			get
			{
				return this.document;
			}
			set
			{
				this.document = value;
			}
		}
		#endregion

		#region Overriden methods
		/// <summary>
		/// Encryption uses this object's ID, so the ID must be set before Save runs. The /Length
		/// entry is the size of the compressed, encrypted bytes, and /DL is the size of the
		/// original data, e.g. 4096 bytes of data compressed to 1200 give "/Length 1200 /DL 4096".
		/// Document must be set first, because its SecurityManager is read here.
		/// </summary>
		internal override void SavePDFObject(Stream outputStream, ref int objID)
		{
			base.SavePDFObject(outputStream, ref objID);
			StringBuilder sb = new StringBuilder();
			byte[] streamData = GARSALIX.Components.PDF4NET.PDFIO.EncryptData(this.document.SecurityManager, (int)this.objectID, 0, GARSALIX.Components.PDF4NET.PDFIO.FlateEncode(this.data));
			sb.AppendFormat("{0} 0 obj\n<<\n", this.objectID);
			if(this.subtype != "")
				sb.AppendFormat("/Subtype /{0}\n", this.subtype);
			// A null result writes an empty stream with lengths of zero and no filter.
			if(streamData != null)
				sb.AppendFormat("/Filter /FlateDecode\n/Length {0}\n/DL {1}\n>>\nstream\n", streamData.Length, this.data.Length);
			else
				sb.Append("/Length 0\n/DL 0\n>>stream\n");
			this.writeStringToStream(outputStream, sb.ToString());
			if(streamData != null)
				outputStream.Write(streamData, 0, streamData.Length);
			this.writeStringToStream(outputStream, "\nendstream\nendobj\n");
		}
		#endregion
	}
}
