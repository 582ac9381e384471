namespace GARSALIX.Components.PDF4NET.Graphics
{
	/// <summary>
	/// Defines an object used to draw lines and curves.
	/// </summary>
	public sealed class PDFPen
	{
		private PDFColor color;
		private double width;
		private LineJoin lineJoin;
		private LineCap lineCap;
		private DashStyle dashStyle;
		private double dashOffset;
		private double[] dashPattern;

		/// <summary>
		/// Initializes a new pen with the specified PDFColor and width.
		/// </summary>
		public PDFPen(PDFColor color, double width)
		{
			// Defaults are set after color and width; the DashPattern = null call also forces the
			// Solid style and a zero offset.
			Color = color;
			Width = width;

			LineJoin = LineJoin.Miter;
			LineCap = LineCap.Flat;
			DashStyle = DashStyle.Solid;
			DashOffset = 0;
			DashPattern = null;
		}

		/// <summary>
		/// Initializes a new black pen with a width of 1
		/// </summary>
		public PDFPen()
			: this(new PDFRgbColor(), 1)
		{ }

		/// <summary>
		/// Initializes a new pen with the specified PDFColor and a width of 1.
		/// </summary>
		public PDFPen(PDFColor color)
			: this(color, 1)
		{ }

		/// <summary>
		/// Initializes a new instance of the PDFPen class using specified existingPDFPen.
		/// </summary>
		/// <param name="pen">existing PDFPen</param>
		public PDFPen(PDFPen pen)
		{
			// The color is cloned, and so is a non-null dash array, so the copy is independent of
			// the source. A null pen argument throws here.
			this.color = (PDFColor)pen.Color.Clone();
			this.width = pen.Width;
			this.lineJoin = pen.LineJoin;
			this.lineCap = pen.LineCap;
			if (pen.DashPattern != null)
			{
				this.dashPattern = (double[])pen.DashPattern.Clone();
			}
			this.dashOffset = pen.DashOffset;
			this.dashStyle = pen.DashStyle;
		}

		/// <summary>
		/// Gets or sets the PDFColor of this PDFPen.
		/// </summary>
		public PDFColor Color
		{
			get
			{
				return color;
			}
			set
			{
				color = value;
			}
		}

		/// <summary>
		/// Gets or sets the width of this PDFPen, in user units.
		/// </summary>
		public double Width
		{
			get
			{
				return width;
			}
			set
			{
				width = value;
			}
		}

		/// <summary>
		/// Gets or sets the join style for the ends of two consecutive lines drawn with PDFPen.
		/// </summary>
		public LineJoin LineJoin
		{
			get
			{
				return lineJoin;
			}
			set
			{
				lineJoin = value;
			}
		}

		/// <summary>
		/// Gets or sets the cap style used at each end of the lines drawn with PDFPen.
		/// </summary>
		public LineCap LineCap
		{
			get
			{
				return lineCap;
			}
			set
			{
				lineCap = value;
			}
		}

		/// <summary>
		/// Gets or sets the DashStyle for this PDFPen.
		/// </summary>
		public DashStyle DashStyle
		{
			get
			{
				return dashStyle;
			}
			set
			{
				dashStyle = value;
			}
		}

		/// <summary>
		/// Gets or sets the distance from the start of the line to the start of the DashStyle used by this PDFPen.
		/// </summary>
		public double DashOffset
		{
			get
			{
				return dashOffset;
			}
			set
			{
				dashOffset = value;
			}
		}

		/// <summary>
		/// Gets or sets an array of number representing the DashStyle used by this PDFPen.
		/// </summary>
		public double[] DashPattern
		{
			get
			{
				return dashPattern;
			}
			set
			{
				dashPattern = value;
				if (dashPattern != null)
				{
					// A non-null array, even an empty one, switches the style to Custom. Clearing
					// the array resets the style to Solid and the offset to 0.
					this.dashStyle = DashStyle.Custom;
				}
				else
				{
					this.dashStyle = DashStyle.Solid;
					this.dashOffset = 0;
				}
			}
		}
	}
}
