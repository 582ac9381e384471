/*
 * Reads a CMap byte stream into codespace ranges that each hold their own mapping entries, then
 * uses them to turn encoded string bytes into glyphs. Parse walks the tokens once and collects
 * operands until an end keyword arrives, then builds CodespaceRange and CMapEntry objects through
 * CreateEntry and the static FindCodespaceRange. DecodeGlyphs matches input bytes against those
 * entries, choosing a range by its first byte. When no entry matches, it falls back to encoding
 * tables or raw two-byte values. The codespace array is the state shared between parsing and
 * decoding.
 */
using GARSALIX.Components.PDF4NET.Graphics.Fonts;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using GARSALIX.Components.PDF4NET.Text;
using GARSALIX.Components.PDF4NET.Cos;

namespace CMaps
{
	internal class CMap
	{
		/// <summary>
		/// Parse replaces this whole array when a codespace section ends; until then it holds the
		/// single default range.
		/// </summary>
		private CodespaceRange[] codespaceRanges;

		/// <summary>
		/// Starts with one two-byte range covering 0000 to FFFF and no entries, so a lookup that
		/// finds no parsed range still falls back to this range.
		/// </summary>
		protected CMap()
		{
			CodespaceRange defaultRange = new CodespaceRange();
			defaultRange.CodeLength = 2;
			defaultRange.Start = new byte[2];
			defaultRange.End = new byte[]
			{
				255,
				255
			};
			// Start and End have no computing setters, so StartValue and EndValue stay zero until
			// this runs.
			defaultRange.ComputeValues();
			this.codespaceRanges = new CodespaceRange[]
			{
				defaultRange
			};
		}

		internal CodespaceRange[] CodespaceRanges
		{
			get
			{
				return this.codespaceRanges;
			}
			set
			{
				this.codespaceRanges = value;
			}
		}

		/// <summary>
		/// Tokens are read one at a time. Tokens starting with ASCII 'b' or 'e' are tested as
		/// section keywords, and every other token is pushed onto operands. A section's operands
		/// are handled when its end keyword arrives: in pairs for codespace and char sections, in
		/// triples for range sections. Leftover tokens that do not fill a pair or triple are
		/// ignored.
		/// </summary>
		internal static CMap Parse(byte[] b)
		{
			CMap cMap = new CMap();
			bool beginCodespace = false;
			bool endCodespace = false;
			bool beginCidRange = false;
			bool endCidRange = false;
			bool beginBfRange = false;
			bool endBfRange = false;
			bool beginCidChar = false;
			bool endCidChar = false;
			bool beginBfChar = false;
			bool endBfChar = false;
			// Collects ranges across every codespace section, so each end keyword installs all
			// ranges parsed so far.
			ArrayList ranges = new ArrayList();
			ArrayList operands = new ArrayList();
			int idx = 0;
			byte[] token = CosParserHelper.ExtractNextObject(b, idx, out idx);
			while (token != null)
			{
				// Any token starting with 'b' or 'e' resets all ten flags, leaving only the
				// matching one set; a begin keyword is then skipped without becoming an operand.
				if (token[0] == 98 || token[0] == 101)
				{
					string keyword = Encoding.ASCII.GetString(token);
					beginCodespace = (keyword == "begincodespacerange");
					endCodespace = (keyword == "endcodespacerange");
					beginCidRange = (keyword == "begincidrange");
					endCidRange = (keyword == "endcidrange");
					beginBfRange = (keyword == "beginbfrange");
					endBfRange = (keyword == "endbfrange");
					beginCidChar = (keyword == "begincidchar");
					endCidChar = (keyword == "endcidchar");
					beginBfChar = (keyword == "beginbfchar");
					endBfChar = (keyword == "endbfchar");
					if (beginCodespace || beginCidRange || beginBfRange || beginCidChar || beginBfChar)
					{
						token = CosParserHelper.ExtractNextObject(b, idx, out idx);
						continue;
					}
				}
				// The begin flag is still set on the first token after the keyword, so the count
				// before the keyword, and anything gathered earlier, is cleared before that token
				// is stored.
				if (beginCodespace || beginCidRange || beginBfRange || beginCidChar || beginBfChar)
				{
					operands.Clear();
					beginBfChar = (beginCidChar = (beginBfRange = (beginCidRange = (beginCodespace = false))));
				}
				if (endCodespace)
				{
					for (int i = 0; i + 1 < operands.Count; i += 2)
					{
						byte[] low = (byte[])operands[i];
						byte[] high = (byte[])operands[i + 1];
						CodespaceRange codespaceRange = new CodespaceRange();
						// Each token carries one leading byte that is not part of the code, so a
						// three-byte token gives a two-byte range; an End shorter than Start keeps
						// zeros in the missing places.
						codespaceRange.CodeLength = low.Length - 1;
						codespaceRange.Start = new byte[codespaceRange.CodeLength];
						codespaceRange.End = new byte[codespaceRange.CodeLength];
						for (int j = 1; j < low.Length; j++)
						{
							codespaceRange.Start[j - 1] = low[j];
							if (j < high.Length)
							{
								codespaceRange.End[j - 1] = high[j];
							}
						}
						codespaceRange.ComputeValues();
						ranges.Add(codespaceRange);
					}
					endCodespace = false;
					cMap.CodespaceRanges = (CodespaceRange[])ranges.ToArray(typeof(CodespaceRange));
				}
				if (endCidRange || endBfRange)
				{
					endBfRange = (endCidRange = false);
					// Operands come as start code, end code and destination; an entry for which no
					// range is found is dropped.
					for (int k = 0; k + 2 < operands.Count; k += 3)
					{
						byte[] startCode = (byte[])operands[k];
						byte[] endCode = (byte[])operands[k + 1];
						byte[] destination = (byte[])operands[k + 2];
						CMapEntry cMapEntry = CMap.CreateEntry(startCode, endCode, destination);
						CodespaceRange codespaceRange = CMap.FindCodespaceRange(cMap.CodespaceRanges, cMapEntry);
						if (codespaceRange != null)
						{
							codespaceRange.Entries.Add(cMapEntry);
						}
					}
				}
				if (endCidChar || endBfChar)
				{
					endBfChar = (endCidChar = false);
					// A single-code mapping is stored as an entry whose start and end are the same
					// code.
					for (int l = 0; l + 1 < operands.Count; l += 2)
					{
						byte[] code = (byte[])operands[l];
						byte[] destination = (byte[])operands[l + 1];
						CMapEntry entry = CMap.CreateEntry(code, code, destination);
						CodespaceRange codespaceRange = CMap.FindCodespaceRange(cMap.CodespaceRanges, entry);
						if (codespaceRange != null)
						{
							codespaceRange.Entries.Add(entry);
						}
					}
				}
				// The end keyword itself is also stored here; it is cleared together with the
				// count when the next section begins.
				operands.Add(token);
				token = CosParserHelper.ExtractNextObject(b, idx, out idx);
			}
			return cMap;
		}

		/// <summary>
		/// Builds an entry whose Cid array holds all destination values, while CharIndex marks
		/// where each group begins, so CharIndex[j] to CharIndex[j+1] spans group j. The first byte
		/// of the destination picks the form: 35 gives byte pairs, 91 an array of such tokens, and
		/// anything else a decimal number read from ASCII digits.
		/// </summary>
		private static CMapEntry CreateEntry(byte[] startCode, byte[] endCode, byte[] destination)
		{
			CMapEntry cMapEntry = new CMapEntry();
			List<int> cids = new List<int>();
			List<int> charIndex = new List<int>();
			charIndex.Add(0);
			if (destination[0] == 35)
			{
				int value = 0;
				int multiplier = 1;
				// One data byte gives a single value and leaves CharIndex as just [0];
				// DecodeGlyphs reads this through its single-Cid path.
				if (destination.Length == 2)
				{
					cids.Add((int)destination[1]);
				}
				else
				{
					// Bytes after the marker are read in big-endian pairs: for 00 41 00 42 the
					// loop yields 65 then 66, and CharIndex becomes [0, 2]; an odd last byte is
					// never added.
					multiplier = 256;
					value = 0;
					for (int i = 1; i < destination.Length; i++)
					{
						value += (int)destination[i] * multiplier;
						multiplier /= 256;
						if (i % 2 == 0)
						{
							cids.Add(value);
							multiplier = 256;
							value = 0;
						}
					}
					charIndex.Add(cids.Count);
				}
			}
			else if (destination[0] == 91)
			{
				// Each array item becomes one group. For item bytes 00 41 00 42, 66 and then 65
				// are inserted at the group start, giving [65, 66]. CharIndex gains the running
				// count after each item.
				ArrayList items = CosParserHelper.UnpackArray(destination);
				for (int j = 0; j < items.Count; j++)
				{
					byte[] item = (byte[])items[j];
					int value = 0;
					int multiplier = 1;
					int position = 1;
					int first = cids.Count;
					// Array items are read back to front, so inserting at the item's first place
					// keeps the values in forward order across each item.
					for (int k = item.Length - 1; k >= 1; k--)
					{
						value += (int)item[k] * multiplier;
						multiplier *= 256;
						if (position % 2 == 0)
						{
							cids.Insert(first, value);
							value = 0;
							multiplier = 1;
						}
						position++;
					}
					charIndex.Add(cids.Count);
				}
			}
			else
			{
				// Digits are weighted from the last one: token 1234 gives 4, 30, 200 and 1000,
				// which sum to 1234.
				int number = 0;
				int multiplier = 1;
				for (int l = destination.Length - 1; l >= 0; l--)
				{
					number += ((int)destination[l] - 48) * multiplier;
					multiplier *= 10;
				}
				cids.Add(number);
				charIndex.Add(cids.Count);
			}
			cMapEntry.Cid = cids.ToArray();
			cMapEntry.CharIndex = charIndex.ToArray();
			// The leading byte of each code token is dropped, as in the codespace ranges, so entry
			// and range code lengths can be compared directly.
			cMapEntry.StartCode = new byte[startCode.Length - 1];
			cMapEntry.EndCode = new byte[endCode.Length - 1];
			for (int m = 1; m < startCode.Length; m++)
			{
				cMapEntry.StartCode[m - 1] = startCode[m];
				if (m < endCode.Length)
				{
					cMapEntry.EndCode[m - 1] = endCode[m];
				}
			}
			// The StartCode and EndCode setters ran on the zero-filled arrays before the bytes
			// were copied in, so the values are recomputed here.
			cMapEntry.ComputeValues();
			return cMapEntry;
		}

		/// <summary>
		/// Picks the first range whose code length equals the entry's start code length and that
		/// contains the start code, either byte by byte or as a whole number. When there is only
		/// one range, it is returned even if nothing matches, so a CMap with one codespace keeps
		/// every entry.
		/// </summary>
		private static CodespaceRange FindCodespaceRange(CodespaceRange[] ranges, CMapEntry entry)
		{
			for (int i = 0; i < ranges.Length; i++)
			{
				if (ranges[i].CodeLength == entry.StartCode.Length)
				{
					bool matches = true;
					for (int j = 0; j < ranges[i].CodeLength; j++)
					{
						if (entry.StartCode[j] < ranges[i].Start[j] || entry.StartCode[j] > ranges[i].End[j])
						{
							matches = false;
							break;
						}
					}
					// The byte check can fail where the whole value fits: range 8140 to 82FC
					// rejects code 81FE on its second byte, but 0x81FE lies between the two
					// values, so it still matches.
					if (!matches && entry.StartCodeValue >= ranges[i].StartValue && entry.StartCodeValue <= ranges[i].EndValue)
					{
						matches = true;
					}
					if (matches)
					{
						return ranges[i];
					}
				}
			}
			if (ranges.Length == 1)
			{
				return ranges[0];
			}
			return null;
		}

		internal string[] GetGlyphNames()
		{
			return null;
		}

		/// <summary>
		/// Walks data from index 1, leaving byte 0 unread, and advances by the width of whatever
		/// was decoded at each position. A position that matches a CMap entry yields the mapped
		/// value; otherwise the encoding decides whether a glyph-name lookup, a two-byte value or
		/// nothing is produced.
		/// </summary>
		internal List<PDFGlyph> DecodeGlyphs(byte[] data, FontEncoding encoding, string[] glyphNames)
		{
			List<PDFGlyph> glyphs = new List<PDFGlyph>();
			int step = 1;
			for (int i = 1; i < data.Length; i += step)
			{
				CodespaceRange range = this.FindCodespaceRange(data[i]);
				if (range != null)
				{
					bool found = false;
					// Each entry is assumed to match until a byte falls outside its start and end
					// bytes or past the end of data; the first match wins and ends this loop, and
					// a range with no entries leaves found false.
					for (int j = 0; j < range.Entries.Count; j++)
					{
						found = true;
						CMapEntry entry = (CMapEntry)range.Entries[j];
						for (int k = 0; k < entry.StartCode.Length; k++)
						{
							if (i + k >= data.Length || k >= entry.EndCode.Length || data[i + k] < entry.StartCode[k] || data[i + k] > entry.EndCode[k])
							{
								found = false;
								break;
							}
						}
						if (found)
						{
							// Setting step here makes the outer loop skip the whole code once the
							// continue below runs.
							step = entry.StartCode.Length;
							int[] codes = new int[1];
							int multiplier = 1;
							for (int l = i + entry.StartCode.Length - 1; l >= i; l--)
							{
								codes[0] += (int)data[l] * multiplier;
								multiplier *= 256;
							}
							// For an entry with one Cid, the offset is added to that Cid: entry
							// 0020 to 007E with Cid 32 maps code 0041 to 33 + 32 = 65. With
							// several Cids, the offset selects a group, and an offset outside the
							// groups gives an empty array, so the glyph is an empty string.
							int offset = codes[0] - entry.StartCodeValue;
							if (entry.Cid.Length == 1)
							{
								codes[0] = offset + entry.Cid[0];
							}
							else
							{
								codes = entry.GetCids(offset);
							}
							if (codes.Length == 1)
							{
								// Values 64256 to 64262, the ligatures from U+FB00, are spelled
								// out as letters, except 64261, which is handled like any other
								// value; other values are cast to char, keeping only the low 16
								// bits.
								switch (codes[0])
								{
								case 64256:
									glyphs.Add(new PDFGlyph("ff"));
									break;
								case 64257:
									glyphs.Add(new PDFGlyph("fi"));
									break;
								case 64258:
									glyphs.Add(new PDFGlyph("fl"));
									break;
								case 64259:
									glyphs.Add(new PDFGlyph("ffi"));
									break;
								case 64260:
									glyphs.Add(new PDFGlyph("ffl"));
									break;
								case 64262:
									glyphs.Add(new PDFGlyph("st"));
									break;
								default:
									glyphs.Add(new PDFGlyph(((char)codes[0]).ToString()));
									break;
								}
							}
							else
							{
								StringBuilder stringBuilder = new StringBuilder();
								for (int m = 0; m < codes.Length; m++)
								{
									stringBuilder.Append((char)codes[m]);
								}
								glyphs.Add(new PDFGlyph(stringBuilder.ToString()));
							}
							break;
						}
					}
					if (found)
					{
						continue;
					}
				}
				// No entry matched: advance by one byte unless a two-byte encoding below sets a
				// wider step.
				step = 1;
				if (encoding == FontEncoding.StandardEncoding || encoding == FontEncoding.PDFDocEncoding || encoding == FontEncoding.WinAnsiEncoding || encoding == FontEncoding.MacExpertEncoding || encoding == FontEncoding.MacRomanEncoding)
				{
					// The byte indexes the font's glyph names, and the name's place in the shared
					// name table gives its Unicode value; a byte with no name or an unknown name
					// adds no glyph.
					if ((int)data[i] < glyphNames.Length)
					{
						string glyphName = glyphNames[(int)data[i]];
						int nameIndex = Array.IndexOf<string>(FontEncodingTables.GlyphNames, glyphName);
						if (nameIndex != -1 && nameIndex < FontEncodingTables.GlyphUnicodes.Length)
						{
							char ch = (char)FontEncodingTables.GlyphUnicodes[nameIndex];
							glyphs.Add(new PDFGlyph(ch.ToString()));
						}
					}
				} else
				{
					// Any other encoding skips the byte without adding a glyph.
					if (encoding != FontEncoding.IdentityHEncoding && encoding != FontEncoding.UniCNSUCS2HEncoding && encoding != FontEncoding.UniGBUCS2HEncoding && encoding != FontEncoding.UniJISUCS2HEncoding && encoding != FontEncoding.UniKSUCS2HEncoding)
					{
						continue;
					}
					if (i + 1 >= data.Length)
					{
						continue;
					}
					// Identity-H and the UCS-2 encodings read two bytes big-endian, so 00 41 gives
					// 'A'; a lone last byte is dropped.
					int code = (int)data[i] * 256 + (int)data[i + 1];
					glyphs.Add(new PDFGlyph(((char)code).ToString()));
					step = 2;
				}
			}
			return glyphs;
		}

		/// <summary>
		/// Only the first byte is compared, against each range's first start and end byte. As in
		/// the static overload, a single range is returned even when it does not contain the byte.
		/// </summary>
		private CodespaceRange FindCodespaceRange(byte firstByte)
		{
			for (int i = 0; i < this.codespaceRanges.Length; i++)
			{
				if (this.codespaceRanges[i].Start[0] <= firstByte && this.codespaceRanges[i].End[0] >= firstByte)
				{
					return this.codespaceRanges[i];
				}
			}
			if (this.codespaceRanges.Length == 1)
			{
				return this.codespaceRanges[0];
			}
			return null;
		}
	}
}
