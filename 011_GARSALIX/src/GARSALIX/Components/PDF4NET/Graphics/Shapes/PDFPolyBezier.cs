#region Using directives

using System;
using System.IO;
using System.Drawing;
using System.Text;
#endregion

namespace GARSALIX.Components.PDF4NET.Graphics.Shapes
{

	/// <summary>
	/// Defines the form for a PDF Poly Bezier object. PDFPolyBezier inherits from the PDFGraphic class.
	/// </summary>
	/// <remarks>
	/// 	<para>Use PDFPolyBezier objects when you need to draw curves. </para>
	/// 	<example>
	///     The following example draws a certain curve in a certain canvas.
	///     <code>
	///     // set draw shape points
	///     PointF[] points = new PointF[12];
	///     points[0] = new PointF(150,50);
	///     points[1] = new PointF(100,100);
	///     points[2] = new PointF(150,150);
	///     points[3] =  new PointF(175,100);
	///     points[4] = new PointF(250,100);
	///     points[5] = new PointF(225,150);
	///     points[6] = new PointF(175,200);
	///     points[7] = new PointF(100,400);
	///     points[8] = new PointF(250,400);
	///     points[9] = new PointF(350,200);
	///     points[10] = new PointF(300,200);
	///     points[11] = new PointF(300,50);
	///     
	///     //create the curve object
	///     PDFPolyBezier objcurve = new PDFPolyBezier(new PDFPen(Color.Red, 2),points);
	///     //draw the curve in the canvas
	///     myCanvas.Draw(objcurve);
	///     </code>
	/// 	</example>
	/// 	
	/// <para>
	/// This class inherits from the PDFGraphic class. Please check PDFGraphic class for all available 
	/// properties and methods.
	/// </para>
	/// <seealso cref="PDFLines"/>
	/// </remarks>
	public sealed class PDFPolyBezier : PDFGraphic
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFPolyBezier"/> class with default values. Use this for class descendents of <see cref="PDFPolyBezier"/>
		/// </summary>
		public PDFPolyBezier()
			: base()
		{
			// No points are allocated here; points must be supplied before drawing, since
			// WriteDataToStream reads pointsList[0].
			pointsCount = 0;
			pointsList = null;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFPolyBezier"/> class with the specified drawing pen and array of points.
		/// </summary>
		/// <example>
		/// The following example creates PDFPolyBezier object and adds it to the specified <see cref="PDFCanvas"/> object.
		/// <code>
		/// //create an array of6 points
		///  PointF[] points = new PointF[6];
		///     points[0] = new PointF(150,50);
		///     points[1] = new PointF(100,50);
		///     points[2] = new PointF(100,350);
		///     points[3] =  new PointF(80,200);
		///     points[4] = new PointF(125,450);
		///     points[5] = new PointF(300,200);
		///     // create the polydbezier obkect
		///     PDFPolyBezier  polycurve = new PDFPolyBezier (new PDFPen(Color.Black, 15),points);
		///     //draw the object
		///     myCanvas.Draw(polycurve);
		/// </code>
		/// </example>
		/// <param name="pen">PDFPen object used to draw the curve.</param>
		/// <param name="points">Array of PointF objects that represents the points to draw lines between.</param>
		/// <exception cref="System.ArgumentNullException">points array is null.</exception>
		/// <exception cref="System.ArgumentException">points array have less than 4 points</exception>
		public PDFPolyBezier(PDFPen pen, PointF[] points)
		{
			if (points == null)
			{
				throw new ArgumentNullException("Points", "Points array can not be null.");
			}
			// Four points are the fewest that make one cubic curve: a start point plus two control
			// points and an end point.
			if (points.Length < 4)
			{
				throw new ArgumentException("Points array mulst have at least 4 values.", "Points");
			}
			// Each PointF is copied into a new PDFPoint, so the caller's array can be reused
			// afterwards.
			pointsCount = points.Length;
			pointsList = new PDFPoint[pointsCount];

			for (int i = 0; i < pointsCount; i++)
			{
				pointsList[i] = new PDFPoint(points[i]);
			}
			Pen = pen;
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="PDFPolyBezier"/> class with the specified drawing pen and array of points.
		/// </summary>
		/// <example>
		/// The following example creates PDFPolyBezier object and adds it to the specified <see cref="PDFCanvas"/> object.
		/// <code>
		/// //create an array of6 points
		///  PDFPoint[] points = new PDFPoint[6];
		///     points[0] = new PDFPoint(150,50);
		///     points[1] = new PDFPoint(100,50);
		///     points[2] = new PDFPoint(100,350);
		///     points[3] =  new PDFPoint(80,200);
		///     points[4] = new PDFPoint(125,450);
		///     points[5] = new PDFPoint(300,200);
		///     // create the polydbezier obkect
		///     PDFPolyBezier  polycurve = new PDFPolyBezier (new PDFPen(Color.Black, 15),points);
		///     //draw the object
		///     myCanvas.Draw(polycurve);
		/// </code>
		/// </example>
		/// <param name="pen">PDFPen object used to draw the curve.</param>
		/// <param name="points">Array of PDFPoint objects that represents the points to draw lines between.</param>
		/// <exception cref="System.ArgumentNullException">points array is null.</exception>
		/// <exception cref="System.ArgumentException">points array have less than 4 points</exception>
		public PDFPolyBezier(PDFPen pen, PDFPoint[] points)
		{
			if (points == null)
			{
				throw new ArgumentNullException("Points", "Points array can not be null.");
			}
			if (points.Length < 4)
			{
				throw new ArgumentException("Points array mulst have at least 4 values.", "Points");
			}
			pointsCount = points.Length;

			pointsList = new PDFPoint[pointsCount];
			// Only the references are copied; the PDFPoint objects remain shared with the caller.
			points.CopyTo(pointsList, 0);

			Pen = pen;
		}
		#endregion
		#region Public Properties
		/// <summary>
		/// Gets the brush that determines the background color of the canvas. Use the <see cref="PDFCanvas.PaintCanvasBackground"/> method to paint the canvas background.
		/// </summary>
		/// <value>The <see cref="PDFBrush"/> that determines the background color of the canvas, is always null because we can not fill open shape </value>
		/// <remarks>
		/// <para>
		/// Use this method to set or get the canvas.
		/// </para>
		/// <seealso cref="PDFCanvas.PaintCanvasBackground"/>
		/// </remarks>
		private new PDFBrush Brush
		{
			// Always null because the curve is an open path and is only stroked.
			get
			{
				return null;
			}
			set
			{
			}
		}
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

		#region DrawT Method Implementation
		/// <summary>
		/// Method WriteDataToStream.
		/// </summary>
		/// <param name="stream">parameter1.</param>
		/// <param name="objectNumber">parameter2.</param>
		internal override void WriteDataToStream(Stream stream, ref int objectNumber)
		{
			//check that we have the pen valid 
			// this shape can not be filled, PDF native poly Bezier objects can not be filled,
			if (Pen == null)
			{
				// With no pen nothing is written, since there is no fill case for this shape.
				return;
			}

			int l = 0;
			base.WriteDataToStream(stream, ref l);

			StringBuilder sb = new StringBuilder(64);
			// The first point is the start of the first curve.
			sb.AppendFormat("{0:0.####} {1:0.####} m\n",
				ownerCanvas.Page.ToPDFUnitX(pointsList[0].X) * ownerCanvas.xScale,
				ownerCanvas.yScale * ownerCanvas.Page.ToPDFUnitY(pointsList[0].Y));

			// Rounds the count of points after the first down to a multiple of 3, so leftover
			// points are ignored. For 12 points fnd is 10 and three curves use points 1 to 9;
			// point 10 and 11 are dropped.
			int fnd = pointsCount - 1 - (pointsCount - 1) % 3;
			// Each step emits one c command from three points: two control points, then the end
			// point that also starts the next curve.
			for (int i = 1; i < fnd; i += 3)
			{
				sb.AppendFormat("{0:0.####} {1:0.####} {2:0.####} {3:0.####} {4:0.####} {5:0.####} c\n",
					ownerCanvas.Page.ToPDFUnitX(pointsList[i].X) * ownerCanvas.xScale,
					ownerCanvas.yScale * ownerCanvas.Page.ToPDFUnitY(pointsList[i].Y),
					ownerCanvas.Page.ToPDFUnitX(pointsList[i + 1].X) * ownerCanvas.xScale,
					ownerCanvas.yScale * ownerCanvas.Page.ToPDFUnitY(pointsList[i + 1].Y),
					ownerCanvas.Page.ToPDFUnitX(pointsList[i + 2].X) * ownerCanvas.xScale,
					ownerCanvas.yScale * ownerCanvas.Page.ToPDFUnitY(pointsList[i + 2].Y));
			}

			// Strokes without closing the path.
			sb.Append("S\n");

			this.writeStringToStream(stream, sb.ToString());
		}


		#endregion //~DrawT Method Implementation        
	}
}
