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
            this.cjkFontFace = cjkFontFace;

            Size = size;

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
            this.cjkFontFace = font.CJKFontFace;
            Italic = font.Italic;
            Bold = font.Bold;
            Underline = font.Underline;
            Strikethrough = font.Strikethrough;
            Overline = font.Overline;

            this.FontDictionaryObject = this.GetFontDictionaryCosObject();
            ProcessFontDictionary();
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="CJKFont">CJKFont</see> class from the specified <see cref="PDFCosObject">PDFCosObject</see>.
		/// </summary>
		/// <param name="fontDictionaryObject">The <see cref="PDFCosObject">PDFCosObject</see> object of the font.</param>
		internal CJKFont(PDFCosObject fontDictionaryObject)
		{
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
                if (value == cjkFontFace)
                {
                    return;
                }
                cjkFontFace = value;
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
            int fontCode = this.GetFontCode();

            int index = (int)this.cjkFontFace;

            PDFDictionary pdfStyleDictionary = new PDFDictionary();
            pdfStyleDictionary.SetTextValue("/Panose", Cjkfonts.CidSystemInfo[index][3]);

            // Create FontDescriptor...
            PDFCosObject fontDescriptorCosObject = new PDFCosObject();
			fontDescriptorCosObject.Dictionary.SetNameValue("/Type", "/FontDescriptor");
			fontDescriptorCosObject.Dictionary.SetNameValue("/FontName", Cjkfonts.FontNames[fontCode]);
			fontDescriptorCosObject.Dictionary.SetInt32Value("/Flags", Cjkfonts.Flags[index]);
			fontDescriptorCosObject.Dictionary.SetArrayValue("/FontBBox", Cjkfonts.FontBBoxes[index]);
            fontDescriptorCosObject.Dictionary.SetNumberValue("/ItalicAngle", Cjkfonts.Metrics[index][0]);
            fontDescriptorCosObject.Dictionary.SetNumberValue("/Ascent", Cjkfonts.Metrics[index][1]);
            fontDescriptorCosObject.Dictionary.SetNumberValue("/Descent", Cjkfonts.Metrics[index][2]);
            fontDescriptorCosObject.Dictionary.SetNumberValue("/Leading", Cjkfonts.Metrics[index][3]);
            fontDescriptorCosObject.Dictionary.SetNumberValue("/CapHeight", Cjkfonts.Metrics[index][4]);
            fontDescriptorCosObject.Dictionary.SetNumberValue("/XHeight", Cjkfonts.Metrics[index][5]);
            fontDescriptorCosObject.Dictionary.SetNumberValue("/StemV", Cjkfonts.Metrics[index][6]);
            fontDescriptorCosObject.Dictionary.SetNumberValue("/StemH", Cjkfonts.Metrics[index][7]);
            fontDescriptorCosObject.Dictionary.SetNumberValue("/AvgWidth", Cjkfonts.Metrics[index][8]);
            fontDescriptorCosObject.Dictionary.SetNumberValue("/MaxWidth", Cjkfonts.Metrics[index][9]);
            fontDescriptorCosObject.Dictionary.SetNumberValue("/MissingWidth", Cjkfonts.Metrics[index][10]);
            fontDescriptorCosObject.Dictionary.SetDictionaryValue("/Style", pdfStyleDictionary);

            PDFDictionary pdfCidSystemInfoDictionary = new PDFDictionary();
            pdfCidSystemInfoDictionary.SetTextValue("/Registry", Cjkfonts.CidSystemInfo[index][0]);
            pdfCidSystemInfoDictionary.SetTextValue("/Ordering", Cjkfonts.CidSystemInfo[index][1]);
            pdfCidSystemInfoDictionary.SetArrayValue("/Supplement", Cjkfonts.CidSystemInfo[index][2]);

			// Create DecendanceFont...
            PDFCosObject decendanceFontCosObject = new PDFCosObject();
			decendanceFontCosObject.Dictionary.SetNameValue("/Type", "/Font");
			decendanceFontCosObject.Dictionary.SetNameValue("/Subtype", "/CIDFontType2");
			decendanceFontCosObject.Dictionary.SetNameValue("/BaseFont", Cjkfonts.FontNames[fontCode]);
			decendanceFontCosObject.Dictionary.SetDictionaryValue("/CIDSystemInfo", pdfCidSystemInfoDictionary);
            decendanceFontCosObject.Dictionary.SetReferenceValue("/FontDescriptor", fontDescriptorCosObject);
            decendanceFontCosObject.Dictionary.SetArrayValue("/W", Cjkfonts.Widths[index]);
            decendanceFontCosObject.Dictionary.SetNumberValue("/DW", 1000);

			// Create font...
            PDFCosObject fontCosObject = new PDFCosObject();
			fontCosObject.Dictionary.SetNameValue("/Type", "/Font");
			fontCosObject.Dictionary.SetNameValue("/Subtype", "/Type0");
			fontCosObject.Dictionary.SetNameValue("/Encoding", Cjkfonts.Encodings[index]);
			fontCosObject.Dictionary.SetNameValue("/BaseFont", Cjkfonts.FontNames[fontCode]);
			PDFArray arr = new PDFArray();
            arr.Add(decendanceFontCosObject);
			fontCosObject.Dictionary.SetArrayValue("/DescendantFonts", arr);
            fontCosObject.Dictionary.SetNameValue("/ResName", Cjkfonts.FontNames[fontCode]);

			return fontCosObject;
		}
		#endregion

		/// <summary>
		/// Processes the font dictionary and sets the font metrics.
		/// </summary>
	    private void ProcessFontDictionary()
	    {
            PDFArray pdfArray = this.FontDictionaryObject.Dictionary.GetArrayValue("/DescendantFonts", null);

            PDFDictionary pdfDictionary1 = pdfArray.GetDictionary(0);

            PDFDictionary pdfFontDescriptorDict = pdfDictionary1.GetDictionaryValue("/FontDescriptor", null);

            string strFontName = StringUtility.ProcessControlCharacters(pdfFontDescriptorDict.GetNameValue("/FontName", "/").Substring(1));
            string fontBBox = pdfFontDescriptorDict.GetArrayValue("/FontBBox", "[0 0 0 0]");
            double ascent = pdfFontDescriptorDict.GetNumberValue("/Ascent", 0);
            double descent = pdfFontDescriptorDict.GetNumberValue("/Descent", 0);
            double leading = pdfFontDescriptorDict.GetNumberValue("/Leading", 0);
            double capHeight = pdfFontDescriptorDict.GetNumberValue("/CapHeight", 0);
            double xHeight = pdfFontDescriptorDict.GetNumberValue("/XHeight", 0);
            double stemV = pdfFontDescriptorDict.GetNumberValue("/StemV", 0);
            double stemH = pdfFontDescriptorDict.GetNumberValue("/StemH", 0);
            double avgWidth = pdfFontDescriptorDict.GetNumberValue("/AvgWidth", 0);
            double maxWidth = pdfFontDescriptorDict.GetNumberValue("/MaxWidth", 0);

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
            int fontCode = -1;

			if (this.CJKFontFace == CJKFontFace.KozMinProVIRegular)
			{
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
                return this.Size;
            }
        }

        internal override bool IsWordSpacingSupported
        {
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
            int iLen = text.Length;
            int iIndex = 0;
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
                double charWidth = GetCharWidth(text[iIndex]) * Size / 1000;
                if (dTotalWidth + charWidth > width)
                {
                    break;
                }

                dTotalWidth += charWidth;
                iIndex++;
            }

            int iResult;
            if (iLineBreakCharIndex == iIndex)
            {
                iResult = iLineBreakCharIndex + 1;
            }
            else if ((iPrevChineaseCharIndex == iIndex) || (iIndex == iLen))
            {
                iResult = iIndex;
            }
            else if (iPrevChineaseCharIndex == 0)
            {
                if (iPrevSpaceCharIndex == 0)
                {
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
                    iResult = iPrevSpaceCharIndex + 1;
                }
            }
            else
            {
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
        internal override byte[] EncodeString(string s)
		{
			StringBuilder sb = new StringBuilder("<");
			int i = 0, j = 0;
			for (i = 0; i < s.Length; ++i)
			{
				j = s[i];
				sb.AppendFormat(CultureInfo.InvariantCulture, "{0:X02}{1:X02}", (j >> 8) & 0xFF, (j & 0xFF));
			}
			sb.Append(">");
			byte[] result = Encoding.ASCII.GetBytes(sb.ToString());
			return result;
		}

        internal override byte[] EncodeString(string s, double targetWidth)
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

            if (iSpaceCount > 0)
            {
                double diff = (double)1000 * (targetWidth - MeasureString(s)) / iSpaceCount / Size;
                sAddedWhiteSpace = string.Format(CultureInfo.InvariantCulture, ">-{0:0.######}<", diff);
            }

            StringBuilder sb = new StringBuilder("<");
            for (int i = 0; i < s.Length; ++i)
            {
                if (s[i] == ' ')
                {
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
