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
	/// Specifies a pie shape. This class cannot be inherited. PDFPie inherits from class PDFRectangularObject, and many of the constructors and 
	/// properties use a rectangle to define the drawing space for the object.
	/// </summary>
	/// <remarks>
	/// 	<para>Use this object when you need to draw a pie shaped graphic in a document.
	/// The <see cref="StartAngle"/> property lets you indicate where the pie portion starts, 
	/// and the <see cref="Width"/> and <see cref="Height"/> properties let you define a base
	/// rectangle to draw your pie shape, but the pie shape is bound by a parent ellipse and can 
	/// be reshaped by defining a height and width that do not correspond to each other.
	/// If you need to define a shape by a portion of a closed curve, check <see cref="PDFArc"/>
	/// object in the Model namespace.
	/// </para>
	/// 	<para>
	/// This class inherits from the PDFRectangularObject class. Please check PDFRectangularObject for all 
	/// available properties and methods.
	/// </para>
	/// </remarks>
	public sealed class PDFPie : PDFRectangularObject
	{
		/// <summary>
		/// Angles are kept in degrees as given and are negated only when the arc is built.
		/// </summary>
		private float startAngle;
		private float sweepAngle;

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFPie"/> class that has the specified <see cref="PDFBrush"/>, the specified <see cref="PDFPen"/>, and sets the geometrical shape according to arguments passed.
		/// </summary>
		/// <param name="pen">PDFPen object to use to draw the object.</param>
		/// <param name="brush">PDFBrush object to use to fill the object.</param>
		/// <param name="top">Float value to indicate the millimeter distance from the top of the page.</param>
		/// <param name="left">Float value to indicate the millimeter distance from the left of the page.</param>
		/// <param name="width">Float value indicating the width of the whole pie shape</param>
		/// <param name="height">Float value indicating the height of the whole pie shape</param>
		/// <param name="startAngle">Specifies the starting angle, in degrees, from the axis established by the x-coordinate of the right side of the ellipse.</param>
		/// <param name="sweepAngle">Specifies the angle, in degrees, measured clockwise from the startAngle parameter that specifies the ending angle of the pie.</param>
		/// <remarks>
		/// 	<para>If both Pen and Brush properties are Nothing, the pie will not be created.</para>
		/// </remarks>		
		public PDFPie(PDFPen pen, PDFBrush brush, float top, float left, float width, float height, float startAngle, float sweepAngle)
			: base(pen, brush, left, top, width, height)
		{
			// The constructor takes top before left but passes left first to the base, matching
			// the base's argument order.
			this.startAngle = startAngle;
			this.sweepAngle = sweepAngle;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFPie"/> class with default values. Use this for class descendents of <see cref="PDFPie"/>
		/// </summary>
		public PDFPie()
		{
			this.startAngle = 0;
			this.sweepAngle = 0;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFPie"/> class that has the specified <see cref="PDFBrush"/>, the specified <see cref="PDFPen"/>, and sets the geometrical shape according to arguments passed.
		/// </summary>
		/// <param name="pen">PDFPen object to use to draw the object.</param>
		/// <param name="brush">PDFBrush object to use to fill the object.</param>
		/// <param name="rect"><see cref="RectangleF"/> object indicating the drawing area for the pie shape.</param>
		/// <param name="startAngle">Specifies the starting angle, in degrees, from the axis established by the x-coordinate of the right side of the ellipse.</param>
		/// <param name="sweepAngle">Specifies the angle, in degrees, measured clockwise from the startAngle parameter that specifies the ending angle of the pie.</param>
		/// <remarks>
		/// 	<para>If both Pen and Brush properties are Nothing, the pie will not be created.</para>
		/// </remarks>
		public PDFPie(PDFPen pen, PDFBrush brush, RectangleF rect, float startAngle, float sweepAngle)
			: base(pen, brush, rect.Left, rect.Top, rect.Width, rect.Height)
		{
			this.startAngle = startAngle;
			this.sweepAngle = sweepAngle;
		}

		#region Public Properties
		/// <summary>
		/// Gets or sets a value specifying where the pie portion starts. (-0ř corresponds tp the positive X axis).
		/// </summary>
		/// <value>The initial count angle.</value>
		/// <remarks>
		/// Use this value to get or set the start angle, default is 0ř.
		/// </remarks>		
		public float StartAngle
		{
			get
			{
				return startAngle;
			}
			set
			{
				startAngle = value;
			}
		}
		/// <summary>
		/// Gets or sets the number of degrees in the arc, default is 0ř.
		/// </summary>
		/// <remarks>
		/// Use this value to set the number of the degrees in the pie to draw
		/// </remarks>
		public float SweepAngle
		{
			get
			{
				return sweepAngle;
			}
			set
			{
				sweepAngle = value;
			}
		}

		#endregion Public Properties


		#region Draw Method Implementation

		#region WriteDataToMemory

		/// <summary>
		/// Method WriteDataToStream.
		/// </summary>
		/// <param name="stream">parameter1.</param>
		/// <param name="objectNumber">parameter2.</param>
		internal override void WriteDataToStream(Stream stream, ref int objectNumber)
		{	// If both Pen and Brush properties are Nothing, the pie will not be created.
			// Nothing is written when neither a pen nor a brush is set.
			if (Pen == null && Brush == null)
			{
				return;
			}

			// set draw method
			string drawmode;
			// Picks the PDF paint operator: f fills, S strokes, B fills and strokes.
			if (Pen == null)
			{
				drawmode = "f";//Fill
			}
			else
			{
				if (Brush == null)
				{
					drawmode = "S";//Stroke
				}
				else
				{
					drawmode = "B";//Both
				}
			}

			int l = 0;
			base.WriteDataToStream(stream, ref l);

			// Building the layout
			this.Width = Math.Abs(this.Width);
			// Width and height are made positive in place, so a negative size set by the caller is
			// permanently flipped to its absolute value here.
			this.Height = Math.Abs(this.Height);

			StringBuilder buffer = new StringBuilder(128);

			// Both angles are negated before the arc is computed, which turns the clockwise angles
			// of the public API into the direction the arc helper expects.
			ArrayList arcPathData = PDFArc.ComputeBezierArcPoints(Left, Top, Left + Width, Top + Height, -startAngle, -sweepAngle);
			// When the helper returns no segments nothing more is written, though the base state
			// output above has already gone to the stream.
			if (arcPathData.Count == 0)
			{
				return;
			}
			// geometric center of the ellipse that forms the Pie
			buffer.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:0.0000} {1:0.0000} m\n",
				this.ownerCanvas.Page.ToPDFUnitX(Left + Width / 2.0f),
				ownerCanvas.yScale * this.ownerCanvas.Page.ToPDFUnitY(Top - ownerCanvas.yScale * Height / 2.0f));


			// Element 0 holds the arc start point in slots 0 and 1; a line runs from the centre to
			// it so the pie has its straight edge.
			float[] arcPathPoints = (float[])arcPathData[0];
			buffer.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:0.0000} {1:0.0000} l\n",
			this.ownerCanvas.Page.ToPDFUnitX(arcPathPoints[0]),
			ownerCanvas.yScale * this.ownerCanvas.Page.ToPDFUnitY(arcPathPoints[1])
			);

			// Each element after the first also uses slots 2 to 7 as the two control points and
			// the end point of one cubic Bézier segment.
			for (int i = 0; i < arcPathData.Count; i++)
			{
				arcPathPoints = (float[])arcPathData[i];
				buffer.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:0.000} {1:0.000} {2:0.000} {3:0.000} {4:0.000} {5:0.000} c\n",
					this.ownerCanvas.Page.ToPDFUnitX(arcPathPoints[2]),
					ownerCanvas.yScale * this.ownerCanvas.Page.ToPDFUnitY(arcPathPoints[3]),
					this.ownerCanvas.Page.ToPDFUnitX(arcPathPoints[4]),
					ownerCanvas.yScale * this.ownerCanvas.Page.ToPDFUnitY(arcPathPoints[5]),
					this.ownerCanvas.Page.ToPDFUnitX(arcPathPoints[6]),
					ownerCanvas.yScale * this.ownerCanvas.Page.ToPDFUnitY(arcPathPoints[7]));
			}

			// Closing with h draws the second straight edge back to the centre before painting.
			buffer.AppendFormat("h\n{0}\n", drawmode);


			this.writeStringToStream(stream, buffer.ToString());
		}

		#endregion //~WriteDataToMemory

		#endregion //~Draw Method Implementation

	}
}
