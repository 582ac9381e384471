using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Vallator.Images
{
	/// <summary>
	/// Reads and writes image files without keeping them open.
	/// </summary>
	public static class ImageHelper
	{
		public static TraceSwitch TraceSwitch = new TraceSwitch("ImageHelper", "ImageHelper");

		/// <summary>
		/// A copy of the image in a file; the file is not kept locked.
		/// </summary>
		public static Image ImageFromFile(string filePath)
		{
			using (var stream = new MemoryStream(File.ReadAllBytes(filePath)))
			using (Image image = Image.FromStream(stream))
			{
				return new Bitmap(image);
			}
		}

		/// <summary>
		/// Saves an image as JPEG with the given quality (0-100). Without overwrite an existing file
		/// other than an empty temporary file is not replaced.
		/// </summary>
		public static void SaveImageToFile(Image image, string filePath, bool overwrite, long jpegQuality)
		{
			if (!overwrite && File.Exists(filePath) && new FileInfo(filePath).Length > 0)
				throw new IOException(string.Format("File {0} already exists", filePath));
			ImageCodecInfo jpegCodec = null;
			foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
			{
				if (codec.FormatID == ImageFormat.Jpeg.Guid) jpegCodec = codec;
			}
			using (var parameters = new EncoderParameters(1))
			{
				parameters.Param[0] = new EncoderParameter(Encoder.Quality, jpegQuality);
				if (TraceSwitch.TraceVerbose) Trace.WriteLine(string.Format("ImageHelper.SaveImageToFile({0}, quality={1})", filePath, jpegQuality));
				image.Save(filePath, jpegCodec, parameters);
			}
		}

		/// <summary>
		/// The image written to a memory stream in its own format (PNG when it has none that can be
		/// written), positioned at its start.
		/// </summary>
		public static MemoryStream GetMemoryStream(Image image)
		{
			var stream = new MemoryStream();
			ImageFormat format = image.RawFormat;
			if (format.Guid == ImageFormat.MemoryBmp.Guid || format.Guid == ImageFormat.Gif.Guid) format = ImageFormat.Png;
			try
			{
				image.Save(stream, format);
			}
			catch (Exception)
			{
				stream.SetLength(0);
				image.Save(stream, ImageFormat.Png);
			}
			stream.Position = 0;
			return stream;
		}
	}
}
