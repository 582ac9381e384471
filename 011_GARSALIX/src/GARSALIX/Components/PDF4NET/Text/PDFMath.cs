using System;
using System.Drawing;

namespace GARSALIX.Components.PDF4NET.Text
{
	/// <summary>
	/// Splits a text matrix [a b c d e f] into its rotation and its scale.
	/// </summary>
	internal static class PDFMath
	{
		/// <summary>
		/// Angle of the matrix X axis in radians, from 0 up to 2 pi (counterclockwise).
		/// </summary>
		internal static double SpaceOrientation(double[] elements)
		{
			double angle = Math.Atan2(elements[1], elements[0]);
			if (angle < 0)
			{
				angle += 2 * Math.PI;
			}
			return angle;
		}

		/// <summary>
		/// Turns the matrix back by its rotation, leaving its scale (a and d) and translation;
		/// gives the horizontal and vertical scale.
		/// </summary>
		internal static PointF RemoveMatrixRotation(double[] elements)
		{
			double scaleX = Math.Sqrt(elements[0] * elements[0] + elements[1] * elements[1]);
			double scaleY = Math.Sqrt(elements[2] * elements[2] + elements[3] * elements[3]);
			// A mirrored matrix keeps its mirroring on the vertical scale.
			if (elements[0] * elements[3] - elements[1] * elements[2] < 0)
			{
				scaleY = -scaleY;
			}
			elements[0] = scaleX;
			elements[1] = 0;
			elements[2] = 0;
			elements[3] = scaleY;
			return new PointF((float)scaleX, (float)scaleY);
		}
	}
}
