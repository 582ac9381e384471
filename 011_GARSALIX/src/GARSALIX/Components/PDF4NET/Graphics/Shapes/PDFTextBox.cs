namespace GARSALIX.Components.PDF4NET.Graphics.Shapes
{
    using System;
    using System.IO;
    using System.CodeDom.Compiler;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Text;

	using GARSALIX.Components.PDF4NET.Graphics;
	using GARSALIX.Components.PDF4NET.Graphics.Fonts;

	/// <summary>This class represents a block of text  object that displayed in a bounding rectangle.</summary>
	/// <remarks>You can use PDFTextBox to create one or more lines of text that is formatted according to
	/// the location and properties of a bounding rectangle.
	/// You can specify the bounding rectangle location and size as well as the text font, size and style.
	/// <para>Additionally, you can specify the distance (in number of pixels) between lines of text.
	/// PDFTextBox is suitable for variable numbers of lines of text. This ensures that when
	/// displayed text is larger due to a font style change, the contents do not overlap with other
	/// canvas items below it.</para>
	/// </remarks>
	public class PDFTextBox : PDFText
	{
        /// <summary>Object that holds the textbox format and other options.</summary>
        protected PDFTextFormatOptions textFormatOptions;

        #region Constructors

        /// <summary>Initializes a new instance of the PDFTextBox class
		/// with the text to display, the font , position  and size of the text box.</summary>
		/// <param name="text">The text of the PDFTextBox  object.</param>
		/// <param name="font">The font of the PDFTextBox  object.</param>
		/// <param name="pen">The pen of the PDFTextBox  object.</param>
        /// <param name="brush">The brush of the PDFTextBox object. </param> 
		/// <param name="left">The left coordinate  of the start point of the PDFTextBox  object.</param>
		/// <param name="top">The top coordinate  of the start point of the PDFTextBox  object.</param>
		/// <param name="width">The width of the PDFTextBox  object.</param>
		/// <param name="height">The height of the PDFTextBox  object.</param>
        /// <param name="textFormatOptions">Object that holds the textbox format and other options. If it is null default object is used.</param>
		public PDFTextBox(string text, PDFFont font, PDFPen pen, PDFBrush brush, float left, float top, float width, float height, 
            PDFTextFormatOptions textFormatOptions) 
            : base(text, font, pen, brush, left, top, 0, TextAlign.TopLeft)
		{
            /* Set the rectangle of the text */
            this.Width = width; this.Height = height;

			// A null argument gets a fresh default options object, so the fields can be read
			// without null checks.
			if (textFormatOptions == null)
			{
				this.textFormatOptions = new PDFTextFormatOptions();
			}
			else
			{
				this.textFormatOptions = textFormatOptions;
			}
		}

		/// <summary>Initializes a new instance of the PDFTextBox class with default values.</summary>
		public PDFTextBox()
		{
			this.textFormatOptions = new PDFTextFormatOptions();
		}

		/// <summary>Initializes a new instance of the PDFTextBox class
		/// with the text to display, the font , position  and size of the text box.</summary>
		/// <param name="text">The text of the PDFTextBox  object.</param>
		/// <param name="font">The font of the PDFTextBox  object.</param>
		/// <param name="pen">The pen of the PDFTextBox  object.</param>
        /// <param name="brush">The brush of the PDFTextBox  object.</param> 
		/// <param name="left">The left coordinate  of the start point of the PDFTextBox  object.</param>
		/// <param name="top">The top coordinate  of the start point of the PDFTextBox  object.</param>
		/// <param name="width">The width of the PDFTextBox  object.</param>
		/// <param name="height">The height of the PDFTextBox  object.</param>
        /// <param name="orientation">Text orientation.</param>
        /// <param name="align">Text alignment.</param>
        /// <param name="clip">If true, turns on clipping. False, otherwise.</param>
        /// <param name="lineSpacing">The line spacing  of the PDFTextBox  object.</param>
		public PDFTextBox(string text, PDFFont font, PDFPen pen, PDFBrush brush, float left, float top, float width, float height,
			float orientation, TextAlign align, bool clip, float lineSpacing) :
            base(text, font, pen, brush, left, top, orientation, align)
		{
			/* Set the rectangle of the text */
			Width = width; Height = height;

			// The options object is made before the setters below, because they write into it.
			textFormatOptions = new PDFTextFormatOptions();
			this.ClipText = clip;
			this.LineSpacing = lineSpacing;
			this.Orientation = orientation;
			this.Align = align;
		}
        #endregion

        #region Members

        /// <summary>
		/// Gets or sets the left bound of  the PDFTextBox   object.
        /// Can get negative value if the parent canvas has its direction for X axis from right to left.
		/// </summary>
		public float Left
		{
			get
			{
				return pointsList[0].X;
			}
			set
			{
				if (ownerCanvas != null)
				{
					// The order check follows the canvas X direction. With no canvas Left must not
					// pass Right.
					if (ownerCanvas.Direction.X == 1 && value > pointsList[1].X)
					{
						throw new ArgumentException("Left can not be greater than Right when using LeftToRight direction for X axis.",
							"Left");
					}
					if (ownerCanvas.Direction.X == -1 && value < pointsList[1].X)
					{
						throw new ArgumentException("Left can not be less than Right when using RightToLeft direction for X axis.",
							"Left");
					}
				}
				else
				{
					if (value > Right)
					{
						throw new ArgumentException("Left can not be greater than Right.", "Left");
					}
				}

				pointsList[0].X = value;
			}
		}

		/// <summary>
		/// Gets or sets the top bound of  the PDFTextBox   object.
        /// Can get negative value if the parent canvas has its direction for Y axis from top to bottom.
		/// </summary>
		public float Top
		{
			get
			{
				return pointsList[0].Y;
			}
			set
			{
				if (ownerCanvas != null)
				{
					if (ownerCanvas.Direction.Y == -1 && value > pointsList[1].Y)
					{
						throw new ArgumentException("Top can not be greater than Bottom when using TopToBottom direction for Y axis.",
							"Top");
					}
					if (ownerCanvas.Direction.Y == 1 && value < pointsList[1].Y)
					{
						throw new ArgumentException("Top can not be less than Bottom when using BottomToTop direction for Y axis.",
							"Top");
					}
				}
				else
				{
					if (value > Bottom)
					{
						throw new ArgumentException("Top can not be greater than Bottom.", "Top");
					}
				}

				pointsList[0].Y = value;
			}
		}

		/// <summary>
		/// Gets or sets the right bound of  the PDFTextBox   object.
        /// Can get negative value if the parent canvas has its direction for X axis from right to left.
		/// </summary>
		public float Right
		{
			get
			{
				return pointsList[1].X;
			}
			set
			{
				if (ownerCanvas != null)
				{
					if (ownerCanvas.Direction.X == 1 && value < pointsList[0].X)
					{
						throw new ArgumentException("Right can not be less than Left when using LeftToRight direction for X axis.",
							"Right");
					}
					if (ownerCanvas.Direction.X == -1 && value > pointsList[0].X)
					{
						throw new ArgumentException("Right can not be greater than Left when using RightToLeft direction for X axis.",
							"Right");
					}
				}
				else
				{
					if (value < Left)
					{
						throw new ArgumentException("Right can not be less than Left.", "Right");
					}
				}

				pointsList[1].X = value;
			}
		}

		/// <summary>
		/// Gets or sets the bottom bound of  the PDFTextBox   object.
        /// Can get negative value if the parent canvas has its direction for Y axis from top to bottom.
		/// </summary>
		public float Bottom
		{
			get
			{
				return pointsList[1].Y;
			}
			set
			{
				if (ownerCanvas != null)
				{
					if (ownerCanvas.Direction.Y == -1 && value < pointsList[0].Y)
					{
						throw new ArgumentException("Bottom can not be less than Top when using TopToBottom direction for Y axis.",
							"Bottom");
					}
					if (ownerCanvas.Direction.Y == 1 && value > pointsList[0].Y)
					{
						throw new ArgumentException("Bottom can not be greater than Top when using BottomToTop direction for Y axis.",
							"Bottom");
					}
				}
				else
				{
					if (value < Top)
					{
						throw new ArgumentException("Bottom can not be less than Top.", "Bottom");
					}
				}

				pointsList[1].Y = value;
			}
		}

		/// <summary>
		/// Gets or sets the width of  the PDFTextBox   object.
		/// </summary>
		public float Width
		{
			get
			{
				if (ownerCanvas != null)
				{
					// On a right to left canvas Right is below Left, so multiplying by the
					// direction keeps the width positive.
					return ownerCanvas.Direction.X * (Right - Left);
				}
				else
				{
					return (Right - Left);
				}
			}
			set
			{
				if (value < 0)
				{
					throw new ArgumentException("Width can not be less than 0.", "Width");
				}

				if (ownerCanvas != null)
				{
					Right = Left + ownerCanvas.Direction.X * value;
				}
				else
				{
					Right = Left + value;
				}
			}
		}

		/// <summary>
        /// Gets or sets the height of  the PDFTextBox   object.
		/// </summary>
		public float Height
		{
			get
			{
				if (ownerCanvas != null)
				{
					// The Y direction has the opposite sign to Height, so the product is negated
					// to give a positive height on either orientation.
					return -ownerCanvas.Direction.Y * (Bottom - Top);
				}
				else
				{
					return (Bottom - Top);
				}
			}
			set
			{
				if (value < 0)
				{
					throw new ArgumentException("Height can not be less than 0.", "Height");
				}

				if (ownerCanvas != null)
				{
					// Bottom is placed against the Y direction so that Height stays positive when
					// read back.
					Bottom = Top - ownerCanvas.Direction.Y * value;
				}
				else
				{
					Bottom = Top + value;
				}
			}
		}

		/// <summary>
		/// Gets the height of the "not clipped" textbox that holds all the text.
		/// </summary>
		public float RequiredHeight
		{
			get
			{
				float lineHeight = this.LineSpacing + Font.GetLineHeight();
				int lineCount = 0;
				this.FitText(out lineCount);

				// Every line, the last one included, takes a full line height with its spacing,
				// as in rendering. For example, 3 lines of 12 with 2 spacing gives 3 times 14, or
				// 42.
				return lineCount * lineHeight;
			}
		}

        /// <summary>
        /// Gets the text's last line width.
        /// </summary>
        public float LastLineWidth
        {
            get
            {
                int lineCount = 0;
                ArrayList fittedLines = this.FitText(out lineCount);

                // A justified paragraph without a final carriage return fills the full width, so
                // its last line is taken as the box width.
                if ((this.Align == TextAlign.TopJustified ||
                     this.Align == TextAlign.MiddleJustified ||
                     this.Align == TextAlign.BottomJustified) &&
                     !this.Text.EndsWith("\r"))
                {
                    return this.Width;
                }
                else
                {
                    FittedLine lastLine = (FittedLine)fittedLines[fittedLines.Count - 1];
                    return font.MeasureString(lastLine.text);
                }
            }
        }

		/// <summary>
        /// Gets or sets a value indicating whether the graphics outside the textBox bounds should be clipped or not.
		/// </summary>
		public bool ClipText
		{
            // Any mode other than ClipNone reads as true, including word clipping; setting true
            // always selects glyph clipping.
            get { return textFormatOptions.ClipText == GARSALIX.Components.PDF4NET.Graphics.Shapes.ClipText.ClipNone ? false : true; }
            set 
            {
                if (value)
                {
                    textFormatOptions.ClipText = GARSALIX.Components.PDF4NET.Graphics.Shapes.ClipText.ClipGlyphs;
                }
                else
                {
                    textFormatOptions.ClipText = GARSALIX.Components.PDF4NET.Graphics.Shapes.ClipText.ClipNone;
                }
            }
		}

		/// <summary>
		///  Gets or sets the spacing between two lines.
		/// </summary>
		public float LineSpacing
		{
			get { return this.textFormatOptions.LineSpacing; }
			set { this.textFormatOptions.LineSpacing = value; }
		}

		/// <summary>
		///  Gets or sets the text orientation.
		/// </summary>
		public float Orientation
		{
			get { return this.textFormatOptions.Orientation; }
			set { this.textFormatOptions.Orientation = value; }
		}

		/// <summary>
        /// Gets or sets the value  which specifies text alignment.
        /// </summary>
		public TextAlign Align
		{
			get { return this.textFormatOptions.Align; }
			set { this.textFormatOptions.Align = value; }
		}

        /// <summary>
        /// Gets or sets the text format options.
        /// </summary>
        public PDFTextFormatOptions TextFormatOptions
        {
            get { return this.textFormatOptions; }
            set { this.textFormatOptions = value; }
        }

        #endregion

        #region Static methods

        /// <summary>Returns the number of characters in the specified text that fit in a rectangle when drawn in the  
        /// specified font. </summary>
        /// <param name="textToFit">specified string</param>
        /// <param name="displayFont">font used to convert characters to images </param>
        /// <param name="width">The maximum width of the rectangular area</param>
        /// <param name="height">The maximum height of the rectangular area</param>
        /// <param name="lineSpacing">distance in points between two lines of text</param>
        /// <param name="firstLineIndent">indent of the first line</param>
        /// <returns>number of fitted characters</returns>
        public static int FitText(string textToFit, PDFFont displayFont, float width, float height, float lineSpacing, float firstLineIndent)
        {
            return FitText(textToFit, displayFont, width, height, lineSpacing, firstLineIndent, false);
        }


        /// <summary>Returns the number of characters in the specified text that fit in a rectangle when drawn in the  
        /// specified font. </summary>
        /// <param name="textToFit">specified string</param>
        /// <param name="displayFont">font used to convert characters to images </param>
        /// <param name="width">The maximum width of the rectangular area</param>
        /// <param name="height">The maximum height of the rectangular area</param>
        /// <param name="lineSpacing">distance in points between two lines of text</param>
        /// <param name="firstLineIndent">indent of the first line</param>
        /// <param name="keepWhiteSpaces">used to determine if leading and ending white spaces should
        /// be  ignored or not inside textbox</param>
        /// <returns>number of fitted characters</returns>
        public static int FitText(string textToFit, PDFFont displayFont, float width, float height, float lineSpacing, float firstLineIndent,
            bool keepWhiteSpaces)
        {
            return FitText(textToFit, displayFont, width, height, lineSpacing, firstLineIndent, keepWhiteSpaces, false);
        }

        /// <summary>Returns the number of characters in the specified text that fit in a rectangle when drawn in the  
        /// specified font. </summary>
        /// <param name="textToFit">specified string</param>
        /// <param name="displayFont">font used to convert characters to images </param>
        /// <param name="width">The maximum width of the rectangular area</param>
        /// <param name="height">The maximum height of the rectangular area</param>
        /// <param name="lineSpacing">distance in points between two lines of text</param>
        /// <param name="firstLineIndent">indent of the first line</param>
        /// <param name="keepWhiteSpaces">used to determine if leading and ending white spaces should
        /// be  ignored or not inside textbox</param>
        /// <param name="breakLongWords">used to determine if a single word that does not fit in textbox width
        /// should be placed on new line.</param>
        /// <returns>number of fitted characters</returns>
        public static int FitText(string textToFit, PDFFont displayFont, float width, float height, float lineSpacing, float firstLineIndent,
            bool keepWhiteSpaces, bool breakLongWords)
        {
            float lineHeight = lineSpacing + displayFont.GetLineHeight();
            PDFTextFormatOptions formatOptions = new PDFTextFormatOptions();
            formatOptions.LineSpacing = lineSpacing;
            formatOptions.FirstLineIndent = firstLineIndent;
            formatOptions.KeepWhiteSpaces = keepWhiteSpaces;
            formatOptions.BreakLongWords = breakLongWords;
            PDFTextBox textbox = new PDFTextBox(
                textToFit,
                displayFont,
                null,
                null,
                0,
                0,
                width,
                height,
                formatOptions);

            int lineCount = 0;
            ArrayList fittedLines = textbox.FitText(out lineCount);

            // Only whole lines count. A height of 50 with 20 point lines holds 2 lines.
            int maxLinesNo = (int)(height / lineHeight);

            if (maxLinesNo >= lineCount)
            {
                return textToFit.Length;
            }

            int length = 0;
            string normalizedText = textToFit.Replace("\t", "    ").Replace("\r\n", "\r").Replace("\n", "\r");

            for (int i = 0; i < maxLinesNo; i++)
            {
                FittedLine currentLine =
                    (FittedLine)fittedLines[i];
                string str = currentLine.text;
                // Each line is found again in the normalized text to add up the skipped whitespace
                // between lines. The search starts at the end of the previous line so repeated
                // words map in order.
                length = normalizedText.IndexOf(str.Trim('\r', '\n'), length);
                length += str.Length;
            }

            return MapToSourceLength(textToFit, length);
        }

        private static int MapToSourceLength(string source, int normalizedLength)
        {
            int p = 0;
            int i = 0;
            while (i < source.Length && p < normalizedLength)
            {
                p += source[i] == '\t' ? 4 : 1;
                if (source[i] == '\r' && i + 1 < source.Length && source[i + 1] == '\n')
                {
                    i += 2;
                }
                else
                {
                    i++;
                }
            }
            return i;
        }

        /// <summary>Returns the number of characters in the specified text that fit in a rectangle when drawn in the  
        /// specified font. </summary>
        /// <param name="textToFit">specified string</param>
        /// <param name="usedFont">font used to convert characters to images </param>
        /// <param name="availableWidth">The maximum width of the rectangular area</param>
        /// <param name="isLineStart">specifed if leading spaces should be ignored</param>
        /// <returns>number of fitted characters</returns>
        protected virtual int GetFittedTextLength(string textToFit, PDFFont usedFont, float availableWidth,
            bool isLineStart)
        {
            int length = 0;
            int subLength = 0;
            int ws = 0;
            float textLength = 0;

            char[] wsChars = new char[] { ' ' };
            char[] mandatoryBreakChars = new char[] { ' ', '\r' };

            bool mandatoryBreak = false;

            bool firstWord = true;

            string text;
            // Leading spaces are dropped unless KeepWhiteSpaces is set, and they are always
            // dropped for justified alignment. ws counts them so the returned length still covers
            // the skipped characters.
            if (!textFormatOptions.KeepWhiteSpaces ||
                textFormatOptions.Align >= (TextAlign.Top | TextAlign.Left | TextAlign.Justified))
            {
                text = textToFit.TrimStart(wsChars);
                ws = textToFit.Length - text.Length;
            }
            else
            {
                text = textToFit;
            }

            // In case of CJK font : CJKFont.MeasureString is called for all characters, that slows down performance 
            if (usedFont is CJKFont)
            {
                return ws + GetFittedCJKTextLength(text, (CJKFont)usedFont, availableWidth);
            }

            do
            {
                int i = text.IndexOfAny(mandatoryBreakChars);
                string subString;
                if (i >= 0)
                {
                    // A break character at the start is taken as a one character piece that is not
                    // a word end, so spaces stick to the word before them and never force a break
                    // by themselves.
                    if (i == 0)  // break char is first in the string => check next string
                    {
                        subLength = 1;
                        mandatoryBreak = false;
                    }
                    else
                    {
                        subLength = i;
                        mandatoryBreak = true;
                    }
                    subString = text.Substring(0, subLength);
                    text = text.Substring(subLength);
                }
                else  // no break chars
                {
                    subString = text;
                    subLength = subString.Length;
                    text = "";
                    mandatoryBreak = true;
                }

                float subLength1 = this.Font.MeasureString(subString);
                // The first word is always accepted even when it is wider than the line. This
                // keeps the return value above zero and prevents an endless wrap loop.
                if ((mandatoryBreak && textLength + subLength1 > availableWidth) && !firstWord)
                {
                    break;
                }
                textLength += subLength1;

                length += subLength;

                if (mandatoryBreak)   // this is a good condition to check when all text fit, to avoid more checks
                {
                    if (firstWord)
                    {
                        firstWord = false;

                        // A first word wider than the line is cut to the characters that fit when
                        // BreakLongWords is set. Without it the whole word stays on its line and
                        // overflows.
                        if (subLength1 > availableWidth)
                        {
                            if (textFormatOptions.BreakLongWords)
                            {
                                // substring length is exceeding the line width => we must split it
                                float length2 = 0;
                                float charLength = 0;
                                length = 0;
                                // Characters are measured one at a time until the next one would
                                // exceed the width. If even the first does not fit, the returned
                                // length is only ws, which ends the wrapping.
                                for (length = 0; length < subString.Length; length++)
                                {
                                    charLength = this.Font.MeasureString(subString.Substring(length, 1));
                                    if (length2 + charLength > availableWidth)
                                    {
                                        break;
                                    }
                                    length2 += charLength;
                                }
                                break;
                            }
                        }
                    }
                }
                // a substring can be = "" as space is removed in TrimStart
                if (subString != "" && subString[0] == '\r')
                {
                    break;  // exit loop if line break
                }

            } while (text != "");

            return length + ws;
        }

        /// <summary>Returns the number of characters in the specified text that fit in a rectangle when drawn in the  
        /// specified font. </summary>
        /// <param name="textToFit">specified string</param>
        /// <param name="usedFont">font used to convert characters to images </param>
        /// <param name="availableWidth">The maximum width of the rectangular area</param>
        /// <returns>number of fitted characters</returns>
        protected virtual int GetFittedCJKTextLength(string textToFit, CJKFont usedFont, float availableWidth)
        {
            // Measures one character at a time with glyph widths in thousandths of the font size,
            // which is 500 times 12 over 1000, or 6 points, for a width of 500 at size 12. A line
            // may break after any wide character above 0x100; Latin runs break after a space.
            int totalLength = textToFit.Length;
            int nCount = totalLength;
            int j = 0;
            int lastWideCharIndex = 0;
            int lastSpaceIndex = 0;
            int nMandatoryIndex = -1;
            float fCurWidth = 0.0f;

            char[] wsChars = new char[] { ' ', '\r' };

            while (j < nCount)  // measure string one char at a time, can be slow
            {

                if (textToFit[j] > 0x100)
                {
                    lastWideCharIndex = j;
                }
                if (textToFit[j] == ' ')
                {
                    lastSpaceIndex = j;   // update new end of the string
                }
                if (textToFit[j] == '\r')
                {
                    nMandatoryIndex = j;
                    break;     // exit loop if line break
                }

                float charWidth = usedFont.GetCharWidth((int)textToFit[j]) * usedFont.Size / 1000;

                if (fCurWidth + charWidth > availableWidth)
                {
                    break;
                }
                fCurWidth += charWidth;
                j += 1;
            }
            int fittedLength;
            // A carriage return reached before overflow is included in the line so the caller can
            // see the break.
            if (nMandatoryIndex == j)
            {   // the char where the index is moved is at the end, at the right of the line, or end of textbox
                fittedLength = nMandatoryIndex + 1;
            }
            else if (lastWideCharIndex == j || j == totalLength)
            {
                fittedLength = j;
            }
            else if (lastWideCharIndex == 0)
            {
                // With no wide character and no space seen, the first space or carriage return
                // ends the line even past the width; if neither exists the whole text is one line.
                if (lastSpaceIndex == 0)
                {
                    int breakIndex = textToFit.IndexOfAny(wsChars, lastSpaceIndex);
                    if (breakIndex == -1)
                    {
                        fittedLength = textToFit.Length;
                    }
                    else
                    {
                        fittedLength = breakIndex + 1;
                    }
                }
                else
                {
                    fittedLength = lastSpaceIndex + 1;
                }
            }
            else
            {
                fittedLength = lastWideCharIndex + 1;
            }
            return fittedLength;
        }

        #endregion

        /// <summary>
        /// Breaks the text into lines that fit the box width. Tabs become four spaces and every
        /// line ending becomes a single carriage return before fitting. lineCount comes out as the
        /// number of lines, and it is 1 even for empty text, which gives a single empty line.
        /// </summary>
        internal virtual ArrayList FitText(out int lineCount)
        {
            lineCount = 0;
            int length = 0;
            int insertedLen;
            bool firstLine = true;

            /* Replacing tabs by spaces */
            StringBuilder str = new StringBuilder(Text);
            str.Replace("\t", "    ");
            str.Replace("\r\n", "\r");
            str.Replace("\n", "\r");

            string t = str.ToString();

            ArrayList fittedLines = new ArrayList(16);
            fittedLines.Add(new FittedLine());

            while (true)
            {
                FittedLine currentLine = (FittedLine)fittedLines[lineCount];

                float lineWidth;

                if (ownerCanvas != null)
                {
                    lineWidth = firstLine ?
                        ownerCanvas.PointConverter.ToPDFUnitX(Width - this.textFormatOptions.FirstLineIndent) :
                        ownerCanvas.PointConverter.ToPDFUnitX(Width);
                }
                else
                {
                    lineWidth = firstLine ? Width - this.textFormatOptions.FirstLineIndent : Width;
                }


                // The extra 0.01 allows for float rounding, so a word that measures exactly the
                // line width is not pushed to the next line.
                length = this.GetFittedTextLength(t, this.font, lineWidth + 0.01F, false);
                // A zero length means nothing more can be placed, which happens for empty text.
                // The loop also stops when the rest of the text fits.
                if (length == 0)
                {
                    break;
                }
                firstLine = false;
                currentLine.text = t.Substring(0, length);
                insertedLen = currentLine.text.Length;
                char ly = currentLine.text[insertedLen - 1];
                if (ly == '\r')
                {
                    currentLine.crBreak = true;
                    // After a carriage return the next line starts a paragraph, so it gets the
                    // first line indent again.
                    firstLine = true;
                }

                if (length == t.Length)
                {
                    break;
                }
                t = t.Substring(length);
                lineCount++;
                fittedLines.Add(new FittedLine());
            }

            lineCount++;  // it is used as 'index plus 1' from now on

            return fittedLines;
        }

        internal override void SaveTextToStream(Stream UnicodeCMap, ref int length1)
        {
            int streamStart = -1;
            base.SaveTextToStream(UnicodeCMap, ref streamStart);

            // Width and Height become negative on a reversed canvas direction; they are made
            // positive before layout because all the following arithmetic assumes positive sizes.
            this.Width = Math.Abs(this.Width);
            this.Height = Math.Abs(this.Height);

            string oldRenderingMode = getTextRenderingMode();

            float Rx = 0, Ry = 0;


            int max_linesnmb;

            ArrayList fittedLines = this.FitText(out max_linesnmb);

            float word_spacing = 0;

            PDFPen clipPen = null;
            PDFBrush clipBrush = null;


            this.Font.Pair.GetTypeFaceName();

            float lineHeight = ownerCanvas.PointConverter.ToPDFUnitY(this.LineSpacing) + Font.GetLineHeight();
            float baseLine = lineHeight - Font.DescentInPoints;
            float margin = 0;
            float adv_nociting = 0;
            float clipHeight = 0;

            float height = max_linesnmb * lineHeight;

            float descent = Font.DescentInPoints;

            StringBuilder clipArea = new StringBuilder(1024);

            /* If the text needs to be clipped, begin context */
            if (textFormatOptions.ClipText == GARSALIX.Components.PDF4NET.Graphics.Shapes.ClipText.ClipGlyphs)
            {
                clipPen = new PDFPen(ownerCanvas.Pen);
                clipBrush = new PDFBrush(ownerCanvas.Brush);
                // The clip path opens a saved graphics state with q, and the matching Q is written
                // after the last line. The pen and brush are copied first so the canvas selection
                // can be restored after Q drops the state.
                string str = this.GetClipBox(baseLine);
                clipArea.Append(str);
            }

            /* Compute equivalent values for aligns */
            if ((Align & TextAlign.Top) == TextAlign.Top)
            {
                margin = 0;
            }
            if ((Align & TextAlign.Middle) == TextAlign.Middle)
            {
                // Middle and bottom alignment shift the first line by the space the fitted lines
                // leave free. For example, a 100 point box with 3 lines of 20 points gives a
                // margin of 20 for middle and 40 for bottom.
                margin = (ownerCanvas.PointConverter.ToPDFUnitY(Height) - height) / 2;
            }
            if ((Align & TextAlign.Bottom) == TextAlign.Bottom)
            {
                margin = ownerCanvas.PointConverter.ToPDFUnitX(Height) - height;
            }

            /* Compute the rotation matrix */
            float orientation = (float)(Orientation * Math.PI / 180.0);
            float sin = (float)Math.Sin(orientation);
            float cos = (float)Math.Cos(orientation);
            float a = cos;
            float b = sin;
            float c = -sin;
            float d = cos;

            bool font_type_0 = false;
            if (font is CJKFont)
            {
                font_type_0 = true;
            }

            /* Display each line of the text */
            for (int i = 0; i < max_linesnmb; i++)
            {
                FittedLine currentLine = (FittedLine)fittedLines[i];

                // margin accumulates one line height per line. On the first line the baseline
                // offset is taken off again so that text begins right under the top edge instead
                // of one full line lower.
                margin += lineHeight;
                if (i == 0)
                {
                    /* The text is situated under the text position */
                    margin -= baseLine;
                }

                /* If the text is clipped by word */
                if (textFormatOptions.ClipText == GARSALIX.Components.PDF4NET.Graphics.Shapes.ClipText.ClipWords)
                {
                    if ((Align & TextAlign.Top) == TextAlign.Top)
                    {
                        if ((margin - descent) >= 0.0f)
                        {
                            clipHeight += lineHeight;
                        }
                    }

                    if ((Align & TextAlign.Middle) == TextAlign.Middle)
                    {
                        if ((margin - descent) >= 0.0f)
                        {
                            clipHeight += lineHeight;
                        }
                        else
                        {
                            // In word clipping, lines that would start above the box are skipped
                            // but still advance margin, so later lines keep their place.
                            continue;
                        }
                    }
                    if ((Align & TextAlign.Bottom) == TextAlign.Bottom)
                    {
                        if ((margin - descent) < 0.0f)
                        {
                            continue;
                        }
                    }

                    // Word clipping stops once the accumulated line heights pass the box height,
                    // so a partly visible last line is dropped instead of cut.
                    if (clipHeight > ownerCanvas.PointConverter.ToPDFUnitY(Height))
                    {
                        break;
                    }
                }

                if (!textFormatOptions.KeepWhiteSpaces)
                {
                    currentLine.text = currentLine.text.Trim();
                }
                else
                {
                    currentLine.text = currentLine.text.Trim('\r', '\n');
                }

                /* Indented text */
                if (i == 0 || ((FittedLine)fittedLines[i - 1]).crBreak)
                {
                    adv_nociting = ownerCanvas.PointConverter.ToPDFUnitX(textFormatOptions.FirstLineIndent);
                }
                else
                {
                    adv_nociting = 0;
                }


                string strNoCiting = currentLine.text;
                string strNoCitingSymb = " ";
                if (font is TrueTypeFont)
                {
                    TrueTypeFont f = (TrueTypeFont) font;
                    // A Unicode TrueType font needs the line and the space symbol hex encoded, so
                    // the space search used for justification compares encoded forms.
                    font_type_0 = f.IsUnicode();
                    if (font_type_0)
                    {
                        strNoCiting = f.EncodeStringUnicode(strNoCiting);
                        strNoCitingSymb = f.EncodeStringUnicode(strNoCitingSymb);
                    }
                }

                /* Horizontally align text */
                if ((Align & TextAlign.Left) == TextAlign.Left)
                {
                    Rx = -adv_nociting;
                }
                if ((Align & TextAlign.Center) == TextAlign.Center)
                {
                    Rx = Font.MeasureString(currentLine.text) / 2 - ownerCanvas.PointConverter.ToPDFUnitX(Width) / 2;
                }
                if ((Align & TextAlign.Right) == TextAlign.Right)
                {
                    Rx = Font.MeasureString(currentLine.text) - ownerCanvas.PointConverter.ToPDFUnitX(Width);
                }

                /* Justified text */
                strNoCiting = this.encodeStringUnicode(strNoCiting, font_type_0, false);
                if (!(font is CJKFont))
                {
                    int spaceNumber = currentLine.SpaceNumber();
                    if (font_type_0)
                    {
                        strNoCitingSymb = this.encodeStringUnicode(strNoCitingSymb, font_type_0);
                        if ((Align & TextAlign.Justified) == TextAlign.Justified)
                        {
                            if ((spaceNumber != 0) && (currentLine.crBreak == false))
                            {
                                float sigma = Font.MeasureString(currentLine.text);
                                // In a Unicode font the word spacing operator does not act on
                                // encoded spaces, so the gap is inserted as a TJ kerning number in
                                // thousandths of the font size. For example, 20 spare points over
                                // 4 spaces at size 10 gives 5 points a space, written as -500.
                                word_spacing = ((ownerCanvas.PointConverter.ToPDFUnitX(Width - adv_nociting) - sigma) /
                                                      spaceNumber) * 1000 / font.Size;
                                string justify = ">-" + word_spacing.ToString("0.0000", System.Globalization.CultureInfo.InvariantCulture) + "<";

                                StringBuilder justifiedText = new StringBuilder(strNoCiting);
                                int added = 0;
                                int index = 0;
                                while (true)
                                {
                                    int l = strNoCiting.IndexOf(strNoCitingSymb, index);
                                    if (l == -1)
                                    {
                                        break;
                                    }
                                    index = l + strNoCitingSymb.Length;
                                    // Encoded glyphs take four hex digits each, so only a match
                                    // starting on a four digit boundary is a real space; a match
                                    // at an odd offset straddles two glyph codes.
                                    if (l % 4 == 0)  // ignore space chars that are symbols for some chars in some fonts
                                    {
                                        // Every earlier insert shifts the original offsets by the
                                        // length of the kerning string, so the insert point adds
                                        // added times that length.
                                        justifiedText.Insert(l + added * justify.Length, justify);
                                        added++;
                                    }
                                }
                                strNoCiting = justifiedText.ToString();
                            }
                        }
                    }
                    else
                    {
                        if ((Align & TextAlign.Justified) == TextAlign.Justified)
                        {
                            if ((spaceNumber != 0))
                            {
                                if (currentLine.crBreak == true)
                                {
                                    word_spacing = 0;
                                }
                                else
                                {
                                    float sigma = Font.MeasureString(currentLine.text);
                                    // In a simple font the gap is spread with the Tw operator in
                                    // text space points. A line ended by a carriage return sets it
                                    // to zero so the last line of a paragraph is not stretched.
                                    word_spacing = (ownerCanvas.PointConverter.ToPDFUnitX(Width - adv_nociting) - sigma) /
                                                   spaceNumber;
                                }
                                clipArea.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:0.000} Tw\r", word_spacing);
                            }
                        }
                    }
                }

                float Xrot = ownerCanvas.PointConverter.ToPDFUnitX(Left) - ownerCanvas.Direction.X *
                             (Rx * cos - margin * sin);
                float Yrot = ownerCanvas.PointConverter.ToPDFUnitY(Top) - ownerCanvas.Direction.Y *
                             (Rx * sin + margin * cos) + Ry;

                /* Text(String)*/
                clipArea.AppendFormat(System.Globalization.CultureInfo.InvariantCulture,
                    "BT\n{0}\n/{1} {2} Tf\n",
                    oldRenderingMode,
                    this.Font.Pair.GetTypeFaceName(),
                    this.Font.Size);
                // The text matrix is the rotation a b c d with the translation flipped back by the
                // canvas direction, so a 90 degree orientation gives 0 1 -1 0 and each line starts
                // at its own rotated origin.
                clipArea.AppendFormat(System.Globalization.CultureInfo.InvariantCulture,
                    "{0:0.####} {1:0.####} {2:0.####} {3:0.####} {4:0.####} "
                    + "{5:0.####} Tm\r[<{6}>] TJ\r",
                    a,
                    b,
                    c,
                    d,
                    ownerCanvas.Direction.X * Xrot,
                    ownerCanvas.Direction.Y * Yrot,
                    strNoCiting);


                clipArea.Append("ET\r");
                writeStringToStream(
                    UnicodeCMap,
                    clipArea.ToString());
                // Each line is written to the stream as soon as it is built, then the buffer is
                // emptied so the next line starts with no leftover text.
                clipArea.Remove(0, clipArea.Length);

                float V_line_width;
                // A justified line fills the whole box width, so its decoration line spans Width;
                // any other line spans only its measured text. word_spacing keeps its value from
                // earlier lines, so a later line can still use the full width.
                if (word_spacing == 0)
                {
                    V_line_width = Font.MeasureString(currentLine.text);
                }
                else
                {
                    V_line_width = ownerCanvas.PointConverter.ToPDFUnitX(Width);
                }

                if (Font.Underline || Font.Strikethrough || Font.Overline)
                {
                    float letter_i_width = Font.MeasureString("i");
                    float letter_m_width = Font.MeasureString("m");
                    // The decoration stroke is a third of the width of the letter i. In a
                    // monospace font the i is as wide as the m, so a tenth is used to keep the
                    // stroke from getting too thick.
                    float border_width = letter_i_width / 3;

                    // (Monospace)
                    if (letter_i_width == letter_m_width)
                    {
                        border_width = letter_i_width / 10;
                    }

                    Pen = new PDFPen(Brush.Color, border_width);

                    this.setLinesProperties(UnicodeCMap);

                    float rel_coord_y1 = 0;
                    float rel_coord_y2 = 0;
                    float scale_xrot = 0;
                    float scale_YRot = 0;
                    StringBuilder line_coords = new StringBuilder(64);

                    // Underline, strikethrough and overline overwrite the same coordinates, so
                    // only the last enabled one in this order is drawn when several are set.
                    if (Font.Underline)
                    {
                        float pos = Font.Size * 0.14f;
                        rel_coord_y1 = Xrot + ownerCanvas.Direction.X * pos * sin;
                        rel_coord_y2 = Yrot - ownerCanvas.Direction.Y * pos * cos;
                        scale_xrot = rel_coord_y1 + ownerCanvas.Direction.X * V_line_width * cos;
                        scale_YRot = rel_coord_y2 + ownerCanvas.Direction.Y * V_line_width * sin;
                    }

                    if (Font.Strikethrough)
                    {
                        float pos = Font.DescentInPoints / 3;
                        rel_coord_y1 = Xrot - ownerCanvas.Direction.X * pos * sin;
                        rel_coord_y2 = Yrot + ownerCanvas.Direction.Y * pos * cos;
                        scale_xrot = rel_coord_y1 + ownerCanvas.Direction.X * V_line_width * cos;
                        scale_YRot = rel_coord_y2 + ownerCanvas.Direction.Y * V_line_width * sin;
                    }

                    if (Font.Overline)
                    {
                        float pos = Font.DescentInPoints + 0.7f;
                        rel_coord_y1 = Xrot - ownerCanvas.Direction.X * pos * sin;
                        rel_coord_y2 = Yrot + ownerCanvas.Direction.Y * pos * cos;
                        scale_xrot = rel_coord_y1 + ownerCanvas.Direction.X * V_line_width * cos;
                        scale_YRot = rel_coord_y2 + ownerCanvas.Direction.Y * V_line_width * sin;
                    }

                    line_coords.AppendFormat(System.Globalization.CultureInfo.InvariantCulture,
                        "{0:0.####} {1:0.####} m\n{2:0.####} {3:0.####} l\nS\n",
                        ownerCanvas.Direction.X * rel_coord_y1,
                        ownerCanvas.Direction.Y * rel_coord_y2,
                        ownerCanvas.Direction.X * scale_xrot,
                        ownerCanvas.Direction.Y * scale_YRot);
                    writeStringToStream(
                        UnicodeCMap,
                        line_coords.ToString());
                }
            }

            /* If the text needs to be clipped, end the context */
            if (textFormatOptions.ClipText == GARSALIX.Components.PDF4NET.Graphics.Shapes.ClipText.ClipGlyphs)
            {
                writeStringToStream(
                    UnicodeCMap,
                    "Q\r");
                ownerCanvas.SelectPen(clipPen);
                ownerCanvas.SelectBrush(clipBrush);
            }


            if ((Align & TextAlign.Justified) == TextAlign.Justified)
            {
                if (!font_type_0)
                {
                    // Tw is a graphics state setting that outlives the text block, so it is reset
                    // to zero after a justified box to keep later text unaffected. Unicode fonts
                    // never set Tw here, so they skip the reset.
                    writeStringToStream(UnicodeCMap, "0 Tw\n");
                }
            }
        }
        
        
        /// <summary>Gets the start/end positions of the textbox for a clipping mode.</summary>
        /// <param name="topAdjust">top adjustment which varies on aligning</param>
        /// <returns>Clipping path points for current textbox</returns>
        protected string GetClipBox(float topAdjust)
        {
            float cos = (float)Math.Cos(Orientation * Math.PI / 180.0);
            float sin = (float)Math.Sin(Orientation * Math.PI / 180.0);

            float x1, x2, x3, x4, y1, y2, y3, y4;
            // For top alignment the clip box is raised by topAdjust, the baseline offset, so the
            // ascent of the first line is not clipped.
            if ((Align & TextAlign.Top) == TextAlign.Top)
            {
                x1 = ownerCanvas.Direction.X *
                    ownerCanvas.PointConverter.ToPDFUnitX(Left) - topAdjust * sin;
                y1 = ownerCanvas.Direction.Y *
                    ownerCanvas.PointConverter.ToPDFUnitY(Top) + topAdjust * cos;
                x2 = x1 + (ownerCanvas.PointConverter.ToPDFUnitY(Height) + topAdjust) * sin;
                y2 = y1 - (ownerCanvas.PointConverter.ToPDFUnitY(Height) + topAdjust) * cos;
                x3 = x2 + ownerCanvas.PointConverter.ToPDFUnitX(Width) * cos;
                y3 = y2 + ownerCanvas.PointConverter.ToPDFUnitX(Width) * sin;
                x4 = x1 + ownerCanvas.PointConverter.ToPDFUnitX(Width) * cos;
                y4 = y1 + ownerCanvas.PointConverter.ToPDFUnitX(Width) * sin;
            }
            else
            {
                x1 = ownerCanvas.Direction.X *
                    ownerCanvas.PointConverter.ToPDFUnitX(Left);
                y1 = ownerCanvas.Direction.Y *
                    ownerCanvas.PointConverter.ToPDFUnitY(Top);
                x2 = x1 + ownerCanvas.PointConverter.ToPDFUnitY(Height) * sin;
                y2 = y1 - ownerCanvas.PointConverter.ToPDFUnitY(Height) * cos;
                x3 = x2 + ownerCanvas.PointConverter.ToPDFUnitX(Width) * cos;
                y3 = y2 + ownerCanvas.PointConverter.ToPDFUnitX(Width) * sin;
                x4 = x1 + ownerCanvas.PointConverter.ToPDFUnitX(Width) * cos;
                y4 = y1 + ownerCanvas.PointConverter.ToPDFUnitX(Width) * sin;
            }

            StringBuilder clipArea = new StringBuilder(64);
            // The four rotated corners form a closed path that is set as the clip with W n, and q
            // saves the state that the caller closes later.
            clipArea.AppendFormat(System.Globalization.CultureInfo.InvariantCulture,
                "q\n{0:0.####} {1:0.####} m\n{2:0.####} {3:0.####} l\n{4:0.####} {5:0.####} l\n{6:0.####} {7:0.####} l\nh\nW\nn\n",
                x1,
                y1,
                x2,
                y2,
                x3,
                y3,
                x4,
                y4);

            return clipArea.ToString();
        }
    }
}
