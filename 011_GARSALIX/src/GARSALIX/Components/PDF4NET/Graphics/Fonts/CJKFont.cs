/*
 * Builds and describes a CJK font for PDF output: from a face value and the Bold/Italic state it
 * assembles a Type0 font dictionary whose single CIDFontType2 descendant points at a
 * FontDescriptor, filled from the static tables in Cjkfonts. Each constructor stores that
 * dictionary in FontDictionaryObject and then calls ProcessFontDictionary, which reads the
 * descriptor back into fontMetrics, so the dictionary must exist before metrics are read. Changing
 * the face, Bold or Italic builds a fresh dictionary. For layout it supplies fixed half or full
 * widths, a line-fitting routine that breaks after CJK characters or spaces, and hex encoders that
 * write each character as a two-byte code.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Graphics.Fonts
{
	/// <summary>
	/// Represents a CJK (Chinese, Japanese, Korean) font.
	/// </summary>
    public class CJKFont : PDFFontBase
    {
        #region Private Fields
        /// <summary>
        /// Face of the CJK font.
        /// </summary>
        private CJKFontFace cjkFontFace;
        #endregion

		#region Public Constructors
		/// <summary>
		/// Initializes a new instance of the CJKFont class with the specified <see cref="CJKFontFace">CJKFontFace</see> and
		/// size.
		/// </summary>
		/// <param name="cjkFontFace">The new <see cref="CJKFontFace">CJKFontFace</see> as the font family name.</param>
		/// <param name="size">The size of the new font.</param>
		public CJKFont(CJKFontFace cjkFontFace, double size)
        {
            // The face is stored first because GetFontDictionaryCosObject indexes the Cjkfonts
            // tables with (int)cjkFontFace and picks the font name through GetFontCode.
            this.cjkFontFace = cjkFontFace;

            // Size is not written into the dictionary; it only scales widths and heights in the
            // measuring members below.
            Size = size;

            // Build then process, in this order: ProcessFontDictionary reads the descriptor out of
            // FontDictionaryObject, so that object has to be set first.
            this.FontDictionaryObject = this.GetFontDictionaryCosObject();
            ProcessFontDictionary();
        }

		/// <summary>
		/// Initializes a new instance of the CJKFont class from another <see cref="CJKFont">CJKFont</see>.
		/// </summary>
		/// <param name="font">The other <see cref="CJKFont">CJKFont</see> font.</param>
        public CJKFont(CJKFont font)
        {
            Size = font.Size;
            // The face is copied before Italic and Bold because those overridden setters rebuild
            // the dictionary from cjkFontFace whenever their value changes.
            this.cjkFontFace = font.CJKFontFace;
            Italic = font.Italic;
            Bold = font.Bold;
            Underline = font.Underline;
            Strikethrough = font.Strikethrough;
            Overline = font.Overline;

            // Built again after every style flag is copied, so the name reflects the copied
            // Bold/Italic combination and the metrics are read from it.
            this.FontDictionaryObject = this.GetFontDictionaryCosObject();
            ProcessFontDictionary();
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="CJKFont">CJKFont</see> class from the specified <see cref="PDFCosObject">PDFCosObject</see>.
		/// </summary>
		/// <param name="fontDictionaryObject">The <see cref="PDFCosObject">PDFCosObject</see> object of the font.</param>
		internal CJKFont(PDFCosObject fontDictionaryObject)
		{
            // Used for a dictionary that already exists; cjkFontFace is not assigned, so
            // AbsoluteHeight reads the table row for the field's default value, while fontMetrics
            // come from the dictionary's own descriptor under its first /DescendantFonts entry.
            this.FontDictionaryObject = fontDictionaryObject;
            ProcessFontDictionary();
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the <see cref="CJKFontFace">CJKFontFace</see>.
		/// </summary>
        public CJKFontFace CJKFontFace
        {
            get
            {
                return cjkFontFace;
            }
		    set
		    {
                // Returning on an unchanged value avoids building an identical dictionary.
                if (value == cjkFontFace)
                {
                    return;
                }
                cjkFontFace = value;
                // A new dictionary object replaces the old one rather than editing it, because the
                // font name depends on the face and the style together.
                FontDictionaryObject = GetFontDictionaryCosObject();
		    }
        }

	    /// <summary>
	    /// Gets or sets a value indicating whether the font weight is bold.
	    /// </summary>
	    public override bool Bold
	    {
	        get
	        {
	            return base.Bold;
	        }
	        set
	        {
	            // Compared through the getter so an unchanged flag causes no rebuild; a change
	            // does, because GetFontCode picks the ,Bold or ,BoldItalic name from it.
	            if (value == Bold)
	            {
	                return;
	            }
	            base.Bold = value;
	            FontDictionaryObject = GetFontDictionaryCosObject();
	        }
	    }

	    /// <summary>
	    /// Gets or sets a value indicating whether the font face is italic.
	    /// </summary>
	    public override bool Italic
	    {
	        get
	        {
	            return base.Italic;
	        }
	        set
	        {
	            // Same rule as Bold: only a real change rebuilds, and the rebuilt name gains or
	            // loses the ,Italic or ,BoldItalic suffix.
	            if (value == Italic)
	            {
	                return;
	            }
	            base.Italic = value;
	            FontDictionaryObject = GetFontDictionaryCosObject();
	        }
	    }

		#endregion

        #region Public Methods
        /// <summary>
        /// Gets the advance width of the specified character (in 1000-unit text space) found
        /// in the operand text sent to a <see cref="PDF4NET.PDFTextShowingOperator">PDFTextShowingOperator</see>.
        /// </summary>
        /// <param name="charCode">Character code</param>
        /// <returns>Width</returns>
        public override double GetCharWidth(char charCode)
        {
		    // Codes below 256 count as half width (500 of 1000 units) and all others as full
		    // width, in line with /DW 1000 and the 500 widths in the /W tables; at size 12 that is
		    // 6 or 12 units once callers scale by Size/1000.
		    if (charCode < 256)
		    {
		        return 500;
		    }
		    return 1000;
        }

        #endregion

        #region Private Methods

		/// <summary>
		/// Gets a <see cref="PDFCosObject">PDFCosObject</see> Font Dictionary Object for the pdf4Net.
		/// </summary>
		/// <returns></returns>
		private PDFCosObject GetFontDictionaryCosObject()
		{
            // The font code selects the style-specific entry in FontNames, while index selects the
            // per-face row in every other table; both depend on the CJKFontFace values matching
            // the table order.
            int fontCode = this.GetFontCode();

            int index = (int)this.cjkFontFace;

            PDFDictionary pdfStyleDictionary = new PDFDictionary();
            // /Panose comes from the fourth entry of the face's CidSystemInfo row and is nested
            // under /Style in the descriptor.
            pdfStyleDictionary.SetString("/Panose", Cjkfonts.CidSystemInfo[index][3]);

            // Create FontDescriptor...
            PDFCosObject fontDescriptorCosObject = new PDFCosObject();
			fontDescriptorCosObject.Dictionary.SetName("/Type", "/FontDescriptor");
			fontDescriptorCosObject.Dictionary.SetName("/FontName", Cjkfonts.FontNames[fontCode]);
			fontDescriptorCosObject.Dictionary.SetInt("/Flags", Cjkfonts.Flags[index]);
			fontDescriptorCosObject.Dictionary.SetStringAsData("/FontBBox", Cjkfonts.FontBBoxes[index]);
            // Columns 0 to 10 of the face's Metrics row are written, in order, as the eleven
            // numeric descriptor keys below.
            fontDescriptorCosObject.Dictionary.SetDouble("/ItalicAngle", Cjkfonts.Metrics[index][0]);
            fontDescriptorCosObject.Dictionary.SetDouble("/Ascent", Cjkfonts.Metrics[index][1]);
            fontDescriptorCosObject.Dictionary.SetDouble("/Descent", Cjkfonts.Metrics[index][2]);
            fontDescriptorCosObject.Dictionary.SetDouble("/Leading", Cjkfonts.Metrics[index][3]);
            fontDescriptorCosObject.Dictionary.SetDouble("/CapHeight", Cjkfonts.Metrics[index][4]);
            fontDescriptorCosObject.Dictionary.SetDouble("/XHeight", Cjkfonts.Metrics[index][5]);
            fontDescriptorCosObject.Dictionary.SetDouble("/StemV", Cjkfonts.Metrics[index][6]);
            fontDescriptorCosObject.Dictionary.SetDouble("/StemH", Cjkfonts.Metrics[index][7]);
            fontDescriptorCosObject.Dictionary.SetDouble("/AvgWidth", Cjkfonts.Metrics[index][8]);
            fontDescriptorCosObject.Dictionary.SetDouble("/MaxWidth", Cjkfonts.Metrics[index][9]);
            fontDescriptorCosObject.Dictionary.SetDouble("/MissingWidth", Cjkfonts.Metrics[index][10]);
            fontDescriptorCosObject.Dictionary.SetValue("/Style", pdfStyleDictionary);

            PDFDictionary pdfCidSystemInfoDictionary = new PDFDictionary();
            // Registry, Ordering and Supplement are the first three entries of the row; together
            // they name the character collection that the CIDs refer to.
            pdfCidSystemInfoDictionary.SetString("/Registry", Cjkfonts.CidSystemInfo[index][0]);
            pdfCidSystemInfoDictionary.SetString("/Ordering", Cjkfonts.CidSystemInfo[index][1]);
            pdfCidSystemInfoDictionary.SetStringAsData("/Supplement", Cjkfonts.CidSystemInfo[index][2]);

			// Create DecendanceFont...
            PDFCosObject decendanceFontCosObject = new PDFCosObject();
			decendanceFontCosObject.Dictionary.SetName("/Type", "/Font");
			// A CIDFontType2 descendant under a Type0 parent is the composite-font layout; the
			// descriptor gets no font file entry, so only names and metrics are written.
			decendanceFontCosObject.Dictionary.SetName("/Subtype", "/CIDFontType2");
			decendanceFontCosObject.Dictionary.SetName("/BaseFont", Cjkfonts.FontNames[fontCode]);
			decendanceFontCosObject.Dictionary.SetValue("/CIDSystemInfo", pdfCidSystemInfoDictionary);
            decendanceFontCosObject.Dictionary.SetValue("/FontDescriptor", fontDescriptorCosObject);
            // /W gives explicit widths for some CID ranges and /DW 1000 covers every CID not
            // listed there.
            decendanceFontCosObject.Dictionary.SetStringAsData("/W", Cjkfonts.Widths[index]);
            decendanceFontCosObject.Dictionary.SetDouble("/DW", 1000);

			// Create font...
            PDFCosObject fontCosObject = new PDFCosObject();
			fontCosObject.Dictionary.SetName("/Type", "/Font");
			fontCosObject.Dictionary.SetName("/Subtype", "/Type0");
			// The encoding is a UCS2 CMap taken from the face's row, matching EncodeText, which
			// writes each character as its two-byte UTF-16 code.
			fontCosObject.Dictionary.SetName("/Encoding", Cjkfonts.Encodings[index]);
			fontCosObject.Dictionary.SetName("/BaseFont", Cjkfonts.FontNames[fontCode]);
			// The array holds exactly one descendant, which ProcessFontDictionary reads as element
			// 0.
			PDFArray arr = new PDFArray();
            arr.Add(decendanceFontCosObject);
			fontCosObject.Dictionary.SetArray("/DescendantFonts", arr);
            // /ResName gets the same style-specific name as /BaseFont.
            fontCosObject.Dictionary.SetName("/ResName", Cjkfonts.FontNames[fontCode]);

			return fontCosObject;
		}
		#endregion

		/// <summary>
		/// Processes the font dictionary and sets the font metrics.
		/// </summary>
	    private void ProcessFontDictionary()
	    {
            // Relies on the Type0 layout built above: the first /DescendantFonts entry is read and
            // its /FontDescriptor supplies every metric, with 0 passed as the default for absent
            // numeric keys.
            PDFArray pdfArray = this.FontDictionaryObject.Dictionary.GetArray("/DescendantFonts", null);

            PDFDictionary pdfDictionary1 = pdfArray.dictItem(0);

            PDFDictionary pdfFontDescriptorDict = pdfDictionary1.GetDictionary("/FontDescriptor", null);

            // Substring(1) drops the leading slash of the name before unescaping; with the "/"
            // default a missing /FontName comes out as an empty string.
            string strFontName = GARSALIX.Components.PDF4NET.PDFIO.UnescapeName(pdfFontDescriptorDict.GetString("/FontName", "/").Substring(1));
            // The box is read as text, with an all-zero box as default, and handed to
            // PDFFontMetrics as a string.
            string fontBBox = pdfFontDescriptorDict.GetString("/FontBBox", "[0 0 0 0]");
            double ascent = pdfFontDescriptorDict.GetDouble("/Ascent", 0);
            double descent = pdfFontDescriptorDict.GetDouble("/Descent", 0);
            double leading = pdfFontDescriptorDict.GetDouble("/Leading", 0);
            double capHeight = pdfFontDescriptorDict.GetDouble("/CapHeight", 0);
            double xHeight = pdfFontDescriptorDict.GetDouble("/XHeight", 0);
            double stemV = pdfFontDescriptorDict.GetDouble("/StemV", 0);
            double stemH = pdfFontDescriptorDict.GetDouble("/StemH", 0);
            double avgWidth = pdfFontDescriptorDict.GetDouble("/AvgWidth", 0);
            double maxWidth = pdfFontDescriptorDict.GetDouble("/MaxWidth", 0);

            // /ItalicAngle and /MissingWidth are written to the descriptor but not read back here.
            this.fontMetrics = new PDFFontMetrics(strFontName,
                ascent, descent, leading, capHeight, xHeight,
                stemV, stemH, avgWidth,
                maxWidth, fontBBox);
	    }

	    /// <summary>
		/// Gets the font code based on this instance state (Bold/Italic).
		/// </summary>
		/// <returns></returns>
        private int GetFontCode()
		{
            // Each face owns four consecutive codes: base for regular, +1 Bold, +2 Italic, +3
            // both; e.g. HeiseiMinchoW3 with Bold only gives 5, the /HeiseiMin-W3,Bold entry. For
            // a face matched by no branch the code stays -1, and indexing FontNames with it throws
            // IndexOutOfRangeException.
            int fontCode = -1;

			// KozMinProVI is tested first but its codes are the last block, 28 to 31, in
			// FontNames.
			if (this.CJKFontFace == CJKFontFace.KozMinProVIRegular)
			{
				// Bold && Italic is tested before Bold alone; the other order would send a font
				// that is both to the Bold-only code.
				if (Bold && Italic)
				{
					fontCode = 31;
				}
				else if (Bold)
				{
					fontCode = 29;
				}
				else if (Italic)
				{
					fontCode = 30;
				}
				else
				{
					fontCode = 28;
				}
			}
			
			if (this.CJKFontFace == CJKFontFace.HeiseiKakuGoW5)
			{
				if (Bold && Italic)
				{
					fontCode = 3;
				}
				else if (Bold)
				{
					fontCode = 1;
				}
				else if (Italic)
				{
					fontCode = 2;
				}
				else
				{
					fontCode = 0;
				}
			}

			if (this.CJKFontFace == CJKFontFace.HeiseiMinchoW3)
			{
				if (Bold && Italic)
				{
					fontCode = 7;
				}
				else if (Bold)
				{
					fontCode = 5;
				}
				else if (Italic)
				{
					fontCode = 6;
				}
				else
				{
					fontCode = 4;
				}
			}

			if (CJKFontFace == CJKFontFace.HanyangSystemsGothicMedium)
			{
				if (Bold && Italic)
				{
					fontCode = 11;
				}
				else if (Bold)
				{
					fontCode = 9;
				}
				else if (Italic)
				{
					fontCode = 10;
				}
				else
				{
					fontCode = 8;
				}
			}

			if (CJKFontFace == CJKFontFace.HanyangSystemsShinMyeongJoMedium)
			{
				if (Bold && Italic)
				{
					fontCode = 15;
				}
				else if (Bold)
				{
					fontCode = 13;
				}
				else if (Italic)
				{
					fontCode = 14;
				}
				else
				{
					fontCode = 12;
				}
			}

			if (CJKFontFace == CJKFontFace.MonotypeHeiMedium)
			{
				if (Bold && Italic)
				{
					fontCode = 19;
				}
				else if (Bold)
				{
					fontCode = 17;
				}
				else if (Italic)
				{
					fontCode = 18;
				}
				else
				{
					fontCode = 16;
				}
			}

			if (CJKFontFace == CJKFontFace.MonotypeSungLight)
			{
				if (Bold && Italic)
				{
					fontCode = 23;
				}
				else if (Bold)
				{
					fontCode = 21;
				}
				else if (Italic)
				{
					fontCode = 22;
				}
				else
				{
					fontCode = 20;
				}
			}

			if (CJKFontFace == CJKFontFace.SinoTypeSongLight)
			{
				if (Bold && Italic)
				{
					fontCode = 27;
				}
				else if (Bold)
				{
					fontCode = 25;
				}
				else if (Italic)
				{
					fontCode = 26;
				}
				else
				{
					fontCode = 24;
				}
			}

            return fontCode;
		}

        #region Internal Properties		
        /// <summary>
        /// Gets the height above the baseline.
        /// </summary>
        internal override double AbsoluteHeight
        {
            get 
            {
                // CapHeight, column 4 of the face's Metrics row, scaled by Size/1000; e.g. size 10
                // with 880 gives 8.8.
                int index = (int)this.cjkFontFace;
                return (this.Size * Cjkfonts.Metrics[index][4] / 1000);
            }
        }

        /// <summary>
        /// Gets the height of the font, which is LineDistance.
        /// </summary>
        internal override double Height
        {
            get 
            {
                // The line height is the font size itself; the table's /Leading is not added.
                return this.Size;
            }
        }

        internal override bool IsWordSpacingSupported
        {
            // PDF word spacing applies only to the single-byte code 32, and this font's strings
            // use two-byte codes, so word spacing cannot widen its spaces.
            get { return false; }
        }

	    #endregion Internal Properties

        #region Internal Methods
        /// <summary>
        /// Gets the fitted text length for the specified width.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="width">The width.</param>
        /// <param name="tfo"></param>
        /// <returns>Text length</returns>
        protected internal override int GetFittedTextLength(string text, double width, PDFTextFormatOptions tfo)
        {
            // Walks the text adding scaled widths until the next character would pass width or a
            // '\r' is met, remembering the last CJK character and the last space; the branches
            // after the loop turn that into the number of characters for the line.
            int iLen = text.Length;
            int iIndex = 0;
            // Both start at 0, which the branches below treat as none found, so a match at index 0
            // reads the same as no match.
            int iPrevChineaseCharIndex = 0;
            int iPrevSpaceCharIndex = 0;
            int iLineBreakCharIndex = -1;
            double dTotalWidth = 0;
            char[] aWordWrapDelimiters = new char[] { ' ', '\r' };
            while (iIndex < iLen)
            {
                char ch = text[iIndex];
                StringUtility.CharType pdf4Net_CharType = StringUtility.CheckCharType((ch.ToString()));

                if (pdf4Net_CharType == StringUtility.CharType.Chinese ||
                    pdf4Net_CharType == StringUtility.CharType.Japanese ||
                    pdf4Net_CharType == StringUtility.CharType.Korean)
                {
                    iPrevChineaseCharIndex = iIndex;
                }
                if (text[iIndex] == ' ')
                {
                    iPrevSpaceCharIndex = iIndex;
                }
                if (text[iIndex] == '\r')
                {
                    iLineBreakCharIndex = iIndex;
                    break;
                }
                // GetCharWidth is in thousandths of the size, so at size 10 a code below 256 adds
                // 5 and any other adds 10.
                double charWidth = GetCharWidth(text[iIndex]) * Size / 1000;
                if (dTotalWidth + charWidth > width)
                {
                    break;
                }

                dTotalWidth += charWidth;
                iIndex++;
            }

            int iResult;
            // A '\r' stop counts the '\r' itself, so the break character is consumed with the
            // line.
            if (iLineBreakCharIndex == iIndex)
            {
                iResult = iLineBreakCharIndex + 1;
            }
            else if ((iPrevChineaseCharIndex == iIndex) || (iIndex == iLen))
            {
                // Taken when all the text fit, or when the character that overflowed is CJK, so
                // the line ends right before it.
                iResult = iIndex;
            }
            else if (iPrevChineaseCharIndex == 0)
            {
                // No CJK character earlier in the line, so the break goes after the last space if
                // one was seen.
                if (iPrevSpaceCharIndex == 0)
                {
                    // No space in the fitted part either: the first space or '\r' anywhere in the
                    // text ends the line, even past width, keeping a long word whole; with no such
                    // delimiter the whole text is returned.
                    int iSpaceIndex = text.IndexOfAny(aWordWrapDelimiters, iPrevSpaceCharIndex);
                    if (iSpaceIndex == -1)
                    {
                        iResult = text.Length;
                    }
                    else
                    {
                        iResult = iSpaceIndex + 1;
                    }
                }
                else
                {
                    // Example: "ab cd" at size 10 and width 22 fits "ab c" (20), 'd' overflows at
                    // index 4, the last space is at 2, so 3 characters, "ab ", are returned.
                    iResult = iPrevSpaceCharIndex + 1;
                }
            }
            else
            {
                // Otherwise the line ends right after the last CJK character, since CJK text can
                // break between any two characters.
                iResult = iPrevChineaseCharIndex + 1;
            }
            return iResult;
        }
        #endregion

        #region Internal Methods

        /// <summary>
		/// Converts the specified string, using the encoding for the specified font,
		/// to an array of bytes that can be used in the PDF document.
		/// </summary>
		/// <param name="s">String to be encoded.</param>
		/// <returns>Encoded bytes array.</returns>
        internal override byte[] EncodeText(string s)
		{
			// Writes a PDF hex string with four hex digits per UTF-16 code unit, high byte first;
			// e.g. "A" becomes <0041>, and a character outside the BMP goes out as its two
			// surrogate units.
			StringBuilder sb = new StringBuilder("<");
			int i = 0, j = 0;
			for (i = 0; i < s.Length; ++i)
			{
				j = s[i];
				sb.AppendFormat(CultureInfo.InvariantCulture, "{0:X02}{1:X02}", (j >> 8) & 0xFF, (j & 0xFF));
			}
			sb.Append(">");
			// ASCII is enough because the output holds only angle brackets and hex digits.
			byte[] result = Encoding.ASCII.GetBytes(sb.ToString());
			return result;
		}

        /// <summary>
        /// Produces hex fragments separated by numbers, the form of a TJ array operand, inserting
        /// before each space a negative adjustment that widens every space equally so the text
        /// spans targetWidth.
        /// </summary>
        internal override byte[] EncodeText(string s, double targetWidth)
        {
            byte[] result = null;
            int iSpaceCount = 0;

            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == ' ')
                {
                    iSpaceCount++;
                }
            }
            string sAddedWhiteSpace = "";

            // With no spaces no adjustment is inserted and the result equals EncodeText(s).
            if (iSpaceCount > 0)
            {
                // diff is the extra width per space in thousandths of the size; e.g. target 100,
                // measured 94, 3 spaces, size 12 gives 1000*6/3/12 ≈ 166.666667, written as
                // -166.666667, which moves the following glyph right by 166.666667/1000*12 = 2
                // units.
                double diff = (double)1000 * (targetWidth - MeasureString(s)) / iSpaceCount / Size;
                sAddedWhiteSpace = string.Format(CultureInfo.InvariantCulture, ">-{0:0.######}<", diff);
            }

            StringBuilder sb = new StringBuilder("<");
            for (int i = 0; i < s.Length; ++i)
            {
                if (s[i] == ' ')
                {
                    // The adjustment closes the current hex string, writes the number and reopens
                    // it before the space's own code, so the gap comes before the space, which is
                    // still drawn.
                    sb.Append(sAddedWhiteSpace);
                }
                int j;
                j = s[i];
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0:X02}{1:X02}", (j >> 8) & 0xFF, (j & 0xFF));
            }
            sb.Append(">");
            result = Encoding.ASCII.GetBytes(sb.ToString());

            return result;
        }
        #endregion
    }
}
