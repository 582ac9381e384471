#region Using directives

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
	/// 	<para>Use PDFLine objects when you need to draw a simple line. If you need more
	///     control over your PDF line, take a look at the <see cref="PDFLines"/> class. With the
	///     PDFLines class you can build a line that consists of many contigious
	///     lines, or set property values that let you specify how the
	///     line ends.</para>
	/// 	<example>
	///     The following example draws three lines in the specified <see cref="PDFCanvas"/>.
	///     <code>
	///     //create the line object, first line is solid and 5 points
	///     //form x=100 and y=150 to x=500 and y=600
	///     PDFLine myline = new PDFLine(new PDFPen(Color.Red, 5),100,150,500,600);
	///     //draw the line in the canvas
	///     myCanvas.Draw(myline);
	///     //create the line object, second line is dashed, uses current pen color,
	///     //and is 2 points, from x=500 and y=600 to 
	///     //x=700 and y=400
	///     myline = new PDFLine(new PDFPen(Color.Red, 5, DashStyle.Dash))),
	///                         new System.Drawing.Point(500, 600),
	///                         new System.Drawing.Point(700, 400));
	///     //draw the line in the canvas
	///     myCanvas.Draw(myline);
	///     //create the line, use dim gray pen,
	///     //and is 3 points wide long. from x=700 and y=400 to
	///     //x=900 and y=700
	///     myline = new PDFLine(new PDFPen(Color.Gray, 5), 
	///                         new System.Drawing.Point(700, 400),
	///                         new System.Drawing.Point(900, 700));
	///     //draw the line in the canvas
	///     myCanvas.Draw(myline);
	///     </code>
	/// 	</example>
	/// 	
	/// <para>
	/// This class inherits from the PDFGraphic class. Please check PDFGraphic class for all available 
	/// properties and methods.
	/// </para>
	/// <seealso cref="PDFPolyline"/>
	/// <seealso cref="PDFLines"/>
	/// </remarks>
	public sealed class PDFLine : PDFGraphic
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFLine"/> class that can be draw using the specified <see cref="PDFPen"/>, from the (x1,y1) point to the (x2,y2) point.
		/// </summary>
		/// <example>
		/// The following example creates two lines, one using a red dashed pen and the second using a gray solid pen, then adds them 
		/// to the specified <see cref="PDFCanvas"/> object.
		/// <code>
		/// //create two line objects
		/// PDFLine line1 = new PDFLine(new PDFPen(Color.Red,1,DashStyle.Dash),100,200,500,200);
		/// PDFLine line2 = new PDFLine(new PDFPen(Color.Gray,2),
		///						100,250,500,250);
		/// //draw the line onto the specified page, the PDFLine objects
		/// // will be scale down to fit into the area
		/// myCanvas.Draw(line1);
		/// myCanvas.Draw(line2);
		/// </code>
		/// </example>
		/// <param name="pen">PDFPen object </param>
		/// <param name="x1">Point 1 X value</param>
		/// <param name="y1">Point 1 Y value</param>
		/// <param name="x2">Point 2 X value</param>
		/// <param name="y2">Point 2 Y value</param>

		public PDFLine(PDFPen pen, float x1, float y1, float x2, float y2)
		{
			// Every constructor sets pointsCount to 2 and sizes pointsList to match, because
			// X1..Y2 and WriteDataToStream index slots 0 and 1 directly.
			pointsCount = 2;
			pointsList = new PDFPoint[pointsCount];
			pointsList[0] = new PDFPoint(x1, y1);
			pointsList[1] = new PDFPoint(x2, y2);
			Pen = pen;
			// A line is only ever stroked, so no fill brush is kept; the hidden Brush property
			// below also reads back null.
			fillBrush = null;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFLine"/> class with default values. Use this for class descendents of <see cref="PDFLine"/>
		/// </summary>
		public PDFLine()
			: base()
		{
			// The parameterless form still allocates both points so the coordinate properties can
			// be set afterwards without a null reference.
			pointsCount = 2;
			pointsList = new PDFPoint[pointsCount];
			pointsList[0] = new PDFPoint();
			pointsList[1] = new PDFPoint();
			fillBrush = null;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFLine"/> class that can be draw using the specified <see cref="PDFPen"/>, from the pt1 <see cref="PointF"/> to the pt2 <see cref="PointF"/>.
		/// </summary>
		/// <remarks>
		/// 	<para>
		/// When adding the PDFLine object to the specified <see cref="PDFCanvas"/> object, the PDFLine object
		/// is scaled from the original point size to fit the corresponding <see cref="Unit"/>.
		/// </para>
		/// 	<seealso cref="PDFLine"/>
		/// 	<seealso cref="PDFPolyline"/>
		/// </remarks>
		/// <param name="pen">PDFPen object </param>
		/// <param name="pt1">PointF object to define the first X and Y values .</param>
		/// <param name="pt2">PointF object to define the secnd X and Y values .</param>
		public PDFLine(PDFPen pen, PointF pt1, PointF pt2)
		{
			pointsCount = 2;
			pointsList = new PDFPoint[pointsCount];
			pointsList[0] = new PDFPoint(pt1);
			pointsList[1] = new PDFPoint(pt2);
			Pen = pen;
			fillBrush = null;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFLine"/> class that can be draw using the specified <see cref="PDFPen"/>, from the pt1 <see cref="PDFPoint"/> to the pt2 <see cref="PDFPoint"/>.
		/// </summary>
		/// <remarks>
		/// 	<para>
		/// When adding the PDFLine object to the specified <see cref="PDFCanvas"/> object, the PDFLine object
		/// is scaled from the original point size to fit the corresponding <see cref="Unit"/>.
		/// </para>
		/// 	<seealso cref="PDFLine"/>
		/// 	<seealso cref="PDFPolyline"/>
		/// </remarks>
		/// <param name="pen">PDFPen object </param>
		/// <param name="pt1">PDFPoint object to define the first X and Y values .</param>
		/// <param name="pt2">PDFPoint object to define the secnd X and Y values .</param>
		public PDFLine(PDFPen pen, PDFPoint pt1, PDFPoint pt2)
		{
			pointsCount = 2;
			pointsList = new PDFPoint[pointsCount];
			// The caller's PDFPoint objects are stored as given, not copied, so a later change to
			// pt1 or pt2 by the caller also moves this line.
			pointsList[0] = pt1;
			pointsList[1] = pt2;
			Pen = pen;
			fillBrush = null;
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
			// Hiding the inherited Brush as private keeps callers of PDFLine from assigning a
			// fill; the setter drops any value.
			get
			{
				return null;
			}
			set
			{
			}
		}

		/// <summary>
		/// Gets or sets the x point value of the line .
		/// </summary>
		/// <value>A float represents the x point value of the line .</value>
		public float X1
		{
			get
			{
				return pointsList[0].X;
			}
			set
			{
				pointsList[0].X = value;
			}
		}

		/// <summary>
		/// Gets or sets the y point value of the line .
		/// </summary>
		/// <value>A float represents the y point value of the line .</value>
		public float Y1
		{
			get
			{
				return pointsList[0].Y;
			}
			set
			{
				pointsList[0].Y = value;
			}
		}

		/// <summary>
		/// Gets or sets the second x point value of the line .
		/// </summary>
		/// <value>A float represents the second x point value of the line .</value>
		public float X2
		{
			get
			{
				return pointsList[1].X;
			}
			set
			{
				pointsList[1].X = value;
			}
		}

		/// <summary>
		/// Gets or sets the second y point value of the line .
		/// </summary>
		/// <value>A float represents the second y point value of the line .</value>
		public float Y2
		{
			get
			{
				return pointsList[1].Y;
			}
			set
			{
				pointsList[1].Y = value;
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
			//verify that the pen is not null, lines can not be filled
			if (Pen == null)
			{
				// With no pen there is nothing to stroke, so nothing at all is written, not even
				// the base graphics state.
				return;
			}

			// The base call gets a throwaway counter, so whatever it does to the object number
			// does not reach the caller's objectNumber.
			int l = 0;
			base.WriteDataToStream(stream, ref l);

			StringBuilder sb = new StringBuilder(64);
			// Emits a PDF move (m), line (l) and stroke (S). Each coordinate is converted from the
			// page's logical unit, then multiplied by the canvas scale; for example with the inch
			// unit and xScale 1, X1 = 2 becomes 144.0000.
			sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture,
				"{0:0.0000} {1:0.0000} m\r{2:0.0000} {3:0.0000} l\rS\r",
				ownerCanvas.Page.ToPDFUnitX(pointsList[0].X) * ownerCanvas.xScale,
				ownerCanvas.yScale * ownerCanvas.Page.ToPDFUnitY(pointsList[0].Y),
				ownerCanvas.Page.ToPDFUnitX(pointsList[1].X) * ownerCanvas.xScale,
				ownerCanvas.yScale * ownerCanvas.Page.ToPDFUnitY(pointsList[1].Y));

			// The whole command text is built first and written in one call.
			this.writeStringToStream(stream, sb.ToString());
		}

		#endregion Draw Method Implementation
	}
}
