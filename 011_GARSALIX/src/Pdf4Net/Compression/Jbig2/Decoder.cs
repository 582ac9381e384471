using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using UglyToad.PdfPig.Filters;
using UglyToad.PdfPig.Filters.Jbig2.PdfboxJbig2;
using UglyToad.PdfPig.Tokens;

namespace Pdf4Net.Compression.Jbig2
{
    /// <summary>
    /// JBIG2 decoder for the /JBIG2Decode filter (embedded stream format, with the optional
    /// /JBIG2Globals segments). The segments are decoded by the PdfPig JBIG2 filter (NuGet
    /// PdfPig.Filters.Jbig2.PdfboxJbig2); the page size comes from the page information segment.
    /// </summary>
    internal class Decoder
    {
        private const int PageInformation = 48;

        private byte[] bits;
        private int width;
        private int height;

        /// <summary>
        /// Decodes the image stream; globals holds the decoded /JBIG2Globals stream or null.
        /// </summary>
        public void Decode(byte[] globals, byte[] data)
        {
            Dictionary<NameToken, IToken> parms = new Dictionary<NameToken, IToken>();
            if (globals != null && globals.Length > 0)
            {
                parms[NameToken.Jbig2Globals] = new StreamToken(new DictionaryToken(new Dictionary<NameToken, IToken>()), globals);
            }
            Dictionary<NameToken, IToken> streamDictionary = new Dictionary<NameToken, IToken>();
            streamDictionary[NameToken.Filter] = NameToken.Jbig2Decode;
            streamDictionary[NameToken.DecodeParms] = new DictionaryToken(parms);

            bits = new PdfboxJbig2DecodeFilter().Decode(new Memory<byte>(data), new DictionaryToken(streamDictionary),
                DefaultFilterProvider.Instance, 0).ToArray();

            width = ReadPageWidth(data);
            if (width <= 0 && globals != null)
            {
                width = ReadPageWidth(globals);
            }
            int stride = (width + 7) / 8;
            height = stride > 0 ? bits.Length / stride : 0;
        }

        /// <summary>
        /// The decoded page as a 1 bit per pixel bitmap. The filter gives 0 for black; reverse
        /// (a /Decode array of [1 0]) swaps black and white.
        /// </summary>
        public Bitmap ToBitmap(bool reverse)
        {
            Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format1bppIndexed);
            ColorPalette palette = bitmap.Palette;
            palette.Entries[0] = reverse ? Color.White : Color.Black;
            palette.Entries[1] = reverse ? Color.Black : Color.White;
            bitmap.Palette = palette;

            int stride = (width + 7) / 8;
            BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
            for (int y = 0; y < height; y++)
            {
                Marshal.Copy(bits, y * stride, new IntPtr(bitmapData.Scan0.ToInt64() + (long)y * bitmapData.Stride), stride);
            }
            bitmap.UnlockBits(bitmapData);
            return bitmap;
        }

        /// <summary>
        /// Walks the segment headers (T.88 7.2) up to the page information segment and reads its width.
        /// </summary>
        private static int ReadPageWidth(byte[] data)
        {
            int position = 0;
            while (position + 11 <= data.Length)
            {
                uint segmentNumber = ReadUInt32(data, position);
                position += 4;
                int flags = data[position++];
                int type = flags & 0x3F;
                int referredCount = data[position] >> 5;
                if (referredCount == 7)
                {
                    referredCount = (int)(ReadUInt32(data, position) & 0x1FFFFFFF);
                    position += 4 + (referredCount + 8) / 8;
                }
                else
                {
                    position++;
                }
                int referenceSize = segmentNumber <= 256 ? 1 : (segmentNumber <= 65536 ? 2 : 4);
                position += referredCount * referenceSize;
                position += (flags & 0x40) != 0 ? 4 : 1;
                if (position + 4 > data.Length)
                {
                    break;
                }
                uint length = ReadUInt32(data, position);
                position += 4;
                if (type == PageInformation)
                {
                    return position + 4 <= data.Length ? (int)ReadUInt32(data, position) : 0;
                }
                if (length == 0xFFFFFFFF)
                {
                    break;
                }
                position += (int)length;
            }
            return 0;
        }

        private static uint ReadUInt32(byte[] data, int position)
        {
            return (uint)((data[position] << 24) | (data[position + 1] << 16) | (data[position + 2] << 8) | data[position + 3]);
        }
    }
}
