using System.Globalization;
using System.IO;

namespace GARSALIX.Components.PDF4NET.Forms
{
    /// <summary>
    /// Writes path operators into the content stream of a widget appearance.
    /// </summary>
    internal static class PDFCommandSyntax
    {
        private static void Write(Stream stream, string text)
        {
            GARSALIX.Components.PDF4NET.PDFIO.WriteText(stream, text);
        }

        /// <summary>Concatenates the matrix a b c d e f to the current transformation matrix ("cm").</summary>
        internal static void Concat(Stream stream, double a, double b, double c, double d, double e, double f)
        {
            Write(stream, string.Format(CultureInfo.InvariantCulture, "{0:0.#####} {1:0.#####} {2:0.#####} {3:0.#####} {4:0.#####} {5:0.#####} cm\n", a, b, c, d, e, f));
        }

        /// <summary>Fills the current path ("f").</summary>
        internal static void FillPath(Stream stream)
        {
            Write(stream, "f\n");
        }

        /// <summary>Strokes the current path ("S").</summary>
        internal static void StrokePath(Stream stream)
        {
            Write(stream, "S\n");
        }
    }
}
