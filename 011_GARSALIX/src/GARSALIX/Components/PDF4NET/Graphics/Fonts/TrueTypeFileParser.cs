/*
 * Reads the table directory of a TrueType or OpenType font from a stream, and can pick one font
 * out of a TrueType collection using FontIndex. ReadTableDirectory reads the leading tag and, for
 * a collection, seeks to the chosen font's offset. It then fills the inherited sfntHeader and a
 * tableDirectory keyed by four-character tag, calls ReadTables and drops the reader. FindTable
 * looks tables up only in that dictionary. For collections, FontIndex has to be set before
 * ReadTableDirectory runs.
 */
using System;

namespace GARSALIX.Components.PDF4NET.Graphics.Fonts
{
    using System.IO;
    using System.Collections.Generic;

	/// <summary>
	/// Summary description for TrueTypeFileParser.
	/// </summary>
	internal class TrueTypeFileParser: TrueTypeFontParser
	{
		/// <summary>
		/// We need this for TTC files that contain more than font in a single .ttc file.
		/// </summary>
		private int m_fontIndex;

        internal TrueTypeFileParser(Stream stream)
		{
			fontStream = stream;
		}

		internal int FontIndex
		{
			get
			{
				return m_fontIndex;
			}
			set
			{
				m_fontIndex = value;
			}
		}

		protected override void ReadTableDirectory()
		{
			bool canParse = true;

			if(fontStream != null)
			{
                fontReader = new BinaryReader(fontStream);
				uint ttFontTag = 0x74727565; // "true"
				uint OtFontTag = 0x4F54544F; // "OTTO"
				uint TtcFontTag = 0x74746366; // "ttcf"

				uint fontTag = ReadUInt32(fontReader);
				if(fontTag == TtcFontTag)
				{
					// we read the version and discard it
					ReadUInt32(fontReader);
					uint numFonts = ReadUInt32(fontReader);
					if(m_fontIndex < 0 || m_fontIndex >= numFonts)
						throw new ArgumentOutOfRangeException("fontIndex", 
							"Font index cannot be less than zero or greater than number of fonts in the collection.");
                    
					uint fontOffset = 0;
					// The offset table follows numFonts, and the loop keeps the last value read;
					// with index 2 it reads three offsets and seeks to the third.
					for(int i = 0; i <= m_fontIndex; i++)
					{
						fontOffset = ReadUInt32(fontReader);
					}

					fontReader.BaseStream.Seek(fontOffset, SeekOrigin.Begin);
					fontTag = ReadUInt32(fontReader);
				}

				sfntHeader = new SfntHeader();
				// The tag is read as a 16.16 fixed version, so 0x00010000 / 65536 gives 1.0.
				sfntHeader.version = (float)fontTag/65536;
				// Only version 1.0, "true" or "OTTO" is accepted; any other tag leaves canParse
				// false, so ReadTables is skipped.
				if(sfntHeader.version == 1.0 || 
                    fontTag == ttFontTag || 
                    fontTag == OtFontTag)
				{
					sfntHeader.numTables = ReadUInt16(fontReader);
					sfntHeader.searchRange = ReadUInt16(fontReader);
					sfntHeader.entrySelector = ReadUInt16(fontReader);
					sfntHeader.rangeShift = ReadUInt16(fontReader);

					tableDirectory = new Dictionary<string, TableDirectoryEntry>();
					for(int i = 0; i < sfntHeader.numTables; i++)
					{
						TableDirectoryEntry table = new TableDirectoryEntry();
						table.tag = ReadUInt32(fontReader);
						table.checkSum = ReadUInt32(fontReader);
						table.offset = ReadUInt32(fontReader);
						table.length = ReadUInt32(fontReader);

						// If a tag appears more than once, the later entry overwrites the earlier
						// one.
						this.TableDirectory[table.TagName] = table;
					}
                }
                else
                {
                    // we can not parse file using current TrueType reader
                    canParse = false;
                }
			}

			if(canParse)
			{
				ReadTables();
				fontReader = null;
			}
		}

		protected override TableDirectoryEntry FindTable(string tagName)
		{
			TableDirectoryEntry table = null;
			if(this.TableDirectory.ContainsKey(tagName))
				table = this.TableDirectory[tagName];
			// Returns null when the font has no table with that tag.
			return table;
		}
	}
}
