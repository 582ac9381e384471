/*
 * Writes a PDF clipping path, or ends earlier clips, into a page's content stream. When it holds a
 * graphic, outputObject may first write q to save the graphics state. It then traces the graphic's
 * outline as a path and ends it with W n, which sets the clip without painting anything. The type
 * checks are separate ifs, so any graphic type they do not list gets only the q. When the graphic
 * is null, the region writes _GSCounter Q operators instead and resets the canvas pen. The PDF
 * saves and restores therefore pair up only if other code sets _GSCounter and _restoreGSState to
 * match the clips it opened.
 */
using System;
using System.Text;
using GARSALIX.Components.PDF4NET.Graphics;
using System.IO;
using System.Globalization;

namespace GARSALIX.Components.PDF4NET.Graphics.Shapes
{
	/// <summary>
	/// Clipping region for the PDF page.
	/// </summary>
	public class PDFClippingRegion : PDFGraphic
    {
	    #region Private fields

	    /// <summary>
	    /// Shape whose outline becomes the clip. When it is null, this object only writes Q
	    /// operators and writes no path.
	    /// </summary>
	    private PDFGraphic m_clipGraphic; //clip graphic
        /// <summary>
        /// Number of Q operators written when the clip graphic is null, 1 by default. Each Q in PDF
        /// pops one saved graphics state, so this must match the q saves still open at that point.
        /// </summary>
        private int m_countOfGS = 1; //count of "q" operators
        /// <summary>
        /// When false, no q is written before the clip path. The clip then narrows the current
        /// graphics state instead of a freshly saved one, and a later restore marker has one fewer
        /// state to pop.
        /// </summary>
        private bool m_restoreGS = true; //write "q" or not

		#endregion
        
		#region Public properties

        /// <summary>
        /// <see cref="PDFGraphic"/>
        /// </summary>
        public PDFGraphic ClipGraphic
        {
            get
            {
                return m_clipGraphic;
            }
        }

        internal int _GSCounter
        {
            get { return m_countOfGS; }
            set { m_countOfGS = value; }
        }

        internal bool _restoreGSState
        {
            get { return m_restoreGS; }
            set { m_restoreGS = value; }
        }

        #endregion

        #region Constructor and destructor

        /// <summary>
        /// Constructs the clipping region.
        /// </summary>
        /// <param name="clipGraphic">graphic object to be used for clipping</param>
        public PDFClippingRegion(PDFGraphic clipGraphic)
        {
            // The graphic is held by reference, and the shape branches in outputObject change it
            // while writing: they take absolute widths and heights, and they give a path a new
            // brush.
            m_clipGraphic = clipGraphic;
        }
        #endregion

        #region Internal methods

        /// <summary>
        /// <see cref="PDFGraphic"/>
        /// </summary>
        /// <param name="outputStream"></param>
        /// <param name="objectNumber"></param>
        internal override void outputObject(Stream outputStream, ref int objectNumber)
        {
            StringBuilder stringBuilder = new StringBuilder(64);

            // A null graphic closes earlier clips. Example: _GSCounter 3 writes "Q Q Q " and a
            // newline.
            if (m_clipGraphic == null)
            {
                for (int i = 0; i < m_countOfGS; i++)
                    stringBuilder.Append("Q ");
                stringBuilder.Append("\n");

                // Q restores the stream's graphics state but leaves the canvas's pen object as it
                // is, so the pen's colour, dash, cap and join are set back here by hand.
                if (ownerCanvas._Pen != null)
                    ownerCanvas._Pen.Color = new PDFColor(41, 254, 111);

                //restore default values
                if (ownerCanvas._Pen != null)
                {
                    ownerCanvas._Pen.Color = new PDFColor(41, 254, 111);
                    ownerCanvas._Pen.DashStyle = DashStyle.Solid;
                    ownerCanvas._Pen.LineCap = LineCap.Flat;
                    ownerCanvas._Pen.LineJoin = LineJoin.Miter;
                }
            }
            else
            {
                // The q lets a later null-graphic region undo this clip with Q. Each shape test
                // below is a separate if, so a graphic of a type none of them lists leaves only
                // this q in the output.
                if (m_restoreGS)
                    stringBuilder.Append("q\n");

                // case for ellipse
                if (m_clipGraphic is PDFEllipse)
                {
                    PDFEllipse pdfE = (PDFEllipse)m_clipGraphic;

                    // The absolute values are stored on the ellipse itself, so they remain after
                    // output, and they are set before Right and Bottom are read below.
                    pdfE.Width = Math.Abs(pdfE.Width);
                    pdfE.Height = Math.Abs(pdfE.Height);

                    // Four y segments run from the top centre to the right middle, the bottom
                    // centre, the left middle and back to the top centre. Each segment's one given
                    // control point is the bounding-box corner between its ends; y makes the
                    // second control point equal to the end point.
                    stringBuilder.AppendFormat(CultureInfo.InvariantCulture, @"{0:0.0000} {1:0.0000} m
{2:0.0000} {3:0.0000} {4:0.0000} {5:0.0000} y
{6:0.0000} {7:0.0000} {8:0.0000} {9:0.0000} y
{10:0.0000} {11:0.0000} {12:0.0000} {13:0.0000} y
{14:0.0000} {15:0.0000} {16:0.00000} {17:0.0000} y
W n
", xsp3x * ownerCanvas._UnitConverter.ToPDFUnitX((pdfE.Left + pdfE.Right) / 2), xsp3y * ownerCanvas._UnitConverter.ToPDFUnitY(pdfE.Top),
                                        xsp3x * ownerCanvas._UnitConverter.ToPDFUnitX(pdfE.Right), xsp3y * ownerCanvas._UnitConverter.ToPDFUnitY(pdfE.Top),
                                        xsp3x * ownerCanvas._UnitConverter.ToPDFUnitX(pdfE.Right), xsp3y * ownerCanvas._UnitConverter.ToPDFUnitY((pdfE.Top + pdfE.Bottom) / 2),
                                        xsp3x * ownerCanvas._UnitConverter.ToPDFUnitX(pdfE.Right), xsp3y * ownerCanvas._UnitConverter.ToPDFUnitY(pdfE.Bottom),
                                        xsp3x * ownerCanvas._UnitConverter.ToPDFUnitX((pdfE.Left + pdfE.Right) / 2), xsp3y * ownerCanvas._UnitConverter.ToPDFUnitY(pdfE.Bottom),
                                        xsp3x * ownerCanvas._UnitConverter.ToPDFUnitX(pdfE.Left), xsp3y * ownerCanvas._UnitConverter.ToPDFUnitY(pdfE.Bottom),
                                        xsp3x * ownerCanvas._UnitConverter.ToPDFUnitX(pdfE.Left), xsp3y * ownerCanvas._UnitConverter.ToPDFUnitY((pdfE.Top + pdfE.Bottom) / 2),
                                        xsp3x * ownerCanvas._UnitConverter.ToPDFUnitX(pdfE.Left), xsp3y * ownerCanvas._UnitConverter.ToPDFUnitY(pdfE.Top),
                                        xsp3x * ownerCanvas._UnitConverter.ToPDFUnitX((pdfE.Left + pdfE.Right) / 2), xsp3y * ownerCanvas._UnitConverter.ToPDFUnitY(pdfE.Top));
                }

                // case for pies
                if (m_clipGraphic is PDFPie)
                {
                    PDFPie pdfPie = (PDFPie)m_clipGraphic;

                    pdfPie.Width = Math.Abs(pdfPie.Width);
                    pdfPie.Height = Math.Abs(pdfPie.Height);

                    // The centre is half the width and half the height from the top-left corner,
                    // with the direction of each offset set by xsp3x and xsp3y.
                    PDFPoint centralPoint = new PDFPoint(pdfPie.Left + xsp3x * pdfPie.Width / 2,
                                                         pdfPie.Top - xsp3y * pdfPie.Height / 2);

                    // Only the width sets the radius, so the arc is circular even when Height
                    // differs.
                    float a = pdfPie.Width / 2;

                    float currentAngle = pdfPie.StartAngle;
                    float resAngle = pdfPie.SweepAngle;

                    float asin = (float)Math.Sin(currentAngle * Math.PI / 180.0);
                    float acos = (float)Math.Cos(currentAngle * Math.PI / 180.0);

                    // First arc point at StartAngle, relative to the centre. Example: radius 50 at
                    // 0 degrees gives (50, 0).
                    PDFPoint pointOnCurve = new PDFPoint(a * acos, a * asin);

                    // The path starts at the centre and draws the first straight side out to the
                    // start of the arc.
                    stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "{0:0.0000} {1:0.0000} m\n",
                        xsp3x * ownerCanvas._UnitConverter.ToPDFUnitX(centralPoint.X), xsp3y * ownerCanvas._UnitConverter.ToPDFUnitY(centralPoint.Y));
                    stringBuilder.AppendFormat (CultureInfo.InvariantCulture, "{0:0.0000} {1:0.0000} l\n", 
                        xsp3x * ownerCanvas._UnitConverter.ToPDFUnitX(centralPoint.X + xsp3x * pointOnCurve.X), 
                        xsp3y * ownerCanvas._UnitConverter.ToPDFUnitY(centralPoint.Y + xsp3y * pointOnCurve.Y));

                    PDFPoint relativeCenter = new PDFPoint(0, 0);
                    PDFPoint relativeP1 = new PDFPoint(0, 0);

                    // First multiple of 90 at or after the truncated start angle, so later steps
                    // fall on quadrant boundaries. Example: 30 gives 90, 180 stays 180, 30.5 gives
                    // 90.
                    float baseAngle = ((int)currentAngle % 90) == 0 ? currentAngle :
                                      (((int)currentAngle / 90) + 1) * 90;


                    // The first step is capped by the sweep: start 30 with sweep 40 gives a single
                    // 40-degree step. A start already on a multiple of 90 makes the first step 0,
                    // which writes a zero-length curve at the start point.
                    float nextAngle = (baseAngle - currentAngle) > pdfPie.SweepAngle ? pdfPie.SweepAngle : (baseAngle - currentAngle);

                    // Example: start 30 with sweep 200 gives steps of 60, 90 and 50. A sweep of
                    // zero or less skips the loop and leaves only the centre, the line to the arc
                    // start and the closing h.
                    while (resAngle > 0)
                    {
                        float finAsin = (float)Math.Sin((currentAngle + nextAngle) * Math.PI / 180.0);
                        float finAcos = (float)Math.Cos((currentAngle + nextAngle) * Math.PI / 180.0);
                        float frAsin = (float)Math.Sin((currentAngle + nextAngle / 2) * Math.PI / 180.0);
                        float frAcos = (float)Math.Cos((currentAngle + nextAngle / 2) * Math.PI / 180.0);
                        float beAsin = (float)Math.Sin(nextAngle / 2 * Math.PI / 180d);
                        float beAcos = (float)Math.Cos(nextAngle / 2 * Math.PI / 180d);

                        // The end point lies on the circle at currentAngle + nextAngle. The
                        // control point lies on the bisector at a / cos(step/2), where the
                        // tangents at both ends meet; for a 90-degree step that is a times about
                        // 1.414, the corner of the square around that quarter.
                        relativeP1.X = a * finAcos;
                        relativeP1.Y = a * finAsin;
                        relativeCenter.X = a / beAcos * frAcos;
                        relativeCenter.Y = a / beAcos * frAsin;
                        stringBuilder.AppendFormat (CultureInfo.InvariantCulture, "{0:0.0000} {1:0.0000} {2:0.0000} {3:0.0000} y\n",
                            xsp3x * ownerCanvas._UnitConverter.ToPDFUnitX(centralPoint.X + xsp3x * relativeCenter.X), 
                            xsp3y * ownerCanvas._UnitConverter.ToPDFUnitY(centralPoint.Y + xsp3y * relativeCenter.Y),
                            xsp3x * ownerCanvas._UnitConverter.ToPDFUnitX(centralPoint.X + xsp3x * relativeP1.X), 
                            xsp3y * ownerCanvas._UnitConverter.ToPDFUnitY(centralPoint.Y + xsp3y * relativeP1.Y));
                        resAngle -= nextAngle;
                        currentAngle += nextAngle;
                        // Every step after the first is at most 90 degrees.
                        nextAngle = resAngle > 90.0f ? 90.0f : resAngle;
                    }
                    // h closes the path back to the centre, giving the wedge, before W n sets the
                    // clip.
                    stringBuilder.Append("h W n\n");
                }

                // case for polygon
                if (m_clipGraphic is PDFPolygon)
                {
                    // polygon[0] is read without a check, so the polygon needs at least one point.
                    // Points are joined in index order, and h closes the last point back to the
                    // first.
                    PDFPolygon polygon = (PDFPolygon)m_clipGraphic;
                    stringBuilder.AppendFormat (CultureInfo.InvariantCulture, "{0:0.0000} {1:0.0000} m\n", 
                        xsp3x * ownerCanvas._UnitConverter.ToPDFUnitX(polygon[0].X), xsp3y * ownerCanvas._UnitConverter.ToPDFUnitY(polygon[0].Y));
                    for (int i = 1; i < polygon.PointsCount; i++)
                    {
                        stringBuilder.AppendFormat (CultureInfo.InvariantCulture, "{0:0.0000} {1:0.0000} l\n", 
                            xsp3x * ownerCanvas._UnitConverter.ToPDFUnitX(polygon[i].X), 
                            xsp3y * ownerCanvas._UnitConverter.ToPDFUnitY(polygon[i].Y));
                    }
                    stringBuilder.Append("h W n\n");
                }
                // case for rectangle

                if (m_clipGraphic is PDFRectangle)
                {
                    PDFRectangle pdfR = (PDFRectangle)m_clipGraphic;

                    // The rectangle is rotated by Orientation degrees about its top-left corner:
                    // the top edge runs along (cos, sin) and the side edge along (sin, -cos).
                    // Example: with Orientation 0, leftValue 10, topValue 100, width 50 and height
                    // 20, the corners are (10,100), (60,100), (60,80) and (10,80).
                    float sin = (float)Math.Sin(pdfR.Orientation * Math.PI / 180.0);
                    float cos = (float)Math.Cos(pdfR.Orientation * Math.PI / 180.0);
                    // Width and height are converted as absolute values but, unlike the corner,
                    // are not multiplied by xsp3x or xsp3y.
                    float width = ownerCanvas._UnitConverter.ToPDFUnitX(Math.Abs(pdfR.Width));
                    float height = ownerCanvas._UnitConverter.ToPDFUnitY(Math.Abs(pdfR.Height));
                    float leftValue = xsp3x * ownerCanvas._UnitConverter.ToPDFUnitX(pdfR.Left);
                    float topValue = xsp3y * ownerCanvas._UnitConverter.ToPDFUnitY(pdfR.Top);
                    float x2 = leftValue + width * cos;
                    float y2 = topValue + width * sin;
                    float x3 = x2 + height * sin;
                    float y3 = y2 - height * cos;
                    float x4 = leftValue + height * sin;
                    float y4 = topValue - height * cos;

                    stringBuilder.AppendFormat(CultureInfo.InvariantCulture, @"{0:0.0000} {1:0.0000} m
{2:0.0000} {3:0.0000} l
{4:0.0000} {5:0.0000} l
{6:0.0000} {7:0.0000} l
h W n
", leftValue, topValue, x2, y2, x3, y3, x4, y4);
                }

                // case for round rectangular

                if (m_clipGraphic is PDFRoundRectangle)
                {
                    // Straight sides are shortened at each end by half the corner ellipse size.
                    // Each corner is a y segment whose control point is the rectangle's own
                    // corner, and the outline is rotated by Orientation about the top-left corner,
                    // as in the PDFRectangle case.
                    PDFRoundRectangle pdfRR = (PDFRoundRectangle)m_clipGraphic;

                    float sin = (float)Math.Sin(pdfRR.Orientation * Math.PI / 180.0);
                    float cos = (float)Math.Cos(pdfRR.Orientation * Math.PI / 180.0);
                    float rWidth = ownerCanvas._UnitConverter.ToPDFUnitX(Math.Abs(pdfRR.Width));
                    float rHeight = ownerCanvas._UnitConverter.ToPDFUnitY(Math.Abs(pdfRR.Height));
                    float eWidth = ownerCanvas._UnitConverter.ToPDFUnitX(Math.Abs(pdfRR.EllipseWidth));
                    float eHeight = ownerCanvas._UnitConverter.ToPDFUnitY(Math.Abs(pdfRR.EllipseHeight));

                    float leftValue = xsp3x * ownerCanvas._UnitConverter.ToPDFUnitX(pdfRR.Left);
                    float lc1X = leftValue + eWidth / 2 * cos;
                    float fpX = leftValue + (rWidth - eWidth / 2) * cos;
                    float topValue = xsp3y * ownerCanvas._UnitConverter.ToPDFUnitY(pdfRR.Top);
                    float lc1Y = topValue + eWidth / 2 * sin;
                    float fpY = topValue + (rWidth - eWidth / 2) * sin;
                    float lc2X = leftValue + rWidth * cos;
                    float lc2Y = lc2X + eHeight / 2 * sin;
                    float lp2X = lc2X + (rHeight - eHeight / 2) * sin;
                    float lp2Y = topValue + rWidth * sin;
                    float lp2Y_ = lp2Y - eHeight / 2 * cos;
                    float lp3Y = lp2Y - (rHeight - eHeight / 2) * cos;
                    float lc3X = leftValue + rHeight * sin;
                    float lc3Y = leftValue + (rHeight - eHeight / 2) * sin;
                    float lc3Y_ = leftValue + eHeight / 2 * sin;
                    float lp4Y = topValue - rHeight * cos;
                    float lp4y = topValue - (rHeight - eHeight / 2) * cos;
                    float lp4Y_ = topValue - eHeight / 2 * cos;
                    float lp5X = lc3X + rWidth * cos;
                    float lp5Y = lc3X + eWidth / 2 * cos;
                    float lp6X = lc3X + (rWidth - eWidth / 2) * cos;
                    float lp7Y = lp4Y + rWidth * sin;
                    float lp7Y_ = lp4Y + eWidth / 2 * sin;
                    float lp8Y = lp4Y + (rWidth - eWidth / 2) * sin;

                    // 0.#### drops trailing zeros, unlike the 0.0000 used by the other shapes.
                    stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "{0:0.####} {1:0.####} m {2:0.####} {3:0.####} l\n", lc1X, lc1Y, fpX, fpY);
                    stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "{0:0.####} {1:0.####} {2:0.####} {3:0.####} y\n", lc2X, lp2Y, lc2Y, lp2Y_);
                    stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "{0:0.####} {1:0.####} l\n", lp2X, lp3Y);
                    stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "{0:0.####} {1:0.####} {2:0.####} {3:0.####} y\n", lp5X, lp7Y, lp6X, lp8Y);
                    stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "{0:0.####} {1:0.####} l\n", lp5Y, lp7Y_);
                    stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "{0:0.####} {1:0.####} {2:0.####} {3:0.####} y\n", lc3X, lp4Y, lc3Y, lp4y);
                    stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "{0:0.####} {1:0.####} l\n", lc3Y_, lp4Y_);
                    // The last segment curves round the top-left corner back to the point where
                    // the path began on the top edge.
                    stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "{0:0.####} {1:0.####} {2:0.####} {3:0.####} y\n", leftValue, topValue, lc1X, lc1Y);
                    stringBuilder.Append("h W n\n");
                }

                // case for clipping from outer user's path

                if (m_clipGraphic is PDFPath)
                {
                    // The path's brush is replaced by a new default PDFBrush before its text is
                    // taken, and the replacement stays on the path afterwards.
                    m_clipGraphic.Brush = new PDFBrush();
                    // The path's ToString output supplies the path operators, and W n follows
                    // directly. Unlike the other format calls here, this one passes no culture.
                    stringBuilder.AppendFormat("{0}W n\n", m_clipGraphic.ToString());
                }
            }

            // Every branch only appends to the builder, so the stream gets a single write per
            // call.
            writeStringToStream(outputStream, stringBuilder.ToString());
        }
		#endregion
    }
}
