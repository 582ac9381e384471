/*
 * Loads a TrueType or OpenType font, either from a .ttf or .otf file or from a System.Drawing.Font
 * through GDI, and turns its tables into metrics, glyph widths, character-to-glyph maps, width
 * arrays and glyph-id strings. ReadFontInfo drives the load: the constructor used decides whether
 * gdiFont is null, and that picks the path. Each Read method then takes a BinaryReader over the
 * file, or null to fetch the same table bytes from GDI through GetFontTable and the fontDC device
 * context. The readers must run in a set order, because later ones need values from head and hhea,
 * the cmap parsers look up glyphWidths, and ComputeCharWidths needs the cmaps and fontSpecific and
 * fills winAnsiChars. After loading, GetGlyph, MapGlyphsToChars, GetWidthsArray and
 * ConvertToGlyphString answer lookups from the stored cmaps, with fontSpecific choosing which map
 * answers.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Text;
using System.Collections;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;

namespace GARSALIX.Components.PDF4NET.Graphics.Fonts
{
    /// <summary>
    /// Represents a TTF font file.
    /// </summary>
    internal class TrueTypeFontFile
    {
        /// <summary>
        /// Win32 API Import: GDI CreateDC
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "CreateDC")]
        public static extern IntPtr CreateDC(string lpszDriver, string lpszDevice,
            string lpszOutput, IntPtr lpInitData);

        /// <summary>
        /// Win32 API Import: GDI DeleteDC
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "DeleteDC")]
        public static extern int DeleteDC(IntPtr hdc);

        /// <summary>
        /// Win32 API Import: GDI DeleteObject
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        public static extern int DeleteObject(IntPtr hObject);

        /// <summary>
        /// Win32 API Import: GDI SelectObject
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "SelectObject")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hObject);

        /// <summary>
        /// Win32 API Import: GDI GetFontData
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "GetFontData")]
        public static extern uint GetFontData(IntPtr hdc, uint dwTable,
            uint dwOffset, [In, Out] byte[] lpvBuffer, uint cbData);

        /// <summary>
        /// Win32 API Import: Kernel32 GetLastError
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetLastError")]
        public static extern uint GetLastError();

        #region Attributes

        // Font file name on disk. 
        private string fontFileName;

        // Font on GDI. 
        private Font gdiFont;

        // Device context used to read the font data through GDI.
        private IntPtr fontDC = IntPtr.Zero;

        // Table Directory.
        private Hashtable tableDirectory;

        // Cmap table for the Macintosh Roman encoding. 
        private Hashtable macCMap;

        // Cmap table for the Windows Unicode encoding. 
        private Hashtable unicodeCMap;

        // hMetric-Table. 
        private int[] glyphWidths;

        // Table to hold Unicode char for each byte in Win '1252 standard encoding. 
        private char[] winAnsiChars;

        /// <summary>
        /// Set by ReadCMapTables when the cmap has a (Microsoft, Symbol) subtable and read by every
        /// lookup. True sends GetGlyph to macCMap and skips the windows-1252 translation; false
        /// sends it to unicodeCMap.
        /// </summary>
        private bool fontSpecific; // indicates if the font is specific or not

        #endregion Attributes

        #region Constructors

        /// <summary>
        /// Reads from the named file: gdiFont stays null, so ReadFontInfo takes the file path and
        /// every table reader gets a BinaryReader.
        /// </summary>
        internal TrueTypeFontFile(string fileName)
        {
            this.fontFileName = fileName;
            this.gdiFont = null;
        }

        /// <summary>
        /// Reads through GDI from an existing Font: the non-null gdiFont makes ReadFontInfo select
        /// the font into a display device context and fetch each table with GetFontData. On this
        /// path the empty fontFileName only appears in error messages.
        /// </summary>
        internal TrueTypeFontFile(Font font)
        {
            this.gdiFont = font;
            this.fontFileName = "";
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the System.Drawing.Font object.
        /// </summary>
        internal Font Font
        {
            get { return this.gdiFont; }
        }

        /// <summary>
        /// Gets a flag indicating whether the font is a "font specific".
        /// </summary>
        internal bool FontSpecific
        {
            // ReadCMapTables resets the flag to false and then sets it from the cmap, so a value
            // set here before ReadFontInfo is replaced. A value set afterwards changes later
            // lookups but not the widths already computed.
            set { this.fontSpecific = value; }
            get { return this.fontSpecific; }
        }

        #endregion Properties

        #region Helper Methods

        /// <summary>
        /// Converts a 4 bytes to unsigned integer.
        /// </summary>
        internal int BytesToInt32(byte[] b)
        {
            // Big-endian, with the first byte highest: 00 01 00 00 gives 65536.
            return (b[0] << 24) + (b[1] << 16) + (b[2] << 8) + b[3];
        }

        /// <summary>
        /// Converts bytes to Int16
        /// </summary>
        // Converts a 2 Byte (Int16) value. 
        internal short BytesToInt16(byte[] b)
        {
            // Big-endian, with the sign taken from the first byte by the cast: FF FE gives -2, and
            // 01 00 gives 256.
            return (short)((b[0] << 8) + b[1]);
        }

        /// <summary>
        /// Converts bytes to UInt16
        /// </summary>
        // Converts a 2 Byte (UInt16)) value. 
        internal ushort BytesToUInt16(byte[] b)
        {
            // Same byte order without the sign: FF FE gives 65534.
            return (ushort)((b[0] << 8) + b[1]);
        }

        /// <summary>
        /// Converts byte[] into a Unicode string.
        /// </summary>
        internal string BytesToUnicodeString(byte[] b)
        {
            // Reads big-endian UTF-16 code units two bytes at a time, so 00 41 00 42 gives "AB".
            // An odd trailing byte is left out because n rounds down.
            int i, n = b.Length / 2;
            System.Text.StringBuilder sb = new System.Text.StringBuilder(b.Length);
            for (i = 0; i < n; i++)
            {
                char ch = (char)((b[2 * i] << 8) + b[2 * i + 1]);
                sb.Append(ch);
            }
            return sb.ToString();
        }

        #endregion Helper Methods

        /// <summary>
        /// Opens font file and returns Stream
        /// </summary>
        internal Stream OpenFontStream()
        {
            // The file path is taken when no Font was given. The caller owns the returned stream;
            // ReadFontInfo closes it through its BinaryReader once loading succeeds.
            if (this.gdiFont == null)
            {
                // Get from Fontfile if Font object not defined.
                string ext = this.fontFileName.ToLower();
                // Only the extension is checked here, without regard to case. The contents are
                // checked later by the version test in ReadFontInfo.
                if (!ext.EndsWith(".ttf") && !ext.EndsWith(".otf"))
                {
                    throw new Exception("The '" + this.fontFileName + "' file is not a TTF or OTF file.");
                }
                try
                {
                    // Opened read-only with FileShare.Read, so other readers can open the file at
                    // the same time. Any failure is rethrown as a plain Exception that carries
                    // only the inner message.
                    FileStream fs = new FileStream(this.fontFileName, FileMode.Open,
                        FileAccess.Read, FileShare.Read);
                    return fs;
                }
                catch (Exception ex)
                {
                    throw new Exception("Can not open file '" + this.fontFileName + "' for reading. Error: " + ex.Message);
                }
            }

            // Get from font object. 
            IntPtr hdc = CreateDC("DISPLAY", null, null, IntPtr.Zero);
            // ToHfont creates a GDI font handle that has to be freed with DeleteObject, which
            // happens below once the data is copied.
            IntPtr hf = this.gdiFont.ToHfont();
            IntPtr holdftn = SelectObject(hdc, hf);

            // Table 0 asks GetFontData for the whole font file rather than one table. With a null
            // buffer and a size of 0, it returns the number of bytes needed.
            uint n = GetFontData(hdc, 0, (uint)0, null, (uint)0);
            // The buffer is one byte longer than the data, so the stream ends with one extra zero
            // byte after the font.
            byte[] ttfdata = new byte[(int)n + 1];
            GetFontData(hdc, 0, 0, ttfdata, n);

            DeleteObject(hf);
            DeleteDC(hdc);

            // The stream is writable and publicly visible, so a reader can seek anywhere and
            // GetBuffer can hand out the array.
            MemoryStream ms = new MemoryStream(ttfdata, 0, ttfdata.Length, true, true);
            return ms;
        }

        /// <summary>
        /// Converts 4 byte to uint
        /// </summary>
        private uint TagToUInt32(string b)
        {
            // Packs the four tag characters with the first one in the lowest byte, the byte order
            // GetFontData takes for a table name. "head" puts 'h' in bits 0-7 and 'd' in bits
            // 24-31. The tag must encode to at least four bytes.
            byte[] n = System.Text.Encoding.ASCII.GetBytes(b);
            return ((uint)n[3] << 24) | ((uint)n[2] << 16) | ((uint)n[1] << 8) | (uint)n[0];
        }

        /// <summary>
        /// Gets subarray from the buffer
        /// </summary>
        /// <param name="b">The source buffer.</param>
        /// <param name="from">The start index.</param>
        /// <param name="len">The number of bytes to copy.</param>
        private byte[] SubArray(byte[] b, int from, int len)
        {
            var ret = new byte[len];
            // Array.Copy throws when from + len runs past the end of b, so a short GDI table ends
            // the read with an exception rather than short data.
            Array.Copy(b, from, ret, 0, len);
            return ret;
        }

        /// <summary>
        /// Fetches one table through fontDC, so it only works between ReadFontInfo creating that
        /// device context and deleting it. The first call asks for the size; the second copies that
        /// many bytes.
        /// </summary>
        private byte[] GetFontTable(string tag)
        {
            uint tbl = this.TagToUInt32(tag);
            uint n = GetFontData(this.fontDC, tbl, 0, null, 0);

            // Table not found.
            if ((int)n == -1)
            {
                // GetFontData returns 0xFFFFFFFF, seen as -1 after the cast, when the selected
                // font has no such table. Callers treat null as a missing table.
                return null;
            }

            byte[] ret = new byte[n];
            GetFontData(this.fontDC, tbl, 0, ret, n);
            return ret;
        }

        /// <summary>
        /// Reads the font file and populates the object with the font's attributes.
        /// </summary>
        internal @continue.@break ReadFontInfo()
        {
            // br stays null on the GDI path. Every Read method below uses that null to fetch
            // tables from fontDC instead of seeking in the file.
            BinaryReader br = null;
            IntPtr hfont = IntPtr.Zero;
            IntPtr oldFont = IntPtr.Zero;

            if (this.gdiFont == null)
            {
                br = new BinaryReader(this.OpenFontStream(), Encoding.ASCII);
            }
            else
            {
                // The device context is kept in a field because GetFontTable reads it. The context
                // and hfont are released only after the last table read, near the end of this
                // method.
                this.fontDC = CreateDC("DISPLAY", null, null, IntPtr.Zero);
                hfont = this.gdiFont.ToHfont();
                oldFont = SelectObject(this.fontDC, hfont);
            }

            // Check version. 
            int ltag = 0x00010000;
            if (br != null)
            {
                // Only the file path reads the sfnt version. The GDI path keeps the default
                // 0x00010000 and so always passes the check below.
                ltag = this.BytesToInt32(br.ReadBytes(4));
            }

            // Accepts the 0x00010000 version value or the "OTTO" tag also checked in
            // TrueTypeFileParser. A collection or any other header falls through to the exception
            // at the end.
            if (ltag == 0x00010000 || ltag == 0x4F54544F)
            {
                // The reads run in a fixed order. The directory must exist before any table
                // lookup, head supplies the divisor for OS/2 and hmtx, and hhea supplies the
                // metric count. glyphWidths must be filled before the cmap parsers look up widths,
                // and ComputeCharWidths needs the cmaps and fontSpecific.
                @continue.@break info = new @continue.@break();
                // Gets the font information from the file.
                this.ReadTableDirectory(br);
                info.FontName = this.ReadFontName(br);
                global::@break.boolean head = this.ReadHeadTable(br);
                global::@class.@catch hhea = this.ReadHheaTable(br);
                // head.kk is passed as emSize, which ReadOS2Table uses only for its fallback value
                // when the OS/2 version is below 2.
                var os2 = this.ReadOS2Table(br, head.kk);
                float itatangle = 0.0f;
                bool isFixedPitch = false;
                this.ReadPostTable(br, ref itatangle, ref isFixedPitch);
                // -9999 is the marker ReadPostTable leaves when there is no post table.
                if (itatangle == -9999.0f) // Couldn't read angle
                {
                    // Falls back to an angle derived from the hhea values read at offsets 20 and
                    // 18, negated and in degrees. With @char 0 and kp 1, atan2 gives 0, so the
                    // font counts as upright.
                    itatangle = (float)(-System.Math.Atan2((double)(hhea.@char), (double)(hhea.kp)) * 180.0 / System.Math.PI);
                }
                // hhea.kq sets how many entries glyphWidths gets. GetGlyphWidth clamps larger
                // glyph ids to the last entry.
                this.glyphWidths = this.ReadHorizontalMetrics(br, hhea.kq, head.kk);
                // Calculates the internal structures for fonts.
                this.ReadCMapTables(br);
                // Creates the font descriptor.
                info.IsFixedPitch = isFixedPitch;
                info.ItalicAngle = itatangle;
                // Copied after ReadCMapTables, which is where fontSpecific gets its value.
                info.FontSpecific = this.fontSpecific;
                info.MacStyle = head.kn;
                // Each metric is scaled to thousandths of the em by integer division before the
                // float cast, so the fraction is dropped: 1854 * 1000 / 2048 gives 905, not
                // 905.27. A head.kk of zero throws DivideByZeroException.
                info.Ascender = (float)((int)os2.@double * 1000 / (int)head.kk);
                // CapHeight uses os2.le. For an OS/2 table below version 2 that is 0.7 of head.kk,
                // so the result comes out near 700: with 2048 units, 1433 * 1000 / 2048 gives 699.
                info.CapHeight = (float)((int)os2.le * 1000 / (int)head.kk);
                info.Descender = (float)((int)os2.@else * 1000 / (int)head.kk);
                // Leading comes from os2.final, the sum worked out in ReadOS2Table.
                info.Leading = (float)((int)os2.final * 1000 / (int)head.kk);
                // The four head values read at offsets 36, 38, 40 and 42 are scaled the same way
                // and passed in that order to the PDFRect constructor.
                info.FontBBox = new PDFRect((float)((int)head.kl * 1000 / (int)head.kk), (float)((int)head.km * 1000 / (int)head.kk), (float)((int)head.@break * 1000 / (int)head.kk), (float)((int)head.@byte * 1000 / (int)head.kk));
                // StdVW is set to 80 for every font; no table is read for it.
                info.StdVW = (float)80.0;
                // Fills winAnsiChars as a side effect, and the later text lookups need that table
                // for non-symbol fonts.
                info.GlyphWidths = this.ComputeCharWidths();

                if (br != null)
                {
                    // Hashtable returns null for a missing key, so this is true only when the
                    // directory has a table tagged "CFF " with its trailing space.
                    info.IsCff = this.tableDirectory["CFF "] != null;
                }
                else
                {
                    // On the GDI path the same test asks GetFontData for the table, and
                    // GetFontTable returns null when it is missing.
                    byte[] cff = this.GetFontTable("CFF ");
                    info.IsCff = cff != null;
                }
                // Closes the stream and file.
                if (br != null)
                {
                    // Closing the reader also closes the stream that OpenFontStream returned.
                    br.Close();
                }

                if (hfont != IntPtr.Zero)
                {
                    DeleteObject(hfont);
                }

                if (this.fontDC != IntPtr.Zero)
                {
                    // Deleting the device context here ends the span in which GetFontTable can
                    // work.
                    DeleteDC(this.fontDC);
                }

                return info;
            }
            // Reached only on the file path, when the first four bytes match neither accepted
            // value.
            throw new Exception("The '" + this.fontFileName + "' file is not a valid TTF/OTF font.");
        }

        /// <summary>
        /// Gets the table directory from the font file.
        /// </summary>
        protected void ReadTableDirectory(BinaryReader br)
        {
            // Only the file path has a directory. The GDI path asks GDI for each table by tag and
            // leaves tableDirectory unset.
            if (br == null)
            {
                return;
            }

            // Reads table directory.
            this.tableDirectory = new Hashtable();
            // The reader sits just after the 4-byte version, so this is the table count. The 6
            // bytes skipped next are the three search fields before the first 16-byte entry.
            ushort n = this.BytesToUInt16(br.ReadBytes(2)); // No. of tables
            br.BaseStream.Seek(6, SeekOrigin.Current); // TableDirectory entry
            for (int i = 0; i < n; i++)
            {
                byte[] tagBytes = br.ReadBytes(4);
                // Tags are kept as 4-character ASCII strings that include any trailing space, such
                // as "CFF ", and the readers look them up by that exact text.
                string tag = Encoding.ASCII.GetString(tagBytes);
                br.BaseStream.Seek(4, SeekOrigin.Current); // CheckSum.
                global::@class.@break attrs = new global::@class.@break();
                attrs.@abstract = this.BytesToInt32(br.ReadBytes(4)); // Offset.
                attrs.boolean = this.BytesToInt32(br.ReadBytes(4)); // Length.
                // Hashtable.Add throws ArgumentException if a tag appears twice in the directory.
                this.tableDirectory.Add(tag, attrs);
            }
        }

        /// <summary>
        /// Gets the Head Table values from this file.
        /// </summary>
        internal global::@break.boolean ReadHeadTable(BinaryReader br)
        {
            // Both paths read the same fields at the same positions in the table: two unsigned
            // values at 16 and 18, four signed values from 36 to 42, and one unsigned value at 44.
            global::@break.boolean head = new global::@break.boolean();
            if (br != null)
            {
                global::@class.@break detail = (global::@class.@break)this.tableDirectory["head"];
                if (detail == null)
                {
                    throw new Exception("Invalid font file: " + this.fontFileName + ". Table 'head' does not exist.");
                }

                // The seek reaches offset 16 from the table start. After the two reads the reader
                // is at 20, and the 16 bytes skipped next bring it to 36.
                br.BaseStream.Seek(detail.@abstract + 16, SeekOrigin.Begin);
                head.@abstract = this.BytesToUInt16(br.ReadBytes(2));
                head.kk = this.BytesToUInt16(br.ReadBytes(2));
                br.BaseStream.Seek(16, SeekOrigin.Current); // Skip
                head.kl = this.BytesToInt16(br.ReadBytes(2));
                head.km = this.BytesToInt16(br.ReadBytes(2));
                head.@break = this.BytesToInt16(br.ReadBytes(2));
                head.@byte = this.BytesToInt16(br.ReadBytes(2));
                head.kn = this.BytesToUInt16(br.ReadBytes(2));
            }
            else
            {
                byte[] table = this.GetFontTable("head");
                // Here the offsets index the table bytes directly. If GDI has no head table, table
                // is null and SubArray throws.
                head.@abstract = this.BytesToUInt16(this.SubArray(table, 16, 2));
                head.kk = this.BytesToUInt16(this.SubArray(table, 18, 2));
                head.kl = this.BytesToInt16(this.SubArray(table, 36, 2));
                head.km = this.BytesToInt16(this.SubArray(table, 38, 2));
                head.@break = this.BytesToInt16(this.SubArray(table, 40, 2));
                head.@byte = this.BytesToInt16(this.SubArray(table, 42, 2));
                head.kn = this.BytesToUInt16(this.SubArray(table, 44, 2));
            }

            return head;
        }

        /// <summary>
        /// Gets the Hhea Table values for this file.
        /// </summary>
        internal global::@class.@catch ReadHheaTable(BinaryReader br)
        {
            // Both paths read nine 16-bit values at offsets 4 to 20, then one unsigned value at
            // 34. The 12 bytes skipped in the file path cover offsets 22 to 33.
            global::@class.@catch hhea = new global::@class.@catch();
            if (br != null)
            {
                global::@class.@break detail = (global::@class.@break)this.tableDirectory["hhea"];
                if (detail == null)
                {
                    throw new Exception("Invalid font file: " + this.fontFileName + ". Table 'hhea' does not exist.");
                }

                br.BaseStream.Seek(detail.@abstract + 4, SeekOrigin.Begin);
                hhea.@abstract = this.BytesToInt16(br.ReadBytes(2));
                hhea.boolean = this.BytesToInt16(br.ReadBytes(2));
                hhea.@break = this.BytesToInt16(br.ReadBytes(2));
                // The value at offset 10 is read unsigned; the others around it are read signed.
                hhea.ko = this.BytesToUInt16(br.ReadBytes(2));
                hhea.@byte = this.BytesToInt16(br.ReadBytes(2));
                hhea.byvalue = this.BytesToInt16(br.ReadBytes(2));
                hhea.@case = this.BytesToInt16(br.ReadBytes(2));
                hhea.kp = this.BytesToInt16(br.ReadBytes(2));
                hhea.@char = this.BytesToInt16(br.ReadBytes(2));
                br.BaseStream.Seek(12, SeekOrigin.Current); // Skip
                hhea.kq = this.BytesToUInt16(br.ReadBytes(2));
            }
            else
            {
                byte[] table = this.GetFontTable("hhea");
                hhea.@abstract = this.BytesToInt16(this.SubArray(table, 4, 2));
                hhea.boolean = this.BytesToInt16(this.SubArray(table, 6, 2));
                hhea.@break = this.BytesToInt16(this.SubArray(table, 8, 2));
                hhea.ko = this.BytesToUInt16(this.SubArray(table, 10, 2));
                hhea.@byte = this.BytesToInt16(this.SubArray(table, 12, 2));
                hhea.byvalue = this.BytesToInt16(this.SubArray(table, 14, 2));
                hhea.@case = this.BytesToInt16(this.SubArray(table, 16, 2));
                hhea.kp = this.BytesToInt16(this.SubArray(table, 18, 2));
                hhea.@char = this.BytesToInt16(this.SubArray(table, 20, 2));
                hhea.kq = this.BytesToUInt16(this.SubArray(table, 34, 2));
            }

            return hhea;
        }

        /// <summary>
        /// Gets the OS/2 Table values for this file.
        /// </summary>
        /// <param name="br">The reader over the font file, or null to read through GDI.</param>
        /// <param name="emSize">The units per em of the font.</param>
        internal byvalue ReadOS2Table(BinaryReader br, int emSize)
        {
            // Both paths read the table at the same offsets: the file path walks them in sequence,
            // and the GDI path indexes them directly. The two halves must be changed together.
            byvalue os2 = new byvalue();
            if (br != null)
            {
                global::@class.@break detail = (global::@class.@break)this.tableDirectory["OS/2"];
                if (detail == null)
                {
                    throw new Exception("Invalid font file: " + this.fontFileName + ". Table 'os/2' does not exist.");
                }

                // The version at offset 0 decides which trailing fields exist. Above 0 adds the
                // two 32-bit values at 78 and 82; above 1 adds the values at 86 and 88.
                br.BaseStream.Seek(detail.@abstract, SeekOrigin.Begin);
                int version = this.BytesToUInt16(br.ReadBytes(2));
                os2.@abstract = this.BytesToInt16(br.ReadBytes(2)); // xAvgCharWidth.
                os2.kr = this.BytesToUInt16(br.ReadBytes(2)); // usWeightClass.
                os2.boolean = this.BytesToUInt16(br.ReadBytes(2)); // usWidthClass.
                os2.ks = this.BytesToInt16(br.ReadBytes(2)); // fsType.
                os2.@break = this.BytesToInt16(br.ReadBytes(2));
                os2.@byte = this.BytesToInt16(br.ReadBytes(2));
                os2.kt = this.BytesToInt16(br.ReadBytes(2));
                os2.@case = this.BytesToInt16(br.ReadBytes(2));
                os2.@catch = this.BytesToInt16(br.ReadBytes(2));
                os2.@char = this.BytesToInt16(br.ReadBytes(2));
                os2.@class = this.BytesToInt16(br.ReadBytes(2));
                os2.@const = this.BytesToInt16(br.ReadBytes(2));
                os2.@continue = this.BytesToInt16(br.ReadBytes(2));
                os2.@default = this.BytesToInt16(br.ReadBytes(2));
                os2.@do = this.BytesToInt16(br.ReadBytes(2));
                // The ten bytes at offset 32 are kept raw. The 16 bytes skipped next run from 42
                // to 57, so the next raw read starts at 58.
                os2.ku = br.ReadBytes(10);
                br.BaseStream.Seek(16, SeekOrigin.Current);
                os2.kv = br.ReadBytes(4);
                os2.kw = this.BytesToUInt16(br.ReadBytes(2));
                os2.kx = this.BytesToUInt16(br.ReadBytes(2));
                os2.ky = this.BytesToUInt16(br.ReadBytes(2));
                os2.@double = this.BytesToInt16(br.ReadBytes(2));
                os2.@else = this.BytesToInt16(br.ReadBytes(2));
                os2.extends = this.BytesToInt16(br.ReadBytes(2));
                // Computed rather than read: os2.@double minus os2.@else plus os2.extends,
                // truncated to short. With 1854, -434 and 67 it gives 2355, which ReadFontInfo
                // scales for Leading.
                os2.final = (short)(os2.@double - os2.@else + os2.extends);
                os2.kz = this.BytesToUInt16(br.ReadBytes(2));
                os2.la = this.BytesToUInt16(br.ReadBytes(2));
                // Zeroed first, so a version 0 table still leaves them defined.
                os2.lb = 0;
                os2.lc = 0;
                if (version > 0)
                {
                    os2.lb = (int)this.BytesToInt32(br.ReadBytes(4));
                    os2.lc = (int)this.BytesToInt32(br.ReadBytes(4));
                }

                if (version > 1)
                {
                    // Version 2.
                    os2.ld = this.BytesToInt16(br.ReadBytes(2));
                    os2.le = this.BytesToInt16(br.ReadBytes(2));
                }
                else
                {
                    // Tables below version 2 have no value at 88, so the value is set to 0.7 of
                    // emSize. With 2048, the int cast drops the .6 and gives 1433.
                    os2.le = (int)(0.7 * emSize);
                }
            }
            else
            {
                byte[] table = this.GetFontTable("OS/2");
                // The version is read unsigned, so the comparisons below see a value of 0 or more.
                int version = this.BytesToUInt16(this.SubArray(table, 0, 2));
                os2.@abstract = this.BytesToInt16(this.SubArray(table, 2, 2)); // xAvgCharWidth.
                os2.kr = this.BytesToUInt16(this.SubArray(table, 4, 2)); // usWeightClass.
                os2.boolean = this.BytesToUInt16(this.SubArray(table, 6, 2)); // usWidthClass.
                os2.ks = this.BytesToInt16(this.SubArray(table, 8, 2)); // fsType.
                os2.@break = this.BytesToInt16(this.SubArray(table, 10, 2));
                os2.@byte = this.BytesToInt16(this.SubArray(table, 12, 2));
                os2.kt = this.BytesToInt16(this.SubArray(table, 14, 2));
                os2.@case = this.BytesToInt16(this.SubArray(table, 16, 2));
                os2.@catch = this.BytesToInt16(this.SubArray(table, 18, 2));
                os2.@char = this.BytesToInt16(this.SubArray(table, 20, 2));
                os2.@class = this.BytesToInt16(this.SubArray(table, 22, 2));
                os2.@const = this.BytesToInt16(this.SubArray(table, 24, 2));
                os2.@continue = this.BytesToInt16(this.SubArray(table, 26, 2));
                os2.@default = this.BytesToInt16(this.SubArray(table, 28, 2));
                os2.@do = this.BytesToInt16(this.SubArray(table, 30, 2));
                // Offset 58 here matches the 16-byte skip in the file path.
                os2.ku = this.SubArray(table, 32, 10);
                os2.kv = this.SubArray(table, 58, 4);
                os2.kw = this.BytesToUInt16(this.SubArray(table, 62, 2));
                os2.kx = this.BytesToUInt16(this.SubArray(table, 64, 2));
                os2.ky = this.BytesToUInt16(this.SubArray(table, 66, 2));
                os2.@double = this.BytesToInt16(this.SubArray(table, 68, 2));
                os2.@else = this.BytesToInt16(this.SubArray(table, 70, 2));
                os2.extends = this.BytesToInt16(this.SubArray(table, 72, 2));
                os2.final = (short)(os2.@double - os2.@else + os2.extends);
                os2.kz = this.BytesToUInt16(this.SubArray(table, 74, 2));
                os2.la = this.BytesToUInt16(this.SubArray(table, 76, 2));
                os2.lb = 0;
                os2.lc = 0;
                if (version > 0)
                {
                    os2.lb = (int)this.BytesToInt32(this.SubArray(table, 78, 4));
                    os2.lc = (int)this.BytesToInt32(this.SubArray(table, 82, 4));
                }

                if (version > 1)
                {
                    // Version 2.
                    os2.ld = this.BytesToInt16(this.SubArray(table, 86, 2));
                    os2.le = this.BytesToInt16(this.SubArray(table, 88, 2));
                }
                else
                {
                    os2.le = (int)(0.7 * emSize);
                }
            }

            return os2;
        }

        /// <summary>
        /// Gets the POST Table values for this file.
        /// </summary>
        /// <param name="br">The reader over the font file, or null to read through GDI.</param>
        /// <param name="itatangle">Receives the italic angle, or -9999 when the table is missing.</param>
        /// <param name="isFixedPitch">Receives whether the font is fixed pitch.</param>
        protected void ReadPostTable(BinaryReader br, ref float itatangle, ref bool isFixedPitch)
        {
            // Both paths read the 32-bit value at offset 4 and the 32-bit value at offset 12 of
            // the table. A missing table sets itatangle to -9999 and leaves isFixedPitch
            // unchanged.
            if (br != null)
            {
                global::@class.@break detail = (global::@class.@break)this.tableDirectory["post"];
                if (detail == null)
                {
                    itatangle = -9999.0f;
                    return;
                }

                br.BaseStream.Seek(detail.@abstract + 4, SeekOrigin.Begin); // Skip version number
                var mantissa = this.BytesToInt16(br.ReadBytes(2));
                int fraction = this.BytesToUInt16(br.ReadBytes(2));
                // The angle is 16.16 fixed point: a signed whole part plus an unsigned fraction
                // over 65536. Stored as FFF3 8000, it gives -13 + 0.5 = -12.5.
                itatangle = mantissa + fraction / 65536f;
                // The reader then sits on the flag at offset 12, and any nonzero value there
                // counts as fixed pitch.
                br.BaseStream.Seek(4, SeekOrigin.Current); // Skip Underline position,thickness.
                isFixedPitch = (this.BytesToInt32(br.ReadBytes(4)) != 0);
            }
            else
            {
                byte[] table = this.GetFontTable("post");
                if (table == null)
                {
                    itatangle = -9999.0f;
                    return;
                }

                var mantissa = this.BytesToInt16(this.SubArray(table, 4, 2));
                int fraction = this.BytesToUInt16(this.SubArray(table, 6, 2));
                itatangle = mantissa + fraction / 65536f;
                isFixedPitch = (this.BytesToInt32(this.SubArray(table, 12, 4)) != 0);
            }
        }

        /// <summary>
        /// Gets the Font Family name value for this file.
        /// </summary>
        protected string ReadFontName(BinaryReader br)
        {
            // Looks for the first name record with name ID 6, the PostScript name, whatever its
            // platform. Records are 12 bytes each starting at offset 6, and string offsets are
            // relative to the storage offset read at 4.
            if (br != null)
            {
                global::@class.@break detail = (global::@class.@break)this.tableDirectory["name"];
                if (detail == null)
                {
                    throw new PDFException("Invalid font file: " + this.fontFileName + ". Table 'name' does not exist.");
                }

                br.BaseStream.Seek(detail.@abstract + 2, SeekOrigin.Begin);
                int numNameRecords = this.BytesToUInt16(br.ReadBytes(2));
                int ofst = this.BytesToUInt16(br.ReadBytes(2));
                for (int i = 0; i < numNameRecords; i++)
                {
                    int platformId = this.BytesToUInt16(br.ReadBytes(2));
                    // The encoding and language IDs are read only to move past them.
                    this.BytesToUInt16(br.ReadBytes(2));
                    this.BytesToUInt16(br.ReadBytes(2));
                    int nameId = this.BytesToUInt16(br.ReadBytes(2));
                    int strLen = this.BytesToUInt16(br.ReadBytes(2));
                    int strOfst = this.BytesToUInt16(br.ReadBytes(2));
                    if (nameId == 6)
                    {
                        // The string lies at table start plus storage offset plus record offset.
                        // The loop returns right after this seek, so the moved reader never has to
                        // come back for the next record.
                        br.BaseStream.Seek(detail.@abstract + ofst + strOfst, SeekOrigin.Begin);
                        byte[] strBuf = br.ReadBytes(strLen);

                        string res;
                        if (platformId == 0 || platformId == 3)
                        {
                            // Platforms 0 and 3 store UTF-16 big-endian, so an even length is
                            // decoded two bytes per char. An odd length, or any other platform,
                            // falls back to ASCII, which turns bytes above 0x7F into '?'.
                            res = strLen % 2 == 0 ? BytesToUnicodeString(strBuf) : Encoding.ASCII.GetString(strBuf);
                        }
                        else
                        {
                            res = Encoding.ASCII.GetString(strBuf);
                        }

                        return res;
                    }
                }

                // Without a record with ID 6, the file name with its extension is returned, spaces
                // turned to hyphens: "My Font.ttf" gives "My-Font.ttf".
                FileInfo fi = new FileInfo(this.fontFileName);
                return fi.Name.Replace(' ', '-');
            }
            else
            {
                byte[] table = this.GetFontTable("name");

                int numNameRecords = this.BytesToUInt16(this.SubArray(table, 2, 2));
                int ofst = this.BytesToUInt16(this.SubArray(table, 4, 2));

                int recordSize = 12;

                for (int i = 0; i < numNameRecords; i++)
                {
                    // Record i starts at 6 + 12 * i, so its fields sit at 6, 8, 10, 12, 14 and 16
                    // plus 12 * i.
                    var platformId = this.BytesToUInt16(this.SubArray(table, 6 + recordSize * i, 2));
                    this.BytesToUInt16(this.SubArray(table, 8 + recordSize * i, 2));
                    this.BytesToUInt16(this.SubArray(table, 10 + recordSize * i, 2));
                    int nameId = this.BytesToUInt16(this.SubArray(table, 12 + recordSize * i, 2));
                    int strLen = this.BytesToUInt16(this.SubArray(table, 14 + recordSize * i, 2));
                    int strOfst = this.BytesToUInt16(this.SubArray(table, 16 + recordSize * i, 2));
                    if (nameId == 6)
                    {
                        byte[] strBuf = this.SubArray(table, ofst + strOfst, strLen);

                        string res;
                        if (platformId == 0 || platformId == 3)
                        {
                            res = strLen % 2 == 0 ? BytesToUnicodeString(strBuf) : Encoding.ASCII.GetString(strBuf);
                        }
                        else
                        {
                            res = Encoding.ASCII.GetString(strBuf);
                        }

                        return res;
                    }
                }

                // Without a record with ID 6, the GDI path uses the Font's name instead, so "Times
                // New Roman" becomes "Times-New-Roman".
                return this.gdiFont.Name.Replace(" ", "-");
            }
        }

        /// <summary>
        /// Gets the glyph widths.
        /// </summary>
        /// <param name="br">The reader over the font file, or null to read through GDI.</param>
        /// <param name="numGlyphs">The number of horizontal metrics.</param>
        /// <param name="emSize">The units per em of the font.</param>
        protected int[] ReadHorizontalMetrics(BinaryReader br, int numGlyphs, int emSize)
        {
            // Each metric entry is 4 bytes: an unsigned advance width followed by a signed side
            // bearing. Only the width is kept, scaled to thousandths of the em: 1229 * 1000 / 2048
            // gives 600.
            int[] ret = new int[numGlyphs];
            if (br != null)
            {
                global::@class.@break detail = (global::@class.@break)this.tableDirectory["hmtx"];
                if (detail == null)
                {
                    throw new PDFException("Invalid font file: " + this.fontFileName + ". Table 'hmtx' does not exist.");
                }

                br.BaseStream.Seek(detail.@abstract, SeekOrigin.Begin);

                for (int i = 0; i < numGlyphs; i++)
                {
                    ret[i] = this.BytesToUInt16(br.ReadBytes(2)) * 1000 / emSize;
                    // Reads past the side bearing so the next step lands on the next width.
                    br.ReadBytes(2);
                }
            }
            else
            {
                byte[] table = this.GetFontTable("hmtx");
                if (table == null)
                {
                    throw new PDFException("Invalid font: " + this.gdiFont.Name + ". Table 'hmtx' does not exist.");
                }

                for (int i = 0; i < numGlyphs; i++)
                {
                    // The GDI path takes entry i at i * 4, matching the 4-byte step of the file
                    // path. Asking for more entries than the table holds makes SubArray throw.
                    ret[i] = this.BytesToUInt16(this.SubArray(table, i * 4, 2)) * 1000 / emSize;
                }
            }
            return ret;
        }

        /// <summary>
        /// Gets the hmetrics table values.
        /// </summary>
        protected int GetGlyphWidth(int glyph)
        {
            // Negative ids and an empty width table give 0.
            if (glyph < 0 || this.glyphWidths.Length == 0)
            {
                return 0;
            }

            // Ids past the end take the last width, the rule hmtx uses for glyphs after its last
            // full entry: with three widths, id 10 returns glyphWidths[2].
            if (glyph >= this.glyphWidths.Length)
            {
                glyph = this.glyphWidths.Length - 1;
            }

            return this.glyphWidths[glyph];
        }

        /// <summary>
        /// Calculates the internal cmap tables.
        /// </summary>
        protected void ReadCMapTables(BinaryReader br)
        {
            // Picks two subtables from the encoding records and parses them into macCMap and
            // unicodeCMap. Each record is 8 bytes after the 4-byte header: platform, encoding, and
            // a 32-bit offset from the cmap start.
            if (br != null)
            {
                global::@class.@break detail = (global::@class.@break)this.tableDirectory["cmap"];
                if (detail == null)
                {
                    throw new Exception("Invalid font file: " + this.fontFileName + ". Table 'cmap' does not exist.");
                }

                br.BaseStream.Seek(detail.@abstract, SeekOrigin.Begin);
                br.BaseStream.Seek(2, SeekOrigin.Current); // Skip version.
                int numTables = this.BytesToUInt16(br.ReadBytes(2));
                // Reset before the scan, so any earlier value set through FontSpecific is replaced
                // by what this cmap declares.
                this.fontSpecific = false;
                int uniOfst = 0;
                int winOfst = 0;
                for (int i = 0; i < numTables; i++)
                {
                    int pltId = this.BytesToUInt16(br.ReadBytes(2));
                    int encId = this.BytesToUInt16(br.ReadBytes(2));
                    int ofst = this.BytesToInt32(br.ReadBytes(4));
                    if (pltId == 3 && encId == 0) // (MicroSoft, Symbol)
                    {
                        this.fontSpecific = true;
                        // A Symbol subtable claims uniOfst only if nothing has before it, while a
                        // (Macintosh, Roman) record below always overwrites it. So when both
                        // exist, the Macintosh one is parsed whatever their order.
                        if (uniOfst == 0)
                        {
                            uniOfst = ofst;
                        }
                    }
                    else if (pltId == 3 && encId == 1) // (MicroSoft, Unicode)
                    {
                        // If several (Microsoft, Unicode) records exist, the last one is used.
                        winOfst = ofst;
                    }

                    if (pltId == 1 && encId == 0) // (Macintosh, Roman)
                    {
                        uniOfst = ofst;
                    }
                }

                // Process encodings.
                if (uniOfst > 0)
                {
                    // The offsets are relative to the cmap table, so the seek adds the table
                    // offset. The parser gets the reader just past the format field.
                    br.BaseStream.Seek(detail.@abstract + uniOfst, SeekOrigin.Begin);
                    var fmt = this.BytesToUInt16(br.ReadBytes(2));
                    // Only formats 0, 4 and 6 are handled. Any other format leaves macCMap null,
                    // and GetGlyph then finds nothing for a symbol font.
                    switch (fmt)
                    {
                        case 0:
                            this.macCMap = this.ParseCMapFormat0(br, null, 0);
                            break;
                        case 4:
                            this.macCMap = this.ParseCMapFormat4(br, null, 0);
                            break;
                        case 6:
                            this.macCMap = this.ParseCMapFormat6(br, null, 0);
                            break;
                    }
                }

                if (winOfst > 0)
                {
                    br.BaseStream.Seek(detail.@abstract + winOfst, SeekOrigin.Begin);
                    int fmt = this.BytesToUInt16(br.ReadBytes(2));
                    // Only format 4 is read for the Unicode subtable. Any other format leaves
                    // unicodeCMap null, and GetGlyph then returns null for every character of a
                    // non-symbol font.
                    if (fmt == 4)
                    {
                        this.unicodeCMap = this.ParseCMapFormat4(br, null, 0);
                    }
                }
            }
            else
            {
                byte[] table = this.GetFontTable("cmap");
                if (table == null)
                {
                    throw new Exception("Invalid font file: " + this.fontFileName + ". Table 'cmap' does not exist.");
                }

                // The buffer path reads the same header and the 8-byte records at 4 + 8 * i. It
                // passes offset + 2 to the parsers, which never read the format field themselves.
                int numTables = this.BytesToUInt16(this.SubArray(table, 2, 2));
                this.fontSpecific = false;
                int uniOfst = 0;
                int winOfst = 0;

                int recordSize = 8;

                for (int i = 0; i < numTables; i++)
                {
                    var platformID = this.BytesToUInt16(this.SubArray(table, 4 + recordSize * i, 2));
                    var encodingID = this.BytesToUInt16(this.SubArray(table, 6 + recordSize * i, 2));
                    int ofst = this.BytesToInt32(this.SubArray(table, 8 + recordSize * i, 4));
                    if (platformID == 3 && encodingID == 0) // (MicroSoft, Symbol)
                    {
                        this.fontSpecific = true;
                        if (uniOfst == 0)
                        {
                            uniOfst = ofst;
                        }
                    }
                    else if (platformID == 3 && encodingID == 1) // (MicroSoft, Unicode)
                    {
                        winOfst = ofst;
                    }

                    if (platformID == 1 && encodingID == 0) // (Macintosh, Roman)
                    {
                        uniOfst = ofst;
                    }
                }

                // Process encodings.
                if (uniOfst > 0)
                {
                    var fmt = this.BytesToUInt16(this.SubArray(table, uniOfst, 2));
                    switch (fmt)
                    {
                        case 0:
                            this.macCMap = this.ParseCMapFormat0(null, table, uniOfst + 2);
                            break;
                        case 4:
                            this.macCMap = this.ParseCMapFormat4(null, table, uniOfst + 2);
                            break;
                        case 6:
                            this.macCMap = this.ParseCMapFormat6(null, table, uniOfst + 2);
                            break;
                    }
                }

                if (winOfst > 0)
                {
                    int fmt = this.BytesToUInt16(this.SubArray(table, winOfst, 2));
                    if (fmt == 4)
                    {
                        this.unicodeCMap = this.ParseCMapFormat4(null, table, winOfst + 2);
                    }
                }
            }
        }

        /// <summary>
        /// Parses Encoding table (0), returning data in Hashtable.
        /// </summary>
        /// <param name="br">The reader positioned after the format field, or null to use the buffer.</param>
        /// <param name="buf">The cmap table data.</param>
        /// <param name="from">The offset after the format field in the buffer.</param>
        internal Hashtable ParseCMapFormat0(BinaryReader br, byte[] buf, int from)
        {
            // Keys are the character codes as decimal strings, "0" to "255", because GetGlyph
            // looks entries up by charIndex.ToString(). Each value holds the glyph id in @abstract
            // and its width from GetGlyphWidth in boolean.
            Hashtable hs = new Hashtable();
            if (br != null)
            {
                // Skips the length and language fields, leaving the reader on the 256 one-byte
                // glyph ids.
                br.BaseStream.Seek(4, SeekOrigin.Current); // Skip len, ver.
                for (int i = 0; i < 256; i++)
                {
                    global::@abstract.byvalue bv = new global::@abstract.byvalue();
                    bv.@abstract = br.ReadByte();
                    bv.boolean = this.GetGlyphWidth(bv.@abstract);
                    hs.Add(i.ToString(), bv);
                }
            }
            else
            {
                // The buffer path skips the same two fields, then reads byte i at from + i.
                from = from + 4;
                for (int i = 0; i < 256; i++)
                {
                    global::@abstract.byvalue vr = new global::@abstract.byvalue();
                    byte[] glyphByte = this.SubArray(buf, from + i, 1);
                    vr.@abstract = glyphByte[0];
                    vr.boolean = this.GetGlyphWidth(vr.@abstract);
                    hs.Add(i.ToString(), vr);
                }
            }
            return hs;
        }

        /// <summary>
        /// Parses Microsoft table (4), returning data in Hashtable.
        /// The format field has already been read.
        /// </summary>
        /// <param name="br">The reader positioned after the format field, or null to use the buffer.</param>
        /// <param name="buf">The cmap table data.</param>
        /// <param name="from">The offset after the format field in the buffer.</param>
        internal Hashtable ParseCMapFormat4(BinaryReader br, byte[] buf, int from)
        {
            // Format 4 maps ranges of codes. It has segCount segments, each with an end code,
            // start code, delta and range offset held in parallel arrays, followed by the glyph id
            // array that the range offsets point into.
            Hashtable hs = new Hashtable();
            if (br != null) // Using file.
            {
                // The length field sizes the glyph id array below. The 2 bytes skipped after it
                // are the language field.
                int len = this.BytesToUInt16(br.ReadBytes(2));
                br.BaseStream.Seek(2, SeekOrigin.Current);
                // The stored value is twice the segment count, hence the halving.
                int segCount = this.BytesToUInt16(br.ReadBytes(2)) / 2;
                // Skip searchRange, entrySelector, rangeShift.
                br.BaseStream.Seek(6, SeekOrigin.Current);
                // Get end points;
                int[] endPoints = new int[segCount];
                int endIdx;
                for (endIdx = 0; endIdx < segCount; endIdx++)
                {
                    endPoints[endIdx] = this.BytesToUInt16(br.ReadBytes(2));
                }

                // Get start points
                br.BaseStream.Seek(2, SeekOrigin.Current);
                // The 2 bytes skipped just before are the reserved pad between the end and start
                // arrays.
                int[] startPoints = new int[segCount];
                int startIdx;
                for (startIdx = 0; startIdx < segCount; startIdx++)
                {
                    startPoints[startIdx] = this.BytesToUInt16(br.ReadBytes(2));
                }

                int[] delta = new int[segCount];
                int deltaIdx;
                for (deltaIdx = 0; deltaIdx < segCount; deltaIdx++)
                {
                    // Deltas are read unsigned. The & 0xFFFF below makes each sum wrap modulo
                    // 65536, so a stored 0xFFE3 acts as -29.
                    delta[deltaIdx] = this.BytesToUInt16(br.ReadBytes(2));
                }

                int[] idRangeOfst = new int[segCount];
                int rangeIdx;
                for (rangeIdx = 0; rangeIdx < segCount; rangeIdx++)
                {
                    idRangeOfst[rangeIdx] = this.BytesToUInt16(br.ReadBytes(2));
                }

                // Extract Glyph Ids.
                int[] gids = new int[Math.Max(0, len / 2 - 8 - segCount * 4)];
                // The glyph id array fills the rest of the subtable after a 16-byte header (seven
                // fields plus the pad, 8 words) and four arrays of segCount words. With length 64
                // and 4 segments, 64 / 2 - 8 - 16 leaves 8 ids, and Math.Max keeps a short length
                // from giving a negative size.
                for (int k = 0; k < gids.Length; k++)
                {
                    gids[k] = this.BytesToUInt16(br.ReadBytes(2));
                }

                for (int j = 0; j < segCount; j++)
                {
                    // Every code from start to end is mapped except 0xFFFF, which the condition
                    // stops at, so a segment ending at 0xFFFF maps nothing for that code.
                    for (int i = startPoints[j]; i <= endPoints[j] &&
                        i != 0xFFFF; i++)
                    {
                        int g;
                        if (idRangeOfst[j] == 0)
                        {
                            // A zero range offset means the glyph is the code plus delta. Since +
                            // binds tighter than &, the sum is masked: code 65 with delta 0xFFE3
                            // gives 65572 & 0xFFFF = 36.
                            g = i + delta[j] & 0xFFFF;
                        }
                        else
                        {
                            // The range offset counts bytes from this segment's own slot in the
                            // range offset array, which lies segCount - j words before the glyph
                            // id array. As an index into gids that is j + offset / 2 - segCount +
                            // (code - start): for segCount 4, j 1, offset 6 and the third code of
                            // the segment, 1 + 3 - 4 + 2 = 2.
                            int gidIdx = j + idRangeOfst[j] / 2 -
                                segCount + i - startPoints[j];
                            if (gidIdx >= 0 && gidIdx < gids.Length)
                            {
                                g = gids[gidIdx] + delta[j] & 0xFFFF;
                            }
                            else
                            {
                                // An index outside the glyph id array maps the code to glyph 0.
                                g = 0;
                            }
                        }

                        global::@abstract.byvalue tg = new global::@abstract.byvalue();
                        tg.@abstract = g;
                        tg.boolean = this.GetGlyphWidth(tg.@abstract);
                        // The indexer, unlike Add, lets a later segment overwrite a code already
                        // mapped.
                        hs[i.ToString()] = tg;
                    }
                }
            }
            else
            {
                // Using buf.
                int len = this.BytesToUInt16(this.SubArray(buf, from, 2));
                // The buffer path moves from forward by hand. from starts just after the format
                // field, so it first holds the length, and +4 skips length and language to reach
                // the doubled segment count.
                from = from + 4;
                int segCount = this.BytesToUInt16(this.SubArray(buf, from, 2)) / 2;
                from = from + 2;

                from = from + 6; // Skip searchRange, entrySelector, rangeShift.

                int[] endPoints = new int[segCount];
                int endIdx;
                for (endIdx = 0; endIdx < segCount; endIdx++)
                {
                    endPoints[endIdx] = this.BytesToUInt16(this.SubArray(buf, from, 2));
                    from = from + 2;
                }

                // The same reserved pad as in the file path.
                from = from + 2; // Skip 0 Pad.
                int[] startPoints = new int[segCount];
                int startIdx;
                for (startIdx = 0; startIdx < segCount; startIdx++)
                {
                    startPoints[startIdx] = this.BytesToUInt16(this.SubArray(buf, from, 2));
                    from = from + 2;
                }

                int[] delta = new int[segCount];
                int deltaIdx;
                for (deltaIdx = 0; deltaIdx < segCount; deltaIdx++)
                {
                    delta[deltaIdx] = this.BytesToUInt16(this.SubArray(buf, from, 2));
                    from = from + 2;
                }

                int[] idRangeOfst = new int[segCount];
                int rangeIdx;
                for (rangeIdx = 0; rangeIdx < segCount; rangeIdx++)
                {
                    idRangeOfst[rangeIdx] = this.BytesToUInt16(this.SubArray(buf, from, 2));
                    from = from + 2;
                }

                // Extract Glyph Ids.
                int[] gids = new int[Math.Max(0, len / 2 - 8 - segCount * 4)];
                for (int k = 0; k < gids.Length; k++)
                {
                    gids[k] = this.BytesToUInt16(this.SubArray(buf, from, 2));
                    from = from + 2;
                }

                // From here the buffer path maps codes exactly as the file path does, so the two
                // halves must be kept in step.
                for (int j = 0; j < segCount; j++)
                {
                    for (int i = startPoints[j]; i <= endPoints[j] &&
                        i != 0xFFFF; i++)
                    {
                        int g;
                        if (idRangeOfst[j] == 0)
                        {
                            g = i + delta[j] & 0xFFFF;
                        }
                        else
                        {
                            int gidIdx = j + idRangeOfst[j] / 2 -
                                segCount + i - startPoints[j];
                            if (gidIdx >= 0 && gidIdx < gids.Length)
                            {
                                g = gids[gidIdx] + delta[j] & 0xFFFF;
                            }
                            else
                            {
                                g = 0;
                            }
                        }

                        global::@abstract.byvalue tg = new global::@abstract.byvalue();
                        tg.@abstract = g;
                        tg.boolean = this.GetGlyphWidth(tg.@abstract);
                        hs[i.ToString()] = tg;
                    }
                }
            }
            return hs;
        }

        /// <summary>
        /// Parses Microsoft table (6), returning data in Hashtable.
        /// The format field has already been read.
        /// </summary>
        /// <param name="br">The reader positioned after the format field, or null to use the buffer.</param>
        /// <param name="buf">The cmap table data.</param>
        /// <param name="from">The offset after the format field in the buffer.</param>
        internal Hashtable ParseCMapFormat6(BinaryReader br, byte[] buf, int from)
        {
            // Format 6 is one dense range. After length and language come the first code and the
            // entry count, then one 16-bit glyph id per code; with first code 32, entry 0 is
            // stored under "32".
            Hashtable hs = new Hashtable();
            if (br != null) // Using file.
            {
                br.BaseStream.Seek(4, SeekOrigin.Current); // Skip len, ver.
                int fc = this.BytesToUInt16(br.ReadBytes(2));
                int ec = this.BytesToUInt16(br.ReadBytes(2));
                for (int i = 0; i < ec; i++)
                {
                    global::@abstract.byvalue bv = new global::@abstract.byvalue();
                    bv.@abstract = this.BytesToUInt16(br.ReadBytes(2));
                    bv.boolean = this.GetGlyphWidth(bv.@abstract);
                    // Add throws on a repeated key, but the keys i + fc are all distinct.
                    hs.Add((i + fc).ToString(), bv);
                }
            }
            else
            {
                from = from + 4;
                int fc = this.BytesToUInt16(this.SubArray(buf, from, 2));
                from = from + 2;
                int ec = this.BytesToUInt16(this.SubArray(buf, from, 2));
                from = from + 2;
                for (int i = 0; i < ec; i++)
                {
                    global::@abstract.byvalue vr = new global::@abstract.byvalue();
                    vr.@abstract = this.BytesToUInt16(this.SubArray(buf, from, 2));
                    from = from + 2;
                    vr.boolean = this.GetGlyphWidth(vr.@abstract);
                    hs.Add((i + fc).ToString(), vr);
                }
            }
            return hs;
        }

        #region Parse widths.

        /// <summary>
        /// Computes the widths of the 256 single-byte character codes.
        /// </summary>
        protected int[] ComputeCharWidths()
        {
            // Widths are given for the 256 single-byte codes, in the same thousandths of the em as
            // glyphWidths, and come from the width stored in each cmap entry.
            int[] rt = new int[256];
            winAnsiChars = new char[256];

            // Symbol fonts look each byte up directly through GetGlyph, and winAnsiChars stays all
            // zero chars. The other methods read winAnsiChars only when the font is not a symbol
            // font, so those zeros are never read.
            if (fontSpecific)
            {
                for (int c = 0; c < 256; c++)
                {
                    global::@abstract.byvalue vr = this.GetGlyph(c);
                    rt[c] = vr == null ? 0 : vr.boolean;
                }
            }
            else
            {
                byte[] bc = new byte[1];
                for (int c = 0; c < 256; c++)
                {
                    bc[0] = (byte)c;
                    // Each byte is decoded as windows-1252 so its width comes from the Unicode
                    // cmap entry of the matching character; byte 0x80, for instance, looks up
                    // U+20AC. The encoding is fetched again for every byte.
                    string ch = System.Text.Encoding.GetEncoding("windows-1252").GetString(bc);
                    char uc;
                    if (ch.Length > 0)
                    {
                        uc = ch[0];
                    }
                    else
                    {
                        // An empty decode result is recorded as '?'.
                        uc = '?';
                    }
                    // winAnsiChars keeps the byte-to-Unicode table that MapGlyphsToChars,
                    // GetWidthsArray and ConvertToGlyphString use for non-Unicode text.
                    winAnsiChars[c] = uc;
                    global::@abstract.byvalue vr = this.GetGlyph((int)uc);
                    if (vr != null)
                    {
                        rt[c] = vr.boolean;
                    }
                    else
                    {
                        // A character the font does not map gets the width of the space glyph, or
                        // 0 if the space is missing too.
                        vr = this.GetGlyph((int)' ');
                        rt[c] = vr == null ? 0 : vr.boolean;
                    }
                }
            }
            return rt;
        }

        #endregion Parse widths.

        /// <summary>
        /// Maps the glyph ids of the used characters back to their char indexes using the cmap tables.
        /// </summary>
        /// <param name="activeCMap">The used characters, keyed by char index.</param>
        /// <param name="isUnic">Whether the text is Unicode.</param>
        internal Hashtable MapGlyphsToChars(Hashtable activeCMap, bool isUnic)
        {
            // Inverts the lookup: the result maps each glyph id, boxed from @abstract, to the char
            // index that produced it. If two chars share one glyph, only the later one in
            // enumeration order is kept.
            Hashtable newCMap = new Hashtable();
            IDictionaryEnumerator de = activeCMap.GetEnumerator();
            while (de.MoveNext())
            {
                DictionaryEntry entry = (DictionaryEntry)de.Current;
                // The keys of activeCMap must be boxed ints; any other key type makes this cast
                // throw InvalidCastException.
                int charIndex = (int)entry.Key;

                global::@abstract.byvalue ipv;
                if (fontSpecific || isUnic)
                {
                    // Symbol fonts and Unicode text look the char index up directly.
                    ipv = this.GetGlyph(charIndex);
                }
                else
                {
                    // Otherwise the index is a windows-1252 byte that goes through winAnsiChars
                    // first, so an index of 256 or more cannot be translated and throws.
                    if (charIndex >= winAnsiChars.Length)
                    {
                        throw new Exception("The text uses Unicode characters, but the font was not declared Unicode.");
                    }

                    ipv = this.GetGlyph((int)winAnsiChars[charIndex]);
                }

                // Chars without a glyph are left out of the result.
                if (ipv != null)
                {
                    newCMap[ipv.@abstract] = charIndex;
                }
            }
            return newCMap;
        }

        /// <summary>
        /// Returns a string containing W field contents in required format: "0 [120 122 234 32] "
        /// </summary>
        /// <param name="activeCMap">The used characters, keyed by char index.</param>
        /// <param name="isUnic">Whether the text is Unicode.</param>
        internal string GetWidthsArray(Hashtable activeCMap, bool isUnic)
        {
            // Each mapped char adds its glyph id and its width in brackets, all inside one outer
            // pair: glyphs 36 and 37 with widths 600 and 667 give "[36 [600] 37 [667] ]". Entries
            // follow the Hashtable's enumeration order, which is not sorted.
            StringBuilder gs = new StringBuilder("[");
            IDictionaryEnumerator de = activeCMap.GetEnumerator();
            while (de.MoveNext())
            {
                DictionaryEntry entry = (DictionaryEntry)de.Current;
                int charIndex = (int)entry.Key;

                global::@abstract.byvalue ipv;
                if (fontSpecific || isUnic)
                {
                    ipv = this.GetGlyph(charIndex);
                }
                else
                {
                    // Here the index goes into winAnsiChars without a range check, so on this
                    // branch every key must be below 256.
                    ipv = this.GetGlyph((int)winAnsiChars[charIndex]);
                }

                if (ipv != null)
                {
                    // Chars with no glyph add nothing.
                    gs.AppendFormat("{0} [{1}] ", ipv.@abstract, ipv.boolean);
                }
            }
            gs.Append("]");
            return gs.ToString();
        }

        /// <summary>
        /// Converts a string into a string of glyph ids using the winCMap or uniCMAP tables.
        /// </summary>
        /// <param name="s">The text to convert.</param>
        /// <param name="isUnic">Whether the text is Unicode.</param>
        internal string ConvertToGlyphString(string s, bool isUnic)
        {
            // Each input char becomes one output char whose code is the glyph id, so glyph 36
            // comes out as U+0024.
            StringBuilder result = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                global::@abstract.byvalue ipv;
                if (fontSpecific || isUnic)
                {
                    ipv = this.GetGlyph((int)s[i]);
                }
                else
                {
                    // On this branch each char code indexes winAnsiChars directly, so s must hold
                    // only codes below 256 or the index throws IndexOutOfRangeException.
                    ipv = this.GetGlyph((int)winAnsiChars[(int)s[i]]);
                }

                if (ipv != null)
                {
                    result.Append((char)ipv.@abstract);
                }
                else
                {
                    // A char with no glyph becomes a space character, code 32, in the output.
                    result.Append(" ");
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Gets the glyph entry for a char index from the Unicode or the Macintosh cmap.
        /// </summary>
        internal global::@abstract.byvalue GetGlyph(int charIndex)
        {
            // Non-symbol fonts use only unicodeCMap. If that map was never built, the result is
            // null even when macCMap exists.
            if (!fontSpecific && this.unicodeCMap != null)
            {
                return (global::@abstract.byvalue)this.unicodeCMap[charIndex.ToString()];
            }
            else if (fontSpecific && this.macCMap != null)
            {
                // Symbol fonts try the code itself and then, for codes below 256, the same code
                // moved into the 0xF000 range used by Symbol-encoded cmaps: 0x41 tries "65" and
                // then "61505".
                return (global::@abstract.byvalue)(this.macCMap[charIndex.ToString()] ?? (charIndex < 256 ? this.macCMap[(0xF000 + charIndex).ToString()] : null));
            }
            // A symbol font without macCMap also ends here.
            return null;
        }
    }
}
