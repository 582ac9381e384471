/*
 * Draws an ellipse into a PDF content stream as four cubic Bezier curves. outputObject writes
 * nothing when neither pen nor brush is set. Otherwise it picks the painting operator, runs the
 * base class output, makes the size non-negative, and writes the curve path followed by that
 * operator.
 */
using System;
using System.Text;
using System.IO;
using System.Globalization;

namespace GARSALIX.Components.PDF4NET.Graphics.Shapes
{
	/// <summary>
	/// Represents ellipse object for PDF document.
	/// </summary>
	public sealed class PDFEllipse : PDFRectangularObject
    {
        #region Constructors and destructor

        /// <summary>
        /// More then usefull constructor for beginners.
        /// <example>
        /// For example: 
        /// <code>
		/// page.Add(new PDFEllipse(new PDFPen(new PDFColor(Color.Blue), 1), new PDFBrush(new PDFColor(1, 143, 77)), 200, 200, 100, 50));
        /// </code>
        /// </example>
        /// </summary>
        /// <param name="pen">Outline pen</param>
        /// <param name="brush">Fill pen</param>
        /// <param name="left">X-point of top-left corner</param>
        /// <param name="top">Y-point of top-left corner</param>
        /// <param name="width">Width of the ellipse</param>
        /// <param name="height">Height of the ellipse</param>
		public PDFEllipse(PDFPen pen, PDFBrush brush, float top, float left, float width, float height)
			: base(pen, brush, left, top, width, height)
		{
		}

        /// <summary>
        /// Default constructor
        /// </summary>
        public PDFEllipse() { }


        /// <summary>
        /// Constructs ellipse.
        /// </summary>
        /// <param name="pen">Outline pen</param>
        /// <param name="brush">Fill pen</param>
        /// <param name="rect">Rectangle</param>
        public PDFEllipse(PDFPen pen, PDFBrush brush, System.Drawing.RectangleF rect)
            : base(pen, brush, rect.Left, rect.Top, rect.Width, rect.Height) { }
        
        #endregion

        #region Internal methods

        /// <summary>
        /// <see cref="PDFGraphic"/>
        /// </summary>
        /// <param name="outputStream"></param>
        /// <param name="objectNumber"></param>
        internal override void outputObject(Stream outputStream, ref int objectNumber)
        {
            string operatorr;

            // With neither pen nor brush, nothing is written, not even the base class output.
            if (Pen == null && Brush == null)
                return;

            // f fills only, S strokes only and B fills then strokes, matching which of the brush
            // and the pen is set.
            if (Pen == null)
                operatorr = "f";
            else if (Brush == null)
                operatorr = "S";
            else
                operatorr = "B";

            // A local 0 is passed by ref, so nothing the base class does to the number reaches the
            // caller's objectNumber.
            int uselessObjectNumber = 0;
            base.outputObject(outputStream, ref uselessObjectNumber);

            // Negative sizes are made positive on the object itself before the centre and radii
            // are derived from them.
            Width = Math.Abs(Width);
            Height = Math.Abs(Height);

            StringBuilder content = new StringBuilder(64);

            // The usual control-point factor for approximating a quarter ellipse with one cubic
            // Bezier. Example: with rx 100, the control points sit 55.23 units from the ends of
            // each curve.
            float KAPPA = 0.5523f;

            float Xc = ownerCanvas._UnitConverter.ToPDFUnitX(Left + Width / 2);
            // The centre is half the width right of Left and half the height from Top, in the
            // direction set by xsp3y. The y values are multiplied by xsp3y again when they are
            // written.
            float Yc = ownerCanvas._UnitConverter.ToPDFUnitY(Top - xsp3y * Height / 2);

            float rx = ownerCanvas._UnitConverter.ToPDFUnitX(Width / 2);
            float ry = ownerCanvas._UnitConverter.ToPDFUnitX(Height / 2);

            // The path starts at the rightmost point and writes one c curve per quarter, ending
            // back at the start. Each curve's control points lie on the tangents at its ends,
            // KAPPA times the radius away from them.
            content.AppendFormat(CultureInfo.InvariantCulture, "{0:0.000} {1:0.000} m\n", Xc + rx, xsp3y * Yc);
            content.AppendFormat(CultureInfo.InvariantCulture, "{0:0.000} {1:0.000} {2:0.000} {3:0.000} {4:0.000} {5:0.000} c\n",
                                Xc + rx, xsp3y * (Yc + ry * KAPPA),
                                Xc + rx * KAPPA, xsp3y * (Yc + ry),
                                Xc, xsp3y * (Yc + ry));
            content.AppendFormat(CultureInfo.InvariantCulture, "{0:0.000} {1:0.000} {2:0.000} {3:0.000} {4:0.000} {5:0.000} c\n",
                                Xc - rx * KAPPA, xsp3y * (Yc + ry),
                                Xc - rx, xsp3y * (Yc + ry * KAPPA),
                                Xc - rx, xsp3y * Yc);
            content.AppendFormat(CultureInfo.InvariantCulture, "{0:0.000} {1:0.000} {2:0.000} {3:0.000} {4:0.000} {5:0.000} c\n",
                                Xc - rx, xsp3y * (Yc - ry * KAPPA),
                                Xc - rx * KAPPA, xsp3y * (Yc - ry),
                                Xc, xsp3y * (Yc - ry));
            content.AppendFormat(CultureInfo.InvariantCulture, "{0:0.000} {1:0.000} {2:0.000} {3:0.000} {4:0.000} {5:0.000} c\n",
                                Xc + rx * KAPPA, xsp3y * (Yc - ry),
                                Xc + rx, xsp3y * (Yc - ry * KAPPA),
                                Xc + rx, xsp3y * Yc);
            // The operator chosen above ends the path, and the last curve finishes where the path
            // began.
            content.AppendFormat("{0}\n", operatorr);

            writeStringToStream(outputStream, content.ToString());
        }

        #endregion
    }
}
