using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;

namespace GARSALIX.Components.PDF4NET.Graphics
{
	/// <summary>
	/// Base class of everything a canvas draws: shapes, text, images and links. The canvas sets
	/// itself as owner when the graphic is added and later asks it to write its content
	/// operators into the page content stream.
	/// </summary>
	public abstract class PDFGraphic : PDFObject
	{
		/// <summary>
		/// Canvas the graphic was drawn on; it gives the page, the logical unit and the axis
		/// directions used to turn user coordinates into PDF coordinates.
		/// </summary>
		internal PDFBasicCanvas ownerCanvas;
		/// <summary>
		/// Points of point-based shapes (lines, polygons, beziers, text position).
		/// </summary>
		internal PDFPoint[] pointsList;
		internal int pointsCount;
		protected PDFPen strokePen;
		protected internal PDFBrush fillBrush;

		public PDFGraphic()
		{
			pointsCount = 0;
			pointsList = null;
		}

		/// <summary>
		/// Pen used to stroke the graphic; null means no stroke.
		/// </summary>
		public PDFPen Pen
		{
			get
			{
				return strokePen;
			}
			set
			{
				strokePen = value;
			}
		}

		/// <summary>
		/// Brush used to fill the graphic; null means no fill.
		/// </summary>
		public PDFBrush Brush
		{
			get
			{
				return fillBrush;
			}
			set
			{
				fillBrush = value;
			}
		}

		internal PDFBasicCanvas OwnerCanvas
		{
			get
			{
				return ownerCanvas;
			}
			set
			{
				ownerCanvas = value;
			}
		}

		/// <summary>
		/// Direction of the canvas X axis (1 or -1); coordinates are multiplied by it.
		/// </summary>
		internal float xsp3x
		{
			get
			{
				return ownerCanvas != null ? ownerCanvas.XAxisDirection : 1;
			}
		}

		/// <summary>
		/// Direction of the canvas Y axis (-1 by default: Y grows downwards from the top of the
		/// page).
		/// </summary>
		internal float xsp3y
		{
			get
			{
				return ownerCanvas != null ? ownerCanvas.YAxisDirection : -1;
			}
		}

		/// <summary>
		/// Sets the canvas that owns this graphic.
		/// </summary>
		internal void pdf4net_symbol04(PDFBasicCanvas canvas)
		{
			this.ownerCanvas = canvas;
		}

		#region Writing the content operators
		// The canvas asks each graphic to write itself through pdf4net_symbol02. The shape classes
		// override the write step under the names below; each one passes on to the next, and the
		// last one writes the pen and brush state, so a base call at any level writes that state.

		internal virtual void pdf4net_symbol02(Stream stream, ref int counter)
		{
			WriteObject(stream, ref counter);
		}

		internal virtual void WriteObject(Stream stream, ref int objectNumber)
		{
			WriteDataToStream(stream, ref objectNumber);
		}

		internal virtual void WriteDataToStream(Stream stream, ref int objectNumber)
		{
			outputObject(stream, ref objectNumber);
		}

		internal virtual void outputObject(Stream stream, ref int objectNumber)
		{
			PaintGraphicsData(stream, ref objectNumber);
		}

		internal virtual void PaintGraphicsData(Stream stream, ref int objectNumber)
		{
			SetPenAndBrush(stream);
		}

		/// <summary>
		/// Writes the stroke state of Pen (color, width, cap, join, dash) and the fill color of
		/// Brush. A null pen or brush writes nothing for its part.
		/// </summary>
		internal void SetPenAndBrush(Stream stream)
		{
			StringBuilder sb = new StringBuilder(64);
			if (Pen != null)
			{
				if (Pen.Color != null)
				{
					sb.Append(Pen.Color.GetColorOperator(true));
				}
				sb.AppendFormat(CultureInfo.InvariantCulture, "{0:0.####} w\n{1} J\n{2} j\n",
					Pen.Width, (int)Pen.LineCap, (int)Pen.LineJoin);
				sb.Append(GetDashOperator(Pen));
			}
			if (Brush != null && Brush.Color != null)
			{
				sb.Append(Brush.Color.GetColorOperator(false));
			}
			writeStringToStream(stream, sb.ToString());
		}

		/// <summary>
		/// Dash lengths of the predefined styles are multiples of the pen width, so a wider pen
		/// gets longer dashes.
		/// </summary>
		internal static string GetDashOperator(PDFPen pen)
		{
			double w = pen.Width > 0 ? pen.Width : 1;
			double[] pattern;
			switch (pen.DashStyle)
			{
				case DashStyle.Dash:
					pattern = new double[] { 3 * w, w };
					break;
				case DashStyle.Dot:
					pattern = new double[] { w, w };
					break;
				case DashStyle.DashDot:
					pattern = new double[] { 3 * w, w, w, w };
					break;
				case DashStyle.DashDotDot:
					pattern = new double[] { 3 * w, w, w, w, w, w };
					break;
				case DashStyle.Custom:
					pattern = pen.DashPattern != null ? pen.DashPattern : new double[0];
					break;
				default:
					pattern = new double[0];
					break;
			}
			StringBuilder sb = new StringBuilder("[");
			for (int i = 0; i < pattern.Length; i++)
			{
				sb.AppendFormat(CultureInfo.InvariantCulture, i == 0 ? "{0:0.####}" : " {0:0.####}", pattern[i]);
			}
			sb.AppendFormat(CultureInfo.InvariantCulture, "] {0:0.####} d\n", pen.DashStyle == DashStyle.Solid ? 0 : pen.DashOffset);
			return sb.ToString();
		}
		#endregion
	}

	/// <summary>
	/// A graphic bounded by a rectangle (rectangles, ellipses, pies, chords, link areas).
	/// </summary>
	public abstract class PDFRectangularObject : PDFGraphic
	{
		protected float left;
		protected float top;
		protected float width;
		protected float height;

		public PDFRectangularObject()
		{
		}

		public PDFRectangularObject(PDFPen pen, PDFBrush brush, float left, float top, float width, float height)
		{
			this.strokePen = pen;
			this.fillBrush = brush;
			this.left = left;
			this.top = top;
			this.width = width;
			this.height = height;
		}

		public float Left
		{
			get { return left; }
			set { left = value; }
		}

		public float Top
		{
			get { return top; }
			set { top = value; }
		}

		public float Width
		{
			get { return width; }
			set { width = value; }
		}

		public float Height
		{
			get { return height; }
			set { height = value; }
		}

		/// <summary>
		/// Right edge: Left plus Width along the X axis direction.
		/// </summary>
		public float Right
		{
			get { return left + xsp3x * width; }
		}

		/// <summary>
		/// Bottom edge: Top moved by Height along the Y axis direction.
		/// </summary>
		public float Bottom
		{
			get { return top - xsp3y * height; }
		}
	}
}

namespace GARSALIX.Components.PDF4NET.Graphics.Shapes
{
	/// <summary>
	/// Base of the link areas. A link is not drawn into the content stream: the canvas keeps it
	/// apart and writes it as two objects, the link annotation and its action, then their xref
	/// entries.
	/// </summary>
	public abstract class PDFLink : PDFRectangularObject
	{
		/// <summary>
		/// Byte offset of the action object, the second of the two objects a link writes.
		/// </summary>
		private long actionOffset;

		public PDFLink()
		{
		}

		public PDFLink(float left, float top, float width, float height, PDFPen borderPen)
			: base(borderPen, null, left, top, width, height)
		{
		}

		public PDFLink(RectangleF rect, PDFPen borderPen)
			: base(borderPen, null, rect.Left, rect.Top, rect.Width, rect.Height)
		{
		}

		/// <summary>
		/// Object number of the link annotation; the action is ID + 1.
		/// </summary>
		internal long ID
		{
			get { return objectID; }
		}

		/// <summary>
		/// Entries of the action dictionary (without the brackets).
		/// </summary>
		internal abstract string Action();

		/// <summary>
		/// Computes the link area before it is written. Area links keep the area they were given;
		/// text links measure their text here.
		/// </summary>
		internal virtual void pdf4net_symbol06()
		{
		}

		/// <summary>
		/// Writes the link annotation as object counter and its action as object counter + 1.
		/// </summary>
		internal virtual void pdf4net_symbol07(Stream stream, ref int counter)
		{
			SavePDFObject(stream, ref counter);
			var unit = ownerCanvas.LogicalUnit;
			float x1 = unit.ToPDFUnitX(Left);
			float x2 = unit.ToPDFUnitX(Left + Width);
			float pageHeight = ownerCanvas.Height;
			// The canvas draws with the origin at the top of the page and Y down (direction -1),
			// so a Y value is measured from the top edge.
			float y1 = ownerCanvas.YAxisDirection < 0 ? pageHeight - unit.ToPDFUnitY(Top) : unit.ToPDFUnitY(Top);
			float y2 = ownerCanvas.YAxisDirection < 0 ? pageHeight - unit.ToPDFUnitY(Top + Height) : unit.ToPDFUnitY(Top + Height);

			StringBuilder sb = new StringBuilder(256);
			sb.AppendFormat(CultureInfo.InvariantCulture, "{0} 0 obj\n<< /Type /Annot /Subtype /Link /Rect [{1:0.###} {2:0.###} {3:0.###} {4:0.###}] ",
				objectID, Math.Min(x1, x2), Math.Min(y1, y2), Math.Max(x1, x2), Math.Max(y1, y2));
			if (Pen == null)
			{
				sb.Append("/Border [0 0 0] ");
			}
			else
			{
				sb.AppendFormat(CultureInfo.InvariantCulture, "/Border [0 0 {0:0.###}] ", Pen.Width);
				if (Pen.Color != null)
				{
					double[] c = Pen.Color.GetColorValues();
					sb.Append("/C [");
					for (int i = 0; i < c.Length; i++)
					{
						sb.AppendFormat(CultureInfo.InvariantCulture, i == 0 ? "{0:0.####}" : " {0:0.####}", c[i]);
					}
					sb.Append("] ");
				}
			}
			sb.AppendFormat("/A {0} 0 R >>\nendobj\n", objectID + 1);
			writeStringToStream(stream, sb.ToString());

			actionOffset = stream.Position;
			counter++;
			writeStringToStream(stream, string.Format("{0} 0 obj\n<< /Type /Action {1} >>\nendobj\n", objectID + 1, Action()));
		}

		/// <summary>
		/// Writes the xref lines of the two objects written by pdf4net_symbol07.
		/// </summary>
		internal virtual void pdf4net_symbol03(Stream stream)
		{
			SaveXRef(stream);
			writeStringToStream(stream, string.Format("{0:0000000000} 00000 n \n", actionOffset));
		}
	}

	/// <summary>
	/// A link area that jumps to a page of the same document.
	/// </summary>
	public class PDFAreaDocLink : PDFLink
	{
		private PDFPage destinationPage;
		private float topDestination;

		public PDFAreaDocLink()
		{
		}

		public PDFAreaDocLink(PDFPage destinationPage, float topDestination, float left, float top, float width, float height, PDFPen borderPen)
			: base(left, top, width, height, borderPen)
		{
			this.destinationPage = destinationPage;
			this.topDestination = topDestination;
		}

		public PDFAreaDocLink(PDFPage destinationPage, float topDestination, RectangleF rect, PDFPen borderPen)
			: base(rect, borderPen)
		{
			this.destinationPage = destinationPage;
			this.topDestination = topDestination;
		}

		public PDFPage DestinationPage
		{
			get { return destinationPage; }
			set { destinationPage = value; }
		}

		public float TopDestination
		{
			get { return topDestination; }
			set { topDestination = value; }
		}

		/// <summary>
		/// GoTo action to the destination page, its top at TopDestination (measured from the top
		/// of that page in the canvas unit).
		/// </summary>
		internal override string Action()
		{
			double top = destinationPage.Height - ownerCanvas.LogicalUnit.ToPDFUnitY(topDestination);
			return string.Format(CultureInfo.InvariantCulture, "/S /GoTo\r/D [{0} 0 R /XYZ 0 {1:0.###} 0]", destinationPage.GraphicsContainerObject.ObjectID, top);
		}
	}
}
