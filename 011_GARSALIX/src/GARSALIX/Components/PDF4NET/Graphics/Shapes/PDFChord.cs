namespace GARSALIX.Components.PDF4NET.Graphics.Shapes
{
    using System;
    using System.IO;
    using System.Drawing;
    using System.Collections;
    using GARSALIX.Components.PDF4NET;

    /// <summary>
    /// The PDFChord class represents a chord in the PDF document.
    /// </summary>
    public sealed class PDFChord : PDFRectangularObject
    {
        private float startAngle, sweepAngle;

        /// <summary>
        /// Initializes a new instance of the PDFChord class with the specified PDFPen,PDFBrush and position coordinates.
        /// </summary>
        /// <param name="pen">A PDFPen object that specifies the outline of the shape.</param>
        /// <param name="brush">A PDFBrush object that specifies the fill style of the shape.</param>
        /// <param name="left">A single, the x-coordinate of the upper left corner of the bounding rectangle of the shape.</param>
        /// <param name="top">A single, the y-coordinate of the upper left corner of the bounding rectangle of the shape.</param>
        /// <param name="width">A single, the width of the bounding rectangle of the shape.</param>
        /// <param name="height">A single, the height of the bounding rectangle of the shape.</param>
        /// <param name="startAngle">A single that represents the angle measured in degrees clockwise from the x-axis to the starting point of the chord.</param>
        /// <param name="sweepAngle">A single that represents the angle measured in degrees clockwise from the startAngle parameter to the ending point of the chord.</param>
        public PDFChord(PDFPen pen, PDFBrush brush, float left, float top, float width, float height, float startAngle, float sweepAngle)
            : base(pen, brush, left, top, width, height)
        {
            this.startAngle = startAngle;
            this.sweepAngle = sweepAngle;
        }

        /// <summary>
        /// Creates a new instance of the PDFChord class.
        /// </summary>
        public PDFChord()
        {
            this.startAngle = 0.0f;
            this.sweepAngle = 0.0f;
        }

        /// <summary>
        /// Initializes a new instance of the PDFChord class with the specified PDFPen,PDFBrush and a Rectangle.
        /// </summary>
        /// <param name="pen">A PDFPen object that specifies the outline of the shape.</param>
        /// <param name="brush">A PDFBrush object that specifies the fill style of the shape.</param>
        /// <param name="rect">A rectangle structure that defines the bounding rectangle of the shape.</param>
        /// <param name="startAngle">A single that represents the angle measured in degrees clockwise from the x-axis to the starting point of the chord.</param>
        /// <param name="sweepAngle">A single that represents the angle measured in degrees clockwise from the startAngle parameter to the ending point of the chord.</param>
        public PDFChord(PDFPen pen, PDFBrush brush, RectangleF rect, float startAngle, float sweepAngle)
            : base(pen, brush, rect.Left, rect.Top, rect.Width, rect.Height)
        {
            this.startAngle = startAngle;
            this.sweepAngle = sweepAngle;
        }

        /// <summary>
        /// A single that represents the angle measured in degrees clockwise from the x-axis to the starting point of the chord.
        /// </summary>
        public float StartAngle
        {
            get
            {
                return this.startAngle;
            }
            set
            {
                this.startAngle = value;
            }
        }

        /// <summary>
        /// A single that represents the angle measured in degrees clockwise from the startAngle parameter to the ending point of the chord.
        /// If this is Negative, it goes anticlockwise.
        /// </summary>
        public float SweepAngle
        {
            get
            {
                return this.sweepAngle;
            }
            set
            {
                this.sweepAngle = value;
            }
        }

        /// <summary>
        /// Picks the paint operator from what is set: fill only (f), stroke only (S), or both (B).
        /// When neither is set, nothing is written.
        /// </summary>
        internal override void PaintGraphicsData( Stream outputStream, ref int streamIndex )
        {
            if (Pen == null && Brush == null)
                return;

            string strokeType;

            if (Pen == null)
                strokeType = "f";
            else if (Brush == null)
                strokeType = "S";
            else
                strokeType = "B";

            int pdfPageStreamIndex = 0;
            base.PaintGraphicsData(outputStream, ref pdfPageStreamIndex);
            // The bounding box is made positive before converting the arc. This permanently
            // overwrites Width and Height on the object.
            Width = (float) Math.Abs(Width);   // It is ok if the Width is Negative
            Height = (float) Math.Abs(Height); // It is ok if the Height is Negative

            System.Text.StringBuilder sb = new System.Text.StringBuilder(128);
            // Angles are negated before the call, so the clockwise angles given to this class
            // become the direction ConvertArcToBezier expects.
            ArrayList bezierArray = PDFArc.ConvertArcToBezier(Left, Top, Left + Width,Top + Height, -startAngle, -sweepAngle);
            // A sweep that produces no segments writes nothing at all, not even the base graphics
            // data that has already been emitted.
            if (bezierArray.Count == 0) return;
            float[] bezierData = (float[]) bezierArray[0];

            // The path starts at the first segment's start point. Each following segment supplies
            // only its control and end points, from indexes 2 to 7.
            sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:0.0000} {1:0.0000} m\n",
                ownerCanvas.Page.ToPDFUnitX(bezierData[0]),
                ownerCanvas.GetInvert() * ownerCanvas.Page.ToPDFUnitY(bezierData[1]));

            for (int i=0; i < bezierArray.Count; i++)
            {
                bezierData = (float[]) bezierArray[i];
                // Segment coordinates use three decimals while the moveto uses four. No unit
                // conversion factor is applied here, unlike in PDFBezier.
                sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:0.000} {1:0.000} {2:0.000} {3:0.000} {4:0.000} {5:0.000} c\n",
                    ownerCanvas.Page.ToPDFUnitX(bezierData[2]),
                    ownerCanvas.GetInvert() * ownerCanvas.Page.ToPDFUnitY(bezierData[3]),
                    ownerCanvas.Page.ToPDFUnitX(bezierData[4]),
                    ownerCanvas.GetInvert() * ownerCanvas.Page.ToPDFUnitY(bezierData[5]),
                    ownerCanvas.Page.ToPDFUnitX(bezierData[6]),
                    ownerCanvas.GetInvert() * ownerCanvas.Page.ToPDFUnitY(bezierData[7]));
            }

            // h closes the path with a straight line back to the start, which draws the chord
            // across the arc before painting.
            sb.AppendFormat("h\n{0}\n", strokeType);
            writeStringToStream(outputStream, sb.ToString());
        }

    }
}
