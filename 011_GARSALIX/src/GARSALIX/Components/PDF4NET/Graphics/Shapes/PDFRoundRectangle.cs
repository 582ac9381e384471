using System;
using System.Text;
using System.Drawing;
using System.IO;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Graphics;

namespace GARSALIX.Components.PDF4NET.Graphics.Shapes
{
    ///<summary>
	///Represents a rectangle with rounded edges.
	///</summary>
    public class PDFRoundRectangle : PDFRectangle
	{
        /// <summary>
        /// Width of ellipse corner.
        /// </summary>
        protected float ellipseWidth;

        /// <summary>
        /// Height of ellipse corner.
        /// </summary>
        protected float ellipseHeight;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pen">Outline pen to be used.</param>
        /// <param name="brush">Fill brush to be used</param>
        /// <param name="left">The distance from the left edge</param>
        /// <param name="top">The distance from the top edge</param>
        /// <param name="width">The width</param>
        /// <param name="height">The height</param>
        /// <param name="ellipseWidth">Width of ellipse corner.</param>
        /// <param name="ellipseHeight">Height of ellipse corner.</param>
        /// <param name="orientation">The orientation (in degrees) </param>
        public PDFRoundRectangle(PDFPen pen, PDFBrush brush, float left, float top, float width, float height,
            float ellipseWidth, float ellipseHeight, float orientation) :
            base(pen, brush, top, left, width, height, orientation)
		{
            this.ellipseWidth = ellipseWidth;
            this.ellipseHeight = ellipseHeight;
		}

        /// <summary>
        /// Constructor.
        /// </summary>
		public PDFRoundRectangle():base()
		{
		}

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pen">Outline pen to be used.</param>
        /// <param name="brush">Fill brush to be used</param>
        /// <param name="rect">The recatngule positions and size</param>
        /// <param name="ellipseWidth">Width of ellipse corner.</param>
        /// <param name="ellipseHeight">Height of ellipse corner</param>
        /// <param name="orientation">The orientation (in degrees)</param>
        public PDFRoundRectangle(PDFPen pen, PDFBrush brush, System.Drawing.RectangleF rect,
            float ellipseWidth, float ellipseHeight, float orientation) :
			    base(pen, brush, rect.Top, rect.Left, rect.Width, rect.Height, orientation)
		{
            this.ellipseWidth = ellipseWidth;
            this.ellipseHeight = ellipseHeight;
		}

        /// <summary>
        /// Gets or sets the width of ellipse corner.
        /// </summary>
        public float EllipseWidth
        {
            get
            {
                return ellipseWidth;
            }
            set
            {
                ellipseWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the height of ellipse corner.
        /// </summary>
        public float EllipseHeight
        {
            get
            {
                return ellipseHeight;
            }
            set
            {
                ellipseHeight = value;
            }
        }

        /// <summary>
        /// Writes the rounded rectangle as PDF path operators to the stream. Nothing is written
        /// when both pen and brush are null.
        /// </summary>
        internal override void pdf4net_symbol02(Stream stream, ref int counter)
        {
            if (Pen == null && Brush == null)
                return;

            // The painting operator follows the PDF rule: "f" fills only, "S" strokes only and "B"
            // fills and then strokes.
            string str;
            if (Pen == null)
                str = "f";
            else if (Brush == null)
                str = "S";
            else
                str = "B";

            // A throwaway counter is passed to the base call so that the caller's counter is left
            // untouched by it.
            int iTmp = -1;
            base.pdf4net_symbol02(stream, ref iTmp);

            // Negative sizes are made positive so the corner arithmetic below always runs from the
            // top-left corner toward the bottom-right.
            Width = System.Math.Abs(Width);
            Height = System.Math.Abs(Height);
            StringBuilder sb = new StringBuilder(64);
            // Each coordinate is converted to PDF units and then scaled by the canvas factors for
            // X and Y.
            float x = this.ownerCanvas.pdf4net_symbol07() * this.ownerCanvas.pdf4net_symbol00().ToPDFUnitX(Left);
            float y = this.ownerCanvas.pdf4net_symbol08() * this.ownerCanvas.pdf4net_symbol00().ToPDFUnitY(Top);
            float fWidth = ownerCanvas.pdf4net_symbol07() * ownerCanvas.pdf4net_symbol00().ToPDFUnitX(Width);
            float fHeight = ownerCanvas.pdf4net_symbol08() * ownerCanvas.pdf4net_symbol00().ToPDFUnitY(Height);
            float fWidthEllipse = ownerCanvas.pdf4net_symbol07() * ownerCanvas.pdf4net_symbol00().ToPDFUnitX(ellipseWidth);
            float fHeightEllipse = ownerCanvas.pdf4net_symbol08()*ownerCanvas.pdf4net_symbol00().ToPDFUnitY(ellipseHeight);

            // For a rotated shape the transform matrix carries both the rotation and the
            // translation to Left and Top, so the path itself is drawn from the origin.
            if (Orientation != 0)
            {
                // Degrees are converted to radians. For 90 degrees, p is 1 and q is 0, so the
                // matrix is "0 1 -1 0 tx ty".
                float p = (float)System.Math.Sin(Orientation * System.Math.PI / 180);
                float q = (float)System.Math.Cos(Orientation * System.Math.PI / 180);

                x = 0;
                y = 0;

                // "q" saves the graphics state so the rotation applies only to this path. It must
                // be paired with the "Q" below.
                sb.AppendFormat(@"q
{0:0.####} {1:0.####} {2:0.####} {3:0.####} {4:0.####} {5:0.####} cm
", q, p, -p, q, ownerCanvas.pdf4net_symbol07() * ownerCanvas.pdf4net_symbol00().ToPDFUnitX(Left),
ownerCanvas.pdf4net_symbol08() * ownerCanvas.pdf4net_symbol00().ToPDFUnitY(Top));
            }

            // The path starts half a corner width in from the left edge. With width 100 and a
            // corner width of 20, the top edge runs from 10 to 90.
            sb.AppendFormat(@"{0:0.####} {1:0.####} m {2:0.####} {3:0.####} l
", x + fWidthEllipse / 2, y, x + fWidth - fWidthEllipse / 2, y);
            // The "y" operator draws a Bézier curve whose second control point is the end point.
            // Each corner is therefore one curve from the edge midpoint through the corner to the
            // next edge.
            sb.AppendFormat(@"{0:0.####} {1:0.####} {2:0.####} {3:0.####} y
", x + fWidth, y, x + fWidth, y + fHeightEllipse / 2);
            sb.AppendFormat(@"{0:0.####} {1:0.####} l
", x + fWidth, y + fHeight - fHeightEllipse / 2);
            sb.AppendFormat(@"{0:0.####} {1:0.####} {2:0.####} {3:0.####} y
", x + fWidth, y + fHeight, x + fWidth - fWidthEllipse / 2, y + fHeight);
            sb.AppendFormat(@"{0:0.####} {1:0.####} l
", x + fWidthEllipse / 2, y + fHeight);
            sb.AppendFormat(@"{0:0.####} {1:0.####} {2:0.####} {3:0.####} y
", x, y + fHeight, x, y + fHeight - fHeightEllipse / 2);
            sb.AppendFormat(@"{0:0.####} {1:0.####} l
", x, y + fHeightEllipse / 2);
            sb.AppendFormat(@"{0:0.####} {1:0.####} {2:0.####} {3:0.####} y
", x, y, x + fWidthEllipse / 2, y);
            // A single painting operator closes off the whole path, so all four edges and corners
            // are filled or stroked together.
            sb.Append(str + "\n");

            // This restores the state saved by "q". The condition must stay identical to the one
            // that emitted "q", otherwise the save and restore would be unbalanced.
            if (Orientation != 0)
            {
                sb.Append("Q\n");
            }

            writeStringToStream(stream, sb.ToString());
        }
	}    
}
