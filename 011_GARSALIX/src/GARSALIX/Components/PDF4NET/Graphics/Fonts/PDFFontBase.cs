/*
 * Base class for fonts that keeps size and style flags, gives each instance a random six-letter
 * label and reads resource and base font names from the font's COS dictionary. Text width comes
 * from MeasureString, which adds up per-character widths that derived classes supply through
 * GetCharWidth. GetFittedTextLength uses those widths to find where a line may break. EncodeText
 * turns justified text into a literal with spacing adjustments. Create inspects a loaded font
 * dictionary and picks the concrete font class for it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;

namespace GARSALIX.Components.PDF4NET.Graphics.Fonts
{
	/// <summary>
	/// This class provides basic functionality for font class
	/// </summary>
	public abstract class PDFFontBase
	{
		/// <summary>
		/// Random label of the form "/ABCDEF+", made in the constructor and protected so derived
		/// classes have access to it.
		/// </summary>
		protected string label;
		protected PDFFontMetrics fontMetrics;

		/// <summary>
		/// Null until FontDictionaryObject is set; ResourceName, BaseFont and FontName dereference
		/// it.
		/// </summary>
		PDFCosObject fontDictionaryObject = null;

		double orientation = 0.0;

		double size = 0.0;
		bool bold = false;
		bool italic = false;
		bool underline = false;
		bool strikethrough = false;
		bool overline = false;

		internal PDFFontBase()
		{
			// get random font label
			Guid gu = Guid.NewGuid();

			byte[] guidBytes = gu.ToByteArray();

			int seed = 0;
			for (int i = 0; i < guidBytes.Length; i++)
			{
				// Each GUID byte is weighted by a power of two from 2^15 down to 2^0, so the seed
				// stays below 2^24. Adding it to the tick count varies the seed for fonts created
				// within the same tick.
				seed += guidBytes[i] * (1 << (15 - i));
			}

			System.Random r = new System.Random(Environment.TickCount + seed);

			// Next(26) + 65 yields codes 65 to 90, the uppercase letters A to Z.
			int cod1 = r.Next(26) + 65;
			int cod2 = r.Next(26) + 65;
			int cod3 = r.Next(26) + 65;
			int cod4 = r.Next(26) + 65;
			int cod5 = r.Next(26) + 65;
			int cod6 = r.Next(26) + 65;

			// Six letters with a leading slash and a trailing plus, for example "/QWERTY+".
			label = String.Format(
				System.Globalization.CultureInfo.InvariantCulture,
				"/{0}{1}{2}{3}{4}{5}+",
				(char)cod1,
				(char)cod2,
				(char)cod3,
				(char)cod4,
				(char)cod5, (char)cod6);
		}

		/// <summary>
		/// Font metrics
		/// </summary>
		public PDFFontMetrics Metrics
		{
			get
			{
				return fontMetrics;
			}
		}

		internal PDFCosObject FontDictionaryObject
		{
			get
			{
				return fontDictionaryObject;
			}
			set
			{
				fontDictionaryObject = value;
			}
		}

		internal string ResourceName
		{
			get
			{
				return fontDictionaryObject.Dictionary.GetValue("/ResName", "");
			}

		}

		internal string FontName
		{
			get
			{
				string baseFont = BaseFont;
				// Removes a subset prefix, so "/ABCDEF+Helvetica" becomes "/Helvetica"; names
				// without a plus are returned unchanged.
				int iPlus = baseFont.IndexOf("+");
				if (iPlus >= 0)
				{
					baseFont = "/" + baseFont.Substring(iPlus + 1);
				}
				return baseFont;
			}
		}

		internal string BaseFont
		{
			get
			{
				return fontDictionaryObject.Dictionary.GetValue("/BaseFont", "");
			}
		}

		/// <summary>
		/// Members that throw NotSupportedException here must be overridden by any font type that
		/// is measured or encoded through them.
		/// </summary>
		internal virtual double AbsoluteHeight
		{
			get { throw new NotSupportedException(); }
		}

		internal virtual double Height
		{
			get { throw new NotSupportedException(); }
		}

		internal virtual bool IsWordSpacingSupported
		{
			get { throw new NotSupportedException(); }
		}

		internal double Orientation
		{
			get { return this.orientation; }
			set { this.orientation = value; }
		}

		internal virtual byte[] EncodeText(string text)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Builds a justified literal in which each space is preceded by a negative adjustment that
		/// spreads the leftover width across all spaces.
		/// </summary>
		internal virtual byte[] EncodeText(string text, double rectWidth)
		{
			int nSpaces = 0;
			// let's count spaces in the text
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == ' ')
					nSpaces++;
			}
			text = PDFEscapeString(text);
			double dx = 0;
			if (nSpaces > 0)
			{
				// dx is in thousandths of the font size. With rectWidth 100, measured width 90, 2
				// spaces and Size 10, dx = 1000*10/2/10 = 500, so each space becomes ")-500( " and
				// the negative number moves the following text right. Text without spaces gets no
				// adjustment.
				dx = 1000 * (rectWidth - MeasureString(text)) / nSpaces / Size;
				string wsSeparator = String.Format(System.Globalization.CultureInfo.InvariantCulture,
							")-{0:0.######}( ", dx);

				text = text.Replace(" ", wsSeparator);
			}

			text = "(" + text + ")";

			// The bytes are produced with Windows code page 1252.
			System.Text.Encoding enc
				= System.Text.Encoding.GetEncoding(1252);

			byte[] encodedText = enc.GetBytes(text);

			return encodedText;
		}

		internal virtual string PDFEscapeString(string str)
		{
			StringBuilder sb = new StringBuilder(str);
			// Backslashes are doubled first so that the backslashes added by the later
			// replacements are not doubled again.
			sb.Replace("\\", "\\\\");
			sb.Replace("\n", "\\n");
			sb.Replace("\r", "\\r");
			sb.Replace("\t", "\\t");
			sb.Replace("\b", "\\b");
			sb.Replace("\f", "\\f");
			sb.Replace("(", "\\(");
			sb.Replace(")", "\\)");
			return sb.ToString();
		}

		internal virtual void ParseText(string text)
		{
		}

		/// <summary>
		/// Calculates max column count for the text based on the rectangle width
		/// </summary>
		/// <param name="text">Text to process</param>
		/// <param name="width">Rectangle width</param>
		/// <param name="tfo">Text format options</param>
		/// <returns>Max symbols to fit in the text</returns>
		protected internal virtual int GetFittedTextLength(string text, double width, PDFTextFormatOptions tfo)
		{
			// Counts how many characters from the start of text fit in width, breaking only before
			// a word. The count includes separators already passed and any trimmed leading spaces.
			int last = 0;
			int i = 0;
			int leadingSpaces = 0;

			double l = 0.0;
			char[] whiteChars = new char[] { ' ' };
			char[] whiteAndLineFeed = new char[] { ' ', '\r' };

			bool withSeparator = false;
			bool firstTime = true;

			string tmp;

			// Leading spaces are kept only when whitespace is preserved and the alignment comes
			// before Justified. Otherwise they are stripped and their count is added back to the
			// result.
			if (tfo.KeepWhiteSpaces && ((int)tfo.Align < (int)TextAlign.Justified))
				tmp = text;
			else
			{
				tmp = text.TrimStart(whiteChars);
				leadingSpaces = (text.Length - tmp.Length);
			}

			do
			{
				// Each pass takes either the word before the next space or carriage return, or a
				// single separator character when one comes first.
				int index = tmp.IndexOfAny(whiteAndLineFeed);
				String s;

				if (index >= 0)
				{
					if (index == 0)
					{
						last = 1;
						withSeparator = false;
					}
					else
					{
						last = index;
						withSeparator = true;
					}

					s = tmp.Substring(0, last);
					tmp = tmp.Substring(last);
				}
				else
				{
					s = tmp;
					last = s.Length;
					tmp = "";
					withSeparator = true;
				}

				// l = width of processed line
				double l1 = MeasureString(s);

				// Only words can end the line: separators are always counted, and the first word
				// is never rejected here. Example with width 40, "ab" and "cd" each 20 wide and a
				// space 5 wide: "ab" gives 20, the space 25, then "cd" would reach 45, so the
				// result is 3, trailing space included; with width 50 the result is 5.
				if (withSeparator && ((l + l1) > width) && !firstTime)
					break;

				l += l1;
				i += last;

				if (withSeparator)
				{
					if (firstTime)
					{
						firstTime = false;
						// A first word wider than the whole width is either split at the last
						// character that fits, returning that character count, or, without
						// BreakLongWords, returned as a negated count.
						if (l1 > width)
						{
							if (tfo.BreakLongWords)
							{
								// need to break whole string
								double lp = 0.0;
								double l2 = 0.0;

								i = 0;
								for (i = 0; i < s.Length; i++)
								{
									l2 = MeasureString(s.Substring(i, 1));
									if ((lp + l2) > width)
										break;
									lp += l2;
								}
								break;
							}
							else
							{
								i = -i;
								break;
							}
						}
					}
				}
				// A carriage return ends the line after it has been counted.
				if (s != "" && s[0] == '\r')
					break;

			}
			while (tmp != "");

			return i + leadingSpaces;
		}

		/// <summary>
		/// Gets/sets font size
		/// </summary>
		public double Size
		{
			get { return size; }
			set { size = value; }
		}

		/// <summary>
		/// Gets/sets whether font is bold
		/// </summary>
		public virtual bool Bold
		{
			get { return bold; }
			set { bold = value; }
		}

		/// <summary>
		/// Gets/sets whether font is italic
		/// </summary>
		public virtual bool Italic
		{
			get { return italic; }
			set { italic = value; }
		}

		/// <summary>
		/// Gets/sets whether font is underlined
		/// </summary>
		public bool Underline
		{
			get { return underline; }
			set { underline = value; }
		}
		/// <summary>
		/// Gets/sets whether font is strikethroughed
		/// </summary>
		public bool Strikethrough
		{
			get { return strikethrough; }
			set { strikethrough = value; }
		}

		/// <summary>
		/// Gets/sets whether font is overlined
		/// </summary>
		public bool Overline
		{
			get { return overline; }
			set { overline = value; }
		}

		#region Methods

		/// <summary>
		/// Calculates string width on the content page
		/// </summary>
		/// <param name="text">Text to process</param>
		/// <returns>Returned width of calculated text</returns>
		public virtual double MeasureString(string text)
		// calculate string width
		{
			// Sums per-character widths from GetCharWidth, given in 1000-unit glyph space, and
			// scales the total by Size/1000; widths summing 1500 at Size 12 give 18. Bold italic
			// adds Size/10*0.39, which is 0.468 at Size 12. Null text measures as 0 apart from
			// that extra.
			double w = 0.0;
			if (text != null)
			{
				for (int i = 0; i < text.Length; i++)
				{
					w += this.GetCharWidth(text[i]);
				}
			}

			double wItalic = 0.0;
			if (Bold && Italic)
				wItalic = Size / 10 * 0.39;

			return w * Size / 1000 + wItalic;

		}

		/// <summary>
		/// Gets char width in 1000-point system
		/// </summary>
		/// <param name="charCode">Character to get its width</param>
		/// <returns>Char width</returns>
		public virtual double GetCharWidth(char charCode)
		{
			throw new NotSupportedException();
		}

		internal static PDFFontBase Create(PDFCosObject fontDictionaryObject)
		{
			PDFFontBase font = null;
			// The concrete class is chosen from /Subtype; any other subtype, or a Type0 font
			// without /DescendantFonts, returns null.
			string subType = fontDictionaryObject.Dictionary.GetValue("/Subtype", "");
			string baseFont = fontDictionaryObject.Dictionary.GetValue("/BaseFont", "");

			switch (subType)
			{
				case "/Type1":
					PDFCosObject fontDescriptorObject =
						fontDictionaryObject.Dictionary.GetValue("/FontDescriptor", (PDFCosObject)null);
					if (fontDescriptorObject == null)
					{
						font = new PDFFont(fontDictionaryObject);
						// A Type1 font with no descriptor gets /WinAnsiEncoding written into its
						// dictionary when /Encoding is absent.
						if (fontDictionaryObject.Dictionary["/Encoding"] == null)
							fontDictionaryObject.Dictionary["/Encoding"] = new PDFName("/WinAnsiEncoding");
					}
					else
					{
						int standardFontIndex = Array.IndexOf<string>(PDFFont.StandardFontNames, baseFont);
						// A standard font name with no /Widths array uses PDFFont; otherwise the
						// font is treated as a PostScriptFont.
						if (standardFontIndex != -1 && fontDictionaryObject.Dictionary["/Widths"] == null)
							font = new PDFFont(fontDictionaryObject);
						else
							font = new PostScriptFont(fontDictionaryObject);
					}
					break;
				case "/TrueType":
					font = new TrueTypeFont(fontDictionaryObject, false);
					break;
				case "/Type0":
					// CJKFont is chosen only when the base font name is found at a position above
					// 0 in Cjkfonts.FontNames.
					if (Array.IndexOf<string>(Cjkfonts.FontNames, baseFont) > 0)
					{
						font = new CJKFont(fontDictionaryObject);
					}
					else
					{
						PDFArray arr = fontDictionaryObject.Dictionary.GetValue("/DescendantFonts", (PDFArray)null);
						if (arr != null)
						{
							// Only the first descendant font is inspected: CIDFontType2 leads to
							// TrueTypeFont, and anything else to Type0Font.
							PDFDictionary obj = arr.dictItem(0);
							subType = obj.GetValue("/Subtype", "");
							if (subType == "/CIDFontType2")
							{
								font = new TrueTypeFont(fontDictionaryObject, false);
							}
							else
							{
								font = new Type0Font(fontDictionaryObject);
							}
						}
					}
					break;
			}

			return font;
		}
		#endregion
	}
}
