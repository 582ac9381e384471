/*
 * Renders a string with lightweight HTML-like tags as a sequence of separately styled PDF text
 * runs. parseText wraps Text in an <html> root, loads it as XML and walks the nodes recursively
 * through parseHTMLNode, where each tag adjusts a style derived from its parent's and each text
 * node becomes an HTMLTextBlock appended to one flat list. dumpFontFacesEx runs that parse and
 * stores the list in textBlocks, which getTotalBlockLength and dumpToStream then read, so it has
 * to run before them. During parsing, maxFontSize and maxFont track the largest size seen, which
 * dumpToStream uses for vertical alignment and for a superscript with no preceding run.
 * dumpToStream temporarily swaps the shared Pen, Brush and Font for each run's style and restores
 * them at the end.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Drawing;
using System.Collections;

using GARSALIX.Components.PDF4NET.IO;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;
using GARSALIX.Components.PDF4NET.PDFFile;

namespace GARSALIX.Components.PDF4NET.Graphics.Shapes
{
	/// <summary>
	/// Defines text with simple HTML-like formatting.
	/// </summary>
	public class PDFHTMLText: PDFText
	{
        /// <summary>
        /// Super/Sub divider.
        /// </summary>
		public static float SuperSubScriptDivider = 2f;
		/// <summary>
		/// Flat list of HTMLTextBlock runs in document order; it stays null until dumpFontFacesEx
		/// parses the text.
		/// </summary>
		protected ArrayList textBlocks = null;
		/// <summary>
		/// Largest font size seen during the last parse; it starts at the base Font size and
		/// changes only when a size attribute exceeds it.
		/// </summary>
		private float maxFontSize;
		private PDFFont maxFont;
		/// <summary>
		/// Static map from a lowercase tag name to its case number in parseHTMLNode's switch, built
		/// on the first call and shared by all instances.
		/// </summary>
		private static Hashtable interestingNodeNames;

		/// <summary>
		/// HTMLText constructor.
		/// </summary>
		public PDFHTMLText() : base()
        {
			textBlocks = null;
			maxFontSize = 0f;
			maxFont = null;
		}


		/// <summary>
		/// HTMLText constructor.
		/// </summary>
		public PDFHTMLText(string text, PDFFont font, PDFPen pen, PDFBrush brush, float x, float y, float orientation, TextAlign align): base(text, font, pen, brush, x, y, orientation, align){
			textBlocks = null;
			maxFontSize = 0f;
			maxFont = null;
		}

		/// <summary>
		/// Maps face attribute values to fonts; keys are matched exactly as written in the markup,
		/// while tag and attribute names are lowercased.
		/// </summary>
		private Hashtable fontTable = new Hashtable();
		/// <summary>
		/// HTML Font labeled Fonts collection.
		/// </summary>
		public Hashtable FontsCollection{
			set{
				fontTable = value;
				// Assigning null installs an empty table, so the face lookup in parseHTMLNode
				// always has a table to read.
				if (fontTable == null){
					fontTable = new Hashtable();
				}
			}
			get{
				return fontTable;
			}
		}

		/// <summary>
		/// Matches the name case-insensitively against four standard faces; any other name,
		/// including an unknown one, yields Helvetica. For example "Courier" lowercases to
		/// "courier" and returns Courier.
		/// </summary>
		internal FontFace getFontFaceEx(string fontName){
			FontFace fontFace = FontFace.Helvetica;
			if (fontName.ToLower() == "timesroman"){
				fontFace =  FontFace.TimesRoman;
			}
			if (fontName.ToLower() == "courier"){
				fontFace =  FontFace.Courier;
			}
			if (fontName.ToLower() == "zapfdingbats"){
				fontFace =  FontFace.ZapfDingbats;
			}
			if (fontName.ToLower() == "symbol"){
				fontFace =  FontFace.Symbol;
			}
			return fontFace;
		}

		internal ArrayList parseText(){
			ArrayList stringBlocks = new ArrayList(16);

			HTMLTextBlock textBlockStyle = new HTMLTextBlock();

			// The base font is copied so that tags setting Bold or Size on a run do not touch the
			// shape's own Font; TrueType and PostScript copies take the current size.
			PDFFont primeVal;
			if (Font is TrueTypeFont){
				primeVal = new TrueTypeFont((TrueTypeFont)Font,  Font.Size);
				textBlockStyle.Font = primeVal;
			}
			else if (Font is PostScriptFont){
				primeVal = new PostScriptFont((PostScriptFont)Font,  Font.Size);
				textBlockStyle.Font = primeVal;
			}
			else if (Font is CJKFont){
				CJKFont cjkFont = new CJKFont((CJKFont)Font);
				textBlockStyle.Font = cjkFont;
			}
			else{
				textBlockStyle.Font = new PDFFont(Font);
			}
			
			textBlockStyle.Brush = Brush;
			textBlockStyle.Pen = Pen;

			// Both trackers are reset on every parse, so a size from an earlier parse does not
			// carry over.
			maxFontSize = Font.Size;
			maxFont = Font;
			// A single root element makes mixed text and tags a well-formed XML document; markup
			// that is still not well formed makes LoadXml throw.
			string bodyString = "<html>" + GARSALIX.Components.PDF4NET.Helper.htmlResolveEntities(Text) + "</html>";

			XmlDocument xmlDocument = new XmlDocument();
			// Whitespace between tags is kept as text nodes, so words on either side of a tag are
			// not joined together.
			xmlDocument.PreserveWhitespace = true;
			xmlDocument.LoadXml(bodyString);
			// Each top-level node receives the same base style and the shared output list.
			foreach(XmlNode xmlNode in xmlDocument.ChildNodes[0].ChildNodes){
				parseHTMLNode(xmlNode, textBlockStyle, stringBlocks);
			}
			// Input with no text nodes still returns one block carrying the base style, so later
			// code always has at least one run and one font.
			if (stringBlocks.Count == 0){
				stringBlocks.Add(textBlockStyle);
			}
			return stringBlocks;
		}

		internal void parseHTMLNode(XmlNode xmlNode, HTMLTextBlock textBlockStyle, ArrayList stringBlocks){
			if (interestingNodeNames == null){
				Hashtable _interestingNodeName = new Hashtable(20, 0.5f);
				_interestingNodeName.Add("font", 0);
				_interestingNodeName.Add("b", 1);
				_interestingNodeName.Add("i", 2);
				_interestingNodeName.Add("u", 3);
				_interestingNodeName.Add("st", 4);
				_interestingNodeName.Add("o", 5);
				_interestingNodeName.Add("br", 6);
				_interestingNodeName.Add("sup", 7);
				_interestingNodeName.Add("sub", 8);
				_interestingNodeName.Add("a", 9);
				interestingNodeNames = _interestingNodeName;
			}
			// Each node starts from a new block built from the inherited style, and it is this
			// block, not the parent's, that goes to the node's children.
			HTMLTextBlock textBlockStyle1 = new HTMLTextBlock(textBlockStyle);
			// Tag names are lowercased, so <B> and <b> match; names missing from the table, such
			// as "#text" or "html", leave the style unchanged.
			object nodeType = interestingNodeNames[xmlNode.Name.ToLower()];
			if (nodeType != null){
				switch((int)nodeType){
					case 0: //font
						if (xmlNode.Attributes != null){
							foreach(XmlAttribute xmlAttribute in xmlNode.Attributes){
								switch(xmlAttribute.Name.ToLower()){
									case "fillcolor":
									case "color":
										try{
											// "#RRGGBB" is read as two hex digits per channel, so
											// "#FF8000" gives 255, 128, 0; any other value is
											// treated as a System.Drawing color name. Any
											// exception, such as from an empty value or a short
											// hex string, is swallowed and the inherited brush
											// stays.
											if (xmlAttribute.Value[0] == '#'){
												textBlockStyle1.Brush = new PDFBrush(new PDFColor(
													byte.Parse(xmlAttribute.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber),
													byte.Parse(xmlAttribute.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber),
													byte.Parse(xmlAttribute.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber)));

											}
											else{
												textBlockStyle1.Brush = new PDFBrush(new PDFColor(System.Drawing.Color.FromName(xmlAttribute.Value)));
											}
										}
										catch{
										}
										break;
									// Uses the same colour format as color, but sets a pen of
									// width 1 for the outline instead of the fill brush.
									case "strokecolor":
										try{
											if (xmlAttribute.Value[0] == '#'){
												textBlockStyle1.Pen = new PDFPen(new PDFColor(
													byte.Parse(xmlAttribute.Value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber),
													byte.Parse(xmlAttribute.Value.Substring(3, 2), System.Globalization.NumberStyles.HexNumber),
													byte.Parse(xmlAttribute.Value.Substring(5, 2), System.Globalization.NumberStyles.HexNumber)), 1f);
											}
											else{
												textBlockStyle1.Pen = new PDFPen(new PDFColor(System.Drawing.Color.FromName(xmlAttribute.Value)), 1f);
											}
										}
										catch{
										}
										break;
									case "face":
										// Fonts registered in FontsCollection are used first.
										// TrueType and PostScript clones take the run's current
										// size, so a size attribute placed before face carries
										// over, and one placed after it is applied to the clone.
										PDFFont pdfFontEx = (PDFFont)fontTable[xmlAttribute.Value];
										if (pdfFontEx != null) {
											PDFFont pdfFontExClone;
											if (pdfFontEx is TrueTypeFont){
												pdfFontExClone = new TrueTypeFont((TrueTypeFont)pdfFontEx, textBlockStyle1.Font.Size);
												textBlockStyle1.Font = pdfFontExClone;
											}else if (pdfFontEx is PostScriptFont){
												pdfFontExClone = new PostScriptFont((PostScriptFont)pdfFontEx, textBlockStyle1.Font.Size);
												textBlockStyle1.Font = pdfFontExClone;
											}else if (pdfFontEx is CJKFont){
												pdfFontExClone = new CJKFont((CJKFont)pdfFontEx);
												textBlockStyle1.Font = pdfFontExClone;
											}else{
												textBlockStyle1.Font = new PDFFont(pdfFontEx);
												textBlockStyle1.Font.FontFace = pdfFontEx.FontFace;
											}
										}
										else {
											// A face that is not registered copies the current
											// font and switches it to a standard face chosen by
											// getFontFaceEx.
											textBlockStyle1.Font = new PDFFont(textBlockStyle1.Font);
											textBlockStyle1.Font.FontFace = getFontFaceEx(xmlAttribute.Value);
										}
										break;
									case "size":
										try{
											// The invariant culture makes "12.5" parse the same
											// under any locale; an invalid value leaves the size
											// unchanged. A larger size also makes this run's font
											// the new maxFont.
											textBlockStyle1.Font.Size = float.Parse(xmlAttribute.Value, System.Globalization.CultureInfo.InvariantCulture);
											if (textBlockStyle1.Font.Size > maxFontSize){
												maxFontSize = textBlockStyle1.Font.Size;
												maxFont = textBlockStyle1.Font;
											}
										}
										catch{
										}
										break;
								}
							}
						}
						break;
					case 1: //b
						textBlockStyle1.Font.Bold = true;
						break;
					case 2: //i
						textBlockStyle1.Font.Italic = true;
						break;
					case 3: //u
						textBlockStyle1.Font.Underline = true;
						break;
					case 4: //st
						textBlockStyle1.Font.Strikethrough = true;
						break;
					case 5: //o
						textBlockStyle1.Font.Overline = true;
						break;
					case 6: //br
						// A br tag emits an empty block flagged LineBreak with no baseline shift,
						// added at the tag's position between the runs before and after it.
						HTMLTextBlock textBlockStyle2 = new HTMLTextBlock(textBlockStyle1);
						textBlockStyle2.Text = "";
						textBlockStyle2.BaseLineShift = 0f;
						textBlockStyle2.LineBreak = true;
						stringBlocks.Add(textBlockStyle2);
						break;
					case 7: //sup
						textBlockStyle1.Superscript = true;
						break;
					case 8: //sub
						textBlockStyle1.Subscript = true;
						break;
					case 9: //a
						// The href value becomes the WebLink of every run inside the anchor.
						if (xmlNode.Attributes["href"] != null){
							textBlockStyle1.WebLink = xmlNode.Attributes["href"].Value;
						}
						break;
				}
			}

			if (xmlNode.Name == "#text"){
				HTMLTextBlock textBlockStyle2 = new HTMLTextBlock(textBlockStyle1);
				textBlockStyle2.Text = xmlNode.Value;
				// Superscript and subscript text is shrunk by the divider, so 12pt becomes 6pt
				// with the default of 2.
				if (textBlockStyle2.Superscript || textBlockStyle2.Subscript){
					textBlockStyle2.Font.Size = textBlockStyle2.Font.Size/SuperSubScriptDivider;
				}
				// The check is an exact type match, so only plain PDFFont instances load metrics
				// here, and subclasses are skipped.
				if (textBlockStyle2.Font.GetType() == typeof(PDFFont)){
					textBlockStyle2.Font.loadMetricsFromFile();
				}
				// The baseline shift is computed after the size reduction, so it reflects the
				// final size of the run.
				textBlockStyle2.BaseLineShift = PDFUtil.GetBaseLineShift(textBlockStyle2.Font, textBlockStyle2.Pen);

				stringBlocks.Add(textBlockStyle2);
				if (textBlockStyle2.Font is TrueTypeFont){
					((TrueTypeFont)textBlockStyle2.Font).enableChars(xmlNode.Value, false);
				}
			}

			// Children are handled after the node itself and inherit textBlockStyle1, so blocks
			// are appended depth-first in document order.
			if (xmlNode.HasChildNodes){
				foreach (XmlNode xmlNodeInner in xmlNode.ChildNodes){
					parseHTMLNode(xmlNodeInner, textBlockStyle1, stringBlocks);
				}
			}
		}

		/// <summary>
		/// Sums the Size of every block to get the total advance used for center and right
		/// alignment; it needs textBlocks to be filled first.
		/// </summary>
		internal float getTotalBlockLength(){
			float totalLength = 0f;
			for(int blockCount = 0; blockCount < textBlocks.Count; blockCount++){
				HTMLTextBlock textBlockStyle = (HTMLTextBlock)textBlocks[blockCount];
				totalLength +=  textBlockStyle.Size;
			}
			return totalLength;
	
		}

		/// <summary>
		/// Parses again on every call, replacing textBlocks, and returns the fonts in the same
		/// order as the blocks; textBlocks is assigned here and nowhere else.
		/// </summary>
		internal PDFFont[] dumpFontFacesEx(){
			int count = 0;
			textBlocks = parseText();
			PDFFont[] tempFonts = new PDFFont[textBlocks.Count];
			for (count = 0; count < textBlocks.Count; count++){
				tempFonts[count] = ((HTMLTextBlock)textBlocks[count]).Font;
			}
			return tempFonts;
		}

		/// <summary>
		/// Dumps this HTML text to the stream.
		/// </summary>
		internal override void dumpToStream(Stream outputStream, ref int streamLength){
			// The alignment checks run in order, and a later matching flag overwrites an earlier
			// offset. The vertical offset uses the height of the largest font. For the horizontal
			// offset, Center with a total length of 120 gives ofsX = 60.
			float ofsX = 0;
			float ofsY = 0;
			if ((Align & TextAlign.Top) == TextAlign.Top){
				ofsY = PDFUtil.GetFontHeight(maxFont);
			}
			if ((Align & TextAlign.Middle) == TextAlign.Middle){
				ofsY = PDFUtil.GetFontHeight(maxFont)/2;
			}
			if ((Align & TextAlign.Bottom) == TextAlign.Bottom) {
				ofsY = 0;
			}
			if ((Align & TextAlign.Left) == TextAlign.Left){
				ofsX = 0;
			}
			if ((Align & TextAlign.Center) == TextAlign.Center){
				ofsX = getTotalBlockLength()/2;
			}
			if ((Align & TextAlign.Right) == TextAlign.Right){
				ofsX = getTotalBlockLength();
			}

			//Write to stream
			float advanceX = 0f;
			float advanceY = 0f;
			StringBuilder tempStringBuilder = new StringBuilder(512);
			PDFPen savedPen = Pen;
			PDFBrush savedBrush = Brush;
			PDFFont savedFont = Font;
            for (int blockCounter = 0; blockCounter < textBlocks.Count; blockCounter++){
				bool isCJK = false;
				HTMLTextBlock textBlockStyle = (HTMLTextBlock)textBlocks[blockCounter];
				if (textBlockStyle.Font is CJKFont){
					isCJK = true;
				}
				string textString = textBlockStyle.Text;
				string spaceString = " ";
				// TrueType fonts flagged IsCJK convert both the text and the space string before
				// encoding; CJKFont runs are also marked isCJK.
				if (textBlockStyle.Font is TrueTypeFont){
					TrueTypeFont ttfEx = (TrueTypeFont)textBlockStyle.Font;
					isCJK = ttfEx.IsCJK;
					if (isCJK){
						textString = ttfEx.convertStringCJK(textString);
						spaceString = ttfEx.convertStringCJK(spaceString);
					}
				}
				// The shared Pen, Brush and Font properties are replaced with the run's style
				// before the graphics state and font resource are written. Their original values
				// are restored after drawing.
				Pen = textBlockStyle.Pen;
				Brush = textBlockStyle.Brush;
				Font = textBlockStyle.Font;

				string textRenderingMode = getTextRenderingMode();
				dumpGraphicsStateToStream(outputStream);
				
				// A superscript is raised by the previous run's size minus its reduced size, so a
				// 12pt predecessor with divider 2 gives 12 - 6 = 6; the first block uses maxFont
				// instead. A subscript drops by a quarter of its own already reduced size, so 6pt
				// gives -1.5.
				float shiftBaseLine = 0;
				if (textBlockStyle.Superscript){
					if (blockCounter > 0){
						HTMLTextBlock htmlTextBlockEx = (HTMLTextBlock)textBlocks[blockCounter - 1];
						shiftBaseLine = htmlTextBlockEx.Font.Size -  htmlTextBlockEx.Font.Size/SuperSubScriptDivider;
					}
					else{
						shiftBaseLine = maxFont.Size -  maxFont.Size/SuperSubScriptDivider;
					}
				}
				if (textBlockStyle.Subscript){
					shiftBaseLine = -textBlockStyle.Font.Size/4;
				}

				// cosOrientationAngle holds the orientation in radians, and the sine and cosine
				// computed from it form the rotation.
				float cosOrientationAngle = (float)(Orientation*Math.PI/180);
				float sinOrientationAngle = (float)Math.Sin(cosOrientationAngle);
				float cosOrientationAngle90 = (float)Math.Cos(cosOrientationAngle);

				// The start point is X,Y in PDF units, plus the advance of the earlier runs, minus
				// the alignment offset rotated by the orientation.
				float ofsX_Rotated = ownerCanvas.ToPDFUnitX(X) + ownerCanvas.ScalePenWidthX*advanceX - ownerCanvas.ScalePenWidthX*(ofsX*cosOrientationAngle90 - ofsY*sinOrientationAngle);
				float ofsY_Rotated = ownerCanvas.ToPDFUnitY(Y) + ownerCanvas.ScalePenWidthY*(advanceY + shiftBaseLine) - ownerCanvas.ScalePenWidthY*(ofsX*sinOrientationAngle + ofsY*cosOrientationAngle90);
                textBlockStyle.SetStartY( ofsY_Rotated );

				// Each run is its own BT/ET text object. Tm sets the rotation and translation, Tf
				// selects the font resource name returned by dumpFontResourceToStream at the run's
				// size, and the text is written as a hex string.
				tempStringBuilder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "BT\n" +
					"0 Tw\n" +
					"{0}\n" +
					"{1:0.0000} {2:0.0000} {3:0.0000} {4:0.0000} {5:0.0000} {6:0.0000} Tm\n" +
					"/{7} {8} Tf\n" +
					"<{9}> Tj\n" +
					"ET\n",
					textRenderingMode,
					cosOrientationAngle90, sinOrientationAngle, -sinOrientationAngle, cosOrientationAngle90,
					ownerCanvas.ScalePenWidthX*ofsX_Rotated, ownerCanvas.ScalePenWidthY*ofsY_Rotated,
					Font.dumpFontResourceToStream(), Font.Size,
					encodeStringUnicode(textString, isCJK));

                // The advance grows by the block's Size along the rotated direction, so the next
                // run starts where this one ends.
                advanceX += textBlockStyle.Size*cosOrientationAngle90;
                advanceY += textBlockStyle.Size*sinOrientationAngle;
 
                // Link areas are added only for unrotated text on a PDFCanvas with a non-blank
                // link; the area starts one font size below the computed Y, with the run's width
                // and the font size as its height.
                if (orientation == 0 && ownerCanvas is PDFCanvas && textBlockStyle.WebLink.Trim() != "") {
                    PDFCanvas pdfCanvas = (PDFCanvas) ownerCanvas;
                    pdfCanvas.DrawAreaWebLink(textBlockStyle.WebLink, ofsX_Rotated, ofsY_Rotated - textBlockStyle.Font.Size, textBlockStyle.Size, textBlockStyle.Font.Size, null);
                }
                
				// The buffer is written and cleared for each block, so no run's operators repeat
				// in the next one.
				writeStringToStream(outputStream, tempStringBuilder.ToString());
				tempStringBuilder.Remove(0, tempStringBuilder.Length);

				// Decorations are drawn after the text with a 0.5-wide pen in the font colour. The
				// underline sits 0.7 units below the baseline, the strikethrough a third of the
				// font height above it, and the overline the font height plus 0.7 above it, each
				// offset perpendicular to the orientation.
				if (textBlockStyle.Font.Underline || textBlockStyle.Font.Strikethrough || textBlockStyle.Font.Overline){
					this.Pen = new PDFPen(textBlockStyle.Font.Color, 0.5f);
					dumpGraphicsStateToStream(outputStream);
					StringBuilder tempStringBuilderB = new StringBuilder(64);
					if (textBlockStyle.Font.Underline){
						float tempLineShift1 = 0.7f;
						float tempLineShift2x = ofsX_Rotated + ownerCanvas.ScalePenWidthX*tempLineShift1*sinOrientationAngle;
						float tempLineShift2y = ofsY_Rotated - ownerCanvas.ScalePenWidthY*tempLineShift1*cosOrientationAngle90;
						float tempLineShift2x2 = tempLineShift2x + ownerCanvas.ScalePenWidthX*textBlockStyle.Size*cosOrientationAngle90;
						float tempLineShift2y2 = tempLineShift2y + ownerCanvas.ScalePenWidthY*textBlockStyle.Size*sinOrientationAngle;
						tempStringBuilderB.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:0.0000} {1:0.0000} m\r" +
							"{2:0.0000} {3:0.0000} l\r" +
							"S\r",
							ownerCanvas.ScalePenWidthX*tempLineShift2x,
							ownerCanvas.ScalePenWidthY*tempLineShift2y,
							ownerCanvas.ScalePenWidthX*tempLineShift2x2,
							ownerCanvas.ScalePenWidthY*tempLineShift2y2);
					}
					if (textBlockStyle.Font.Strikethrough){
						float tempLineShift1 = PDFUtil.GetFontHeight(textBlockStyle.Font)/3;
						float tempLineShift2x = ofsX_Rotated - ownerCanvas.ScalePenWidthX*tempLineShift1*sinOrientationAngle;
						float tempLineShift2y = ofsY_Rotated + ownerCanvas.ScalePenWidthY*tempLineShift1*cosOrientationAngle90;
						float tempLineShift2x2 = tempLineShift2x + ownerCanvas.ScalePenWidthX*textBlockStyle.Size*cosOrientationAngle90;
						float tempLineShift2y2 = tempLineShift2y + ownerCanvas.ScalePenWidthY*textBlockStyle.Size*sinOrientationAngle;
						tempStringBuilderB.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:0.0000} {1:0.0000} m\r" +
							"{2:0.0000} {3:0.0000} l\r" +
							"S\r",
							ownerCanvas.ScalePenWidthX*tempLineShift2x,
							ownerCanvas.ScalePenWidthY*tempLineShift2y,
							ownerCanvas.ScalePenWidthX*tempLineShift2x2,
							ownerCanvas.ScalePenWidthY*tempLineShift2y2);
					}
					if (textBlockStyle.Font.Overline){
						float tempLineShift1 = PDFUtil.GetFontHeight(textBlockStyle.Font) + 0.7f;
						float tempLineShift2x = ofsX_Rotated - ownerCanvas.ScalePenWidthX*tempLineShift1*sinOrientationAngle;
						float tempLineShift2y = ofsY_Rotated + ownerCanvas.ScalePenWidthY*tempLineShift1*cosOrientationAngle90;
						float tempLineShift2x2 = tempLineShift2x + ownerCanvas.ScalePenWidthX*textBlockStyle.Size*cosOrientationAngle90;
						float tempLineShift2y2 = tempLineShift2y + ownerCanvas.ScalePenWidthY*textBlockStyle.Size*sinOrientationAngle;
						tempStringBuilderB.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:0.0000} {1:0.0000} m\r" +
							"{2:0.0000} {3:0.0000} l\r" +
							"S\r",
							ownerCanvas.ScalePenWidthX*tempLineShift2x,
							ownerCanvas.ScalePenWidthY*tempLineShift2y,
							ownerCanvas.ScalePenWidthX*tempLineShift2x2,
							ownerCanvas.ScalePenWidthY*tempLineShift2y2);
					}
					writeStringToStream(outputStream, tempStringBuilderB.ToString());
					tempStringBuilderB.Remove(0, tempStringBuilderB.Length);
					// The pen goes back to the run's own pen after the decoration lines are
					// written.
					this.Pen = textBlockStyle.Pen;
				}
			}
			// The properties captured before the loop are restored, so the shape keeps its own
			// style after rendering.
			Pen = savedPen;
			Brush = savedBrush;
			Font = savedFont;
		}
	}
}
