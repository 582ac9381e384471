/*
 * Builds a 1-bit-per-pixel GDI+ bitmap from CCITT fax-compressed data that callers set through the
 * properties before calling MakeTiff(stream, reverse). It first runs the Decoder, pads each
 * decoded row to a 4-byte stride and copies the rows into a locked Format1bppIndexed bitmap. If a
 * DecoderException or IndexOutOfRangeException is thrown, it writes a single-strip little-endian
 * TIFF around the raw compressed bytes into the stream. GDI+ then decodes that TIFF, and the
 * pixels and palette are copied into a fresh bitmap.
 */
using System;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Pdf4Net.Compression.Ccitt;

namespace Pdf4Net.Graphics
{
    internal class CcittImage
    {
        /// <summary>
        /// Compressed CCITT bytes; the decoder reads them, and on fallback they are written
        /// unchanged as the only TIFF strip.
        /// </summary>
        private byte[] data;
        private int width;
        private int height;
        private CompressionType compressionType;
        /// <summary>
        /// Passed to the decoder and also picks PhotometricInterpretation: true gives 1
        /// (BlackIsZero), false gives 0 (WhiteIsZero).
        /// </summary>
        private bool isReversed;
        private bool bAlign;
        private bool bEndOfLine;
        private bool bEndOfBlock;
        // Resolution
        private int xResolution;
        private int yResolution;


        // constructor
        public CcittImage()
        {
            this.compressionType = CompressionType.CCITTG32;
            xResolution = 96;
            yResolution = 96;
        }
        // properties
        public byte[] ImageData
        {
            get { return data; }
            set { data = value; }
        }
        public int ImageWidth
        {
            get { return width; }
            set { width = value; }
        }
        public int ImageHeight
        {
            get { return height; }
            set { height = value; }
        }

        public CompressionType Compression
        {
            get { return compressionType; }
            set { compressionType = value; }
        }
        public bool IsReversed
        {
            get { return isReversed; }
            set { isReversed = value; }
        }
        internal bool EncodedByteAlign
        {
            get { return bAlign; }
            set { bAlign = value; }
        }
        internal bool EndOfLine
        {
            get { return bEndOfLine; }
            set { bEndOfLine = value; }
        }
        internal bool EndOfBlock
        {
            get { return bEndOfBlock; }
            set { bEndOfBlock = value; }
        }
        public int XResolution
        {
            get { return xResolution; }
            set { xResolution = value; }
        }
        public int YResolution
        {
            get { return yResolution; }
            set { yResolution = value; }
        }

        // methods
        public Bitmap MakeTiff(MemoryStream stream, bool reverse)
        {
            Bitmap bitmap = null;
            try
            {
                Pdf4Net.Compression.Ccitt.Decoder decoder = new Pdf4Net.Compression.Ccitt.Decoder(data, (int)Compression, EndOfLine, EncodedByteAlign, ImageWidth, ImageHeight, EndOfBlock, IsReversed);
                byte[] decodedData = decoder.Decode();
                int nrRc;
                // Inverting every byte swaps black and white in the 1bpp output.
                if (reverse)
                {
                    for (nrRc = 0; nrRc < decodedData.Length; nrRc++)
                        decodedData[nrRc] = (byte)~decodedData[nrRc];
                }
                // for 1bpp images
                int stride = (width + 7) / 8;
                // GDI+ rows are padded to 4 bytes: width 100 gives stride 13 and newStride 16, so
                // row r moves from offset 13r to 16r.
                int newStride = (stride + (4 - 1)) / 4 * 4;	// stride must be multiple of 4
                if (newStride != stride / 4)
                {
                    byte[] newData = new byte[newStride * height];
                    for (nrRc = 0; nrRc < height; nrRc++)
                        Array.Copy(decodedData,  // source
                            nrRc * stride, // source index
                            newData, // dest
                            nrRc * newStride, // dest index
                            stride); // copy length
                    decodedData = newData;
                }
                bitmap = new Bitmap(width, height, PixelFormat.Format1bppIndexed);
                BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0,width, height), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
                Marshal.Copy(decodedData, 0, bitmapData.Scan0, decodedData.Length);
                bitmap.UnlockBits(bitmapData);
            }
            catch (Pdf4Net.Compression.Ccitt.DecoderException) { }
            catch (IndexOutOfRangeException) { }
            // Reached only when one of the caught exceptions left no bitmap; GDI+ then decodes a
            // TIFF built around the raw data.
            if (bitmap == null)
            {
                MakeTiff(stream);
                // MakeTiff writes from the current position, so rewinding to 0 lets Bitmap see the
                // header only if the stream started empty.
                stream.Seek(0, SeekOrigin.Begin);
                bitmap = new Bitmap(stream);
                ColorPalette pal = bitmap.Palette;
                BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format1bppIndexed);
                byte[] decodedData = new byte[bitmapData.Stride * height];
                Marshal.Copy(bitmapData.Scan0, decodedData, 0, decodedData.Length);
                if (reverse)
                {
                    for (int i = 0; i < decodedData.Length; i++)
                        decodedData[i] = (byte)~decodedData[i];
                }
                bitmap.UnlockBits(bitmapData);
                bitmap.Dispose();
                
                // Copying the pixels into a new bitmap leaves the result independent of the
                // stream, which a stream-backed GDI+ bitmap needs kept open.
                bitmap = new Bitmap(width, height, PixelFormat.Format1bppIndexed);
                bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
                Marshal.Copy(decodedData, 0, bitmapData.Scan0, decodedData.Length);
                bitmap.UnlockBits(bitmapData);
                bitmap.Palette = pal;
            }

            return bitmap;
        }

        public void MakeTiff(MemoryStream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            int nrRows = 0;
            // TIFF compression 4 (Group 4) unless the type is a Group 3 variant, which uses 3.
            // nrRows is the T4Options value: 4 sets fill bits, and the extra 1 marks 2D coding.
            int compr = 4;
            if (compressionType == CompressionType.CCITTG31D || compressionType == CompressionType.CCITTG32)
            {
                compr = 3;
                nrRows = 4;
                if (compressionType == CompressionType.CCITTG32)
                    nrRows += 1;
            }

            // The header holds the bytes 'II', magic 42, the first IFD at offset 8, then a count
            // of 15 entries.
            writer.Write((short)(('I' << 8) | 'I'));
            writer.Write((short)42);
            writer.Write((int)8);
            writer.Write((short)15);

            // Tags ascend as TIFF requires; each entry is 12 bytes, so the IFD ends at 8+2+15*12+4
            // = 194, where the resolution rationals start.
            MakeTiffEntry(writer, 256, 4, width);
            MakeTiffEntry(writer, 257, 4, height);
            MakeTiffEntry(writer, 258, 3, 1);
            MakeTiffEntry(writer, 259, 3, compr);
            MakeTiffEntry(writer, 262, 3, isReversed ? 1 : 0);
            MakeTiffEntry(writer, 266, 3, 1);
            // Strip data follows the two 8-byte rationals: 194+16 = 210.
            MakeTiffEntry(writer, 273, 4, (int)210);
            MakeTiffEntry(writer, 277, 3, 1);
            MakeTiffEntry(writer, 278, 4, height);
            MakeTiffEntry(writer, 279, 4, data.Length);
            MakeTiffEntry(writer, 282, 5, (int)194);
            MakeTiffEntry(writer, 283, 5, (int)194 + 8);
            MakeTiffEntry(writer, 292, 4, nrRows);
            MakeTiffEntry(writer, 293, 4, 0);
            MakeTiffEntry(writer, 296, 3, 2);

            // A zero next-IFD offset ends the chain; X and Y resolution follow as value/1
            // rationals at offsets 194 and 202.
            writer.Write((int)0);
            writer.Write(xResolution);
            writer.Write((int)1);
            writer.Write(yResolution);
            writer.Write((int)1);

            writer.Write(data);
        }

        /// <summary>
        /// Writes one 12-byte entry with count 1. SHORT values fit because TIFF reads them from the
        /// low two bytes of the little-endian 4-byte field.
        /// </summary>
        private void MakeTiffEntry(BinaryWriter stream, short ifd, short type, int value)
        {
            stream.Write(ifd);
            stream.Write(type);
            stream.Write((int)1);
            stream.Write((int)value);
        }

    }
}
