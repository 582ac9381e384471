using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace GARSALIX.Components.PDF4NET.Graphics.Shapes
{
	/// <summary>
	/// Writes path construction operators (m, l, c, re, h) as text into a memory stream. The
	/// coordinates are kept in the units they are given in; PDFPath converts them to PDF units
	/// when it is written.
	/// </summary>
	internal static class MemoryStreamExt
	{
		/// <summary>
		/// Control arm length of a quarter ellipse drawn with one cubic Bezier curve, as a part of
		/// the radius.
		/// </summary>
		private const double Kappa = 0.5522847498;

		private static void Write(MemoryStream stream, string format, params double[] values)
		{
			object[] args = new object[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				args[i] = values[i];
			}
			byte[] bytes = Encoding.ASCII.GetBytes(string.Format(CultureInfo.InvariantCulture, format, args));
			stream.Write(bytes, 0, bytes.Length);
		}

		public static void PDFMoveTo(MemoryStream stream, double x, double y)
		{
			Write(stream, "{0:0.####} {1:0.####} m\n", x, y);
		}

		public static void PDFLineTo(MemoryStream stream, double x, double y)
		{
			Write(stream, "{0:0.####} {1:0.####} l\n", x, y);
		}

		public static void PDFBezierCurveTo(MemoryStream stream, double x1, double y1, double x2, double y2, double x3, double y3)
		{
			Write(stream, "{0:0.####} {1:0.####} {2:0.####} {3:0.####} {4:0.####} {5:0.####} c\n", x1, y1, x2, y2, x3, y3);
		}

		public static void PDFCloseSubPath(MemoryStream stream)
		{
			Write(stream, "h\n");
		}

		/// <summary>
		/// A rectangle with its top-left corner at (left, top). A non-zero angle (degrees) turns it
		/// around that corner, and it is then written as a closed polygon.
		/// </summary>
		public static void PDFRectangle(MemoryStream stream, double left, double top, double width, double height, double angle)
		{
			if (angle == 0)
			{
				Write(stream, "{0:0.####} {1:0.####} {2:0.####} {3:0.####} re\n", left, top, width, height);
				return;
			}
			double[] x = new double[] { 0, width, width, 0 };
			double[] y = new double[] { 0, 0, height, height };
			for (int i = 0; i < 4; i++)
			{
				double px, py;
				Rotate(x[i], y[i], angle, out px, out py);
				if (i == 0)
				{
					PDFMoveTo(stream, left + px, top + py);
				}
				else
				{
					PDFLineTo(stream, left + px, top + py);
				}
			}
			PDFCloseSubPath(stream);
		}

		/// <summary>
		/// A rectangle whose corners are quarter ellipses of ellipseWidth by ellipseHeight.
		/// </summary>
		public static void PDFRectangleRounded(MemoryStream stream, double left, double top, double width, double height, double ellipseWidth, double ellipseHeight, double angle)
		{
			double rx = Math.Min(Math.Abs(ellipseWidth) / 2, Math.Abs(width) / 2);
			double ry = Math.Min(Math.Abs(ellipseHeight) / 2, Math.Abs(height) / 2);
			double kx = rx * Kappa, ky = ry * Kappa;
			// Points relative to the top-left corner, going clockwise from the end of the top-left
			// corner curve; each corner is one Bezier curve.
			double[] p = new double[] {
				rx, 0,
				width - rx, 0,
				width - rx + kx, 0, width, ry - ky, width, ry,
				width, height - ry,
				width, height - ry + ky, width - rx + kx, height, width - rx, height,
				rx, height,
				rx - kx, height, 0, height - ry + ky, 0, height - ry,
				0, ry,
				0, ry - ky, rx - kx, 0, rx, 0 };
			double[] q = Place(p, left, top, angle);
			PDFMoveTo(stream, q[0], q[1]);
			PDFLineTo(stream, q[2], q[3]);
			PDFBezierCurveTo(stream, q[4], q[5], q[6], q[7], q[8], q[9]);
			PDFLineTo(stream, q[10], q[11]);
			PDFBezierCurveTo(stream, q[12], q[13], q[14], q[15], q[16], q[17]);
			PDFLineTo(stream, q[18], q[19]);
			PDFBezierCurveTo(stream, q[20], q[21], q[22], q[23], q[24], q[25]);
			PDFLineTo(stream, q[26], q[27]);
			PDFBezierCurveTo(stream, q[28], q[29], q[30], q[31], q[32], q[33]);
			PDFCloseSubPath(stream);
		}

		/// <summary>
		/// The ellipse bounded by the rectangle, drawn with four Bezier curves.
		/// </summary>
		public static void PDFEllipse(MemoryStream stream, double left, double top, double width, double height, double angle)
		{
			double rx = width / 2, ry = height / 2;
			double kx = rx * Kappa, ky = ry * Kappa;
			double[] p = new double[] {
				width, ry,
				width, ry + ky, rx + kx, height, rx, height,
				rx - kx, height, 0, ry + ky, 0, ry,
				0, ry - ky, rx - kx, 0, rx, 0,
				rx + kx, 0, width, ry - ky, width, ry };
			double[] q = Place(p, left, top, angle);
			PDFMoveTo(stream, q[0], q[1]);
			for (int i = 2; i < q.Length; i += 6)
			{
				PDFBezierCurveTo(stream, q[i], q[i + 1], q[i + 2], q[i + 3], q[i + 4], q[i + 5]);
			}
			PDFCloseSubPath(stream);
		}

		/// <summary>
		/// The (x, y) pairs of p turned by angle around the origin, then moved to (left, top).
		/// </summary>
		private static double[] Place(double[] p, double left, double top, double angle)
		{
			double[] q = new double[p.Length];
			for (int i = 0; i < p.Length; i += 2)
			{
				double px, py;
				Rotate(p[i], p[i + 1], angle, out px, out py);
				q[i] = left + px;
				q[i + 1] = top + py;
			}
			return q;
		}

		private static void Rotate(double x, double y, double angle, out double rx, out double ry)
		{
			if (angle == 0)
			{
				rx = x;
				ry = y;
				return;
			}
			double a = angle * Math.PI / 180;
			rx = x * Math.Cos(a) - y * Math.Sin(a);
			ry = x * Math.Sin(a) + y * Math.Cos(a);
		}
	}
}
