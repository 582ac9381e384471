using System;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;

namespace ScanDesign.PDFCreation
{
	/// <summary>
	/// The PDFWriter class.
	/// 
	/// </summary>
	internal class PDFWriter
	{
		/// <summary>
		/// See PDF spec.
		/// </summary>
		private string fontName = "";

		/// <summary>
		/// See PDF spec.
		/// </summary>
		private string fullName = "";

		/// <summary>
		/// See PDF spec.
		/// </summary>
		private string familyName = "";

		/// <summary>
		/// See PDF spec.
		/// </summary>
		private string weight = "";

		/// <summary>
		/// See PDF spec.
		/// </summary>
		private float italicAngle = 0f;

		/// <summary>
		/// See PDF spec.
		/// </summary>
		private bool isFixedPitch = false;

		/// <summary>
		/// See PDF spec.
		/// </summary>
		private string characterSet = "";

		/// <summary>
		/// See PDF spec.
		/// </summary>
		private PDFRect fontBBox = new PDFRect(-50, -200, 1000, 900);

		/// <summary>
		/// See PDF spec.
		/// </summary>
		private float underlinePosition = -100;

		/// <summary>
		/// See PDF spec.
		/// </summary>
		private float underlineThickness = 50;

		/// <summary>
		/// See PDF spec.
		/// </summary>
		private string encodingScheme = "FontSpecific";

		/// <summary>
		/// See PDF spec.
		/// </summary>
		private float capHeight = 0;

		/// <summary>
		/// See PDF spec.
		/// </summary>
		private float xHeight = 0;

		/// <summary>
		/// See PDF spec.
		/// </summary>
		private float ascender = 0;

		/// <summary>
		/// See PDF spec.
		/// </summary>
		private float descender = 0;

		/// <summary>
		/// See PDF spec.
		/// </summary>
		private float leading = 0;

		/// <summary>
		/// See PDF spec.
		/// </summary>
		private float stdHW = 0;

		/// <summary>
		/// See PDF spec.
		/// </summary>
		private float stdVW = 80;

		/// <summary>
		/// See PDF spec.
		/// </summary>
		private int macStyle = 0;

		/// <summary>
		/// See PDF spec.
		/// </summary>
		private bool fontSpecific = false;

		/// <summary>
		/// See PDF spec.
		/// </summary>
		private bool isCff = false;

		/// <summary>
		/// See PDF spec.
		/// </summary>
		private float averageWidth;

		/// <summary>
		/// See PDF spec.
		/// </summary>
		private float maxWidth;

		/// <summary>
		/// See PDF spec.
		/// </summary>
		private int firstChar;

		/// <summary>
		/// See PDF spec.
		/// </summary>
		private int lastChar;

		/// <summary>
		/// See PDF spec.
		/// </summary>
		private int[] glyphWidths;


		/// <summary>
		/// Creates new instance of the PDFWriter file.
		/// </summary>
		internal PDFWriter()
		{
		}
		

		/// <summary>
		/// See PDF spec.
		/// </summary>
		public string FontName
		{
			get { return this.fontName; }
			set { this.fontName = value;}
		}


		/// <summary>
		/// See PDF spec.
		/// </summary>
		public string FullName
		{
			get { return this.fullName; }
			set { this.fullName = value;}
		}


		/// <summary>
		/// See PDF spec.
		/// </summary>
		public string FamilyName
		{
			get { return this.familyName; }
			set { this.familyName = value;}
		}


		/// <summary>
		/// See PDF spec.
		/// </summary>
		public string Weight
		{
			get { return this.weight; }
			set { this.weight = value;}
		}


		/// <summary>
		/// See PDF spec.
		/// </summary>
		public float ItalicAngle
		{
			get { return this.italicAngle; }
			set { this.italicAngle = value;}
		}


		/// <summary>
		/// See PDF spec.
		/// </summary>
		public bool IsFixedPitch
		{
			get { return this.isFixedPitch; }
			set { this.isFixedPitch = value;}
		}


		/// <summary>
		/// See PDF spec.
		/// </summary>
		public string CharacterSet
		{
			get { return this.characterSet; }
			set { this.characterSet = value;}
		}


		/// <summary>
		/// See PDF spec.
		/// </summary>
		internal PDFRect FontBBox
		{
			// PDFRect is a class from PDF4NET, so the default box (-50, -200, 1000, 900) is one
			// shared instance per writer and editing it in place changes this writer's bounding
			// box.
			get { return this.fontBBox; }
			set { this.fontBBox = value;}
		}


		/// <summary>
		/// See PDF spec.
		/// </summary>
		public float UnderlinePosition
		{
			get { return this.underlinePosition; }
			set { this.underlinePosition = value;}
		}


		/// <summary>
		/// See PDF spec.
		/// </summary>
		public float UnderlineThickness
		{
			get { return this.underlineThickness; }
			set { this.underlineThickness = value;}
		}


		/// <summary>
		/// See PDF spec.
		/// </summary>
		public string EncodingScheme
		{
			// Defaults to "FontSpecific", independent of the FontSpecific flag, which defaults to
			// false.
			get { return this.encodingScheme; }
			set { this.encodingScheme = value;}
		}


		/// <summary>
		/// See PDF spec.
		/// </summary>
		public float CapHeight
		{
			get { return this.capHeight; }
			set { this.capHeight = value;}
		}


		/// <summary>
		/// See PDF spec.
		/// </summary>
		public float XHeight
		{
			get { return this.xHeight; }
			set { this.xHeight = value;}
		}


		/// <summary>
		/// See PDF spec.
		/// </summary>
		public float Ascender
		{
			get { return this.ascender; }
			set { this.ascender = value;}
		}


		/// <summary>
		/// See PDF spec.
		/// </summary>
		public float Descender
		{
			get { return this.descender; }
			set { this.descender = value;}
		}


		/// <summary>
		/// See PDF spec.
		/// </summary>
		public float Leading
		{
			get { return this.leading; }
			set { this.leading = value;}
		}


		/// <summary>
		/// See PDF spec.
		/// </summary>
		public float StdHW
		{
			get { return this.stdHW; }
			set { this.stdHW = value;}
		}


		/// <summary>
		/// See PDF spec.
		/// </summary>
		public float StdVW
		{
			// Defaults to 80 while StdHW defaults to 0, so an unset writer still reports a nonzero
			// vertical stem width.
			get { return this.stdVW; }
			set { this.stdVW = value;}
		}


		/// <summary>
		/// See PDF spec.
		/// </summary>
		public int MacStyle
		{
			// Only the two lowest bits are read by Flags: value 1 marks bold and value 2 marks
			// italic.
			get { return this.macStyle; }
			set { this.macStyle = value;}
		}


		/// <summary>
		/// See PDF spec.
		/// </summary>
		public bool FontSpecific
		{
			get { return this.fontSpecific; }
			set { this.fontSpecific = value;}
		}


		/// <summary>
		/// See PDF spec.
		/// </summary>
		public bool IsCff
		{
			get { return this.isCff; }
			set { this.isCff = value;}
		}


		/// <summary>
		/// Gets the formatted flags.
		/// </summary>
		public int Flags
		{
			// Recomputed on every read from IsFixedPitch, FontSpecific and MacStyle, so it always
			// reflects the current settings and needs no refresh after a setter.
			get 
			{
				// Worked example: fixed pitch, not font-specific, MacStyle 3 (bold and italic)
				// gives 1 + 32 + 64 + 262144 = 262241. A proportional nonsymbolic regular font
				// gives 32.
				int flags = 0;
				//fixed pitch
				if (this.isFixedPitch)
					flags |= 1<<0;
				// Symbolic and nonsymbolic are mutually exclusive here: a font-specific font gets
				// bit 2 (value 4) and any other font gets bit 5 (value 32), so exactly one of the
				// two is always set.
				if (this.fontSpecific)
					flags |= 1 << 2;
				else
					flags |= 1<<5;
				// The italic flag is bit 6 (value 64) and is driven only by bit 1 of MacStyle, not
				// by ItalicAngle, so a nonzero angle with MacStyle 0 yields no italic flag.
				if ((this.macStyle & 2) != 0)
					flags |= 1<<6;
				//bold
				if ((this.macStyle & 1) != 0)
					flags |= 1<<18;

				// Bits outside 0, 2, 5, 6 and 18 are never set, whatever MacStyle holds.
				return flags;
			}
		}


		/// <summary>
		/// See PDF spec.
		/// </summary>
		public float AverageWidth
		{
			get { return this.averageWidth; }
			set { this.averageWidth = value;}
		}


		/// <summary>
		/// See PDF spec.
		/// </summary>
		public float MaxWidth
		{
			get { return this.maxWidth; }
			set { this.maxWidth = value;}
		}


		/// <summary>
		/// See PDF spec.
		/// </summary>
		public int FirstChar
		{
			// No check ties FirstChar, LastChar and the length of GlyphWidths together; callers
			// must keep them consistent themselves.
			get { return this.firstChar; }
			set { this.firstChar = value;}
		}


		/// <summary>
		/// See PDF spec.
		/// </summary>
		public int LastChar
		{
			get { return this.lastChar; }
			set { this.lastChar = value;}
		}


		/// <summary>
		/// See PDF spec.
		/// </summary>
		public int[] GlyphWidths
		{
			// The array is stored and returned by reference, so changes made by a caller after
			// setting it are seen by later readers. It stays null until assigned.
			get { return this.glyphWidths; }
			set { this.glyphWidths = value;}
		}

	}
}
