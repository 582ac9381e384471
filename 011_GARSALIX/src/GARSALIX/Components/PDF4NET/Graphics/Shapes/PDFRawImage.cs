/*
 * Wraps caller-supplied pixel bytes as an image object: the constructor compresses the bytes and
 * gives the object a name, and each property reads or writes its dictionary key directly. Width,
 * Height, BitsPerComponent and ColorSpace are set afterwards so the dictionary describes the data.
 */
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.ColorSpaces;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;

namespace GARSALIX.Components.PDF4NET.Graphics.Shapes
{
	public class PDFRawImage : PDFImage
	{
		/// <summary>
		/// Kept beside the dictionary entry so the getter can return the object itself rather than
		/// its raw form.
		/// </summary>
		private PDFColorSpace colorSpace;
		public PDFRawImage(byte[] imageData)
		{
			// The filter entry written next declares this encoding, so the two lines must stay in
			// step.
			base.ImageObject.Stream = PDFFilter.Encode(imageData);
			base.ImageObject.Dictionary.SetValue("/Filter", "/FlateDecode");
			// A new GUID in "N" format gives 32 hex digits, uppercased, so each instance gets its
			// own name.
			Guid guid = Guid.NewGuid();
			string str = guid.ToString("N").ToUpper();
			base.ImageObject.Dictionary.SetValue("/Name", "/Image_" + str);
		}
		public override int Width
		{
			get
			{
				return base.ImageObject.Dictionary.GetInt("/Width", 0);
			}
			set
			{
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("Width", "Width cannot be less than zero.");
				}
				base.ImageObject.Dictionary.SetValue("/Width", value);
			}
		}
		public override int Height
		{
			get
			{
				return base.ImageObject.Dictionary.GetInt("/Height", 0);
			}
			set
			{
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("Height", "Height cannot be less than zero.");
				}
				base.ImageObject.Dictionary.SetValue("/Height", value);
			}
		}
		/// <summary>
		/// The getter returns 0 until a value is set; the setter accepts only the five listed
		/// depths.
		/// </summary>
		public int BitsPerComponent
		{
			get
			{
				return base.ImageObject.Dictionary.GetInt("/BitsPerComponent", 0);
			}
			set
			{
				if (value != 1 && value != 2 && value != 4 && value != 8 && value != 16)
				{
					throw new ArgumentOutOfRangeException("BitsPerComponent", "BitsPerComponent must be 1, 2, 4, 8 or 16.");
				}
				base.ImageObject.Dictionary.SetValue("/BitsPerComponent", value);
			}
		}
		public PDFColorSpace ColorSpace
		{
			get
			{
				return this.colorSpace;
			}
			set
			{
				// Assigning null removes the dictionary key instead of leaving a stale color space
				// behind.
				this.colorSpace = value;
				if (this.colorSpace != null)
				{
					base.ImageObject.Dictionary.SetValue("/ColorSpace", this.colorSpace.RawColorSpace);
					return;
				}
				base.ImageObject.Dictionary.RemoveObject("/ColorSpace");
			}
		}
	}
}
