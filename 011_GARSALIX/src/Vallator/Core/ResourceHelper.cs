using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Vallator.Core
{
	/// <summary>
	/// Loads images, icons and cursors embedded in an assembly.
	/// </summary>
	public static class ResourceHelper
	{
		/// <summary>
		/// The stream of an embedded resource (with a type, the name is taken within the type's namespace);
		/// null when the assembly holds no such resource. The Load methods return null then too.
		/// </summary>
		public static Stream GetManifestResourceStream(Assembly assembly, Type type, string resourceName)
		{
			return type != null ? assembly.GetManifestResourceStream(type, resourceName) : assembly.GetManifestResourceStream(resourceName);
		}

		public static Bitmap LoadBitmap(Assembly assembly, string resourceName)
		{
			using (Stream stream = GetManifestResourceStream(assembly, null, resourceName))
			{
				if (stream == null) return null;
				// A copy, so that the bitmap does not keep the stream
				return new Bitmap(Image.FromStream(stream));
			}
		}

		public static Bitmap LoadBitmap(Type type, string resourceName)
		{
			return LoadBitmap(type.Assembly, resourceName);
		}

		public static Icon LoadIcon(Assembly assembly, string resourceName)
		{
			using (Stream stream = GetManifestResourceStream(assembly, null, resourceName))
			{
				if (stream == null) return null;
				return new Icon(stream);
			}
		}

		public static Cursor LoadCursor(Assembly assembly, string resourceName)
		{
			using (Stream stream = GetManifestResourceStream(assembly, null, resourceName))
			{
				if (stream == null) return null;
				return new Cursor(stream);
			}
		}

		/// <summary>
		/// An image list cut from a strip of images of the given size; the pixel at transparentPixel gives
		/// the transparent colour. Without the resource the list has no images.
		/// </summary>
		public static ImageList LoadBitmapStrip(Type type, string resourceName, Size imageSize, Point transparentPixel, ColorDepth colorDepth)
		{
			Bitmap strip = LoadBitmap(type, resourceName);
			var imageList = new ImageList();
			imageList.ImageSize = imageSize;
			imageList.ColorDepth = colorDepth;
			if (strip != null)
			{
				imageList.TransparentColor = strip.GetPixel(transparentPixel.X, transparentPixel.Y);
				imageList.Images.AddStrip(strip);
			}
			return imageList;
		}
	}
}
