namespace PdfObjects{
	using System;
	using System.Text;

	//*******************************************************************
	/// <summary>
	/// encoding array
	/// </summary>
	//*******************************************************************
	internal class EncodingObject : GARSALIX.Components.PDF4NET.PDFFile.PDFImportedObject
	{
		private string baseEncoding="";
		private string differences="";
		public EncodingObject(){}

		#region Properties
		/// <summary>
		/// Gets or sets the basic encoding scheme of the font
		/// </summary>
		public string BaseEncoding
		{
			get{return this.baseEncoding;}
			set{this.baseEncoding=value;}
		}

		/// <summary>
		/// Gets or sets the ordered list of named characters and character codes
		/// </summary>
		public string Differences
		{
			get{return this.differences;}
			set{this.differences=value;}
		}

		#endregion

		internal override void SaveObject(
			System.IO.Stream outputStream,
			ref int objID)
		{
			if(this.isObjectSaved && outputStream==this.lastSaveObjectStream)
				return;

			base.SaveObject(outputStream, ref objID);

			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("{0} 0 obj\n<<\n/Type /Encoding\n", this.objectID);

			if(this.baseEncoding!="")
			{
				sb.AppendFormat("/BaseEncoding {0}\n", this.baseEncoding);
			}
			if(this.differences!="")
			{
				sb.AppendFormat("/Differences {0}\n", this.differences);
			}

			sb.Append(">>\nendobj\n");

			this.writeStringToStream(outputStream, sb.ToString());
		}
	}
}
