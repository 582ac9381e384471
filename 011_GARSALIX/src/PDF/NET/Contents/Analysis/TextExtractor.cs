using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Drawing.Drawing2D;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Text;

namespace PDF.NET.Contents.Analysis
{
	/// <summary>
	/// Parses a content stream and extracts the text runs with their positions.
	/// </summary>
	internal class TextExtractor : PDF.NET.Contents.Processing.ContentStreamProcessor
	{
		private List<PDFTextRun> textRuns;

		// object ids of the form xobjects whose content is being executed by this parser or its callers
		private HashSet<long> formsInProgress = new HashSet<long>();

		/// <summary>
		/// 
		/// </summary>
		/// <param name="contentStream"></param>
		/// <param name="resources"></param>
		/// <param name="globalCache"></param>
		public TextExtractor( byte[] contentStream, PDFDictionary resources, Hashtable globalCache )
			: base( contentStream, resources, globalCache )
		{
		}

		/// <summary>
		/// Executes the content stream and returns the extracted text runs.
		/// </summary>
		internal List<PDFTextRun> ExtractTextRuns()
		{
			// The list is live only during execution; operator handlers append to it.
			this.textRuns = new List<PDFTextRun>(); // create list of PDF insight elements that will be returned back to application
			Process();//execute content stream and extract actual text and its positions
			List<PDFTextRun> result = this.textRuns;
			// The field is cleared after the run, so operator handlers must not be called outside
			// this method.
			this.textRuns = null; // clean up memory

			return result;
		}

		/// <summary>
		/// Executes a single content stream operator.
		/// </summary>
		/// <param name="operatorCode"></param>
		protected internal override void OnOperator( PDF.NET.Contents.Operators.StreamOperator operatorCode )
		{
			switch( operatorCode )
			{
				case PDF.NET.Contents.Operators.StreamOperator.q:
					SaveGraphicsState();
					break;
				case PDF.NET.Contents.Operators.StreamOperator.Q:
					RestoreGraphicsState();
					break;
				case PDF.NET.Contents.Operators.StreamOperator.cm:
					ConcatenateMatrix();
					break;
				case PDF.NET.Contents.Operators.StreamOperator.ID:
					BuildInlineImageDictionary();
					break;
				case PDF.NET.Contents.Operators.StreamOperator.Do:
					InvokeXObject(this.textRuns);
					break;
				case PDF.NET.Contents.Operators.StreamOperator.BT:
					BeginText();
					break;
				case PDF.NET.Contents.Operators.StreamOperator.ET:
					EndText();
					break;
				case PDF.NET.Contents.Operators.StreamOperator.Tm:
					SetTextMatrix();//set active text matrix
					break;
				case PDF.NET.Contents.Operators.StreamOperator.Tc:
					SetCharSpacing();
					break;
				case PDF.NET.Contents.Operators.StreamOperator.Tw:
					SetWordSpacing();
					break;
				case PDF.NET.Contents.Operators.StreamOperator.Tz:
					SetTextScaling();
					break;
				case PDF.NET.Contents.Operators.StreamOperator.TL:
					SetTextLeading();
					break;
				case PDF.NET.Contents.Operators.StreamOperator.Tf:
					SetFont();
					break;
				case PDF.NET.Contents.Operators.StreamOperator.Td:
					MoveTextPosition();
					break;
				case PDF.NET.Contents.Operators.StreamOperator.TD:
					MoveTextPositionSetLeading();
					break;//set leading and move to next line
				case PDF.NET.Contents.Operators.StreamOperator.TStar:
					MoveToNextLine();//next line;
					break;
				case PDF.NET.Contents.Operators.StreamOperator.Tj:
				case PDF.NET.Contents.Operators.StreamOperator.TJ:
					ShowText(this.textRuns);//show text
					break;
				case PDF.NET.Contents.Operators.StreamOperator.Tnl:
					MoveToNextLineAndShowText(this.textRuns);//move to next line and show text
					break;
				case PDF.NET.Contents.Operators.StreamOperator.Tnls:
					SetSpacingAndShowText(this.textRuns);//set word and char spacing and show text with next line
					break;
				case PDF.NET.Contents.Operators.StreamOperator.Tr:
				case PDF.NET.Contents.Operators.StreamOperator.Ts:
					break;
				case PDF.NET.Contents.Operators.StreamOperator.BI:
				case PDF.NET.Contents.Operators.StreamOperator.EI:
				case PDF.NET.Contents.Operators.StreamOperator.S:
				case PDF.NET.Contents.Operators.StreamOperator.s:
				case PDF.NET.Contents.Operators.StreamOperator.f:
				case PDF.NET.Contents.Operators.StreamOperator.fStar:
				case PDF.NET.Contents.Operators.StreamOperator.B:
				case PDF.NET.Contents.Operators.StreamOperator.b:
				case PDF.NET.Contents.Operators.StreamOperator.BStar:
				case PDF.NET.Contents.Operators.StreamOperator.bStar:
				case PDF.NET.Contents.Operators.StreamOperator.W:
				case PDF.NET.Contents.Operators.StreamOperator.WStar:
					// do nothing for non-text section of content stream
					break;
			}

			// clear operands array
			if( operatorCode != PDF.NET.Contents.Operators.StreamOperator.ID )//we can clean stack after next operator
			{
				operandStack.Clear();
			}
		}

		//save graphic state
		private void SaveGraphicsState()
		{
			// push copy of active graphic state onto the stack
			PDF.NET.Contents.Processing.GraphicsState gs = new PDF.NET.Contents.Processing.GraphicsState( base.ActiveGraphicState );
			// A copy is pushed so later changes to the active state do not alter the saved one.
			graphicStates.Push( gs );
		}

		//restore graphic state
		private void RestoreGraphicsState()
		{
			// The bottom graphics state is never popped, so an unbalanced Q cannot empty the
			// stack.
			if( graphicStates.Count > 1 )
			{
				graphicStates.Pop();
			}
		}
		//concatenate matrix
		private void ConcatenateMatrix()
		{
			double[] matrixItems = new double[ 6 ];
			// Operands come off the stack in reverse, so f is popped first and a last.
			matrixItems[ 5 ] = GARSALIX.Components.PDF4NET.PDFStringHelper.ParseDouble( (byte[])operandStack.Pop() ); // f
			matrixItems[ 4 ] = GARSALIX.Components.PDF4NET.PDFStringHelper.ParseDouble( (byte[])operandStack.Pop() ); // e
			matrixItems[ 3 ] = GARSALIX.Components.PDF4NET.PDFStringHelper.ParseDouble( (byte[])operandStack.Pop() ); // d
			matrixItems[ 2 ] = GARSALIX.Components.PDF4NET.PDFStringHelper.ParseDouble( (byte[])operandStack.Pop() ); // c
			matrixItems[ 1 ] = GARSALIX.Components.PDF4NET.PDFStringHelper.ParseDouble( (byte[])operandStack.Pop() ); // b
			matrixItems[ 0 ] = GARSALIX.Components.PDF4NET.PDFStringHelper.ParseDouble( (byte[])operandStack.Pop() ); // a
			Matrix curTr = new Matrix( (float)( matrixItems[ 0 ] ), (float)( matrixItems[ 1 ] ), (float)( matrixItems[ 2 ] ),
			                           (float)( matrixItems[ 3 ] ), (float)( matrixItems[ 4 ] ), (float)( matrixItems[ 5 ] ) );
			// Prepend applies the new matrix before the existing transform, which is the order cm
			// requires.
			base.ActiveGraphicState.GdiMatrix.Multiply( curTr, MatrixOrder.Prepend );
			// Changing the transform also resets the text matrix to it, so text positions are
			// always relative to the current transform.
			base.ActiveGraphicState.TextMatrix = base.ActiveGraphicState.GdiMatrix.Clone(); // reset the original text matrix
		}

		private void BuildInlineImageDictionary()
		{
			object[] _tmpObj = operandStack.ToArray();
			// estimate total size of bytearray to be allocated to put content of image dictionary+content in one byte array
			int dictionarySize = 4;// total size to make arr for image dictionary+content
			// The stack enumerates from the top, so walking the array backwards restores the
			// original key and value order.
			for ( int i = _tmpObj.Length - 1; i >= 0; i-- )
			{
				byte[] tmpArr = (byte[])_tmpObj[ i ];
				dictionarySize = dictionarySize + tmpArr.Length + 1;// key or value size +1 for space
			}
			// create new byte array to contain image dictionary+content
			byte[] _strDict = new byte[ dictionarySize ];
			_strDict[ 0 ] = (byte)'<';
			_strDict[ 1 ] = (byte)'<';

			int locator = 2;
			for ( int i = _tmpObj.Length - 1; i >= 0; i-- )
			{
				byte[] tmpArr = (byte[])_tmpObj[ i ];
				Array.Copy( tmpArr, 0, _strDict, locator, tmpArr.Length );
				locator = locator + tmpArr.Length;
				_strDict[ locator ] = (byte)' ';
				locator++;

			}
			_strDict[ locator ] = (byte)'>';
			_strDict[ locator + 1 ] = (byte)'>';

			PDFFileParser parser = new PDFFileParser();
			PDFDictionary dict = (PDFDictionary)parser.ParseObject( _strDict, 0, 0, false );
			operandStack.Clear();
			// The stack is replaced with the parsed dictionary as the single operand for the image
			// data.
			operandStack.Push( dict );
		}
		/// <summary>
		/// implementation of the operator Do
		/// </summary>
		private void InvokeXObject( List<PDFTextRun> runs )
		{
			// The name keeps its leading slash, as resource dictionary keys are looked up in that
			// form.
			string strXformLabel = System.Text.Encoding.ASCII.GetString((byte[])operandStack.Pop()); // get name assigned to XObject to be invoked in content stream, ignoring other semantics of Do , being only about text here
			if( pageResources != null )
			{
				PDFDictionary xobjEntry = pageResources.GetValue( "/XObject", (PDFDictionary)null );
                if (xobjEntry != null)
				{
					PDFCosObject xobjCos = xobjEntry[ strXformLabel ] as PDFCosObject; // get xobject associated with the label eventually

					if( xobjCos != null )
					{
						string subtype = xobjCos.Dictionary.GetValue( "/Subtype", "" );
						long formId = xobjCos.SourceObjectID;
						if( subtype == "/Form" && !this.formsInProgress.Contains( formId ) ) // form xobject not already being executed
						{
							// execute form procedures
							byte[] buffer = GARSALIX.Components.PDF4NET.PDFIO.DecodeFilters( xobjCos.Stream, xobjCos.Dictionary.GetValue( "/Filter", "" ) );
							// The form gets its own resources but shares the cache, so fonts
							// loaded once are reused across forms.
							TextExtractor parser = new TextExtractor( buffer, xobjCos.Dictionary.GetValue( "/Resources", (PDFDictionary)null ), this.sharedCache );
							// The set of forms being executed is copied, not shared, so sibling
							// calls to the same form still run while a form that invokes itself
							// directly or indirectly is skipped.
							parser.formsInProgress = new HashSet<long>( this.formsInProgress );
							parser.formsInProgress.Add( formId );
							// The form starts from the caller's current transformation at the time
							// of Do; its own Matrix entry is prepended so it applies in form space
							// before the page transform.
							parser.ActiveGraphicState.GdiMatrix = this.ActiveGraphicState.GdiMatrix.Clone(); // keep current transformation matrix at call time
							PDFArray matrix = xobjCos.Dictionary[ "/Matrix" ] as PDFArray;
							if( matrix != null )
							{
								double[] xobjm = matrix.ToDoubleArray();
								Matrix xobjmatrix = new Matrix( (float)xobjm[ 0 ], (float)xobjm[ 1 ], (float)xobjm[ 2 ],
															(float)xobjm[ 3 ], (float)xobjm[ 4 ], (float)xobjm[ 5 ] );
								parser.ActiveGraphicState.GdiMatrix.Multiply( xobjmatrix, MatrixOrder.Prepend );

							}
							List<PDFTextRun> result = parser.ExtractTextRuns();
							// Runs from the form are appended in execution order, between the
							// caller's runs before and after the Do.
							runs.AddRange(result);
							parser.Dispose();
						}
					}
				}
			}

		}

		//begin text section
		private void BeginText()
		{
			// reset the text matrices at the start of text section
			base.ActiveGraphicState.TextMatrix = base.ActiveGraphicState.GdiMatrix.Clone();
			// Both the line start matrix and the draw position matrix restart at the current
			// transform.
			base.ActiveGraphicState.TextDrawMatrix = base.ActiveGraphicState.GdiMatrix.Clone();

		}
		//end text section
		private void EndText()
		{
			// reset the text matrices at the end of text section
			base.ActiveGraphicState.TextMatrix = base.ActiveGraphicState.GdiMatrix.Clone();
			base.ActiveGraphicState.TextDrawMatrix = base.ActiveGraphicState.GdiMatrix.Clone();
		}

		/// <summary>
		/// implementation of the operator Tm
		/// </summary>
		private void SetTextMatrix()
		{
			double[] matrixItems = new double[ 6 ];
			matrixItems[ 5 ] = GARSALIX.Components.PDF4NET.PDFStringHelper.ParseDouble( (byte[])operandStack.Pop() ); // f
			matrixItems[ 4 ] = GARSALIX.Components.PDF4NET.PDFStringHelper.ParseDouble( (byte[])operandStack.Pop() ); // e
			matrixItems[ 3 ] = GARSALIX.Components.PDF4NET.PDFStringHelper.ParseDouble( (byte[])operandStack.Pop() ); // d
			matrixItems[ 2 ] = GARSALIX.Components.PDF4NET.PDFStringHelper.ParseDouble( (byte[])operandStack.Pop() ); // c
			matrixItems[ 1 ] = GARSALIX.Components.PDF4NET.PDFStringHelper.ParseDouble( (byte[])operandStack.Pop() ); // b
			matrixItems[ 0 ] = GARSALIX.Components.PDF4NET.PDFStringHelper.ParseDouble( (byte[])operandStack.Pop() ); // a

			//start from the gdi transform matrix
			base.ActiveGraphicState.TextMatrix = base.ActiveGraphicState.GdiMatrix.Clone();

			Matrix curTr = new Matrix( (float)( matrixItems[ 0 ] ), (float)( matrixItems[ 1 ] ), (float)( matrixItems[ 2 ] ),
			                           (float)( matrixItems[ 3 ] ), (float)( matrixItems[ 4 ] ), (float)( matrixItems[ 5 ] ) );
			// final user space = gdi loaded matrix * gdi matrix
			base.ActiveGraphicState.TextMatrix.Multiply( curTr, MatrixOrder.Prepend );
			// The draw position restarts at the new text matrix origin.
			base.ActiveGraphicState.TextDrawMatrix = base.ActiveGraphicState.TextMatrix.Clone(); // reset the original text matrix
		}

		private void SetCharSpacing()
		{
			double charSpacing = GARSALIX.Components.PDF4NET.PDFStringHelper.ParseDouble( (byte[])operandStack.Pop() );
			base.ActiveGraphicState.CharSpacing = charSpacing;
		}

		private void SetWordSpacing()
		{
			double wordSpacing = GARSALIX.Components.PDF4NET.PDFStringHelper.ParseDouble( (byte[])operandStack.Pop() );
			base.ActiveGraphicState.WordSpacing = wordSpacing;
		}

		private void SetTextScaling()
		{
			double scaling = GARSALIX.Components.PDF4NET.PDFStringHelper.ParseDouble( (byte[])operandStack.Pop() );
			base.ActiveGraphicState.TextScaling = scaling;

		}

		private void SetTextLeading()
		{
			double leading = GARSALIX.Components.PDF4NET.PDFStringHelper.ParseDouble( (byte[])operandStack.Pop() );
			base.ActiveGraphicState.TextLeading = leading;
		}

		private void SetFont()
		{
			double fontSize = GARSALIX.Components.PDF4NET.PDFStringHelper.ParseDouble( (byte[])operandStack.Pop() );
			string fontLabel = System.Text.Encoding.ASCII.GetString((byte[])operandStack.Pop()); // get name assigned to font label in resource dict

			PDF.NET.Contents.Processing.PdfFont fontData = null;
			PDFDictionary fontEntry = pageResources != null ? pageResources.GetValue( "/Font", (PDFDictionary)null ) : null;
			if( fontEntry != null )
			{
				PDFCosObject fontCos = fontEntry[ fontLabel ] as PDFCosObject; // get pdfdictionary associated with the fontlabel eventually

				if( fontCos != null )
				{
					long objid = fontCos.SourceObjectID;
					string key = objid.ToString( System.Globalization.CultureInfo.InvariantCulture );
					// Fonts are cached by object id in the shared cache, so the same font object
					// is parsed only once across the page and its forms.
					if( this.sharedCache[ key ] != null )
					{
						fontData = this.sharedCache[ key ] as PDF.NET.Contents.Processing.PdfFont; // font already exist in the collection use it
					}
					else
					{
						fontData = PDF.NET.Contents.Processing.PdfFont.Parse( fontCos.Dictionary );
						this.sharedCache[ key ] = fontData;
					}
				}
			}
			// When the font cannot be found the font data is set to null, so later text is skipped
			// until another Tf.
			base.ActiveGraphicState.FontData = fontData;
			base.ActiveGraphicState.FontSize = fontSize;
			base.ActiveGraphicState.FontLabel = fontLabel;
		}

		/// <summary>
		/// Moves the text position by the given offsets
		/// </summary>
		private void MoveTextPosition()
		{
			double ty = GARSALIX.Components.PDF4NET.PDFStringHelper.ParseDouble( (byte[])operandStack.Pop() );
			double tx = GARSALIX.Components.PDF4NET.PDFStringHelper.ParseDouble( (byte[])operandStack.Pop() );
			base.ActiveGraphicState.TextMatrix.Translate( (float)( tx ), (float)( ty ), MatrixOrder.Prepend );
			base.ActiveGraphicState.TextDrawMatrix = base.ActiveGraphicState.TextMatrix.Clone();
		}

		private void MoveTextPositionSetLeading()
		{
			double ty = GARSALIX.Components.PDF4NET.PDFStringHelper.ParseDouble( (byte[])operandStack.Pop() );
			double tx = GARSALIX.Components.PDF4NET.PDFStringHelper.ParseDouble( (byte[])operandStack.Pop() );

			base.ActiveGraphicState.TextMatrix.Translate( (float)( tx ), (float)( ty ), MatrixOrder.Prepend );
			// TD sets the leading to the negative of the vertical offset, so a following T* moves
			// down by the same step.
			base.ActiveGraphicState.TextLeading = -ty;
			base.ActiveGraphicState.TextDrawMatrix = base.ActiveGraphicState.TextMatrix.Clone();
		}
		//move next line
		private void MoveToNextLine()
		{
			// Moving down by the leading means translating by its negative in y.
			base.ActiveGraphicState.TextMatrix.Translate( 0, (float)( -( base.ActiveGraphicState.TextLeading ) ), MatrixOrder.Prepend );
			base.ActiveGraphicState.TextDrawMatrix = base.ActiveGraphicState.TextMatrix.Clone();
		}

		private void MoveToNextLineAndShowText(List<PDFTextRun> runs)
		{
			this.MoveToNextLine();// point to next line
			this.ShowText( runs );

		}
		private void SetSpacingAndShowText(List<PDFTextRun> runs)
		{
			// takes three parameters in the following order, wordspace, charspace and last object array operand
			//pop last operand as buffer to store text
			byte[] strData = (byte[])operandStack.Pop();

			double charSpaceDouble = GARSALIX.Components.PDF4NET.PDFStringHelper.ParseDouble( (byte[])operandStack.Pop() );
			double wordspace = GARSALIX.Components.PDF4NET.PDFStringHelper.ParseDouble( (byte[])operandStack.Pop() );

			base.ActiveGraphicState.WordSpacing = wordspace;
			base.ActiveGraphicState.CharSpacing = charSpaceDouble;
			//push last operand back to operand stack
			operandStack.Push( strData );
			this.MoveToNextLine();// point to next line
			this.ShowText( runs );

		}

		private void ShowText( List<PDFTextRun> runs)
		{
			// PSEUDO CODE for text operator
			/*
			 * retrieve string object, may be array or string
			 * if string object parse it into chars and get the width of each char then do calculations
			 * if obj array, iterate array and  parse if elements are string, otherwise applyt the number adjustment
			 */
			byte[] strData = (byte[])operandStack.Pop();
			PDFTextRun run = new PDFTextRun();
			if( base.ActiveGraphicState.FontData != null ) // required if there is no Tf operator specified
			{

				List<PDFGlyph> measurements = base.ActiveGraphicState.FontData.GetGlyphs( strData );

				StringBuilder textBuilder = new StringBuilder();
				for( int i = 0; i < measurements.Count; i++ )
				{
					textBuilder.Append( measurements[ i ].Text );
				}
				for( int i = 0; i < textBuilder.Length; i++ )
				{
					// When one of these three characters is followed by another, the two are
					// swapped so the mark follows the next character. The index then skips the
					// moved pair so it is not swapped back.
					if (textBuilder[i] == 3014 || // &#xbc6;
						textBuilder[i] == 3015 || // &#xbc7;
						textBuilder[i] == 3016)   // &#xbc8;
					{
						// A mark at the very end has nothing to swap with and is left in place.
						if (i < textBuilder.Length - 1)
						{
							char resultChar = textBuilder[i + 1];
							textBuilder[i + 1] = textBuilder[i];
							textBuilder[i] = resultChar;
							i++;
						}
					}
				}
				run.Text = textBuilder.ToString();
				run.Glyphs = new PDFGlyphCollection( measurements );
			}

			// Runs are only added when the font yields at least one glyph; a missing font leaves
			// Glyphs null, so the run is dropped.
			if( run.Glyphs != null && run.Glyphs.Count > 0 ) // Do not add empty text runs
			{
				run.FontName = base.ActiveGraphicState.FontData.BaseFont;
				run.FontSize = base.ActiveGraphicState.FontSize;
				run.TextMatrix = base.ActiveGraphicState.TextDrawMatrix.Clone();

				List<PDFRectangle> boxes = ComputeGlyphBoxes( strData );

				run.PDFBounds = boxes[ 0 ];
				boxes.RemoveAt( 0 );

				// text matrix is updated here, this is also the end of the text showing operation
				base.ActiveGraphicState.TextDrawMatrix.Translate( (float)( run.PDFBounds.Width ), 0, MatrixOrder.Prepend );

				for( int i = 0; i < run.Glyphs.Count; i++ )
				{
					// This relies on the box count after removing the run box matching the glyph
					// count returned by the font.
					run.Glyphs[ i ].PDFBounds = boxes[ i ];
				}
				run.ComputeInfo();

				runs.Add( run );
			}
		}

		private List<PDFRectangle> ComputeGlyphBoxes( byte[] tStr )
		{
			List<PDFRectangle> boxes = new List<PDFRectangle>();
			PDF.NET.Contents.Processing.GraphicsState gs = this.ActiveGraphicState;
			PDF.NET.Contents.Processing.PdfFont fontRes = gs.FontData;
			if (fontRes == null)
			{
				// Without a font the result still holds one element, so index 0 is always present
				// for the caller.
				boxes.Add(new PDFRectangle(0.0, 0.0, 0.0, 0.0));
				return boxes;
			}
			double glyphHeight = fontRes.CapHeight > 0 ? fontRes.CapHeight : fontRes.Ascent;
			if (glyphHeight == 0 && fontRes.FontBBox != null)
			{
				glyphHeight = fontRes.FontBBox[3];
			}
			// Widths are in thousandths of an em; 1000 is the divisor for font size and the
			// default width when none is known.
			double glyphwidth = 1000; // all glyphs last widths in TJ operator have been normalized specially the ones from type0 which override the base class methods

			ArrayList items = null;
			//special case if the input is an array with number eles in it
			if( tStr[ 0 ] == (int)'[' )//special case, convert the bytes collection greedily into strings
			{
				items = GARSALIX.Components.PDF4NET.Cos.CosParserHelper.UnpackArray( tStr );
			}
			else
			{
				items = new ArrayList();
				items.Add( tStr );
			}

			double runWidth = 0; // accumulates the glyph width
			double currentGlyphWidth = 0; // current glyph width, used to build the boxes
			double xScaleFactor = (gs.FontSize / glyphwidth) * (gs.TextScaling / 100.0);
			double yScaleFactor = Math.Abs(gs.FontSize / glyphwidth);
			for( int i = 0; i < items.Count; i++ )
			{
				tStr = (byte[])items[ i ];
				if( GARSALIX.Components.PDF4NET.Cos.CosParserHelper.GetTokenType( tStr ) == GARSALIX.Components.PDF4NET.Cos.PDFTokenType.Number )
				{
					// In an array operand a number shifts the following glyphs left by that many
					// thousandths of an em; it creates no box of its own.
					double adj = GARSALIX.Components.PDF4NET.Cos.CosParserHelper.ParseFloat( tStr );//special case adjust the accumulated space
					runWidth -= adj;
				}
				else if( fontRes.IsComposite ) // treated as 2byte strings
				{
					int cidVal = 0;
					// Each character code is two bytes, read big-endian from offset 1; the leading
					// byte is skipped as the string delimiter. For an even length the upper bound
					// drops the last byte, which is taken as the closing delimiter, so
					// "<00410042>" style data of 5 bytes yields codes at 1-2 and 3-4.
					for( int j = tStr.Length % 2 == 0 ? tStr.Length - 1 : tStr.Length, k = 1; k < j; k += 2 )
					{
						// Example: bytes 0x01 0x2C give 1 * 256 + 44 = 300, looked up as
						// "CID:300".
						cidVal = tStr[ k ] * 256 + tStr[ k + 1 ];
						// find the glyph width in the cid sequence of the descendant font of type0 font
						if( fontRes.CidWidths != null )
						{
							string cidLabel = "CID:" + cidVal.ToString( System.Globalization.CultureInfo.InvariantCulture );
							if( fontRes.CidWidths.ContainsKey( cidLabel ) )
							{
								// Widths missing from the table fall back to the 1000 unit default
								// width.
								currentGlyphWidth = (int)fontRes.CidWidths[ cidLabel ];
							}
							else
							{
								currentGlyphWidth = glyphwidth;
							}
						}
						else
						{
							currentGlyphWidth = glyphwidth;
						}
						if( gs.FontSize != 0 )
						{
							// Character spacing is in text space units, so it is scaled by 1000 /
							// font size to match the glyph widths, which are in thousandths of an
							// em. Example: spacing 1 at size 10 adds 100 units.
							currentGlyphWidth += gs.CharSpacing * glyphwidth / gs.FontSize; // normalize to meet the last glyph width normalization 
						}
						else
						{
							// A zero font size would divide by zero, so the glyph gets no width
							// and collapses to a point.
							currentGlyphWidth = 0;
						}
						runWidth += currentGlyphWidth;
						PDFRectangle glyphBox = new PDFRectangle(0.0, 0.0, 0.0, 0.0);
						// Box edges come from the running total in thousandths of an em times size
						// / 1000 and horizontal scaling / 100. Example: size 12, scaling 100, 500
						// units gives 6 points.
						glyphBox.LLX = gs.TextDrawMatrix.OffsetX + Math.Abs((runWidth - currentGlyphWidth) * xScaleFactor);
						glyphBox.LLY = gs.TextDrawMatrix.OffsetY;
						glyphBox.URX = gs.TextDrawMatrix.OffsetX + Math.Abs((runWidth) * xScaleFactor);
						// Box height uses cap height, else ascent, else the font box top, scaled
						// by size / 1000 without horizontal scaling.
						glyphBox.URY = (glyphBox.LLY + (glyphHeight * yScaleFactor)) ;
						boxes.Add( glyphBox );
					}
				}
				else
				{
					// handle single byte strings
					for( int j = 1; j < tStr.Length; j++ )
					{
						if( gs.FontSize != 0 )
						{
							currentGlyphWidth = fontRes.Widths[ tStr[ j ] ] + gs.CharSpacing * glyphwidth / gs.FontSize;                        
						}
						else
						{
							currentGlyphWidth = 0;
						}
						// Word spacing applies only to byte 32, and only in single byte fonts,
						// never to two byte codes.
						if( tStr[ j ] == 32 && gs.FontSize != 0 )
						{
							currentGlyphWidth += gs.WordSpacing * glyphwidth / gs.FontSize;
						}
						runWidth += currentGlyphWidth;
						PDFRectangle glyphBox = new PDFRectangle(0.0, 0.0, 0.0, 0.0);
						glyphBox.LLX = gs.TextDrawMatrix.OffsetX + Math.Abs((runWidth - currentGlyphWidth) * xScaleFactor);
						glyphBox.LLY = gs.TextDrawMatrix.OffsetY;
						glyphBox.URX = gs.TextDrawMatrix.OffsetX + Math.Abs(runWidth * xScaleFactor);
						glyphBox.URY = (glyphBox.LLY + (glyphHeight * yScaleFactor));
						boxes.Add( glyphBox );
					}
				}
			}
			// The run box is inserted at index 0 ahead of the glyph boxes, so callers must remove
			// it first to keep glyph boxes aligned with glyph indexes.
			PDFRectangle rect = new PDFRectangle(0.0, 0.0, 0.0, 0.0);
			rect.LLX = gs.TextDrawMatrix.OffsetX;
			rect.LLY = gs.TextDrawMatrix.OffsetY;
			rect.URX = rect.LLX + Math.Abs(runWidth * xScaleFactor);
			rect.URY = (rect.LLY + (glyphHeight * yScaleFactor));
			boxes.Insert(0, rect);

			return boxes;
		}
	}
}
