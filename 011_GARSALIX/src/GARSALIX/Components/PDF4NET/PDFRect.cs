#region Using directives

using System;

#endregion

namespace GARSALIX.Components.PDF4NET
{
	/// <summary>
	/// Defines a rectangle, this class is used with annotations, destinations, text .
	/// </summary>
	/// <remarks>Use this structure to pass around rectangle information in the PDF sub-system.</remarks>
	public class PDFRect
	{
		/// <summary>
		/// Fields hold lower-left and upper-right corners in PDF style, with y growing upward.
		/// </summary>
		private float left;
		private float bottom;
		private float right;
		private float top;

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFRect"/> class
		/// </summary>
		internal PDFRect()
		{
			left = 0;
			bottom = 0;
			right = 0;
			top = 0;
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="PDFRect"/> class based on a lower left and upper right points
		/// </summary>
		/// <param name="llx">Left</param>
		/// <param name="lly">Bottom</param>
		/// <param name="urx">Right</param>
		/// <param name="ury">Top</param>
		internal PDFRect(float llx, float lly, float urx, float ury)
		{
			// Values are stored as given; nothing checks that left is below right or bottom below
			// top.
			left = llx;
			bottom = lly;
			right = urx;
			top = ury;
		}

		/// <summary>
		/// Gets or sets the x coordinate of the lower left corner of the rectangle.
		/// </summary>
		/// <value>The x coordinate of the lower left corner of the rectangle.
		/// The default is 0.</value>
		public float LLX
		{
			get
			{
				return left;
			}
			set
			{
				left = value;
			}
		}
		/// <summary>
		/// Gets or sets the y coordinate of the lower left corner of the rectangle. 
		/// </summary>
		/// <value>The y coordinate of the lower left corner of the rectangle. The
		/// default is 0.</value>
		public float LLY
		{
			get
			{
				return bottom;
			}
			set
			{
				bottom = value;
			}
		}
		/// <summary>
		/// Gets or sets the x coordinate of the upper right corner of the rectangle.
		/// </summary>
		/// <value>The x coordinate of the upper right corner of the rectangle.
		/// The default is 0.</value>		
		public float URX
		{
			get
			{
				return right;
			}
			set
			{
				right = value;
			}
		}
		/// <summary>
		/// Gets or sets the y coordinate of the upper right corner of the rectangle.
		/// The default is 0.
		/// </summary>
		/// <value>The y coordinate of the upper right corner of the rectangle.</value>
		public float URY
		{
			get
			{
				return top;
			}
			set
			{
				top = value;
			}
		}
		/// <summary>
		/// Gets the width of the rectangle.
		/// </summary>
		/// <value>width of the rectangel</value>
		public float Width
		{
			get
			{
				// Math.Abs keeps width positive even if the corners were given swapped, so (10, 0,
				// 4, 0) has width 6.
				return Math.Abs(right - left);
			}
		}
		/// <summary>
		/// Gets the height of the rectangle.
		/// </summary>
		/// <value>width of the rectangel</value>
		public float Height
		{
			get
			{
				// Same absolute difference for height, independent of corner order.
				return Math.Abs(top - bottom);
			}
		}

	}
}
