/*
 * Builds a vector path by appending drawing operators to an in-memory stream through
 * MemoryStreamExt helpers, one call per segment or shape. Operators are written in call order, so
 * LineTo, BezierTo and CloseSubpath continue from whatever the previous calls left as the current
 * point. The stream and rectangle are exposed internally for code that renders the path.
 */
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics;
using System;
using System.IO;

namespace GARSALIX.Components.PDF4NET.Graphics.Shapes
{
	public class PDFPath
	{
		/// <summary>
		/// Holds the encoded operators in the order the public methods were called; nothing is ever
		/// removed from it.
		/// </summary>
		private MemoryStream path;
		private DisplayRectangle bounds;
		public PDFPath()
		{
			this.path = new MemoryStream();
			this.bounds = new DisplayRectangle();
		}
		public void MoveTo(double x, double y)
		{
			MemoryStreamExt.PDFMoveTo(this.path, x, y);
		}
		public void LineTo(double x, double y)
		{
			MemoryStreamExt.PDFLineTo(this.path, x, y);
		}
		/// <summary>
		/// Draws a straight segment to each point in turn from the current point; an empty array
		/// writes nothing.
		/// </summary>
		public void PolyLineTo(PDFPoint[] points)
		{
			if (points == null)
			{
				throw new ArgumentNullException("points", "\"points\" can not be null.");
			}
			for (int i = 0; i < points.Length; i++)
			{
				MemoryStreamExt.PDFLineTo(this.path, points[i].X, points[i].Y);
			}
		}
		/// <summary>
		/// Unlike PolyLineTo, this starts a new subpath at the first point and closes it after the
		/// last, so a single point yields a move followed directly by a close.
		/// </summary>
		public void Polygon(PDFPoint[] points)
		{
			if (points == null || points.Length == 0)
			{
				throw new ArgumentNullException("points", "\"points\" can not be null or empty.");
			}
			MemoryStreamExt.PDFMoveTo(this.path, points[0].X, points[0].Y);
			for (int i = 1; i < points.Length; i++)
			{
				MemoryStreamExt.PDFLineTo(this.path, points[i].X, points[i].Y);
			}
			MemoryStreamExt.PDFCloseSubPath(this.path);
		}
		public void Rectangle(double left, double top, double width, double height)
		{
			MemoryStreamExt.PDFRectangle(this.path, left, top, width, height, 0.0);
		}
		public void RoundRectangle(double left, double top, double width, double height, double ellipseWidth, double ellipseHeight)
		{
			MemoryStreamExt.PDFRectangleRounded(this.path, left, top, width, height, ellipseWidth, ellipseHeight, 0.0);
		}
		public void BezierTo(double x1, double y1, double x2, double y2, double x3, double y3)
		{
			MemoryStreamExt.PDFBezierCurveTo(this.path, x1, y1, x2, y2, x3, y3);
		}
		/// <summary>
		/// Consumes points three at a time as two control points and an end point, so six points
		/// draw two curves; the length needs to be a multiple of three.
		/// </summary>
		public void PolyBezierTo(PDFPoint[] points)
		{
			if (points == null)
			{
				throw new ArgumentNullException("points", "\"points\" can not be null.");
			}
			for (int i = 0; i < points.Length; i += 3)
			{
				this.BezierTo(points[i].X, points[i].Y, points[i + 1].X, points[i + 1].Y, points[i + 2].X, points[i + 2].Y);
			}
		}
		public void Ellipse(double left, double top, double width, double height)
		{
			MemoryStreamExt.PDFEllipse(this.path, left, top, width, height, 0.0);
		}
		public void CloseSubpath()
		{
			MemoryStreamExt.PDFCloseSubPath(this.path);
		}
		internal MemoryStream Stream
		{
			get
			{
				return this.path;
			}
		}
		internal DisplayRectangle Bounds
		{
			get
			{
				return this.bounds;
			}
		}
	}
}
