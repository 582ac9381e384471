namespace PdfObjects 
{
	using System;
	using System.IO;
   	using System.Text;
	using GARSALIX.Components.PDF4NET.PDFFile;

	/// <summary>
	/// This class implements the transparency group.
	/// </summary>
	internal class PdfTransparencyGroup : PDFImportedObject
	{
		#region Stream properties
		/// <summary>
		/// Each value is written verbatim as a PDF token, so it must include its own syntax, e.g.
		/// "/Transparency" or "true". An empty string leaves the key out.
		/// </summary>
		private string _TG_S = "";
		private string _TG_CS = "";
		private string _TG_I = "";
		private string _TG_K = "";
		#endregion

		/// <summary>
		/// Default constructor.
		/// </summary>
		public PdfTransparencyGroup()
		{
		}

		#region Accessors
		/// <summary>
		/// This property gets or sets the group subtype of the transparency group.
		/// </summary>
		/// <value>
		///		An String representing the PDF dictionary.
		/// </value>
		public string GroupSubtype
		{
			get
			{
				return this._TG_S;
			}
			set
			{
				this._TG_S = value;
			}
		}
		
		/// <summary>
		/// This property gets or sets the group color space for the transparency group. Friendly name value is Color Space.
		/// </summary>
		/// <value>
		///		An String representing the PDF dictionary.
		/// </value>
		public string ColorSpace
		{
			get
			{
				return this._TG_CS;
			}
			set
			{
				this._TG_CS = value;
			}
		}
		
		/// <summary>
		/// This property gets or sets the group isolated as true or false. Friendly name value is Isolated.
		/// </summary>
		/// <value>
		///		An String representing the PDF dictionary.
		/// </value>
		public string Isolated
		{
			get
			{
				return this._TG_I;
			}
			set
			{
				this._TG_I = value;
			}
		}
		
		/// <summary>
		/// This property gets or sets the group knockout as true or false. Friendly name value is Knockout.
		/// </summary>
		/// <value>
		///		An String representing the PDF dictionary.
		/// </value>
		public string Knockout
		{
			get
			{
				return this._TG_K;
			}
			set
			{
				this._TG_K = value;
			}
		}
		#endregion

		#region Protected methods
		/// <summary>
		/// Returns early when this object was already written to the same stream, so a shared group
		/// is emitted only once per output.
		/// </summary>
		internal override void SaveObject(Stream outputStream, ref int objID)
		{
			if(this.isObjectSaved && this.lastSaveObjectStream == outputStream)
				return;
			base.SaveObject(outputStream, ref objID);

			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("{0} 0 obj\n<<\n/Type /Group\n", this.objectID);
			if(this._TG_S != "")
				sb.AppendFormat("/S {0}\n", this._TG_S);
			if(this._TG_CS != "")
				sb.AppendFormat("/CS {0}\n", this._TG_CS);
			if(this._TG_I != "")
				sb.AppendFormat("/I {0}\n", this._TG_I);
			if(this._TG_K != "")
				sb.AppendFormat("/K {0}\n", this._TG_K);
			sb.Append(">>\nendobj\n");
			this.writeStringToStream(outputStream, sb.ToString());
		}
		#endregion
		#region End of class
	}
	#endregion
}
