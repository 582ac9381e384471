using System;
using System.IO;

namespace GARSALIX.Components.PDF4NET.Graphics
{
    /// <summary>
    /// Represents a PDF graphic state. This shortended state is used to keep track of changes in the PDF content stream.
    /// </summary>
    internal class PDFGraphicsState
    {
        /// <summary>
        /// Indicates whether X axis has been adjusted to be left to right
        /// </summary>
        private GARSALIX.Components.PDF4NET.XAxisDirection xAxisDirection;
        /// <summary>
        /// Indicates whether Y axis has been adjusted to be bottom to top
        /// </summary>
        private GARSALIX.Components.PDF4NET.YAxisDirection yAxisDirection;
        /// <summary>
        /// Indicates the scale factor for X axis
        /// </summary>
        private double scaleX;
        /// <summary>
        /// Indicates the scale factor for Y axis
        /// </summary>
        private double scaleY;
        /// <summary>
        /// the the current stroking color.
        /// </summary>
        private GARSALIX.Components.PDF4NET.Graphics.PDFColor strokeColor;
        /// <summary>
        /// the the current brush color.
        /// </summary>
        private GARSALIX.Components.PDF4NET.Graphics.PDFColor fillColor;
        /// <summary>
        /// The thickness of the line, during stroking operations. This state variables of stroking changes are accumulated, in order to ensure minimum ammount of PDF operators and operands.
        /// </summary>
        private double lineWidth;
        /// <summary>
        /// the line cap style of the stroking operations.
        /// </summary>
        private GARSALIX.Components.PDF4NET.Graphics.LineCap lineCap;
        /// <summary>
        /// the line join style of the stroking operations.
        /// </summary>
        private GARSALIX.Components.PDF4NET.Graphics.LineJoin lineJoin;
        /// <summary>
        /// the style of the dash pattern of the stroking operations.
        /// </summary>
        private GARSALIX.Components.PDF4NET.Graphics.DashStyle dashStyle;
        /// <summary>
        /// the offset (in amount of points), of the dash pattern of the stroking operations.
        /// </summary>
        private double dashOffset;
        /// <summary>
        /// the dash pattern of the stroking operations.
        /// </summary>
        private double[] dashPattern;
        /// <summary>
        /// Initializes a new instance of the PDFGraphicsState class.
        /// </summary>
        internal PDFGraphicsState()
        {
            // The initial values are deliberately unlikely to match a real pen. For example, a
            // line width of 0.01214312321423 means the first Apply almost always writes a width. A
            // Custom dash style likewise makes any named style write its dash array.
            strokeColor = new GARSALIX.Components.PDF4NET.Graphics.PDFGrayColor();
            fillColor = new GARSALIX.Components.PDF4NET.Graphics.PDFGrayColor();
            lineWidth = 0.01214312321423D;
            lineCap = GARSALIX.Components.PDF4NET.Graphics.LineCap.Flat;
            lineJoin = GARSALIX.Components.PDF4NET.Graphics.LineJoin.Miter;
            dashStyle = GARSALIX.Components.PDF4NET.Graphics.DashStyle.Custom;
            dashOffset = 0D;
            dashPattern = null;
            scaleX = scaleY = 1D;
            xAxisDirection = GARSALIX.Components.PDF4NET.XAxisDirection.LeftToRight;
            yAxisDirection = GARSALIX.Components.PDF4NET.YAxisDirection.TopToBottom;
        }
        /// <summary>
        /// Initializes a new instance of the PDFGraphicsState class, using values from the specified state object as an prototype.
        /// </summary>
        /// <param name="source">the source PDFGraphicsState prototype</param>
        internal PDFGraphicsState(PDFGraphicsState source)
        {
            // The colors and the dash array are cloned, so a saved state is not changed by later
            // changes to the live one.
            this.strokeColor = (GARSALIX.Components.PDF4NET.Graphics.PDFColor)source.StrokeColor.Clone();
            this.fillColor = (GARSALIX.Components.PDF4NET.Graphics.PDFColor)source.FillColor.Clone();
            this.lineWidth = source.LineWidth;
            this.lineCap = source.LineCap;
            this.lineJoin = source.LineJoin;
            this.dashStyle = source.DashStyle;
            this.dashOffset = source.DashOffset;
            if (source.DashPattern != null)
            {
                this.dashPattern = (double[])source.DashPattern.Clone();
            }
            this.scaleX = source.ScaleX;
            this.scaleY = source.ScaleY;
            this.xAxisDirection = source.XAxisDirection;
            this.yAxisDirection = source.YAxisDirection;
        }
        /// <summary>
        /// Indicates whether X axis has been adjusted to be left to right.
        /// </summary>
        internal GARSALIX.Components.PDF4NET.XAxisDirection XAxisDirection
        {
            get
            {
                return xAxisDirection;
            }
            set
            {
                xAxisDirection = value;
            }
        }
        /// <summary>
        /// Indicates whether Y axis has been adjusted to be bottom to top.
        /// </summary>
        internal GARSALIX.Components.PDF4NET.YAxisDirection YAxisDirection
        {
            get
            {
                return yAxisDirection;
            }
            set
            {
                yAxisDirection = value;
            }
        }
        /// <summary>
        /// Indicates the scale factor for X axis.
        /// </summary>
        internal double ScaleX
        {
            get
            {
                return scaleX;
            }
            set
            {
                scaleX = value;
            }
        }
        /// <summary>
        /// Indicates the scale factor for Y axis.
        /// </summary>
        internal double ScaleY
        {
            get
            {
                return scaleY;
            }
            set
            {
                scaleY = value;
            }
        }
        /// <summary>
        /// Gets or sets the the current stroking color.
        /// </summary>
        internal GARSALIX.Components.PDF4NET.Graphics.PDFColor StrokeColor
        {
            get
            {
                return strokeColor;
            }
            set
            {
                strokeColor = value;
            }
        }
        /// <summary>
        /// Gets or sets the the current brush color.
        /// </summary>
        internal GARSALIX.Components.PDF4NET.Graphics.PDFColor FillColor
        {
            get
            {
                return fillColor;
            }
            set
            {
                fillColor = value;
            }
        }
        /// <summary>
        /// Gets or sets the thickness of the line, during stroking operations. This state variables of stroking changes are accumulated, in order to ensure minimum ammount of PDF operators and operands.
        /// </summary>
        internal double LineWidth
        {
            get
            {
                return lineWidth;
            }
            set
            {
                lineWidth = value;
            }
        }
        /// <summary>
        /// Gets or sets the line cap style of the stroking operations.
        /// </summary>
        internal GARSALIX.Components.PDF4NET.Graphics.LineCap LineCap
        {
            get
            {
                return lineCap;
            }
            set
            {
                lineCap = value;
            }
        }
        /// <summary>
        /// Gets or sets the line join style of the stroking operations.
        /// </summary>
        internal GARSALIX.Components.PDF4NET.Graphics.LineJoin LineJoin
        {
            get
            {
                return lineJoin;
            }
            set
            {
                lineJoin = value;
            }
        }
        /// <summary>
        /// Gets or sets the style of the dash pattern of the stroking operations.
        /// </summary>
        internal GARSALIX.Components.PDF4NET.Graphics.DashStyle DashStyle
        {
            get
            {
                return dashStyle;
            }
            set
            {
                dashStyle = value;
            }
        }
        /// <summary>
        /// Gets or sets the offset (in amount of points), of the dash pattern of the stroking operations.
        /// </summary>
        internal double DashOffset
        {
            get
            {
                return dashOffset;
            }
            set
            {
                dashOffset = value;
            }
        }
        /// <summary>
        /// Gets or sets the dash pattern of the stroking operations.
        /// </summary>
        internal double[] DashPattern
        {
            get
            {
                return dashPattern;
            }
            set
            {
                dashPattern = value;
            }
        }
        /// <summary>
        /// Construts the PDF stroking operators and operands for the specified PDFPen, using this instance tracking capabilities.
        /// </summary>
        /// <param name="stream">the content stream the operators are written to</param>
        /// <param name="pen">the PDFPen for which we want to construct the PDF stroking operators</param>
        /// <param name="container">the graphics container that holds the color space resources</param>
        internal void Apply(MemoryStream stream, GARSALIX.Components.PDF4NET.Graphics.PDFPen pen, GARSALIX.Components.PDF4NET.PDFGraphicsContainer container)
        {
            // A null pen or color writes nothing and leaves the tracked state as it was.
            if (pen == null || pen.Color == null)
            {
                return;
            }

            string colorSpaceName = null;
            // The color space is registered in the container's resources before any comparison.
            // When the container returns a resource name, the color space uses that name from then
            // on.
            pen.Color.ColorSpace.RawColorSpace = container.RetrieveCachedColorSpace(pen.Color.ColorSpace, out colorSpaceName);
            if (colorSpaceName != null)
            {
                pen.Color.ColorSpace.Name = colorSpaceName;
            }

            if (!pen.Color.Equals(this.StrokeColor))
            {
                // The color space operator is only written when the space changes. The color value
                // itself is written after that, whenever the color differs.
                if (!pen.Color.ColorSpace.Equals(this.StrokeColor.ColorSpace))
                {
                    PdfContent.ContentOperatorWriter.SetStrokingColorSpace(stream, pen.Color);
                }

                // A clone is stored so that later edits to the pen's color still show up as a
                // change.
                strokeColor = (PDFColor)pen.Color.Clone();
                PdfContent.ContentOperatorWriter.SetStrokingColor(stream, this.StrokeColor);
            }
            if (pen.Width != this.LineWidth)
            {
                lineWidth = pen.Width;
                PdfContent.ContentOperatorWriter.SetLineWidth(stream, this.LineWidth);
            }
            if (pen.LineCap != this.LineCap)
            {
                lineCap = pen.LineCap;
                PdfContent.ContentOperatorWriter.SetLineCap(stream, this.LineCap);
            }
            if (pen.LineJoin != this.LineJoin)
            {
                lineJoin = pen.LineJoin;
                PdfContent.ContentOperatorWriter.SetLineJoin(stream, this.LineJoin);
            }
            if (pen.DashStyle != this.DashStyle)
            {
                dashStyle = pen.DashStyle;
                double[] dashArray = null;
                // The named styles map to fixed unit arrays; for example, DashDot gives [3 3 1 3].
                // Custom leaves the array null, and the following block then writes the pen's own
                // pattern.
                switch (this.DashStyle)
                {
                    case GARSALIX.Components.PDF4NET.Graphics.DashStyle.Dash:
                        {
                            dashArray = new double[] { 0x3 };
                            break;
                        }
                    case GARSALIX.Components.PDF4NET.Graphics.DashStyle.DashDot:
                        {
                            dashArray = new double[] { 0x3, 0x3, 0x1, 0x3 };
                            break;
                        }
                    case GARSALIX.Components.PDF4NET.Graphics.DashStyle.DashDotDot:
                        {
                            dashArray = new double[] { 0x3, 0x3, 0x1, 0x3, 0x1, 0x3 };
                            break;
                        }
                    case GARSALIX.Components.PDF4NET.Graphics.DashStyle.Dot:
                        {
                            dashArray = new double[] { 0x1 };
                            break;
                        }
                    case GARSALIX.Components.PDF4NET.Graphics.DashStyle.Solid:
                        {
                            dashArray = new double[] { };
                            break;
                        }
                }

                PdfContent.ContentOperatorWriter.SetDashPattern(stream, dashArray, 0x0);

            }
            // The arrays are compared by reference. Because the tracker keeps its own clone, a
            // non-null pattern never matches and is rewritten on every call.
            if (pen.DashOffset != this.DashOffset || pen.DashPattern != this.DashPattern)
            {
                dashOffset = pen.DashOffset;
                dashPattern = (pen.DashPattern != null) ? (double[])pen.DashPattern.Clone() : null;

                PdfContent.ContentOperatorWriter.SetDashPattern(stream, this.DashPattern, this.DashOffset);

            }

        }
        /// <summary>
        /// Construts the PDF nonstroking operators and operands for the specified PDFBrush, using this instance tracking capabilities.
        /// </summary>
        /// <param name="stream">the content stream the operators are written to</param>
        /// <param name="brush">the PDFBrush for which we want to construct the PDF nonstroking operators</param>
        /// <param name="container">the graphics container that holds the color space resources</param>
        internal void Apply(MemoryStream stream, GARSALIX.Components.PDF4NET.Graphics.PDFBrush brush, GARSALIX.Components.PDF4NET.PDFGraphicsContainer container)
        {
            if (brush == null || brush.Color == null)
            {
                return;
            }

            string colorSpaceName = null;
            brush.Color.ColorSpace.RawColorSpace = container.RetrieveCachedColorSpace(brush.Color.ColorSpace, out colorSpaceName);
            if (colorSpaceName != null)
            {
                brush.Color.ColorSpace.Name = colorSpaceName;
            }


            if (!brush.Color.Equals(this.FillColor))
            {
                // This compares a color space with its Type, unlike the stroke branch, which
                // compares two color spaces.
                if (!brush.Color.ColorSpace.Equals(this.FillColor.ColorSpace.Type))
                {
                    PdfContent.ContentOperatorWriter.SetNonStrokingColorSpace(stream, brush.Color);
                }
                // Only the color is tracked for fills; brushes have no width or dash state to
                // compare.
                fillColor = (PDFColor)brush.Color.Clone();
                PdfContent.ContentOperatorWriter.SetNonStrokingColor(stream, this.FillColor);

            }
        }

    }
}
