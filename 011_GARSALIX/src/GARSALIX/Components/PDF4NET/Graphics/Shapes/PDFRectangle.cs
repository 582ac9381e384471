#region Using directives

using System;
using System.IO;
using System.Drawing;
using System.Text;

#endregion

namespace GARSALIX.Components.PDF4NET.Graphics.Shapes
{

	/// <summary>
	/// Draws a rectangular shape in a document.
	/// </summary>
	/// <remarks>
	/// 	<para>This class inherits from the PDFRectangularObject class. Please check PDFRectangularObject for all 
	/// available properties and methods.</para>
	/// </remarks>
	/// <example>This following example draws a rectangle with width of 200, height of 200 and pen and brush of red.
	/// <code>
	///myCanvas.Draw(new PDFRectangle(new PDFPen(Color.Red), new PDFSolidBrush(Color.Red), 200, 200, 200, 200));
	/// </code>
	/// </example>
	public class PDFRectangle : PDFRectangularObject
	{
		/// <summary>
		/// Angle where the rectangle is counting it's sides from
		/// </summary>
		protected float orientation;

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFRectangle"/> class that has the specified <see cref="PDFBrush"/>, the specified <see cref="PDFPen"/>, and sets the geometrical shape according to arguments passed.
		/// </summary>
		/// <param name="pen">PDFPen object to draw the rectangle.</param>
		/// <param name="brush">PDFBrush object to fill the rectangle.</param>
		/// <param name="top">float value to specify the distance from the top of the page.</param>
		/// <param name="left">float value to specify the distance from the left of the page.</param>
		/// <param name="width">float value to specify the distance from the top of the page.</param>
		/// <param name="height">float value to specify the distance from the top of the page.</param>
		/// <param name="orientation">Specifies the angle where the rectangle is counting it's sides from.</param>
		public PDFRectangle(PDFPen pen, PDFBrush brush, float top, float left, float width, float height, float orientation)
			: base(pen, brush, left, top, width, height)
		{
			// The constructor takes top before left but passes left first to the base, whose
			// argument order differs.
			this.orientation = orientation;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFRectangle"/> class with default values. Use this for class descendents of <see cref="PDFRectangle"/>
		/// </summary>
		public PDFRectangle()
		{
			orientation = 0;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFRectangle"/> class that has the specified <see cref="PDFBrush"/>, the specified <see cref="PDFPen"/>, and sets the geometrical shape based on the specified 'rect' rectangle
		/// </summary>
		/// <param name="pen">PDFPen object to draw the rectangle.</param>
		/// <param name="brush">PDFBrush object to fill the rectangle.</param>
		/// <param name="rect"><see cref="RectangleF"/> that represents the rectangle area for the PDFRectangle. All the distance values, relative to the rectangle position,  are scaled down to fit their corresponding <see cref="Unit"/> size.</param>
		/// <param name="orientation">Specifies the angle where the rectangle is counting it's sides from.</param>
		public PDFRectangle(PDFPen pen, PDFBrush brush, RectangleF rect, float orientation)
			: base(pen, brush, rect.Left, rect.Top, rect.Width, rect.Height)
		{
			this.orientation = orientation;
		}

		#region Public Properties
		/// <summary>
		/// Specifies the angle where the rectangle is counting his sides from.
		/// </summary>
		/// <remarks>
		/// Use this property to specify the angle where the rectangle is counting his sides from.
		/// </remarks>
		public float Orientation
		{
			get
			{
				return orientation;
			}
			set
			{
				orientation = value;
			}
		}

		#endregion Public Properties

		#region Draw Method Implementation

		#region WriteDataToStream

		/// <summary>
		/// Method WriteDataToStream.
		/// </summary>
		/// <param name="stream">parameter1.</param>
		/// <param name="objectNumber">parameter2.</param>
		internal override void WriteDataToStream(Stream stream, ref int objectNumber)
		{
			int l = 0;
			// The base output is written before any checks below, so it reaches the stream even if
			// no rectangle follows.
			base.WriteDataToStream(stream, ref l);

			// An objectNumber of -1 makes this call write only the base output and no rectangle
			// path.
			if (objectNumber == -1)
			{
				return;
			}

			//should we stop drawing, if no brush, and no pen were defined
			if ((Pen == null) && (Brush == null))
				return;

			//set the draw method
			string draw;
			// Picks f to fill, S to stroke, B for both.
			if (Pen == null)
				draw = "f";//fill
			else
			{
				if (Brush == null)
				{
					draw = "S";//stroke	
				}
				else
				{
					draw = "B";//both
				}
			}

			//Building the layout

			this.Width = Math.Abs(this.Width);
			// Width and height are made positive in place, so a negative size set by the caller is
			// changed for good.
			this.Height = Math.Abs(this.Height);

			StringBuilder sb = new StringBuilder(64);

			// the Top and Left position
			float realTop = Top - ownerCanvas.yScale * Height, realLeft = Left;

			// With a non-zero orientation the rectangle is drawn at the origin inside a rotated
			// and translated coordinate system.
			if (this.Orientation != 0)
			{
				// Orientation is in degree so we need to convert it to radians
				// Speeds up the subsequent computations
				float sa = (float)Math.Sin(this.Orientation * Math.PI / 180);
				// Sine and cosine are computed once and reused in the matrix and the offset.
				float ca = (float)Math.Cos(this.Orientation * Math.PI / 180);
				// we move the top and left to 0so the rotation does start from the right point
				realTop = 0;
				// The translation in the matrix below places the rectangle, so the re command
				// starts from 0,0.
				realLeft = 0;

				// start transformation block and rotate
				sb.AppendFormat("q\n{0:0.####} {1:0.####} {2:0.####} {3:0.####} {4:0.####} {5:0.####} cm\n",
					ca,// Cos(strokeOrientation)
					sa,// Sin(strokeOrientation)
					-sa,// -Sin(strokeOrientation)
					ca,// Cos(strokeOrientation)
					ownerCanvas.Page.ToPDFUnitX(Left + ownerCanvas.xScale * Height * sa) * ownerCanvas.xScale,
					ownerCanvas.yScale * ownerCanvas.Page.ToPDFUnitY(Top - ownerCanvas.yScale * Height * ca));
			}

			//start creating the rectangle now, the x, y are its left, top, and the width and height properties
			// transform them to points 	
			sb.AppendFormat("{0:0.####} {1:0.####} {2:0.####} {3:0.####} re\n{4}\n",
				ownerCanvas.Page.ToPDFUnitX(realLeft) * ownerCanvas.xScale,
				ownerCanvas.yScale * ownerCanvas.Page.ToPDFUnitY(realTop),
				ownerCanvas.Page.ToPDFUnitX(Width),
				ownerCanvas.Page.ToPDFUnitY(Height),
				draw);

			// Q must match the q written above, otherwise the rotation would stay in force for
			// later shapes on the page.
			if (this.Orientation != 0)
			{
				// end of the transformation block
				sb.Append("Q\n");
			}

			// The full command text, including the q...Q pair, is written in one call.
			this.writeStringToStream(stream, sb.ToString());
		}

		#endregion //~WriteDataToStream

		#endregion //~Draw Method Implementation

	}
}
