/*
 * Represents a line of text with a font, alignment, orientation and an anchor point held in the
 * first of two points. outputObject runs the base class output and, unless objectNumber is -1,
 * calls WriteTextLine. WriteTextLine turns the alignment flags into offsets and builds a rotation
 * matrix that puts the aligned point on the anchor. It writes one BT/ET text object, then strokes
 * any underline, strikethrough or overline. Setting Text, setting Font or constructing the object
 * registers the characters with a TrueType font so they can be encoded later.
 */
using System;
using System.Text;
using System.IO;
using System.Globalization;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;

namespace GARSALIX.Components.PDF4NET.Graphics.Shapes
{
	/// <summary>
	/// Represents textual graphics for PDF document.
	/// </summary>
	public class PDFText : PDFGraphic
    {
        #region Protected members

        /// <summary>
		/// Textual string with \n and \r inside.
        /// </summary>
		protected StringBuilder textString;

		/// <summary>
		/// Font to use for text.
		/// </summary>
		protected PDFFont font;

		/// <summary>
		/// Text align.
		/// </summary>
		protected TextAlign textAlign;

		/// <summary>
		/// Text orientation in degrees.
		/// </summary>
		protected float orientation;

		/// <summary>
		/// Whether the text already holds glyph indexes.
		/// </summary>
		protected bool useGlyphIndexes = false;

		#endregion

		#region Public properties

		/// <summary>
		/// <see cref="string"/>
		/// </summary>
		public string Text
		{
            get { return this.textString.ToString(); }
			set 
			{ 
				// Setting the text registers its characters with a TrueType font at once. With any
				// other font, or none yet, nothing is registered here.
				this.textString = new StringBuilder(value);

                if (font is TrueTypeFont)
                {
                    TrueTypeFont ttf = (TrueTypeFont)font;
                    ttf.registerStringForChars(value, false);
                }
			}

		}
		
		/// <summary>
		/// <see cref="PDFFont"/>
		/// </summary>
		public PDFFont Font
		{
            get
			{
				return this.font;
			}
			set
			{
				this.font = value;
                // The current text is registered with the new TrueType font, which needs
                // textString set first, since the Text getter reads it.
                if (font is TrueTypeFont)
                {
                    TrueTypeFont ttf = (TrueTypeFont)font;
                    ttf.registerStringForChars(Text, false);
                }
			}
		}
		
		/// <summary>
		/// <see cref="TextAlign"/>
		/// </summary>
		public TextAlign Align
		{
			get
			{
				return this.textAlign;
			}
			set
			{
				this.textAlign = value;
			}
		}
		
		/// <summary>
		/// Orientation is IN DEGREES.
		/// </summary>
		public float Orientation
		{
			get
			{
				return this.orientation;
			}
			set
			{
				this.orientation = value;
			}
		}

		/// <summary>
		/// <see cref="float"/>
		/// </summary>
		public float X
		{
			get
			{
				// X and Y read and write only the first point; the constructors place both points
				// at the same position.
				return this.pointsList[0].X;
			}
			set
			{
				this.pointsList[0].X = value;
			}
		}
		
		/// <summary>
		/// <see cref="float"/>
		/// </summary>
		public float Y
		{
			get
			{
				return this.pointsList[0].Y;
			}
			set
			{
				this.pointsList[0].Y = value;
			}
		}

        internal bool _useGlyphIndexes
        {
            get { return this.useGlyphIndexes; }
            set { this.useGlyphIndexes = value; }
        }
        #endregion

        #region Protected methods

        /// <summary>
		/// Checks if the char is a whitespace.
		/// </summary>
		/// <param name="whiteSpace">character to check for how space</param>
		/// <returns></returns>
		protected bool IsWhitespace(char whiteSpace)
		{
			// Only space, tab, CR and LF count; other Unicode whitespace returns false.
			if (whiteSpace == ' ' || whiteSpace == '\t' || whiteSpace == '\r' || whiteSpace == '\n')
				return true;
			else
				return false;
		}

		
		/// <summary>
		/// Writes a single line of text to the stream.
		/// </summary>
		/// <param name="outputStream">PDF stream to write the text to</param>
		protected virtual void WriteTextLine(Stream outputStream)
		{
			string textRenderingMode = getTextRenderingMode();

			float Xoffset = 0;
			float Yoffset = 0;

			// The flags are tested in order, so a later match wins: Bottom overrides Middle and
			// Top, and Right overrides Center and Left. Top shifts by the full font height and
			// Middle by half of it.
			if ((textAlign & TextAlign.Top) == TextAlign.Top)
				Yoffset = PDFFont.FontHeight(Font);
			if ((textAlign & TextAlign.Middle) == TextAlign.Middle)
				Yoffset = PDFFont.FontHeight(Font) / 2;
			if ((textAlign & TextAlign.Bottom) == TextAlign.Bottom)
				Yoffset = 0;

			if ((textAlign & TextAlign.Left) == TextAlign.Left)
				Xoffset = 0;
			if ((textAlign & TextAlign.Center) == TextAlign.Center)
				Xoffset = PDFFont.WidthOfString(Font, Text) / 2;
			if ((textAlign & TextAlign.Right) == TextAlign.Right)
				Xoffset = PDFFont.WidthOfString(Font, Text);

			float Orientation = (float)(this.orientation * Math.PI / 180d);
			float sin = (float)Math.Sin(Orientation);
			float cos = (float)Math.Cos(Orientation);
			// a, b, c and d form a rotation by the orientation. e and f move the anchor back by
			// the offsets, rotated the same way, so the aligned point of the text lands on (X, Y).
			// At orientation 0, e is the converted X minus xsp3x times Xoffset.
			float a = cos;
			float b = sin;
			float c = -sin;
			float d = cos;
			float e = this.ownerCanvas._UnitConverter.ToPDFUnitX(this.X) - xsp3x * (Xoffset * cos - Yoffset * sin);
			float f = this.ownerCanvas._UnitConverter.ToPDFUnitY(this.Y) - xsp3y * (Xoffset * sin + Yoffset * cos);

			StringBuilder stringBuilder = new StringBuilder(64);
            bool encodeAsUnicode = false;

			string text = Text.Replace("\t", "    ");

            // Unicode TrueType text is mapped to glyph indexes unless it already holds them. CJK
            // fonts are also written as Unicode, and every other font goes to encodeStringUnicode
            // with false.
            if (font is TrueTypeFont)
            {
                TrueTypeFont ttf = (TrueTypeFont)font;
                encodeAsUnicode = ttf.isUnicodeTrueTypeFont();

                // avoid unecessary mappings
                if (encodeAsUnicode && !useGlyphIndexes)
                {
                    text = ttf.mapStringUnicodeToIndexes(text);
                }
            }
            else if (font is CJKFont)
                encodeAsUnicode = true;

            string fontReference = Font.getFontReference();
            // BT and ET enclose one text object: the rendering mode (a blank line when neither pen
            // nor brush is set), the Tm matrix, the font resource and size for Tf, and the string
            // for Tj. The string sits between < and >, which PDF reads as hex digits.
            stringBuilder.AppendFormat(CultureInfo.InvariantCulture, @"BT
{0}
{1:0.####} {2:0.####} {3:0.####} {4:0.####} {5:0.####} {6:0.####} Tm
/{7} {8} Tf
<{9}> Tj
ET
", textRenderingMode, a, b, c, d, xsp3x * e, xsp3y * f, fontReference, Font.Size, encodeStringUnicode(text, encodeAsUnicode));

            writeStringToStream(outputStream, stringBuilder.ToString());

			float textWidth = PDFFont.WidthOfString(Font, Text);

			if (Font.Underline || Font.Strikethrough || Font.Overline)
			{
				float width_small = Font.MeasureString("i");
				float width_big = Font.MeasureString("m");

				// Decoration thickness is a third of the width of "i", or a tenth when "i" and "m"
				// are equally wide. Example: "i" at 3 gives 1; "i" and "m" both at 6 give 0.6.
				float testRate = width_small / 3;

				if (width_small == width_big)
				{
					testRate = width_small / 10;
				}

				// set the default values for Pen
				if (Brush != null)
					Pen = new PDFPen(Brush.Color, testRate);

				// When a brush is set, the pen is replaced with one in the brush colour at that
				// thickness, and the replacement stays on the object, so a later output has both
				// pen and brush. SetPenAndBrush runs before the strokes are built, so its output
				// comes before them in the stream.
				SetPenAndBrush(outputStream);

				float X1 = 0;
				float Y1 = 0;

				float X2 = 0;
				float Y2 = 0;
				
				StringBuilder stringBuilder1 = new StringBuilder(64);

				// underlined text    
				if(Font.Underline)
				{
					// The underline sits Font.Size times 0.14 below the baseline, along the
					// rotated perpendicular (sin, -cos); size 10 gives 1.4.
					float offset = Font.Size * 0.14f;
					
					X1 = e + xsp3x * offset * sin;
					Y1 = f - xsp3y * offset * cos;

					X2 = X1 + xsp3x * textWidth * cos;
					Y2 = Y1 + xsp3y * textWidth * sin;
					stringBuilder1.AppendFormat(CultureInfo.InvariantCulture, "{0:0.####} {1:0.####} m\n{2:0.####} {3:0.####} l\nS\n", xsp3x * X1, xsp3y * Y1, xsp3x * X2, xsp3y * Y2);
				}
		 
                if (Font.Strikethrough)
				{
					// The strikethrough sits a third of the font height above the baseline, along
					// (-sin, cos).
					float offset = PDFFont.FontHeight(Font) / 3;

					X1 = e - xsp3x * offset * sin;
					Y1 = f + xsp3y * offset * cos;

					X2 = X1 + xsp3x * textWidth * cos;
					Y2 = Y1 + xsp3y * textWidth * sin;
					stringBuilder1.AppendFormat(CultureInfo.InvariantCulture, "{0:0.####} {1:0.####} m\n{2:0.####} {3:0.####} l\nS\n", xsp3x * X1, xsp3y * Y1, xsp3x * X2, xsp3y * Y2);
				}

				if (Font.Overline)
				{
					// The overline sits a tenth of the font size above the font height. Each
					// decoration line runs textWidth along (cos, sin) from its start point.
					float offset = (PDFFont.FontHeight(Font) + Font.Size * 0.1f);

					X1 = e - xsp3x * offset * sin;
					Y1 = f + xsp3y * offset * cos;

					X2 = X1 + xsp3x * textWidth * cos;
					Y2 = Y1 + xsp3y * textWidth * sin;
					stringBuilder1.AppendFormat(CultureInfo.InvariantCulture, "{0:0.####} {1:0.####} m\n{2:0.####} {3:0.####} l\nS\n", xsp3x * X1, xsp3y * Y1, xsp3x * X2, xsp3y * Y2);
				}
				// All decoration strokes go out in one write, after the text object.
				writeStringToStream(outputStream, stringBuilder1.ToString());
			}
		}

		/// <summary>
		/// Writes text rendering mode.
		/// </summary>
		/// <returns></returns>
		protected string getTextRenderingMode()
		{
			string retVal;

			// 0 Tr fills the glyphs (brush only), 1 Tr strokes them (pen only), and 2 Tr does
			// both.
			if (this.Pen == null && this.Brush == null)
				retVal = "";
			else if (this.Pen == null)
				retVal = "0 Tr";
			else if (this.Brush == null)
				retVal = "1 Tr";
			else
				retVal = "2 Tr";

			return retVal;
		}
        #endregion

        #region Constructor and destructor

        /// <summary>
        /// Constructs text for PDF.
        /// </summary>
        /// <param name="text">Text to draw</param>
        /// <param name="font">Font to use</param>
        /// <param name="pen">Pen to draw the text glyphs</param>
        /// <param name="brush">Brush to color the text</param>
        /// <param name="x">X-coordinate in PDFUnits</param>
        /// <param name="y">Y-coordinate in PDFUnits</param>
        /// <param name="orientation">In degrees</param>
        /// <param name="align">Text align</param>
        public PDFText(string text, PDFFont font, PDFPen pen, PDFBrush brush,
                       float x, float y, float orientation, TextAlign align)
        {
            pointsCount = 2;
            pointsList = new PDFPoint[pointsCount];
            pointsList[0] = new PDFPoint(x, y);
            pointsList[1] = new PDFPoint(x, y);

            Pen = pen;
            Brush = brush;
            // Text is set before the font field, so its setter sees the font field's earlier
            // value, null for a new object, and registration is repeated below with the real font.
            Text = text;
            this.font = font;

            if (font is TrueTypeFont)
            {
                TrueTypeFont ttf = (TrueTypeFont)font;
                ttf.registerStringForChars(text, false);
            }

            textAlign = align;
            this.orientation = orientation;
        }

        internal PDFText(string text, PDFFont font, PDFPen pen, PDFBrush brush,
                       float x, float y, float orientation, TextAlign align, bool useGlyphIndexes)
        {
            pointsCount = 2;
            pointsList = new PDFPoint[pointsCount];
            pointsList[0] = new PDFPoint(x, y);
            pointsList[1] = new PDFPoint(x, y);

            Pen = pen;
            Brush = brush;
            Text = text;
            this.font = font;
            this.useGlyphIndexes = useGlyphIndexes;

            if (font is TrueTypeFont)
            {
                TrueTypeFont ttf = (TrueTypeFont)font;
                // The glyph-index flag is passed through, so text that already holds glyph indexes
                // is registered as such.
                ttf.registerStringForChars(text, useGlyphIndexes);
            }

            textAlign = align;
            this.orientation = orientation;
        }

        /// <summary>
        /// Default ctor.
        /// </summary>
        public PDFText()
        {
            pointsCount = 2;
            pointsList = new PDFPoint[pointsCount];
            pointsList[0] = new PDFPoint();
            pointsList[1] = new PDFPoint();

            textString = new StringBuilder("");

            // A default object writes an empty string in 10-point Helvetica, aligned top-left with
            // no rotation.
            font = new PDFFont(FontFace.Helvetica, 10);
            textAlign = TextAlign.TopLeft;
            orientation = 0;
        }
        #endregion

        #region Internal methods

        /// <summary>
        /// <see cref="PDFGraphic"/>
        /// </summary>
        /// <param name="outputStream"></param>
        /// <param name="objectNumber"></param>
        internal override void outputObject(Stream outputStream, ref int objectNumber)
        {
            int uselessObjectNumber = 0;
            base.outputObject(outputStream, ref uselessObjectNumber);

            // An objectNumber of -1 stops after the base class output, so no text is written.
            if (objectNumber == -1)
                return;

            WriteTextLine(outputStream);
        }
        #endregion
    }
}
