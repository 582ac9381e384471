namespace Text2 {
	using System;
	using System.IO;
	using System.Text;

	//*******************************************************************
	/// <summary>
	/// Font descriptor
	/// </summary>
	//*******************************************************************
	internal class FontDescriptor: GARSALIX.Components.PDF4NET.PDFFile.PDFImportedObject
	{
		/// <summary>Flags</summary>
		private int flags=-1;

		/// <summary>Name of the font</summary>
		private string fontName="";

		/// <summary>Subtype of the font</summary>
		private string subtype="";

		/// <summary>Font bbox</summary>
		private string fontBBox="";

		/// <summary>charSet</summary>
		private string charSet="";

		/// <summary>ItalicAngle</summary>
		private float italicAngle=-1;

		/// <summary>Ascent</summary>
		private float ascent=-1;

		/// <summary>Descent</summary>
		private float descent=-1;

		/// <summary>Leading</summary>
		private float leading=-1;

		/// <summary>CapHeight</summary>
		private float capHeight=-1;

		/// <summary>XHeight</summary>
		private float xHeight=-1;

		/// <summary>StemV</summary>
		private float stemV=-1;

		/// <summary>StemH</summary>
		private float stemH=-1;

		/// <summary>AvgWidth</summary>
		private float avgWidth=-1;

		/// <summary>MaxWidth</summary>
		private float maxWidth=-1;

		/// <summary>Missing width</summary>
		private float missingWidth=-1;

		/// <summary>FontFile stream object</summary>
		private global::PdfStreams.FontFileStream fontFile=null;

		/// <summary>Style</summary>
		private global::PdfDictionaries.StyleDictionary style=null;

		/// <summary>Lang</summary>
		private string lang="";

		/// <summary>CIDSet stream object</summary>
		private global::PdfMemoryStreams.CidSetStream cidSet=null;


		public FontDescriptor(){}

		#region Properties
		
		/// <summary>
		/// Gets or sets flags
		/// </summary>
		public int Flags
		{
			get{return this.flags;}
			set{this.flags=value;}
		}

		/// <summary>
		/// Gets or sets font name
		/// </summary>
		public string FontName
		{
			get{return this.fontName;}
			set{this.fontName=value;}
		}

		/// <summary>
		/// Gets or sets font file subtype
		/// </summary>
		public string Subtype
		{
			get{return this.subtype;}
			set{this.subtype=value;}
		}

		/// <summary>
		/// Gets or sets font bbox
		/// </summary>
		public string FontBBox
		{
			get{return this.fontBBox;}
			set{this.fontBBox=value;}
		}

		/// <summary>
		/// Gets or sets charset
		/// </summary>
		public string CharSet
		{
			get{return this.charSet;}
			set{this.charSet=value;}
		}

		/// <summary>
		/// Gets or sets italic angle
		/// </summary>
		public float ItalicAngle
		{
			get{return this.italicAngle;}
			set{this.italicAngle=value;}
		}

		/// <summary>
		/// Gets or sets ascent
		/// </summary>
		public float Ascent
		{
			get{return this.ascent;}
			set{this.ascent=value;}
		}

		/// <summary>
		/// Gets or sets descent
		/// </summary>
		public float Descent
		{
			get{return this.descent;}
			set{this.descent=value;}
		}

		/// <summary>
		/// Gets or sets leading
		/// </summary>
		public float Leading
		{
			get{return this.leading;}
			set{this.leading=value;}
		}

		/// <summary>
		/// Gets or sets cap height
		/// </summary>
		public float CapHeight
		{
			get{return this.capHeight;}
			set{this.capHeight=value;}
		}

		/// <summary>
		/// Gets or sets x height
		/// </summary>
		public float XHeight
		{
			get{return this.xHeight;}
			set{this.xHeight=value;}
		}

		/// <summary>
		/// Gets or sets stem V
		/// </summary>
		public float StemV
		{
			get{return this.stemV;}
			set{this.stemV=value;}
		}

		/// <summary>
		/// Gets or sets stem H
		/// </summary>
		public float StemH
		{
			get{return this.stemH;}
			set{this.stemH=value;}
		}

		/// <summary>
		/// Gets or sets average width
		/// </summary>
		public float AvgWidth
		{
			get{return this.avgWidth;}
			set{this.avgWidth=value;}
		}

		/// <summary>
		/// Gets or sets max width
		/// </summary>
		public float MaxWidth
		{
			get{return this.maxWidth;}
			set{this.maxWidth=value;}
		}

		/// <summary>
		/// Gets or sets missing width
		/// </summary>
		public float MissingWidth
		{
			get{return this.missingWidth;}
			set{this.missingWidth=value;}
		}

		/// <summary>
		/// Gets or sets embedded stream as indirect object
		/// </summary>
		public global::PdfStreams.FontFileStream FontFile
		{
			get{return this.fontFile;}
			set{this.fontFile=value;}
		}

		/// <summary>
		/// Gets or sets style entry as indirect object
		/// </summary>
		public global::PdfDictionaries.StyleDictionary Style
		{
			get{return this.style;}
			set{this.style=value;}
		}

		/// <summary>
		/// Gets or sets language
		/// </summary>
		public string Lang
		{
			get{return this.lang;}
			set{this.lang=value;}
		}

		/// <summary>
		/// Gets or sets CIDSet stream object
		/// </summary>
		public global::PdfMemoryStreams.CidSetStream CIDSet
		{
			get{return this.cidSet;}
			set{this.cidSet=value;}
		}

		#endregion

		internal override void SaveObject( System.IO.Stream outputStream, ref int objID)
		{
			if(this.isObjectSaved && outputStream==this.lastSaveObjectStream)
				return;

			if(this.fontFile!=null)
			{
				this.fontFile.SetDocument(this.document);
				this.fontFile.SaveObject(outputStream, ref  objID);
			}
			if(this.style!=null)
			{
				this.style.SetDocument(this.document);
				this.style.SaveObject(outputStream, ref  objID);
			}
			if(this.cidSet!=null)
			{
				this.cidSet.SetDocument(document);
				this.cidSet.SaveObject(outputStream, ref objID);
			}

			base.SaveObject(outputStream, ref objID);
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("{0} 0 obj\n<<\n/Type /FontDescriptor\n", this.objectID);
			if(this.fontName!="")
			{
				sb.AppendFormat("/FontName {0}\n", this.fontName);
			}
			if(this.flags!=-1)
			{
				sb.AppendFormat("/Flags {0}\n", this.flags);
			}
			if(this.fontBBox != "")
			{
				sb.AppendFormat("/FontBBox {0}\n", this.fontBBox);
			}
			if(this.italicAngle!=-1)
			{
				sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "/ItalicAngle {0:0.000}\n", this.italicAngle);
			}
			if(this.ascent != -1)
			{
				sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "/Ascent {0:0.000}\n", this.ascent);
			}
			if(this.descent != -1)
			{
				sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "/Descent {0:0.000}\n", this.descent);
			}
			if(this.leading != -1)
			{
				sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "/Leading {0:0.000}\n", this.leading);
			}
			if(this.capHeight != -1)
			{
				sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "/CapHeight {0:0.000}\n", this.capHeight);
			}
			if(this.xHeight != -1)
			{
				sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "/XHeight {0:0.000}\n", this.xHeight);
			}
			if(this.stemV != -1)
			{
				sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "/StemV {0:0.000}\n", this.stemV);
			}
			if(this.stemH != -1)
			{
				sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "/StemH {0:0.000}\n", this.stemH);
			}
			if(this.avgWidth != -1)
			{
				sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "/AvgWidth {0:0.000}\n", this.avgWidth);
			}
			if(this.maxWidth!=-1)
			{
				sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "/MaxWidth {0:0.000}\n", this.maxWidth);
			}
			if(this.missingWidth != -1)
			{
				sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "/MissingWidth {0:0.000}\n", this.missingWidth);
			}

			if(this.fontFile!=null)
			{

				if(this.fontFile.Length2!="")
				{
					sb.AppendFormat("/FontFile3 {0} 0 R\n", this.fontFile.ObjectNumber);
				}
				else
				{
					if(this.subtype=="/Type1")
					{
						sb.AppendFormat("/FontFile {0} 0 R\n", this.fontFile.ObjectNumber);
					}
					else
					{
						sb.AppendFormat("/FontFile2 {0} 0 R\n", this.fontFile.ObjectNumber);
					}
				}
			}
			if(this.charSet!="")
			{
				string tmp = PdfStringWriter.GetEncryptedString(this.document.SecurityManager, this.objectID, 0,
					Encoding.ASCII.GetBytes(this.charSet));
				sb.AppendFormat("/CharSet {0}\n", tmp);
			}
			if(this.style!=null)
			{
				sb.AppendFormat("/Style {0} 0 R\n", this.style.ObjectNumber);
			}
			if(this.lang!="")
			{
				sb.AppendFormat("/Lang {0}\n", this.lang);
			}
			if(this.cidSet!=null)
			{
				sb.AppendFormat("/CIDSet {0} 0 R\n", this.cidSet.ObjectNumber);
			}

			sb.Append(">>\nendobj\n");

			this.writeStringToStream(outputStream, sb.ToString());
		}

		internal override void Append(System.IO.Stream outputStream)
		{
			if(this.fontFile!=null)
			{
				this.fontFile.Append(outputStream);
			}
			if(this.style!=null)
			{
				this.style.Append(outputStream);
			}
			if(this.cidSet!=null)
			{
				this.cidSet.Append(outputStream);
			}
			base.Append(outputStream);		
		}

		internal override int CountObject()
		{
			int counter=0;

			if(this.fontFile!=null && !this.fontFile.IsObjectCounted)
			{
				counter++;
				counter+=this.fontFile.CountObject();
			}
			if(this.style!=null && !this.style.IsObjectCounted)
			{
				counter++;
				counter+=this.style.CountObject();
			}
			if(this.cidSet!=null && !this.cidSet.IsObjectCounted)
			{
				counter++;
				counter+=this.cidSet.CountObject();
			}
			isObjectCounted = true;

			return counter;
		}
	}
}
