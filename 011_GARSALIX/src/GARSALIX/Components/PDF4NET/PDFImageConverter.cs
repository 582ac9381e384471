/*
 * Turns System.Drawing bitmaps into PDF image XObjects, each built as a PDFCosObject dictionary
 * with an encoded stream, and rewrites an image's soft mask to a constant opacity. The
 * GetImageXObject overloads fill in frame 0 and Default compression, optionally switch the
 * bitmap's active frame, pick a compression from the pixel format and source file format, then
 * hand off to one builder per pixel format. Each builder locks the bitmap bits and copies them
 * into a managed buffer using the absolute stride. It then drops row padding or reorders channels,
 * encodes through PDFFilter or by re-saving as JPEG, and sets /Length from the final stream bytes.
 * Transparency is carried either as a grayscale /SMask image (32 bpp) or as a colour-key /Mask on
 * the first fully transparent palette entry (8 and 4 bpp indexed).
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;
using GARSALIX.Components.PDF4NET.Cos;

using GARSALIX.Components.PDF4NET.Graphics.Fonts;


namespace GARSALIX.Components.PDF4NET
{
    /// <summary>
    /// Converts bitmaps to PDF image objects.
    /// </summary>
    internal class PDFImageConverter
    {

        /// <summary>
        /// Gives an image XObject a uniform opacity by creating or rewriting its /SMask. Width and
        /// Height are read from the image's own dictionary and default to 0, in which case a new
        /// mask gets an empty data array.
        /// </summary>
        internal static void SetAlphaConstant(PDFCosObject image, double alphaConst)
        {
            int width = image.Dictionary.GetInt("/Width", 0);
            int height = image.Dictionary.GetInt("/Height", 0);
            PDFCosObject smask = image.Dictionary.GetObject("/SMask") as PDFCosObject;
            if (smask == null)
            {
				// With no mask yet, every pixel gets the same alpha, rounded to nearest:
				// alphaConst 0.5 gives 255 * 0.5 + 0.5 = 128, and 1.0 gives 255.
				byte[] alphaData = new byte[width * height];
                for(int i = 0; i < alphaData.Length; i++) 
                {
                    alphaData[i] = (byte) (255.0 * alphaConst + 0.5);
                }
                smask = new PDFCosObject();
                smask.Dictionary.SetValue("/Width", width);
                smask.Dictionary.SetValue("/Height", height);
                smask.Dictionary.SetValue("/BitsPerComponent", 8);
                smask.Dictionary.SetValue("/Filter", "/FlateDecode");
                smask.Dictionary.SetValue("/Subtype", "/Image");
                smask.Dictionary.SetValue("/ColorSpace", "/DeviceGray");
				smask.Stream = PDFFilter.Encode(alphaData);
                // /Length is set only after encoding, because it has to describe the compressed
                // bytes actually stored in the stream.
                smask.Dictionary.SetValue("/Length", smask.Stream.Length);
                image.Dictionary.SetValue("/SMask", smask);
            } else 
            {
                // An existing mask is decoded with whatever filter it declares, since it may not
                // have been written by this class. An absent /Filter passes "" to Decode.
                string filter = smask.Dictionary.GetString("/Filter", "");
				byte[] alphaData = PDFFilter.Decode(smask.Stream, filter);
                byte val = (byte) (255.0 * alphaConst + 0.5);
                for (int i = 0; i < alphaData.Length; ++i)
                {
                    // Zero bytes stay zero, so fully transparent pixels remain hidden and only the
                    // visible ones take the new constant. For example, with 0.5 a mask row of 0,
                    // 40, 255 becomes 0, 128, 128.
                    if (alphaData[i] != 0)
                    {
                        alphaData[i] = val;
                    }
                }
				smask.Stream = PDFFilter.Encode(alphaData);
                // The mask is always re-encoded with Flate, so /Filter is overwritten to match,
                // whatever the mask declared before.
                smask.Dictionary.SetValue("/Filter", "/FlateDecode");
                smask.Dictionary.SetValue("/Length", smask.Stream.Length);
            }
        }


        internal static PDFCosObject GetImageXObject(Bitmap aImage) 
		{
			// Shorthand for the first frame with Default compression.
			return GetImageXObject(aImage, 0);
		}

		internal static PDFCosObject GetImageXObject(Bitmap aImage, int frameIndex) 
		{
			return GetImageXObject(aImage, frameIndex, PDFImageCompression.Default);
		}


		/// <summary>
		/// Main entry point. It returns null for any pixel format the switch below does not list,
		/// so callers must handle a null result.
		/// </summary>
		internal static PDFCosObject GetImageXObject(Bitmap aImage, int frameIndex, PDFImageCompression compression) 
        {
            PDFCosObject imageXObject = null;
            Guid[] dimensionIDs = aImage.FrameDimensionsList;
			// Frame 0 needs no selection. For other indexes, each frame dimension is tried in
			// turn, and the first one whose frame count exceeds frameIndex becomes active. If none
			// qualifies, the bitmap's current frame is converted. SelectActiveFrame changes the
			// caller's Bitmap as well.
			if ((dimensionIDs != null) && (frameIndex != 0))
			{
				for (int i = 0; i < dimensionIDs.Length; i++)
				{
					FrameDimension currentDimension = new FrameDimension(dimensionIDs[i]);
					int frameCount = aImage.GetFrameCount(currentDimension);
					if (frameIndex  < frameCount)
					{
						aImage.SelectActiveFrame(currentDimension, frameIndex);
						break;
					}
				}
			}
            int pixelFormat = (int)aImage.PixelFormat;
			// Default resolves to JPEG for 24 bpp RGB or JPEG-sourced images, and to Deflate
			// otherwise. The 1 bpp check runs afterwards, so 1 bpp indexed always ends up as CCITT
			// G4, even when its raw format is JPEG.
			if (compression == PDFImageCompression.Default)
			{
				if ((aImage.PixelFormat == PixelFormat.Format24bppRgb) || aImage.RawFormat.Equals(ImageFormat.Jpeg))
				{
					compression = PDFImageCompression.JPEG;
				}
				else
				{
					compression = PDFImageCompression.Deflate;
				}
				if (aImage.PixelFormat == PixelFormat.Format1bppIndexed)
				{
					compression = PDFImageCompression.CCITTG4;
				}
			}
            // The raw integer value of the pixel format is compared here, before the enum switch.
            // That value routes to the CMYK JPEG builder.
            if (pixelFormat == 0x200f)
            {
                imageXObject = GetImageXObjectBPS16(aImage, compression);
            }
            else
            {
                switch (aImage.PixelFormat)
                {
                    case PixelFormat.Format32bppPArgb:
                    case PixelFormat.Format32bppArgb:
                        imageXObject = GetImageXObjectPixelFormat32(aImage, compression);
                        break;
                    case PixelFormat.Format24bppRgb:
                        imageXObject = GetImageXObjectPixelFormat24(aImage, compression);
                        break;
                    case PixelFormat.Format8bppIndexed:
                        imageXObject = GetImageXObjectPixelFormat8Indexed(aImage);
                        break;
                    case PixelFormat.Format4bppIndexed:
                        imageXObject = GetImageXObjectPixelFormat4(aImage);
                        break;
                    case PixelFormat.Format1bppIndexed:
                        imageXObject = GetImageXObjectPixelFormat1(aImage, compression);
                        break;
                }
            }
            return imageXObject;
        }

        /// <summary>
        /// Builds an 8-bit /DeviceCMYK image from a JPEG re-save of the bitmap. The /Decode array
        /// inverts all four components.
        /// </summary>
        private static PDFCosObject GetImageXObjectBPS16(Bitmap aImage, PDFImageCompression aCompression)
        {
            int fWidth = aImage.Width;
            int fHeight = aImage.Height;

            PDFCosObject rgbImage = new PDFCosObject();
            rgbImage.Dictionary.SetValue("/Width", fWidth);
            rgbImage.Dictionary.SetValue("/Height",fHeight);
            rgbImage.Dictionary.SetValue("/BitsPerComponent", 8);
            rgbImage.Dictionary.SetValue("/Subtype", "/Image");
            rgbImage.Dictionary.SetValue("/ColorSpace", "/DeviceCMYK");
            rgbImage.Dictionary.SetValue("/Decode", "[1 0 1 0 1 0 1 0]");
            rgbImage.Dictionary.SetValue("/Filter", "/DCTDecode");

            MemoryStream memStream = new MemoryStream();
            aImage.Save(memStream, ImageFormat.Jpeg);
            rgbImage.Stream = memStream.ToArray();
            memStream.Close();

            rgbImage.Dictionary.SetValue("/Length", rgbImage.Stream.Length);
            return rgbImage;
        }

        /// <summary>
        /// Builds an RGB image from 32 bpp ARGB or PARGB data. The alpha channel is always
        /// collected into alphaData, but the colour bytes are unpacked only for Deflate. For JPEG,
        /// the colour comes from Bitmap.Save instead, and rgbData stays null.
        /// </summary>
        private static PDFCosObject GetImageXObjectPixelFormat32(Bitmap aImage, PDFImageCompression aCompression)
		{
            int fWidth = aImage.Width;
            int fHeight = aImage.Height;

            PDFCosObject rgbImage = new PDFCosObject();
            rgbImage.Dictionary.SetValue("/Width", fWidth);
            rgbImage.Dictionary.SetValue("/Height",fHeight);
            rgbImage.Dictionary.SetValue("/BitsPerComponent", 8);
            rgbImage.Dictionary.SetValue("/Subtype", "/Image");
            rgbImage.Dictionary.SetValue("/ColorSpace", "/DeviceRGB");
			byte[] rgbData = null;
			if (aCompression == PDFImageCompression.Deflate)
			{
				rgbData = new byte[fWidth  * fHeight * 3];
			}
			byte[] alphaData = new byte[fWidth  * fHeight];

            Rectangle lRect = new Rectangle(0, 0, fWidth, fHeight);
            BitmapData lData = aImage.LockBits(lRect, ImageLockMode.ReadWrite, aImage.PixelFormat);
            // A negative stride marks a bottom-up bitmap. Its absolute value is the row pitch in
            // bytes, padding included, used both for the buffer size and for row offsets.
            int lWidth = (lData.Stride < 0) ? -lData.Stride : lData.Stride;
            byte[] btImg = new byte[fHeight * lWidth];
            Marshal.Copy(lData.Scan0, btImg, 0, btImg.Length);
            bool premultiplied = aImage.PixelFormat == PixelFormat.Format32bppPArgb;
            for (int i = 0; i < fHeight; i++)
            {
                for (int j = 0; j < fWidth; j++)
                {
                    // Pixels in memory are B, G, R, A at offsets 0 to 3, so the output swaps them
                    // into R, G, B order. For example, pixel j = 2 in row 1 with a 40-byte stride
                    // starts at t = 40 + 8 = 48.
                    int t = i * lWidth + 4 * j;
                    alphaData[i * fWidth + j] = btImg[t + 3];
					if (aCompression == PDFImageCompression.Deflate)
					{
						// Premultiplied colour bytes are divided by their alpha: /DeviceRGB under
						// an /SMask holds the colour unmultiplied.
						int a = (premultiplied && btImg[t + 3] != 0) ? btImg[t + 3] : 255;
						// Worked case: premultiplied red 64 with alpha 128 gives 64 * 255 / 128 =
						// 127. A zero alpha falls back to a divisor of 255, which leaves the byte
						// as it is.
						rgbData[i * fWidth * 3 + 3 * j] = (byte)(btImg[t + 2] * 255 / a);
						rgbData[i * fWidth * 3 + 3 * j + 1] = (byte)(btImg[t + 1] * 255 / a);
						rgbData[i * fWidth * 3 + 3 * j + 2] = (byte)(btImg[t + 0] * 255 / a);
					}
				}
			}
            aImage.UnlockBits(lData);

			// The JPEG path re-encodes the whole bitmap. JPEG has no alpha channel, so
			// transparency survives only through the /SMask added below.
			if (aCompression == PDFImageCompression.JPEG)
			{
				rgbImage.Dictionary.SetValue("/Filter", "/DCTDecode");
				MemoryStream memStream = new MemoryStream();
				aImage.Save(memStream, ImageFormat.Jpeg);
				rgbImage.Stream = memStream.ToArray();
				memStream.Dispose();
			}
			else
			{
				rgbImage.Dictionary.SetValue("/Filter", "/FlateDecode");
				rgbImage.Stream = PDFFilter.Encode(rgbData);
			}

			rgbImage.Dictionary.SetValue("/Length", rgbImage.Stream.Length);

			bool hasTransparentData = false;
			// Scans for any alpha other than 255. A fully opaque image gets no /SMask, which saves
			// a stream, and one partly transparent pixel is enough to add it.
			for (int i = 0; i < alphaData.Length; i++)
			{
				if (alphaData[i] != 0xff)
				{
					hasTransparentData = true;
					break;
				}
			}
            if (hasTransparentData)
            {
                // The soft mask is a separate 8-bit /DeviceGray image with the same width and
                // height. Each byte is the pixel's alpha, in row-major order with no padding.
                PDFCosObject smask = new PDFCosObject();
                smask.Dictionary.SetValue("/Width", fWidth);
                smask.Dictionary.SetValue("/Height", fHeight);
                smask.Dictionary.SetValue("/BitsPerComponent", 8);
                smask.Dictionary.SetValue("/Filter", "/FlateDecode");
                smask.Dictionary.SetValue("/Subtype", "/Image");
                smask.Dictionary.SetValue("/ColorSpace", "/DeviceGray");
                smask.Stream = PDFFilter.Encode(alphaData);
                smask.Dictionary.SetValue("/Length", smask.Stream.Length);
                rgbImage.Dictionary.SetValue("/SMask", smask);
            }
            return rgbImage;
        }

        /// <summary>
        /// Builds a /DeviceRGB image from 24 bpp data, either by re-saving it as JPEG or by
        /// unpacking and Flate-encoding the raw samples.
        /// </summary>
        private static PDFCosObject GetImageXObjectPixelFormat24(Bitmap aImage, PDFImageCompression aCompression)
        {
			int fWidth = aImage.Width;
			int fHeight = aImage.Height;

			PDFCosObject rgbImage = new PDFCosObject();
			rgbImage.Dictionary.SetValue("/Width", fWidth);
			rgbImage.Dictionary.SetValue("/Height",fHeight);
			rgbImage.Dictionary.SetValue("/BitsPerComponent", 8);
			rgbImage.Dictionary.SetValue("/Subtype", "/Image");
			rgbImage.Dictionary.SetValue("/ColorSpace", "/DeviceRGB");
			if (aCompression == PDFImageCompression.JPEG)
			{
				rgbImage.Dictionary.SetValue("/Filter", "/DCTDecode");
				MemoryStream memStream = new MemoryStream();
				aImage.Save(memStream, ImageFormat.Jpeg);
				rgbImage.Stream = memStream.ToArray();
				memStream.Close();
			}
			else
			{
				rgbImage.Dictionary.SetValue("/Filter", "/FlateDecode");
                byte[] data = new byte[fWidth * fHeight * 3];

                Rectangle lRect = new Rectangle(0, 0, fWidth, fHeight);
                BitmapData lData = aImage.LockBits(lRect, ImageLockMode.ReadWrite, aImage.PixelFormat);
                // The absolute stride is used as the row pitch. Rows of 24 bpp data are padded to
                // a multiple of 4 bytes: for example, width 5 takes 15 bytes plus 1 byte of
                // padding, so the stride is 16.
                int lWidth = (lData.Stride < 0) ? -lData.Stride : lData.Stride;
                byte[] btImg = new byte[fHeight * lWidth];
                Marshal.Copy(lData.Scan0, btImg, 0, btImg.Length);
                for (int i = 0; i < fHeight; i++)
                {
                    for (int j = 0; j < fWidth; j++)
                    {
                        // Memory order is B, G, R, so reading offsets 2, 1, 0 yields the R, G, B
                        // order that /DeviceRGB expects. Row padding is skipped because the output
                        // index uses fWidth * 3.
                        const int r = 2; const int g = 1; const int b = 0;
                        int t = i * lWidth + 3 * j;
                        data[i * fWidth * 3 + 3 * j] = btImg[t + r];
                        data[i * fWidth * 3 + 3 * j + 1] = btImg[t + g];
                        data[i * fWidth * 3 + 3 * j + 2] = btImg[t + b];
                    }
                }
                aImage.UnlockBits(lData);

                // Zip the image data
                rgbImage.Stream = PDFFilter.Encode(data);
			}
            rgbImage.Dictionary.SetValue("/Length", rgbImage.Stream.Length);
            return rgbImage;
        }

        /// <summary>
        /// Converts an 8 bpp indexed bitmap to a /DeviceGray image by replacing each palette index
        /// with the rounded mean of that entry's R, G and B. For example, entry (10, 20, 31) gives
        /// 61 / 3 + 0.5 = 20.83, which truncates to 20.
        /// </summary>
        internal static PDFCosObject GetImageXObjectPixelFormat8(Bitmap aImage)
        {
            int fWidth = aImage.Width;
            int fHeight = aImage.Height;

            PDFCosObject monoChromeImage = new PDFCosObject();
            monoChromeImage.Dictionary.SetValue("/Width", fWidth);
            monoChromeImage.Dictionary.SetValue("/Height", fHeight);
            monoChromeImage.Dictionary.SetValue("/BitsPerComponent", 8);
            monoChromeImage.Dictionary.SetValue("/Decode", "[0 1]");
            monoChromeImage.Dictionary.SetValue("/Filter", "/FlateDecode");
            monoChromeImage.Dictionary.SetValue("/Subtype", "/Image");
            monoChromeImage.Dictionary.SetValue("/ColorSpace", "/DeviceGray");
            byte[] data = new byte[fWidth * fHeight];

            Rectangle lRect = new Rectangle(0, 0, fWidth, fHeight);
            BitmapData lData = aImage.LockBits(lRect, ImageLockMode.ReadWrite, aImage.PixelFormat);
            int lWidth = (lData.Stride < 0) ? -lData.Stride : lData.Stride;
            byte[] tData = new byte[fHeight * lWidth];

            Marshal.Copy(lData.Scan0, tData, 0, tData.Length);
            aImage.UnlockBits(lData);

            // Copies only fWidth bytes per row, which removes the stride padding. Lookup then runs
            // on the compacted indexes, and each index is overwritten in place by its gray value.
            for (int rowIndex = 0; rowIndex < fHeight; rowIndex++)
            {
                Array.Copy(tData, rowIndex * lWidth, data, rowIndex * fWidth, fWidth);
            }

            for (int i = 0; i < data.Length; i++)
            {
                int idx = data[i];
                byte d = (byte)((aImage.Palette.Entries[idx].R + aImage.Palette.Entries[idx].G + aImage.Palette.Entries[idx].B) / 3.0 + 0.5);
                data[i] = d;
            }

            // Zip the image data
            monoChromeImage.Stream = PDFFilter.Encode(data);

            monoChromeImage.Dictionary.SetValue("/Length", monoChromeImage.Stream.Length);

            return monoChromeImage;
        }

        /// <summary>
        /// Builds an 8 bpp /Indexed /DeviceRGB image. The palette goes into its own Flate stream,
        /// and the pixel indexes are copied as they are, with row padding removed.
        /// </summary>
        private static PDFCosObject GetImageXObjectPixelFormat8Indexed(Bitmap aImage)
        {
            int fTransparentColorIndex = -1;
            // 768 bytes hold 256 RGB triples. Palette slots the bitmap does not define stay black,
            // so indexes above its palette length still map to a colour.
            byte[] fPaletteData = new byte[768];
            for (int i = 0; i < aImage.Palette.Entries.Length; i++)
            {
                fPaletteData[i * 3] = aImage.Palette.Entries[i].R;
                fPaletteData[i * 3 + 1] = aImage.Palette.Entries[i].G;
                fPaletteData[i * 3 + 2] = aImage.Palette.Entries[i].B;
                // Only the first palette entry with alpha 0 becomes the colour key. For example,
                // if entries 5 and 9 are both transparent, the mask is [5 5] and entry 9 stays
                // opaque.
                if (aImage.Palette.Entries[i].A == 0 && fTransparentColorIndex == -1)
                {
                    fTransparentColorIndex = i;
                }
            }
            PDFCosObject hivalStream = new PDFCosObject();
            hivalStream.Stream = PDFFilter.Encode(fPaletteData);
            hivalStream.Dictionary.SetValue("/Filter", "/FlateDecode");
            hivalStream.Dictionary.SetValue("/Length", hivalStream.Stream.Length);

            PDFArray arrayData = new PDFArray();
            arrayData.Add(new PDFName("/Indexed"));
            arrayData.Add(new PDFName("/DeviceRGB"));
            // 255 is the highest valid index (hival) for the 256-entry lookup table.
            arrayData.Add(new PDFNumber(0xff));
            arrayData.Add(hivalStream);
            PDFArray mask = null;
            if (fTransparentColorIndex != -1)
            {
                mask = new PDFArray(new double[] { fTransparentColorIndex, fTransparentColorIndex });
            }
            int fWidth = aImage.Width;
            int fHeight = aImage.Height;
            // 8 bpp indexed PdfImageXObject
            PDFCosObject indexedImage = new PDFCosObject();
            indexedImage.Dictionary.SetValue("/Width", fWidth);
            indexedImage.Dictionary.SetValue("/Height",fHeight);
            indexedImage.Dictionary.SetValue("/BitsPerComponent", 8);
            indexedImage.Dictionary.SetValue("/Filter", "/FlateDecode");
            indexedImage.Dictionary.SetValue("/Subtype", "/Image");
            indexedImage.Dictionary.SetValue("/ColorSpace", arrayData);

            if (fTransparentColorIndex != -1)
            {
                indexedImage.Dictionary.SetValue("/Mask", mask);
            }

            byte[] data = new byte[fWidth * fHeight];

            Rectangle lRect = new Rectangle(0, 0, fWidth, fHeight);
            BitmapData lData = aImage.LockBits(lRect, ImageLockMode.ReadWrite, aImage.PixelFormat);
            int lWidth = (lData.Stride < 0) ? -lData.Stride : lData.Stride;
            byte[] tData = new byte[fHeight * lWidth];
            Marshal.Copy(lData.Scan0, tData, 0, tData.Length);
            aImage.UnlockBits(lData);
            for (int rowIndex = 0; rowIndex < fHeight; rowIndex++)
            {
                Array.Copy(tData, rowIndex * lWidth, data, rowIndex * fWidth, fWidth);
            }

            indexedImage.Stream = PDFFilter.Encode(data);

            indexedImage.Dictionary.SetValue("/Length", indexedImage.Stream.Length);

            return indexedImage;
        }

        /// <summary>
        /// Same approach as the 8 bpp builder, for 4 bpp indexed bitmaps: a 16-entry palette in 48
        /// bytes, hival 15, a colour-key /Mask for the first transparent entry, and
        /// BitsPerComponent 4.
        /// </summary>
        private static PDFCosObject GetImageXObjectPixelFormat4(Bitmap aImage)
		{
			int fTransparentColorIndex = -1;
			byte[] fPaletteData = new byte[48];
			for (int i = 0; i < aImage.Palette.Entries.Length; i++)
			{
				fPaletteData[i * 3] = aImage.Palette.Entries[i].R;
				fPaletteData[i * 3 + 1] = aImage.Palette.Entries[i].G;
				fPaletteData[i * 3 + 2] = aImage.Palette.Entries[i].B;
				if (aImage.Palette.Entries[i].A == 0 && fTransparentColorIndex == -1)
				{
					fTransparentColorIndex = i;
				}
			}
			PDFCosObject hivalStream = new PDFCosObject();
			hivalStream.Stream = PDFFilter.Encode(fPaletteData);
			hivalStream.Dictionary.SetValue("/Filter", "/FlateDecode");
			hivalStream.Dictionary.SetValue("/Length", hivalStream.Stream.Length);

			PDFArray arrayData = new PDFArray();
			arrayData.Add(new PDFName("/Indexed"));
			arrayData.Add(new PDFName("/DeviceRGB"));
			arrayData.Add(new PDFNumber(0xf));
			arrayData.Add(hivalStream);
			PDFArray mask = null;
			if (fTransparentColorIndex != -1)
			{
				mask = new PDFArray(new double[] { fTransparentColorIndex, fTransparentColorIndex });
			}
			int fWidth = aImage.Width;
			int fHeight = aImage.Height;
			// 4 bpp indexed PdfImageXObject
			PDFCosObject indexedImage = new PDFCosObject();
			indexedImage.Dictionary.SetValue("/Width", fWidth);
			indexedImage.Dictionary.SetValue("/Height",fHeight);
			indexedImage.Dictionary.SetValue("/BitsPerComponent", 4);
			indexedImage.Dictionary.SetValue("/Filter", "/FlateDecode");
			indexedImage.Dictionary.SetValue("/Subtype", "/Image");
			indexedImage.Dictionary.SetValue("/ColorSpace", arrayData);

			if (fTransparentColorIndex != -1)
			{
				indexedImage.Dictionary.SetValue("/Mask", mask);
			}

			// Two pixels share a byte, rounded up: width 5 needs (5 + 1) / 2 = 3 bytes per row.
			// The packed bytes are copied unchanged, so each byte keeps the nibble order the
			// bitmap uses.
			int byteWidth = (fWidth + 1) / 2;
			byte[] data = new byte[byteWidth * fHeight];

            Rectangle lRect = new Rectangle(0, 0, fWidth, fHeight);
            BitmapData lData = aImage.LockBits(lRect, ImageLockMode.ReadWrite, aImage.PixelFormat);
            int lWidth = (lData.Stride < 0) ? -lData.Stride : lData.Stride;
            byte[] tData = new byte[fHeight * lWidth];
            Marshal.Copy(lData.Scan0, tData, 0, tData.Length);
            aImage.UnlockBits(lData);

            for (int rowIndex = 0; rowIndex < fHeight; rowIndex++)
            {
                Array.Copy(tData, rowIndex * lWidth, data, rowIndex * byteWidth, byteWidth);
            }
			indexedImage.Stream = PDFFilter.Encode(data);

			indexedImage.Dictionary.SetValue("/Length", indexedImage.Stream.Length);

			return indexedImage;
		}

		/// <summary>
		/// Builds a 1-bit image. Deflate keeps the two-colour palette as /Indexed. Every other
		/// compression value takes the CCITT path, including JPEG if it is passed explicitly.
		/// </summary>
		private static PDFCosObject GetImageXObjectPixelFormat1(Bitmap aImage, PDFImageCompression aCompression)
		{
			int fWidth = aImage.Width;
			int fHeight = aImage.Height;
			// Eight pixels per byte, rounded up: width 10 needs (10 + 7) / 8 = 2 bytes per row.
			// Only that many bytes are kept from each padded stride.
			int byteWidth = (fWidth + 0x07) / 8;
			
			byte[] data = new byte[byteWidth * fHeight];
            
            Rectangle lRect = new Rectangle(0, 0, fWidth, fHeight);
            BitmapData lData = aImage.LockBits(lRect, ImageLockMode.ReadWrite, aImage.PixelFormat);
            int lWidth = (lData.Stride < 0) ? -lData.Stride : lData.Stride;
            byte[] tData = new byte[fHeight * lWidth];
            Marshal.Copy(lData.Scan0, tData, 0, tData.Length);
            aImage.UnlockBits(lData);

            for(int rowIndex = 0; rowIndex < fHeight; rowIndex++) 
            {
                Array.Copy(tData, rowIndex * lWidth, data, rowIndex * byteWidth, byteWidth);
            }
			PDFCosObject monoChromeImage = new PDFCosObject();
			monoChromeImage.Dictionary.SetValue("/Subtype", "/Image");
			monoChromeImage.Dictionary.SetValue("/Width", fWidth);
			monoChromeImage.Dictionary.SetValue("/Height",fHeight);
			monoChromeImage.Dictionary.SetValue("/BitsPerComponent", 1);
			if (aCompression == PDFImageCompression.Deflate)
			{
				// Six bytes hold two RGB entries, matching hival 1 below, so each pixel bit picks
				// entry 0 or entry 1.
				byte[] paletteData = new byte[2 * 3];
				for (int i = 0; i < aImage.Palette.Entries.Length; i++)
				{
					paletteData[i * 3] = aImage.Palette.Entries[i].R;
					paletteData[i * 3 + 1] = aImage.Palette.Entries[i].G;
					paletteData[i * 3 + 2] = aImage.Palette.Entries[i].B;
				}
				
				PDFCosObject hivalStream = new PDFCosObject();
				hivalStream.Stream = PDFFilter.Encode(paletteData);
				hivalStream.Dictionary.SetValue("/Filter", "/FlateDecode");
				hivalStream.Dictionary.SetValue("/Length", hivalStream.Stream.Length);

				PDFArray arrayData = new PDFArray();
				arrayData.Add(new PDFName("/Indexed"));
				arrayData.Add(new PDFName("/DeviceRGB"));
				arrayData.Add(new PDFNumber(1));
				arrayData.Add(hivalStream);
				monoChromeImage.Dictionary.SetValue("/Filter", "/FlateDecode");
				monoChromeImage.Dictionary.SetValue("/ColorSpace", arrayData);
				monoChromeImage.Stream = PDFFilter.Encode(data);
				monoChromeImage.Dictionary.SetValue("/Length", monoChromeImage.Stream.Length);
			}
			else
			{
				int colorSpaceCode = 0;
				// The red channel of palette entry 0 serves as the polarity test. When it is 0,
				// the entry is treated as black, and /BlackIs1 tells the decoder that 1 bits are
				// black, so the colours match the bitmap's palette.
				if ((aImage.Palette.Entries[0].R == 0))
				{
					colorSpaceCode = 1;
				}
				PDFDictionary decodeParms = new PDFDictionary();
				decodeParms.SetValue("/Columns", fWidth);
				decodeParms.SetValue("/Rows", fHeight);
				// A /K value of -1 declares pure two-dimensional Group 4 coding. The /Columns and
				// /Rows values must equal the width and height given to EncodeCCITT, so that
				// decoding recovers the same grid.
				decodeParms.SetValue("/K", -1);
				if (colorSpaceCode == 1)
				{
					decodeParms.SetValue("/BlackIs1", true);
				}
				PDFArray decodeArray = new PDFArray(new double[] {0, 1});
				monoChromeImage.Dictionary.SetValue("/Decode", decodeArray);
				monoChromeImage.Dictionary.SetValue("/Filter", "/CCITTFaxDecode");
				monoChromeImage.Dictionary.SetValue("/ColorSpace", "/DeviceGray");
				monoChromeImage.Dictionary.SetValue("/DecodeParms", decodeParms);
				monoChromeImage.Stream = PDFFilter.EncodeCCITT(data, fWidth, fHeight);
				monoChromeImage.Dictionary.SetValue("/Length", monoChromeImage.Stream.Length);
			}
			return monoChromeImage;
		}
 
	}
    
     
}
