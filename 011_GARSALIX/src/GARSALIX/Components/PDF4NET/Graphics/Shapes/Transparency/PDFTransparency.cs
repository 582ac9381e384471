/*
 * Defines image masks: an abstract base whose CreateMaskObject throws unless overridden, an
 * alpha-channel mask built from an 8bpp indexed bitmap, and a color mask that turns a start and an
 * end color into an array of per-component ranges. The alpha-channel mask stores the converted
 * object at construction, while the color mask builds its array only when CreateMaskObject is
 * called.
 */
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.ColorSpaces;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace GARSALIX.Components.PDF4NET.Graphics.Shapes.Transparency
{
	public abstract class PDFBaseImageMask
	{
		public PDFBaseImageMask()
		{
		}
		/// <summary>
		/// PDFColorImageMask overrides this; a subclass that does not override it throws
		/// NotSupportedException here.
		/// </summary>
		internal virtual Cos.PDFObject CreateMaskObject()
		{
			throw new NotSupportedException();
		}
	}
	public class PDFAlphaChannelMask : PDFImageMask
	{
		public PDFAlphaChannelMask(string fileName)
		{
			// The bitmap is disposed once converted, so only the produced object is kept.
			using (Bitmap bitmap = new Bitmap(fileName))
			{
				if (bitmap.PixelFormat != PixelFormat.Format8bppIndexed)
				{
					throw new ArgumentOutOfRangeException("fileName", "Image is not a valid 8bpp indexed image.");
				}
				this.maskObject = PDFImageConverter.GetImageXObjectPixelFormat8(bitmap);
			}
		}
		public PDFAlphaChannelMask(Stream stream)
		{
			using (Bitmap bitmap = new Bitmap(stream))
			{
				if (bitmap.PixelFormat != PixelFormat.Format8bppIndexed)
				{
					throw new ArgumentOutOfRangeException("stream", "Image is not a valid 8bpp indexed image.");
				}
				this.maskObject = PDFImageConverter.GetImageXObjectPixelFormat8(bitmap);
			}
		}
		/// <summary>
		/// This bitmap belongs to the caller and is not disposed here.
		/// </summary>
		public PDFAlphaChannelMask(Bitmap image)
		{
			if (image.PixelFormat != PixelFormat.Format8bppIndexed)
			{
				throw new ArgumentOutOfRangeException("image", "Image is not a valid 8bpp indexed image.");
			}
			this.maskObject = PDFImageConverter.GetImageXObjectPixelFormat8(image);
		}
	}
	public sealed class PDFColorImageMask : PDFBaseImageMask
	{
		private PDFColor startColor;
		private PDFColor endColor;
		public PDFColorImageMask()
		{
		}
		public PDFColorImageMask(PDFColor startColor, PDFColor endColor)
		{
			this.startColor = startColor;
			this.endColor = endColor;
		}
		public PDFColor StartColor
		{
			get
			{
				return this.startColor;
			}
			set
			{
				this.startColor = value;
			}
		}
		public PDFColor EndColor
		{
			get
			{
				return this.endColor;
			}
			set
			{
				this.endColor = value;
			}
		}
		/// <summary>
		/// Returns null when either color is missing. Three-component colors are scaled by 255 and
		/// rounded, e.g. 0.5 gives 127.5 + 0.5 = 128; other component counts pass unchanged. Values
		/// are interleaved as start0, end0, start1, end1, and only as many pairs as the shorter
		/// array holds are written.
		/// </summary>
		internal override Cos.PDFObject CreateMaskObject()
		{
			PDFArray ranges = null;
			if (this.startColor != null && this.endColor != null)
			{
				double[] startValues = this.startColor.GetColorValues();
				if (startValues.Length == 3)
				{
					startValues = new double[]
					{
						(int)(startValues[0] * 255.0 + 0.5),
						(int)(startValues[1] * 255.0 + 0.5),
						(int)(startValues[2] * 255.0 + 0.5)
					};
				}
				double[] endValues = this.endColor.GetColorValues();
				if (endValues.Length == 3)
				{
					endValues = new double[]
					{
						(int)(endValues[0] * 255.0 + 0.5),
						(int)(endValues[1] * 255.0 + 0.5),
						(int)(endValues[2] * 255.0 + 0.5)
					};
				}
				ranges = new PDFArray();
				int componentCount = Math.Min(startValues.Length, endValues.Length);
				for (int i = 0; i < componentCount; i++)
				{
					ranges.Add(new PDFNumber(startValues[i]));
					ranges.Add(new PDFNumber(endValues[i]));
				}
			}
			return ranges;
		}
	}
}
