/*
 * Represents a TrueType font for PDF output, built either from a font file, stream, collection
 * entry or System.Drawing Font through a parser, or from a font dictionary that already exists in
 * a document. The public constructors set Size, create a parser and call InitializeFont, which
 * gets the font dictionary from the parser, copies /BaseFont into /ResName and reads the metrics
 * from the font descriptor. The parser and FontDictionaryObject are the shared state that text
 * encoding, width lookup and glyph registration all read and change. The /Subtype picks the
 * encoding path: a simple /TrueType font writes escaped code page 1252 literal strings, and any
 * other subtype writes two-byte glyph indices in hex while keeping the descendant font's /W array
 * in step with the glyphs added.
 */
using System;
using System.Text;
using System.IO;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;


namespace GARSALIX.Components.PDF4NET.Graphics.Fonts
{
	public class TrueTypeFont : PDFFontBase
	{

		#region Internal members

        /// <summary>
        /// The parser stays null when the font comes from a dictionary without /FontFile2, or when
        /// buildParser is false. Width getters then fall back to zero or /Widths, but the hex
        /// encoding paths, AddGlyphs and ParseText call it directly.
        /// </summary>
        private TrueTypeFontParser parser = null;
        /// <summary>
        /// Starts false; InitializeFont sets it to true, and the IsFontSubset setter only acts
        /// while it is true.
        /// </summary>
        private bool isFontSubset = false;
        private string friendlyName;


        #region Helper functions (DllImport)

        /// <summary>
        /// These GDI imports are used only by LoadSystemFont to copy the raw bytes of an installed
        /// font.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern IntPtr CreateDC(string lpszDriver, string lpszDevice, string lpszOutput, IntPtr lpInitData);

        [DllImport("gdi32.dll")]
        private static extern int DeleteDC(IntPtr hDC);

        [DllImport("gdi32.dll")]
        private static extern int DeleteObject(IntPtr hObject);

        [DllImport("gdi32.dll")]
        private static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);

        /// <summary>
        /// When buffer is null and length is zero, the return value is the size of the requested
        /// data, which LoadSystemFont uses to size its buffer.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern uint GetFontData(IntPtr hDC, uint table, uint offset, [In, Out] byte[] buffer, uint length);

        #endregion


		/// <summary>
		/// Rebuilds a font from an existing dictionary. If the descriptor holds /FontFile2 and
		/// buildParser is true, the embedded program is parsed and supplies the name; otherwise the
		/// name comes from /BaseFont.
		/// </summary>
		internal TrueTypeFont(PDFCosObject fontDictionaryObject, bool buildParser)
            : base()
		{
			this.FontDictionaryObject = fontDictionaryObject;

            // determine font friendly name
            PDFDictionary fd = FontDictionaryObject.Dictionary.GetValue("/FontDescriptor", (PDFDictionary)null);

            if (fd != null)
            {
                // test if embedded
                PDFCosObject ffObj = fd.GetValue("/FontFile2", (PDFCosObject)null);
                // CreateUnicodeFont passes false here so no parser is built in this constructor;
                // it then assigns its own parser to the new font.
                if(ffObj != null && buildParser != false)
                {
                    //build parser
                    MemoryStream input = new MemoryStream(ffObj.DecodedStream);
                    parser = new TrueTypeFileParser(input);
                    // EnsureLoaded runs while the memory stream is still open; the stream is
                    // closed on the next line.
                    parser.EnsureLoaded();
                    input.Close();
                    
                    // get friendly name
                    friendlyName = parser.FriendlyName;
                }
                else
                {
                    // get name
                    friendlyName = fontDictionaryObject.Dictionary.GetValue("/BaseFont", @"/").Substring(1);

                    // remove subset prefix
                    int index = friendlyName.IndexOf("+");
                    // A missing /BaseFont falls back to "/", which leaves an empty name.
                    // "/ABCDEF+Arial" becomes "ABCDEF+Arial" after the slash is dropped, and then
                    // "Arial" here.
                    if(index != -1)
                    {
                        friendlyName = friendlyName.Substring(index + 1);
                    }
                }
            }

            // can happen for built-in fonts
            if (FontDictionaryObject.Dictionary["/ResName"] == null)
            {
                // get basefont name
                string baseFontName = FontDictionaryObject.Dictionary.GetValue("/BaseFont", "");

                // add it as internal member in the font dictionary
                FontDictionaryObject.Dictionary.SetName("/ResName", baseFontName);
            }

            // initialize font metrics
			InitializeFontMetrics();
		}

		public TrueTypeFont(string trueTypeFontFile, double size, bool embed)
			: this(trueTypeFontFile, size, embed, false)
		{

		}

		public TrueTypeFont(string trueTypeFontFile, double size, bool embed, bool unicode)
            : base()
		{
			// The file stays open only for this block, so InitializeFont has to do all its reading
			// from it before the using statement disposes it.
			using (FileStream f = new FileStream(trueTypeFontFile, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				Size = size;
				parser = new TrueTypeFileParser(f);
				InitializeFont(embed, unicode);
			}
		}

        /// <summary>
        /// fontIndex must be set before InitializeFont, because the parser is first loaded there
        /// and the index selects which font of the collection it reads.
        /// </summary>
        public TrueTypeFont(string trueTypeCollectionFile, int fontIndex, double size, bool embed, bool unicode)
			: base()
		{
			using (FileStream f = new FileStream(trueTypeCollectionFile, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				Size = size;
				parser = new TrueTypeFileParser(f);
                ((TrueTypeFileParser)parser).FontIndex = fontIndex;
                InitializeFont(embed, unicode);
			}
		}

		public TrueTypeFont(Stream trueTypeFontStream, double size, bool embed)
			: this(trueTypeFontStream, size, embed, false)
		{

		}
		
		/// <summary>
		/// The stream is not disposed here; the caller keeps ownership of it.
		/// </summary>
		public TrueTypeFont(Stream trueTypeFontStream, double size, bool embed, bool unicode)
			: base()
		{
			Size = size;
			parser = new TrueTypeFileParser(trueTypeFontStream);
			InitializeFont(embed, unicode);
		}

        public TrueTypeFont(Stream trueTypeCollectionStream, int fontIndex, double size, bool embed, bool unicode)
			: base()
		{
			Size = size;
			parser = new TrueTypeFileParser(trueTypeCollectionStream);
            ((TrueTypeFileParser)parser).FontIndex = fontIndex;
			InitializeFont(embed, unicode);
		}

		public TrueTypeFont(Font font, bool embed)
			: this(font, embed, false)
		{

		}

		public TrueTypeFont(Font font, bool embed, bool unicode)
			: base()
		{
			// The PDF size is taken from the GDI+ font's size in points, so a font given in pixels
			// or em units still gets its point size.
			Size = font.SizeInPoints;
            parser = new WinFontParser(font);
			InitializeFont(embed, unicode);
		}

        /// <summary>
        /// Shares the other font's dictionary and parser, so glyphs added through either font (for
        /// example /W entries appended by AddGlyphs) show up in both; only Size differs.
        /// InitializeFont is not called, so isFontSubset stays false and the IsFontSubset setter
        /// has no effect on this copy.
        /// </summary>
        public TrueTypeFont(TrueTypeFont font, double size)
			: base()
		{
			Size = size;
			this.FontDictionaryObject = font.FontDictionaryObject;
			parser = font.Parser;
            friendlyName = font.Name;
			InitializeFontMetrics();
		}

		#endregion

        #region Internal properties

        internal TrueTypeFontParser Parser
        {
            get { return parser; }
            set { parser = value; }
        }

        internal bool IsFontSubset
        {
            get 
            { 
                return isFontSubset; 
            }
            // Setting false while the font is a subset also clears the flag in the parser and
            // rewrites /BaseFont without its prefix; any set while already false is ignored.
            set 
            {
                // once a font is no longer a subset it cannot become one again
                if (isFontSubset)
                {
                    isFontSubset = value;
                    parser.IsFontSubset = isFontSubset;

                    if (!isFontSubset)
                    {
                        string baseFontName = FontDictionaryObject.Dictionary.GetValue("/BaseFont", "");

                        // remove the subset prefix if present
                        int index = baseFontName.IndexOf("+");
                        if (index >= 0)
                        {
                            // The value read includes the leading slash, which is lost by
                            // Substring, so it is added back. For example, "/ABCDEF+Arial" becomes
                            // "/Arial"; a name without '+' is written back unchanged.
                            baseFontName = "/" + baseFontName.Substring(index + 1);
                        }

                        FontDictionaryObject.Dictionary.SetName("/BaseFont", baseFontName);
                    }
                }
            }
        }

        /// <summary>
        /// Ascent in points: a simple /TrueType font reads the descriptor from the font dictionary,
        /// and other subtypes read it from the first /DescendantFonts entry. A missing or negative
        /// /Ascent falls back to /CapHeight and then to 750. For example, Size 12 and /Ascent 905
        /// give 12 * 905 / 1000 = 10.86.
        /// </summary>
        internal override double AbsoluteHeight
        {
            get
            {
                // retrieve FontDescriptor subdictionary, either from Font or DescendantFonts
                double ascent = 750;
                
                PDFDictionary fd = null;
                if (IsWordSpacingSupported)
                {
                    fd = FontDictionaryObject.Dictionary.GetValue("/FontDescriptor", (PDFDictionary)null);
                }
                else
                {
                    PDFArray da = FontDictionaryObject.Dictionary.GetValue("/DescendantFonts", (PDFArray)null);
                    PDFCosObject descendantFont = da.cosObjectItem(0);
                    fd = descendantFont.Dictionary.GetValue("/FontDescriptor", (PDFDictionary)null);
                }

                ascent = fd.GetValue("/Ascent", -1.0d);
                if (ascent < 0)
                {
                    ascent = fd.GetValue("/CapHeight", -1.0d);
                    if (ascent < 0)
                    {
                        ascent = 750;
                    }

                }

                return Size * ascent / 1000;
            }
        }

        internal override double Height
        {
            get
            {
                double height = Size;

                // Ascent and descent are in thousandths of an em, and descent is usually negative,
                // hence Abs. With ascent 905 and descent -212 the sum is 1117, so Size 12 gives
                // 1.117 * 12 = 13.404; sums of 1000 or less keep the height at Size.
                double referenceHeight = fontMetrics.Ascent + Math.Abs(fontMetrics.Descent);
                if (referenceHeight > 1000)
                {
                    height = referenceHeight / 1000 * Size;
                }

                return height;
            }
        }

        internal override bool IsWordSpacingSupported
        {
            get
            {
                // Only a simple /TrueType font supports word spacing; a Type0 font's two-byte
                // codes never match the single-byte space code that word spacing applies to, which
                // is why EncodeText(text, width) inserts kerning by hand for it.
                return FontDictionaryObject.Dictionary.GetValue("/Subtype", "") == "/TrueType";
            }
        }

        #endregion

        #region Public properties

        public string Name
		{
			get { return friendlyName; }
		}

        #endregion

        #region Public member functions

        /// <summary>
        /// The order matters: the parser is loaded before FriendlyName and CreateFontObject are
        /// used, and the metrics are read only after the new dictionary exists. The resource name
        /// is the /BaseFont name, including its leading slash.
        /// </summary>
        private void InitializeFont(bool embed, bool unicode)
        {
            // unicode or ansi
            isFontSubset = true;

            parser.EnsureLoaded();
            this.friendlyName = parser.FriendlyName;

            FontDictionaryObject = parser.CreateFontObject(embed, unicode);
            
            // use the base font name as resource name
            string baseFontName = FontDictionaryObject.Dictionary.GetValue("/BaseFont", "");
            FontDictionaryObject.Dictionary.SetName("/ResName", baseFontName);

            InitializeFontMetrics();
        }
        #endregion


        /// <summary>
        /// Initializes PDF font metrics coresponding to current font in FontDictionaryObject.
        /// </summary>
        private void InitializeFontMetrics()
        {
            // get font descriptor dictionary
            PDFDictionary fd = FontDictionaryObject.Dictionary.GetValue("/FontDescriptor", (PDFDictionary)null);

            // try to get the font descriptor from the descendant font as fallback
            if (fd == null)
            {
                PDFArray da = FontDictionaryObject.Dictionary.GetValue("/DescendantFonts", (PDFArray)null);
                if (da != null)
                {
                    PDFDictionary cidFontDictionary = da.dictItem(0);
                    if (cidFontDictionary != null)
                    {
                        fd = cidFontDictionary.GetValue("/FontDescriptor", (PDFDictionary)null);
                    }
                }
            }
            
            // If no descriptor is found in either place, fontMetrics is not assigned here.
            if (fd != null)
            {
                // font name
                string fontName = GARSALIX.Components.PDF4NET.PDFIO.UnescapeName(fd.GetValue("/FontName", "/").Substring(1));
                // font bounding box
                string fontBBox = fd.GetValue("/FontBBox", "[0 0 0 0]");
                // font ascent
                double ascent = fd.GetValue("/Ascent", 0.0);
                // font descent
                double descent = fd.GetValue("/Descent", 0.0);
                // font leading
                double leading = fd.GetValue("/Leading", 0.0);
                // cap height
                double capHeight = fd.GetValue("/CapHeight", 0.0);
                // x height
                double xHeight = fd.GetValue("/XHeight", 0.0);
                // stem v
                double stemV = fd.GetValue("/StemV", 0.0);
                // stem h
                double stemH = fd.GetValue("/StemH", 0.0);
                // avg width
                double avgWidth = fd.GetValue("/AvgWidth", 0.0);
                // max width
                double maxWidth = fd.GetValue("/MaxWidth", 0.0);
                // The font name has its leading slash removed and is unescaped; a missing
                // /FontName gives an empty name, and a missing /FontBBox gives the all-zero box
                // string.
                fontMetrics = new PDFFontMetrics(fontName, ascent, descent, leading, capHeight, xHeight, stemV, stemH, avgWidth, maxWidth, fontBBox);
            }
        }

        /// <summary>
        /// Returns a Type0 Unicode version of this font. The parser is reused if present; otherwise
        /// it is built from the embedded /FontFile2, or from the installed system font when nothing
        /// is embedded. The new parser is also stored on this font. If no parser can be obtained,
        /// the returned font keeps this font's original dictionary.
        /// </summary>
        internal TrueTypeFont CreateUnicodeFont()
        {
            TrueTypeFont newFont = new TrueTypeFont(FontDictionaryObject, false);

            if (parser == null)
            {
                PDFDictionary fd = FontDictionaryObject.Dictionary.GetValue("/FontDescriptor", (PDFDictionary)null);

                // embedded font
                if (fd != null)
                {
                    PDFCosObject ffObj = fd.GetValue("/FontFile2", (PDFCosObject)null);
                    if (ffObj != null)
                    {
                        MemoryStream input = new MemoryStream(ffObj.DecodedStream);
                        parser = new TrueTypeFileParser(input);
                        parser.EnsureLoaded();

                        input = null;
                    }
                    // native font
                    else
                    {
                        // Flags 0 means LoadSystemFont requests Arial in the style taken from the
                        // font name.
                        MemoryStream f = LoadSystemFont(FontName, 0);
                        parser = new TrueTypeFileParser(f);
                        parser.EnsureLoaded();

                        f = null;
                    }
                }
            }

            if (parser != null)
            {
                // set the parser
                newFont.Parser = parser;

                // build newFont as Type0 unicode font
                newFont.FontDictionaryObject = parser.CreateFontObject(true, true);

                // set the size
                newFont.Size = Size;

                // initialize font metrics
                newFont.InitializeFontMetrics();
            }

            return newFont;
        }

        /// <summary>
        /// Converts PostScript-style suffixes to comma style and then strips them into a FontStyle.
        /// "-BoldItalic" and "-BoldOblique" are checked before "-Bold"; otherwise "X-BoldOblique"
        /// would turn into "X,BoldOblique", and no later suffix test matches that. For example,
        /// "Arial-BoldItalic" becomes "Arial,BoldItalic", which gives Bold | Italic.
        /// </summary>
        private MemoryStream LoadSystemFont(string font, int flags)
        {
            bool forceBold = false;

            if (font.IndexOf("-BoldItalic") != -1)
            {
                font = font.Replace("-BoldItalic", ",BoldItalic");
            }
            if (font.IndexOf("-BoldOblique") != -1)
            {
                font = font.Replace("-BoldOblique", ",BoldItalic");
            }
            if (font.IndexOf("-Bold") != -1)
            {
                font = font.Replace("-Bold", ",Bold");
            }
            if (font.IndexOf("-Italic") != -1)
            {
                font = font.Replace("-Italic", ",Italic");
            }
            if (font.IndexOf("-Oblique") != -1)
            {
                font = font.Replace("-Oblique", ",Italic");
            }

            // attempt to match font styles
            FontStyle fs = FontStyle.Regular;
            // A suffix is removed by cutting its exact length: 11 characters for ",BoldItalic", 5
            // for ",Bold" and 7 for ",Italic".
            if (font.EndsWith(@",BoldItalic"))
            {
                fs |= FontStyle.Bold | FontStyle.Italic;
                font = font.Remove(font.Length - 11, 11);
            }
            if (font.EndsWith(@",Bold"))
            {
                fs |= FontStyle.Bold;
                font = font.Remove(font.Length - 5, 5);
            }
            if (font.EndsWith(@",Italic"))
            {
                fs |= FontStyle.Italic;
                font = font.Remove(font.Length - 7, 7);
            }

            if (!forceBold)
            {
                if (font.EndsWith(" Black") || font.EndsWith("-Black"))
                {
                    fs |= FontStyle.Bold;
                }
                // The face actually passed to GDI is chosen by flags: Arial by default, Courier
                // New for bit 0x01, and Times New Roman for bit 0x02. The 0x02 test comes later,
                // so it wins when both bits are set. Bit 0x40 adds italic.
                font = "Arial";
                if ((flags & 0x01) == 0x01)
                {
                    font = "Courier New";
                }
                if ((flags & 0x02) == 0x02)
                {
                    font = "Times New Roman";
                }
                if ((flags & 0x40) == 0x40)
                {
                    fs |= FontStyle.Italic;
                }
            }

            MemoryStream fontStream = null;
            byte[] fontBuffer = null;

            Font f = new Font(font, 10f, fs);
            IntPtr hDC = CreateDC("DISPLAY", null, null, IntPtr.Zero);
            IntPtr hObject = f.ToHfont();
            // The HFONT must be selected into the device context, because GetFontData reads from
            // whatever font is selected there.
            SelectObject(hDC, hObject);
            // table 0 retrieves the whole font file
            uint ft = 0;
            uint fsize = GetFontData(hDC, ft, 0, null, 0);
            // The buffer is one byte longer than the font data; that extra zero byte is included
            // in the returned stream.
            fontBuffer = new byte[fsize + 1];
            GetFontData(hDC, ft, 0, fontBuffer, fsize);

            // The GDI handles and the GDI+ font are released only after the bytes have been copied
            // into the managed buffer.
            DeleteObject(hObject);
            DeleteDC(hDC);
            f.Dispose();

            if (fontBuffer != null)
            {
                // The stream is writable and publicly visible, so its underlying buffer can be
                // retrieved later.
                fontStream = new MemoryStream(fontBuffer, 0, fontBuffer.Length, true, true);
            }


            return fontStream;
        }

		/// <summary>
		/// For a simple font, the text is escaped, wrapped in parentheses and converted with code
		/// page 1252, then mapped to MacRoman when /Encoding (or its /BaseEncoding) asks for it.
		/// For a Type0 font, each character becomes its glyph index written as four big-endian hex
		/// digits, and characters with a negative index are dropped. For example, glyph 0x1A3 is
		/// written as "01A3".
		/// </summary>
		internal override byte[] EncodeText(string text)
		{
			byte[] data = null;

			if (IsWordSpacingSupported)
			{
                // enclose in parentheses
                text = @"(" + PDFEscapeString(text) + @")";

				Encoding e = Encoding.GetEncoding(1252);
				data = e.GetBytes(text);

				string encoding = "";
				// /Encoding may be a dictionary carrying /BaseEncoding or just an encoding name,
				// so both forms are checked.
				PDFDictionary fdEncodingObj = FontDictionaryObject.Dictionary.GetValue("/Encoding", (PDFDictionary)null);
				if (fdEncodingObj != null)
				{
					encoding = fdEncodingObj.GetValue("/BaseEncoding", "");
				}
				else
				{
					encoding = FontDictionaryObject.Dictionary.GetValue("/Encoding", "");
				}

				if (encoding == "/MacRomanEncoding")
				{
                    data = StandardFontMetrics.ToMacRoman(data);
				}
			}
			else
			{
				StringBuilder sb = new StringBuilder("<");

				for (int i = 0; i < text.Length; i++)
				{
                    int glyph = parser.GetGlyphIndex(text[i]);
					if (glyph >= 0)
					{
						sb.AppendFormat(CultureInfo.InvariantCulture, "{0:X02}{1:X02}", (glyph >> 8) & 0xff, glyph & 0xff);
					}
				}
				
				sb.Append(">");

				data = Encoding.ASCII.GetBytes(sb.ToString());
			}

			return data;
		}

        /// <summary>
        /// Writes glyph indices that were already resolved in the same hex form as the Type0 branch
        /// of EncodeText; negative indices are skipped, and an empty array yields "&lt;&gt;".
        /// </summary>
        internal byte[] GetGlyphIndicesBytes(int[] glyphIndices)
        {
            byte[] data = null;

            StringBuilder sb = new StringBuilder("<");

            for (int i = 0; i < glyphIndices.Length; i++)
            {
                int glyph = glyphIndices[i];
                if (glyph >= 0)
                {
                    sb.AppendFormat(CultureInfo.InvariantCulture, "{0:X02}{1:X02}", (glyph >> 8) & 0xff, glyph & 0xff);
                }
            }

            sb.Append(">");

            data = Encoding.ASCII.GetBytes(sb.ToString());

            return data;
        }

		/// <summary>
		/// Encodes text stretched or shrunk to textWidth. A simple font uses the base
		/// implementation; a Type0 font gets explicit spacing inserted before each space.
		/// </summary>
		internal override byte[] EncodeText(string text, double textWidth)
		{
			byte[] data = null;

			if (IsWordSpacingSupported)
			{
				data = base.EncodeText(text, textWidth);
			}
			else
			{
				int wordCount = 0;
                int i;
                for (i = 0; i < text.Length; i++)
				{
					if (text[i] == ' ')
					{
						wordCount++;
					}
				}

				string wordOffset = "";
				if (wordCount > 0)
				{
					// The gap between the target width and the measured width is spread over the
					// spaces in thousandths of an em. For example, textWidth 100, a measured width
					// of 94, 3 spaces and Size 12 give 1000 * 6 / 3 / 12 = 166.67. The result is
					// written as ">-166.666667<", which closes the hex string and reopens it
					// around the number for a TJ array. Text without spaces gets no offset.
					double offset = 1000 * (textWidth - MeasureString(text)) / wordCount / Size;
					// The offset is negated when written, so a text wider than textWidth yields a
					// positive kern that narrows the spaces.
					wordOffset = String.Format(CultureInfo.InvariantCulture, ">{0:0.######}<", -offset);
				}

				StringBuilder sb = new StringBuilder("<");
				for(i = 0; i < text.Length; i++)
				{
					if (text[i] == ' ')
					{
						sb.Append(wordOffset);
					}

                    int glyph = parser.GetGlyphIndex(text[i]);
					// Unlike EncodeText(string), a missing glyph is written as glyph 0 rather than
					// dropped, so every character keeps a code.
					if (glyph == -1)
					{
						glyph = 0;
					}

					sb.AppendFormat(CultureInfo.InvariantCulture, "{0:X02}{1:X02}", (glyph >> 8) & 0xff, glyph & 0xff);
				}
				
				sb.Append(">");

				data = Encoding.ASCII.GetBytes(sb.ToString());
			}

			return data;
		}

        /// <summary>
        /// Registers glyphs with the parser and, for a Type0 font, makes sure each glyph has a
        /// width in the descendant font's /W array. That array mixes two forms: "first [w1 w2 ...]"
        /// and "first last w".
        /// </summary>
        internal void AddGlyphs(int[] glyphIndices)
        {
            // add to font
            parser.AddUsedGlyphs(glyphIndices);

            // W (width) entry
            if (!IsWordSpacingSupported)
            {
                PDFArray da = FontDictionaryObject.Dictionary.GetValue("/DescendantFonts", (PDFArray)null);
                PDFCosObject descendantFont = da.cosObjectItem(0);

                PDFArray wa = descendantFont.Dictionary.GetValue("/W", (PDFArray)null);

                for (int j = 0; j < glyphIndices.Length; j++)
                {
                    bool found = false;
                    int glyph = glyphIndices[j];
                    if (glyph >= 0)
                    {
                        // A number after the start code marks the "first last w" form, so i += 2
                        // plus the loop step skips three items; an array marks the list form, so
                        // i++ plus the step skips two. For example, with [3 [500 600] 10 20 250],
                        // glyph 4 is found in the list and glyph 15 in the range.
                        for (int i = 0; i < wa.Length; i++)
                        {
                            double firstCode = wa.doubleItem(i);
                            PDFNumber k = wa.GetItem(i + 1) as PDFNumber;
                            if (k != null)
                            {
                                double lastCode = k.Value;
                                if (firstCode <= glyph && glyph <= lastCode)
                                {
                                    found = true;
                                    break;
                                }

                                // skip if constant glyh width segment
                                i += 2;
                            }
                            else
                            {
                                PDFArray widths = wa.arrayItem(i + 1);
                                if (widths != null)
                                {
                                    if (firstCode <= glyph && glyph < firstCode + widths.Length)
                                    {
                                        found = true;
                                        break;
                                    }

                                    i++;
                                }
                            }
                        }

                        // A glyph that is not yet covered is appended as "glyph [width]". A
                        // duplicate later in the same input is then found by the scan, so it gets
                        // only one entry.
                        if (!found)
                        {
                            double glyphWidth = parser.GetGlyphWidth(glyph);
                            PDFArray glyphArray = new PDFArray(new double[] { glyphWidth });

                            wa.Add(new PDFNumber((double)glyph));
                            wa.Add(glyphArray);
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Collects the glyph index of every character that has one, registers those glyphs and
		/// their widths through AddGlyphs, then passes the raw message to the parser as used
		/// characters.
		/// </summary>
		internal override void ParseText(string message)
		{
            // scan the message
            List<int> glyphIndices = new List<int>();
            for (int i = 0; i < message.Length; i++)
			{
				int glyph = parser.GetGlyphIndex(message[i]);
				if (glyph >= 0)
				{
                    glyphIndices.Add(glyph);
				}
			}

            // parse the glyphs
            AddGlyphs(glyphIndices.ToArray());

            // scan the message again to add missing glyphs
            // this is no op if no embedded glyphs are missing
            parser.AddUsedCharacters(message);
		}

        /// <summary>
        /// The advance width is in font units; without a parser it is 0.
        /// </summary>
        internal ushort GetGlyphWidth(int n)
        {
            ushort h = 0;
            if (parser != null)
            {
				h = parser.GetAdvanceWidth(n);
            }
			return h;
        }

        /// <summary>
        /// The total is kept in an int, so summing many ushort widths does not wrap at 65535.
        /// </summary>
        internal int GetGlyphsWidth(int[] glyphIndices)
        {
            int w = 0;

            for (int i = 0; i < glyphIndices.Length; i++)
                w += GetGlyphWidth(glyphIndices[i]);

            return w;
        }

        // obtains glyph width in font units
        public int GetGlyphEmWidth(int glyph)
        {
            int width = 0;

            if (parser != null)
            {
                width = parser.GetAdvanceWidth(glyph);
            }

            return width;
        }

        /// <summary>
        /// With a parser, the width comes from the glyph mapped to the character. Without one, it
        /// is read from /Widths, starting at /FirstChar. For example, /FirstChar 32 and 'A' (65)
        /// read entry 33. A character outside that range, or a font without /Widths, gives 0.
        /// </summary>
        public override double GetCharWidth(char charCode)
        {
            double width = 0;

            if(parser != null)
            {
                int gi = parser.GetGlyphIndex(charCode);
                width = parser.GetGlyphWidth(gi);
            }
            else
            {
                int fc = FontDictionaryObject.Dictionary.GetValue("/FirstChar", 0);
                PDFArray wa = FontDictionaryObject.Dictionary["/Widths"] as PDFArray;
                if(wa != null)
                {
                    int j = charCode - fc;
                    if (j >= 0 && j < wa.Length)
                    {
                        width = wa.doubleItem(j);
                    }
                    else
                    {
                        // missing glyph
                        width = 0;
                    }
                }
            }

            return width;
        }
    }


}
