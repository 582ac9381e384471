#region Using directives

using System;
using System.IO;
using System.Drawing;
using System.Text;

#endregion

namespace GARSALIX.Components.PDF4NET.Graphics.Shapes
{

	/// <summary>
	/// Defines the form for a PDF line object. PDFLine inherits from the PDFGraphic class.
	/// </summary>
	/// <remarks>
	/// 	<para>Use PDFLines objects when you need to draw multiple lines. If you need more
	///     control over your PDF line, set the properties on the line before drawing the
	///     line on the graphics area.</para>
	/// 	<example>
	///     The following example draws multible lines with different colors in the specified <see cref="PDFCanvas"/>
	///     <code>
	///     //create the linesobject, a point array is created to hold the start and end point of each line
	///     PointF[] pts = new PointF[]{new PointF (100,200), 
	///				new PointF (200,200), new PointF (200,200), 
	///				new PointF (200,500) , new PointF (200,500) , new PointF (500,500)};
	///     PDFLines mylines = new PDFLines(new PDFPen (Color.Red),pts);
	///     //draw the line in the canvas
	///     myCanvas.Draw(mylines);
	///     </code>
	/// 	</example>
	/// 	
	/// <para>
	/// This class inherits from the PDFGraphic class. Please check PDFGraphic class for all available 
	/// properties and methods.
	/// </para>
	/// <seealso cref="PDFPolyline"/>
	/// <seealso cref="PDFLine"/>
	/// </remarks>
	public sealed class PDFLines : PDFGraphic
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFLines"/> class with default values. Use this for class descendents of <see cref="PDFLines"/>
		/// </summary>
		public PDFLines()
			: base()
		{
			// The parameterless form leaves no points; WriteDataToStream reads pointsList[0], so
			// points must be supplied before drawing.
			pointsCount = 0;
			pointsList = null;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFLines"/> that can be draw using the specified <see cref="PDFPen"/>.
		/// <br/>
		/// class that represents an array of <see cref="PointF"/> objects, where the first point define the starting point,
		/// 	the second represent the end point of the first line, any following are considered starting and ending points for
		/// 	the next lines.
		/// </summary>
		/// <example>
		/// The following example detect if a user clicked on any of the drawn lines, and uses the PDFLines class to draw them.
		/// <code>
		/// //create an array of PointF
		/// PointF[] pts = new PointF[]{new PointF (100,200), 
		///	new PointF (200,200), new PointF (200,200),new PointF (200,500) , 
		///	new PointF (200,500) , new PointF (500,500)};
		/// // create the random number generator
		/// Random A = new Random();
		/// // loop the point array, and create PDFLines objects
		/// for(int l=0;l&amp;lt;pts.Length;l+=2)
		/// {
		///  // create an array of 2 points
		///  PointF[] pt = new PointF[2];
		///  pt[0] = pts[l];
		///  pt[1] = pts[l+1];
		///  // create the PDFLines object, use random numbers to get a random width for
		///  // the pen
		///  PDFLines mylines = new PDFLines(new PDFPen(Color.FromArgb(A.Next(0,255)
		///						,A.Next(0,255),A.Next(0,255)),(float)(1.0+((float)A.Next(35,60)/10.0))),pt);
		///  //draw the line in the canvas
		///  myCanvas.Draw(mylines);
		/// }
		/// </code>
		/// 	</example>
		/// 	<seealso cref="PDFLine"/>
		/// 	<seealso cref="PDFPolyline"/>
		/// <param name="pen">PDFPen object used to draw the lines.</param>
		/// <param name="points">
		/// <para>An array of <see cref="PointF"/> objects that represents the points to draw lines between.</para>
		/// <para>This array must have at least 2 objects, otherwise the method re-throws a <see cref="System.ArgumentException"/> exception</para>
		/// </param>
		/// <exception cref="System.ArgumentNullException">points array is null.</exception>
		/// <exception cref="System.ArgumentException">points array have less than 2 points</exception>
		public PDFLines(PDFPen pen, PointF[] points)
		{
			// Two points are the fewest that make one segment, which is what the draw loop needs.
			if (points == null)
			{
				throw new System.ArgumentNullException("Points", "When creating a PDFLines object, Points array can not be null.");
			}
			if (points.Length < 2)
			{
				throw new System.ArgumentException("When creating a PDFLines object, Points array mulst have at least 2 values.", "Points");
			}

			// Each PointF becomes a new PDFPoint, so later changes to the caller's array do not
			// affect this object.
			pointsCount = points.Length;
			pointsList = new PDFPoint[pointsCount];

			for (int i = 0; i < pointsCount; i++)
			{
				pointsList[i] = new PDFPoint(points[i]);
			}
			Pen = pen;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFLines"/> that can be draw using the specified <see cref="PDFPen"/>.
		/// <br/>
		/// class that represents an array of <see cref="PDFPoint"/> objects, where the first point define the starting point,
		/// 	the second represent the end point of the first line, any following are considered starting and ending points for
		/// 	the next lines.
		/// </summary>
		/// <example>
		/// The following example detect if a user clicked on any of the drawn lines, and uses the PDFLines class to draw them.
		/// <code>
		/// //create an array of PointF
		/// PDFPoint[] pts = new PDFPoint[]{new PDFPoint (100,200), 
		///	new PDFPoint (200,200), new PDFPoint (200,200),new PDFPoint (200,500) , 
		///	new PDFPoint (200,500) , new PDFPoint (500,500)};
		/// // create the random number generator
		/// Random A = new Random();
		/// // loop the point array, and create PDFLines objects
		/// for(int l=0;l&amp;lt;pts.Length;l+=2)
		/// {
		///  // create an array of 2 points
		///  PDFPoint[] pt = new PDFPoint[2];
		///  pt[0] = pts[l];
		///  pt[1] = pts[l+1];
		///  // create the PDFLines object, use random numbers to get a random width for
		///  // the pen
		///  PDFLines mylines = new PDFLines(new PDFPen(Color.FromArgb(A.Next(0,255)
		///						,A.Next(0,255),A.Next(0,255)),(float)(1.0+((float)A.Next(35,60)/10.0))),pt);
		///  //draw the line in the canvas
		///  myCanvas.Draw(mylines);
		/// }
		/// </code>
		/// </example>
		/// <seealso cref="PDFLine"/>
		/// <seealso cref="PDFPolyline"/>
		/// <param name="pen">PDFPen object used to draw the lines.</param>
		/// <param name="points">
		/// <para>An array of <see cref="PDFPoint"/> objects that represents the points to draw lines between.</para>
		/// <para>This array must have at least 2 objects, otherwise the method re-throws a <see cref="System.ArgumentException"/> exception</para>
		/// </param>
		/// <exception cref="System.ArgumentNullException">points array is null.</exception>
		/// <exception cref="System.ArgumentException">points array have less than 2 points</exception>
		public PDFLines(PDFPen pen, PDFPoint[] points)
		{
			if (points == null)
			{
				throw new System.ArgumentNullException("Points", "When creating a PDFLines object, Points array can not be null.");
			}
			if (points.Length < 2)
			{
				throw new System.ArgumentException("When creating a PDFLines object, Points array mulst have at least 2 values.", "Points");
			}

			pointsCount = points.Length;
			pointsList = new PDFPoint[pointsCount];

			// CopyTo copies only the array slots; the PDFPoint objects themselves stay shared with
			// the caller.
			points.CopyTo(pointsList, 0);
			Pen = pen;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the brush that determines the background color of the canvas. Use the <see cref="PDFCanvas.PaintCanvasBackground"/> method to paint the canvas background.
		/// </summary>
		/// <value>The <see cref="PDFBrush"/> that determines the background color of the canvas, is always null because we can not fill a line .</value>
		/// <remarks>
		/// <para>
		/// Use this method to set or get the canvas.
		/// </para>
		/// <seealso cref="PDFCanvas.PaintCanvasBackground"/>
		/// </remarks>
		private new PDFBrush Brush
		{
			// Hidden and always null because an open run of lines is stroked, never filled.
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
		/// <exception cref="System.ArgumentOutOfRangeException">Throws an exception if Index is less than 0 or greater than the length of the array</exception>
		/// <value>
		/// <para>A <see cref="PointF"/> represents the point value at the specified Index.</para>
		/// </value>
		public PointF this[int Index]
		{
			get
			{
				// The bound is pointsCount, not the array length, so the indexer and the draw loop
				// agree on the valid range.
				if (Index < 0 || Index >= pointsCount)
				{
					throw new ArgumentOutOfRangeException("Index", Index, "The index for the point you are trying to access is out of range.");
				}
				// A new PointF is returned, so editing the result does not change the stored
				// point.
				return new PointF(pointsList[Index].X, pointsList[Index].Y);
			}
			set
			{
				if (Index < 0 || Index >= pointsCount)
				{
					throw new ArgumentOutOfRangeException("Index", Index, "The index for the point you are trying to access is out of range.");
				}
				// The setter swaps in a fresh PDFPoint instead of changing the old one, which may
				// be shared with the caller.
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
			//we can not fill a Multiline graphics object
			if (Pen == null)
			{
				// Nothing is written when there is no pen, since this shape has no fill path.
				return;
			}

			int l = 0;
			base.WriteDataToStream(stream, ref l);

			StringBuilder sb = new StringBuilder(64);
			// Opens the path at the first point; points are taken in pairs, each pair forming its
			// own separate segment.
			sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:0.####} {1:0.####} m\n",
				ownerCanvas.Page.ToPDFUnitX(pointsList[0].X) * ownerCanvas.xScale,
				ownerCanvas.yScale * ownerCanvas.Page.ToPDFUnitY(pointsList[0].Y));

			// Odd indexes end a segment with a line; even indexes start the next one with a move,
			// so 6 points emit 3 line commands.
			for (int i = 1; i < pointsCount; i++)
			{
				sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:0.####} {1:0.####} " + (i % 2 == 0 ? "m" : "l") + "\n",
					ownerCanvas.Page.ToPDFUnitX(pointsList[i].X) * ownerCanvas.xScale,
					ownerCanvas.yScale * ownerCanvas.Page.ToPDFUnitY(pointsList[i].Y));
			}
			// The path stays open: no h (close) is emitted before stroking.
			sb.Append("S\n");
			this.writeStringToStream(stream, sb.ToString());
		}

		#endregion Draw Method Implementation
	}
}
