/*
 * Emits PDF content-stream operators as ASCII text into a MemoryStream, together with the small
 * amount of geometry needed to place shapes, images and text. Numeric operands are formatted with
 * the invariant culture and the 0.######## pattern, so they print fixed-point with a dot and at
 * most eight decimals, followed by the operator and a newline. Nothing checks that the sequence of
 * operators is legal, so callers keep the PDF order themselves: path construction before painting
 * or clipping, BT before text operators and ET after, and balanced q and Q. Rectangles, rounded
 * rectangles and ellipses turn by degrees through RotatePoint in a y-down sense, which matches the
 * flipped space that WriteRotationTransform sets up. GetRotationAngle and GetScaleFactors split a
 * six-number affine matrix into an angle and per-axis scales.
 */
using System;
using System.IO;
using System.Drawing.Drawing2D;
using GARSALIX.Components.PDF4NET.Graphics;
using System.Text;
using GARSALIX.Components.PDF4NET.PDFFile;
using System.Drawing;
using System.Globalization;
using PDFXAxisDirection = GARSALIX.Components.PDF4NET.XAxisDirection;
using PDFYAxisDirection = GARSALIX.Components.PDF4NET.YAxisDirection;
using PDFLineCap = GARSALIX.Components.PDF4NET.Graphics.LineCap;
using PDFLineJoin = GARSALIX.Components.PDF4NET.Graphics.LineJoin;

namespace PdfContent
{
    /// <summary>
    /// Holds only static methods and no fields, so calls share no state beyond the stream passed
    /// in, and each call appends where the stream's position stands.
    /// </summary>
    internal class ContentStreamWriter
    {

        /// <summary>
        /// Copies only the first six entries, so the array must hold at least six values; any extra
        /// entries are ignored.
        /// </summary>
        internal static double GetRotationAngle(float[] matrix)
        {
            double[] values = new double[] { matrix[0], matrix[1], matrix[2], matrix[3], matrix[4], matrix[5] };
            return GetRotationAngle(values);
        }

        /// <summary>
        /// Returns the direction of the matrix's x axis in radians within [0, 2π), the same value
        /// as atan2(matrix[1], matrix[0]) moved into that range. It pushes (10, 0) through the full
        /// matrix and subtracts the offsets so only the linear part counts, then picks one of four
        /// quadrant branches; the branches never overlap, so at most one assigns. If the x axis
        /// collapses to the offset point or lies exactly along positive x, the result stays 0.
        /// </summary>
        internal static double GetRotationAngle(double[] matrix)
        {
            double angle = 0.0;
            // Values are narrowed to float for System.Drawing, so very large or very precise
            // entries lose digits before the angle is taken.
            System.Drawing.Drawing2D.Matrix transform = new System.Drawing.Drawing2D.Matrix(
                (float)matrix[0], (float)matrix[1], (float)matrix[2], (float)matrix[3], (float)matrix[4], (float)matrix[5]);
            System.Drawing.PointF[] points = new System.Drawing.PointF[] { new System.Drawing.PointF(10, 0) };
            transform.TransformPoints(points);
            // Example: 0 1 -1 0 0 0 sends the point to (0, 10); the division is 10 by 0, which
            // gives infinity, and Atan of infinity is π/2.
            if (points[0].X >= transform.OffsetX && points[0].Y > transform.OffsetY)
            {
                angle = System.Math.Atan((double)((points[0].Y - transform.OffsetY) / (points[0].X - transform.OffsetX)));
            }
            // A point exactly on the negative x axis has no usable slope, so that case is set to π
            // directly.
            if (points[0].X < transform.OffsetX && points[0].Y >= transform.OffsetY)
            {
                if (points[0].Y > transform.OffsetY)
                {
                    angle = (Math.PI / 2) + Math.Atan((double)((transform.OffsetX - points[0].X) / (points[0].Y - transform.OffsetY)));
                }
                else
                {
                    angle = (Math.PI);
                }
            }
            if (points[0].X < transform.OffsetX && points[0].Y < transform.OffsetY)
            {
                angle = (Math.PI) + Math.Atan((double)((transform.OffsetY - points[0].Y) / (transform.OffsetX - points[0].X)));
            }
            // Example: m11 = 1 and m12 = -1 send the point to (10, -10), and this branch gives
            // 1.5π + atan(10 / 10) = 1.75π.
            if (points[0].X >= transform.OffsetX && points[0].Y < transform.OffsetY)
            {
                angle = (1.5 * Math.PI) + Math.Atan((double)((points[0].X - transform.OffsetX) / (transform.OffsetY - points[0].Y)));
            }

            return angle;
        }

        /// <summary>
        /// Estimates the scale on each axis by comparing the matrix with a pure rotation of the
        /// same angle. Both act on the vector (1, 1) through TransformVectors, which ignores the
        /// offsets, and each returned component is the absolute ratio of the matrix result to the
        /// rotation result. Example: 0 2 -2 0 0 0 has angle 90°; the rotation sends (1, 1) to (-1,
        /// 1), the matrix sends it to (-2, 2), and the result is (2, 2). A component falls back to
        /// 1 when the rotated vector's matching component is exactly zero.
        /// </summary>
        internal static System.Drawing.PointF GetScaleFactors(double[] matrix)
        {
            System.Drawing.PointF[] rotatedUnit = new System.Drawing.PointF[] { new System.Drawing.PointF(1, 1) };
            System.Drawing.PointF[] transformedUnit = new System.Drawing.PointF[] { new System.Drawing.PointF(1, 1) };
            System.Drawing.Drawing2D.Matrix transform = new System.Drawing.Drawing2D.Matrix(
                (float)matrix[0], (float)matrix[1], (float)matrix[2], (float)matrix[3], (float)matrix[4], (float)matrix[5]);

            // Converted to degrees because Matrix.Rotate takes degrees.
            double angleDegrees = GetRotationAngle(matrix) * 180 / Math.PI;

            System.Drawing.Drawing2D.Matrix rotation = new System.Drawing.Drawing2D.Matrix();
            rotation.Rotate((float)angleDegrees);
            rotation.TransformVectors(rotatedUnit);
            transform.TransformVectors(transformedUnit);

            return new System.Drawing.PointF(1, 1)
            {
                X = rotatedUnit[0].X != 0 ? Math.Abs(transformedUnit[0].X / rotatedUnit[0].X) : 1,
                Y = rotatedUnit[0].Y != 0 ? Math.Abs(transformedUnit[0].Y / rotatedUnit[0].Y) : 1
            };
        }

        /// <summary>
        /// Same as the overload below with y growing downward, so the angle is used as given.
        /// </summary>
        internal static void RotatePoint(
            double centerX, double centerY,
            double x, double y,
            double angle,
            out double rotatedX, out double rotatedY)
        {
            RotatePoint(centerX, centerY, x, y, angle, PDFXAxisDirection.LeftToRight, PDFYAxisDirection.TopToBottom, out rotatedX, out rotatedY);
        }

        /// <summary>
        /// Rotates (x, y) about (centerX, centerY) by angle degrees. The point's own angle is taken
        /// with the y difference negated, so in a y-down space a positive angle turns the point
        /// counterclockwise as it appears on screen. Example: center (0, 0), point (10, 0), angle
        /// 90 gives distance 10 and point angle 0 + 90, and the result is about (0, -10).
        /// </summary>
        internal static void RotatePoint(
            double centerX, double centerY,
            double x, double y,
            double angle,
            PDFXAxisDirection xDirection, PDFYAxisDirection yDirection,
            out double rotatedX, out double rotatedY)
        {
            // With y growing upward, the same visual turn needs the opposite sign, so a nonzero
            // angle is mirrored to 360 - angle; 90 becomes 270, which equals -90 modulo 360.
            if (yDirection == PDFYAxisDirection.BottomToTop && angle != 0)
            {
                angle = 360 - angle;
            }

            rotatedX = x;
            rotatedY = y;

            // Works in polar form: the distance to the center stays fixed and only the angle
            // changes.
            double distance = Math.Sqrt((x - centerX) * (x - centerX) + (y - centerY) * (y - centerY));
            double pointAngle = Math.Atan2((centerY - y), (x - centerX)) * 180 / Math.PI;
            pointAngle += angle;
            rotatedX = centerX + distance * Math.Cos(pointAngle * Math.PI / 180);
            rotatedY = centerY - distance * Math.Sin(pointAngle * Math.PI / 180);
        }

        /// <summary>
        /// Writes cm operators that move the origin to one corner of the given box and orient the
        /// axes, so later drawing in a y-down space relative to that corner comes out in the
        /// requested rotation. In a content stream each cm acts on incoming coordinates before the
        /// ones written earlier, so a point is flipped first, then rotated, then translated. Only
        /// 0, 90, 180, 270 and -90 are handled; any other value leaves data null, and the final
        /// Write line then fails when it reads the array's length.
        /// </summary>
        internal static void WriteRotationTransform(MemoryStream stream, double left, double bottom, double right, double top, int rotation)
        {
            byte[] data = null;

            // Example for 0: (x, y) flips to (x, -y) and lands at (left + x, top - y), so y runs
            // down from the top edge.
            if (rotation == 0)
            {
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                builder.AppendFormat(CultureInfo.InvariantCulture, "1 0 0 1 {0:0.########} {1:0.########} cm\n",
                    left, top);
                builder.Append("1 0 0 -1 0 0 cm\n");
                data = System.Text.Encoding.ASCII.GetBytes(builder.ToString());
            }

            // Example for 90: (x, y) flips to (x, -y), the 0 1 -1 0 matrix turns that into (y, x),
            // and the point lands at (left + y, bottom + x), so incoming x runs up from the bottom
            // edge.
            if (rotation == 90)
            {
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                builder.AppendFormat(CultureInfo.InvariantCulture, "1 0 0 1 {0:0.########} {1:0.########} cm\n",
                    left, bottom);
                builder.Append("0 1 -1 0 0 0 cm\n");
                builder.Append("1 0 0 -1 0 0 cm\n");
                data = System.Text.Encoding.ASCII.GetBytes(builder.ToString());
            }

            // A 180 degree turn combined with the y flip collapses into the single matrix -1 0 0
            // 1, so (x, y) lands at (right - x, bottom + y).
            if (rotation == 180)
            {
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                builder.AppendFormat(CultureInfo.InvariantCulture, "1 0 0 1 {0:0.########} {1:0.########} cm\n",
                    right, bottom);
                builder.Append("-1 0 0 1 0 0 cm\n");
                data = System.Text.Encoding.ASCII.GetBytes(builder.ToString());
            }

            // Example for 270: (x, y) flips to (x, -y), 0 -1 1 0 turns that into (-y, -x), and the
            // point lands at (right - y, top - x).
            if (rotation == 270 || rotation == -90)
            {
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                builder.AppendFormat(CultureInfo.InvariantCulture, "1 0 0 1 {0:0.########} {1:0.########} cm\n",
                    right, top);
                builder.Append("0 -1 1 0 0 0 cm\n");
                builder.Append("1 0 0 -1 0 0 cm\n");
                data = System.Text.Encoding.ASCII.GetBytes(builder.ToString());
            }

            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// The format prints at most eight decimals, so a width smaller than about 5e-9 comes out
        /// as 0.
        /// </summary>
        internal static void SetLineWidth(System.IO.MemoryStream stream, double width)
        {
            string text = string.Format(CultureInfo.InvariantCulture,
                "{0:0.########} w\n", width);
            byte[] data = System.Text.Encoding.ASCII.GetBytes(text);
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Writes the enum's underlying integer, so the enum's numeric values are exactly what
        /// appears as the J operand.
        /// </summary>
        internal static void SetLineCap(System.IO.MemoryStream stream, PDFLineCap lineCap)
        {
            string text = string.Format(CultureInfo.InvariantCulture,
                "{0} J\n", (int)lineCap);
            byte[] data = System.Text.Encoding.ASCII.GetBytes(text);
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Writes the enum's underlying integer as the j operand, the same way SetLineCap does for
        /// J.
        /// </summary>
        internal static void SetLineJoin(System.IO.MemoryStream stream, PDFLineJoin lineJoin)
        {
            string text = string.Format(CultureInfo.InvariantCulture,
                "{0} j\n", (int)lineJoin);
            byte[] data = System.Text.Encoding.ASCII.GetBytes(text);
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// A null array writes the solid-line form with phase 0 and ignores the phase argument; an
        /// empty array writes [] with the given phase. Example: dashes {3, 2} and phase 1 produce
        /// "[3 2 ] 1 d".
        /// </summary>
        internal static void SetDashPattern(System.IO.MemoryStream stream, double[] dashes, double phase)
        {
            byte[] data = null;

            if (dashes == null)
            {
                data = System.Text.Encoding.ASCII.GetBytes("[] 0 d\n");
            }
            else
            {
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                builder.Append("[");
                for (int index = 0; index < dashes.Length; index++)
                {
                    builder.AppendFormat(CultureInfo.InvariantCulture,
                        "{0:0.########} ", dashes[index]);
                }
                builder.AppendFormat(CultureInfo.InvariantCulture,
                    "] {0:0.########} d\n", phase);
                data = System.Text.Encoding.ASCII.GetBytes(builder.ToString());
            }

            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// The six values are written in PDF order a b c d e f; cm multiplies them into the current
        /// transformation, so the effect stacks with earlier cm calls until a Q restores the saved
        /// state.
        /// </summary>
        internal static void ConcatMatrix(System.IO.MemoryStream stream, double m11, double m12, double m21, double m22, double offsetX, double offsetY)
        {
            byte[] data = System.Text.Encoding.ASCII.GetBytes(string.Format(CultureInfo.InvariantCulture, "{0:0.########} {1:0.########} {2:0.########} {3:0.########} {4:0.########} {5:0.########} cm\n", m11, m12, m21, m22, offsetX, offsetY));
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// The name is written verbatim before gs, so the caller passes the complete name token the
        /// reader must resolve.
        /// </summary>
        internal static void SetGraphicsState(System.IO.MemoryStream stream, string stateName)
        {
            string text = string.Format(CultureInfo.InvariantCulture,
                "{0} gs\n", stateName);
            byte[] data = System.Text.Encoding.ASCII.GetBytes(text);
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Each q pushes the graphics state and must be matched by a later RestoreGraphicsState in
        /// the same stream.
        /// </summary>
        internal static void SaveGraphicsState(System.IO.MemoryStream stream)
        {
            byte[] data = System.Text.Encoding.ASCII.GetBytes("q\n");
            stream.Write(data, 0, data.Length);
        }

        internal static void RestoreGraphicsState(System.IO.MemoryStream stream)
        {
            byte[] data = System.Text.Encoding.ASCII.GetBytes("Q\n");
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// W marks the current path as the clipping path under the nonzero winding rule, and n ends
        /// the path without painting it, so this call must follow path construction.
        /// </summary>
        internal static void Clip(System.IO.MemoryStream stream)
        {
            byte[] data = System.Text.Encoding.ASCII.GetBytes("W\nn\n");
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Same as Clip but uses W*, the even-odd rule, so overlapping subpaths cut holes in the
        /// clip.
        /// </summary>
        internal static void ClipEvenOdd(System.IO.MemoryStream stream)
        {
            byte[] data = System.Text.Encoding.ASCII.GetBytes("W*\nn\n");
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// The color space name is written verbatim before CS; the color value itself comes from
        /// SetStrokeColor.
        /// </summary>
        internal static void SetStrokeColorSpace(MemoryStream stream, PDFColor color)
        {
            string text = string.Format(CultureInfo.InvariantCulture,
                "{0} CS\n", color.ColorSpace.Name);
            byte[] data = System.Text.Encoding.ASCII.GetBytes(text);
            stream.Write(data, 0, data.Length);
        }

        internal static void SetFillColorSpace(MemoryStream stream, PDFColor color)
        {
            string text = string.Format(CultureInfo.InvariantCulture,
                "{0} cs\n", color.ColorSpace.Name);
            byte[] data = System.Text.Encoding.ASCII.GetBytes(text);
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// The whole operator text, with its operands, comes from the PDFColor, so this method only
        /// appends a newline.
        /// </summary>
        internal static void SetStrokeColor(MemoryStream stream, PDFColor color)
        {
            string text = string.Format(CultureInfo.InvariantCulture,
                "{0}\n", color.GetStrokingColorOperator());
            byte[] data = System.Text.Encoding.ASCII.GetBytes(text);
            stream.Write(data, 0, data.Length);
        }

        internal static void SetFillColor(MemoryStream stream, PDFColor color)
        {
            string text = string.Format(CultureInfo.InvariantCulture,
                "{0}\n", color.GetNonStrokingColorOperator());
            byte[] data = System.Text.Encoding.ASCII.GetBytes(text);
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Painting operators end the current path, so the next shape must start again with MoveTo.
        /// </summary>
        internal static void Stroke(MemoryStream stream)
        {
            byte[] data = new byte[] {
                (byte)'S',
                (byte)'\n'
            };
            stream.Write(data, 0, data.Length);
        }

        internal static void Fill(MemoryStream stream)
        {
            byte[] data = new byte[] {
                (byte)'f',
                (byte)'\n'
            };
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Fills with the even-odd rule; Fill above uses nonzero winding.
        /// </summary>
        internal static void FillEvenOdd(MemoryStream stream)
        {
            byte[] data = new byte[] {
                (byte)'f',
                (byte)'*',
                (byte)'\n'
            };
            stream.Write(data, 0, data.Length);
        }

        internal static void FillAndStroke(MemoryStream stream)
        {
            byte[] data = new byte[] {
                (byte)'B',
                (byte)'\n'
            };
            stream.Write(data, 0, data.Length);
        }

        internal static void FillAndStrokeEvenOdd(MemoryStream stream)
        {
            byte[] data = new byte[] {
                (byte)'B',
                (byte)'*',
                (byte)'\n'
            };
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Ends the path without painting, which discards it unless a clip operator came just
        /// before.
        /// </summary>
        internal static void EndPath(MemoryStream stream)
        {
            byte[] data = new byte[] {
                (byte)'n',
                (byte)'\n'
            };
            stream.Write(data, 0, data.Length);

        }

        /// <summary>
        /// Paints the named shading over the current clip area, independent of any path; the name
        /// is written verbatim.
        /// </summary>
        internal static void PaintShading(System.IO.MemoryStream stream, string shadingName)
        {

            string text = string.Format(CultureInfo.InvariantCulture,
                "{0} sh\n", shadingName);
            byte[] data = System.Text.Encoding.ASCII.GetBytes(text);
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Closes the current subpath with a straight segment back to its starting point.
        /// </summary>
        internal static void ClosePath(System.IO.MemoryStream stream)
        {
            byte[] data = new byte[] { (byte)'h', (byte)'\n' };
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Starts a new subpath at (x, y); LineTo and the curve writers need this current point to
        /// exist.
        /// </summary>
        internal static void MoveTo(System.IO.MemoryStream stream, double x, double y)
        {
            string text = string.Format(CultureInfo.InvariantCulture,
                "{0:0.########} {1:0.########} m\n", x, y);

            byte[] data = System.Text.Encoding.ASCII.GetBytes(text);
            stream.Write(data, 0, data.Length);

        }

        internal static void LineTo(System.IO.MemoryStream stream, double x, double y)
        {

            string text = string.Format(CultureInfo.InvariantCulture,
                "{0:0.########} {1:0.########} l\n", x, y);
            byte[] data = System.Text.Encoding.ASCII.GetBytes(text);
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Cubic curve from the current point with two control points; (x3, y3) becomes the new
        /// current point.
        /// </summary>
        internal static void CurveTo(System.IO.MemoryStream stream, double x1, double y1, double x2, double y2, double x3, double y3)
        {
            string text = string.Format(CultureInfo.InvariantCulture,
                "{0:0.########} {1:0.########} {2:0.########} {3:0.########} {4:0.########} {5:0.########} c\n", x1, y1, x2, y2, x3, y3);
            byte[] data = System.Text.Encoding.ASCII.GetBytes(text);
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// The v form uses the current point as the first control point, so only the second control
        /// point and the end are passed.
        /// </summary>
        internal static void CurveToV(System.IO.MemoryStream stream, double x2, double y2, double x3, double y3)
        {
            string text = string.Format(CultureInfo.InvariantCulture,
                "{0:0.########} {1:0.########} {2:0.########} {3:0.########} v\n", x2, y2, x3, y3);
            byte[] data = System.Text.Encoding.ASCII.GetBytes(text);
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// The y form makes the end point double as the second control point; RoundedRectangle uses
        /// it with each corner as the first control point.
        /// </summary>
        internal static void CurveToY(System.IO.MemoryStream stream, double x1, double y1, double x3, double y3)
        {
            string text = string.Format(CultureInfo.InvariantCulture,
                "{0:0.########} {1:0.########} {2:0.########} {3:0.########} y\n", x1, y1, x3, y3);
            byte[] data = System.Text.Encoding.ASCII.GetBytes(text);
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Writes only the path; the caller still has to stroke it.
        /// </summary>
        internal static void Line(System.IO.MemoryStream stream, double x1, double y1, double x2, double y2)
        {
            MoveTo(stream, x1, y1);
            LineTo(stream, x2, y2);
        }

        /// <summary>
        /// Builds a closed rectangle path turned by angle degrees around its (x, y) corner, which
        /// stays where it is because it is the pivot. Example: x = 0, y = 0, width 10, height 5 and
        /// angle 90 send (10, 0) to about (0, -10), (10, 5) to (5, -10) and (0, 5) to (5, 0).
        /// </summary>
        internal static void Rectangle(System.IO.MemoryStream stream, double x, double y, double width, double height, double angle)
        {
            double topRightX, topRightY;
            RotatePoint(x, y, x + width, y, angle, out topRightX, out topRightY);
            double bottomRightX, bottomRightY;
            RotatePoint(x, y, x + width, y + height, angle, out bottomRightX, out bottomRightY);
            double bottomLeftX, bottomLeftY;
            RotatePoint(x, y, x, y + height, angle, out bottomLeftX, out bottomLeftY);
            MoveTo(stream, x, y);
            LineTo(stream, topRightX, topRightY);
            LineTo(stream, bottomRightX, bottomRightY);
            LineTo(stream, bottomLeftX, bottomLeftY);
            ClosePath(stream);
        }

        /// <summary>
        /// Builds a rounded rectangle from four straight edges and four y-form corner curves, all
        /// turned by angle degrees around (x, y). Each edge stops half of radiusX or radiusY short
        /// of its corner, and the curve to the next edge uses the rotated corner as its first
        /// control point. The last curve ends at the starting point, but no ClosePath is written.
        /// </summary>
        internal static void RoundedRectangle(System.IO.MemoryStream stream, double x, double y, double width, double height, double radiusX, double radiusY, double angle)
        {
            // The top-left corner equals the pivot (x, y), so it is the only point that is never
            // passed to RotatePoint.
            double topLeftX = x, topLeftY = y;
            // top, left
            double topRightX = x + width, topRightY = y;
            // top, right
            double bottomRightX = x + width, bottomRightY = y + height;
            // bottom, right
            double bottomLeftX = x, bottomLeftY = y + height; // bottom, left

            // Example: x = 0, y = 0, width 100, height 50, radiusX 20 and radiusY 10 make the top
            // edge run from (10, 0) to (90, 0) and the right edge from (100, 5) to (100, 45), so
            // each corner curve spans 10 by 5.
            double topStartX = topLeftX + radiusX / 2, topStartY = topLeftY;
            // top, left + half radius
            double topEndX = topRightX - radiusX / 2, topEndY = topRightY;
            // top, right - half radius
            double rightStartX = topRightX, rightStartY = topRightY + radiusY / 2;
            // top, right + half radius
            double rightEndX = bottomRightX, rightEndY = bottomRightY - radiusY / 2;
            // bottom, right - half radius
            double bottomStartX = bottomRightX - radiusX / 2, bottomStartY = bottomRightY;
            // bottom, right + half radius
            double bottomEndX = bottomLeftX + radiusX / 2, bottomEndY = bottomLeftY;
            // bottom, left - half radius
            double leftStartX = bottomLeftX, leftStartY = bottomLeftY - radiusY / 2;
            // bottom, left + half radius
            double leftEndX = topLeftX, leftEndY = topLeftY + radiusY / 2;
            // top, left + half radius

            RotatePoint(x, y, topRightX, topRightY, angle, out topRightX, out topRightY);
            // top, right
            RotatePoint(x, y, bottomRightX, bottomRightY, angle, out bottomRightX, out bottomRightY);
            // bottom, right
            RotatePoint(x, y, bottomLeftX, bottomLeftY, angle, out bottomLeftX, out bottomLeftY);
            // bottom, left

            RotatePoint(x, y, topStartX, topStartY, angle, out topStartX, out topStartY);
            // top, left + half radius
            RotatePoint(x, y, topEndX, topEndY, angle, out topEndX, out topEndY);
            // top, right - half radius
            RotatePoint(x, y, rightStartX, rightStartY, angle, out rightStartX, out rightStartY);
            // top, right + half radius
            RotatePoint(x, y, rightEndX, rightEndY, angle, out rightEndX, out rightEndY);
            // bottom, right - half radius
            RotatePoint(x, y, bottomStartX, bottomStartY, angle, out bottomStartX, out bottomStartY);
            // bottom, right + half radius
            RotatePoint(x, y, bottomEndX, bottomEndY, angle, out bottomEndX, out bottomEndY);
            // bottom, left - half radius
            RotatePoint(x, y, leftStartX, leftStartY, angle, out leftStartX, out leftStartY);
            // bottom, left + half radius
            RotatePoint(x, y, leftEndX, leftEndY, angle, out leftEndX, out leftEndY);
            // top, left + half radius

            MoveTo(stream, topStartX, topStartY);
            // top, left + half radius
            LineTo(stream, topEndX, topEndY);
            // top, right - half radius
            CurveToY(stream, topRightX, topRightY, rightStartX, rightStartY);
            // top, right + half radius
            LineTo(stream, rightEndX, rightEndY);
            // bottom, right - half radius
            CurveToY(stream, bottomRightX, bottomRightY, bottomStartX, bottomStartY);
            // bottom, right + half radius
            LineTo(stream, bottomEndX, bottomEndY);
            // bottom, left - half radius
            CurveToY(stream, bottomLeftX, bottomLeftY, leftStartX, leftStartY);
            // bottom, left + half radius
            LineTo(stream, leftEndX, leftEndY);
            // top, left + half radius
            CurveToY(stream, topLeftX, topLeftY, topStartX, topStartY);
            // top, left + half radius
        }

        /// <summary>
        /// points holds x, y pairs. It needs at least one pair and an even length, or the read at
        /// index + 1 runs past the end. The subpath is closed back to the first pair.
        /// </summary>
        internal static void Polygon(System.IO.MemoryStream stream, double[] points)
        {
            MoveTo(stream, points[0], points[1]);

            for (int index = 2; index < points.Length; index += 2)
            {
                LineTo(stream, points[index], points[index + 1]);
            }

            ClosePath(stream);
        }

        /// <summary>
        /// Each polygon becomes its own subpath in one path, so a single fill or clip afterwards
        /// treats them together, and the fill rule decides whether nested ones become holes.
        /// </summary>
        internal static void Polygons(System.IO.MemoryStream stream, double[][] polygons)
        {
            for (int index = 0; index < polygons.Length; index++)
            {
                Polygon(stream, polygons[index]);
            }
        }

        /// <summary>
        /// Approximates the ellipse with four cubic curves, starting at the middle of the right
        /// edge and passing the bottom, left and top middles before returning to the start. The
        /// pivot for angle is the box's (left, top) corner, not the center. No ClosePath is
        /// written; the last curve ends where the first began.
        /// </summary>
        internal static void Ellipse(System.IO.MemoryStream stream, double left, double top, double width, double height, double angle)
        {
            // Each control point sits kappa times the radius away from the nearest axis end, along
            // the tangent there.
            double kappa = 0.5523;

            double radiusX = width / 2;
            double radiusY = height / 2;

            double px0 = left + width;
            double py0 = top + radiusY;

            // Example: left 0, top 0, width 100, height 50 give radii 50 and 25, so the first
            // curve runs from (100, 25) via (100, 38.8075) and (77.615, 50) to (50, 50).
            double px1 = left + width;
            double py1 = top + radiusY + kappa * radiusY;
            double px2 = left + radiusX + kappa * radiusX;
            double py2 = top + height;

            double px3 = left + radiusX;
            double py3 = top + height;
            double px4 = left + radiusX - kappa * radiusX;
            double py4 = top + height;

            double px5 = left;
            double py5 = top + radiusY + kappa * radiusY;
            double px6 = left;
            double py6 = top + radiusY;
            double px7 = left;
            double py7 = top + radiusY - kappa * radiusY;

            double px8 = left + radiusX - kappa * radiusX;
            double py8 = top;
            double px9 = left + radiusX;
            double py9 = top;
            double px10 = left + radiusX + kappa * radiusX;
            double py10 = top;

            double px11 = left + width;
            double py11 = top + radiusY - kappa * radiusY;
            double px12 = left + width;
            double py12 = top + radiusY;

            RotatePoint(left, top, px0, py0, angle, out px0, out py0);
            RotatePoint(left, top, px1, py1, angle, out px1, out py1);
            RotatePoint(left, top, px2, py2, angle, out px2, out py2);
            RotatePoint(left, top, px3, py3, angle, out px3, out py3);
            RotatePoint(left, top, px4, py4, angle, out px4, out py4);
            RotatePoint(left, top, px5, py5, angle, out px5, out py5);
            RotatePoint(left, top, px6, py6, angle, out px6, out py6);
            RotatePoint(left, top, px7, py7, angle, out px7, out py7);
            RotatePoint(left, top, px8, py8, angle, out px8, out py8);
            RotatePoint(left, top, px9, py9, angle, out px9, out py9);
            RotatePoint(left, top, px10, py10, angle, out px10, out py10);
            RotatePoint(left, top, px11, py11, angle, out px11, out py11);
            RotatePoint(left, top, px12, py12, angle, out px12, out py12);

            MoveTo(stream, px0, py0);
            CurveTo(stream, px1, py1, px2, py2, px3, py3);
            CurveTo(stream, px4, py4, px5, py5, px6, py6);
            CurveTo(stream, px7, py7, px8, py8, px9, py9);
            CurveTo(stream, px10, py10, px11, py11, px12, py12);
        }

        /// <summary>
        /// Draws an elliptic arc inside the box, with angles in degrees from the positive x axis; y
        /// is subtracted from the center, so positive angles head upward on screen in a y-down
        /// space. The sweep is split into equal segments of at most 90 degrees, and each segment is
        /// drawn as one cubic curve. Mode 0 leaves the arc open, mode 1 draws a pie from the center
        /// and closes back to it, and mode 2 closes the chord; any other value writes no starting
        /// MoveTo and no ClosePath.
        /// </summary>
        internal static void Arc(MemoryStream stream, double left, double top, double width, double height, double startAngle, double sweepAngle, int mode)
        {
            double segmentSweep;
            int segmentCount;

            if (System.Math.Abs(sweepAngle) <= 90)
            {
                segmentSweep = sweepAngle;
                segmentCount = 1;
            }
            else
            {
                // Example: a sweep of 200 gives Ceiling(2.22) = 3 segments of 66.67 degrees; a
                // sweep of -135 gives 2 segments of -67.5.
                segmentCount = (int)System.Math.Ceiling(System.Math.Abs(sweepAngle) / 90);
                segmentSweep = sweepAngle / segmentCount;
            }

            double centerX = left + width / 2, centerY = top + height / 2, radiusX = width / 2, radiusY = height / 2;
            // Half of the segment's sweep, converted straight to radians by dividing by 360
            // instead of 180.
            double halfSweep = (segmentSweep * Math.PI / 360);
            // Distance of each control point from its end point along the tangent, as a fraction
            // of the radius; it equals 4/3 times the tangent of a quarter of the segment sweep.
            // For a 90 degree segment, halfSweep is π/4 and the factor is about 0.5523. Abs keeps
            // it positive, so only the branch below handles the sign of the sweep.
            double controlFactor = (Math.Abs(4 * (1 - System.Math.Cos(halfSweep)) / (3 * System.Math.Sin(halfSweep))));
            bool first = true;

            for (int segment = 0; segment < segmentCount; segment++)
            {
                // Each segment's angles are computed from startAngle rather than added up step by
                // step, so rounding does not grow across segments.
                double segmentStart = (startAngle + (segment * segmentSweep)) * Math.PI / 180;
                double segmentEnd = (startAngle + ((segment + 1) * segmentSweep)) * Math.PI / 180;

                double cosStart = (double)System.Math.Cos(segmentStart);
                double cosEnd = (double)System.Math.Cos(segmentEnd);
                double sinStart = (double)System.Math.Sin(segmentStart);
                double sinEnd = (double)System.Math.Sin(segmentEnd);

                double[] bezier = null;

                // For a positive sweep, the control points lean in the direction of increasing
                // angle; for a negative sweep they lean the other way. Either way the curve bulges
                // outward.
                if (segmentSweep > 0)
                {
                    bezier = new double[] {
                     centerX+radiusX*cosStart, centerY-radiusY*sinStart,
                     centerX+radiusX*(cosStart-controlFactor*sinStart), centerY-radiusY*(sinStart+controlFactor*cosStart),
                     centerX+radiusX*(cosEnd+controlFactor*sinEnd), centerY-radiusY*(sinEnd-controlFactor*cosEnd),
                     centerX+radiusX*cosEnd, centerY-radiusY*sinEnd
                 };
                }
                else
                {
                    bezier = new double[] {
                     centerX+radiusX*cosStart, centerY-radiusY*sinStart,
                     centerX+radiusX*(cosStart+controlFactor*sinStart), centerY-radiusY*(sinStart-controlFactor*cosStart),
                     centerX+radiusX*(cosEnd-controlFactor*sinEnd), centerY-radiusY*(sinEnd+controlFactor*cosEnd),
                     centerX+radiusX*cosEnd, centerY-radiusY*sinEnd
                 };
                }

                // Only the first segment places the pen; each later segment continues from the
                // previous segment's end, which is the same point as its own start.
                if (first)
                {
                    switch (mode)
                    {
                        case 0:
                        case 2:
                            MoveTo(stream, bezier[0], bezier[1]);
                            break;
                        case 1:
                            MoveTo(stream, centerX, centerY);
                            LineTo(stream, bezier[0], bezier[1]);
                            break;
                    }

                    first = false;
                }

                CurveTo(stream, bezier[2], bezier[3], bezier[4], bezier[5], bezier[6], bezier[7]);
            }

            // Closing a pie returns to the center; closing a chord joins the arc's end to its
            // start.
            if (mode == 1 || mode == 2)
            {
                ClosePath(stream);
            }
        }

        /// <summary>
        /// Writes one open cubic curve as a new subpath.
        /// </summary>
        internal static void Bezier(System.IO.MemoryStream stream, double x0, double y0, double x1, double y1, double x2, double y2, double x3, double y3)
        {
            MoveTo(stream, x0, y0);
            CurveTo(stream, x1, y1, x2, y2, x3, y3);
        }

        /// <summary>
        /// points holds the start pair followed by six values per curve, so its length must be 2 +
        /// 6k; the subpath is closed back to the start.
        /// </summary>
        internal static void BezierPath(System.IO.MemoryStream stream, double[] points)
        {
            MoveTo(stream, points[0], points[1]);

            for (int index = 2; index < points.Length; index += 6)
            {
                CurveTo(stream, points[index], points[index + 1], points[index + 2], points[index + 3], points[index + 4], points[index + 5]);
            }

            ClosePath(stream);
        }

        /// <summary>
        /// Paints the named XObject inside q and Q, so its cm operators do not affect later
        /// drawing. The first cm rotates by angle degrees and moves the origin to a chosen corner.
        /// The second cm scales by scaleX and -scaleY times the flip factors, so with no flips the
        /// XObject's y axis runs from the origin toward smaller y. The flip arguments act as
        /// multipliers, and only -1 selects a flip branch.
        /// </summary>
        internal static void DrawXObject(System.IO.MemoryStream stream, string name, double x, double y, double width, double height, double angle, double scaleX, double scaleY, int verticalFlip, int horizontalFlip)
        {
            // Negated so the cm below turns the same visual way as RotatePoint does with the
            // original angle, which the flip branches get back by passing -angle.
            angle = -angle;

            double sin = System.Math.Sin(Math.PI * angle / 180);
            double cos = System.Math.Cos(Math.PI * angle / 180);

            // Default origin is the corner (x, y + height) put through the same rotation, because
            // the flipped y axis must start from that edge; with angle 0 it is exactly (x, y +
            // height).
            double originX = x - height * sin;
            double originY = y + height * cos;

            // With both flips, the XObject starts from the rotated (x + width, y) corner, with a
            // negative x scale and a positive y scale.
            if (verticalFlip == -1 && horizontalFlip == -1)
            {
                RotatePoint(
                    x,
                    y,
                    x + width,
                    y,
                    -angle,
                    out originX,
                    out originY);
            }
            else if (verticalFlip == -1)
            {
                // With a vertical flip only, y runs toward larger y, so the unrotated pivot (x, y)
                // is the start.
                originX = x;
                originY = y;
            }
            else if (horizontalFlip == -1)
            {
                // With a horizontal flip only, the XObject starts from the rotated (x + width, y +
                // height) corner, with both scales negative.
                RotatePoint(
                    x,
                    y,
                    x + width,
                    y + height,
                    -angle,
                    out originX,
                    out originY);
            }

            // With no flips and angle 0, this sets a translation to (x, y + height) and then
            // scales by scaleX and -scaleY before Do paints the object.
            string text = string.Format(CultureInfo.InvariantCulture, "q\n{0:0.########} {1:0.########} {2:0.########} {3:0.########} {4:0.########} {5:0.########} cm\n{6:0.########} 0 0 {7:0.########} 0 0 cm\n{8} Do\nQ\n",
                cos, sin, -sin, cos, originX, originY, scaleX * horizontalFlip, -scaleY * verticalFlip, name);

            byte[] data = System.Text.Encoding.ASCII.GetBytes(text);
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Writes one complete text object in the order PDF requires: BT with the text matrix and
        /// render mode, the font, the TJ array, then ET. Here and in BeginText, scaleY comes before
        /// scaleX in the parameter list.
        /// </summary>
        internal static void ShowText(System.IO.MemoryStream stream,
            byte[] text, string fontName, double fontSize, int renderMode,
            double x, double y, double angle, int scaleY, int scaleX)
        {
            BeginText(stream, renderMode, x, y, angle, scaleY, scaleX);
            SetFont(stream, fontName, fontSize);
            ShowTextArray(stream, text);
            EndText(stream);
        }

        /// <summary>
        /// Tm replaces the text matrix rather than multiplying it. With angle 0 and both scales 1,
        /// the matrix is the identity with d = -1, which flips y so glyphs stand upright when the
        /// surrounding space runs y down. A scale of -1 mirrors the text along that axis.
        /// </summary>
        internal static void BeginText(System.IO.MemoryStream stream, int renderMode, double x, double y, double angle, int scaleY, int scaleX)
        {
            // Negated so a positive angle turns text the same visual way RotatePoint turns points
            // in a y-down space.
            angle = -angle;

            double sin = System.Math.Sin(Math.PI * angle / 180);
            double cos = System.Math.Cos(Math.PI * angle / 180);

            string text = string.Format(CultureInfo.InvariantCulture, "BT\n{0:0.########} {1:0.########} {2:0.########} {3:0.########} {4:0.########} {5:0.########} Tm\n{6} Tr\n",
                cos * scaleX, sin * scaleX, sin * scaleY, -cos * scaleY, x, y, renderMode);
            byte[] data = System.Text.Encoding.ASCII.GetBytes(text);
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// The bytes go out unchanged between the brackets, so they must already be valid TJ array
        /// content, strings and spacing numbers, with any escaping already done.
        /// </summary>
        internal static void ShowTextArray(System.IO.MemoryStream stream, byte[] text)
        {
            byte[] prefix = new byte[] { (byte)'[' };
            stream.Write(prefix, 0, prefix.Length);
            stream.Write(text, 0, text.Length);
            byte[] suffix = new byte[] { (byte)']', (byte)' ', (byte)'T', (byte)'J', (byte)'\n' };
            stream.Write(suffix, 0, suffix.Length);
        }

        /// <summary>
        /// Word spacing is part of the text state, so it stays in effect for later text objects
        /// until it is changed or a Q restores an earlier state.
        /// </summary>
        internal static void SetWordSpacing(System.IO.MemoryStream stream, double spacing)
        {
            string text = string.Format(CultureInfo.InvariantCulture,
                "{0:0.########} Tw\n", spacing);
            byte[] data = System.Text.Encoding.ASCII.GetBytes(text);
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Td offsets are measured from the start of the current line and pass through the text
        /// matrix, so the flip and rotation set by BeginText apply to them.
        /// </summary>
        internal static void MoveText(System.IO.MemoryStream stream, double offsetX, double offsetY)
        {
            string text = string.Format(CultureInfo.InvariantCulture,
                 "{0:0.########} {1:0.########} Td\n", offsetX, offsetY);
            byte[] data = System.Text.Encoding.ASCII.GetBytes(text);
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// The font name is written verbatim and must be set inside a text object before any text
        /// is shown.
        /// </summary>
        internal static void SetFont(System.IO.MemoryStream stream, string fontName, double fontSize)
        {
            string text = string.Format(CultureInfo.InvariantCulture,
                "{0} {1:0.########} Tf\n", fontName, fontSize);
            byte[] data = System.Text.Encoding.ASCII.GetBytes(text);
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Closes the text object that BeginText opened; the text operators above are valid only
        /// between the two.
        /// </summary>
        internal static void EndText(MemoryStream stream)
        {
            byte[] data = System.Text.Encoding.ASCII.GetBytes("ET\n");
            stream.Write(data, 0, data.Length);
        }
    }
}
