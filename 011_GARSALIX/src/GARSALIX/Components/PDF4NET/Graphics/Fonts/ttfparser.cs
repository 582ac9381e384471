using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Text;



namespace GARSALIX.Components.PDF4NET.Graphics.Fonts
{
	/// <summary>
	/// Reads the tables of a TrueType or OpenType font, either from a font file
	/// or from an installed font through GDI.
	/// </summary>
	internal class TtfParser
	{
		#region Private fields
		private Font font;
		private string fileName;
		private Hashtable tables;
		private Hashtable symbolGlyphs;
		private Hashtable cmapGlyphs;

		private int[] glyphWidths;

		private char[] unicodeMap;

		private bool isSymbol;

		private IntPtr hFont = IntPtr.Zero;

		#endregion

		#region Constructor
		internal TtfParser(string fileName)
		{
			this.fileName = fileName;
			this.font = null;
		}

		internal TtfParser(Font font)
		{
			this.font = font;
			this.fileName = "";
		}
		#endregion

		#region .NET windows GDI dll import
		[DllImport("gdi32.dll")]public static extern IntPtr CreateDC(string lpszDriver, string  lpszDevice, string lpszOutput,IntPtr lpInitData);
		[DllImport("gdi32.dll")]
		public static extern int DeleteDC(IntPtr hdc);
		[DllImport("gdi32.dll")]
		public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);
		[DllImport("gdi32.dll")]
		public static extern uint GetFontData(IntPtr hdc, uint dwTable, uint dwOffset, [In, Out] byte[] lpvBuffer, uint cbData);
		[DllImport("kernel32.dll")]
		public static extern uint GetLastError();
		#endregion

		#region Font property
		
		internal Font Font
		{
			get
			{ 
				return font;
			}
		}

		#endregion

		#region Subset property
		internal bool Subset
		{
			// Setting this changes isSymbol, which switches every later lookup between the Unicode
			// and symbol cmap tables.
			get{ return isSymbol;}
			set{isSymbol = value;}
		}
		#endregion

		#region Reordering Methods

		internal int ConvertFromBytes(byte[] b)
		{
			// The four bytes are read big-endian into a signed int. A first byte of 0x80 or above
			// gives a negative result.
			return (b[0] << 24) + (b[1] << 16) + (b[2] << 8) + b[3];
		}

		internal Int16 ReadInt16BigEndian(byte[] b)
		{
			return (Int16)((b[0] << 8) + b[1]);
		}

		internal UInt16 ReadUInt16BigEndian(byte[] b) 
		{
			return (UInt16)((b[0] << 8) + b[1]);
		}

		internal string ReadUnicodeString(byte[] b)
		{
			int str_l = b.Length / 2;
			StringBuilder builder = new StringBuilder(b.Length);
			for (int i = 0; i < str_l; i++)
			{
				// Each pair of bytes is one big-endian UTF-16 code unit. An odd trailing byte is
				// ignored.
				char c = (char)((b[2 * i] << 8) + b[2 * i + 1]);
				builder.Append(c);
			}
			return builder.ToString();
		}

		#endregion

		#region Data Extration Helpers
		/// <summary>
		/// Open font file
		/// </summary>
		/// <returns></returns>
		internal Stream GetFontStream()
		{
			if(font == null)
			{
				// The extension check is case-insensitive, and it runs before any attempt to open
				// the file.
				if(!fileName.ToLower().EndsWith(".ttf") && !fileName.ToLower().EndsWith(".otf"))
				{
					throw new Exception("The '" + fileName + "' file is not a TTF or OTF file.");
				}
				try
				{
					// FileShare.Read lets other readers open the same font while it is being
					// parsed.
					FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
					return fs;
				}
				catch (Exception e)
				{
					throw new Exception("Can not open file '" + fileName + "' for reading. Error: " + e.Message);
				}
			}
			else // If system font
			{
				IntPtr hDC = CreateDC("DISPLAY", null, null, IntPtr.Zero); // Get display hardware image
				IntPtr hFont = font.ToHfont(); // Convert font handle
				SelectObject(hDC, hFont); // Select font into input hardware image
				// Called with a null buffer and table 0, GetFontData returns the size of the whole
				// font file without copying anything.
				uint _fsize = GetFontData(hDC, 0, 0, null, 0); // Get font buffer size, not load font into hDC
				byte[] buffer = new byte[_fsize + 1]; // Create a buffer

				GetFontData(hDC, 0, 0, buffer, _fsize); // Get type metric data of font with Window API provided, load font data into hDC
				DeleteDC(hDC);
				// The stream is writable and exposes its buffer, so callers can reach the raw
				// bytes through GetBuffer.
				MemoryStream stream = new MemoryStream(buffer, 0, buffer.Length, true, true);
				return stream;
			}
		}

		/// <summary>
		/// Convert table name to UInt32 value.  First letter is LSB.
		/// </summary>
		/// <param name="tableName"></param>
		/// <returns></returns>
		private uint GetTableNumber(string tableName)
		{
			// GetFontData expects the tag with its first letter in the low byte, so the bytes are
			// packed in reverse order. The name must be at least 4 ASCII characters, so "CFF "
			// keeps its trailing space.
			byte[] byteString = Encoding.ASCII.GetBytes(tableName);
			return ((uint)byteString[3] << 24 |
				(uint)byteString[2] << 16 |
				(uint)byteString[1] <<  8 |
				(uint)byteString[0]);
		}

		private byte[] GetChunkBuffer(byte[] tableBuffer, int offset, int length)
		{
			// This throws if offset + length runs past tableBuffer, so a truncated table fails
			// here rather than returning partial data.
			byte[] chunk = new byte[(uint) length];
			Array.Copy(tableBuffer, offset, chunk, 0, length);
			return chunk;
		}

		private byte[] GetTableBuffer(string tableName)
		{
			uint nTable = GetTableNumber(tableName);
			// Get data from sepcified table, not load font into hDC, just read
			uint fsize = GetFontData(hFont, nTable, 0, null, 0);

			// GetFontData returns 0xFFFFFFFF (GDI_ERROR) when the table is missing. Callers get
			// null and must check for it.
			if (fsize != 0xFFFFFFFF) // 0xFFFFFFFF: the table does not exist
			{
				byte[] buffer = new byte[(uint)fsize];
				GetFontData(hFont, nTable, 0, buffer, fsize);
				return buffer;
			}
			return null;
		}
		#endregion

		#region Read True Type Font Main
		/// <summary>
		/// Extract font info from the font file or the installed font
		/// </summary>
		internal global::boolean.FontInfo ParseFont()
		{
			BinaryReader br = null;
			
			// Read font only through Stream when fontname is .ttf or .otf
			if(font == null)
			{
				br = new BinaryReader(GetFontStream(), Encoding.ASCII);
			}
			else //Get Windows system font
			{
				// hFont holds a device context here, not a font handle. GetTableBuffer passes it
				// to GetFontData, so it must be set before any table is read on the system-font
				// path. It is deleted at the end of ParseFont.
				hFont = CreateDC("DISPLAY", null, null, IntPtr.Zero); // Get display hardware image
				IntPtr hfont = font.ToHfont(); // Convert font handle
				SelectObject(hFont, hfont); // Select font into input hardware image
			}

			// With no stream there is no tag to read, so the system-font path is given the
			// TrueType tag and always passes the check below.
			int formatTag = 0x00010000;
			if(br != null)
			{
				formatTag = ConvertFromBytes(br.ReadBytes(4));
			}

			// formatTag should be 0x00010000 or 'OTTO'
			if(formatTag != 0x00010000 && formatTag != 0x4f54544f)
			{
				throw new Exception("The '" + fileName + "' file is not a valid TTF/OTF font.");
			}

			global::boolean.FontInfo fi = new global::boolean.FontInfo();
			// The 4-byte format tag has already been consumed, so the stream sits at numTables,
			// which is where this reader expects to start.
			this.ReadTableDirectDirectory(br);
			// Read the name table.
			fi.fontName = this.ReadFontName(br);
			// Read the head table.
			global::@break.HeadTable head = ReadHeadTable(br);
			// Read the hhea table.
			HorizontalHeader hhea = ReadHheaTable(br);
			// Read the OS/2 table.
			global::@catch.WindowsMetrics os2 = ReadWindowsMetrics(br, head.Checksum);
			// Read the post table.
			float italicAngle = 0;
			bool isFixedPitch = false;
			this.ReadPostalScript(br, ref italicAngle, ref isFixedPitch);

			// -9999 is the value ReadPostalScript sets when there is no 'post' table. In that case
			// the angle comes from the atan2 of hhea.caretSlopeRun and hhea.Reserved, converted to
			// degrees and negated.
			if(italicAngle == -9999)
			{
				italicAngle = -(float)(Math.Atan2((double)hhea.caretSlopeRun, (double)hhea.Reserved) * 180 / Math.PI);
			}

			// Widths must be read before ReadCMAP, because every cmap reader calls
			// GetFontGlyphWidth while it builds its entries. hhea.Checksum gives the number of
			// hmtx entries, and head.Checksum gives the units-per-em divisor.
			glyphWidths = this.ReadGlyphWidthTable(br, hhea.Checksum, head.Checksum);
			
			// Read the cmap table.
			this.ReadCMAP(br);

			// Initialize FontInfo fields.
			fi.isFixedPitch =  isFixedPitch;
			fi.italicAngle =  italicAngle;
			fi.isSymbol = isSymbol;
			fi.macStyle = head.DataOffset;
			// Note: All metrics must be converted to 1000 unit per EM ratio
			fi.ascent =  (float)(os2.typoAscender * 1000 / head.Checksum);
			fi.capHeight =  (float)(os2.Total * 1000 / head.Checksum);
			fi.descent = (float)(os2.typoDescender * 1000 / head.Checksum);
			fi.lineHeight =  (float)(os2.lineHeight * 1000 / head.Checksum);
			fi.boundingBox =  new global::@catch.BoundingBox((float)(head.NumTables * 1000 / head.Checksum), 
				(float)(head.SearchRange * 1000/ head.Checksum), (float)(head.xMax * 1000 / head.Checksum), (float)(head.yMax * 1000 / head.Checksum));
			fi.stemV = 80;
			
			// This depends on isSymbol and on the cmap tables, so it must stay after ReadCMAP.
			fi.widths = this.GetCharWidths(); // Widths of the char codes 0..255

			if(br != null)
			{
				fi.hasCff = tables["CFF "] != null;
			}
			else 
			{	// If system font
				byte [] fontBuffer = GetTableBuffer("CFF ");
				fi.hasCff = fontBuffer != null;
			}

			// close the file and release all resources
			if(br != null)
			{
				br.Close();
			}
			if(hFont != IntPtr.Zero)
			{
				DeleteDC(hFont);
			}

			return fi;
		}

		/// <summary>
		/// Read the extension Font Table Directory.
		/// </summary>
		protected void ReadTableDirectDirectory(BinaryReader br)
		{
			// System fonts leave 'tables' null. Every file-path reader below must therefore stay
			// inside its br != null branch.
			if(br == null) return; // If system font, than return 
			
			tables = new Hashtable();
			
			int numOfTables = ReadUInt16BigEndian(br.ReadBytes(2));
			// This skips searchRange, entrySelector and rangeShift, leaving the 16-byte table
			// records next.
			br.BaseStream.Seek(6, SeekOrigin.Current); // searchRange, entrySelector and rangeShift.

			for (int i = 0; i < numOfTables; i++)
			{
				byte[] tableName = br.ReadBytes(4);
				string stableName = Encoding.ASCII.GetString(tableName);
				br.BaseStream.Seek(4, SeekOrigin.Current);// CheckSum
				global::@case.TableEntry tableDir = new global::@case.TableEntry();
				// GlyphIndex holds the table's absolute offset in the file. Every reader seeks to
				// it with SeekOrigin.Begin.
				tableDir.GlyphIndex = this.ConvertFromBytes(br.ReadBytes(4));
				tableDir.length =  this.ConvertFromBytes(br.ReadBytes(4)); // Length in byte
				// Hashtable.Add throws if two records share a tag.
				tables.Add(stableName, tableDir);
			}
		}

		/// <summary>
		/// Read 'head' table.
		/// </summary>
		internal global::@break.HeadTable ReadHeadTable(BinaryReader br)
		{
			global::@break.HeadTable head = new global::@break.HeadTable();
			// If not system font
			if(br != null)
			{
				global::@case.TableEntry headTable = (global::@case.TableEntry)tables["head"];
				if(headTable == null)
				{
					throw new Exception("Invalid font file: " + fileName + ". Table 'head' does not exist.");
				}
				// Offset 16 skips version, fontRevision, checkSumAdjustment and magicNumber, so
				// flags is read here. The seek of 16 bytes further on skips the two 8-byte date
				// fields.
				br.BaseStream.Seek(headTable.GlyphIndex + 16, SeekOrigin.Begin);
				head.flags = ReadUInt16BigEndian(br.ReadBytes(2));
				head.Checksum = ReadUInt16BigEndian(br.ReadBytes(2));
				br.BaseStream.Seek(16, SeekOrigin.Current);
				head.NumTables = ReadInt16BigEndian(br.ReadBytes(2));
				head.SearchRange = ReadInt16BigEndian(br.ReadBytes(2));
				head.xMax = ReadInt16BigEndian(br.ReadBytes(2));
				head.yMax = ReadInt16BigEndian(br.ReadBytes(2));
				head.DataOffset = ReadUInt16BigEndian(br.ReadBytes(2));
			}
			else // if system font read 'head' table directly from system
			{
				byte[] headBuffer = GetTableBuffer("head");
				// These are the same fields the stream branch reads, taken at fixed offsets. Both
				// branches must be kept in step.
				head.flags = ReadUInt16BigEndian(GetChunkBuffer(headBuffer, 16, 2));
				head.Checksum = ReadUInt16BigEndian(GetChunkBuffer(headBuffer, 18, 2));

				head.NumTables = ReadInt16BigEndian(GetChunkBuffer(headBuffer, 36, 2));
				head.SearchRange = ReadInt16BigEndian(GetChunkBuffer(headBuffer, 38, 2));
				head.xMax = ReadInt16BigEndian(GetChunkBuffer(headBuffer, 40, 2));
				head.yMax = ReadInt16BigEndian(GetChunkBuffer(headBuffer, 42, 2));
				head.DataOffset = ReadUInt16BigEndian(GetChunkBuffer(headBuffer, 44, 2));
			}
			return head;
		}

		/// <summary>
		/// Read 'hhea' table
		/// </summary>
		internal HorizontalHeader ReadHheaTable(BinaryReader br)
		{
			HorizontalHeader hhea = new HorizontalHeader();
			// If not system font
			if(br != null)
			{
				global::@case.TableEntry hheaTable = (global::@case.TableEntry)tables["hhea"];
				if(hheaTable == null)
				{
					throw new Exception("Invalid font file: " + fileName + ". Table 'hhea' does not exist.");
				}
				// The +4 skips the table version. The 12-byte seek further on lands on the final
				// ushort, which is read into hhea.Checksum.
				br.BaseStream.Seek(hheaTable.GlyphIndex + 4, SeekOrigin.Begin);

				hhea.ascender = ReadInt16BigEndian(br.ReadBytes(2));
				hhea.descender = ReadInt16BigEndian(br.ReadBytes(2));
				hhea.lineGap = ReadInt16BigEndian(br.ReadBytes(2));
				hhea.TableOffset = ReadUInt16BigEndian(br.ReadBytes(2));
				hhea.minLeftSideBearing = ReadInt16BigEndian(br.ReadBytes(2)); 
				hhea.minRightSideBearing = ReadInt16BigEndian(br.ReadBytes(2)); 
				hhea.xMaxExtent = ReadInt16BigEndian(br.ReadBytes(2)); 
				hhea.Reserved = ReadInt16BigEndian(br.ReadBytes(2)); 
				hhea.caretSlopeRun = ReadInt16BigEndian(br.ReadBytes(2)); 
				br.BaseStream.Seek(12, SeekOrigin.Current);
				hhea.Checksum = ReadUInt16BigEndian(br.ReadBytes(2));
			}
			else // If system font
			{
				byte[] hheaBuffer = GetTableBuffer("hhea");
				hhea.ascender = ReadInt16BigEndian(GetChunkBuffer(hheaBuffer, 4, 2));
				hhea.descender = ReadInt16BigEndian(GetChunkBuffer(hheaBuffer, 6, 2));
				hhea.lineGap = ReadInt16BigEndian(GetChunkBuffer(hheaBuffer, 8, 2));
				hhea.TableOffset = ReadUInt16BigEndian(GetChunkBuffer(hheaBuffer, 10, 2));
				hhea.minLeftSideBearing = ReadInt16BigEndian(GetChunkBuffer(hheaBuffer, 12, 2)); 
				hhea.minRightSideBearing = ReadInt16BigEndian(GetChunkBuffer(hheaBuffer, 14, 2)); 
				hhea.xMaxExtent = ReadInt16BigEndian(GetChunkBuffer(hheaBuffer, 16, 2)); 
				hhea.Reserved = ReadInt16BigEndian(GetChunkBuffer(hheaBuffer, 18, 2)); 
				hhea.caretSlopeRun = ReadInt16BigEndian(GetChunkBuffer(hheaBuffer, 20, 2)); 
				// Offset 34 is the last field of the 36-byte 'hhea' table. ParseFont uses it as
				// the count of hmtx entries.
				hhea.Checksum = ReadUInt16BigEndian(GetChunkBuffer(hheaBuffer, 34, 2));
			}
			return hhea;
		}

		/// <summary>
		/// Read 'os/2' table
		/// </summary>
		internal global::@catch.WindowsMetrics ReadWindowsMetrics(BinaryReader br, int unitsPerEm)
		{
			global::@catch.WindowsMetrics windowsMetrics = new global::@catch.WindowsMetrics();
			// If not system font
			if(br != null) 
			{
				global::@case.TableEntry os2Table = (global::@case.TableEntry)tables["OS/2"];
				if(os2Table == null)
				{
					throw new Exception("Invalid font file: " + fileName + ". Table 'os/2' does not exist.");
				}
				br.BaseStream.Seek(os2Table.GlyphIndex, SeekOrigin.Begin);

				int version = ReadUInt16BigEndian(br.ReadBytes(2));

				windowsMetrics.Flags = ReadInt16BigEndian(br.ReadBytes(2));
				windowsMetrics.Length = ReadUInt16BigEndian(br.ReadBytes(2));

				windowsMetrics.widthClass = ReadUInt16BigEndian(br.ReadBytes(2));

				windowsMetrics.Id = ReadInt16BigEndian(br.ReadBytes(2));
				windowsMetrics.ySubscriptXSize = ReadInt16BigEndian(br.ReadBytes(2));
				windowsMetrics.ySubscriptYSize = ReadInt16BigEndian(br.ReadBytes(2));
				windowsMetrics.ySubscriptXOffset = ReadInt16BigEndian(br.ReadBytes(2));
				windowsMetrics.ySubscriptYOffset = ReadInt16BigEndian(br.ReadBytes(2));
				windowsMetrics.ySuperscriptXSize = ReadInt16BigEndian(br.ReadBytes(2));
				windowsMetrics.ySuperscriptYSize = ReadInt16BigEndian(br.ReadBytes(2));
				windowsMetrics.ySuperscriptXOffset = ReadInt16BigEndian(br.ReadBytes(2));
				windowsMetrics.ySuperscriptYOffset = ReadInt16BigEndian(br.ReadBytes(2));
				windowsMetrics.yStrikeoutSize = ReadInt16BigEndian(br.ReadBytes(2));
				windowsMetrics.yStrikeoutPosition = ReadInt16BigEndian(br.ReadBytes(2));
				windowsMetrics.Pitch = ReadInt16BigEndian(br.ReadBytes(2));

				// These 10 bytes are copied as they are, with no interpretation.
				windowsMetrics.Data = br.ReadBytes(10);

				// This skips the four 32-bit Unicode range fields, so the stream branch matches
				// the system-font offset of 58 used below.
				br.BaseStream.Seek(16, SeekOrigin.Current); // ulUnicodeRangeX (4 bytes each).
				windowsMetrics.Table = br.ReadBytes(4);
				windowsMetrics.Count = ReadUInt16BigEndian(br.ReadBytes(2));

				windowsMetrics.Size = ReadUInt16BigEndian(br.ReadBytes(2)); 
				windowsMetrics.Base = ReadUInt16BigEndian(br.ReadBytes(2));

				windowsMetrics.typoAscender = ReadInt16BigEndian(br.ReadBytes(2));
				windowsMetrics.typoDescender = ReadInt16BigEndian(br.ReadBytes(2));
				windowsMetrics.typoLineGap = ReadInt16BigEndian(br.ReadBytes(2));
				// The line height is ascender minus descender plus line gap. For example, 1500 -
				// (-500) + 90 gives 2090.
				windowsMetrics.lineHeight = (short)(windowsMetrics.typoAscender - windowsMetrics.typoDescender + windowsMetrics.typoLineGap);
				windowsMetrics.Start = ReadUInt16BigEndian(br.ReadBytes(2));
				windowsMetrics.End = ReadUInt16BigEndian(br.ReadBytes(2));

				windowsMetrics.Step = 0;
				windowsMetrics.Limit = 0;
				// Version 0 tables stop before these fields, so Step and Limit stay 0.
				if(version > 0) 
				{
					windowsMetrics.Step = ConvertFromBytes(br.ReadBytes(4));
					windowsMetrics.Limit = ConvertFromBytes(br.ReadBytes(4));
				}
				if(version > 1) 
				{
					windowsMetrics.Index = ReadInt16BigEndian(br.ReadBytes(2));
					windowsMetrics.Total = ReadInt16BigEndian(br.ReadBytes(2));
				} 
				else 
				{
					// Tables below version 2 have no stored value for Total, so it is set to 70%
					// of units per em. For 2048 units this gives 1433.
					windowsMetrics.Total = (int)(0.7 * unitsPerEm);
				}
			}
			else // If system font
			{
				byte[] os2Buffer = GetTableBuffer("OS/2");
				int version = ReadUInt16BigEndian(GetChunkBuffer(os2Buffer, 0, 2));

				windowsMetrics.Flags = ReadInt16BigEndian(GetChunkBuffer(os2Buffer, 2, 2));
				windowsMetrics.Length = ReadUInt16BigEndian(GetChunkBuffer(os2Buffer, 4, 2));

				windowsMetrics.widthClass = ReadUInt16BigEndian(GetChunkBuffer(os2Buffer, 6, 2));

				windowsMetrics.Id = ReadInt16BigEndian(GetChunkBuffer(os2Buffer, 8, 2));
				windowsMetrics.ySubscriptXSize = ReadInt16BigEndian(GetChunkBuffer(os2Buffer, 10, 2));
				windowsMetrics.ySubscriptYSize = ReadInt16BigEndian(GetChunkBuffer(os2Buffer, 12, 2));
				windowsMetrics.ySubscriptXOffset = ReadInt16BigEndian(GetChunkBuffer(os2Buffer, 14, 2));
				windowsMetrics.ySubscriptYOffset = ReadInt16BigEndian(GetChunkBuffer(os2Buffer, 16, 2));
				windowsMetrics.ySuperscriptXSize = ReadInt16BigEndian(GetChunkBuffer(os2Buffer, 18, 2));
				windowsMetrics.ySuperscriptYSize = ReadInt16BigEndian(GetChunkBuffer(os2Buffer, 20, 2));
				windowsMetrics.ySuperscriptXOffset = ReadInt16BigEndian(GetChunkBuffer(os2Buffer, 22, 2));
				windowsMetrics.ySuperscriptYOffset = ReadInt16BigEndian(GetChunkBuffer(os2Buffer, 24, 2));
				windowsMetrics.yStrikeoutSize = ReadInt16BigEndian(GetChunkBuffer(os2Buffer, 26, 2));
				windowsMetrics.yStrikeoutPosition = ReadInt16BigEndian(GetChunkBuffer(os2Buffer, 28, 2));
				windowsMetrics.Pitch = ReadInt16BigEndian(GetChunkBuffer(os2Buffer, 30, 2));

				windowsMetrics.Data = GetChunkBuffer(os2Buffer, 32, 10);
				windowsMetrics.Table = GetChunkBuffer(os2Buffer, 58, 4);
				windowsMetrics.Count = ReadUInt16BigEndian(GetChunkBuffer(os2Buffer, 62, 2));

				windowsMetrics.Size = ReadUInt16BigEndian(GetChunkBuffer(os2Buffer, 64, 2)); 
				windowsMetrics.Base = ReadUInt16BigEndian(GetChunkBuffer(os2Buffer, 66, 2));

				windowsMetrics.typoAscender = ReadInt16BigEndian(GetChunkBuffer(os2Buffer, 68, 2));
				windowsMetrics.typoDescender = ReadInt16BigEndian(GetChunkBuffer(os2Buffer, 70, 2));
				windowsMetrics.typoLineGap = ReadInt16BigEndian(GetChunkBuffer(os2Buffer, 72, 2));
				windowsMetrics.lineHeight = (short)(windowsMetrics.typoAscender - windowsMetrics.typoDescender + windowsMetrics.typoLineGap);
				windowsMetrics.Start = ReadUInt16BigEndian(GetChunkBuffer(os2Buffer, 74, 2));
				windowsMetrics.End = ReadUInt16BigEndian(GetChunkBuffer(os2Buffer, 76, 2));

				windowsMetrics.Step = 0;
				windowsMetrics.Limit = 0;
				if(version > 0) 
				{
					windowsMetrics.Step = ConvertFromBytes(GetChunkBuffer(os2Buffer, 78, 4));
					windowsMetrics.Limit = ConvertFromBytes(GetChunkBuffer(os2Buffer, 82, 4));
				}
				if(version > 1) 
				{
					windowsMetrics.Index = ReadInt16BigEndian(GetChunkBuffer(os2Buffer, 86, 2));
					windowsMetrics.Total = ReadInt16BigEndian(GetChunkBuffer(os2Buffer, 88, 2));
				} 
				else 
				{
					windowsMetrics.Total = (int)(0.7 * unitsPerEm);
				}			
			}
			return windowsMetrics;
		}

		/// <summary>
		/// Read 'post' table
		/// </summary>
		protected void ReadPostalScript(BinaryReader br, ref float italicAngle, ref bool isFixedPitch) 
		{
			// If not system font
			if(br != null)
			{
				global::@case.TableEntry postTable = (global::@case.TableEntry)tables["post"];
				if(postTable == null)
				{
					italicAngle = -9999;
					return;
				}
				br.BaseStream.Seek(postTable.GlyphIndex + 4, SeekOrigin.Begin);
				Int16 mantissa = ReadInt16BigEndian(br.ReadBytes(2));
				int fraction = ReadUInt16BigEndian(br.ReadBytes(2));
				// The integer part is signed and the fraction is unsigned. A mantissa of -12 with
				// a fraction of 0 gives -12.0.
				italicAngle = mantissa + fraction / 65536.0f;
				br.BaseStream.Seek(4, SeekOrigin.Current);
				// This skips the 4 bytes after the angle. The non-zero test turns the 32-bit
				// isFixedPitch field into a bool.
				isFixedPitch = ConvertFromBytes(br.ReadBytes(4)) != 0;
			}
			else // If system font
			{
				byte[] postBuffer = GetTableBuffer("post");
				if(postBuffer == null) //If post table does not exist
				{
					italicAngle = -9999;
					return;
				}
				Int16 mantissa = ReadInt16BigEndian(GetChunkBuffer(postBuffer, 4, 2));
				int fraction = ReadUInt16BigEndian(GetChunkBuffer(postBuffer, 6, 2));
				italicAngle = mantissa + fraction / 65536.0f;
				isFixedPitch = ConvertFromBytes(GetChunkBuffer(postBuffer, 12, 4)) != 0;
			}
		}

		/// <summary>
		/// Read 'name' table
		/// </summary>
		protected string ReadFontName(BinaryReader br)
		{
			// If not system font
			if(br != null)
			{
				global::@case.TableEntry nameTable = (global::@case.TableEntry)tables["name"];
				if(nameTable == null) 
				{
					throw new GARSALIX.Components.PDF4NET.PDFException("Invalid font file: " + fileName + ". Table 'name' does not exist.");
				}

				// The +2 skips the format field. Each record that follows is 12 bytes long.
				br.BaseStream.Seek(nameTable.GlyphIndex + 2, SeekOrigin.Begin);
				int numOfRecords = ReadUInt16BigEndian(br.ReadBytes(2));
				int startOfStorage = ReadUInt16BigEndian(br.ReadBytes(2));

				for (int i = 0; i < numOfRecords; i++)
				{
					int platformID = ReadUInt16BigEndian(br.ReadBytes(2));
					br.ReadBytes(2); // Encoding Id
					br.ReadBytes(2); // Supported Languages
					int nameID = ReadUInt16BigEndian(br.ReadBytes(2));
					int subStrLength = ReadUInt16BigEndian(br.ReadBytes(2));
					int subStrOffset = ReadUInt16BigEndian(br.ReadBytes(2));
					// Only name ID 6 is used, and the first matching record wins whatever its
					// platform. The seek moves the stream, so nothing may read later records after
					// this point.
					if(nameID == 6)
					{
						br.BaseStream.Seek(nameTable.GlyphIndex + startOfStorage + subStrOffset, SeekOrigin.Begin);
						byte[] fontName = br.ReadBytes(subStrLength);

						string returnString;

						if (platformID == 0 || platformID == 3)
						{
							// Platforms 0 and 3 store UTF-16BE. An odd byte length can't be
							// UTF-16, so it falls back to ASCII.
							returnString = subStrLength % 2 == 0? ReadUnicodeString(fontName): Encoding.ASCII.GetString(fontName);
						}
						else
						{
							returnString = Encoding.ASCII.GetString(fontName);
						}
						return returnString; // Found!
					}
				}
				FileInfo f = new FileInfo(fileName);
				// When there is no name ID 6, the file name, including its extension, is used with
				// spaces replaced by hyphens.
				return f.Name.Replace(' ', '-'); // Not Found
			}
			else // If system font
			{
				byte[] nameBuffer = GetTableBuffer("name");
				int numOfRecords = ReadUInt16BigEndian(GetChunkBuffer(nameBuffer, 2, 2));
				int startOfStorage = ReadUInt16BigEndian(GetChunkBuffer(nameBuffer, 4, 2));
				int offset = 12;
				for (int i = 0; i < numOfRecords; i++)
				{
					// Records start at byte 6 of the table and are 12 bytes apart, so record i's
					// platformID is at 6 + 12*i.
					int platformID = ReadUInt16BigEndian(GetChunkBuffer(nameBuffer, 6 + offset * i, 2));
					ReadUInt16BigEndian(GetChunkBuffer(nameBuffer, 8 + offset * i, 2)); //encodingId
					ReadUInt16BigEndian(GetChunkBuffer(nameBuffer, 10 + offset * i, 2)); //languageId
					int nameID = ReadUInt16BigEndian(GetChunkBuffer(nameBuffer,12 + offset * i, 2));
					int subStrLength = ReadUInt16BigEndian(GetChunkBuffer(nameBuffer,14 + offset * i, 2));
					int subStrOffset = ReadUInt16BigEndian(GetChunkBuffer(nameBuffer,16 + offset * i, 2));
					if(nameID == 6)
					{
						// The string offset is relative to the storage area, which itself is
						// relative to the start of 'name'.
						byte[] fontName = GetChunkBuffer(nameBuffer, startOfStorage + subStrOffset, subStrLength);
						string returnString;

						if (platformID == 0 || platformID == 3)
						{
							returnString = subStrLength % 2 == 0? ReadUnicodeString(fontName): Encoding.ASCII.GetString(fontName);
						}
						else
						{
							returnString = Encoding.ASCII.GetString(fontName);
						}
						return returnString; // Found!
					}
				}
				return font.Name.Replace(" ", "-");
			}
		}

		/// <summary>
		/// Read the Glyph Width Tables
		/// </summary>
		protected int[] ReadGlyphWidthTable(BinaryReader br, int numberOfMetrics, int unitsPerEm)
		{
			// numberOfMetrics must be non-negative. A value of 0 gives an empty array, and
			// GetFontGlyphWidth cannot index into that.
			int[] glyphWidths = new int[(uint) numberOfMetrics];
			// If not system font
			if(br != null) // TrueType
			{
				global::@case.TableEntry hmtxTable = (global::@case.TableEntry)tables["hmtx"];
				if(hmtxTable == null) 
				{
					throw new GARSALIX.Components.PDF4NET.PDFException("Invalid font file: " + fileName + ". Table 'hmtx' does not exist.");
				}
				br.BaseStream.Seek(hmtxTable.GlyphIndex, SeekOrigin.Begin);
				for (int i = 0; i < numberOfMetrics; i++)
				{
					// Advance widths are scaled to 1000 units per em with integer division. An
					// advance of 1229 with 2048 units per em gives 600.
					glyphWidths[i] = ReadUInt16BigEndian(br.ReadBytes(2)) * 1000 / unitsPerEm; // Expressed in 1000 unit per EM
					br.ReadBytes(2); // LSB: left side bearing
				}
			}
			else // If system font
			{
				byte[] hmtxTable = GetTableBuffer("hmtx");
				if(hmtxTable == null) 
				{
					throw new GARSALIX.Components.PDF4NET.PDFException("Invalid font: " + font.Name + ". Table 'hmtx' does not exist.");
				}
				for (int i = 0; i < numberOfMetrics; i++)
				{
					// Each hmtx record is 4 bytes, the advance width followed by the left side
					// bearing, so record i starts at i*4.
					glyphWidths[i] = ReadUInt16BigEndian(GetChunkBuffer(hmtxTable, i*4, 2)) * 1000 / unitsPerEm; // Expressed in 1000 unit per EM
				}
			}
			return glyphWidths;
		}

		/// <summary>
		/// Horizontal metrics table : 
		/// Horizontal metrics (hmtx) contains glyph advance widths and left side bearings.
		/// </summary>
		protected int GetFontGlyphWidth(int glyphCode)
		{
			// Glyph IDs past the last hmtx entry take the width of the last entry, which hmtx
			// applies to all trailing glyphs.
			if(glyphCode >= glyphWidths.Length)
				glyphCode = glyphWidths.Length - 1;
			return glyphWidths[glyphCode];
		}

		/// <summary>
		/// '*****CMAP*****'
		/// Read the character code<->glyph ID table
		/// The font should have a (3, 1) unicode table or a (1, 0) symbol
		/// table.
		/// </summary>
		protected void ReadCMAP(BinaryReader br)
		{
			// If not system font
			if(br != null) // TrueType font
			{
				global::@case.TableEntry cmapTable = (global::@case.TableEntry)tables["cmap"];
				if(cmapTable == null) 
				{
					throw new Exception("Invalid font file: " + fileName + ". Table 'cmap' does not exist.");
				}

				br.BaseStream.Seek(cmapTable.GlyphIndex, SeekOrigin.Begin);
	
				// Skip over table version
				br.BaseStream.Seek(2, SeekOrigin.Current);
	
				int numOfSubTables = ReadUInt16BigEndian(br.ReadBytes(2));
				// isSymbol is reset here, and a (3,0) subtable anywhere in the list sets it. That
				// choice decides which table GetCharEntry uses afterwards.
				isSymbol = false;
	
				int symbolSubTableOffset = 0;
				int unicodeSubTableOffset = 0;
	
				// Get the four byte encoding info
				for (int i = 0; i < numOfSubTables; i++) 
				{
					int sTableId = ReadUInt16BigEndian(br.ReadBytes(2));
					int sTableEncoding = ReadUInt16BigEndian(br.ReadBytes(2));
					int tableOffset = this.ConvertFromBytes(br.ReadBytes(4));
	
					// If a platform and encoding pair appears more than once, the last one listed
					// wins. An offset of 0 is taken to mean the subtable is absent.
					if (sTableId == 3 && sTableEncoding == 0) 
					{
						isSymbol = true;
					}
					else if (sTableId == 3 && sTableEncoding == 1)
					{
						unicodeSubTableOffset = tableOffset;
					}
	
					if (sTableId == 1 && sTableEncoding == 0)
					{
						symbolSubTableOffset = tableOffset;
					}
				}
	
				if (symbolSubTableOffset > 0) // Open symbol table
				{
					br.BaseStream.Seek(cmapTable.GlyphIndex + symbolSubTableOffset, SeekOrigin.Begin);
					int format = ReadUInt16BigEndian(br.ReadBytes(2));
					
					switch(format)
					{
						case 0: this.symbolGlyphs = ReadFormat0CMAP(br, null, 0);
							 break;
						case 4: this.symbolGlyphs = ReadFormat4CMAP(br, null, 0);
							 break;
						case 6: this.symbolGlyphs = ReadFormat6CMAP(br, null, 0);
							 break;
					}
				}
	
				if (unicodeSubTableOffset > 0)
				{
					br.BaseStream.Seek(cmapTable.GlyphIndex + unicodeSubTableOffset, SeekOrigin.Begin);
					int unicodeFormatID = ReadUInt16BigEndian(br.ReadBytes(2));
					// Only format 4 is decoded for the (3,1) subtable. Any other format leaves
					// cmapGlyphs null, so GetCharEntry returns null for non-symbol fonts.
					switch(unicodeFormatID)
					{
						case 4: this.cmapGlyphs = ReadFormat4CMAP(br, null, 0);
							break;
					}
				}
			}
			else // If system font - read CMAP table directly from system
			{
				byte[] cmapBuffer= GetTableBuffer("cmap");		
				if(cmapBuffer == null) 
				{
					throw new Exception("Invalid font file: " + fileName + ". Table 'cmap' does not exist.");
				}
				int numOfSubTables = ReadUInt16BigEndian(GetChunkBuffer(cmapBuffer, 2, 2));
				isSymbol = false;

				int symbolSubTableOffset = 0;
				int unicodeSubTableOffset = 0;

				// Get the four byte encoding info
				int j = 8;
				for (int i = 0; i < numOfSubTables; i++) 
				{	//8 is number of bytes for each Encoding subtable
					// The encoding records begin at byte 4 and are 8 bytes each: platform,
					// encoding and a 32-bit offset.
					int sTableId = ReadUInt16BigEndian(GetChunkBuffer(cmapBuffer, 4 + j * i, 2));
					int sTableEncoding = ReadUInt16BigEndian(GetChunkBuffer(cmapBuffer, 6 + j * i, 2));
					int tableOffset = this.ConvertFromBytes(GetChunkBuffer(cmapBuffer, 8 + j * i, 4));
					if (sTableId == 3 && sTableEncoding == 0) 
					{
						isSymbol = true;
					}
					else if (sTableId == 3 && sTableEncoding == 1)
					{
						unicodeSubTableOffset = tableOffset;
					}
					if (sTableId == 1 && sTableEncoding == 0)
					{
						symbolSubTableOffset = tableOffset;
					}
				}
				
				if (symbolSubTableOffset > 0) // Open symbol table
				{
					// Subtable offsets are relative to the start of 'cmap', which here is index 0
					// of cmapBuffer.
					int format = ReadUInt16BigEndian(GetChunkBuffer(cmapBuffer, symbolSubTableOffset, 2));
					switch(format)
					{
						// The +2 skips the format field already read. The stream branch is already
						// past it too.
						case 0: this.symbolGlyphs = ReadFormat0CMAP(null, cmapBuffer, symbolSubTableOffset + 2);
							break;
						case 4: this.symbolGlyphs = ReadFormat4CMAP(null, cmapBuffer, symbolSubTableOffset + 2);
							break;
						case 6: this.symbolGlyphs = ReadFormat6CMAP(null, cmapBuffer, symbolSubTableOffset + 2);
							break;
					}
				}
	
				if (unicodeSubTableOffset > 0)
				{
					int unicodeFormatID = ReadUInt16BigEndian(GetChunkBuffer(cmapBuffer, unicodeSubTableOffset, 2));
					if(unicodeFormatID == 4)
					{
						this.cmapGlyphs = ReadFormat4CMAP(null, cmapBuffer, unicodeSubTableOffset + 2);
					}
				}
			}
		}

		/// <summary>
		/// This is a one to one mapping from the 256 char codes to glyph IDs.
		/// </summary>
		internal Hashtable ReadFormat0CMAP(BinaryReader br, byte[] tableBuffer, int offset) 
		{
			Hashtable glyphs = new Hashtable();
			// If not system font
			if(br != null)
			{
				// Format 0 maps exactly 256 codes, one glyph-ID byte each, keyed by the decimal
				// string of the code.
				br.BaseStream.Seek(4, SeekOrigin.Current);// length and language
				for (int i = 0; i < 256; i++)
				{
					@abstract.GlyphMetrics metrics = new @abstract.GlyphMetrics();
					metrics.glyphID = br.ReadByte();
					metrics.width = this.GetFontGlyphWidth(metrics.glyphID);
					glyphs.Add(i.ToString(), metrics);
				}
			}
			else // If system font
			{
				offset += 4;
				for (int i = 0; i < 256; i++)
				{
					@abstract.GlyphMetrics metrics = new @abstract.GlyphMetrics();
					byte[] unsignedByte = GetChunkBuffer(tableBuffer, offset + i, 1);
					metrics.glyphID = unsignedByte[0];
					metrics.width = this.GetFontGlyphWidth(metrics.glyphID);
					glyphs.Add(i.ToString(), metrics);
				}
			}
			return glyphs;
		}

		/// <summary>
		/// Reads a segment mapping (format 4) subtable.
		/// This table is used for CID Font.
		/// </summary>
		/// <returns>Hashtable of key = Char Code, value = glyph metrics</returns>
		internal Hashtable ReadFormat4CMAP(BinaryReader br, byte[] tableBuffer, int offset) 
		{
			Hashtable glyphs = new Hashtable();
			// If not system font
			if(br != null)
			{
				int length = ReadUInt16BigEndian(br.ReadBytes(2));
				br.BaseStream.Seek(2, SeekOrigin.Current);// skip language field
				// The stored value is segCountX2, so halving it gives the number of segments.
				int segCount = ReadUInt16BigEndian(br.ReadBytes(2)) / 2;
				// Now skip searchRange, entrySelector and rangeShift.
				br.BaseStream.Seek(6, SeekOrigin.Current);
			
				// Read in the end character codes for each character segment
				int[] endCount = new int[(uint) segCount];
				int j;
				for (j = 0; j < segCount; j++) 
				{
					endCount[j] = ReadUInt16BigEndian(br.ReadBytes(2));
				}
			
				br.BaseStream.Seek(2, SeekOrigin.Current);// skip reservedPad field
			
				// Read in the start character code for each segment
				int[] startCount = new int[(uint) segCount];
				for (j = 0; j < segCount; j++) 
				{
					startCount[j] = ReadUInt16BigEndian(br.ReadBytes(2));
				}
			
				// Read in the delta for each segment
				int[] idDelta = new int[(uint) segCount];
				for (j = 0; j < segCount; j++) 
				{
					// The delta is kept unsigned. Adding it and masking with 0xffff gives the
					// modulo-65536 arithmetic that format 4 requires.
					idDelta[j] = ReadUInt16BigEndian(br.ReadBytes(2));
				}
			
				// Read in the range offsets for each segment
				int[] idRangeOffset = new int[(uint) segCount];
				for (j = 0; j < segCount; j++) 
				{
					idRangeOffset[j] = ReadUInt16BigEndian(br.ReadBytes(2));
				}
			
				// Calculate the number of glyphs in the last part of the table
				int glyphsIdArrayLength = length / 2 - 8 - segCount * 4;
			
				int[] glyphsId = new int[(uint) Math.Max(0, glyphsIdArrayLength)];
				for (int i = 0; i < glyphsId.Length; i++) 
				{
					glyphsId[i] = ReadUInt16BigEndian(br.ReadBytes(2));
				}
			
				// Match up the glyph IDs to the character codes
				for (j = 0; j < segCount; j++) 
				{
					// 0xFFFF is the terminating code of the final segment and is never given an
					// entry.
					for (int c = startCount[j]; c <= endCount[j] && c != 0xffff; c++) 
					{
						int glyphCode;
						if (idRangeOffset[j] == 0) 
						{
							// For example, c = 65 with a delta of 65507 gives (65 + 65507) &
							// 0xffff = 36.
							glyphCode = (c + idDelta[j]) & 0xffff;
						} 
						else 
						{
							// Use indirection
							int glyphIndex = j + idRangeOffset[j] / 2
								- segCount + c - startCount[j];
							// An index outside the array maps to glyph 0.
							glyphCode = (glyphIndex >= 0 && glyphIndex < glyphsId.Length) ? (glyphsId[glyphIndex] + idDelta[j]) & 0xffff : 0;
						}
						@abstract.GlyphMetrics m = new @abstract.GlyphMetrics();
						m.glyphID = glyphCode;
						m.width = this.GetFontGlyphWidth(m.glyphID);
						// Indexer assignment rather than Add lets overlapping segments overwrite
						// each other without throwing.
						glyphs[c.ToString()] = m;
					}
				}				
			}
			else // If system font
			{
				int length = ReadUInt16BigEndian(GetChunkBuffer(tableBuffer, offset, 2));
				// Together with the line above, this advances past format is already done by the
				// caller, and past length and language.
				offset += 2+2;// skip language field
				int segCount = ReadUInt16BigEndian(GetChunkBuffer(tableBuffer, offset, 2)) / 2;
				offset += 2;
				// Now skip searchRange, entrySelector and rangeShift.
				offset += 6;
			
				// Read in the end character codes for each character segment
				int[] endCount = new int[(uint) segCount];
				int j;
				for (j = 0; j < segCount; j++) 
				{
					endCount[j] = ReadUInt16BigEndian(GetChunkBuffer(tableBuffer, offset, 2));
					offset += 2;
				}
			
				offset += 2; // skip reservedPad field
			
				// Read in the start character code for each segment
				int[] startCount = new int[(uint) segCount];
				for (j = 0; j < segCount; j++) 
				{
					startCount[j] = ReadUInt16BigEndian(GetChunkBuffer(tableBuffer, offset, 2));
					offset += 2;
				}
			
				// Read in the delta for each segment
				int[] idDelta = new int[(uint) segCount];
				for (j = 0; j < segCount; j++) 
				{
					idDelta[j] = ReadUInt16BigEndian(GetChunkBuffer(tableBuffer, offset, 2));
					offset += 2;
				}
			
				// Read in the range offsets for each segment
				int[] idRangeOffset = new int[(uint) segCount];
				for (j = 0; j < segCount; j++) 
				{
					idRangeOffset[j] = ReadUInt16BigEndian(GetChunkBuffer(tableBuffer, offset, 2));
					offset += 2;
				}
			
				// Calculate the number of glyphs in the last part of the table
				int glyphsIdArrayLength = length / 2 - 8 - segCount * 4;
			
				int[] glyphsId = new int[(uint) Math.Max(0, glyphsIdArrayLength)];
				for (int i = 0; i < glyphsId.Length; i++) 
				{
					glyphsId[i] = ReadUInt16BigEndian(GetChunkBuffer(tableBuffer, offset, 2));
					offset += 2;
				}
			
				// Match up the glyph IDs to the character codes
				for (j = 0; j < segCount; j++) 
				{
					for (int c = startCount[j]; c <= endCount[j] && c != 0xffff; c++) 
					{
						int glyphCode;
						if (idRangeOffset[j] == 0) 
						{
							glyphCode = (c + idDelta[j]) & 0xffff;
						} 
						else 
						{
							// Use indirection
							int glyphIndex = j + idRangeOffset[j] / 2
								- segCount + c - startCount[j];
							glyphCode = (glyphIndex >= 0 && glyphIndex < glyphsId.Length) ? (glyphsId[glyphIndex] + idDelta[j]) & 0xffff : 0;
						}
						@abstract.GlyphMetrics metrics = new @abstract.GlyphMetrics();
						metrics.glyphID = glyphCode;
						metrics.width = this.GetFontGlyphWidth(metrics.glyphID);
						glyphs[c.ToString()] = metrics; // key=Char code(=c), value=glyph metrics
					}
				}				
				
			}		
			return glyphs;
		}

		/// <summary>
		/// This is a one to one mapping from a range of char codes to glyph IDs.
		/// </summary>
		internal Hashtable ReadFormat6CMAP(BinaryReader br, byte[] tableBuffer, int offset) 
		{
			Hashtable glyphs = new Hashtable();
			// If not system font
			if(br != null)
			{
				br.BaseStream.Seek(4, SeekOrigin.Current);// length and language
				int firstCode = ReadUInt16BigEndian(br.ReadBytes(2));
				int entryCount = ReadUInt16BigEndian(br.ReadBytes(2));
				for (int i = 0; i < entryCount; i++) 
				{
					@abstract.GlyphMetrics metrics = new @abstract.GlyphMetrics();
					metrics.glyphID = ReadUInt16BigEndian(br.ReadBytes(2));
					metrics.width = this.GetFontGlyphWidth(metrics.glyphID);
					// Keys run from firstCode to firstCode + entryCount - 1. Add throws if a key
					// is repeated.
					glyphs.Add((i + firstCode).ToString(), metrics);
				}
			}
			else // if system font
			{
				offset += 4; // skip length and language
				int firstCode = ReadUInt16BigEndian(GetChunkBuffer(tableBuffer, offset, 2));
				offset += 2;
				int entryCount = ReadUInt16BigEndian(GetChunkBuffer(tableBuffer, offset, 2));
				offset += 2;
				for (int i = 0; i < entryCount; i++) 
				{
					@abstract.GlyphMetrics metrics = new @abstract.GlyphMetrics();
					metrics.glyphID = ReadUInt16BigEndian(GetChunkBuffer(tableBuffer, offset, 2));
					offset += 2;
					metrics.width = this.GetFontGlyphWidth(metrics.glyphID);
					glyphs.Add((i + firstCode).ToString(), metrics);
				}
			}
			return glyphs;
		}

		/// <summary>
		/// Computes the width of each char code 0..255 and fills the
		/// char code to unicode map used for non-symbol fonts.
		/// </summary>
		/// <returns>An array in which each element is the width of the character of the corresponding character code</returns>
		protected int[] GetCharWidths()
		{
			int[] charCodeWidths = new int[256];
			unicodeMap = new char[256];
			// Symbol fonts look up the raw code 0..255 directly in the symbol table.
			if(this.isSymbol) 
			{
				for (int i = 0; i < 256; i++) 
				{
					@abstract.GlyphMetrics metrics = this.GetCharEntry((int)i);
					charCodeWidths[i] = (metrics == null)? 0:metrics.width;
				}
			} 
			else 
			{
				byte[] b = new byte[1];
				for (int i = 0; i < 256; i++) 
				{
					b[0] = (byte) i;
					// Non-symbol fonts treat char codes 0..255 as Windows-1252 and look up the
					// Unicode value in the (3,1) map. Empty decoder output becomes '?'.
					string sUni = Encoding.GetEncoding("windows-1252").GetString(b);
					// unmapped char codes will be mapped to '?'.
					char uc;
					if(sUni.Length > 0)
					{
						uc = sUni[0];
					} 
					else 
					{
						uc = '?';
					}
					unicodeMap[i] = uc;
					@abstract.GlyphMetrics metrics = this.GetCharEntry((int)uc);
					if(metrics != null)
					{
						charCodeWidths[i] = metrics.width;
					} 
					else 
					{
						// Try  the space char
						metrics = this.GetCharEntry((int)' ');
						charCodeWidths[i] = (metrics == null)? 0:metrics.width;
					}
				}
			}
			return charCodeWidths;
		}
	
		/// <summary>
		/// Get a map of used chars and their Glyph ID
		/// </summary>
		/// <param name="subsetChars">The chars used by the text</param>
		internal Hashtable GetSubsetGlyphs(Hashtable subsetChars, bool unicode)
		{
			Hashtable subsetGlyphs = new Hashtable();
			IDictionaryEnumerator enumerator = subsetChars.GetEnumerator();

			while(enumerator.MoveNext())
			{
				DictionaryEntry entry = (DictionaryEntry)enumerator.Current; 
				// The keys of subsetChars must be boxed ints, or the cast throws.
				int charCode = (int)entry.Key;
				@abstract.GlyphMetrics metrics;
				if(this.isSymbol || unicode)
				{
					metrics = this.GetCharEntry((int)charCode); 
				}
				else
				{
					// Without Unicode, only codes 0..255 have an entry in unicodeMap.
					if(charCode >= unicodeMap.Length)
					{
						throw new Exception("The text uses Unicode characters, but the font was not declared Unicode.");
					}
					metrics = this.GetCharEntry((int)unicodeMap[charCode]);
				}
				if(metrics != null)
				{
					// The key is the current glyph Id
					// The value is original Char Code or Unicode
					subsetGlyphs[metrics.glyphID] = charCode;
				}
			}
			return subsetGlyphs; 
		}

		internal string FormatGlyphWidths(Hashtable subsetChars, bool unicode)
		{
			StringBuilder builder = new StringBuilder("[");
			IDictionaryEnumerator enumerator = subsetChars.GetEnumerator();
			while(enumerator.MoveNext())
			{
				DictionaryEntry entry = (DictionaryEntry)enumerator.Current; 
				int charCode = (int)entry.Key;
				@abstract.GlyphMetrics metrics;
				if(this.isSymbol || unicode)
				{
					metrics = this.GetCharEntry(charCode);
				}
				else
				{
					metrics = this.GetCharEntry((int)unicodeMap[charCode]);
				}
				if(metrics != null)
				{
					// Each entry is written as "gid [width] ". Codes with no glyph are left out,
					// so the list follows the enumeration order of subsetChars.
					builder.AppendFormat("{0} [{1}] ", metrics.glyphID, metrics.width);
				}
			}

			builder.Append("]");
			return builder.ToString();
		}

		/// <summary>
		/// Converts the text into a string of glyph IDs
		/// </summary>
		/// <param name="text">The text will be drawn to PDF file</param>
		/// <param name="unicode"></param>
		/// <returns></returns>
		internal string ConvertToGlyphString(string text, bool unicode)
		{
			StringBuilder builder = new StringBuilder(text.Length);
			for (int index = 0; index < text.Length; index++)
			{
				@abstract.GlyphMetrics metrics;
				if(this.isSymbol || unicode)
				{
					metrics = this.GetCharEntry((int)text[index]);
				}
				else
				{
					// In this branch every char must be below 256, or indexing unicodeMap throws.
					metrics = this.GetCharEntry((int)unicodeMap[(int)text[index]]);
				}
				if(metrics != null)
				{
					// Each glyph ID becomes one 16-bit char, so IDs above 0xFFFF can't occur. A
					// character with no glyph becomes a space.
					builder.Append((char)metrics.glyphID);
				}
				else 
				{
					builder.Append(" ");
				}
			}
			return builder.ToString();
		}

		internal @abstract.GlyphMetrics GetCharEntry(int charCode)
		{
			// Which table is consulted depends only on isSymbol, which Subset also sets. Lookups
			// use the decimal string of the code, matching the keys the cmap readers write.
			if(!this.isSymbol && this.cmapGlyphs != null) 
			{
				return (@abstract.GlyphMetrics)this.cmapGlyphs[charCode.ToString()];
			}
			else if(this.isSymbol && this.symbolGlyphs != null)
			{
				return (@abstract.GlyphMetrics)this.symbolGlyphs[charCode.ToString()];
			}
			return null;
		}
		#endregion
	}
}
