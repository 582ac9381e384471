/*
 * Wraps JPEG bytes as a PDF image object and stores them unchanged as its stream under the
 * DCTDecode filter. Every constructor ends in Initialize, which parses the JPEG header to fill in
 * width, height, bit depth, a Decode array and a device color space in the image dictionary.
 * Bitmap input is first encoded to JPEG with the system JPEG encoder at the requested quality.
 * ImageQuality later repeats that encoding on the stored bytes and replaces the stream.
 */
using System;
using System.IO;
using System.Security;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics.ColorSpaces;

namespace GARSALIX.Components.PDF4NET.Graphics.Shapes 
{
	public class PDFJpegImage : PDFImage
	{
		private PDFColorSpace colorSpace;
		private int imageQuality;

		public PDFJpegImage(string fileName)
		{
			// The whole file is read into memory, because the raw bytes become the image stream as
			// they are.
			FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
			byte[] buffer = new byte[stream.Length];
			stream.Read(buffer, 0, buffer.Length);
			stream.Close();
			Initialize(buffer);
		}

		public PDFJpegImage(byte[] imageData)
		{
			Initialize(imageData);
		}

		public PDFJpegImage(Bitmap image)
			: this(image, 100)
		{}
		public PDFJpegImage(Bitmap image, int imageQuality)
		{
			this.imageQuality = imageQuality;
			ImageCodecInfo info=null;
            // The encoder is chosen by its MIME type, and the first match wins.
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            for (int j = 0; j < encoders.Length; j++)
            {
                if (encoders[j].MimeType == "image/jpeg")
                {
                    info = encoders[j];
                    break;
                }
            }

			EncoderParameters parameters = new EncoderParameters(1);
			parameters.Param[0] = new EncoderParameter(Encoder.Quality, imageQuality);


			MemoryStream stream = new MemoryStream();
			// The JPEG produced here becomes the image data, so the quality argument sets the
			// compression of what is embedded.
			image.Save(stream, info, parameters);
			byte[] buffer = stream.ToArray();
			Initialize(buffer);
		}

		private void Initialize(byte[] imageData)
		{
			ImageObject.Stream = imageData;
			ImageObject.Dictionary.SetName("/Filter", "/DCTDecode");

			// Object name
			Guid guid = Guid.NewGuid();
			// Format "N" gives 32 hex digits with no hyphens, so each instance gets its own name:
			// /Image_ followed by those digits in upper case.
			string name = guid.ToString("N").ToUpper();
			ImageObject.Dictionary.SetName("/Name", "/Image_" + name);

			// Decode parameters  
			var jpegHeader = new JpegHeader(imageData, -1);
			jpegHeader.Parse();
			// if adobe marker present invert all color component values during rendering               
			int p0 = 0;
			int p1 = 1;
			// Four-component JPEGs that carry the Adobe marker get [1 0] for each component, which
			// inverts it, and all others get [0 1]. For example, 3 components give [0 1 0 1 0 1],
			// and an Adobe CMYK file gives [1 0 1 0 1 0 1 0].
			if (jpegHeader.IsAdobeMarkerPresent && jpegHeader.ColorComponents == 4)
			{
				p0 = 1;
				p1 = 0;
			}

			PDFArray decodeParameters=new PDFArray();

			for (int i = 0; i < jpegHeader.ColorComponents; i++)
			{
				decodeParameters.Add(new PDFNumber(p0));
				decodeParameters.Add(new PDFNumber(p1));
			}
			ImageObject.Dictionary.SetArray("/Decode", decodeParameters);

			// These assignments go through the validating setters, so a header that reports a zero
			// size throws here.
			Width = jpegHeader.Width;
			Height = jpegHeader.Height;
			ImageObject.Dictionary.SetInt("/BitsPerComponent", 8);

			// Color Space
			switch (jpegHeader.ColorComponents)
			{
				// Component counts other than 1, 3 or 4 match no case, which leaves ColorSpace
				// unset and writes no /ColorSpace entry.
				case 1:
					{
						ColorSpace = new PDFDeviceColorSpace(PDFDeviceColorSpaceType.DeviceGray);
						break;
					}
				case 3:
					{
						ColorSpace = new PDFDeviceColorSpace(PDFDeviceColorSpaceType.DeviceRGB);
						break;
					}
				case 4:
					{
						ColorSpace = new PDFDeviceColorSpace(PDFDeviceColorSpaceType.DeviceCMYK);
						break;
					}	

			}
		}

		public override int Width
		{
			get { return ImageObject.Dictionary.GetValue("/Width", 0); }
			// The value is kept only in the dictionary, not in a field. Zero is rejected as well
			// as negative values, and the getter returns 0 while the key is absent.
			set { if (value <= 0) throw new ArgumentOutOfRangeException("Width", "Width cannot be less than zero."); ImageObject.Dictionary.SetInt("/Width", value); }
		}

		public override int Height
		{
			get { return ImageObject.Dictionary.GetValue("/Height", 0); }
			set { if (value <= 0) throw new ArgumentOutOfRangeException("Height", "Height cannot be less than zero."); ImageObject.Dictionary.SetInt("/Height", value); }
		}


		public PDFColorSpace ColorSpace
		{
			get
			{
				return colorSpace;
			}
			set
			{
				colorSpace = value;
				// Null removes the /ColorSpace key rather than writing an empty entry, which keeps
				// the field and the dictionary in step.
				if (colorSpace != null) ImageObject.Dictionary.SetValue("/ColorSpace", colorSpace.RawColorSpace);
				else ImageObject.Dictionary.RemoveObject("/ColorSpace");
			}
		}

		public int ImageQuality
		{
			get { return imageQuality; }
			set
			{
				// The comparison uses the raw value, before clamping. Images built from a file or
				// a byte array start with imageQuality 0, so any first assignment other than 0
				// re-encodes.
				if (imageQuality != value)
				{
					imageQuality = value;

					// Requests outside the range are clamped: 150 stores 100, and -5 stores 1.
					if (imageQuality < 1) imageQuality = 1;
					if (imageQuality > 100) imageQuality = 100;

					// The current JPEG stream is decoded and encoded again, so each change is a
					// new lossy pass over data that is already compressed. Only the stream is
					// replaced, and the Width, Height, Decode and color space entries set by
					// Initialize stay as they were.
					MemoryStream bitmapStream = new MemoryStream(ImageObject.Stream);
					Bitmap bitmap = new Bitmap(bitmapStream);

					ImageCodecInfo info = null;
					ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
					for (int j = 0; j < encoders.Length; j++)
					{
						if (encoders[j].MimeType == "image/jpeg")
						{
							info = encoders[j];
							break;
						}
					}
					EncoderParameters parameters = new EncoderParameters(1);
					parameters.Param[0] = new EncoderParameter(Encoder.Quality, imageQuality);

					MemoryStream stream = new MemoryStream();

					bitmap.Save(stream, info, parameters);
					bitmap.Dispose();

					ImageObject.Stream = stream.ToArray();
					stream.Dispose();

					bitmapStream.Dispose();
				}
			}
		}
	}
}
