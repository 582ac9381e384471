using System.Globalization;
using System.IO;
using System.Text;

namespace GARSALIX.Components.PDF4NET.Graphics
{
	/// <summary>
	/// Writes content stream operators for the page canvas.
	/// </summary>
	internal static class PDFUtility
	{
		/// <summary>
		/// Writes the operator text followed by a line feed.
		/// </summary>
		internal static void WriteOperator(Stream stream, string op)
		{
			byte[] data = Encoding.ASCII.GetBytes(op + "\n");
			stream.Write(data, 0, data.Length);
		}

		/// <summary>
		/// Writes the cm operator that makes the page box llx lly urx ury upright as the page is
		/// displayed (after its /Rotate): the origin goes to the lower left corner of the displayed
		/// page, X to the right and Y up, in points. Canvas coordinates (Y down from the top) are
		/// then turned into this space by the container's TransformCoordinates.
		/// Example: rotation 90 on a 0 0 612 792 box gives 0 1 -1 0 612 0 cm.
		/// </summary>
		internal static void CorrectMatrixForRotation(Stream stream, double llx, double lly, double urx, double ury, int rotation)
		{
			double a, b, c, d, e, f;
			switch (((rotation % 360) + 360) % 360)
			{
				case 90:
					// Shown turned clockwise: the displayed lower left corner is the lower right
					// corner of the box, the displayed X axis runs up the box.
					a = 0; b = 1; c = -1; d = 0; e = urx; f = lly;
					break;
				case 180:
					a = -1; b = 0; c = 0; d = -1; e = urx; f = ury;
					break;
				case 270:
					a = 0; b = -1; c = 1; d = 0; e = llx; f = ury;
					break;
				default:
					a = 1; b = 0; c = 0; d = 1; e = llx; f = lly;
					break;
			}
			WriteOperator(stream, string.Format(CultureInfo.InvariantCulture,
				"{0:0.####} {1:0.####} {2:0.####} {3:0.####} {4:0.####} {5:0.####} cm", a, b, c, d, e, f));
		}
	}
}
