using System.Drawing;

namespace GARSALIX.Components.PDF4NET
{
	/// <summary>
	/// Represents a 2D point defined by the x and y coordinates.
	/// </summary>
	public class PDFPoint
	{
		private double mX;
  		private double mY;
  		
		/// <summary>
		/// Class constructor.
		/// </summary>
		public PDFPoint()
		{
			mX = 0;
			mY = 0;
		}

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="point">The point.</param>
		public PDFPoint(PointF point)
		{
			// Single-precision values are widened to double.
			this.mX = point.X;
			this.mY = point.Y;
		}

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="point">The point.</param>
		public PDFPoint(Point point)
		{
			this.mX = point.X;
			this.mY = point.Y;
		}
		
		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name="x">X coordinate.</param>
		/// <param name="y">Y coordinate.</param>
		public PDFPoint(double x, double y)
		{
			this.mX = x;
			this.mY = y;
		}

		/// <summary>
		/// Gets or sets the x-coordinate of this point.
		/// </summary>
		public double X
		{
			get
			{
				return this.mX;
			}
			set
			{
				this.mX = value;
			}
		}

		/// <summary>
		/// Gets or sets the y-coordinate of this point.
		/// </summary>
		public double Y
		{
			get
			{
				return this.mY;
			}
			set
			{
				this.mY = value;
			}
		}
	}
}
