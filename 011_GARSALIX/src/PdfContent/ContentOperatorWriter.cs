using System;
using System.Globalization;
using System.IO;
using System.Text;
using GARSALIX.Components.PDF4NET.Graphics;

namespace PdfContent
{
    /// <summary>
    /// Writes graphics state operators into content streams (colour spaces and colours, line
    /// width, cap, join, dash, rectangle and clip), and the angle and point rotation used by text
    /// extraction.
    /// </summary>
    internal static class ContentOperatorWriter
    {
        private static void Write(Stream stream, string text)
        {
            byte[] data = new byte[text.Length];
            for (int i = 0; i < text.Length; i++)
                data[i] = (byte)text[i];
            stream.Write(data, 0, data.Length);
        }

        private static string Number(double value)
        {
            return value.ToString("0.#####", CultureInfo.InvariantCulture);
        }

        /// <summary>Selects the stroking colour space of the colour ("/Name CS").</summary>
        internal static void SetStrokingColorSpace(Stream stream, PDFColor color)
        {
            Write(stream, color.ColorSpace.Name + " CS\n");
        }

        /// <summary>Selects the non-stroking colour space of the colour ("/Name cs").</summary>
        internal static void SetNonStrokingColorSpace(Stream stream, PDFColor color)
        {
            Write(stream, color.ColorSpace.Name + " cs\n");
        }

        /// <summary>Sets the stroking colour.</summary>
        internal static void SetStrokingColor(Stream stream, PDFColor color)
        {
            Write(stream, color.GetStrokingColorOperator() + "\n");
        }

        /// <summary>Sets the non-stroking colour.</summary>
        internal static void SetNonStrokingColor(Stream stream, PDFColor color)
        {
            Write(stream, color.GetNonStrokingColorOperator() + "\n");
        }

        /// <summary>Sets the line width ("w").</summary>
        internal static void SetLineWidth(Stream stream, double lineWidth)
        {
            Write(stream, Number(lineWidth) + " w\n");
        }

        /// <summary>Sets the line cap style ("J").</summary>
        internal static void SetLineCap(Stream stream, LineCap lineCap)
        {
            Write(stream, ((int)lineCap).ToString(CultureInfo.InvariantCulture) + " J\n");
        }

        /// <summary>Sets the line join style ("j").</summary>
        internal static void SetLineJoin(Stream stream, LineJoin lineJoin)
        {
            Write(stream, ((int)lineJoin).ToString(CultureInfo.InvariantCulture) + " j\n");
        }

        /// <summary>Sets the dash pattern ("[a b] phase d"); null is a solid line.</summary>
        internal static void SetDashPattern(Stream stream, double[] dashArray, double dashPhase)
        {
            StringBuilder text = new StringBuilder("[");
            if (dashArray != null)
            {
                for (int i = 0; i < dashArray.Length; i++)
                {
                    if (i > 0)
                        text.Append(' ');
                    text.Append(Number(dashArray[i]));
                }
            }
            text.Append("] ").Append(Number(dashPhase)).Append(" d\n");
            Write(stream, text.ToString());
        }

        /// <summary>
        /// Appends a rectangle path ("x y w h re"), rotated by the angle in degrees around its
        /// lower left corner when the angle is not 0.
        /// </summary>
        internal static void AppendRectangle(Stream stream, double x, double y, double width, double height, double angle)
        {
            if (angle != 0)
            {
                double radians = angle * Math.PI / 180.0;
                double cos = Math.Cos(radians), sin = Math.Sin(radians);
                Write(stream, string.Format(CultureInfo.InvariantCulture, "q {0} {1} {2} {3} {4} {5} cm\n",
                    Number(cos), Number(sin), Number(-sin), Number(cos), Number(x), Number(y)));
                x = 0;
                y = 0;
            }
            Write(stream, string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3} re\n", Number(x), Number(y), Number(width), Number(height)));
        }

        /// <summary>Uses the current path as clipping path and ends it ("W n").</summary>
        internal static void ClipPath(Stream stream)
        {
            Write(stream, "W n\n");
        }

        /// <summary>The rotation angle (radians) of a matrix [a b c d e f].</summary>
        internal static double GetRotationAngle(float[] matrix)
        {
            return Math.Atan2(matrix[1], matrix[0]);
        }

        /// <summary>
        /// Rotates the upper right corner (urx, ury) around the lower left corner (llx, lly) by
        /// the angle in degrees.
        /// </summary>
        internal static void RotateCorner(double llx, double lly, double urx, double ury, double angle, out double x, out double y)
        {
            double radians = angle * Math.PI / 180.0;
            double dx = urx - llx, dy = ury - lly;
            x = llx + dx * Math.Cos(radians) - dy * Math.Sin(radians);
            y = lly + dx * Math.Sin(radians) + dy * Math.Cos(radians);
        }
    }
}
