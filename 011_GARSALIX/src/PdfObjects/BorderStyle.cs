using System;
using System.IO;
using System.Text;
using GARSALIX.Components.PDF4NET.PDFFile;

namespace PdfObjects
{
	/// <summary>
	/// Border style dictionary (/Type /Border) that an annotation references through /BS.
	/// </summary>
	internal class BorderStyle : PDFImportedObject
	{
		///<summary>Border line width in float form</summary>
		private float width = -1;
		///<summary>Border style name in PDF string form</summary>
		private string style = "";
		///<summary>Border dash style in string</summary>
		private string dashPattern = "";

		/// <summary>
		/// Constructor
		/// </summary>
		public BorderStyle() 
		{
		}

		///<summary>Border line width in float form</summary>
		public float Width
		{
			get { return this.width; }
			set { this.width = value; }
		}

		///<summary>Border style name in PDF string form</summary>
		public string Style
		{
			get { return this.style; }
			set { this.style = value; }
		}

		///<summary>Border dash style in string : "[dash_array dash_phase]" for example "[3 0]"</summary>
		public string DashPattern
		{
			get { return this.dashPattern; }
			set { this.dashPattern = value; }
		}

		internal override void SaveObject(Stream outputStream, ref int objID)
		{
			// Like Annotation.Save, it writes once per stream; it has no children, so the base
			// Save can assign the number right away.
			if (this.isObjectSaved && this.lastSaveObjectStream == outputStream) return; 
			base.SaveObject(outputStream, ref objID);      
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("{0} 0 obj\n<</Type /Border\n", this.objectID);
			// A width of -1 leaves /W out; otherwise it is written with three decimals, 2 becoming
			// "/W 2.000".
			if (this.width != -1) { sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "/W {0:0.000}\n", this.width); }
			if (this.style != "") { sb.AppendFormat("/S {0}\n", this.style); }
			if (this.dashPattern != "") { sb.AppendFormat("/D {0}\n", this.dashPattern); }
			sb.Append(">>\nendobj\n");
			writeStringToStream(outputStream, sb.ToString());
		}
	}
}
