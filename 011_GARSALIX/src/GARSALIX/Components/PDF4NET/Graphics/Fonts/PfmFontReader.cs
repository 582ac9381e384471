/*
 * Reads a binary PFM metrics file and turns it into a Type1FontMetrics object. ReadFontMetrics
 * opens the file and reads the fixed header from the start. It then seeks to the offsets the
 * header gives for the extended metrics, the face name and the width table, and maps those values
 * onto the metrics. The three seek-based readers depend on the header being read first, since it
 * supplies their offsets and the character range.
 */
using System;
using System.Text;
using System.IO;

namespace GARSALIX.Components.PDF4NET.Graphics.Fonts
{
    internal class PfmFontReader
    {
        /// <summary>
        /// Path given to the constructor; it is used to open the file and also to derive a font
        /// name when the stored face name is empty.
        /// </summary>
        protected string fileName;
        internal PfmFontReader(string fileName)
        {
            this.fileName = fileName;
        }
        internal Type1FontMetrics ReadFontMetrics()
        {
            FileStream stream;
            BinaryReader reader;
            try
            {
                // FileShare.Read lets other readers open the same file during parsing; any open
                // failure is rethrown with a message naming the path.
                stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                reader = new BinaryReader(stream, Encoding.ASCII);
            }
            catch (Exception ex)
            {
                throw new Exception("Can not open file '" + fileName + "' for reading. Error: " + ex.Message);
            }

            // The header must come first from position 0, because ReadExtension, ReadFaceName and
            // ReadWidths all seek to offsets taken from it.
            PfmHeader header = this.ReadHeader(reader);
            PfmExtension extension = this.ReadExtension(reader, (long)header.dfExtMetricsOffset);
            string faceName = this.ReadFaceName(reader, (long)header.dfDriverInfo);
            if (faceName == "")
            {
                // Fallback name is the file name without directory and extension; only backslash
                // separators are recognised. For example, C:\fonts\abc.pfm gives start 9 and end
                // 12, so the name is "abc".
                int start = fileName.LastIndexOf(@"\");
                start = (start == -1) ? 0 : (start + 1);
                int end = fileName.LastIndexOf(".");
                end = (end == -1) ? fileName.Length : end;
                faceName = fileName.Substring(start, end - start);
            }

            int[] widths = this.ReadWidths(reader, (long)header.dfExtentTable, header.dfFirstChar, header.dfLastChar);

            stream.Close();
            Type1FontMetrics metrics = new Type1FontMetrics();
            metrics.FontName = faceName;
            // The font counts as fixed pitch when the low bit of the flag byte is clear or when the
            // two width fields read from the header are equal.
            metrics.IsFixedPitch = (((header.dfPitchAndFamily & 1) == 0) || (header.dfAvgWidth == header.dfMaxWidth));
            metrics.Ascender = header.dfAscent;
            metrics.CapHeight = extension.etmCapHeight;
            metrics.Descender = extension.etmLowerCaseDescent;
            // Left edge is -20 for fixed pitch and -100 otherwise, bottom is minus (descent + 5),
            // right is max width + 10 and top is ascent + 5. For example, descent 210, max width
            // 1000 and ascent 900 in a proportional font give [-100, -215, 1010, 905].
            metrics.FontBBox = new double[] { metrics.IsFixedPitch ? -20 : -100, -(extension.etmLowerCaseDescent + 5), header.dfMaxWidth + 10, header.dfAscent + 5 };
            // The slant is stored in tenths of a degree, so -120 becomes -12.
            metrics.ItalicAngle = extension.etmSlant / 10f;
            // StemV comes from this constant, not from the file.
            metrics.StdVW = 80;
            metrics.XHeight = extension.etmXHeight;
            metrics.FirstChar = header.dfFirstChar;
            metrics.LastChar = header.dfLastChar;
            double spaceWidth = 0;
            // Widths are keyed by character code while the array index is offset by dfFirstChar;
            // with dfFirstChar 32, widths[0] lands at code 32.
            for (int ch = header.dfFirstChar; ch <= header.dfLastChar; ch++)
            {
                metrics.CharMetrics[ch] = widths[ch - header.dfFirstChar];
                if (ch == 32)
                {
                    spaceWidth = widths[ch - header.dfFirstChar];
                }
            }
            // AverageWidth takes the space width, or 0 when code 32 lies outside the range;
            // PostScriptFont uses it to fill codes missing from CharMetrics.
            metrics.AverageWidth = spaceWidth;
            return metrics;

        }
        /// <summary>
        /// Fields are read strictly in file order, so the size and order of each read fixes where
        /// every later field is taken from; changing one read shifts all that follow.
        /// </summary>
        private PfmHeader ReadHeader(BinaryReader b)
        {
            PfmHeader pfm = new PfmHeader();
            pfm.dfVersion = b.ReadUInt16();
            pfm.dfSize = b.ReadUInt32();
            pfm.dfCopyright = b.ReadBytes(60);
            pfm.dfType = b.ReadUInt16();
            pfm.dfPoints = b.ReadUInt16();
            pfm.dfVertRes = b.ReadUInt16();
            pfm.dfHorizRes = b.ReadUInt16();
            pfm.dfAscent = b.ReadUInt16();
            pfm.dfInternalLeading = b.ReadUInt16();
            pfm.dfExternalLeading = b.ReadUInt16();
            pfm.dfItalic = b.ReadByte();
            pfm.dfUnderline = b.ReadByte();
            pfm.dfStrikeOut = b.ReadByte();
            pfm.dfWeight = b.ReadUInt16();
            pfm.dfCharSet = b.ReadByte();

            pfm.dfPixWidth = b.ReadUInt16();
            pfm.dfPixHeight = b.ReadUInt16();
            pfm.dfPitchAndFamily = b.ReadByte();
            pfm.dfAvgWidth = b.ReadUInt16();
            pfm.dfMaxWidth = b.ReadUInt16();
            pfm.dfFirstChar = b.ReadByte();
            pfm.dfLastChar = b.ReadByte();
            pfm.dfDefaultChar = b.ReadByte();
            pfm.dfBreakChar = b.ReadByte();
            pfm.dfWidthBytes = b.ReadUInt16();
            pfm.dfDevice = b.ReadUInt32();
            pfm.dfFace = b.ReadUInt32();
            pfm.dfBitsPointer = b.ReadUInt32();
            pfm.dfBitsOffset = b.ReadUInt32();
            pfm.dfSizeFields = b.ReadUInt16();
            pfm.dfExtMetricsOffset = b.ReadUInt32();
            pfm.dfExtentTable = b.ReadUInt32();
            pfm.dfOriginTable = b.ReadUInt32();
            pfm.dfPairKernTable = b.ReadUInt32();
            pfm.dfTrackKernTable = b.ReadUInt32();
            pfm.dfDriverInfo = b.ReadUInt32();

            return pfm;
        }
        /// <summary>
        /// Only the leading part of the extended metrics is read; the 12 bytes after etmSize are
        /// kept raw, and the slant and following fields are read as signed values.
        /// </summary>
        private PfmExtension ReadExtension(BinaryReader b, long offset)
        {
            b.BaseStream.Seek(offset, SeekOrigin.Begin);
            PfmExtension pfmExt;
            pfmExt = new PfmExtension();

            pfmExt.etmSize = b.ReadUInt16();
            pfmExt.aht = b.ReadBytes(12);
            pfmExt.etmCapHeight = b.ReadUInt16();
            pfmExt.etmXHeight = b.ReadUInt16();
            pfmExt.etmLowerCaseAscent = b.ReadUInt16();
            pfmExt.etmLowerCaseDescent = b.ReadUInt16();
            pfmExt.etmSlant = b.ReadInt16();
            pfmExt.etmSuperScript = b.ReadInt16();
            pfmExt.etmSubScript = b.ReadInt16();
            pfmExt.etmSuperScriptSize = b.ReadInt16();
            pfmExt.etmSubScriptSize = b.ReadInt16();
            pfmExt.etmUnderlineOffset = b.ReadInt16();
            pfmExt.etmUnderlineWidth = b.ReadInt16();

            return pfmExt;
        }
        /// <summary>
        /// Takes up to 256 bytes and cuts at the first zero byte; a zero in the first byte yields
        /// "", which makes ReadFontMetrics fall back to the file name.
        /// </summary>
        private string ReadFaceName(BinaryReader b, long offset)
        {
            b.BaseStream.Seek(offset, SeekOrigin.Begin);
            byte[] buf = b.ReadBytes(256);
            int i = 0;
            for (; i < buf.Length; i++)
            {
                if (buf[i] == 0) break;
            }
            string s = Encoding.ASCII.GetString(buf, 0, i);
            return s;
        }
        private int[] ReadWidths(BinaryReader b, long offset, byte firstChar, byte lastChar)
        {
            // One width per code in the inclusive range, e.g. 32..255 gives 224 entries, each read
            // as an unsigned 16-bit value.
            int[] widths = new int[lastChar - firstChar + 1];
            b.BaseStream.Seek(offset, SeekOrigin.Begin);
            for (int i = 0; i < widths.Length; i++)
            {
                widths[i] = b.ReadUInt16();
            }
            return widths;
        }


    }
}
