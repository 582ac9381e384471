/*
 * Reads the tables of a TrueType (sfnt) font into metrics, names and a character-to-glyph map,
 * then builds the PDF font objects and a font program to embed. Subclasses find table directory
 * entries. LoadTable reads each table's bytes from fontStream once and caches them in its entry,
 * and ReadTables fills the fields from those tables. EnsureLoaded runs the subclass's
 * ReadTableDirectory once, on first need. Callers mark glyphs used through AddUsedGlyphs,
 * AddUsedCharacters or CreateFontObject. CIDSet, CreateToUnicode and GetFontProgram then read that
 * set, with glyph ids serving as CIDs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Graphics.Fonts
{
    /// <summary>
    /// TrueType font program: reads the tables of an sfnt font (the subclasses read the table
    /// directory from a stream or ask GDI for single tables), maps characters to glyphs, gives
    /// glyph widths, builds the PDF font dictionary and writes the embedded font program with
    /// only the glyphs used (a subset) or with all glyphs.
    /// </summary>
    internal abstract class TrueTypeFontParser
    {
        /// <summary>
        /// Source of the table bytes for LoadTable; when it is null, LoadTable reads nothing and
        /// returns entries as they are.
        /// </summary>
        protected Stream fontStream;
        protected BinaryReader fontReader;
        protected SfntHeader sfntHeader;
        /// <summary>
        /// Keyed by four-letter tag; created on first use by the TableDirectory getter.
        /// </summary>
        protected Dictionary<string, TableDirectoryEntry> tableDirectory;

        private bool loaded;
        private bool isFontSubset = true;
        private string friendlyName = "";
        private string postScriptName = "";
        /// <summary>
        /// Stays 1000 unless head gives a nonzero value, so Scale and GetGlyphWidth never divide by
        /// zero.
        /// </summary>
        private int unitsPerEm = 1000;
        private short xMin, yMin, xMax, yMax;
        /// <summary>
        /// 0 means loca holds 16-bit offsets divided by two; any other value means 32-bit offsets.
        /// </summary>
        private short indexToLocFormat;
        /// <summary>
        /// capHeight falls back to the ascender when OS/2 has no sCapHeight.
        /// </summary>
        private short ascender, descender, capHeight;
        private int numGlyphs;
        /// <summary>
        /// Advance width per glyph id in font units; empty until ReadTables runs.
        /// </summary>
        private ushort[] advanceWidths = new ushort[0];
        private double italicAngle;
        private bool isFixedPitch;
        private int weightClass = 400;
        /// <summary>
        /// True when the chosen cmap subtable is platform 3, encoding 0; it changes code folding in
        /// ReadCMap, the fallback in GetGlyphIndex and the descriptor flags.
        /// </summary>
        private bool isSymbolic;
        /// <summary>
        /// The first mapping wins in each direction; glyphToChar supplies the character that
        /// CreateToUnicode reports for a glyph.
        /// </summary>
        private Dictionary<int, int> charToGlyph = new Dictionary<int, int>();
        private Dictionary<int, int> glyphToChar = new Dictionary<int, int>();
        /// <summary>
        /// Sorted, so CIDSet, CreateToUnicode and the subset walk see glyphs in ascending order;
        /// only the keys are read.
        /// </summary>
        private SortedDictionary<int, bool> usedGlyphs = new SortedDictionary<int, bool>();
        /// <summary>
        /// Six capital letters made on the first CreateFontObject and reused, so every font object
        /// built by this parser gets the same prefix.
        /// </summary>
        private string subsetTag;

        /// <summary>Reads the table directory (and the tables through ReadTables).</summary>
        protected abstract void ReadTableDirectory();

        /// <summary>Returns the directory entry of a table, or null when the font has none.</summary>
        protected abstract TableDirectoryEntry FindTable(string tagName);

        protected Dictionary<string, TableDirectoryEntry> TableDirectory
        {
            get
            {
                if (tableDirectory == null)
                    tableDirectory = new Dictionary<string, TableDirectoryEntry>();
                return tableDirectory;
            }
        }

        /// <summary>The font's full name (name table).</summary>
        internal string FriendlyName
        {
            get
            {
                EnsureLoaded();
                return friendlyName;
            }
        }

        /// <summary>When true (the default) only the glyphs used are embedded.</summary>
        internal bool IsFontSubset
        {
            get { return isFontSubset; }
            set { isFontSubset = value; }
        }

        #region Reading
        /// <summary>
        /// Big-endian; if fewer than four bytes remain, ReadBytes returns a short array and the
        /// indexing throws IndexOutOfRangeException.
        /// </summary>
        protected static uint ReadUInt32(BinaryReader reader)
        {
            byte[] b = reader.ReadBytes(4);
            return (uint)((b[0] << 24) | (b[1] << 16) | (b[2] << 8) | b[3]);
        }

        /// <summary>
        /// Big-endian 16-bit read with the same end-of-stream behaviour.
        /// </summary>
        protected static ushort ReadUInt16(BinaryReader reader)
        {
            byte[] b = reader.ReadBytes(2);
            return (ushort)((b[0] << 8) | b[1]);
        }

        /// <summary>The four-letter tag as the number GDI (GetFontData) takes: the first letter in the low byte.</summary>
        protected static uint GdiTableTag(string tagName)
        {
            // Example: "head" (h=0x68, e=0x65, a=0x61, d=0x64) gives 0x64616568, the byte-reversed
            // form of the big-endian tag stored in the file.
            return (uint)(tagName[0] | (tagName[1] << 8) | (tagName[2] << 16) | (tagName[3] << 24));
        }

        /// <summary>The directory entry of a table, with its bytes loaded.</summary>
        protected TableDirectoryEntry LoadTable(string tagName)
        {
            TableDirectoryEntry table = FindTable(tagName);
            // The bytes are cached in table.data, so each table is read at most once.
            if (table != null && table.data == null && fontStream != null)
            {
                // The stream position is saved and restored, so loading a table while the
                // directory is being parsed does not move the reader.
                long position = fontStream.Position;
                fontStream.Seek(table.offset, SeekOrigin.Begin);
                table.data = new BinaryReader(fontStream).ReadBytes((int)table.length);
                fontStream.Seek(position, SeekOrigin.Begin);
            }
            return table;
        }

        /// <summary>
        /// Returns null when the font has no such table.
        /// </summary>
        private byte[] Table(string tagName)
        {
            TableDirectoryEntry table = LoadTable(tagName);
            return table != null ? table.data : null;
        }

        /// <summary>
        /// Big-endian unsigned 16-bit read; the caller keeps offset + 1 inside the array.
        /// </summary>
        private static int U16(byte[] data, int offset)
        {
            return (data[offset] << 8) | data[offset + 1];
        }

        /// <summary>
        /// The same two bytes read as signed, e.g. 0xFFF6 gives -10.
        /// </summary>
        private static short S16(byte[] data, int offset)
        {
            return (short)U16(data, offset);
        }

        private static uint U32(byte[] data, int offset)
        {
            return (uint)((data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3]);
        }

        /// <summary>Reads the tables needed for metrics, character mapping and embedding.</summary>
        protected void ReadTables()
        {
            // The head table holds unitsPerEm at 18, xMin through yMax at 36–42 and
            // indexToLocFormat at 50; a table shorter than 54 bytes leaves the defaults.
            byte[] head = Table("head");
            if (head != null && head.Length >= 54)
            {
                unitsPerEm = U16(head, 18);
                if (unitsPerEm == 0)
                    unitsPerEm = 1000;
                xMin = S16(head, 36); yMin = S16(head, 38); xMax = S16(head, 40); yMax = S16(head, 42);
                indexToLocFormat = S16(head, 50);
            }
            byte[] maxp = Table("maxp");
            // numGlyphs is at offset 4; without maxp it stays 0, and GetFontProgram then writes no
            // glyphs.
            if (maxp != null && maxp.Length >= 6)
                numGlyphs = U16(maxp, 4);
            int numberOfHMetrics = 0;
            byte[] hhea = Table("hhea");
            // hhea gives the ascender, the descender and numberOfHMetrics; OS/2 overrides the
            // first two below.
            if (hhea != null && hhea.Length >= 36)
            {
                ascender = S16(hhea, 4);
                descender = S16(hhea, 6);
                numberOfHMetrics = U16(hhea, 34);
            }
            capHeight = ascender;
            byte[] hmtx = Table("hmtx");
            // Sized to the larger count, so every glyph id below numGlyphs has an entry even when
            // hmtx lists fewer metrics.
            advanceWidths = new ushort[Math.Max(numGlyphs, numberOfHMetrics)];
            if (hmtx != null)
            {
                ushort last = 0;
                // hmtx holds 4-byte (advance, side bearing) pairs for the first numberOfHMetrics
                // glyphs, and later glyphs repeat the last advance. Example: numberOfHMetrics 3
                // and numGlyphs 5 give [w0, w1, w2, w2, w2]. Pairs past the table's end also
                // repeat the last one.
                for (int i = 0; i < advanceWidths.Length; i++)
                {
                    if (i < numberOfHMetrics && i * 4 + 2 <= hmtx.Length)
                        last = (ushort)U16(hmtx, i * 4);
                    advanceWidths[i] = last;
                }
            }
            byte[] os2 = Table("OS/2");
            // Weight class (offset 4) and typo ascender and descender (68, 70) replace the hhea
            // values; sCapHeight at 88 exists only from table version 2 on.
            if (os2 != null && os2.Length >= 72)
            {
                weightClass = U16(os2, 4);
                ascender = S16(os2, 68);
                descender = S16(os2, 70);
                capHeight = ascender;
                if (U16(os2, 0) >= 2 && os2.Length >= 90)
                    capHeight = S16(os2, 88);
            }
            byte[] post = Table("post");
            if (post != null && post.Length >= 16)
            {
                // The 16.16 fixed value is cast to int first, so negative angles keep their sign:
                // 0xFFF40000 gives -12.0.
                italicAngle = (int)U32(post, 4) / 65536.0;
                isFixedPitch = U32(post, 12) != 0;
            }
            ReadNames(Table("name"));
            ReadCMap(Table("cmap"));
            // The glyph outlines and hinting tables are kept for embedding.
            Table("loca");
            Table("glyf");
            Table("cvt ");
            Table("fpgm");
            Table("prep");
        }

        /// <summary>
        /// The name table has a 6-byte header (format, count, string offset) followed by 12-byte
        /// records; only name IDs 1 (family), 4 (full) and 6 (PostScript) are used.
        /// </summary>
        private void ReadNames(byte[] name)
        {
            if (name == null || name.Length < 6)
                return;
            int count = U16(name, 2);
            int stringOffset = U16(name, 4);
            string full = null, family = null, ps = null;
            // The loop stops early if the record array runs past the end of the table.
            for (int i = 0; i < count && 6 + i * 12 + 12 <= name.Length; i++)
            {
                int record = 6 + i * 12;
                int platform = U16(name, record);
                int nameId = U16(name, record + 6);
                int length = U16(name, record + 8);
                int offset = stringOffset + U16(name, record + 10);
                // Strings that would run past the table are skipped.
                if (offset + length > name.Length || (nameId != 1 && nameId != 4 && nameId != 6))
                    continue;
                string text;
                // Platforms 3 and 0 are decoded as UTF-16BE and platform 1 as ASCII; records from
                // other platforms are ignored.
                if (platform == 3 || platform == 0)
                    text = Encoding.BigEndianUnicode.GetString(name, offset, length);
                else if (platform == 1)
                    text = Encoding.ASCII.GetString(name, offset, length);
                else
                    continue;
                // The first decoded record of each ID wins, except that a platform 3 record
                // replaces an earlier one.
                if (nameId == 4 && (full == null || platform == 3)) full = text;
                if (nameId == 1 && (family == null || platform == 3)) family = text;
                if (nameId == 6 && (ps == null || platform == 3)) ps = text;
            }
            // The friendly name falls back from full to family to PostScript to "". The PostScript
            // name falls back to the friendly name and has its spaces removed, e.g. "Arial Bold"
            // becomes "ArialBold".
            friendlyName = full ?? family ?? ps ?? "";
            postScriptName = (ps ?? friendlyName).Replace(" ", "");
        }

        private void ReadCMap(byte[] cmap)
        {
            if (cmap == null || cmap.Length < 4)
                return;
            int count = U16(cmap, 2);
            int best = -1, bestRank = 0;
            for (int i = 0; i < count && 4 + i * 8 + 8 <= cmap.Length; i++)
            {
                int platform = U16(cmap, 4 + i * 8);
                int encoding = U16(cmap, 4 + i * 8 + 2);
                int offset = (int)U32(cmap, 4 + i * 8 + 4);
                // Ranks: (3,10) 4, (3,1) 3, platform 0 or (3,0) 2, (1,0) 1, and others 0, which
                // are never chosen. The test is strictly greater, so among equal ranks the first
                // subtable listed wins.
                int rank = (platform == 3 && encoding == 10) ? 4 : (platform == 3 && encoding == 1) ? 3
                    : (platform == 0) ? 2 : (platform == 3 && encoding == 0) ? 2 : (platform == 1 && encoding == 0) ? 1 : 0;
                if (rank > bestRank && offset < cmap.Length)
                {
                    bestRank = rank;
                    best = offset;
                    // Set each time a better subtable is found, so it ends up describing the
                    // chosen subtable.
                    isSymbolic = platform == 3 && encoding == 0;
                }
            }
            // With no usable subtable both maps stay empty, and GetGlyphIndex returns -1 for every
            // character.
            if (best < 0)
                return;
            int format = U16(cmap, best);
            if (format == 4)
            {
                // Format 4 has segCountX2 at +6 and the endCode array at +14, followed by a 2-byte
                // pad and then the startCode, idDelta and idRangeOffset arrays of segCount entries
                // each.
                int segCount = U16(cmap, best + 6) / 2;
                int ends = best + 14, starts = ends + segCount * 2 + 2, deltas = starts + segCount * 2, ranges = deltas + segCount * 2;
                for (int s = 0; s < segCount; s++)
                {
                    int end = U16(cmap, ends + s * 2), start = U16(cmap, starts + s * 2);
                    int delta = S16(cmap, deltas + s * 2), rangeOffset = U16(cmap, ranges + s * 2);
                    // Code 0xFFFF is never mapped.
                    for (int c = start; c <= end && c != 0xFFFF; c++)
                    {
                        int glyph;
                        if (rangeOffset == 0)
                        {
                            // Example: c = 0x41 with delta -29 gives glyph 36; the mask wraps sums
                            // outside 0–65535.
                            glyph = (c + delta) & 0xFFFF;
                        }
                        else
                        {
                            // idRangeOffset counts from its own slot in the array, so the glyph
                            // entry lies at that slot's address plus rangeOffset plus two bytes
                            // for each code after start.
                            int index = ranges + s * 2 + rangeOffset + (c - start) * 2;
                            if (index + 1 >= cmap.Length) continue;
                            glyph = U16(cmap, index);
                            // A zero glyph from the array means no glyph and is not shifted by
                            // delta.
                            if (glyph != 0) glyph = (glyph + delta) & 0xFFFF;
                        }
                        if (glyph != 0)
                            AddMapping(isSymbolic && c >= 0xF000 && c <= 0xF0FF ? c - 0xF000 : c, glyph);
                    }
                }
            }
            else if (format == 12)
            {
                // Format 12 has the group count at +12, followed by 12-byte groups (first code,
                // last code, first glyph); only codes up to 0xFFFF are kept, matching the char
                // lookups.
                uint groups = U32(cmap, best + 12);
                for (uint g = 0; g < groups; g++)
                {
                    int p = best + 16 + (int)g * 12;
                    uint start = U32(cmap, p), end = U32(cmap, p + 4), glyph = U32(cmap, p + 8);
                    for (uint c = start; c <= end && c <= 0xFFFF; c++)
                        AddMapping((int)c, (int)(glyph + c - start));
                }
            }
            else if (format == 0)
            {
                // Format 0 is a 256-byte glyph array at +6; zero entries are skipped.
                for (int c = 0; c < 256 && best + 6 + c < cmap.Length; c++)
                    if (cmap[best + 6 + c] != 0)
                        AddMapping(c, cmap[best + 6 + c]);
            }
            else if (format == 6)
            {
                // Format 6 has firstCode at +6 and entryCount at +8, followed by 16-bit glyph ids
                // from +10; zero entries are added as well.
                int first = U16(cmap, best + 6), entries = U16(cmap, best + 8);
                for (int i = 0; i < entries; i++)
                    AddMapping(first + i, U16(cmap, best + 10 + i * 2));
            }
        }

        private void AddMapping(int c, int glyph)
        {
            // Duplicates keep the first mapping, so a glyph reached from several codes reports the
            // one seen first.
            if (!charToGlyph.ContainsKey(c))
                charToGlyph[c] = glyph;
            if (!glyphToChar.ContainsKey(glyph))
                glyphToChar[glyph] = c;
        }
        #endregion

        #region Metrics and glyphs
        /// <summary>Reads the font once; later calls do nothing.</summary>
        internal void EnsureLoaded()
        {
            // The flag is set before reading, so a nested call made during ReadTableDirectory
            // returns at once, and a read that throws is not tried again.
            if (loaded)
                return;
            loaded = true;
            ReadTableDirectory();
        }

        /// <summary>The glyph of a character, or -1 when the font has none for it.</summary>
        internal int GetGlyphIndex(char c)
        {
            EnsureLoaded();
            int glyph;
            if (charToGlyph.TryGetValue(c, out glyph))
                return glyph;
            // The symbol fallback retries a char such as U+F041 as 0x41, matching the folded codes
            // stored by ReadCMap.
            if (isSymbolic && charToGlyph.TryGetValue(c & 0xFF, out glyph))
                return glyph;
            return -1;
        }

        /// <summary>The advance width of a glyph in font units.</summary>
        internal ushort GetAdvanceWidth(int glyph)
        {
            EnsureLoaded();
            // Negative ids and a font without widths give 0.
            if (glyph < 0 || advanceWidths.Length == 0)
                return 0;
            // Ids past the array use the last width instead of throwing.
            return advanceWidths[Math.Min(glyph, advanceWidths.Length - 1)];
        }

        /// <summary>The advance width of a glyph in 1/1000 of the font size.</summary>
        internal double GetGlyphWidth(int glyph)
        {
            // Example: an advance of 1024 at 2048 units per em gives 500.
            return GetAdvanceWidth(glyph) * 1000.0 / unitsPerEm;
        }

        /// <summary>Marks glyphs as used, so they go into the subset.</summary>
        internal void AddUsedGlyphs(int[] glyphIndices)
        {
            foreach (int glyph in glyphIndices)
            {
                // Negative ids (GetGlyphIndex's "no glyph") are skipped; ids are not checked
                // against numGlyphs here, and GetFontProgram drops too-large ones.
                if (glyph >= 0)
                    usedGlyphs[glyph] = true;
            }
        }

        /// <summary>Marks the glyphs of the text's characters as used.</summary>
        internal void AddUsedCharacters(string text)
        {
            foreach (char c in text)
            {
                // GetGlyphIndex loads the font if it has not been read yet.
                int glyph = GetGlyphIndex(c);
                if (glyph >= 0)
                    usedGlyphs[glyph] = true;
            }
        }

        /// <summary>A bit per CID (glyph) of the subset, high bit first.</summary>
        internal byte[] CIDSet
        {
            get
            {
                // The highest used glyph sets the length, and glyph 0 is always marked. Example:
                // used glyphs {3, 10} give two bytes, 0x80|0x10 = 0x90 and 0x80>>2 = 0x20, i.e.
                // {0x90, 0x20}. With no glyphs used the result is {0x80}.
                int last = 0;
                foreach (int glyph in usedGlyphs.Keys)
                    last = Math.Max(last, glyph);
                byte[] set = new byte[last / 8 + 1];
                set[0] |= 0x80;
                foreach (int glyph in usedGlyphs.Keys)
                    set[glyph / 8] |= (byte)(0x80 >> (glyph % 8));
                return set;
            }
        }
        #endregion

        #region PDF objects
        private static string Number(double value)
        {
            // At most three decimals, with a dot separator whatever the current culture.
            return value.ToString("0.###", CultureInfo.InvariantCulture);
        }

        private int Scale(int value)
        {
            // Converts font units to 1000 per em, rounding: at 2048 units, 1638 gives 799.8, which
            // rounds to 800.
            return (int)Math.Round(value * 1000.0 / unitsPerEm);
        }

        /// <summary>
        /// Builds the font dictionary: a Type0 font with an Identity-H CIDFontType2 descendant for
        /// Unicode text, otherwise a TrueType font with WinAnsiEncoding. When embed is set the font
        /// program is attached (/PDF4NET:TTP) and written into /FontFile2 on save.
        /// </summary>
        internal PDFCosObject CreateFontObject(bool embed, bool unicode)
        {
            EnsureLoaded();
            if (subsetTag == null)
            {
                // The letters come from a Random seeded with this object's hash code.
                Random random = new Random(GetHashCode());
                StringBuilder tag = new StringBuilder();
                for (int i = 0; i < 6; i++)
                    tag.Append((char)('A' + random.Next(26)));
                subsetTag = tag.ToString();
            }
            // The subset prefix is added only when embedding, e.g. "/ABCDEF+ArialBold"; the
            // PostScript name is escaped to form a valid PDF name.
            string baseFont = "/" + (embed ? subsetTag + "+" : "") + GARSALIX.Components.PDF4NET.PDFIO.EscapeName(postScriptName);

            PDFCosObject descriptor = new PDFCosObject();
            descriptor.Dictionary.SetName("/Type", "/FontDescriptor");
            descriptor.Dictionary.SetName("/FontName", baseFont);
            // The flag value is 4 for symbolic or 32 for nonsymbolic, plus 1 for fixed pitch and
            // 64 when the italic angle is nonzero.
            int flags = (isSymbolic ? 4 : 32) | (isFixedPitch ? 1 : 0) | (italicAngle != 0 ? 64 : 0);
            descriptor.Dictionary.SetInt("/Flags", flags);
            descriptor.Dictionary.SetArray("/FontBBox", new PDFArray(new int[] { Scale(xMin), Scale(yMin), Scale(xMax), Scale(yMax) }));
            descriptor.Dictionary.SetDouble("/ItalicAngle", italicAngle);
            descriptor.Dictionary.SetInt("/Ascent", Scale(ascender));
            descriptor.Dictionary.SetInt("/Descent", Scale(descender));
            descriptor.Dictionary.SetInt("/CapHeight", Scale(capHeight));
            // Stem width is estimated from the weight class: 400 gives 50 + 64 = 114, and 700
            // gives 50 + 196 = 246.
            descriptor.Dictionary.SetInt("/StemV", 50 + weightClass * weightClass / 2500);

            PDFCosObject font = new PDFCosObject();
            font.Dictionary.SetName("/Type", "/Font");
            font.Dictionary.SetName("/BaseFont", baseFont);
            if (unicode)
            {
                PDFCosObject cidFont = new PDFCosObject();
                cidFont.Dictionary.SetName("/Type", "/Font");
                cidFont.Dictionary.SetName("/Subtype", "/CIDFontType2");
                cidFont.Dictionary.SetName("/BaseFont", baseFont);
                PDFDictionary systemInfo = new PDFDictionary();
                systemInfo.SetString("/Registry", "Adobe");
                systemInfo.SetString("/Ordering", "Identity");
                systemInfo.SetInt("/Supplement", 0);
                cidFont.Dictionary.SetDictionary("/CIDSystemInfo", systemInfo);
                cidFont.Dictionary.SetCosObject("/FontDescriptor", descriptor);
                // The default width is glyph 0's advance, or 1000 when there are no widths
                // (unitsPerEm scaled by itself).
                cidFont.Dictionary.SetInt("/DW", Scale(advanceWidths.Length > 0 ? advanceWidths[0] : unitsPerEm));
                cidFont.Dictionary.SetArray("/W", new PDFArray());
                // The identity map makes CIDs equal glyph ids, the numbering that CIDSet and
                // CreateToUnicode also use.
                cidFont.Dictionary.SetName("/CIDToGIDMap", "/Identity");
                PDFArray descendants = new PDFArray();
                descendants.Add(cidFont);
                font.Dictionary.SetName("/Subtype", "/Type0");
                font.Dictionary.SetName("/Encoding", "/Identity-H");
                font.Dictionary.SetArray("/DescendantFonts", descendants);
            }
            else
            {
                font.Dictionary.SetName("/Subtype", "/TrueType");
                Encoding ansi = Encoding.GetEncoding(1252);
                PDFArray widths = new PDFArray();
                // Codes 32–255 (224 widths) are decoded through code page 1252 and looked up in
                // the cmap; codes without a glyph get width 0.
                for (int code = 32; code <= 255; code++)
                {
                    char c = ansi.GetChars(new byte[] { (byte)code })[0];
                    int glyph = GetGlyphIndex(c);
                    widths.Add(new PDFNumber(glyph >= 0 ? Math.Round(GetGlyphWidth(glyph)) : 0));
                    // Marking each found glyph makes the subset cover every code in the /Widths
                    // range.
                    if (glyph >= 0)
                        usedGlyphs[glyph] = true;
                }
                font.Dictionary.SetInt("/FirstChar", 32);
                font.Dictionary.SetInt("/LastChar", 255);
                font.Dictionary.SetArray("/Widths", widths);
                // Symbolic fonts get no /Encoding entry.
                if (!isSymbolic)
                    font.Dictionary.SetName("/Encoding", "/WinAnsiEncoding");
                font.Dictionary.SetCosObject("/FontDescriptor", descriptor);
            }
            if (embed)
                font.Dictionary.SetObject("/PDF4NET:TTP", new GARSALIX.Components.PDF4NET.Cos.PDFDataHolder(this));
            return font;
        }

        /// <summary>The /ToUnicode CMap of the glyphs used (glyph ids are the character codes).</summary>
        internal PDFCosObject CreateToUnicode()
        {
            StringBuilder cmap = new StringBuilder();
            cmap.Append("/CIDInit /ProcSet findresource begin\n12 dict begin\nbegincmap\n");
            cmap.Append("/CIDSystemInfo << /Registry (Adobe) /Ordering (UCS) /Supplement 0 >> def\n");
            cmap.Append("/CMapName /Adobe-Identity-UCS def\n/CMapType 2 def\n");
            cmap.Append("1 begincodespacerange\n<0000> <FFFF>\nendcodespacerange\n");
            // Only used glyphs that have a known character are listed, in ascending glyph order.
            List<int> glyphs = new List<int>();
            foreach (int glyph in usedGlyphs.Keys)
                if (glyphToChar.ContainsKey(glyph))
                    glyphs.Add(glyph);
            // Each bfchar block holds at most 100 entries, so 250 glyphs give blocks of 100, 100
            // and 50.
            for (int start = 0; start < glyphs.Count; start += 100)
            {
                int count = Math.Min(100, glyphs.Count - start);
                cmap.AppendFormat(CultureInfo.InvariantCulture, "{0} beginbfchar\n", count);
                for (int i = start; i < start + count; i++)
                    cmap.AppendFormat(CultureInfo.InvariantCulture, "<{0:X4}> <{1:X4}>\n", glyphs[i], glyphToChar[glyphs[i]]);
                cmap.Append("endbfchar\n");
            }
            cmap.Append("endcmap\nCMapName currentdict /CMap defineresource pop\nend\nend\n");
            PDFCosObject toUnicode = new PDFCosObject();
            byte[] data = Encoding.ASCII.GetBytes(cmap.ToString());
            toUnicode.Stream = GARSALIX.Components.PDF4NET.PDFIO.FlateEncode(data);
            toUnicode.Dictionary.SetName("/Filter", "/FlateDecode");
            return toUnicode;
        }

        /// <summary>
        /// The font program to embed: all glyphs, or (as a subset) glyph 0 and the glyphs used with
        /// the glyphs their composites refer to; the glyph numbers stay the same.
        /// </summary>
        internal byte[] GetFontProgram()
        {
            EnsureLoaded();
            byte[] loca = Table("loca");
            byte[] glyf = Table("glyf");
            // numGlyphs + 1 offsets, where the last one marks the end of the final glyph.
            int[] offsets = new int[numGlyphs + 1];
            for (int i = 0; i <= numGlyphs && loca != null; i++)
            {
                if (indexToLocFormat == 0)
                    offsets[i] = 2 * U16(loca, Math.Min(i * 2, loca.Length - 2));
                else
                    offsets[i] = (int)U32(loca, Math.Min(i * 4, loca.Length - 4));
            }

            SortedDictionary<int, bool> keep = new SortedDictionary<int, bool>();
            // Glyph 0 is always kept.
            keep[0] = true;
            // Worklist of the used glyphs; components of composite glyphs are added as they are
            // found, each only once thanks to the keep check.
            Queue<int> pending = new Queue<int>(usedGlyphs.Keys);
            while (pending.Count > 0)
            {
                int glyph = pending.Dequeue();
                // Ids at or beyond numGlyphs are dropped.
                if (glyph >= numGlyphs)
                    continue;
                keep[glyph] = true;
                // A composite glyph (negative contour count) names its component glyphs.
                int start = offsets[glyph];
                // Glyphs shorter than the 10-byte header (including empty ones) and simple glyphs
                // (contour count ≥ 0) have no components.
                if (glyf == null || offsets[glyph + 1] - start < 10 || S16(glyf, start) >= 0)
                    continue;
                // Components follow the 10-byte glyph header; each starts with 2 bytes of flags
                // and a 2-byte glyph index.
                int p = start + 10;
                while (p + 4 <= glyf.Length)
                {
                    int componentFlags = U16(glyf, p);
                    int component = U16(glyf, p + 2);
                    if (!keep.ContainsKey(component))
                    {
                        keep[component] = true;
                        pending.Enqueue(component);
                    }
                    // Arguments take 4 bytes when flag bit 0 (words) is set, else 2. Then come 2
                    // bytes for a single scale (0x08), 4 for an x/y scale (0x40) or 8 for a 2×2
                    // matrix (0x80).
                    p += 4 + ((componentFlags & 1) != 0 ? 4 : 2);
                    if ((componentFlags & 8) != 0) p += 2;
                    else if ((componentFlags & 0x40) != 0) p += 4;
                    else if ((componentFlags & 0x80) != 0) p += 8;
                    // Flag 0x20 means another component follows; without it the list ends.
                    if ((componentFlags & 0x20) == 0)
                        break;
                }
            }

            MemoryStream newGlyf = new MemoryStream();
            // The new loca always uses 32-bit offsets, which is why head's indexToLocFormat is set
            // to 1 below.
            byte[] newLoca = new byte[(numGlyphs + 1) * 4];
            for (int glyph = 0; glyph < numGlyphs; glyph++)
            {
                // Every glyph gets an entry; a dropped glyph gets the same offset as the next one,
                // i.e. zero length, so ids keep their numbers.
                WriteU32(newLoca, glyph * 4, (uint)newGlyf.Length);
                if (glyf != null && (!isFontSubset || keep.ContainsKey(glyph)))
                {
                    // The length is clamped to the glyf buffer and never negative.
                    int length = Math.Max(0, Math.Min(offsets[glyph + 1], glyf.Length) - offsets[glyph]);
                    newGlyf.Write(glyf, offsets[glyph], length);
                    // Each glyph is padded to a multiple of four bytes.
                    while (newGlyf.Length % 4 != 0)
                        newGlyf.WriteByte(0);
                }
            }
            WriteU32(newLoca, numGlyphs * 4, (uint)newGlyf.Length);

            SortedDictionary<string, byte[]> tables = new SortedDictionary<string, byte[]>(StringComparer.Ordinal);
            // These tables are copied unchanged and missing ones are left out; loca and glyf are
            // replaced by the rebuilt ones.
            foreach (string tag in new string[] { "head", "hhea", "maxp", "hmtx", "cmap", "cvt ", "fpgm", "prep", "OS/2", "post", "name" })
            {
                byte[] data = Table(tag);
                if (data != null)
                    tables[tag] = data;
            }
            // A head table is required here, or the indexer throws KeyNotFoundException. In the
            // copy, checkSumAdjustment (offset 8) is zeroed before the file checksum, and bytes
            // 50–51 set indexToLocFormat to 1.
            byte[] newHead = (byte[])tables["head"].Clone();
            WriteU32(newHead, 8, 0);
            newHead[50] = 0;
            newHead[51] = 1;
            tables["head"] = newHead;
            tables["loca"] = newLoca;
            tables["glyf"] = newGlyf.ToArray();

            MemoryStream font = new MemoryStream();
            int count = tables.Count;
            int searchRange = 1, entrySelector = 0;
            // Example with 13 tables: searchRange goes 1, 2, 4, 8 with entrySelector 3 and then
            // becomes 128, so rangeShift is 13·16 − 128 = 80.
            while (searchRange * 2 <= count) { searchRange *= 2; entrySelector++; }
            searchRange *= 16;
            byte[] header = new byte[12 + count * 16];
            // sfnt version 1.0, used for TrueType outlines.
            WriteU32(header, 0, 0x00010000);
            WriteU16(header, 4, count);
            WriteU16(header, 6, searchRange);
            WriteU16(header, 8, entrySelector);
            WriteU16(header, 10, count * 16 - searchRange);
            // Table data starts after the 12-byte header and the 16-byte directory entries.
            uint offset = (uint)header.Length;
            int entry = 12;
            // Ordinal order sorts tags by byte value, so "OS/2" comes before "cmap" and the
            // directory lists tags in ascending order.
            foreach (KeyValuePair<string, byte[]> table in tables)
            {
                Encoding.ASCII.GetBytes(table.Key, 0, 4, header, entry);
                WriteU32(header, entry + 4, Checksum(table.Value));
                WriteU32(header, entry + 8, offset);
                WriteU32(header, entry + 12, (uint)table.Value.Length);
                // Each offset is rounded up to four bytes, matching the padding written below.
                offset += (uint)((table.Value.Length + 3) & ~3);
                entry += 16;
            }
            font.Write(header, 0, header.Length);
            foreach (byte[] data in tables.Values)
            {
                font.Write(data, 0, data.Length);
                while (font.Length % 4 != 0)
                    font.WriteByte(0);
            }
            byte[] result = font.ToArray();
            // Finds head's directory entry in the same sorted order, to read back its file offset.
            int headOffset = 12;
            foreach (string tag in tables.Keys)
            {
                if (tag == "head")
                    break;
                headOffset += 16;
            }
            // The adjustment makes the whole file sum to 0xB1B0AFBA; the field was zero while the
            // sum was taken.
            uint adjustment = 0xB1B0AFBA - Checksum(result);
            // Adds 8 to head's offset to reach its checkSumAdjustment field.
            WriteU32(result, (int)U32(header, headOffset + 8) + 8, adjustment);
            return result;
        }

        /// <summary>
        /// Sums big-endian 32-bit words, padding the last partial word with zeros; uint addition
        /// wraps modulo 2^32 in the default unchecked context.
        /// </summary>
        private static uint Checksum(byte[] data)
        {
            uint sum = 0;
            for (int i = 0; i < data.Length; i += 4)
            {
                uint value = 0;
                for (int k = 0; k < 4; k++)
                    value = (value << 8) | (uint)(i + k < data.Length ? data[i + k] : 0);
                sum += value;
            }
            return sum;
        }

        /// <summary>
        /// Big-endian write into a buffer; the caller keeps offset + 3 inside the array.
        /// </summary>
        private static void WriteU32(byte[] data, int offset, uint value)
        {
            data[offset] = (byte)(value >> 24);
            data[offset + 1] = (byte)(value >> 16);
            data[offset + 2] = (byte)(value >> 8);
            data[offset + 3] = (byte)value;
        }

        /// <summary>
        /// Big-endian 16-bit write of the low two bytes of value.
        /// </summary>
        private static void WriteU16(byte[] data, int offset, int value)
        {
            data[offset] = (byte)(value >> 8);
            data[offset + 1] = (byte)value;
        }
        #endregion
    }
}
