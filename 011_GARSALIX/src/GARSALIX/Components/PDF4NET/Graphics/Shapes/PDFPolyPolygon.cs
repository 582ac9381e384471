#region Using directives

using System;
using System.IO;
using System.Drawing;
using System.Text;

#endregion

namespace GARSALIX.Components.PDF4NET.Graphics.Shapes
{

	/// <summary>
	/// Defines the form of a polypolygon. This class can not be inherited. PDFPolyPolygon inherits from the PDFGraphic class.
	/// </summary>
	/// <remarks>
	/// 	<para>A polypolygon is a collection of multiple polygon shapes.</para>
	/// 	<example>
	///     This following two examples create a PDFPolyPolygon.
	///     <code>
	///     PointF[] p00 = new PointF[3] {new PointF(100,200), new PointF(150,300), new PointF(50,300)};
	///     PointF[] p01 = new PointF[3] {new PointF(200,200), new PointF(250,300), new PointF(150,300)};
	///     PointF[] p02 = new PointF[3] {new PointF(300,200), new PointF(350,300), new PointF(250,300)};
	///     PointF[] p03 = new PointF[3] {new PointF(400,200), new PointF(450,300), new PointF(350,300)};
	///     PointF[] p04 = new PointF[3] {new PointF(200,350), new PointF(250,450), new PointF(150,450)};
	///     PointF[] p05 = new PointF[3] {new PointF(300,350), new PointF(350,450), new PointF(250,450)};
	///     PointF[][] points = new PointF[6][] { p00, p01, p02, p03, p04, p05 };
	///    
	///     myCanvas.Draw(new PDFPolyPolygon(new PDFPen(Color.FromArgb(255,128, 128, 128), 3), new PDFSolidBrush(Color.FromArgb(131,255,128)), points));
	///     </code>
	/// 	</example>
	/// 	
	/// <para>
	/// This class inherits from the PDFGraphic class. Please check PDFGraphic class for all available 
	/// properties and methods.
	/// </para>
	/// </remarks>
	public sealed class PDFPolyPolygon : PDFGraphic
	{
		#region Private variables
		/// <summary>
		/// Each inner array is a separate closed figure; all of them are painted by one operator,
		/// so the fill rule decides how overlaps and holes look.
		/// </summary>
		private PDFPoint[][] polyPoints;
		private FillMode fillMode = FillMode.NonZeroWinding;

		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="PDFPolyPolygon"/> class with default values. Use this for class descendents of <see cref="PDFPolyPolygon"/>
		/// </summary>
		public PDFPolyPolygon()
			: base()
		{
			// polyPoints is left null here; it must be set before drawing, as WriteDataToStream
			// reads its Length.
			pointsCount = 0;
			polyPoints = null;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFPolyPolygon"/> class with the cpecified <see cref="PDFPen"/>, spacified <see cref="PDFBrush"/> and <see cref="PointF"/> array of arrays.
		/// </summary>
		/// <param name="pen">PDFPen objekt to use to draw the Polypolygon.</param>
		/// <param name="brush">PDFBrush object to use to draw the Polypolygon.</param>
		/// <param name="points">PointF array of arraya to use to draw the Polypolygon.</param>
		/// <exception cref="System.ArgumentNullException">points array is null.</exception>
		/// <exception cref="System.ArgumentException">points array lenth is less than 3</exception>
		public PDFPolyPolygon(PDFPen pen, PDFBrush brush, PointF[][] points)
		{
			if (points == null)
			{
				throw new ArgumentNullException("points", "points array can not be null.");
			}
			// Only the first figure is checked for three points; later figures are copied with
			// whatever length they have.
			if (points[0].Length < 3)
			{
				throw new ArgumentException("points array must have at an array with 3 values.", "points");
			}

			int length = points.Length;
			polyPoints = new PDFPoint[length][];
			for (int i = 0; i < length; i++)
			{
				// Every figure is copied point by point into new PDFPoint objects, so the caller's
				// arrays stay independent.
				polyPoints[i] = new PDFPoint[points[i].Length];
				for (int j = 0; j < polyPoints[i].Length; j++)
				{
					polyPoints[i][j] = new PDFPoint(points[i][j]);
				}
			}

			Pen = pen;
			Brush = brush;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFPolyPolygon"/> class with the cpecified <see cref="PDFPen"/>, spacified <see cref="PDFBrush"/> and <see cref="PointF"/> array of arrays.
		/// </summary>
		/// <param name="pen">PDFPen objekt to use to draw the Polypolygon.</param>
		/// <param name="brush">PDFBrush object to use to draw the Polypolygon.</param>
		/// <param name="points">PDFPoint array of arraya to use to draw the Polypolygon.</param>
		/// <exception cref="System.ArgumentNullException">points array is null.</exception>
		/// <exception cref="System.ArgumentException">points array lenth is less than 3</exception>
		public PDFPolyPolygon(PDFPen pen, PDFBrush brush, PDFPoint[][] points)
		{
			if (points == null)
			{
				throw new ArgumentNullException("points", "points array can not be null.");
			}
			if (points[0].Length < 3)
			{
				throw new ArgumentException("points array must have at an array with 3 values.", "points");
			}


			int length = points.Length;
			polyPoints = new PDFPoint[length][];
			for (int i = 0; i < length; i++)
			{
				polyPoints[i] = new PDFPoint[points[i].Length];
				for (int j = 0; j < polyPoints[i].Length; j++)
				{
					// New PDFPoint objects are built from X and Y, so unlike PDFPolygon this form
					// shares no point objects with the caller.
					polyPoints[i][j] = new PDFPoint(points[i][j].X, points[i][j].Y);
				}
			}

			Pen = pen;
			Brush = brush;
		}
		#endregion
		#region Public Properties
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
		/// <seealso cref="PDFPolygon"/>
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
		#endregion Public Properties

		#region Draw Method Implementation
		/// <summary>
		/// Method WriteDataToStream.
		/// </summary>
		/// <param name="stream">parameter1.</param>
		/// <param name="objectNumber">parameter2.</param>
		internal override void WriteDataToStream(Stream stream, ref int objectNumber)
		{
			// The star selects the even-odd rule, which leaves holes where figures overlap an even
			// number of times.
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
			base.WriteDataToStream(stream, ref l);

			StringBuilder sb = new StringBuilder(64);

			// Each figure starts a new subpath with m, so the figures are not joined by lines.
			for (int i = 0; i < polyPoints.Length; i++)
			{
				sb.AppendFormat("{0:0.####} {1:0.####} m\n",
					ownerCanvas.Page.ToPDFUnitX(polyPoints[i][0].X) * ownerCanvas.xScale,
					ownerCanvas.yScale * ownerCanvas.Page.ToPDFUnitY(polyPoints[i][0].Y));

				for (int j = 1; j < polyPoints[i].Length; j++)
				{
					sb.AppendFormat("{0:0.####} {1:0.####} l\n",
						ownerCanvas.Page.ToPDFUnitX(polyPoints[i][j].X) * ownerCanvas.xScale,
						ownerCanvas.yScale * ownerCanvas.Page.ToPDFUnitY(polyPoints[i][j].Y));
				}

				// The figure is closed by a line back to its first point instead of h.
				sb.AppendFormat("{0:0.####} {1:0.####} l\n",
					ownerCanvas.Page.ToPDFUnitX(polyPoints[i][0].X) * ownerCanvas.xScale,
					ownerCanvas.yScale * ownerCanvas.Page.ToPDFUnitY(polyPoints[i][0].Y));
			}
			// One paint operator after all subpaths paints them together as a single path.
			sb.AppendFormat("{0}\n", draw);

			this.writeStringToStream(stream, sb.ToString());
		}

		#endregion //~Draw Method Implementation

	}
}
