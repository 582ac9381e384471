using System;
using System.IO;
using System.Text;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;

namespace GARSALIX.Components.PDF4NET.Graphics
{
	/// <summary>
	/// Represents document text font.
	/// </summary>
	public class PDFFont : PDFObject
	{
		internal UnicodeCMap unicodeCMap;

		protected PDFFontMetrics fontMetrics;
		protected string fontEncoding = "/WinAnsiEncoding";
        protected FontFace fontFace;
		protected float size;
		
		/// <summary>
		/// This value is in radians and starts at zero, which means horizontal text.
		/// </summary>
		protected float orientation = 0;

		protected bool bold;
		protected bool italic;
		protected bool underline;
		protected bool strikethrough;
		protected bool overline;

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFFont"/> class 
		/// with <see cref="PDFFont.FontFace"/> Helvetica and size 10.
		/// </summary>
		public PDFFont() : this(FontFace.Helvetica, 10)
		{
			// The chained constructor has already set unicodeCMap. The first branch runs and the
			// metrics are rebuilt from the same AFM.
			AFM afm = null;
            if(GetUnicodeCMap() != null)
            {
                afm = GetUnicodeCMap().AFM;
            }else{
                unicodeCMap = GetUnicodeCMap(this.FontIndex);
                afm = unicodeCMap.AFM;
            }

			fontMetrics = new PDFFontMetrics(afm.FamilyName, afm.Weight, afm.FontBBox,
				afm.EncodingScheme, afm.CapHeight, afm.XHeight, afm.Ascender, afm.Descender,
				afm.UnderlinePosition, afm.UnderlineThickness, afm.ItalicAngle);
		}
  
		/// <summary>
		/// Initializes a new instance of the <see cref="PDFFont"/> class with specified font face and size.
		/// </summary>
		/// <param name="fontFace">Font name</param>
		/// <param name="size">Font size</param>
		public PDFFont(FontFace fontFace, float size)
		{
			this.size = size;
			this.fontFace = fontFace;
        
			italic = false;
			bold = false;
			underline = false;
			strikethrough = false;
			overline = false;

			AFM afm = null;
			// GetUnicodeCMap is virtual, so a subclass can supply its own cmap here. Otherwise the
			// standard regular variant for the face is used, since bold and italic were just
			// cleared.
			if(GetUnicodeCMap() != null)
			{
				afm = GetUnicodeCMap().AFM;
			}
			else
			{
				unicodeCMap = GetUnicodeCMap(FontIndex);
				afm = unicodeCMap.AFM;
			}

			fontMetrics = new PDFFontMetrics(afm.FamilyName, afm.Weight, afm.FontBBox,
				afm.EncodingScheme, afm.CapHeight, afm.XHeight, afm.Ascender, afm.Descender,
				afm.UnderlinePosition, afm.UnderlineThickness, afm.ItalicAngle);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFFont"/> class.
		/// </summary>
		/// <param name="fontName">Font name</param>
		/// <param name="size">Size</param>
		internal PDFFont(string fontName, float size)
		{
			FontFace fontFace = FontFace.Helvetica;
			// Matching is case-insensitive by substring, and the first family found wins. For
			// example, "Times-BoldItalic" gives TimesRoman with bold and italic set.
			fontName = fontName.ToLower();

			if(fontName.IndexOf("helvetica") != -1)
			{
				fontFace = FontFace.Helvetica;
			}
			else if(fontName.IndexOf("times") != -1)
			{
				fontFace = FontFace.TimesRoman;
			}
			else if(fontName.IndexOf("courier") != -1)
			{
				fontFace = FontFace.Courier;
			}
			else if(fontName.IndexOf("zapfdingbats") != -1)
			{
				fontFace = FontFace.ZapfDingbats;
			}
			else if(fontName.IndexOf("symbol") != -1)
			{
				fontFace = FontFace.Symbol;
			}
			else // unknown name, use Helvetica
			{
				fontFace = FontFace.Helvetica;
			}
			
			this.size = size;
			this.fontFace = fontFace;

			// italic
			italic = fontName.IndexOf("italic") != -1 || fontName.IndexOf("oblique") != -1;
			bold = fontName.IndexOf("bold") != -1;

			underline = false;
			strikethrough = false;
			overline = false;

			// This always replaces any cmap with the standard one for the parsed face and style.
			// The second call then reads it back.
			unicodeCMap = GetUnicodeCMap(FontIndex);
			AFM afm = GetUnicodeCMap().AFM;
			fontMetrics = new PDFFontMetrics(afm.FamilyName, afm.Weight, afm.FontBBox,
				afm.EncodingScheme, afm.CapHeight, afm.XHeight, afm.Ascender, afm.Descender,
				afm.UnderlinePosition, afm.UnderlineThickness, afm.ItalicAngle);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFFont"/> class.
		/// </summary>
		/// <param name="font">Other PDF font</param>
		public PDFFont(PDFFont font)
		{
			size = font.Size;
			fontFace = font.FontFace;
        
			italic = font.Italic;
			bold = font.Bold;
			underline = font.Underline;
			strikethrough = font.Strikethrough;
			overline = font.Overline;

			// This shares the source font's cmap object instead of building a new one, so both
			// fonts refer to the same instance.
			unicodeCMap = font.GetUnicodeCMap();
			AFM afm = GetUnicodeCMap().AFM;
			fontMetrics = new PDFFontMetrics(afm.FamilyName, afm.Weight, afm.FontBBox,
				afm.EncodingScheme, afm.CapHeight, afm.XHeight, afm.Ascender, afm.Descender,
				afm.UnderlinePosition, afm.UnderlineThickness, afm.ItalicAngle);
		}

		/// <summary>
		/// Gets or sets associated with the font unicode cmap file.
		/// </summary>
		/// <value>The unicode CMAP.</value>
		internal virtual UnicodeCMap GetUnicodeCMap()
		{
			return unicodeCMap;
		}

		/// <summary>
		/// Gets or sets associated with the font unicode cmap file.
		/// </summary>
		/// <value>The unicode CMAP.</value>
		internal virtual void SetUnicodeCMap(UnicodeCMap t_UnicodeCMap)
		{
			unicodeCMap = t_UnicodeCMap;
		}

		/// <summary>
		/// Gets font metrics.
		/// </summary>
		/// <value>The metrics.</value>
		public PDFFontMetrics Metrics
		{
			get
			{
				return fontMetrics;
			}
		}

		/// <summary>
		/// Gets or sets font encoding.
		/// </summary>
		/// <value>The font encoding.</value>
		internal string GetFontEncoding()
		{
			return fontEncoding;
		}
		
		/// <summary>
		/// Gets or sets font encoding.
		/// </summary>
		/// <value>The font encoding.</value>
		internal void SetFontEncoding(string t_UnicodeCMap)
		{
			fontEncoding = t_UnicodeCMap;
		}
		
		/// <summary>
		/// Gets or sets the font face.
		/// </summary>
		/// <value>The font face.</value>
		public FontFace FontFace
		{
			get
			{
				return fontFace;
			}
			set
			{
				fontFace = value;
			}
		}

		/// <summary>
		/// Gets or sets the font size.
		/// </summary>
		/// <value>The size.</value>
		public float Size
		{
			get 
			{ 
				return size; 
			}
			set 
			{
				size = value;
			}
		}

		/// <summary>
		/// Get font orientation in radians
		/// </summary>
		internal float GetOrientation()
		{
			return orientation;
		}
		
		/// <summary>
		/// Set font orientation in radians
		/// </summary>
		internal void SetOrientation(float t_UnicodeCMap)
		{
			orientation = t_UnicodeCMap;
		}
		
		/// <summary>
		/// Gets or sets the font bold property.
		/// </summary>
		/// <value><c>true</c> if bold; otherwise, <c>false</c>.</value>
		public bool Bold
		{
			get			
			{ 
				return bold;
			}
			set			
			{ 
				bold = value;
			}
		}

		/// <summary>
		/// Gets or sets the font italic property.
		/// </summary>
		/// <value><c>true</c> if italic; otherwise, <c>false</c>.</value>
		public bool Italic
		{
			get			
			{ 
				return italic;
			}
			set			
			{ 
				italic = value;
			}
		}

		/// <summary>
		/// Gets or sets the text underline property.
		/// </summary>
		/// <value><c>true</c> if underline; otherwise, <c>false</c>.</value>
		public bool Underline
		{
			get			
			{ 
				return underline;
			}
			set			
			{ 
				underline = value;
			}
		}

		/// <summary>
		/// Gets or sets the text strikethrough property.
		/// </summary>
		/// <value><c>true</c> if strikethrough; otherwise, <c>false</c>.</value>
		public bool Strikethrough
		{
			get			
			{ 
				return strikethrough;
			}
			set			
			{ 
				strikethrough = value;
			}
		}

		/// <summary>
		/// Gets or sets the text overline property.
		/// </summary>
		/// <value><c>true</c> if overline; otherwise, <c>false</c>.</value>
		public bool Overline
		{
			get			
			{ 
				return overline;
			}
			set			
			{ 
				overline = value;
			}
		}
		
		/// <summary>
		/// Get corresponding Unicode CMAP index
		/// </summary>
		internal int FontIndex
		{
			get 
			{
				// The table is laid out in blocks of four per family (regular, bold, italic, bold
				// italic): Helvetica 0-3, Times 4-7, Courier 8-11. Symbol (12) and ZapfDingbats
				// (13) ignore Bold and Italic. A face outside these five leaves -1.
				int unicodeCmapIndex = -1;
				if(FontFace == FontFace.Helvetica)
				{
					if(Bold && Italic)
					{
						unicodeCmapIndex = 3;
					}
					else if(Bold)
					{
						unicodeCmapIndex = 1;
					}
					else if(Italic)
					{
						unicodeCmapIndex = 2;
					}
					else
					{
						unicodeCmapIndex = 0;
					}
				}

				if(FontFace == FontFace.TimesRoman)
				{
					if(Bold && Italic)
					{
						unicodeCmapIndex = 7;
					}
					else if(Bold)
					{
						unicodeCmapIndex = 5;
					}
					else if(Italic)
					{
						unicodeCmapIndex = 6;
					}
					else
					{
						unicodeCmapIndex = 4;
					}
				}

				if(FontFace == FontFace.Courier)
				{
					if(Bold && Italic)
					{
						unicodeCmapIndex = 11;
					}
					else if(Bold)
					{
						unicodeCmapIndex = 9;
					}
					else if(Italic)
					{
						unicodeCmapIndex = 10;
					}
					else
					{
						unicodeCmapIndex = 8;
					}
				}

				if(FontFace == FontFace.Symbol)
				{
					unicodeCmapIndex = 12;
				}
				if(FontFace == FontFace.ZapfDingbats)
				{
					unicodeCmapIndex = 13;
				}
				
				return unicodeCmapIndex;
			}
		}

		private UnicodeCMap GetUnicodeCMap(int index)
		{
            // The index must fall inside UnicodeCMaps.All. FontIndex yields -1 for any face it
            // does not list.
            UnicodeCMap tempUnicodeCMap = UnicodeCMaps.All[index];
            UnicodeCMap newUnicodeCMap = new UnicodeCMap(tempUnicodeCMap.FirstIndex, tempUnicodeCMap.LastIndex, 0, 255,
                "", tempUnicodeCMap.AFM, tempUnicodeCMap.FileName, tempUnicodeCMap.BinaryFile);
            return newUnicodeCMap;

		}

		/// <summary>
		/// The FontFace, Bold and Italic setters change only fields. Call this afterwards so the
		/// cmap and metrics match the new style.
		/// </summary>
		internal void UpdateFontMetrics()
		{
			unicodeCMap = GetUnicodeCMap(FontIndex);
			AFM afm = unicodeCMap.AFM;
			fontMetrics = new PDFFontMetrics(afm.FamilyName, afm.Weight, afm.FontBBox,
				afm.EncodingScheme, afm.CapHeight, afm.XHeight, afm.Ascender, afm.Descender,
				afm.UnderlinePosition, afm.UnderlineThickness, afm.ItalicAngle);
		}

		/// <summary>
		/// Each delimiter, space and percent becomes #xx, its hex code, as in a PDF name. For
		/// example, "A B(1)" becomes "A#20B#281#29".
		/// </summary>
		internal string StringWithFontEscapeChar(string text)
		{
			string result = text.Replace("(", "#28");
			result = result.Replace(")", "#29");
			result = result.Replace("[", "#5B");
			result = result.Replace("]", "#5D");
			result = result.Replace("<", "#3C");
			result = result.Replace(">", "#3E");
			result = result.Replace("{", "#7B");
			result = result.Replace("}", "#7D");
			result = result.Replace("/", "#2F");
			result = result.Replace("%", "#25");
			result = result.Replace(" ", "#20");
			return result;
		}

		
		/// <summary>
		/// This function returns measured width of string in points
		/// </summary>
		public virtual float MeasureString(string text)
		{
			return UnicodeCMaps.MeasureString(this, text);
		}

		/// <summary>
		/// This function returns measured width of char code in points
		/// </summary>
		public virtual float GetCharWidth(char charCode)
		{
			return UnicodeCMaps.MeasureString(this, charCode);
		}
		
		// assign object to first page
		internal protected override void AssignObjectToFirstPage(int firstPageID)
		{
			base.AssignObjectToFirstPage(firstPageID);
			// The cmap is tied to the same first page as the font that uses it.
			if(GetUnicodeCMap()!=null)
				GetUnicodeCMap().AssignObjectToFirstPage(firstPageID);
		}
		
		// save object in PDF document
		internal protected override void SaveObject(PDFDocument doc, Stream pdfStream)
		{
			// A font shared by several places is written only once for each document number.
			if (IsSaved(doc.GetNumberOfDocument()))
				return;
				
			base.SaveObject(doc, pdfStream);

			StringBuilder sb = new StringBuilder();
                        
			// With an empty encoding, the /Encoding entry is left out and the viewer uses the
			// font's built-in encoding.
			if (GetUnicodeCMap().GetFontEncoding() == "")
			    sb.AppendFormat("{0} 0 obj\n<<\n/Type /Font\n/Subtype /{1}\n/BaseFont /{2}\n/Name /{3}\n>>\nendobj\n", 
					    objectID, "Type1", GetUnicodeCMap().GetFontName(), GetUnicodeCMap().GetShortName());
			else
			    sb.AppendFormat("{0} 0 obj\n<<\n/Type /Font\n/Subtype /{1}\n/BaseFont /{2}\n/Encoding /{3}\n/Name /{4}\n>>\nendobj\n", 
					    objectID, "Type1",
					    GetUnicodeCMap().GetFontName(), GetUnicodeCMap().GetFontEncoding(),
					    GetUnicodeCMap().GetShortName());

			// The byte count of the written object is recorded per object ID in the document.
			long start = pdfStream.Position;
			WriteObjectToStream(pdfStream, sb);
			long end = pdfStream.Position;
			doc.SetObjectLength(objectID, end - start);
			
		}
		
	}
}
