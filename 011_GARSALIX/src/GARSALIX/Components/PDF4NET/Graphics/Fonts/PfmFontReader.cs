using System;
using System.Text;
using System.IO;

namespace GARSALIX.Components.PDF4NET.Graphics.Fonts
{
    /// <summary>
    /// Reads a binary PFM metrics file and maps its header, extension and width table onto a
    /// metrics object; the reads follow the file's field order, so no read may be skipped or
    /// reordered.
    /// </summary>
    internal class PfmFontReader
    {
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
                // The file is opened with FileShare.Read so other readers may keep it open at the
                // same time.
                stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                reader = new BinaryReader(stream, Encoding.ASCII);
            }
            catch (Exception ex)
            {
                throw new Exception("Can not open file '" + fileName + "' for reading. Error: " + ex.Message);
            }

            // The header must be read first because it supplies the offsets used by the three
            // seeks that follow.
            PfmHeader header = this.ReadHeader(reader);
            global::pdf4net_symbol02.pdf4net_symbol041 extension = this.ReadExtension(reader, (long)header.ahn);
            string faceName = this.ReadFaceName(reader, (long)header.ahs);
            // With an empty face name, the file name without folder or extension is used instead,
            // e.g. "C:\fonts\abc.pfm" gives "abc".
            if (faceName == "")
            {
                int start = fileName.LastIndexOf(@"\");
                start = (start == -1) ? 0 : (start + 1);
                int end = fileName.LastIndexOf(".");
                end = (end == -1) ? fileName.Length : end;
                faceName = fileName.Substring(start, end - start);
            }

            int[] widths = this.ReadWidths(reader, (long)header.aho, header.ahf, header.ahg);

            // Every read has completed by now; an exception thrown by an earlier read leaves the
            // stream open.
            stream.Close();
            Type1FontMetrics metrics = new Type1FontMetrics();
            metrics.FontName = faceName;
            // The font counts as fixed pitch when the low bit of the flag byte is clear or when the
            // two width fields read from the header are equal.
            metrics.IsFixedPitch = (((header.ahe & 1) == 0) || (header.pdf4net_symbol011 == header.pdf4net_symbol021));
            metrics.Ascender = header.pdf4net_symbol05;
            metrics.CapHeight = extension.pdf4net_symbol01;
            metrics.Descender = extension.pdf4net_symbol04;
            // The bounding box is derived rather than read: the left edge is -20 for fixed pitch
            // and -100 otherwise, and the other edges are padded by 5 or 10 units.
            metrics.FontBBox = new double[] { metrics.IsFixedPitch ? -20 : -100, -(extension.pdf4net_symbol04 + 5), header.pdf4net_symbol021 + 10, header.pdf4net_symbol05 + 5 };
            // The stored angle is in tenths of a degree, so a stored -120 gives -12.0.
            metrics.ItalicAngle = extension.ahu / 10f;
            metrics.StdVW = 80;
            metrics.XHeight = extension.pdf4net_symbol02;
            metrics.FirstChar = header.ahf;
            metrics.LastChar = header.ahg;
            double spaceWidth = 0;
            // The character range is inclusive and indexes the width array from zero, so first
            // char 32 maps widths[0] to character 32.
            for (int ch = header.ahf; ch <= header.ahg; ch++)
            {
                metrics.CharMetrics[ch] = widths[ch - header.ahf];
                if (ch == 32)
                {
                    spaceWidth = widths[ch - header.ahf];
                }
            }
            // The space width becomes the average width; it stays 0 when character 32 lies outside
            // the range.
            metrics.AverageWidth = spaceWidth;
            return metrics;

        }
        /// <summary>
        /// Each field is read in file order with the exact width (byte, 16-bit or 32-bit), because
        /// one wrong size shifts every later field.
        /// </summary>
        private PfmHeader ReadHeader(BinaryReader b)
        {
            PfmHeader pfm = new PfmHeader();
            pfm.pdf4net_symbol00 = b.ReadUInt16();
            pfm.agx = b.ReadUInt32();
            pfm.agy = b.ReadBytes(60);
            pfm.pdf4net_symbol01 = b.ReadUInt16();
            pfm.pdf4net_symbol02 = b.ReadUInt16();
            pfm.pdf4net_symbol03 = b.ReadUInt16();
            pfm.pdf4net_symbol04 = b.ReadUInt16();
            pfm.pdf4net_symbol05 = b.ReadUInt16();
            pfm.pdf4net_symbol06 = b.ReadUInt16();
            pfm.pdf4net_symbol07 = b.ReadUInt16();
            pfm.agz = b.ReadByte();
            pfm.aha = b.ReadByte();
            pfm.ahb = b.ReadByte();
            pfm.ahc = b.ReadUInt16();
            pfm.ahd = b.ReadByte();

            pfm.pdf4net_symbol09 = b.ReadUInt16();
            pfm.pdf4net_symbol001 = b.ReadUInt16();
            pfm.ahe = b.ReadByte();
            pfm.pdf4net_symbol011 = b.ReadUInt16();
            pfm.pdf4net_symbol021 = b.ReadUInt16();
            pfm.ahf = b.ReadByte();
            pfm.ahg = b.ReadByte();
            pfm.ahh = b.ReadByte();
            pfm.ahi = b.ReadByte();
            pfm.pdf4net_symbol031 = b.ReadUInt16();
            pfm.ahj = b.ReadUInt32();
            pfm.ahk = b.ReadUInt32();
            pfm.ahl = b.ReadUInt32();
            pfm.ahm = b.ReadUInt32();
            pfm.pdf4net_symbol041 = b.ReadUInt16();
            pfm.ahn = b.ReadUInt32();
            pfm.aho = b.ReadUInt32();
            pfm.ahp = b.ReadUInt32();
            pfm.ahq = b.ReadUInt32();
            pfm.ahr = b.ReadUInt32();
            pfm.ahs = b.ReadUInt32();

            return pfm;
        }
        private global::pdf4net_symbol02.pdf4net_symbol041 ReadExtension(BinaryReader b, long eSop)
        {
            b.BaseStream.Seek(eSop, SeekOrigin.Begin);
            global::pdf4net_symbol02.pdf4net_symbol041 pfmExt;
            pfmExt = new global::pdf4net_symbol02.pdf4net_symbol041();

            pfmExt.pdf4net_symbol00 = b.ReadUInt16();
            pfmExt.aht = b.ReadBytes(12);
            pfmExt.pdf4net_symbol01 = b.ReadUInt16();
            pfmExt.pdf4net_symbol02 = b.ReadUInt16();
            pfmExt.pdf4net_symbol03 = b.ReadUInt16();
            pfmExt.pdf4net_symbol04 = b.ReadUInt16();
            pfmExt.ahu = b.ReadInt16();
            pfmExt.ahv = b.ReadInt16();
            pfmExt.ahw = b.ReadInt16();
            pfmExt.ahx = b.ReadInt16();
            pfmExt.ahy = b.ReadInt16();
            pfmExt.pdf4net_symbol05 = b.ReadInt16();
            pfmExt.pdf4net_symbol06 = b.ReadInt16();

            return pfmExt;
        }
        /// <summary>
        /// The name is stored null-terminated; at most 256 bytes are read and the text is cut at
        /// the first zero byte, or kept whole if none appears.
        /// </summary>
        private string ReadFaceName(BinaryReader b, long eSop)
        {
            b.BaseStream.Seek(eSop, SeekOrigin.Begin);
            byte[] buf = b.ReadBytes(256);
            int i = 0;
            for (; i < buf.Length; i++)
            {
                if (buf[i] == 0) break;
            }
            string s = Encoding.ASCII.GetString(buf, 0, i);
            return s;
        }
        private int[] ReadWidths(BinaryReader b, long eSop, byte firstChar, byte lastChar)
        {
            // The array holds lastChar - firstChar + 1 entries, one 16-bit width each; a last char
            // below the first char gives a negative size and throws.
            int[] widths = new int[lastChar - firstChar + 1];
            b.BaseStream.Seek(eSop, SeekOrigin.Begin);
            for (int i = 0; i < widths.Length; i++)
            {
                widths[i] = b.ReadUInt16();
            }
            return widths;
        }


    }
}
