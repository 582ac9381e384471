#region Using directives

using System;
using System.IO;
using System.Drawing;
using System.Text;
using System.Collections;
#endregion

namespace GARSALIX.Components.PDF4NET.Graphics.Shapes
{
	/// <summary>
	/// An open arc: the part of the ellipse bounded by the rectangle that runs from StartAngle
	/// through SweepAngle degrees, measured clockwise from the x-axis. Only the pen draws it.
	/// </summary>
	public class PDFArc : PDFRectangularObject
	{
		private float startAngle;
		private float sweepAngle;

		public PDFArc(PDFPen pen, float left, float top, float width, float height, float startAngle, float sweepAngle)
			: base(pen, null, left, top, width, height)
		{
			this.startAngle = startAngle;
			this.sweepAngle = sweepAngle;
		}

		public PDFArc(PDFPen pen, RectangleF rect, float startAngle, float sweepAngle)
			: base(pen, null, rect.Left, rect.Top, rect.Width, rect.Height)
		{
			this.startAngle = startAngle;
			this.sweepAngle = sweepAngle;
		}

		public float StartAngle
		{
			get { return startAngle; }
			set { startAngle = value; }
		}

		public float SweepAngle
		{
			get { return sweepAngle; }
			set { sweepAngle = value; }
		}

		/// <summary>
		/// Splits the arc of the ellipse bounded by (x1, y1)-(x2, y2) into cubic Bezier segments of
		/// at most 90 degrees. Angles are in degrees, counter-clockwise from the x-axis with y
		/// growing downwards, so callers negate clockwise angles. Each element is a float[8]: start
		/// point, first control point, second control point and end point. A zero sweep gives an
		/// empty list.
		/// </summary>
		internal static ArrayList ComputeBezierArcPoints(float x1, float y1, float x2, float y2, float startAngle, float sweepAngle)
		{
			ArrayList segments = new ArrayList();
			if (sweepAngle == 0)
			{
				return segments;
			}
			if (sweepAngle > 360)
			{
				sweepAngle = 360;
			}
			if (sweepAngle < -360)
			{
				sweepAngle = -360;
			}
			double cx = (x1 + x2) / 2.0;
			double cy = (y1 + y2) / 2.0;
			double rx = Math.Abs(x2 - x1) / 2.0;
			double ry = Math.Abs(y2 - y1) / 2.0;

			int count = (int)Math.Ceiling(Math.Abs(sweepAngle) / 90.0);
			double step = sweepAngle * Math.PI / 180.0 / count;
			// Length of the control arms for a segment of this angle, in units of the radius.
			double k = 4.0 / 3.0 * Math.Tan(step / 4.0);
			double t0 = startAngle * Math.PI / 180.0;
			for (int i = 0; i < count; i++)
			{
				double t1 = t0 + step;
				double cos0 = Math.Cos(t0), sin0 = Math.Sin(t0);
				double cos1 = Math.Cos(t1), sin1 = Math.Sin(t1);
				float[] segment = new float[8];
				segment[0] = (float)(cx + rx * cos0);
				segment[1] = (float)(cy - ry * sin0);
				segment[2] = (float)(cx + rx * (cos0 - k * sin0));
				segment[3] = (float)(cy - ry * (sin0 + k * cos0));
				segment[4] = (float)(cx + rx * (cos1 + k * sin1));
				segment[5] = (float)(cy - ry * (sin1 - k * cos1));
				segment[6] = (float)(cx + rx * cos1);
				segment[7] = (float)(cy - ry * sin1);
				segments.Add(segment);
				t0 = t1;
			}
			return segments;
		}

		/// <summary>
		/// Strokes the arc with the pen; without a pen nothing is written.
		/// </summary>
		internal override void WriteDataToStream(Stream stream, ref int objectNumber)
		{
			if (Pen == null)
			{
				return;
			}
			int l = 0;
			base.WriteDataToStream(stream, ref l);

			ArrayList segments = ComputeBezierArcPoints(Left, Top, Left + Width, Top - ownerCanvas.YAxisDirection * Height, -startAngle, -sweepAngle);
			if (segments.Count == 0)
			{
				return;
			}
			StringBuilder sb = new StringBuilder(128);
			float[] points = (float[])segments[0];
			sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:0.0000} {1:0.0000} m\n",
				ownerCanvas.XAxisDirection * ownerCanvas.LogicalUnit.ToPDFUnitX(points[0]),
				ownerCanvas.YAxisDirection * ownerCanvas.LogicalUnit.ToPDFUnitY(points[1]));
			for (int i = 0; i < segments.Count; i++)
			{
				points = (float[])segments[i];
				sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:0.000} {1:0.000} {2:0.000} {3:0.000} {4:0.000} {5:0.000} c\n",
					ownerCanvas.XAxisDirection * ownerCanvas.LogicalUnit.ToPDFUnitX(points[2]),
					ownerCanvas.YAxisDirection * ownerCanvas.LogicalUnit.ToPDFUnitY(points[3]),
					ownerCanvas.XAxisDirection * ownerCanvas.LogicalUnit.ToPDFUnitX(points[4]),
					ownerCanvas.YAxisDirection * ownerCanvas.LogicalUnit.ToPDFUnitY(points[5]),
					ownerCanvas.XAxisDirection * ownerCanvas.LogicalUnit.ToPDFUnitX(points[6]),
					ownerCanvas.YAxisDirection * ownerCanvas.LogicalUnit.ToPDFUnitY(points[7]));
			}
			sb.Append("S\n");
			writeStringToStream(stream, sb.ToString());
		}
	}
}
