using System.Drawing;
using System.IO;

namespace GARSALIX.Components.PDF4NET.Graphics.Shapes.Transparency
{
	/// <summary>
	/// An image used as a soft mask of another image. The mask is read from a file, a stream or a
	/// bitmap; the canvas turns it into an image object of its own.
	/// </summary>
	public abstract class PDFImageMask : PDFBaseImageMask
	{
		protected string fileName;
		protected Stream stream;
		protected Image image;
		/// <summary>
		/// Mask object built by the subclass constructor.
		/// </summary>
		protected Cos.PDFObject maskObject;
		/// <summary>
		/// Image object the canvas created for this mask.
		/// </summary>
		private object imageObject;

		public PDFImageMask()
		{
		}

		public string FileName
		{
			get { return fileName; }
			set { fileName = value; }
		}

		public Stream Stream
		{
			get { return stream; }
			set { stream = value; }
		}

		public Image Image
		{
			get { return image; }
			set { image = value; }
		}

		internal object GetImageObject()
		{
			return imageObject;
		}

		internal void SetImageObject(object imageObject)
		{
			this.imageObject = imageObject;
		}

		internal override Cos.PDFObject CreateMaskObject()
		{
			return maskObject;
		}
	}
}
