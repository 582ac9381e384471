/*
 * Lays out and writes a text box whose text carries inline HTML-like tags into a PDF content
 * stream. FormatLines asks PDFHTMLText to split the displayed string into styled tokens, then
 * fills PDFLine objects greedily using GetFittedTextLength (or its CJK variant), which returns a
 * positive fitted length or a negative one meaning the leading word does not fit.
 * GetDisplayedString starts the text at StartDisplayFrom but first re-prepends the formatting tags
 * still open before that offset, so styling carries over. RequiredHeight, LastLineWidth, FitText
 * and DrawTextHelper each call FormatLines afresh, so results depend on Width, the owner canvas
 * and FontsCollection as they are at that moment. DrawTextHelper emits one BT/ET block per token
 * and changes the box's Pen, Brush and Font to each token's values while doing so.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;
using GARSALIX.Components.PDF4NET.Graphics.Shapes.BuiltinShapes;

namespace GARSALIX.Components.PDF4NET.Graphics.Shapes
{
	/// <summary>
	/// It draws fromatted text to the page.
	/// </summary>
	public class PDFHTMLTextBox : PDFTextBox 
	{
		/// <summary>
		/// Align is tested against these masks one bit at a time, so vertical (1, 2, 4) and
		/// horizontal (8, 16, 32, 64) choices are read independently; a value of 9, for example,
		/// lays text out at the top and left.
		/// </summary>
		private const TextAlign AlignTop = (TextAlign)1;
		private const TextAlign AlignMiddle = (TextAlign)2;
		private const TextAlign AlignBottom = (TextAlign)4;
		private const TextAlign AlignLeft = (TextAlign)8;
		private const TextAlign AlignCenter = (TextAlign)16;
		private const TextAlign AlignRight = (TextAlign)32;
		private const TextAlign AlignJustified = (TextAlign)64;

		/// <summary>
		/// Character offset into Text where display begins; 0 means the whole text and makes
		/// GetDisplayedTags return null.
		/// </summary>
		private int m_StartDisplayFrom;
		/// <summary>
		/// Passed to every PDFHTMLText this class builds so tags can resolve fonts; the setter
		/// swaps null for an empty table, so it is never null.
		/// </summary>
		private Hashtable m_fonts = new Hashtable();

		/// <summary>
		/// Initializes a new instance of PDFHTMLTextBox class.
		/// </summary>
		public PDFHTMLTextBox()
		{
			m_StartDisplayFrom = 0;
		}

		/// <summary>
		/// Same as the base constructor plus the offset from which Text is displayed.
		/// </summary>
		public PDFHTMLTextBox(string text, PDFFont font, PDFPen pen, PDFBrush brush, float left, float top, float width, float height, PDFTextFormatOptions textFormatOptions, int startDisplayFrom):
			base(text, font, pen, brush, left, top, width, height, textFormatOptions)
		{
			m_StartDisplayFrom = startDisplayFrom;
		}

		/// <summary>
		/// Reformats on each read and adds LineSpacing plus the font's own line spacing for every
		/// line; e.g. three lines with LineSpacing 2 and a font spacing of 12 give 42.
		/// </summary>
		public float RequiredHeight
		{
			get
			{
				int num_lines = 0;
				float required = 0;
				ArrayList lines = FormatLines(ref num_lines);	
				for(int i = 0; i < num_lines; i++)
				{
					PDFLine line = (PDFLine)lines[i];
					required += this.LineSpacing + PDFHTMLText.GetLineSpacing(line.LineFont);	
				}
				return required;
				
			}
		}

		public int StartDisplayFrom
		{
			set{m_StartDisplayFrom = value;}
			get{return m_StartDisplayFrom;}
		}

		/// <summary>
		/// Shared by reference with the PDFHTMLText instances created in GetFonts and FormatLines,
		/// so later changes to the table affect both.
		/// </summary>
		public Hashtable FontsCollection
		{
			set
			{
				m_fonts = value;
				if(m_fonts == null)
				{
					m_fonts = new Hashtable();
				}
			}
			get{return m_fonts;}
		}
		/// <summary>
		/// For the three justified alignments a line is stretched to the full Width unless the text
		/// ends with a line break tag, so Width is returned in that case; the tag check ignores
		/// surrounding whitespace and case. Otherwise the width of the last formatted line is
		/// returned, which always exists because FormatLines starts with one line.
		/// </summary>
		public float LastLineWidth
		{
			get
			{
				int num_lines = 0;
				ArrayList lines = FormatLines(ref num_lines);
				if(textAlign == TextAlign.TopJustified || textAlign == TextAlign.MiddleJustified || textAlign == TextAlign.BottomJustified)
				{
					if(Text.Trim().ToLower().EndsWith("<br/>"))
					{
						PDFLine line = (PDFLine)lines[lines.Count - 1];
						return line.Width;					
					}
					else
					{
						return this.Width;
					}
				}
				else
				{
					PDFLine line = (PDFLine)lines[lines.Count - 1];
					return line.Width;
				}
			}
		}

		/// <summary>
		/// Uses the full Text, not the displayed part, with zero geometry, only so PDFHTMLText can
		/// report the fonts its tags use.
		/// </summary>
		internal PDFFont[] GetFonts()
		{
			PDFHTMLText htmlText = new PDFHTMLText(Text, Font, Pen, Brush, 0, 0, 0, TextAlign.TopLeft);
			htmlText.FontsCollection = m_fonts;
			return htmlText.GetFonts();
		}

		/// <summary>
		/// This function checks if the specified sub string exist and returns the position in the specified text.
		/// </summary>
		private PDFHTML GetInt(string strText, int iStartIndex, string strStart, string strEnd)
		{
			int start = -1; int end = -1;

			PDFHTML pdfhtml = null;

			start = strText.IndexOf(strStart, iStartIndex);
			end = strText.IndexOf(strEnd, iStartIndex);

			if (start == -1 && end == -1)
				return pdfhtml;
			if (start == -1)
			{
				pdfhtml = new PDFHTML();
				pdfhtml.strText = strEnd;
				pdfhtml.iIntIndex = end;
				return pdfhtml;
			}
			if (end == -1)
			{
				int nn = strText.IndexOf(">", start);
				if (strText[nn - 1] != '/')
				{
					pdfhtml = new PDFHTML();
					pdfhtml.strText = strText.Substring(start, nn - start + 1);
					pdfhtml.iIntIndex = start;
				}
				else
					return GetInt(strText, nn + 1, strStart, strEnd);
				return pdfhtml;
			}
			if (start < end)
			{
				int nn = strText.IndexOf(">", start);
				if (strText[nn - 1] != '/')
				{
					pdfhtml = new PDFHTML();
					pdfhtml.strText = strText.Substring(start, nn - start + 1);
					pdfhtml.iIntIndex = start;
				}
				else
					return GetInt(strText, nn + 1, strStart, strEnd);
				return pdfhtml;
			}

			pdfhtml = new PDFHTML();
			pdfhtml.strText = strEnd;
			pdfhtml.iIntIndex = end;
			return pdfhtml;
		}

		/// <summary>
		/// Returns the tags of one name left unbalanced in strText: each opening tag is pushed, and
		/// a closing tag removes the last entry if that entry is an opening tag, otherwise it is
		/// recorded too. Example: "&lt;b&gt;a&lt;/b&gt;&lt;b&gt;c" leaves only the "&lt;b&gt;" at
		/// index 8.
		/// </summary>
		private ArrayList GetData(string strText, string strTag)
		{
			string strTagStart = "<" + strTag;
			string strTagEnd = "</" + strTag;
			ArrayList alist = new ArrayList();

			PDFHTML get_data = GetInt(strText, 0, strTagStart, strTagEnd);
			while (get_data != null)
			{
				if (get_data.strText.StartsWith(strTagStart))
				{
					alist.Add(get_data);
				}
				if (get_data.strText.StartsWith(strTagEnd))
				{
					if (alist.Count > 0)
					{
						PDFHTML last = (PDFHTML)alist[alist.Count - 1];
						if (last.strText.StartsWith(strTagStart))
							alist.Remove(last);
						else
							alist.Add(get_data);
					}
					else
						alist.Add(get_data);
				}
				// Resumes right after the matched text, so each occurrence is seen once.
				get_data = GetInt(strText, get_data.iIntIndex + get_data.strText.Length, strTagStart, strTagEnd);
			}
			return alist;
		}

		/// <summary>
		/// Collects the unbalanced tags of the eight supported names in the text before
		/// StartDisplayFrom; results are grouped by tag name, not position, so callers must sort
		/// them.
		/// </summary>
		internal PDFHTML[] GetDisplayedTags()
		{
			if(StartDisplayFrom == 0)
				return null;

			ArrayList alist = new ArrayList();

			// StartDisplayFrom must lie within 0..Text.Length or Substring throws
			// ArgumentOutOfRangeException.
			string txt = Text.Substring(0, StartDisplayFrom);

			ArrayList items = null;
			items = GetData(txt, "font");
			alist.AddRange(items);
			items = GetData(txt, "b");
			alist.AddRange(items);
			items = GetData(txt, "i");
			alist.AddRange(items);
			items = GetData(txt, "u");
			alist.AddRange(items);
			items = GetData(txt, "o");
			alist.AddRange(items);
			items = GetData(txt, "st");
			alist.AddRange(items);
			items = GetData(txt, "sup");
			alist.AddRange(items);
			items = GetData(txt, "sub");
			alist.AddRange(items);

			return (PDFHTML[])alist.ToArray(typeof(PDFHTML));
		}

		/// <summary>
		/// Sorting by position (PDFHTML.CompareTo) and then prepending from the last tag to the
		/// first leaves the tags in their original order. Example: Text "&lt;b&gt;ab &lt;i&gt;cd"
		/// with StartDisplayFrom 9 yields "&lt;b&gt;&lt;i&gt;cd".
		/// </summary>
		internal string GetDisplayedString()
		{
			string strToRetain = Text.Substring(StartDisplayFrom);
			PDFHTML[] pdfhtmls = GetDisplayedTags();
			if (pdfhtmls != null)
			{
				Array.Sort(pdfhtmls);
				for (int i = pdfhtmls.Length - 1; i >= 0; i--)
				{
					strToRetain = pdfhtmls[i].strText + strToRetain;
				}
			}

			return strToRetain;
		}

		/// <summary>
		/// Calculates how many characters of the text fit in the available width
		/// </summary>
		protected override int GetFittedTextLength(string textToFit, PDFFont usedFont, float availableWidth, bool isLineStart)
		{
			int fittedCharsLength = 0, currentPartLength = 0, encounteredEmptySymbols = 0;
			float fitredStringWidth = 0;
			char[] delimiters = {' ','\n','\r'};

			bool isEOL = false, isLongWord = true;
			string strFinalText = textToFit.TrimStart();
			encounteredEmptySymbols = textToFit.Length - strFinalText.Length;

			// Mid-line, leading blanks take up room at the width of a space; at a line start they
			// are counted as characters but cost no width.
			if(!isLineStart)
			{
				fitredStringWidth = encounteredEmptySymbols * PDFHTMLText.GetStringWidth(usedFont, " ");
			}

			// CJK fonts are measured character by character instead, after the leading blanks have
			// been counted.
			if(usedFont is CJKFont)
			{
				return GetFittedCJKTextLength(textToFit, (CJKFont)usedFont, availableWidth);
			}

			do
			{
				int delimiterIndex = strFinalText.IndexOfAny(delimiters);
				string partToFit;
				if(delimiterIndex >= 0)
				{
					if(delimiterIndex == 0)
					{
						currentPartLength = 1;
						isEOL = false;
					}
					else
					{
						currentPartLength = delimiterIndex;
						isEOL = true;

					}
					
					partToFit = strFinalText.Substring(0, currentPartLength);
					strFinalText = strFinalText.Substring(currentPartLength);
				}
				else
				{
					partToFit = strFinalText;
					currentPartLength = partToFit.Length;
					strFinalText = "";
					isEOL = true;
				}
            
				float partWidth = PDFHTMLText.GetStringWidth(usedFont, partToFit);
				// isEOL is true only for a word run, so delimiters never trigger the width check.
				if(isEOL && fitredStringWidth + partWidth > availableWidth)
				{
					if(isLongWord)
						return -(fittedCharsLength + currentPartLength + encounteredEmptySymbols);
					else
						break;
				}

				fitredStringWidth += partWidth;
				fittedCharsLength += currentPartLength;

				if(isEOL)
				{
					if(isLongWord)
						isLongWord = false;
				}
			}
			while(strFinalText != "");

			return fittedCharsLength + encounteredEmptySymbols;
		}
		
		/// <summary>
		/// Adds per-character widths (glyph width × size / 1000) until the next character would
		/// overflow, tracking the last character above code 256 and the last space. If everything
		/// fits, or the overflowing character is itself above 256, the break falls right there.
		/// Otherwise it falls after the later of the last space or last such character. With
		/// neither, the negative long-word length up to and including the first space is returned,
		/// or the negative whole length if there is no space. Example: "ab cd" with room for three
		/// characters returns 3.
		/// </summary>
		protected override int GetFittedCJKTextLength(string textToFit, CJKFont usedFont, float availableWidth)
		{
			int requiredLength = textToFit.Length;
			int realIndex = 0;
			int lastEngCharIndex = 0;
			int lastWhiteCharIndex = 0;
			float fitredWidth = 0;
			int fittedTextLength = 0;
			char[] delimiters = {' '};
			while(true)
			{
				if(realIndex >= requiredLength)
					break;
				if(textToFit[realIndex] > 256)
				{
					lastEngCharIndex = realIndex;
				}
				if(textToFit[realIndex] == ' ')
				{
					lastWhiteCharIndex = realIndex;
				}
				float currentCharWidth = usedFont.GetCharWidth((int)textToFit[realIndex]) * usedFont.Size / 1000f;
				if(fitredWidth + currentCharWidth > availableWidth)
					break;
				fitredWidth += currentCharWidth;
				++realIndex;
			}

			if(lastEngCharIndex == realIndex || realIndex == requiredLength)
			{
				fittedTextLength = realIndex;
			}
			else
			{
				if(lastEngCharIndex == 0)
				{
					if(lastWhiteCharIndex == 0)
					{
						int pos = textToFit.IndexOfAny(delimiters);
						if(pos == -1)
						{
							fittedTextLength = -textToFit.Length;
						}
						else
						{
							fittedTextLength = -(pos + 1);
						}
					}
					else
					{
						fittedTextLength = lastWhiteCharIndex + 1;
					}
				}
				else
				{
					if(lastWhiteCharIndex > lastEngCharIndex)
						fittedTextLength = lastWhiteCharIndex + 1;
					else
						fittedTextLength = lastEngCharIndex + 1;
				}
			}
			return fittedTextLength;
		}
		
		/// <summary>
		/// Builds the lines for the displayed string. The first line, and each line after a newline
		/// token, gets Width minus FirstLineIndent; wrapped continuation lines get the full Width.
		/// Widths are converted through the canvas origin when an owner canvas exists. Token texts
		/// are consumed in place: a token's Text is cut to its unplaced remainder and the counter
		/// advances only when it is used up. The loop reads htmlTokens[0] first, so it relies on a
		/// non-empty token list.
		/// </summary>
		internal override ArrayList FormatLines(ref int numOfLines)
		{

			PDFHTMLText htmlText = new PDFHTMLText(this.GetDisplayedString(), Font, Pen, Brush, 0,0, 0, TextAlign.TopLeft);
			htmlText.FontsCollection = m_fonts;

			ArrayList htmlTokens = htmlText.GetHTMLTokens();
		
			HTMLToken htmlToken = null;
			
			int htmlTokenCounter = 0;
			int charsFitted = 0;

			float availableCharWidth = this.ownerCanvas == null ? this.Width : this.ownerCanvas.Origin().ToPDFUnitX(this.Width);
			float availableWidth = this.ownerCanvas == null ? this.Width - textFormatOptions.FirstLineIndent : this.ownerCanvas.Origin().ToPDFUnitX(this.Width - textFormatOptions.FirstLineIndent);

			ArrayList lines = new ArrayList(32);

			lines.Add(new PDFLine());
			bool isLineStart = true;

			while(true)
			{
				htmlToken = (HTMLToken)htmlTokens[htmlTokenCounter];

				// A newline token ends the current line, marks it as a paragraph end for
				// justification and indentation, and starts an indented line unless it was the
				// last token.
				if(htmlToken.IsNewLine())
				{
					PDFLine line = (PDFLine)lines[lines.Count - 1];
					line.IsLastLine = true;
					line.LineTokens.Add(htmlToken);

					htmlTokenCounter++;

					if (htmlTokenCounter == htmlTokens.Count)
						break;

					lines.Add(new PDFLine());
					availableWidth = this.ownerCanvas == null ? this.Width - textFormatOptions.FirstLineIndent : this.ownerCanvas.Origin().ToPDFUnitX(this.Width - textFormatOptions.FirstLineIndent);
					isLineStart = true;
				}
				else
				{
					// Mid-line leading blanks of the token count toward width here, but not at a
					// line start.
					charsFitted = GetFittedTextLength(htmlToken.Text, htmlToken.UsedFont, availableWidth, isLineStart);
					if(charsFitted == htmlToken.Text.Length)
					{
						HTMLToken line_html_token = new HTMLToken(htmlToken);
						line_html_token.Text = htmlToken.Text.Substring(0, charsFitted);
						line_html_token.TextWidth = PDFHTMLText.GetStringWidth(line_html_token.UsedFont, line_html_token.Text);

						htmlToken.Text = htmlToken.Text.Substring(charsFitted);
						htmlTokenCounter++;
						availableWidth -= line_html_token.TextWidth;
						isLineStart = false;

						PDFLine line = (PDFLine)lines[lines.Count - 1];
						line.LineTokens.Add(line_html_token);

						if(htmlTokenCounter == htmlTokens.Count)
							break;
					}
					else if(charsFitted <= 0)
					{
						// True only when nothing has been placed on a full-width line, so the word
						// must go here regardless of width; on an indented first line the word
						// moves to a new line instead.
						if (availableWidth == availableCharWidth)
						{
							// -charsFitted is the length through the overlong word.
							String token_text = htmlToken.Text.Substring(0, -charsFitted);

							// With BreakLongWords, only the characters that fit, measured one by
							// one with the box's Font, are kept on this line.
							if (textFormatOptions.BreakLongWords)
							{
								float token_width = 0;
								float charWidth = 0;
								
								charsFitted = 0;

								for (charsFitted = 0; charsFitted < token_text.Length; charsFitted++)
								{
									charWidth = PDFHTMLText.GetStringWidth(Font, token_text.Substring(charsFitted, 1));
									if (token_width + charWidth > availableWidth)
									{
										break;
									}
									else
									{
										token_width += charWidth;
									}
								}
								
								// Negated back so the shared code below can use -charsFitted as
								// the length; e.g. if 5 characters of "abcdefgh" fit, "abcde" is
								// placed and "fgh" stays in the token.
								charsFitted = -charsFitted;
							}

							HTMLToken line_html_token = new HTMLToken(htmlToken);
							line_html_token.Text = htmlToken.Text.Substring(0, -charsFitted);
							line_html_token.TextWidth = PDFHTMLText.GetStringWidth(line_html_token.UsedFont, line_html_token.Text);
							
							htmlToken.Text = htmlToken.Text.Substring(-charsFitted);
							availableWidth -= line_html_token.TextWidth;
							isLineStart = false;

							PDFLine line = (PDFLine)lines[lines.Count - 1];
							line.LineTokens.Add(line_html_token);
						}
						else
						{
							// Something is already on this line, so the token is retried on a
							// fresh full-width line without advancing the counter.
							lines.Add(new PDFLine());
							availableWidth = this.ownerCanvas == null ? this.Width : this.ownerCanvas.Origin().ToPDFUnitX(this.Width);
							isLineStart = true;
						}
					}
					else
					{
						
						// Partial fit: the fitted prefix closes this line and the remainder of the
						// same token is tried on a new line.
						HTMLToken line_html_token = new HTMLToken(htmlToken);
						line_html_token.Text = htmlToken.Text.Substring(0, charsFitted);
						line_html_token.TextWidth = PDFHTMLText.GetStringWidth(line_html_token.UsedFont, line_html_token.Text);

						htmlToken.Text = htmlToken.Text.Substring(charsFitted);
						
						PDFLine line = (PDFLine)lines[lines.Count - 1];
						line.LineTokens.Add(line_html_token);
						
						
						lines.Add(new PDFLine());
						availableWidth = this.ownerCanvas == null ? this.Width : this.ownerCanvas.Origin().ToPDFUnitX(this.Width);
						isLineStart = true;
					}
				}
			}

			numOfLines = lines.Count;
			return lines;
		}

		/// <summary>
		/// Actual implementation of text drawing
		/// </summary>
		internal override void DrawTextHelper(Stream df, ref int fnumber)
		{
			this.Width = Math.Abs(this.Width);
			this.Height = Math.Abs(this.Height);

			float actual_width = this.ownerCanvas.Origin().ToPDFUnitX(this.Width);
			float actual_height = this.ownerCanvas.Origin().ToPDFUnitY(this.Height);

			float xpos = 0, ypos = 0;
			int visible_lines = 0;

			ArrayList lines = FormatLines(ref visible_lines);

			float total_text_height = 0;
			float required_line_height = 0;

			float expandWidth = 0;
			string expandText = "";

			PDFPen clipPen = null;
			PDFBrush clipBrush = null;
			string str_clip_path = "";
			StringBuilder sbContent = new StringBuilder(1024);

			// Gap between the first line's full height and its ascent; removing it from the first
			// advance puts the first baseline one ascent below the top.
			float dFirstHeightOffset = LineSpacing + PDFHTMLText.GetLineSpacing(((PDFLine)lines[0]).LineFont) - PDFHTMLText.GetLineAscent(((PDFLine)lines[0]).LineFont);

			// Copies of the canvas pen and brush are kept so they can be restored after the
			// closing Q written at the end; the clip path is queued ahead of the first token's
			// text.
			if (textFormatOptions.ClipText == ClipText.ClipGlyphs)
			{
				clipPen = new PDFPen(this.ownerCanvas.GetActualPen());
				clipBrush = new PDFBrush(this.ownerCanvas.GetActualBrush());
				str_clip_path = GetClipBox(dFirstHeightOffset);
				sbContent.Append(str_clip_path);
			}

			// Orientation is in degrees; the four values form the rotation part of every Tm
			// matrix.
			float fOrientation = (float)(this.Orientation * Math.PI / 180);
			float fsinOfOrientation = (float)Math.Sin(fOrientation);
			float fcosOfOrientation = (float)Math.Cos(fOrientation);
			float a_cos = fcosOfOrientation;
			float b_sin = fsinOfOrientation;
			float c_sin0 = -fsinOfOrientation;
			float d_cos = fcosOfOrientation;

			for (int i = 0; i < visible_lines; i++)
			{
				PDFLine line = (PDFLine)lines[i];
				required_line_height = LineSpacing + PDFHTMLText.GetLineSpacing(line.LineFont);
				total_text_height += required_line_height;
			}
				//check vertical alignment and set starting ypos
				if((Align & AlignTop) == AlignTop)
				{
					ypos = 0;
				}

				if((Align & AlignMiddle) == AlignMiddle)
				{
					// Middle centres the block; e.g. a box height of 100 and total text height of
					// 42 give a start of 29.
					ypos = actual_height / 2 - total_text_height / 2;
				}

				if((Align & AlignBottom) == AlignBottom)
				{
					ypos = actual_height - total_text_height;
				}

			float width = 0;
			float height = 0;
			float realh_height = 0;

			for(int i = 0; i < visible_lines; i++)
			{
				PDFLine line = (PDFLine)lines[i];
				width = PDFHTMLText.GetLineAscent(line.LineFont);
				height = LineSpacing + PDFHTMLText.GetLineSpacing(line.LineFont);

				// ypos is advanced before drawing, so it points at the line's baseline; width here
				// holds the line's ascent.
				ypos += height;
				if (i == 0)
					ypos -= dFirstHeightOffset;

				// A line counts as inside when its top (baseline minus ascent) is at or below the
				// box top; middle and bottom alignment skip lines above it, and top and middle
				// stop once the counted height exceeds the box.
				if(textFormatOptions.ClipText == ClipText.ClipWords)
				{
					if((Align & AlignTop) == AlignTop)
					{
						if((ypos - width) >= 0)
						{
							realh_height += height;
						}
					}

					if((Align & AlignMiddle) == AlignMiddle)
					{
						if((ypos - width) >= 0)
						{
							realh_height += height;
						}
						else
						{
							continue;
						}
					}

					if((Align & AlignBottom) == AlignBottom)
					{
						if((ypos - width) < 0)
						{
							continue;
						}
					}


					if(realh_height > actual_height)
					{
						break;
					}
				}

				char[] tokenTrimChars;

				// The sum of the three masks is 73; with KeepWhiteSpaces and a lower option value
				// only CR and LF are trimmed, otherwise spaces and tabs are trimmed as well.
				if(textFormatOptions.KeepWhiteSpaces && textFormatOptions.Align < (AlignTop | AlignLeft | AlignJustified))
				{
					tokenTrimChars = new char[]{'\r', '\n'};
					line.TrimStart(tokenTrimChars);
					line.TrimEnd(tokenTrimChars);
				}
				else
				{
					tokenTrimChars = new char[]{'\r', '\n', ' ', '\t'};
					line.TrimStart(tokenTrimChars);
					line.TrimEnd(tokenTrimChars);
				}

				float lineFirstLineIndent;
				// The indent applies to the first line and to any line that follows a newline
				// token.
				if(i == 0 || ((PDFLine)lines[i - 1]).IsLastLine)
				{
					lineFirstLineIndent = this.ownerCanvas.Origin().ToPDFUnitX(textFormatOptions.FirstLineIndent);
				}
				else
				{
					lineFirstLineIndent = 0;
				}

				//Text alignment
				if((Align & AlignLeft) == AlignLeft)
				{
					xpos = -lineFirstLineIndent;
				}

				if((Align & AlignCenter) == AlignCenter)
				{
					xpos = line.Width / 2 - actual_width / 2;
				}

				if((Align & AlignRight) == AlignRight)
				{
					xpos = line.Width - actual_width;
				}

				int spacesCount = line.SpacesCount;
				// Spreads the leftover width over the spaces with the PDF Tw operator; e.g. 200 -
				// 0 - 180 over 4 spaces gives "5.0000 Tw". Paragraph-ending lines reset it to 0.
				if((Align & AlignJustified) == AlignJustified)
				{
					if(spacesCount != 0)
					{
						if(!line.IsLastLine)
						{
							expandWidth = (actual_width - lineFirstLineIndent - line.Width) / spacesCount;
							expandText = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.0000} Tw", expandWidth);
						}
						else
						{
							expandWidth = 0;
							expandText = "0 Tw";
						}
					}
				}

				float currentLeft = 0;
				float currentTop = 0;

				for(int j = 0; j < line.LineTokens.Count; j++)
				{
					HTMLToken htmlToken = (HTMLToken)line.LineTokens[j];
					bool isUnicode = false;

					if(htmlToken.UsedFont is CJKFont)
					{
						isUnicode = true;
					}
					string tokenTextCodes = htmlToken.Text;
					string sblank = " ";

					// Unicode TrueType text is converted to glyph codes, and so is a single space,
					// so that encoded spaces can be found later.
					if(htmlToken.UsedFont is TrueTypeFont)
					{
						TrueTypeFont ttf = (TrueTypeFont)htmlToken.UsedFont;
						isUnicode = ttf.IsUnicode();
						if(isUnicode)
						{
							tokenTextCodes = ttf.StringToTtfGlyphs(tokenTextCodes);
							sblank = ttf.StringToTtfGlyphs(sblank);
						}
					}

					tokenTextCodes = encodeStringUnicode(tokenTextCodes, isUnicode, false);
                    
					float charWidth = PDFHTMLText.GetStringWidth(htmlToken.UsedFont, htmlToken.Text);
					if (isUnicode)
					{
						sblank = encodeStringUnicode(sblank, isUnicode);
						spacesCount = htmlToken.SpacesCount;
						float blankWidth = PDFHTMLText.GetStringWidth(htmlToken.UsedFont, " ");

						if ((Align & AlignJustified) == AlignJustified && spacesCount != 0 && !line.IsLastLine)
						{
							float token_text_width = PDFHTMLText.GetStringWidth(htmlToken.UsedFont, htmlToken.Text);
							charWidth = (actual_width - lineFirstLineIndent) * token_text_width / line.Width;
							expandWidth = (charWidth - token_text_width + spacesCount * blankWidth) / spacesCount * 1000f / htmlToken.UsedFont.Size;
							String sbox = ">-" + expandWidth.ToString("0.0000", System.Globalization.CultureInfo.InvariantCulture) + "<";
							int lj = 0;
							StringBuilder sexp = new StringBuilder();
							while (lj < tokenTextCodes.Length)
							{
								String zol = tokenTextCodes.Substring(lj, 4);
								sexp.Append(zol == sblank ? sbox : zol);
								lj += 4;
							}
							tokenTextCodes = sexp.ToString();
						}
					}
                    
					// Each token's pen, brush and font are set on the box before the mode and
					// stream-setup calls; the last token's values remain afterwards.
					Pen = htmlToken.UsedPen;
					Brush = htmlToken.UsedBrush;
					Font = htmlToken.UsedFont;
					float baseLineOff = 0;
					// Superscript raises the baseline by the preceding token's size (or the line
					// font's when first) minus that size divided by SuperSubScriptDivider.
					if (htmlToken.IsSupScript)
					{
						if (j > 0)
						{
							HTMLToken forontkenspr=(HTMLToken)line.LineTokens[j-1];
							baseLineOff = forontkenspr.UsedFont.Size - forontkenspr.UsedFont.Size / PDFHTMLText.SuperSubScriptDivider;
						}
						else
							baseLineOff = line.LineFont.Size - line.LineFont.Size / PDFHTMLText.SuperSubScriptDivider;
					}
					if (htmlToken.IsSubScript)
					{
						// Subscript lowers the baseline by a quarter of its own size, e.g. 3 for a
						// 12-point font.
						baseLineOff = -htmlToken.UsedFont.Size / 4;
					}
					string str_mode = this.getTextRenderingMode();
					encaseTextInContentStreamElements(df);
					sbContent.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "BT\n{0}\n{1}\n/{2} {3} Tf\n",
						str_mode,
						isUnicode?"":expandText,
						htmlToken.UsedFont.FontLocalProperties.GetFontShortName(),
						htmlToken.UsedFont.Size);

					// Start point is the box origin plus the advance along the line so far, minus
					// the rotated (xpos, ypos) offset, scaled by the canvas resolution factors.
					float rLeft = this.ownerCanvas.Origin().ToPDFUnitX(Left) + this.ownerCanvas.GetResolutionScaleFactorX() * currentLeft
						- this.ownerCanvas.GetResolutionScaleFactorX() * (xpos * fcosOfOrientation - ypos * fsinOfOrientation);
					float rTop = this.ownerCanvas.Origin().ToPDFUnitY(Top) + this.ownerCanvas.GetResolutionScaleFactorY() * (currentTop + baseLineOff) -
						this.ownerCanvas.GetResolutionScaleFactorY() * (xpos * fsinOfOrientation + ypos * fcosOfOrientation);

					// Advance for the next token: for single-byte fonts the measured width plus Tw
					// expansion per space, for Unicode fonts the stretched share computed above,
					// projected onto the orientation.
					float widthCharSpace;
					float heightCharSpace;
					if (isUnicode)
					{
						widthCharSpace = charWidth * fcosOfOrientation;
						heightCharSpace = charWidth * fsinOfOrientation;
					}
					else
					{
						widthCharSpace = (PDFHTMLText.GetStringWidth(htmlToken.UsedFont, htmlToken.Text) + htmlToken.SpacesCount * expandWidth) * fcosOfOrientation;
						heightCharSpace = (PDFHTMLText.GetStringWidth(htmlToken.UsedFont, htmlToken.Text) + htmlToken.SpacesCount * expandWidth) * fsinOfOrientation;
					}
					currentLeft += widthCharSpace;
					currentTop += heightCharSpace;

					sbContent.AppendFormat(System.Globalization.CultureInfo.InvariantCulture,
						"{0:0.0000} {1:0.0000} {2:0.0000} {3:0.0000} {4:0.0000} {5:0.0000} Tm\r" + "[<{6}>] TJ\r",
						a_cos, b_sin, c_sin0, d_cos, this.ownerCanvas.GetResolutionScaleFactorX()*rLeft, this.ownerCanvas.GetResolutionScaleFactorY()*rTop, tokenTextCodes);

					
					sbContent.Append("ET\r");


					//append hyperlink 
                    if (orientation == 0 && ownerCanvas is PDFCanvas && htmlToken.WebLink.Trim() != "")
					{
						PDFCanvas cnvs = (PDFCanvas) ownerCanvas;
						cnvs.DrawAreaWebLink(htmlToken.WebLink, rLeft, rTop - htmlToken.UsedFont.Size, htmlToken.TextWidth, htmlToken.UsedFont.Size, null);
					}

					// append underline, strike, overline
					writeStringToStream(df, sbContent.ToString());
					sbContent.Remove(0, sbContent.Length);
					if (htmlToken.UsedFont.Underline || htmlToken.UsedFont.Strikethrough || htmlToken.UsedFont.Overline)
					{
						// Decoration lines use a 0.5-wide pen in the font colour; the token's pen
						// is restored after them.
						Pen = new PDFPen(htmlToken.UsedFont.Color, .5f);
						encaseTextInContentStreamElements(df);
						StringBuilder sextra = new StringBuilder(64);
						float xfinish, yfinish, xUnderlinePos, yUnderlinePos;
						if (htmlToken.UsedFont.Underline)
						{
							// Underline sits 0.7 units below the baseline, offset perpendicular to
							// the text direction.
							float heightUnderlineOff = .7f;
							xUnderlinePos = rLeft + this.ownerCanvas.GetResolutionScaleFactorX() * heightUnderlineOff * fsinOfOrientation;
							yUnderlinePos = rTop - this.ownerCanvas.GetResolutionScaleFactorY() * heightUnderlineOff * fcosOfOrientation;
							xfinish = xUnderlinePos + this.ownerCanvas.GetResolutionScaleFactorX()*widthCharSpace;
							yfinish = yUnderlinePos + this.ownerCanvas.GetResolutionScaleFactorY()*heightCharSpace;
							sextra.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:0.0000} {1:0.0000} m\r{2:0.0000} {3:0.0000} l\rS\r", this.ownerCanvas.GetResolutionScaleFactorX() * xUnderlinePos, this.ownerCanvas.GetResolutionScaleFactorY()*yUnderlinePos,
								this.ownerCanvas.GetResolutionScaleFactorX()*xfinish, this.ownerCanvas.GetResolutionScaleFactorY()*yfinish);
						}
						if (htmlToken.UsedFont.Strikethrough)
						{
								// Strikethrough sits a third of the font ascent above the
								// baseline.
								float heightToolOff = PDFHTMLText.GetLineAscent(htmlToken.UsedFont) / 3;

								xUnderlinePos = rLeft - this.ownerCanvas.GetResolutionScaleFactorX() * heightToolOff * fsinOfOrientation;
								yUnderlinePos = rTop + this.ownerCanvas.GetResolutionScaleFactorY() * heightToolOff * fcosOfOrientation;
								xfinish = xUnderlinePos + this.ownerCanvas.GetResolutionScaleFactorX()*widthCharSpace;
								yfinish = yUnderlinePos + this.ownerCanvas.GetResolutionScaleFactorY()*heightCharSpace;
								sextra.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:0.0000} {1:0.0000} m\r{2:0.0000} {3:0.0000} l\rS\r", this.ownerCanvas.GetResolutionScaleFactorX()*xUnderlinePos, this.ownerCanvas.GetResolutionScaleFactorY()*yUnderlinePos,
									this.ownerCanvas.GetResolutionScaleFactorX() * xfinish, this.ownerCanvas.GetResolutionScaleFactorY() * yfinish);
						}
						if (htmlToken.UsedFont.Overline)
						{
							// Overline sits 0.7 units above the font ascent.
							float heightToolOff = PDFHTMLText.GetLineAscent(htmlToken.UsedFont) + .7f;
							xUnderlinePos = rLeft - this.ownerCanvas.GetResolutionScaleFactorX() * heightToolOff * fsinOfOrientation;
							yUnderlinePos = rTop + this.ownerCanvas.GetResolutionScaleFactorY() * heightToolOff * fcosOfOrientation;
							xfinish = xUnderlinePos + this.ownerCanvas.GetResolutionScaleFactorX() * widthCharSpace;
							yfinish = yUnderlinePos + this.ownerCanvas.GetResolutionScaleFactorY() * heightCharSpace;
							sextra.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:0.0000} {1:0.0000} m\r{2:0.0000} {3:0.0000} l\rS\r", this.ownerCanvas.GetResolutionScaleFactorX() * xUnderlinePos, this.ownerCanvas.GetResolutionScaleFactorY() * yUnderlinePos,
								this.ownerCanvas.GetResolutionScaleFactorX() * xfinish, this.ownerCanvas.GetResolutionScaleFactorY() * yfinish);
						}
						Pen = htmlToken.UsedPen;
						writeStringToStream(df, sextra.ToString());
					}
				}
			}
			
			if(textFormatOptions.ClipText == ClipText.ClipGlyphs)
			{
				writeStringToStream(df, "Q\r");
				this.ownerCanvas.SetActualPen(clipPen);
				this.ownerCanvas.SetActualBrush(clipBrush);

			}

			// Resets word spacing so later text in the stream is not stretched.
			if((Align & AlignJustified) == AlignJustified)
			{
				writeStringToStream(df, "0 Tw\n");
			}
		}

		/// <summary>
		/// This method fits textToFit in the area according to the specified parameteres and returns the number of characters that fit.
		/// </summary>
		/// <param name="textToFit">text that has to be fitted</param>
		/// <param name="displayFont">font for text to fit in the area</param>
		/// <param name="width">width of the area</param>
		/// <param name="height">height of the area</param>
		/// <param name="lineSpacing">space between lines in points</param>
		/// <param name="startDisplayFrom">index from which the text should be displayed</param>
		public static int FitText(string textToFit, PDFFont displayFont, float width, float height, float lineSpacing, int startDisplayFrom, bool breakLongWords, Hashtable externalFonts)
		{
			PDFTextFormatOptions textFormatOptions = new PDFTextFormatOptions();

			textFormatOptions.BreakLongWords = breakLongWords;
			textFormatOptions.LineSpacing = lineSpacing;
			PDFHTMLTextBox textBox = new PDFHTMLTextBox(textToFit, displayFont, null, null, 0, 0, width, height, textFormatOptions, startDisplayFrom);
			textBox.FontsCollection = externalFonts;
			int fittedTextLength = textBox.FitText();

			return fittedTextLength;
		}

		/// <summary>
		/// This method fits textToFit in the area according to the specified parameteres and returns the number of characters that fit.
		/// </summary>
		/// <param name="textToFit">text that has to be fitted</param>
		/// <param name="displayFont">font for text to fit in the area</param>
		/// <param name="width">width of the area</param>
		/// <param name="height">height of the area</param>
		/// <param name="lineSpacing">space between lines in points</param>
		/// <param name="startDisplayFrom">index from which the text should be displayed</param>
		public static int FitText(string textToFit, PDFFont displayFont, float width, float height, float lineSpacing, int startDisplayFrom, bool breakLongWords)
		{
			PDFTextFormatOptions textFormatOptions = new PDFTextFormatOptions();

			textFormatOptions.BreakLongWords = breakLongWords;
			textFormatOptions.LineSpacing = lineSpacing;
			PDFHTMLTextBox textBox = new PDFHTMLTextBox(textToFit, displayFont, null, null, 0, 0, width, height, textFormatOptions, startDisplayFrom);
			int fittedTextLength = textBox.FitText();

			return fittedTextLength;
		}

		/// <summary>
		/// This method fits textToFit in the area according to the specified parameteres and returns the number of characters that fit.
		/// </summary>
		/// <param name="textToFit">text that has to be fitted</param>
		/// <param name="displayFont">font for text to fit in the area</param>
		/// <param name="width">width of the area</param>
		/// <param name="height">height of the area</param>
		/// <param name="lineSpacing">space between lines in points</param>
		/// <param name="startDisplayFrom">index from which the text should be displayed</param>
		public static int FitText(string textToFit, PDFFont displayFont, float width, float height, float lineSpacing, int startDisplayFrom)
		{
			PDFTextFormatOptions textFormatOptions = new PDFTextFormatOptions();

			textFormatOptions.LineSpacing = lineSpacing;
			PDFHTMLTextBox textBox = new PDFHTMLTextBox(textToFit, displayFont, null, null, 0, 0, width, height, textFormatOptions, startDisplayFrom);
			int fittedTextLength = textBox.FitText();

			return fittedTextLength;
		}

		/// <summary>
		/// This method fit text in text box
		/// </summary>
		public int FitText()
		{
			float textLinesHeight = 0;
			int numOfLines = 0;

			ArrayList lines = FormatLines(ref numOfLines);

			int line = 0;
			for(; line < numOfLines && textLinesHeight <= this.Height; line++)
			{
				PDFLine line_ = (PDFLine)lines[line];
				textLinesHeight += line_.LineFont.Size;

				if(line > 0)
				{
					textLinesHeight += this.LineSpacing; 
				}
			}

			//if last line out of textBox
			if(textLinesHeight > this.Height)
			{
				line--;
			}
            
			String txt = this.Text;
			
			// Every line fits, so the rest of the text from StartDisplayFrom is reported.
			if(line >= numOfLines)
				return txt.Length - this.StartDisplayFrom;
			
			int displayedSymbols = this.StartDisplayFrom;
			for(int i = 0; i < line; i++)
			{
				PDFLine l = (PDFLine)lines[i];
				for(int j = 0; j < l.LineTokens.Count; j++)
				{
					HTMLToken t = (HTMLToken)l.LineTokens[j];
					int index = txt.IndexOf(t.Text, displayedSymbols);
					int matchedLength = t.Text.Length;
				
					if(index == -1)
					{
						String tmp = Utility.GetXMLValidString(t.Text);
						index = txt.IndexOf(tmp, displayedSymbols);
						matchedLength = tmp.Length;
					}
					displayedSymbols = index + matchedLength;
				}
			}
		
			return displayedSymbols - this.StartDisplayFrom;
		}

	}
}

/// <summary>
/// An opening or closing tag found by GetInt, with its index in the searched text; CompareTo orders
/// by that index, which Array.Sort in GetDisplayedString relies on.
/// </summary>
internal class PDFHTML : IComparable
{
	public string strText;
	public int iIntIndex;
	#region IComparable Members

	public int CompareTo(object obj)
	{
		PDFHTML another = (PDFHTML)obj;
		return this.iIntIndex.CompareTo(another.iIntIndex);
	}

	#endregion
}
