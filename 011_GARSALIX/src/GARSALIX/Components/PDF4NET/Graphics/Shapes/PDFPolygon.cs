#region Using directives

using System;
using System.IO;
using System.Drawing;
using System.Text;

#endregion

namespace GARSALIX.Components.PDF4NET.Graphics.Shapes
{

	/// <summary>
	/// Defines the form of a polygon shape. This class can not be inherited. PDFPolygon inherits from the PDFGraphic class.
	/// </summary>
	/// <remarks>A polygon is a shape that may consist of several points connected by lines.</remarks>
	/// <example>
	/// The follwoing examples create a PDFPolygon that is a red pen with width of 5, uses <see cref="PointF"/> structures, and gets filled by a <see cref="PDFHatchBrush"/> with a gray color showing a diagonal cross.
	/// <code>
	/// PointF[] pts = new PointF[4];
	/// pts[0] = new PointF( 100 , 200);
	/// pts[1] = new PointF( 200 , 200);
	/// pts[2] = new PointF( 200 , 400);
	/// pts[3] = new PointF( 100 , 400);
	/// 
	/// PDFPolygon myPolygon = new PDFPolygon(new PDFPen(Color.Red, 5),
	///  new PDFHatchBrush(HatchStyle.DiagonalCross, Color.Gray, Color.White), pts);
	/// 
	/// myCanvas.Draw(myPolygon);
	/// </code>
	/// This example creates the same PDFPolygon as previous example but uses PDFPoint instead of PointF structure
	/// <code>
	/// PDFPoint[] pts = new PDFPoint[4];
	/// pts[0] = new PDFPoint(100 , 200);
	/// pts[1] = new PDFPoint(200 , 200);
	/// pts[2] = new PDFPoint(200 , 400);
	/// pts[3] = new PDFPoint(100 , 400);
	///  
	/// PDFPolygon myPolygon = new PDFPolygon(new PDFPen(Color.Red, 5),
	/// 	new PDFHatchBrush(HatchStyle.DiagonalCross, Color.Gray, Color.White), pts);
	///  
	/// myCanvas.Draw(myPolygon);
	/// </code>
	/// </example>
	/// <remarks>
	/// 	<para>
	/// This class inherits from the PDFGraphic class. Please check PDFGraphic class for all available 
	/// properties and methods.
	/// </para>
	/// 	<seealso cref="PDFPolyPolygon"/>
	/// </remarks>
	public sealed class PDFPolygon : PDFGraphic
	{
		#region Private Variables
		/// <summary>
		/// NonZeroWinding is the default; any other mode adds the even-odd star to the fill
		/// operator.
		/// </summary>
		private FillMode fillMode = FillMode.NonZeroWinding;
		#endregion //~Private Variables

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFPolygon"/> class with default values. Use this for class descendents of <see cref="PDFPolygon"/>
		/// </summary>
		public PDFPolygon()
			: base()
		{
			pointsCount = 0;
			pointsList = null;
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="PDFPolygon"/> class with the specified <see cref="PDFPen"/>, specified <see cref="PDFBrush"/>, and <see cref="PointF"/> array.
		/// </summary>
		/// <param name="pen">PDFPen object to use to draw the polygon figure.</param>
		/// <param name="brush">PDFBrush object to fill the polygon figure.</param>
		/// <param name="points">Array of PointF objects to draw the figure.</param>
		/// <remarks>
		/// 	<para>
		/// If both, Pen and brush were nothing, the polygon won't be drawn. Magnetic point is top/left point of the polygon  
		/// all other points are positioned relative to this point.
		/// </para>
		/// </remarks>
		/// <exception cref="System.ArgumentNullException">points array is null.</exception>
		/// <exception cref="System.ArgumentException">points array have less than 3 points</exception>
		public PDFPolygon(PDFPen pen, PDFBrush brush, PointF[] points)
		{
			if (points == null)
			{
				throw new ArgumentNullException("Points", "When creating a PDFPolygon object, Points array can not be null.");
			}
			// Three points are the fewest that enclose an area.
			if (points.Length < 3)
			{
				throw new ArgumentException("When creating a PDFPolygon object, Points array must have at least 3 values.", "Points");
			}
			// Each PointF is copied into a new PDFPoint, so later edits to the caller's array have
			// no effect here.
			pointsCount = points.Length;
			pointsList = new PDFPoint[pointsCount];

			for (int i = 0; i < pointsCount; i++)
			{
				pointsList[i] = new PDFPoint(points[i]);
			}
			Pen = pen;
			Brush = brush;
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="PDFPolygon"/> class with the specified <see cref="PDFPen"/>, specified <see cref="PDFBrush"/>, and <see cref="PDFPoint"/> array.
		/// </summary>
		/// <param name="pen">PDFPen object to use to draw the polygon figure.</param>
		/// <param name="brush">PDFBrush object to fill the polygon figure.</param>
		/// <param name="points">Array of PDFPoint objects to draw the figure.</param>
		/// <remarks>
		/// 	<para>
		/// If both, Pen and brush were nothing, the polygon won't be drawn. Magnetic point is top/left point of the polygon  
		/// all other points are positioned relative to this point.
		/// </para>
		/// </remarks>
		/// <exception cref="System.ArgumentNullException">points array is null.</exception>
		/// <exception cref="System.ArgumentException">points array have less than 3 points</exception>
		public PDFPolygon(PDFPen pen, PDFBrush brush, PDFPoint[] points)
		{
			if (points == null)
			{
				throw new ArgumentNullException("Points", "When creating a PDFPolygon object, Points array can not be null.");
			}
			if (points.Length < 3)
			{
				throw new ArgumentException("When creating a PDFPolygon object, Points array must have at least 3 values.", "Points");
			}
			pointsCount = points.Length;

			pointsList = new PDFPoint[pointsCount];
			// CopyTo shares the PDFPoint objects with the caller; only the array is new.
			points.CopyTo(pointsList, 0);

			Pen = pen;
			Brush = brush;
		}
		#endregion

		#region Public Properties
		#region FillMode

		/// <summary>
		/// <para>Gets or sets the PDF Fill paths winding rule.</para>
		/// </summary>
		/// <remarks>
		/// <para>
		/// When rendering curved paths that overlap themselves, the rendering system uses one of two rules to determine
		/// which parts of the resulting figure are inside the path and which are outside. (Inside parts are filled.)
		/// In this context, the term ÑwindingÒ refers to the traversal of a closed path, in a specific direction, 
		/// to convert it to a polygon. Crossing a path in one direction decreases the value of the winding. 
		///  Crossing the path in the opposite direction increases the value. 
		/// </para> 
		///		
		/// <para>
		/// The FillMode defines theses different ways to fill a Shape. Default value is <see cref="FillMode.NonZeroWinding"/>.
		/// </para>
		/// <seealso cref="FillMode"/>
		/// <seealso cref="PDFPolyPolygon"/>
		/// </remarks>
		/// <value>One of <see cref="FillMode"/> enumerator.</value>
		public FillMode FillMode
		{
			get
			{
				return fillMode;
			}
			set
			{
				fillMode = value;
			}
		}
		#endregion FillMode

		/// <summary>
		/// Gets or sets a <see cref="PointF"/> object at a certain index.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">Throws an exception if Index is less than 0 or greater than the length of the array </exception>
		/// <value>
		/// <para>A <see cref="PointF"/> represents the point value at the specified Index.</para>
		/// </value>
		public PointF this[int Index]
		{
			get
			{
				// The bound is pointsCount, matching the range the draw loop writes.
				if (Index < 0 || Index >= pointsCount)
				{
					throw new ArgumentOutOfRangeException("Index", Index, "The index for the point you are trying to access is out of range.");
				}
				return new PointF(pointsList[Index].X, pointsList[Index].Y);
			}
			set
			{
				if (Index < 0 || Index >= pointsCount)
				{
					throw new ArgumentOutOfRangeException("Index", Index, "The index for the point you are trying to access is out of range.");
				}
				pointsList[Index] = new PDFPoint(value);
			}
		}
		#endregion Public Properties

		#region Draw Method Implementation
		/// <summary>
		/// Method WriteDataToStream.
		/// </summary>
		/// <param name="stream">parameter1.</param>
		/// <param name="objectNumber">parameter2.</param>
		internal override void WriteDataToStream(Stream stream, ref int objectNumber)
		{
			// The star suffix selects the even-odd rule for f and B; stroke only (S) ignores the
			// fill rule.
			string FM = fillMode == FillMode.NonZeroWinding ? "" : "*";
			//where should we stop if the pen and brush are null,
			if (Pen == null && Brush == null)
				return;

			//set the draw node,
			string draw;
			if (Pen == null)
			{
				draw = "f" + FM;
			}
			else if (Brush == null)
			{
				draw = "S";
			}
			else
			{
				draw = "B" + FM;
			}

			int l = 0;
			// Called only after the pen and brush check, so a shape with neither writes nothing at
			// all.
			base.WriteDataToStream(stream, ref l);

			StringBuilder sb = new StringBuilder(64);
			sb.AppendFormat("{0:0.####} {1:0.####} m\n",
				ownerCanvas.Page.ToPDFUnitX(pointsList[0].X) * ownerCanvas.xScale,
				ownerCanvas.yScale * ownerCanvas.Page.ToPDFUnitY(pointsList[0].Y));


			// Points are joined in array order, so their order decides the outline and, with the
			// fill rule, which areas are filled.
			for (int i = 1; i < pointsCount; i++)
			{
				sb.AppendFormat("{0:0.####} {1:0.####} l\n",
					ownerCanvas.Page.ToPDFUnitX(pointsList[i].X) * ownerCanvas.xScale,
					ownerCanvas.yScale * ownerCanvas.Page.ToPDFUnitY(pointsList[i].Y));
			}
			// h closes the last point back to the first before painting, so the first point need
			// not be repeated.
			sb.AppendFormat("h\n{0}\n", draw);

			this.writeStringToStream(stream, sb.ToString());
		}

		#endregion //~Draw Method Implementation
	}
}
