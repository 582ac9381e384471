using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace GARSALIX.Components.PDF4NET
{
	/// <summary>
	/// Writes the content operators of the page background stream.
	/// </summary>
	internal static class PDFContentWriter
	{
		internal static void SaveGraphicsState(Stream stream)
		{
			Write(stream, "q\n");
		}

		internal static void RestoreGraphicsState(Stream stream)
		{
			Write(stream, "Q\n");
		}

		/// <summary>
		/// Clips the drawing to the box llx lly urx ury and sets up the display coordinates of that
		/// box for the page rotation: origin at the top left corner as displayed, Y down, in points.
		/// </summary>
		internal static void DrawBoundingRectangle(Stream stream, double llx, double lly, double urx, double ury, int rotation)
		{
			Write(stream, string.Format(CultureInfo.InvariantCulture, "{0:0.####} {1:0.####} {2:0.####} {3:0.####} re W n\n",
				llx, lly, urx - llx, ury - lly));
			double a, b, c, d, e, f;
			switch (((rotation % 360) + 360) % 360)
			{
				case 90:
					a = 0; b = 1; c = 1; d = 0; e = llx; f = lly;
					break;
				case 180:
					a = -1; b = 0; c = 0; d = 1; e = urx; f = lly;
					break;
				case 270:
					a = 0; b = -1; c = -1; d = 0; e = urx; f = ury;
					break;
				default:
					a = 1; b = 0; c = 0; d = -1; e = llx; f = ury;
					break;
			}
			Write(stream, string.Format(CultureInfo.InvariantCulture, "{0:0.####} {1:0.####} {2:0.####} {3:0.####} {4:0.####} {5:0.####} cm\n",
				a, b, c, d, e, f));
		}

		/// <summary>
		/// Draws the form XObject name into the display rectangle left, top, width, height (Y down),
		/// scaled by scaleX, scaleY from its own size and turned counterclockwise by orientation
		/// degrees around the top left corner of the rectangle.
		/// </summary>
		internal static void DrawXObject(Stream stream, string name, double left, double top, double width, double height,
			double orientation, double scaleX, double scaleY, double factorX, double factorY)
		{
			// The page passes 1 for factorX and factorY; they multiply the scale.
			scaleX *= factorX;
			scaleY *= factorY;
			double rad = orientation * Math.PI / 180.0;
			double cos = Math.Cos(rad);
			double sin = Math.Sin(rad);
			// The form's own space has Y up; its lower left corner goes to the bottom of the
			// rectangle, and the whole is turned around the top left corner.
			double a = scaleX * cos;
			double b = -scaleX * sin;
			double c = -scaleY * sin;
			double d = -scaleY * cos;
			double e = left + height * sin;
			double f = top + height * cos;
			Write(stream, string.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} {3:0.######} {4:0.####} {5:0.####} cm\n{6} Do\n",
				a, b, c, d, e, f, name));
		}

		private static void Write(Stream stream, string text)
		{
			byte[] data = Encoding.ASCII.GetBytes(text);
			stream.Write(data, 0, data.Length);
		}
	}
}
