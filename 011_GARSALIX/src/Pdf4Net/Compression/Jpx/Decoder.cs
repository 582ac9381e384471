using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using UglyToad.PdfPig.Filters;
using UglyToad.PdfPig.Filters.Jpx.OpenJpeg;
using UglyToad.PdfPig.Tokens;

namespace Pdf4Net.Compression.Jpx
{
    /// <summary>
    /// JPEG 2000 decoder for the /JPXDecode filter (JP2 file or raw codestream). The samples are
    /// decoded by the PdfPig JPX filter (NuGet PdfPig.Filters.Jpx.OpenJpeg), 8 bits per component,
    /// interleaved; the image size comes from the SIZ marker of the codestream.
    /// </summary>
    internal class Decoder
    {
        /// <summary>
        /// Decodes the stream into a 24 bit RGB bitmap (gray and CMYK samples are turned into RGB).
        /// </summary>
        public Bitmap Decode(byte[] data)
        {
            Dictionary<NameToken, IToken> streamDictionary = new Dictionary<NameToken, IToken>();
            streamDictionary[NameToken.Filter] = NameToken.JpxDecode;
            byte[] samples = new OpenJpegJpxDecodeFilter().Decode(new Memory<byte>(data), new DictionaryToken(streamDictionary),
                DefaultFilterProvider.Instance, 0).ToArray();

            int width = 0, height = 0;
            for (int i = 0; i + 13 < data.Length; i++)
            {
                // SIZ marker segment: FF51, Lsiz, Rsiz, Xsiz, Ysiz, XOsiz, YOsiz
                if (data[i] == 0xFF && data[i + 1] == 0x51 && i >= 2 && data[i - 2] == 0xFF && data[i - 1] == 0x4F)
                {
                    width = (int)(ReadUInt32(data, i + 6) - ReadUInt32(data, i + 14));
                    height = (int)(ReadUInt32(data, i + 10) - ReadUInt32(data, i + 18));
                    break;
                }
            }
            int components = width * height > 0 ? samples.Length / (width * height) : 0;
            if (components == 0)
            {
                throw new InvalidOperationException("Invalid JPX image.");
            }

            Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            byte[] row = new byte[bitmapData.Stride];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int s = (y * width + x) * components;
                    byte r, g, b;
                    if (components >= 4)
                    {
                        int k = 255 - samples[s + 3];
                        r = (byte)((255 - samples[s]) * k / 255);
                        g = (byte)((255 - samples[s + 1]) * k / 255);
                        b = (byte)((255 - samples[s + 2]) * k / 255);
                    }
                    else if (components == 3)
                    {
                        r = samples[s];
                        g = samples[s + 1];
                        b = samples[s + 2];
                    }
                    else
                    {
                        r = g = b = samples[s];
                    }
                    row[x * 3] = b;
                    row[x * 3 + 1] = g;
                    row[x * 3 + 2] = r;
                }
                Marshal.Copy(row, 0, new IntPtr(bitmapData.Scan0.ToInt64() + (long)y * bitmapData.Stride), row.Length);
            }
            bitmap.UnlockBits(bitmapData);
            return bitmap;
        }

        private static uint ReadUInt32(byte[] data, int position)
        {
            return (uint)((data[position] << 24) | (data[position + 1] << 16) | (data[position + 2] << 8) | data[position + 3]);
        }
    }
}
