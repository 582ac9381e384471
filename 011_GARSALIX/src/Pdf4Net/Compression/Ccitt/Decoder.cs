/*
 * Turns a CCITT fax bit stream into a packed bitmap. The static constructor fills two lookup
 * tables from code strings, keyed by code length and bit value, and ReadRun walks them bit by bit.
 * Decode loops over the rows, handling EOL, end-of-block and byte alignment, and hands each row to
 * either the one-dimensional run reader or the two-dimensional mode reader. Both readers fill a
 * list of changing elements, which are pixel positions where the colour flips, starting from
 * white. WriteRow paints that list, and it then becomes the reference row for the next
 * two-dimensional row. All reads share the single bitPosition cursor, so the order of the Peek,
 * Bit and skip calls in Decode matters.
 */
using System;
using System.Collections.Generic;

namespace Pdf4Net.Compression.Ccitt
{
    /// <summary>
    /// CCITT fax decoder (ITU-T T.4 and T.6) for the /CCITTFaxDecode filter: Group 3 one-dimensional
    /// (K = 0), Group 3 two-dimensional (K &gt; 0) and Group 4 (K &lt; 0). The result has one bit per
    /// pixel, rows padded to whole bytes, 1 for white unless BlackIs1 is set.
    /// </summary>
    internal class Decoder
    {
        private const int EOL = -2;
        private const int Invalid = -1;

        /// <summary>
        /// Run lengths of the white and black codes, keyed as Add builds them. ReadRun looks up
        /// every prefix length from 1 to 13 bits, so two codes of different lengths with the same
        /// bits stay distinct.
        /// </summary>
        private static readonly Dictionary<int, int> whiteCodes = new Dictionary<int, int>();
        private static readonly Dictionary<int, int> blackCodes = new Dictionary<int, int>();

        private readonly byte[] data;
        private readonly Pdf4Net.Graphics.CompressionType compression;
        private readonly bool endOfLine;
        private readonly bool encodedByteAlign;
        private readonly int width;
        private readonly int height;
        private readonly bool endOfBlock;
        private readonly bool blackIs1;
        /// <summary>
        /// Bit cursor into data, counted from the most significant bit of the first byte. Bit,
        /// SkipEol and AlignToByte advance it; Peek never does.
        /// </summary>
        private int bitPosition;

        static Decoder()
        {
            string[] white = {
                "00110101", "000111", "0111", "1000", "1011", "1100", "1110", "1111", "10011", "10100", "00111", "01000",
                "001000", "000011", "110100", "110101", "101010", "101011", "0100111", "0001100", "0001000", "0010111",
                "0000011", "0000100", "0101000", "0101011", "0010011", "0100100", "0011000", "00000010", "00000011",
                "00011010", "00011011", "00010010", "00010011", "00010100", "00010101", "00010110", "00010111", "00101000",
                "00101001", "00101010", "00101011", "00101100", "00101101", "00000100", "00000101", "00001010", "00001011",
                "01010010", "01010011", "01010100", "01010101", "00100100", "00100101", "01011000", "01011001", "01011010",
                "01011011", "01001010", "01001011", "00110010", "00110011", "00110100" };
            string[] whiteMakeup = {
                "11011", "10010", "010111", "0110111", "00110110", "00110111", "01100100", "01100101", "01101000",
                "01100111", "011001100", "011001101", "011010010", "011010011", "011010100", "011010101", "011010110",
                "011010111", "011011000", "011011001", "011011010", "011011011", "010011000", "010011001", "010011010",
                "011000", "010011011" };
            string[] black = {
                "0000110111", "010", "11", "10", "011", "0011", "0010", "00011", "000101", "000100", "0000100", "0000101",
                "0000111", "00000100", "00000111", "000011000", "0000010111", "0000011000", "0000001000", "00001100111",
                "00001101000", "00001101100", "00000110111", "00000101000", "00000010111", "00000011000", "000011001010",
                "000011001011", "000011001100", "000011001101", "000001101000", "000001101001", "000001101010",
                "000001101011", "000011010010", "000011010011", "000011010100", "000011010101", "000011010110",
                "000011010111", "000001101100", "000001101101", "000011011010", "000011011011", "000001010100",
                "000001010101", "000001010110", "000001010111", "000001100100", "000001100101", "000001010010",
                "000001010011", "000000100100", "000000110111", "000000111000", "000000100111", "000000101000",
                "000001011000", "000001011001", "000000101011", "000000101100", "000001011010", "000001100110",
                "000001100111" };
            string[] blackMakeup = {
                "0000001111", "000011001000", "000011001001", "000001011011", "000000110011", "000000110100",
                "000000110101", "0000001101100", "0000001101101", "0000001001010", "0000001001011", "0000001001100",
                "0000001001101", "0000001110010", "0000001110011", "0000001110100", "0000001110101", "0000001110110",
                "0000001110111", "0000001010010", "0000001010011", "0000001010100", "0000001010101", "0000001011010",
                "0000001011011", "0000001100100", "0000001100101" };
            string[] extendedMakeup = {
                "00000001000", "00000001100", "00000001101", "000000010010", "000000010011", "000000010100",
                "000000010101", "000000010110", "000000010111", "000000011100", "000000011101", "000000011110",
                "000000011111" };
            // Terminating codes map index i to run length i. Makeup codes map to (i + 1) * 64, so
            // the third makeup entry stands for 192.
            for (int i = 0; i < white.Length; i++) Add(whiteCodes, white[i], i);
            for (int i = 0; i < black.Length; i++) Add(blackCodes, black[i], i);
            for (int i = 0; i < whiteMakeup.Length; i++) Add(whiteCodes, whiteMakeup[i], (i + 1) * 64);
            for (int i = 0; i < blackMakeup.Length; i++) Add(blackCodes, blackMakeup[i], (i + 1) * 64);
            // Extended makeup codes are shared by both colours and start at 1792, going up in
            // steps of 64.
            for (int i = 0; i < extendedMakeup.Length; i++)
            {
                Add(whiteCodes, extendedMakeup[i], 1792 + i * 64);
                Add(blackCodes, extendedMakeup[i], 1792 + i * 64);
            }
        }

        // A code is kept under its length and bits: (length << 16) | value.
        private static void Add(Dictionary<int, int> table, string code, int run)
        {
            // For a code "101", Convert.ToInt32 reads 5 and the key is (3 << 16) | 5 = 0x30005.
            // The length keeps "0101" (key 0x40005) apart from it.
            table[(code.Length << 16) | Convert.ToInt32(code, 2)] = run;
        }

        public Decoder(byte[] data, int compression, bool endOfLine, bool encodedByteAlign, int width, int height, bool endOfBlock, bool blackIs1)
        {
            this.data = data;
            // The int is cast without a check. Decode compares it only against CCITTG4 and
            // CCITTG32, so any other value decodes every row as one-dimensional.
            this.compression = (Pdf4Net.Graphics.CompressionType)compression;
            this.endOfLine = endOfLine;
            this.encodedByteAlign = encodedByteAlign;
            this.width = width;
            this.height = height;
            this.endOfBlock = endOfBlock;
            this.blackIs1 = blackIs1;
        }

        private int Bit()
        {
            // Reading past the last byte throws here, unlike Peek, which pads with zeros.
            if (bitPosition >= data.Length * 8)
                throw new DecoderException("Unexpected end of CCITT data.");
            // Bits are read most significant first: position 10 reads byte 1 shifted right by 5.
            int bit = (data[bitPosition >> 3] >> (7 - (bitPosition & 7))) & 1;
            bitPosition++;
            return bit;
        }

        private int Peek(int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++)
            {
                int position = bitPosition + i;
                // Bits beyond the data read as 0 and the cursor does not move, so Decode can test
                // for EOL, RTC or EOFB patterns near the end without throwing.
                int bit = position < data.Length * 8 ? (data[position >> 3] >> (7 - (position & 7))) & 1 : 0;
                value = (value << 1) | bit;
            }
            return value;
        }

        private bool AtEnd
        {
            get { return bitPosition >= data.Length * 8; }
        }

        private void AlignToByte()
        {
            // Rounds up to the next multiple of eight: 13 becomes 16, while 16 stays 16.
            bitPosition = (bitPosition + 7) & ~7;
        }

        /// <summary>Skips fill bits and an end-of-line code (eleven zeros and a one) when one comes next.</summary>
        private bool SkipEol()
        {
            // Remembered so the cursor can be put back when the zeros turn out not to be an EOL.
            int start = bitPosition;
            int zeros = 0;
            while (!AtEnd && Peek(1) == 0)
            {
                bitPosition++;
                zeros++;
            }
            // The loop stops on a 1 bit or at the end of the data. After at least eleven zeros
            // that 1 is the EOL's last bit and is consumed, and any extra zeros before it count as
            // fill bits.
            if (zeros >= 11 && !AtEnd)
            {
                bitPosition++;
                return true;
            }
            // Fewer than eleven zeros belong to the row's own codes, so nothing is consumed.
            bitPosition = start;
            return false;
        }

        /// <summary>One run length (makeup codes plus a terminating code) of the given colour.</summary>
        private int ReadRun(bool white)
        {
            Dictionary<int, int> table = white ? whiteCodes : blackCodes;
            int total = 0;
            while (true)
            {
                int code = 0;
                int run = Invalid;
                // Codes are at most 13 bits long. Each extra bit is appended and the table is
                // tried again, so the shortest matching prefix wins.
                for (int length = 1; length <= 13; length++)
                {
                    code = (code << 1) | Bit();
                    if (table.TryGetValue((length << 16) | code, out run))
                        break;
                    run = Invalid;
                }
                if (run == Invalid)
                    throw new DecoderException("Invalid CCITT run code.");
                total += run;
                // A makeup code (64 or more) is followed by another code of the same colour: a
                // makeup 64 then a terminating 5 gives 69.
                if (run < 64)
                    return total;
            }
        }

        /// <summary>Decodes the whole image.</summary>
        public byte[] Decode()
        {
            // Rows are padded to whole bytes: width 10 gives a stride of 2.
            int stride = (width + 7) / 8;
            byte[] result = new byte[stride * height];
            // The first 2-D row is coded against an all-white row. With referenceCount 0,
            // DecodeTwoDimensional takes both b1 and b2 as width.
            int[] reference = new int[] { width, width };
            int referenceCount = 0;
            int[] current = new int[2 * width + 4];
            bool group4 = compression == Pdf4Net.Graphics.CompressionType.CCITTG4;
            bool twoDimensional = compression == Pdf4Net.Graphics.CompressionType.CCITTG32;
            for (int row = 0; row < height; row++)
            {
                // If the data runs out before height rows, decoding stops early. The remaining
                // rows stay zero, which ends up white in either polarity.
                if (AtEnd)
                    break;
                // With EOLs the fill bits come before the EOL and SkipEol passes over them.
                if (encodedByteAlign && row > 0 && (group4 || !endOfLine))
                    AlignToByte();
                // Group 4 rows are always two-dimensional. Group 3 rows default to
                // one-dimensional, and in 2-D mode a tag bit after the EOL chooses the coding.
                bool oneDimensional = !group4;
                if (!group4)
                {
                    // Peek(12) == 1 means the twelve bits 000000000001, a second EOL. In 2-D mode
                    // that EOL carries a tag bit 1, giving 0x1001 over 13 bits.
                    if (SkipEol() && endOfBlock && (Peek(12) == 1 || (twoDimensional && Peek(13) == 0x1001)))
                        break; // RTC: the next EOL right after this one ends the data
                    if (twoDimensional)
                        oneDimensional = Bit() == 1;
                }
                else if (Peek(24) == 0x001001)
                {
                    // Two EOL codes in a row, 24 bits read as 0x001001, end a Group 4 stream.
                    break; // EOFB
                }
                int count = oneDimensional
                    ? DecodeOneDimensional(current)
                    : DecodeTwoDimensional(reference, referenceCount, current);
                WriteRow(result, row * stride, current, count);
                // The reference row gets two copies of width after its last change, so it must
                // hold count + 2 entries.
                if (reference.Length < count + 2)
                    reference = new int[count + 2];
                Array.Copy(current, reference, count);
                reference[count] = width;
                reference[count + 1] = width;
                referenceCount = count;
            }
            // Decoding sets 1 for black. Without BlackIs1 every byte is inverted, padding bits
            // included, so that 1 means white.
            if (!blackIs1)
            {
                for (int i = 0; i < result.Length; i++)
                    result[i] = (byte)~result[i];
            }
            return result;
        }

        /// <summary>Reads one row of alternating white and black runs; returns the number of changing elements.</summary>
        private int DecodeOneDimensional(int[] changes)
        {
            int position = 0;
            int count = 0;
            bool white = true;
            while (position < width)
            {
                int run = ReadRun(white);
                // Runs are clamped at the row end and the loop stops once width is reached, so the
                // last recorded change is always width.
                position = Math.Min(width, position + run);
                changes[count++] = position;
                white = !white;
            }
            return count;
        }

        /// <summary>
        /// Reads one row coded against the reference row (T.4 2-D, T.6); returns the number of
        /// changing elements. b1 is the first changing element of the reference row right of a0
        /// whose colour is the opposite of a0's (even indexes turn black, odd ones white), b2 the
        /// next one.
        /// </summary>
        private int DecodeTwoDimensional(int[] reference, int referenceCount, int[] changes)
        {
            int a0 = -1;
            bool white = true;
            int count = 0;
            // a0 starts at -1, before the first pixel, so a change at column 0 can still be found
            // to its right.
            while (a0 < width)
            {
                int i = 0;
                // Skips reference changes at or left of a0. The parity check below then moves one
                // further when the change found has the same colour transition as a0's own colour.
                while (i < referenceCount && reference[i] <= a0)
                    i++;
                if ((i & 1) != (white ? 0 : 1))
                    i++;
                int b1 = i < referenceCount ? reference[i] : width;
                int b2 = i + 1 < referenceCount ? reference[i + 1] : width;

                int mode = ReadMode();
                // Pass mode moves a0 under b2 without recording a change or switching colour.
                if (mode == 'P')
                {
                    a0 = b2;
                }
                else if (mode == 'H')
                {
                    // Horizontal mode reads one run of a0's colour and one of the other. The
                    // colour ends where it began, so white is not flipped. An a0 of -1 counts as
                    // column 0.
                    int a1 = Math.Min(width, (a0 < 0 ? 0 : a0) + ReadRun(white));
                    int a2 = Math.Min(width, a1 + ReadRun(!white));
                    changes[count++] = a1;
                    changes[count++] = a2;
                    a0 = a2;
                }
                else
                {
                    // Vertical mode places a1 at b1 plus the offset, clamped to the row: mode 99
                    // with b1 = 7 gives a1 = 6.
                    int a1 = Math.Max(0, Math.Min(width, b1 + (mode - 100)));
                    changes[count++] = a1;
                    a0 = a1;
                    white = !white;
                }
            }
            return count;
        }

        /// <summary>The next 2-D mode: 'P' pass, 'H' horizontal, or 100 + d for vertical with offset d.</summary>
        private int ReadMode()
        {
            // Each test consumes its bit, so a failed test has already used its 0. Six leading
            // zeros reach the exception.
            if (Bit() == 1) return 100;                 // 1        V0
            if (Bit() == 1) return Bit() == 1 ? 101 : 99; // 011 VR1, 010 VL1
            if (Bit() == 1) return 'H';                 // 001
            if (Bit() == 1) return 'P';                 // 0001
            if (Bit() == 1) return Bit() == 1 ? 102 : 98; // 000011 VR2, 000010 VL2
            if (Bit() == 1) return Bit() == 1 ? 103 : 97; // 0000011 VR3, 0000010 VL3
            throw new DecoderException("Unsupported CCITT mode code.");
        }

        /// <summary>Sets the black pixels (1 bits) between the changing elements of a row.</summary>
        private void WriteRow(byte[] result, int offset, int[] changes, int count)
        {
            int position = 0;
            bool white = true;
            for (int i = 0; i < count; i++)
            {
                int next = Math.Min(changes[i], width);
                if (!white)
                {
                    // Only runs after an odd number of changes are black. For width 8 and changes
                    // {3, 5}, x = 3 and x = 4 set 0x10 | 0x08 = 0x18, which the final inversion
                    // turns into 0xE7 when BlackIs1 is off.
                    for (int x = position; x < next; x++)
                        result[offset + (x >> 3)] |= (byte)(0x80 >> (x & 7));
                }
                position = next;
                white = !white;
            }
        }
    }
}
