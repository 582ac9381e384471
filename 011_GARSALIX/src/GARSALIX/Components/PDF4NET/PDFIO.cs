/*
 * Byte-level helpers for reading and writing PDF data: the file header, raw text writes, object
 * encryption hand-offs, name escaping, and stream filters. The only shared state is one Random
 * instance, used under a lock. DecodeFilters splits the /Filter text and passes the data through
 * each decoder in the order listed, feeding each result into the next. FlateEncode and FlateDecode
 * handle the zlib framing around .NET's raw DeflateStream. UndoPredictor is not called from
 * DecodeFilters, so a caller must run it separately on the output of the decoders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using GARSALIX.Components.PDF4NET.Security;

namespace GARSALIX.Components.PDF4NET
{
    /// <summary>
    /// Stream and data helpers (the reader calls this type PDFIO): file header, stream filters
    /// (Flate, LZW, ASCII85, ASCIIHex, RunLength, predictors), encryption of object data, name
    /// escaping and raw writes.
    /// </summary>
    internal static class PDFIO
    {
        /// <summary>
        /// A single Random shared by all callers; NextRandomNumber locks it because Random is not
        /// safe for concurrent use.
        /// </summary>
        private static readonly Random random = new Random();

        #region Header, writing, comparing
        /// <summary>The file header for the given version ("1.4"), with the binary comment line.</summary>
        internal static byte[] CreateFileHeader(string version)
        {
            // For "1.4" this gives "%PDF-1.4\n%", and the next lines add four bytes and a newline
            // to finish the second comment line.
            byte[] header = Encoding.ASCII.GetBytes("%PDF-" + version + "\n%");
            // Five extra bytes: the four binary marker bytes plus the closing newline.
            byte[] result = new byte[header.Length + 5];
            Array.Copy(header, result, header.Length);
            result[header.Length] = 0xE2;
            result[header.Length + 1] = 0xE3;
            result[header.Length + 2] = 0xCF;
            result[header.Length + 3] = 0xD3;
            result[header.Length + 4] = (byte)'\n';
            return result;
        }

        /// <summary>A random non-negative number (save session IDs).</summary>
        internal static int NextRandomNumber()
        {
            lock (random)
            {
                // Next(int.MaxValue) returns 0 through int.MaxValue - 1, so the result is never
                // negative.
                return random.Next(int.MaxValue);
            }
        }

        /// <summary>Writes the text to the stream, one byte per character.</summary>
        internal static void WriteText(Stream stream, string text)
        {
            // Only the low 8 bits of each char are kept. For example, 'é' (U+00E9) is written as
            // the single byte 0xE9.
            byte[] data = new byte[text.Length];
            for (int i = 0; i < text.Length; i++)
                data[i] = (byte)text[i];
            stream.Write(data, 0, data.Length);
        }

        /// <summary>True when both arrays are null, or hold the same elements.</summary>
        internal static bool ArraysEqual(Array first, Array second)
        {
            // Both null gives true; exactly one null gives false.
            if (first == null || second == null)
                return first == second;
            if (first.Length != second.Length)
                return false;
            for (int i = 0; i < first.Length; i++)
            {
                // object.Equals compares boxed values by value, so two int[] arrays with equal
                // contents match even though their elements are separate boxes.
                if (!object.Equals(first.GetValue(i), second.GetValue(i)))
                    return false;
            }
            return true;
        }

        /// <summary>Reads a big-endian unsigned number of the given byte width (xref streams).</summary>
        internal static int ReadBigEndian(byte[] data, int offset, int width)
        {
            int value = 0;
            for (int i = 0; i < width; i++)
                value = (value << 8) | data[offset + i];
            return value;
        }
        #endregion

        #region Encryption
        /// <summary>Encrypts string or stream data of an object; returns it unchanged without a security manager.</summary>
        internal static byte[] EncryptData(PDFSecurityManager securityManager, int objectNumber, int generation, byte[] data)
        {
            // With no security manager, or no data, the same array is returned, so unencrypted
            // documents pass through unchanged.
            if (securityManager == null || data == null)
                return data;
            return securityManager.Encrypt(objectNumber, generation, data);
        }

        /// <summary>Decrypts string or stream data of an object; returns it unchanged without a security manager.</summary>
        internal static byte[] DecryptData(PDFSecurityManager securityManager, int objectNumber, int generation, byte[] data)
        {
            if (securityManager == null || data == null)
                return data;
            return securityManager.Decrypt(objectNumber, generation, data);
        }
        #endregion

        #region Names
        /// <summary>Escapes a name (without its slash): delimiters, '#', and bytes outside 0x21-0x7E become #xx.</summary>
        internal static string EscapeName(string name)
        {
            StringBuilder result = new StringBuilder();
            // Escaping works on UTF-8 bytes, not chars, so one non-ASCII character may become
            // several #xx escapes.
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                // For example, "A B" becomes "A#20B" and "a#b" becomes "a#23b". Printable bytes
                // that are not delimiters are copied as they are.
                if (b < 0x21 || b > 0x7E || "#()<>[]{}/%".IndexOf((char)b) >= 0)
                    result.AppendFormat("#{0:X2}", b);
                else
                    result.Append((char)b);
            }
            return result.ToString();
        }

        /// <summary>Undoes the #xx escapes of a name (without its slash).</summary>
        internal static string UnescapeName(string name)
        {
            // Names without '#' are returned unchanged, skipping the byte rebuild.
            if (name.IndexOf('#') < 0)
                return name;
            List<byte> bytes = new List<byte>();
            for (int i = 0; i < name.Length; i++)
            {
                int value;
                if (name[i] == '#' && i + 2 < name.Length &&
                    int.TryParse(name.Substring(i + 1, 2), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out value))
                {
                    bytes.Add((byte)value);
                    i += 2;
                }
                else
                {
                    // Characters that are not part of an escape are re-encoded as UTF-8, so they
                    // join the decoded bytes. This lets "#C3#A9" decode to 'é'.
                    foreach (byte b in Encoding.UTF8.GetBytes(name[i].ToString()))
                        bytes.Add(b);
                }
            }
            // The collected bytes are read back as UTF-8, mirroring EscapeName.
            return Encoding.UTF8.GetString(bytes.ToArray());
        }
        #endregion

        #region Filters
        /// <summary>
        /// Decodes stream data through the filters named in the /Filter value ("/FlateDecode" or an
        /// array such as "[/FlateDecode /ASCII85Decode ]"). Image filters (DCT, CCITT, JBIG2, JPX)
        /// are left for the image code, so decoding stops there.
        /// </summary>
        internal static byte[] DecodeFilters(byte[] data, string filter)
        {
            if (data == null || string.IsNullOrEmpty(filter))
                return data;
            // Brackets become spaces and each "/" gets a space before it. So
            // "[/FlateDecode/ASCII85Decode]" splits into "/FlateDecode" and "/ASCII85Decode".
            string[] filters = filter.Replace("[", " ").Replace("]", " ").Replace("/", " /").Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            // Filters run in the order listed, each one decoding the output of the one before.
            foreach (string name in filters)
            {
                switch (name)
                {
                    case "/FlateDecode":
                    case "/Fl":
                        data = FlateDecode(data);
                        break;
                    case "/LZWDecode":
                    case "/LZW":
                        data = LZWDecode(data);
                        break;
                    case "/ASCII85Decode":
                    case "/A85":
                        data = ASCII85Decode(data);
                        break;
                    case "/ASCIIHexDecode":
                    case "/AHx":
                        data = ASCIIHexDecode(data);
                        break;
                    case "/RunLengthDecode":
                    case "/RL":
                        data = RunLengthDecode(data);
                        break;
                    default:
                        // An unknown name, such as an image filter, stops decoding. The data is
                        // returned as decoded so far, and any later filters are not applied.
                        return data;
                }
            }
            return data;
        }

        /// <summary>Compresses data with Flate (zlib format: header, deflate data, Adler-32).</summary>
        internal static byte[] FlateEncode(byte[] data)
        {
            if (data == null)
                return null;
            using (MemoryStream output = new MemoryStream())
            {
                // The two-byte zlib header. 0x789C is 30876 = 31 × 996, which passes the
                // multiple-of-31 check in FlateDecode.
                output.WriteByte(0x78);
                output.WriteByte(0x9C);
                // leaveOpen is true, so disposing the DeflateStream flushes the last deflate block
                // without closing output, which still needs the checksum.
                using (DeflateStream deflate = new DeflateStream(output, CompressionMode.Compress, true))
                {
                    deflate.Write(data, 0, data.Length);
                }
                // The Adler-32 is computed over the uncompressed input and appended big-endian, as
                // the zlib trailer.
                Pdf4Net.Checksums.Adler32 adler = new Pdf4Net.Checksums.Adler32();
                adler.Update(data);
                uint checksum = (uint)adler.Value;
                output.WriteByte((byte)(checksum >> 24));
                output.WriteByte((byte)(checksum >> 16));
                output.WriteByte((byte)(checksum >> 8));
                output.WriteByte((byte)checksum);
                return output.ToArray();
            }
        }

        /// <summary>FlateDecode: zlib data (or raw deflate data without the zlib header).</summary>
        internal static byte[] FlateDecode(byte[] data)
        {
            // Input shorter than two bytes is returned unchanged, because no zlib header can be
            // checked.
            if (data == null || data.Length < 2)
                return data;
            int offset = 0;
            // A zlib header has compression method 8 in the low nibble of the first byte, and its
            // 16-bit value is a multiple of 31. When both hold, the two header bytes are skipped;
            // otherwise the data is inflated as raw deflate.
            if ((data[0] & 0x0F) == 8 && ((data[0] << 8) | data[1]) % 31 == 0)
                offset = 2;
            using (MemoryStream input = new MemoryStream(data, offset, data.Length - offset))
            using (DeflateStream inflate = new DeflateStream(input, CompressionMode.Decompress))
            using (MemoryStream output = new MemoryStream())
            {
                byte[] buffer = new byte[8192];
                // Output is collected in 8192-byte chunks until Read returns 0.
                try
                {
                    int read;
                    while ((read = inflate.Read(buffer, 0, buffer.Length)) > 0)
                        output.Write(buffer, 0, read);
                }
                catch (InvalidDataException)
                {
                    // A damaged end (often the Adler-32 or a truncated block) keeps what was inflated.
                }
                // After a damaged stream, this returns whatever was inflated before the error.
                return output.ToArray();
            }
        }

        /// <summary>ASCII85Decode.</summary>
        internal static byte[] ASCII85Decode(byte[] data)
        {
            MemoryStream output = new MemoryStream();
            uint tuple = 0;
            int count = 0;
            for (int i = 0; i < data.Length; i++)
            {
                byte c = data[i];
                // '~' begins the "~>" end marker, so everything after it is ignored.
                if (c == '~')
                    break;
                // 'z' stands for four zero bytes, but only at the start of a group. Inside a group
                // it is treated as an ordinary character, and since it lies beyond 'u' it is
                // skipped.
                if (c == 'z' && count == 0)
                {
                    output.Write(new byte[4], 0, 4);
                    continue;
                }
                // Whitespace and any other byte outside '!'..'u' is skipped without ending the
                // group.
                if (c < '!' || c > 'u')
                    continue;
                // Each digit is a base-85 value from 0 to 84. Five digits fill the 32-bit tuple,
                // which is written high byte first.
                tuple = tuple * 85 + (uint)(c - '!');
                count++;
                if (count == 5)
                {
                    output.WriteByte((byte)(tuple >> 24));
                    output.WriteByte((byte)(tuple >> 16));
                    output.WriteByte((byte)(tuple >> 8));
                    output.WriteByte((byte)tuple);
                    tuple = 0;
                    count = 0;
                }
            }
            // A final group of n digits (2 to 4) is padded with 'u' (84) up to five digits, and
            // only n - 1 bytes are written. For example, 3 digits give 2 bytes. A single leftover
            // digit produces nothing.
            if (count > 1)
            {
                for (int i = count; i < 5; i++)
                    tuple = tuple * 85 + 84;
                for (int i = 0; i < count - 1; i++)
                    output.WriteByte((byte)(tuple >> (24 - 8 * i)));
            }
            return output.ToArray();
        }

        /// <summary>RunLengthDecode.</summary>
        internal static byte[] RunLengthDecode(byte[] data)
        {
            MemoryStream output = new MemoryStream();
            int i = 0;
            while (i < data.Length)
            {
                int length = data[i++];
                // A length byte of 128 marks the end of the data.
                if (length == 128)
                    break;
                if (length < 128)
                {
                    // Lengths 0..127 copy the next length + 1 bytes literally. The count is
                    // clamped to the bytes left, so a short tail copies what remains.
                    int count = Math.Min(length + 1, data.Length - i);
                    output.Write(data, i, count);
                    i += count;
                }
                else if (i < data.Length)
                {
                    byte value = data[i++];
                    // Lengths 129..255 repeat the next byte 257 - length times. For example, 255
                    // gives 2 copies and 129 gives 128.
                    for (int j = 0; j < 257 - length; j++)
                        output.WriteByte(value);
                }
            }
            return output.ToArray();
        }

        /// <summary>ASCIIHexDecode.</summary>
        internal static byte[] ASCIIHexDecode(byte[] data)
        {
            MemoryStream output = new MemoryStream();
            int high = -1;
            for (int i = 0; i < data.Length; i++)
            {
                int c = data[i];
                // '>' ends the data. Whitespace and other non-hex bytes are skipped.
                if (c == '>')
                    break;
                int value;
                if (c >= '0' && c <= '9') value = c - '0';
                else if (c >= 'a' && c <= 'f') value = c - 'a' + 10;
                else if (c >= 'A' && c <= 'F') value = c - 'A' + 10;
                else continue;
                // The first digit of each pair is held in high until its partner arrives. high =
                // -1 means no digit is pending.
                if (high < 0)
                {
                    high = value;
                }
                else
                {
                    output.WriteByte((byte)((high << 4) | value));
                    high = -1;
                }
            }
            // An odd final digit is treated as if followed by 0, so a trailing "7" gives 0x70.
            if (high >= 0)
                output.WriteByte((byte)(high << 4));
            return output.ToArray();
        }

        /// <summary>LZWDecode (early change 1).</summary>
        internal static byte[] LZWDecode(byte[] data)
        {
            MemoryStream output = new MemoryStream();
            List<byte[]> table = new List<byte[]>(4096);
            // Codes 0..255 are the single bytes. The two null slots reserve 256 (clear table) and
            // 257 (end of data), so new entries start at code 258.
            for (int i = 0; i < 256; i++)
                table.Add(new byte[] { (byte)i });
            table.Add(null);
            table.Add(null);
            int codeLength = 9;
            int bitBuffer = 0;
            int bitCount = 0;
            byte[] previous = null;
            for (int i = 0; i < data.Length; i++)
            {
                bitBuffer = (bitBuffer << 8) | data[i];
                bitCount += 8;
                while (bitCount >= codeLength)
                {
                    // Codes are read most significant bit first from the bit buffer. The mask
                    // drops older bits already consumed.
                    int code = (bitBuffer >> (bitCount - codeLength)) & ((1 << codeLength) - 1);
                    bitCount -= codeLength;
                    if (code == 256)
                    {
                        // Clear removes every learned entry, resets the width to 9 bits, and
                        // forgets the previous entry, so the next code adds nothing to the table.
                        table.RemoveRange(258, table.Count - 258);
                        codeLength = 9;
                        previous = null;
                        continue;
                    }
                    if (code == 257)
                        return output.ToArray();
                    byte[] entry;
                    // A known code outputs its entry, and also adds previous plus the entry's
                    // first byte to the table.
                    if (code < table.Count && table[code] != null)
                    {
                        entry = table[code];
                        if (previous != null)
                            table.Add(Append(previous, entry[0]));
                    }
                    else if (previous != null)
                    {
                        // A code that is not yet in the table must be the one about to be added,
                        // and its value is previous plus previous's own first byte.
                        entry = Append(previous, previous[0]);
                        table.Add(entry);
                    }
                    else
                    {
                        // An unknown code with no previous entry cannot be resolved, so decoding
                        // ends with the output so far.
                        return output.ToArray();
                    }
                    output.Write(entry, 0, entry.Length);
                    previous = entry;
                    // Early change: the width grows one code before the limit. When the table
                    // reaches 511 entries, 511 + 1 ≥ 512, so the next code is read with 10 bits.
                    // The width never goes beyond 12.
                    if (table.Count + 1 >= (1 << codeLength) && codeLength < 12)
                        codeLength++;
                }
            }
            return output.ToArray();
        }

        /// <summary>
        /// Returns a new array holding data followed by value; the input array is not changed.
        /// </summary>
        private static byte[] Append(byte[] data, byte value)
        {
            byte[] result = new byte[data.Length + 1];
            Array.Copy(data, result, data.Length);
            result[data.Length] = value;
            return result;
        }

        /// <summary>
        /// Undoes a TIFF (2) or PNG (10-15) predictor. Each PNG row starts with its filter type byte.
        /// </summary>
        internal static byte[] UndoPredictor(byte[] data, int predictor, int bitsPerComponent, int rows, int columns, int colors)
        {
            // Predictor 1 or lower means no prediction, so the data is returned as is.
            if (predictor < 2 || data == null)
                return data;
            // bytesPerPixel is at least 1, so for depths below 8 bits the "left" neighbour is the
            // previous byte. For example, 3 colours at 8 bits give 3.
            int bytesPerPixel = Math.Max(1, (colors * bitsPerComponent + 7) / 8);
            // For example, 100 columns × 3 colours × 8 bits gives a row length of 300 bytes.
            int rowLength = (columns * colors * bitsPerComponent + 7) / 8;
            if (predictor == 2)
            {
                // The TIFF predictor is undone only for 8-bit components. Other depths come back
                // unchanged.
                if (bitsPerComponent != 8)
                    return data;
                byte[] result = (byte[])data.Clone();
                // Each byte gets back the already-restored byte one pixel to its left in the same
                // row, wrapping modulo 256.
                for (int row = 0; row * rowLength < result.Length; row++)
                {
                    int start = row * rowLength;
                    for (int i = bytesPerPixel; i < rowLength && start + i < result.Length; i++)
                        result[start + i] = (byte)(result[start + i] + result[start + i - bytesPerPixel]);
                }
                return result;
            }

            MemoryStream output = new MemoryStream();
            // prior starts as zeros, so the first PNG row sees 0 for up and upLeft.
            byte[] prior = new byte[rowLength];
            byte[] current = new byte[rowLength];
            int offset = 0;
            while (offset < data.Length)
            {
                // Each PNG row begins with its filter type byte. Types 0 and any unknown value
                // leave the row's bytes as they are.
                int type = data[offset++];
                int count = Math.Min(rowLength, data.Length - offset);
                // The buffer is cleared before copying, so a short final row does not keep bytes
                // from an earlier row. Only count bytes of it are written out.
                Array.Clear(current, 0, rowLength);
                Array.Copy(data, offset, current, 0, count);
                offset += count;
                for (int i = 0; i < rowLength; i++)
                {
                    int left = i >= bytesPerPixel ? current[i - bytesPerPixel] : 0;
                    int up = prior[i];
                    int upLeft = i >= bytesPerPixel ? prior[i - bytesPerPixel] : 0;
                    switch (type)
                    {
                        case 1: current[i] = (byte)(current[i] + left); break;
                        case 2: current[i] = (byte)(current[i] + up); break;
                        // Average adds the floor of the mean of left and up.
                        case 3: current[i] = (byte)(current[i] + ((left + up) >> 1)); break;
                        case 4:
                            int p = left + up - upLeft;
                            int pa = Math.Abs(p - left), pb = Math.Abs(p - up), pc = Math.Abs(p - upLeft);
                            // Paeth picks the neighbour closest to left + up - upLeft, preferring
                            // left, then up, on ties. For example, left 10, up 20, upLeft 15 give
                            // p = 15, with distances 5, 5 and 0, so upLeft is chosen.
                            int predicted = (pa <= pb && pa <= pc) ? left : (pb <= pc ? up : upLeft);
                            current[i] = (byte)(current[i] + predicted);
                            break;
                    }
                }
                output.Write(current, 0, count);
                // The buffers are swapped so prior holds this decoded row for the next one,
                // without a copy.
                byte[] swap = prior; prior = current; current = swap;
            }
            return output.ToArray();
        }
        #endregion
    }
}
