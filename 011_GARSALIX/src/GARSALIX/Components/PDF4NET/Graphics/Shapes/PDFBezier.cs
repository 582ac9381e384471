namespace GARSALIX.Components.PDF4NET.Graphics.Shapes
{
    using System.IO;
    using System.Drawing;
    using GARSALIX.Components.PDF4NET;

	/// <summary>
	/// The PDFBezier class represent a bezier in the pdf document.
	/// </summary>
    public sealed class PDFBezier : PDFGraphic
    {
        /// <summary>
        ///  Creates a new instance of PDFBezier class.
        /// </summary>
        /// <param name="pen">A PDFPen object that specifies the stroke appearance for the bezier shape.</param>
        /// <param name="cpX1">A single,the x-coordinate of the beginning point of the outermost bezier shape.</param>
        /// <param name="cpY1">A single,the y-coordinate of the beginning point of the outermost bezier shape.</param>
        /// <param name="cpX2">A single,the x-coordinate of the beginning point of the second bezier shape.</param>
        /// <param name="cpY2">A single,the y-coordinate of the beginning point of the second bezier shape.</param>
        /// <param name="cpX3">A single,the x-coordinate of the ending point of the outermost bezier shape.</param>
        /// <param name="cpY3">A single,the y-coordinate of the ending point of the outermost bezier shape.</param>
        /// <param name="cpX4">A single,the x-coordinate of the ending point of the second bezier shape.</param>
        /// <param name="cpY4">A single,the y-coordinate of the ending point of the second bezier shape.</param>
        public PDFBezier(PDFPen pen,
            float cpX1, float cpY1, float cpX2, float cpY2, float cpX3, float cpY3, float cpX4, float cpY4)
        {
            pointsCount = 4;
            pointsList = new PDFPoint[pointsCount];

            pointsList[0] = new PDFPoint(cpX1, cpY1);
            pointsList[1] = new PDFPoint(cpX2, cpY2);
            pointsList[2] = new PDFPoint(cpX3, cpY3);
            pointsList[3] = new PDFPoint(cpX4, cpY4);

            Pen = pen;
        }

        /// <summary>
        /// Create a new instance of a PDFBezier object.
        /// You must define the bezier appearance.
        /// </summary>
        public PDFBezier()
        {
            // Every point starts at the PDFPoint default, so nothing meaningful is drawn until the
            // coordinates are set.
            pointsCount = 4;
            pointsList = new PDFPoint[pointsCount];

            pointsList[0] = new PDFPoint();
            pointsList[1] = new PDFPoint();
            pointsList[2] = new PDFPoint();
            pointsList[3] = new PDFPoint();
        }

        /// <summary>
        /// Creates a new instance of the PDFBezier class with the specified PDFPen.
        /// </summary>		
        /// <param name="pen">A PDFPen object that specifies the stroke appearance for the bezier shape.</param>
        /// <param name="cp1">A PointF value which define the beginning point of the outermost bezier shape.</param>
        /// <param name="cp2">A PointF value which define the beginning point of the second bezier shape.</param>
        /// <param name="cp3">A PointF value which define the ending point of the outermost bezier shape.</param>
        /// <param name="cp4">A PointF value which define the ending point of the second bezier shape.</param>
        public PDFBezier(PDFPen pen, PointF cp1, PointF cp2, PointF cp3, PointF cp4)
        {
            pointsCount = 4;
            pointsList = new PDFPoint[pointsCount];

            pointsList[0] = new PDFPoint(cp1);
            pointsList[1] = new PDFPoint(cp2);
            pointsList[2] = new PDFPoint(cp3);
            pointsList[3] = new PDFPoint(cp4);

            Pen = pen;
        }

        /// <summary>
        /// Creates a new instance of the PDFBezier class with the specified PDFPen.
        /// </summary>		
        /// <param name="pen">A PDFPen object that specifies the stroke appearance for the bezier shape.</param>
        /// <param name="cp1">A PDFPoint value which define the beginning point of the outermost bezier shape.</param>
        /// <param name="cp2">A PDFPoint value which define the beginning point of the second bezier shape.</param>
        /// <param name="cp3">A PDFPoint value which define the ending point of the outermost bezier shape.</param>
        /// <param name="cp4">A PDFPoint value which define the ending point of the second bezier shape.</param>
        public PDFBezier(PDFPen pen, PDFPoint cp1, PDFPoint cp2, PDFPoint cp3, PDFPoint cp4)
        {
            pointsCount = 4;
            pointsList = new PDFPoint[pointsCount];

            // The given PDFPoint instances are stored as they are, not copied. Later changes made
            // through X1..Y4 act on the caller's objects.
            pointsList[0] = cp1;
            pointsList[1] = cp2;
            pointsList[2] = cp3;
            pointsList[3] = cp4;

            Pen = pen;
        }

        #region not supported
        /// <summary>
        /// This property is always null.
        /// </summary>
        new PDFBrush Brush
        {
            get { return null; }
            set { }
        }
        #endregion

        /// <summary>
        /// The x-coordinate of the beginning point of the outermost bezier shape.
        /// </summary>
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
        /// The y-coordinate of the beginning point of the outermost bezier shape.
        /// </summary>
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
        /// The x-coordinate of the beginning point of the second bezier shape.
        /// </summary>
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
        /// The y-coordinate of the beginning point of the second bezier shape.
        /// </summary>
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

        /// <summary>
        /// The x-coordinate of the ending point of the outermost bezier shape.
        /// </summary>
        public float X3
        {
            get
            {
                return pointsList[2].X;
            }
            set
            {
                pointsList[2].X = value;
            }
        }

        /// <summary>
        /// The y-coordinate of the ending point of the outermost bezier shape.
        /// </summary>
        public float Y3
        {
            get
            {
                return pointsList[2].Y;
            }
            set
            {
                pointsList[2].Y = value;
            }
        }

        /// <summary>
        /// The x-coordinate of the ending point of the second bezier shape.
        /// </summary>
        public float X4
        {
            get
            {
                return pointsList[3].X;
            }
            set
            {
                pointsList[3].X = value;
            }
        }

        /// <summary>
        /// The y-coordinate of the ending point of the second bezier shape.
        /// </summary>
        public float Y4
        {
            get
            {
                return pointsList[3].Y;
            }
            set
            {
                pointsList[3].Y = value;
            }
        }

        /// <summary>
        /// With no pen nothing is written, because an open curve can only be stroked.
        /// </summary>
        internal override void PaintGraphicsData( Stream outputStream, ref int streamIndex )
        {
            if (Pen == null)
                return;

            // A local index is passed to the base call instead of streamIndex, so the caller's
            // index is never changed here.
            int pdfPageStreamIndex = 0;
            base.PaintGraphicsData(outputStream, ref pdfPageStreamIndex);
            System.Text.StringBuilder sb = new System.Text.StringBuilder(64);

            // Writes a single moveto (m), curveto (c) and stroke (S). X values are scaled by
            // GetUnitConv; Y values are multiplied by GetInvert.
            sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:0.0000} {1:0.0000} m\r{2:0.0000} {3:0.0000} {4:0.0000} {5:0.0000} {6:0.0000} {7:0.0000} c\rS\r",
                ownerCanvas.GetUnitConv() * ownerCanvas.Page.ToPDFUnitX(pointsList[0].X),
                ownerCanvas.GetInvert() * ownerCanvas.Page.ToPDFUnitY(pointsList[0].Y),

                ownerCanvas.GetUnitConv() * ownerCanvas.Page.ToPDFUnitX(pointsList[1].X),
                ownerCanvas.GetInvert() * ownerCanvas.Page.ToPDFUnitY(pointsList[1].Y),

                ownerCanvas.GetUnitConv() * ownerCanvas.Page.ToPDFUnitX(pointsList[2].X),
                ownerCanvas.GetInvert() * ownerCanvas.Page.ToPDFUnitY(pointsList[2].Y),

                ownerCanvas.GetUnitConv() * ownerCanvas.Page.ToPDFUnitX(pointsList[3].X),
                ownerCanvas.GetInvert() * ownerCanvas.Page.ToPDFUnitY(pointsList[3].Y)
            );
            writeStringToStream(outputStream, sb.ToString());
        }
    }
}
