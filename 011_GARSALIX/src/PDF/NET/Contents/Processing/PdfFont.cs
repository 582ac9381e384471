/*
 * Reads a PDF font dictionary into an in-memory font record, then uses that record to turn string
 * operands from content streams into glyphs and to measure and wrap text. Parse fills in defaults,
 * then reads the base name, the encoding and its differences, and the descriptor or standard
 * metrics. For Type0 it takes the first descendant font, then reads the widths, the CIDToGIDMap
 * and the ToUnicode CMap, and it can fall back to a 256-entry display charset. GetGlyphs decodes
 * through the ToUnicode CMap when one was parsed, and through the encoding table otherwise.
 * SplitLines calls GetFittingCharCount repeatedly, which measures through GetTextWidth and
 * GetCharWidth, so widths must already be populated by Parse before any of these are used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Text;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;

namespace PDF.NET.Contents.Processing
{
    /// <summary>
    /// PDF Font
    /// </summary>
    /// <remarks>undocumented</remarks>
    /// <internal/>
    internal class PdfFont
    {
        // PDF font dictionary
        private string baseFont = null;
        /// <summary>
        /// Holds the /BaseFont name without its leading slash and with any subset prefix kept;
        /// baseFont holds the same name with everything up to and including the first '+' removed.
        /// </summary>
        private string fontName = null;
        private string fontType = null;
        /// <summary>
        /// Indexed by single-byte character code (256 entries after Parse), in thousandths of text
        /// space; GetCharWidth reads it for non-composite fonts.
        /// </summary>
        private double[] widths = null;
        /// <summary>
        /// Per-code display strings; Parse replaces them with the ToUnicode glyph names when that
        /// CMap parses.
        /// </summary>
        private string[] mappings = null;
        /// <summary>
        /// Glyph name per single-byte code after /Differences are applied; GetGlyphs looks bytes up
        /// here, and Parse assigns it only while handling a dictionary whose subtype is not Type0.
        /// </summary>
        private string[] encoding = null;
        private FontEncoding fontEncoding;
        /// <summary>
        /// Chooses between the CID width map and the 256-entry Widths array in GetCharWidth.
        /// </summary>
        private bool isComposite = false;
        /// <summary>
        /// Keys have the form "CID:&lt;code&gt;" in invariant culture, matching the key
        /// GetCharWidth builds.
        /// </summary>
        private Dictionary<string, double> cidWidths = null;

        // PDF font descriptor
        private double capHeight = 0;
        /// <summary>
        /// Taken from the descriptor's /MissingWidth, zero when absent.
        /// </summary>
        private double missingWidth = 0;
        /// <summary>
        /// From /DW of a CID font, 1000 when absent; GetCharWidth uses it for codes that have no
        /// entry in cidWidths.
        /// </summary>
        private double defaultWidth = 0;
        private double ascent = 0;
        private double descent = 0;
        /// <summary>
        /// Four numbers from /FontBBox, all zeros when the descriptor has none.
        /// </summary>
        private double[] fontBBox = null;
        /// <summary>
        /// One string per code 0..255; after Parse it is either the ToUnicode glyph names, the
        /// encoding's display charset, or single windows-1252 characters when no entry was
        /// non-empty.
        /// </summary>
        private string[] ansiDisplayCharset = null;
        /// <summary>
        /// Parsed ToUnicode CMap; while set, GetGlyphs decodes every string operand through it
        /// instead of the encoding tables.
        /// </summary>
        private global::CMaps.CMap unicodeDisplayCharset = null;

        /// <summary>
        /// Codes from /FirstChar and /LastChar; both default to 0 when missing.
        /// </summary>
        private int firstChar = 0;
        private int lastChar = 0;

        /// <summary>
        /// Decoded bytes of the /CIDToGIDMap stream, null when the entry is absent or not a stream
        /// object.
        /// </summary>
        private byte[] cidToGidMap = null;

        /// <summary>
        /// A bare instance has null Widths and Encoding; Parse is what fills them, so glyph
        /// decoding and measuring rely on it.
        /// </summary>
        internal PdfFont()
        {

        }

        internal string BaseFont
        {
            get { return baseFont; }
            set { this.baseFont = value; }
        }

        internal string FontName
        {
            get { return fontName; }
            set { this.fontName = value; }
        }

        internal string FontType
        {
            get { return fontType; }
            set { this.fontType = value; }
        }

        internal double[] Widths
        {
            get { return widths; }
            set { widths = value; }
        }

        internal string[] Mappings
        {
            get { return mappings; }
            set { mappings = value; }
        }

        internal string[] Encoding
        {
            get { return encoding; }
            set { encoding = value; }
        }

        internal FontEncoding FontEncoding
        {
            get { return fontEncoding; }
            set { fontEncoding = value; }
        }

        internal bool IsComposite
        {
            get { return isComposite; }
            set { isComposite = value; }
        }

        internal Dictionary<string, double> CidWidths
        {
            get { return cidWidths; }
            set { this.cidWidths = value; }
        }

        internal double CapHeight
        {
            get
            {
                // Falls back to the ascent when no cap height was read, e.g. a descriptor with
                // /Ascent 718 and no /CapHeight gives 718.
                if (capHeight != 0)
                    return capHeight;
                return ascent;
            }
            set { capHeight = value; }
        }

        internal double MissingWidth
        {
            get { return this.missingWidth; }
            set { missingWidth = value; }
        }

        internal double DefaultWidth
        {
            get { return this.defaultWidth; }
            set { this.defaultWidth = value; }
        }

        /// <summary>
        /// This is the typographic ascent as a positive
        /// number</summary>
        internal double Ascent
        {
            get { return this.ascent; }
            set { this.ascent = value; }
        }

        /// <summary>
        /// This is the typographic descent as a negative
        /// number</summary>
        internal double Descent
        {
            get { return this.descent; }
            set { this.descent = value; }
        }

        internal double[] FontBBox
        {
            get { return fontBBox; }
            set { this.fontBBox = value; }
        }

        internal string[] AnsiDisplayCharset
        {
            get { return ansiDisplayCharset; }
            set { ansiDisplayCharset = value; }
        }

        internal global::CMaps.CMap UnicodeDisplayCharset
        {
            get { return unicodeDisplayCharset; }
            set { this.unicodeDisplayCharset = value; }
        }

        /// <summary>
        /// Get and set the codes of first character defined in the font's widths
        /// </summary>
        internal int FirstChar
        {
            get { return firstChar; }
            set { this.firstChar = value; }
        }
        /// <summary>
        /// Get and set the codes of last character defined in the font's widths.
        /// LastChar used for checking the code of the drawing character as valid.
        /// </summary>
        internal int LastChar
        {
            get { return lastChar; }
            set { this.lastChar = value; }
        }

        internal byte[] CidToGidMap
        {
            get { return cidToGidMap; }
            set { this.cidToGidMap = value; }
        }

        /// <summary>
        /// Any exception during parsing becomes a null result, so callers must check for null;
        /// descendant fonts of Type0 are parsed through this overload too.
        /// </summary>
        internal static PdfFont Parse(PDFDictionary fontDict)
        {
            try
            {
                return PdfFont.Parse(fontDict, false);
            }
            catch
            {
                return null;
            }
        }

        internal static PdfFont Parse(PDFDictionary fontDict, bool option)
        {
            Dictionary<string, double> widthsMap = null;

            byte[] gidMap = null;

            // Restore PDF Font data
            PdfFont font = new PdfFont();

            // Every code starts at 750 so a font without /Widths or standard metrics still
            // measures, e.g. any character at 12 points is 12 * 750 / 1000 = 9 wide.
            font.Widths = new double[256];
            for (int i = 0; i < font.Widths.Length; i++)
            {
                font.Widths[i] = 750; // Some reasonable value
            }

            // Proceed encoding
            font.FontName = "Helvetica"; // Default in case of absence
            font.FontEncoding = FontEncoding.StandardEncoding; // Default in case of absence

            // The name comes back with its leading slash, hence Substring(1): "/ABCDEF+Arial-Bold"
            // gives FontName "ABCDEF+Arial-Bold" and BaseFont "Arial-Bold".
            string baseFontName = fontDict.GetValue("/BaseFont", "");
            if (baseFontName.Length > 0)
            {
                font.FontName = GARSALIX.Components.PDF4NET.PDFIO.UnescapeName(baseFontName.Substring(1));
                font.BaseFont = font.FontName;
                int plusIndex = font.BaseFont.IndexOf("+");
                if (plusIndex != -1)
                {
                    font.BaseFont = font.BaseFont.Substring(plusIndex + 1);
                }
            }
            string differences = "";
            string encodingName = "";
            // /Encoding may be a name or a dictionary; a dictionary without /BaseEncoding is
            // treated as StandardEncoding, and its /Differences are kept as raw text to apply
            // after the font type is known.
            if (fontDict["/Encoding"] != null)
            {
                if (fontDict["/Encoding"] is PDFName)
                {
                    encodingName = fontDict.GetValue("/Encoding", "");
                    font.FontEncoding = FontEncodingTables.EncodingFromName(encodingName);
                }
                else
                {
                    PDFDictionary encodingDict = fontDict.GetValue("/Encoding", (PDFDictionary)null);
                    if (encodingDict != null)
                    {
                        encodingName = encodingDict.GetValue("/BaseEncoding", "");
                        font.FontEncoding = FontEncodingTables.EncodingFromName(encodingName == "" ?
                            "/StandardEncoding" : encodingName);
                        differences = encodingDict.GetValue("/Differences", "");
                    }
                }
            }
            // Glyph-name table of the base encoding; the differences may overlay it further down.
            string[] encodingTable = FontEncodingTables.GetGlyphNames(font.FontEncoding);

            // Determine font type
            font.FontType = fontDict.GetValue("/Subtype", "");
            // Strips the slash so later comparisons use bare names such as "TrueType".
            font.FontType = font.FontType.Length > 0 ? font.FontType.Substring(1) : "";

            // Determine default
            int standardFontIndex = -1;

            // Read the font descriptor
            if (font.FontType == "Type1" || font.FontType == "CIDFontType0")
            {
                // Only this path fills FontBBox; a descriptor without /FontBBox yields four zeros.
                if (fontDict["/FontDescriptor"] != null)
                {
                    PDFDictionary descriptor = fontDict.GetValue("/FontDescriptor",
                        (PDFDictionary)null);
                    font.Ascent = descriptor.GetValue("/Ascent", 0d);
                    font.Descent = descriptor.GetValue("/Descent", 0d);
                    font.CapHeight = descriptor.GetValue("/CapHeight", 0d);
                    font.MissingWidth = descriptor.GetValue("/MissingWidth", 0d);
                    PDFArray bbox = descriptor.GetValue("/FontBBox",
                        (PDFArray)null);
                    if (bbox == null)
                    {
                        double[] emptyBox = new double[4];
                        bbox = new PDFArray(emptyBox);
                    }
                    font.FontBBox = bbox.ToDoubleArray();
                    int flags = descriptor.GetValue("/Flags", 0);
                }
                else
                {
                    // Without a descriptor, the font is looked up among the standard fonts by
                    // finding FontName followed by '*' inside a name entry, e.g. "Helvetica*";
                    // FontName still carries any subset prefix here.
                    for (int index = 0; index < StandardFontMetrics.FontNames.Length; index++)
                    {
                        if (StandardFontMetrics.FontNames[index].IndexOf(font.FontName + "*") != -1)
                        {
                            standardFontIndex = index;
                            break;
                        }
                    }
                    // standardFontIndex stays -1 when nothing matched, which also skips the
                    // standard widths below.
                    if (standardFontIndex >= 0)
                    {
                        font.Ascent = StandardFontMetrics.Ascents[standardFontIndex];
                        font.Descent = StandardFontMetrics.Descents[standardFontIndex];
                        font.CapHeight = StandardFontMetrics.CapHeights[standardFontIndex];
                    }
                }
            }

            if (font.FontType == "TrueType" || font.FontType == "CIDFontType2")
            {
                // Reads the same metrics as the Type1 path, but FontBBox is left unset for
                // TrueType and CIDFontType2 fonts.
                if (fontDict["/FontDescriptor"] != null)
                {
                    PDFDictionary descriptor = fontDict.GetValue("/FontDescriptor",
                        (PDFDictionary)null);
                    font.Ascent = descriptor.GetValue("/Ascent", 0d);
                    font.Descent = descriptor.GetValue("/Descent", 0d);
                    font.CapHeight = descriptor.GetValue("/CapHeight", 0d);
                    font.MissingWidth = descriptor.GetValue("/MissingWidth", 0d);
                    PDFArray bbox = descriptor.GetValue("/FontBBox",
                        (PDFArray)null);
                    if (bbox == null)
                    {
                        double[] emptyBox = new double[4];
                        bbox = new PDFArray(emptyBox);
                    }
                    int flags = descriptor.GetValue("/Flags", 0);
                }
            }

            // Read descendant font
            if (font.FontType == "Type0" && fontDict["/DescendantFonts"] != null)
            {
                // The first descendant may be an indirect object or an inline dictionary; both
                // forms are tried.
                PDFArray descendants = (PDFArray)fontDict["/DescendantFonts"];
                PDFDictionary descendantDict = (PDFDictionary)null;
                PDFCosObject descendantObject = descendants.GetItem(0) as PDFCosObject;
                if (descendantObject != null)
                {
                    descendantDict = descendantObject.Dictionary;
                }
                if (descendantDict == null)
                {
                    descendantDict = descendants.GetItem(0) as PDFDictionary;
                }
                // The descendant's parse result replaces the whole font, so only the Type0
                // encoding (for example Identity-H) is carried over; name, type, metrics and
                // widths now come from the descendant.
                FontEncoding savedEncoding = font.FontEncoding;
                // If the descendant fails to parse, this yields null and the next line throws,
                // which the one-argument Parse of the outer font turns into null.
                font = PdfFont.Parse(descendantDict);
                font.FontEncoding = savedEncoding;
            }

            // Proceed custom encoding if it is
            ArrayList differenceItems;
            // Differences text is tokenized as an array and applied over the base glyph-name
            // table.
            if (differences.Length > 0)
            {
                differenceItems = GARSALIX.Components.PDF4NET.Cos.CosParserHelper.UnpackArray(System.Text.Encoding.ASCII.GetBytes(differences));
                encodingTable = FontEncodingTables.ApplyDifferences(encodingTable, differenceItems);
            }

            // Process specific ajusting by font name if whithout embedded info
            if (standardFontIndex >= 0)
            {
                // Standard-font widths are looked up by the final glyph names, replacing the 750
                // defaults; a /Widths array read below replaces them again.
                font.Widths = StandardFontMetrics.GetWidths(standardFontIndex, encodingTable);
            }

            // Set display charset
            string[] displayCharset = FontEncodingTables.GetDisplayCharset(encodingTable);

            // Proceed widths of actual type
            if (font.FontType == "CIDFontType0")
            {
                // For a Type0 font the type here is the descendant's, but /DW and /W are read from
                // the Type0 dictionary itself, so DefaultWidth becomes 1000 unless that dictionary
                // has /DW.
                font.DefaultWidth = fontDict.GetValue("/DW", 1000d);
                if (fontDict["/W"] != null)
                {
                    // The /W array is parsed from its text form into widths keyed by CID, with
                    // DefaultWidth passed as the fallback.
                    widthsMap = FontEncodingTables.ParseCIDWidths(fontDict["/W"].ToString(), font.DefaultWidth);
                }
            }
            else if (font.FontType == "CIDFontType2")
            {
                font.DefaultWidth = fontDict.GetValue("/DW", 1000d);
                if (fontDict["/W"] != null)
                {
                    widthsMap = FontEncodingTables.ParseCIDWidths(fontDict["/W"].ToString(), font.DefaultWidth);
                }
            }
            else
            {
                // Simple fonts: /Widths entry i belongs to code FirstChar + i.
                font.FirstChar = fontDict.GetValue("/FirstChar", 0);
                font.LastChar = fontDict.GetValue("/LastChar", 0);
                if (fontDict["/Widths"] != null)
                {
                    // A fresh array means codes not covered by /Widths become 0, dropping both the
                    // 750 defaults and any standard widths.
                    font.Widths = new double[256];
                    double[] widthValues = ((PDFArray)fontDict["/Widths"]).ToDoubleArray();
                    for (int i = 0; i < widthValues.Length; i++)
                    {
                        int index = i;
                        int target = index + font.FirstChar;
                        // Entries that would fall outside codes 0..255 are skipped.
                        if (target < 0 || target >= font.Widths.Length)
                        {
                            continue;
                        }
                        // Entries past LastChar are stored as 0, e.g. FirstChar 32, LastChar 34
                        // and widths [278, 278, 355, 556] give codes 32..34 their widths and code
                        // 35 a width of 0.
                        if (index + font.FirstChar <= font.LastChar)
                        {
                            font.Widths[index + font.FirstChar] = widthValues[i];
                        }
                        else
                        {
                            font.Widths[index + font.FirstChar] = 0;
                        }
                    }
                }
            }

            // Proceed CID to GID map
            PDFCosObject cidToGidObject = fontDict["/CIDToGIDMap"] as PDFCosObject;
            // Only a stream form is decoded; a name such as /Identity is not a PDFCosObject, so
            // gidMap stays null.
            if (cidToGidObject != null)
            {
                gidMap = GARSALIX.Components.PDF4NET.PDFIO.DecodeFilters(cidToGidObject.Stream,
                    cidToGidObject.Dictionary.GetValue("/Filter", ""));
            }

            // Proceed unicode mapping
            if (fontDict.GetValue("/Subtype", "") != "/Type0")
            {
                // Compared against the raw /Subtype of this dictionary, so a Type0 font keeps the
                // mappings, encoding, CID widths and GID map set while its descendant was parsed.
                font.Mappings = displayCharset;
                font.Encoding = encodingTable;
                font.IsComposite = false;
                font.CidWidths = widthsMap;
                font.CidToGidMap = gidMap;
            }
            else
            {
                // Composite font
                font.IsComposite = true;
            }

            // Proceed to-unicode flow and display charset
            PDFCosObject toUnicodeObject = fontDict["/ToUnicode"] as PDFCosObject;
            if (toUnicodeObject != null)
            {
                // The stream is decoded through its /Filter chain before the CMap parser sees it.
                byte[] toUnicodeBytes = GARSALIX.Components.PDF4NET.PDFIO.DecodeFilters(toUnicodeObject.Stream,
                    toUnicodeObject.Dictionary.GetValue("/Filter", ""));
                // A CMap that fails to parse is ignored; AnsiDisplayCharset then stays null and
                // the windows-1252 fallback below applies.
                try
                {
                    font.UnicodeDisplayCharset = global::CMaps.CMap.Parse(toUnicodeBytes);
                    font.AnsiDisplayCharset = font.UnicodeDisplayCharset.GetGlyphNames();
                    font.Mappings = font.AnsiDisplayCharset;
                }
                catch
                {
                }
            }
            else
            {
                // Use internal difference tables
                font.AnsiDisplayCharset = FontEncodingTables.GetDisplayCharset(encodingTable);
            }

            // Check display charset - check for any charset specified
            bool hasCharset = false;
            if (font.AnsiDisplayCharset != null)
            {
                // Scans codes 0..255, so the charset array must have at least 256 entries.
                for (int code = 0; code < 256; code++)
                {
                    if (font.AnsiDisplayCharset[code] != null && font.AnsiDisplayCharset[code].Length > 0)
                    {
                        hasCharset = true;
                        break;
                    }
                }
            }
            if (!hasCharset)
            {
                // On .NET Core and later this code page exists only after
                // CodePagesEncodingProvider is registered; otherwise GetEncoding throws, and the
                // one-argument Parse returns null.
                System.Text.Encoding ansiEncoding = System.Text.Encoding.GetEncoding("windows-1252");
                byte[] buffer = new byte[1];
                font.AnsiDisplayCharset = new string[256];
                for (int code = 0; code < font.AnsiDisplayCharset.Length; code++)
                {
                    buffer[0] = (byte)code;
                    // Each byte decodes to its single windows-1252 character, e.g. 0x80 becomes
                    // the euro sign.
                    font.AnsiDisplayCharset[code] = ansiEncoding.GetString(buffer);
                }
            }

            return font;
        }

        /// <summary>
        /// data is a raw string operand: either a TJ array starting with '[' or one string token
        /// whose first byte is its opening delimiter; it must not be empty since data[0] is read
        /// first.
        /// </summary>
        internal List<PDFGlyph> GetGlyphs(byte[] data)
        {
            // Create empty result
            List<PDFGlyph> glyphs =
                new List<PDFGlyph>();

            // Array to store elements for composite fonts
            ArrayList items = null;

            // Parse data
            if (data[0] == '[')
            {
                items = GARSALIX.Components.PDF4NET.Cos.CosParserHelper.UnpackArray(data);
            }
            else
            {
                items = new ArrayList();
                items.Add(data);
            }
            for (int i = 0; i < items.Count; i++)
            {
                byte[] item = (byte[])items[i];
                // Numbers inside a TJ array are spacing adjustments and produce no glyphs.
                if (GARSALIX.Components.PDF4NET.Cos.CosParserHelper.GetTokenType(item) != GARSALIX.Components.PDF4NET.Cos.PDFTokenType.Number)
                {
                    if (this.unicodeDisplayCharset != null)
                    {
                        // The CMap decodes the whole item, taking the font encoding and glyph-name
                        // table into account.
                        List<PDFGlyph> mapped = this.unicodeDisplayCharset.DecodeGlyphs(item, this.fontEncoding, this.encoding);
                        for (int k = 0; k < mapped.Count; k++)
                        {
                            glyphs.Add(mapped[k]);
                        }
                    }
                    else
                    {
                        // Standard character encoding
                        if (this.fontEncoding == FontEncoding.StandardEncoding ||
                            this.fontEncoding == FontEncoding.PDFDocEncoding ||
                            this.fontEncoding == FontEncoding.WinAnsiEncoding ||
                            this.fontEncoding == FontEncoding.MacExpertEncoding ||
                            this.fontEncoding == FontEncoding.MacRomanEncoding)
                        {
                            // For type3 font skip the first paranthesis
                            if (this.fontType == "Type3")
                            {
                                // Type3 items are read as ASCII from the second byte on, one glyph
                                // per character; ASCII decoding turns bytes above 127 into '?'.
                                string text = System.Text.Encoding.ASCII.GetString(item, 1, item.Length - 1);

                                for (int j = 0; j < text.Length; j++)
                                {
                                    char ch = text[j];

                                    PDFGlyph glyph =
                                        new PDFGlyph(ch.ToString());
                                    glyphs.Add(glyph);
                                }
                            }
                            else
                            {
                                // Starts at 1 to skip the opening delimiter; each byte is mapped
                                // to a glyph name, then to its Unicode value, e.g. 0x41 named "A"
                                // gives U+0041.
                                for (int j = 1; j < item.Length; j++)
                                {
                                    if (item[j] < this.encoding.Length)
                                    {
                                        string glyphName = this.encoding[item[j]];

                                        int nameIndex = Array.IndexOf(FontEncodingTables.GlyphNames, glyphName);
                                        // Codes whose glyph names are unknown or lack a Unicode
                                        // entry are dropped silently.
                                        if (nameIndex != -1 && nameIndex < FontEncodingTables.GlyphUnicodes.Length)
                                        {
                                            ushort unicode = FontEncodingTables.GlyphUnicodes[nameIndex];

                                            char ch = (char)unicode;
                                            PDFGlyph glyph = new PDFGlyph(ch.ToString());
                                            glyphs.Add(glyph);
                                        }
                                    }
                                }
                            }
                        }
                        else if (this.fontEncoding == FontEncoding.IdentityHEncoding ||
                            this.fontEncoding == FontEncoding.UniCNSUCS2HEncoding ||
                            this.fontEncoding == FontEncoding.UniGBUCS2HEncoding ||
                            this.fontEncoding == FontEncoding.UniJISUCS2HEncoding ||
                            this.fontEncoding == FontEncoding.UniKSUCS2HEncoding)
                        {
                            // Two-byte codes are read big-endian and used directly as UTF-16
                            // characters, e.g. bytes 0x30 0x42 give U+3042; this expects an even
                            // number of bytes after the delimiter.
                            for (int j = 1; j < item.Length; j += 2)
                            {
                                int code = item[j] * 256 + item[j + 1];
                                char ch = (char)code;
                                PDFGlyph glyph = new PDFGlyph(ch.ToString());
                                glyphs.Add(glyph);
                            }
                        }
                        else
                        {
                            // Other encodings yield one empty glyph per item, whatever its length.
                            PDFGlyph glyph = new PDFGlyph("");
                            glyphs.Add(glyph);
                        }
                    }
                }
            }

            return glyphs;
        }

        /// <summary>
        /// Tabs become four spaces and every line break becomes a single '\r', so
        /// GetFittingCharCount only has to recognise ' ' and '\r' as separators.
        /// </summary>
        internal List<string> SplitLines(string text, double width, double fontSize)
        {
            // Number of characters of first text lines that fit with specified
            // width
            int count = 0;

            // Replace special characters for right text processing
            StringBuilder builder = new StringBuilder(text);
            builder.Replace("\t", "    ");
            builder.Replace("\r\n", "\r");
            builder.Replace("\n", "\r");
            text = builder.ToString();

            // Store lines
            List<string> lines = new List<string>();

            // Process all lines
            while (true)
            {
                // Get count of characters in first line that fit with width
                count = this.GetFittingCharCount(text, width + 0.01f, fontSize);

                // Exit if nothing more found
                if (count == 0)
                {
                    // Only empty text gives a count of 0; non-empty text always yields at least
                    // one character.
                    break;
                }

                // Store this line in array
                string line = text.Substring(0, count);

                // Lines keep their trailing '\r' and any leading spaces.
                lines.Add(line);

                // If it is the end of text ends with newline, then exit
                if (count == text.Length)
                {
                    // Text ending with a line break gets an extra empty line, e.g. "ab\r" gives
                    // "ab\r" and "".
                    if (line.EndsWith("\r"))
                    {
                        lines.Add("");
                    }
                    break;
                }

                // Proceed to rest of string
                text = text.Substring(count);
            }
            if (lines.Count == 0)
            {
                // Empty input still yields one empty line.
                lines.Add("");
            }
            return lines;
        }

        /// <summary>
        /// Get number of charactres in first line of text that fits
        /// specified width
        /// </summary>
        /// <param name="text">Text to parse</param>
        /// <param name="width">Line width</param>
        /// <param name="fontSize">Font size</param>
        /// <returns>Number of text characters</returns>
        protected virtual int GetFittingCharCount(string text, double width, double fontSize)
        {
            // Test whether everything fits
            int count = 0;
            // Leading spaces are trimmed before measuring and added back to the result, so they
            // never count toward the width.
            int partLength = 0;

            int leadingSpaces = 0;
            double lineWidth = 0;

            // Set separators of target line machine
            char[] spaces = new char[] { ' ' };
            char[] separators = new char[] { ' ', '\r' };

            // Track whether the separator was a space
            bool isWord = false;

            // Track whther if itsonly one word in line
            bool isFirstWord = true;

            string rest = text.TrimStart(spaces);

            leadingSpaces = text.Length - rest.Length;

            do
            {
                // Each space or '\r' is taken as its own one-character part; text between
                // separators is a word.
                int separatorIndex = rest.IndexOfAny(separators);
                string part;

                if (separatorIndex >= 0)
                {
                    if (separatorIndex == 0)
                    {
                        partLength = 1;
                        isWord = false;
                    }
                    else
                    {
                        partLength = separatorIndex;
                        isWord = true;
                    }

                    part = rest.Substring(0, partLength);
                    rest = rest.Substring(partLength);
                }
                else
                {
                    part = rest;
                    partLength = part.Length;
                    rest = "";
                    isWord = true;
                }

                double partWidth = this.GetTextWidth(part, fontSize);
                // Only a word after the first can end the line; spaces and '\r' are always
                // accepted, so trailing spaces may run past the width.
                if (isWord && (lineWidth + partWidth > width && !isFirstWord))
                {
                    // For "hello world" where "hello " fits but the whole does not, the count is 6
                    // and the space stays on the first line.
                    break; // it makes separator splitting word
                }
                else
                {
                    lineWidth += partWidth;
                    count += partLength;
                }

                if (isWord)
                {
                    if (isFirstWord)
                    {
                        isFirstWord = false; // splitted word is longer than width - we split it further
                        // A first word wider than the line is cut per character, always keeping at
                        // least one; with 3-point characters and width 10, "abcdefgh" yields 3 (3
                        // + 3 + 3 = 9, the fourth would make 12).
                        if (partWidth > width)
                        {
                            double fittedWidth = 0;
                            double charWidth = 0;

                            // Resetting count is safe here because only the trimmed leading spaces
                            // can precede the first word, and they are added back at the end.
                            count = 0;
                            for (count = 0; count < part.Length; count++)
                            {
                                charWidth = this.GetTextWidth(part.Substring(count, 1), fontSize);
                                if (count > 0 && fittedWidth + charWidth > width)
                                {
                                    break;
                                }
                                fittedWidth += charWidth;
                            }
                            break;
                        }
                    }
                }

                // Breset after newline (except beginning)
                if (part != "" && part[0] == '\r')
                {
                    // A '\r' part ends the line after it has been counted, so the break stays with
                    // the line it closes.
                    break;
                }
            }
            while (rest != "");

            return count + leadingSpaces;
        }

        /// <summary>
        /// Get length of substring in current font
        /// </summary>
        /// <param name="text">Text to measure</param>
        /// <param name="fontSize">Font size in points</param>
        /// <returns>Length of string in points</returns>
        internal double GetTextWidth(string text, double fontSize)
        {
            double total = 0;
            for (int i = 0; i < text.Length; i++)
            {
                // Each UTF-16 code unit is measured on its own; no kerning is applied.
                total += this.GetCharWidth(text[i], fontSize);
            }
            return total;
        }
        internal double GetCharWidth(int ch, double fontSize)
        {
            // 1000 is the width used for a composite font without a CID width map.
            int width = 1000;

            if (IsComposite)
            {
                if (this.CidWidths != null)
                {
                    string key = "CID:" + ch.ToString(System.Globalization.CultureInfo.InvariantCulture);

                    double cidWidth;
                    // Missing CIDs use DefaultWidth; stored widths are truncated to whole numbers,
                    // e.g. 556.7 becomes 556.
                    width = this.CidWidths.TryGetValue(key, out cidWidth) ? (int)cidWidth : (int)this.DefaultWidth;
                }
            }
            else
            {
                // The code is cut to its low byte, e.g. U+20AC reads entry 0xAC, and the width is
                // truncated to an integer.
                width = (int)Widths[(byte)ch];
            }

            // Converts thousandths of text space into points, e.g. width 556 at 12 points gives
            // 6.672.
            return fontSize * width / 1000;
        }
    }
}
