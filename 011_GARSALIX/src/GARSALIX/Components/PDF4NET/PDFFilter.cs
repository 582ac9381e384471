using System;
using System.IO;

namespace GARSALIX.Components.PDF4NET
{
	/// <summary>
	/// Encodes image data for image XObjects: Flate, the other decode filters, and CCITT Group 4
	/// (ITU-T T.6) for bilevel images.
	/// </summary>
	internal static class PDFFilter
	{
		/// <summary>
		/// Flate (zlib) compressed data.
		/// </summary>
		internal static byte[] Encode(byte[] data)
		{
			return PDFIO.FlateEncode(data);
		}

		/// <summary>
		/// Data decoded through the filter name or filter array text (for example "/FlateDecode").
		/// </summary>
		internal static byte[] Decode(byte[] data, string filter)
		{
			return PDFIO.DecodeFilters(data, filter);
		}

		#region CCITT Group 4
		// Codes of the run lengths (ITU-T T.4 tables 2 and 3): code bits and their count. Index
		// 0..63 are the terminating codes, index 64 + n the make-up code of the run (n + 1) * 64
		// up to 1728; the make-up codes 1792..2560 are the same for both colours.
		private static readonly int[,] WhiteCodes = {
			{0x35, 8}, {0x07, 6}, {0x07, 4}, {0x08, 4}, {0x0B, 4}, {0x0C, 4}, {0x0E, 4}, {0x0F, 4},
			{0x13, 5}, {0x14, 5}, {0x07, 5}, {0x08, 5}, {0x08, 6}, {0x03, 6}, {0x34, 6}, {0x35, 6},
			{0x2A, 6}, {0x2B, 6}, {0x27, 7}, {0x0C, 7}, {0x08, 7}, {0x17, 7}, {0x03, 7}, {0x04, 7},
			{0x28, 7}, {0x2B, 7}, {0x13, 7}, {0x24, 7}, {0x18, 7}, {0x02, 8}, {0x03, 8}, {0x1A, 8},
			{0x1B, 8}, {0x12, 8}, {0x13, 8}, {0x14, 8}, {0x15, 8}, {0x16, 8}, {0x17, 8}, {0x28, 8},
			{0x29, 8}, {0x2A, 8}, {0x2B, 8}, {0x2C, 8}, {0x2D, 8}, {0x04, 8}, {0x05, 8}, {0x0A, 8},
			{0x0B, 8}, {0x52, 8}, {0x53, 8}, {0x54, 8}, {0x55, 8}, {0x24, 8}, {0x25, 8}, {0x58, 8},
			{0x59, 8}, {0x5A, 8}, {0x5B, 8}, {0x4A, 8}, {0x4B, 8}, {0x32, 8}, {0x33, 8}, {0x34, 8},
			// make-up 64 .. 1728
			{0x1B, 5}, {0x12, 5}, {0x17, 6}, {0x37, 7}, {0x36, 8}, {0x37, 8}, {0x64, 8}, {0x65, 8},
			{0x68, 8}, {0x67, 8}, {0xCC, 9}, {0xCD, 9}, {0xD2, 9}, {0xD3, 9}, {0xD4, 9}, {0xD5, 9},
			{0xD6, 9}, {0xD7, 9}, {0xD8, 9}, {0xD9, 9}, {0xDA, 9}, {0xDB, 9}, {0x98, 9}, {0x99, 9},
			{0x9A, 9}, {0x18, 6}, {0x9B, 9}
		};

		private static readonly int[,] BlackCodes = {
			{0x37, 10}, {0x02, 3}, {0x03, 2}, {0x02, 2}, {0x03, 3}, {0x03, 4}, {0x02, 4}, {0x03, 5},
			{0x05, 6}, {0x04, 6}, {0x04, 7}, {0x05, 7}, {0x07, 7}, {0x04, 8}, {0x07, 8}, {0x18, 9},
			{0x17, 10}, {0x18, 10}, {0x08, 10}, {0x67, 11}, {0x68, 11}, {0x6C, 11}, {0x37, 11}, {0x28, 11},
			{0x17, 11}, {0x18, 11}, {0xCA, 12}, {0xCB, 12}, {0xCC, 12}, {0xCD, 12}, {0x68, 12}, {0x69, 12},
			{0x6A, 12}, {0x6B, 12}, {0xD2, 12}, {0xD3, 12}, {0xD4, 12}, {0xD5, 12}, {0xD6, 12}, {0xD7, 12},
			{0x6C, 12}, {0x6D, 12}, {0xDA, 12}, {0xDB, 12}, {0x54, 12}, {0x55, 12}, {0x56, 12}, {0x57, 12},
			{0x64, 12}, {0x65, 12}, {0x52, 12}, {0x53, 12}, {0x24, 12}, {0x37, 12}, {0x38, 12}, {0x27, 12},
			{0x28, 12}, {0x58, 12}, {0x59, 12}, {0x2B, 12}, {0x2C, 12}, {0x5A, 12}, {0x66, 12}, {0x67, 12},
			// make-up 64 .. 1728
			{0x0F, 10}, {0xC8, 12}, {0xC9, 12}, {0x5B, 12}, {0x33, 12}, {0x34, 12}, {0x35, 12}, {0x6C, 13},
			{0x6D, 13}, {0x4A, 13}, {0x4B, 13}, {0x4C, 13}, {0x4D, 13}, {0x72, 13}, {0x73, 13}, {0x74, 13},
			{0x75, 13}, {0x76, 13}, {0x77, 13}, {0x52, 13}, {0x53, 13}, {0x54, 13}, {0x55, 13}, {0x5A, 13},
			{0x5B, 13}, {0x64, 13}, {0x65, 13}
		};

		// Make-up codes 1792 .. 2560, step 64, common to white and black runs.
		private static readonly int[,] ExtendedMakeUpCodes = {
			{0x08, 11}, {0x0C, 11}, {0x0D, 11}, {0x12, 12}, {0x13, 12}, {0x14, 12}, {0x15, 12},
			{0x16, 12}, {0x17, 12}, {0x1C, 12}, {0x1D, 12}, {0x1E, 12}, {0x1F, 12}
		};

		/// <summary>
		/// Encodes a bilevel image with CCITT Group 4. data holds the rows one after the other,
		/// (width + 7) / 8 bytes each, the leftmost pixel in the high bit. 0 bits are coded as
		/// white runs and 1 bits as black runs; the caller sets /BlackIs1 to match the palette.
		/// The data ends with the end-of-facsimile-block code.
		/// </summary>
		internal static byte[] EncodeCCITT(byte[] data, int width, int height)
		{
			int rowBytes = (width + 7) / 8;
			BitWriter writer = new BitWriter();
			// The line above the first one is taken as all white.
			int[] referenceChanges = new int[] { width, width };
			int referenceCount = 0;
			int[] codingChanges = new int[width + 2];
			for (int row = 0; row < height; row++)
			{
				int codingCount = GetChanges(data, row * rowBytes, width, codingChanges);
				EncodeRow(writer, width, codingChanges, codingCount, referenceChanges, referenceCount);
				int[] swap = referenceChanges;
				referenceChanges = codingChanges;
				codingChanges = swap.Length >= width + 2 ? swap : new int[width + 2];
				referenceCount = codingCount;
			}
			// End of facsimile block: two EOL codes.
			writer.Write(0x001, 12);
			writer.Write(0x001, 12);
			return writer.ToArray();
		}

		/// <summary>
		/// Positions where the colour changes along a row (the first pixel of each run after the
		/// leading white one); changes[count] and changes[count + 1] are set to width.
		/// </summary>
		private static int GetChanges(byte[] data, int offset, int width, int[] changes)
		{
			int count = 0;
			int color = 0;
			for (int x = 0; x < width; x++)
			{
				int pixel = (data[offset + (x >> 3)] >> (7 - (x & 7))) & 1;
				if (pixel != color)
				{
					changes[count++] = x;
					color = pixel;
				}
			}
			changes[count] = width;
			changes[count + 1] = width;
			return count;
		}

		private static void EncodeRow(BitWriter writer, int width, int[] coding, int codingCount, int[] reference, int referenceCount)
		{
			int a0 = -1;
			int color = 0;
			// Index of the next changing element of the coding line after a0.
			int ia = 0;
			while (a0 < width)
			{
				while (ia < codingCount && coding[ia] <= a0)
				{
					ia++;
				}
				int a1 = ia < codingCount ? coding[ia] : width;
				// b1: first change on the reference line right of a0 that turns to the opposite
				// of the current colour; changes at even indexes turn to black (1).
				int ib = 0;
				while (ib < referenceCount && (reference[ib] <= a0 || (ib & 1) != color))
				{
					ib++;
				}
				int b1 = ib < referenceCount ? reference[ib] : width;
				int b2 = ib + 1 < referenceCount ? reference[ib + 1] : width;

				if (b2 < a1)
				{
					// Pass mode.
					writer.Write(0x1, 4);
					a0 = b2;
				}
				else if (Math.Abs(a1 - b1) <= 3)
				{
					// Vertical mode.
					switch (a1 - b1)
					{
						case 0: writer.Write(0x1, 1); break;
						case 1: writer.Write(0x3, 3); break;
						case 2: writer.Write(0x3, 6); break;
						case 3: writer.Write(0x3, 7); break;
						case -1: writer.Write(0x2, 3); break;
						case -2: writer.Write(0x2, 6); break;
						case -3: writer.Write(0x2, 7); break;
					}
					a0 = a1;
					color = 1 - color;
				}
				else
				{
					// Horizontal mode: the run from a0 to a1 and the run from a1 to a2.
					int a2 = ia + 1 < codingCount ? coding[ia + 1] : width;
					writer.Write(0x1, 3);
					WriteRun(writer, a1 - Math.Max(a0, 0), color);
					WriteRun(writer, a2 - a1, 1 - color);
					a0 = a2;
				}
			}
		}

		private static void WriteRun(BitWriter writer, int length, int color)
		{
			int[,] codes = color == 0 ? WhiteCodes : BlackCodes;
			while (length >= 2560)
			{
				writer.Write(ExtendedMakeUpCodes[12, 0], ExtendedMakeUpCodes[12, 1]);
				length -= 2560;
			}
			if (length >= 1792)
			{
				int index = (length - 1792) / 64;
				writer.Write(ExtendedMakeUpCodes[index, 0], ExtendedMakeUpCodes[index, 1]);
				length -= 1792 + index * 64;
			}
			else if (length >= 64)
			{
				int index = 64 + length / 64 - 1;
				writer.Write(codes[index, 0], codes[index, 1]);
				length -= (length / 64) * 64;
			}
			writer.Write(codes[length, 0], codes[length, 1]);
		}

		/// <summary>
		/// Collects codes most significant bit first; the last byte is padded with 0 bits.
		/// </summary>
		private sealed class BitWriter
		{
			private readonly MemoryStream output = new MemoryStream();
			private int buffer;
			private int bitCount;

			internal void Write(int code, int length)
			{
				for (int i = length - 1; i >= 0; i--)
				{
					buffer = (buffer << 1) | ((code >> i) & 1);
					bitCount++;
					if (bitCount == 8)
					{
						output.WriteByte((byte)buffer);
						buffer = 0;
						bitCount = 0;
					}
				}
			}

			internal byte[] ToArray()
			{
				if (bitCount > 0)
				{
					output.WriteByte((byte)(buffer << (8 - bitCount)));
					buffer = 0;
					bitCount = 0;
				}
				return output.ToArray();
			}
		}
		#endregion
	}
}
