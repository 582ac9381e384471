/*
 * Wraps CCITT fax-encoded bytes as a one-bit grayscale PDF image, keeping every setting in the
 * image dictionary and its nested /DecodeParms dictionary. The constructor creates that nested
 * dictionary, and the size, compression and polarity accessors fetch it again on each call, so
 * they rely on it staying in place.
 */
using GARSALIX.Components.PDF4NET.Cos;
using System;

namespace GARSALIX.Components.PDF4NET.Graphics.Shapes
{
	public class PDFCcittImage : PDFImage
	{
		public PDFCcittImage(byte[] imageData)
		{
			this.ImageObject.Stream = imageData;
			this.ImageObject.Dictionary.SetName("/Filter", "/CCITTFaxDecode");
			this.ImageObject.Dictionary.SetInt("/BitsPerComponent", 1);
			this.ImageObject.Dictionary.SetName("/ColorSpace", "/DeviceGray") ;
			PDFDictionary decodeParms = new PDFDictionary() ;
			// A /K of -1 selects pure two-dimensional (Group 4) coding until Compression is set.
			decodeParms.SetInt("/K", -1);
			this.ImageObject.Dictionary.SetDictionary("/DecodeParms", decodeParms) ;
			// The GUID's 32 uppercase hex digits give each image its own /Name, such as /Image_
			// plus those digits.
			Guid guid = Guid.NewGuid();
			string text = guid.ToString("N").ToUpper();
			this.ImageObject.Dictionary.SetName("/Name", "/Image_" + text);
		}
		public override int Width
		{
			get
			{
				return this.ImageObject.Dictionary.GetValue("/Width", 0);
			}
			set
			{
				// Only positive sizes are accepted; zero throws too.
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("Width", "Width cannot be less than zero.");
				}
				this.ImageObject.Dictionary.SetInt("/Width", value);
				// /Columns is kept equal to /Width so the decoder knows each row's pixel count.
				PDFDictionary decodeParms = this.ImageObject.Dictionary.GetValue("/DecodeParms", (PDFDictionary)null) ;
				decodeParms.SetInt("/Columns", value);
			}
		}
		public override int Height
		{
			get
			{
				return this.ImageObject.Dictionary.GetValue("/Height", 0);
			}
			set
			{
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("Height", "Height cannot be less than zero.");
				}
				this.ImageObject.Dictionary.SetInt("/Height", value);
				// /Rows is kept equal to /Height in the same way.
				PDFDictionary decodeParms = this.ImageObject.Dictionary.GetValue("/DecodeParms", (PDFDictionary)null) ;
				decodeParms.SetInt("/Rows", value);
			}
		}
		public PDFCcittFaxCompression Compression
		{
			get
			{
				PDFDictionary decodeParms = this.ImageObject.Dictionary.GetValue("/DecodeParms", (PDFDictionary)null) ;
				// The raw /K integer is cast to the enum, and a missing /K reads as 0.
				return (PDFCcittFaxCompression)decodeParms.GetValue("/K", 0);
			}
			set
			{
				PDFDictionary decodeParms = this.ImageObject.Dictionary.GetValue("/DecodeParms", (PDFDictionary)null) ;
				decodeParms.SetInt("/K", (int)value);
			}
		}
		public bool BlackIs1
		{
			get
			{
				PDFDictionary decodeParms =  this.ImageObject.Dictionary.GetValue("/DecodeParms", (PDFDictionary)null);
				// A missing /BlackIs1 reads as false, so 0 bits are drawn black.
				return decodeParms.GetValue("/BlackIs1", false);
			}
			set
			{
				PDFDictionary decodeParms = this.ImageObject.Dictionary.GetValue("/DecodeParms", (PDFDictionary)null) ;
				decodeParms.SetBoolean("/BlackIs1", value);
			}
		}
	}
}
