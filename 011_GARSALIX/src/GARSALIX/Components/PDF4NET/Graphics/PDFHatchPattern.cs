using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Graphics
{
    /// <summary>
    /// Represents hatch pattern, that can be used for painting primitives.
    /// </summary>
    /// <remarks>Hath pattern is a special case of tiling pattern with predefined 
    /// pattern cells that represent hatch patterns.</remarks>
    public class PDFHatchPattern : PDFTilingPattern
    {

        HatchType hatchType;
        PDFColor backColor;
        PDFColor foreColor;

        /// <summary>
        /// Ctor. Creates new instance of the <see cref="PDFHatchPattern"/> class.
        /// </summary>
        /// <param name="hatchType">Type of hatch pattern.</param>
        public PDFHatchPattern(HatchType hatchType)
        {
            // Each size setter triggers RenderPattern through the overrides, so the cell is
            // redrawn several times during construction; foreColor is still null then, so only the
            // last call draws lines.
            this.Width = 5;
            this.Height = 5;
            this.XStep = 5;
            this.YStep = 5;
            this.hatchType = hatchType;
            this.foreColor = new PDFRgbColor(0, 0, 0);
            RenderPattern();
        }

        /// <summary>
        /// Gets or sets the type of hatch pattern.
        /// </summary>
        public HatchType HatchType {
            get {
                return hatchType;
            }
            set {
                if (hatchType != value)
                {
                    hatchType = value;
                    RenderPattern();
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the back side.
        /// </summary>
        public PDFColor BackColor {
            get {
                return backColor;
            }
            set {
                backColor = value;
                RenderPattern();
            }
        }

        /// <summary>
        /// Gets or sets the color of the foreground side.
        /// </summary>
        public PDFColor ForeColor {
            get {
                return foreColor;
            }
            set {
                foreColor = value;
                RenderPattern();
            }
        }

        /// <summary>
        /// Called when width changed.
        /// </summary>
        internal override void DoWidthChanged()
        {
            RenderPattern();
        }

        /// <summary>
        /// Called when height changed.
        /// </summary>
        internal override void DoHeightChanged()
        {
            RenderPattern();
        }

        private void RenderPattern()
        {
            // Everything is redrawn from scratch each time so that colour, type or size changes
            // replace the old cell content instead of adding to it.
            this.Canvas.Clear();
            PDFArray bboxArr = this.GraphicsContainerObject.Dictionary.GetValue("/BBox", (PDFArray)null);
            this.Canvas.BoundingRectangle = bboxArr.ToDoubleArray();

            if (backColor != null)
            {
                PDFBrush brush = new PDFBrush(backColor);
                // The back colour fills the whole cell before the lines are drawn over it; null
                // leaves it transparent.
                this.Canvas.DrawRectangle(null, brush, 0, 0, Width, Height, 0);
            }

            if (foreColor != null)
            {
                PDFPen pen = new PDFPen(foreColor, 0.5);
                switch (hatchType)
                {
                    case HatchType.BackwardDiagonal:
                        // Extra lines reach past the cell so diagonals continue across tile edges
                        // once clipped to the box, with no gaps at the corners.
                        this.Canvas.DrawLine(pen, 0, Height, Width, 0);
                        this.Canvas.DrawLine(pen, -Width, Height, Width, -Height);
                        this.Canvas.DrawLine(pen, 0, 2 * Height, 2 * Width, 0);
                        break;
                    case HatchType.ForwardDiagonal:
                        this.Canvas.DrawLine(pen, 0, 0, Width, Height);
                        this.Canvas.DrawLine(pen, 0, -Height, 2 * Width, Height);
                        this.Canvas.DrawLine(pen, -Width, 0, Width, 2 * Height);
                        break;
                    case HatchType.Cross:
                        this.Canvas.DrawLine(pen, Width / 2, 0, Width / 2, Height);
                        this.Canvas.DrawLine(pen, 0, Height / 2, Width, Height / 2);
                        break;
                    case HatchType.DiagonalCross:
                        this.Canvas.DrawLine(pen, 0, 0, Width, Height);
                        this.Canvas.DrawLine(pen, 0, Height, Width, 0);
                        break;
                    case HatchType.Vertical:
                        this.Canvas.DrawLine(pen, Width / 2, 0, Width / 2, Height);
                        break;
                    case HatchType.Horizontal:
                        this.Canvas.DrawLine(pen, 0, Height / 2, Width, Height / 2);
                        break;
                    // Unknown hatch types draw the horizontal line.
                    default:
                        this.Canvas.DrawLine(pen, 0, Height / 2, Width, Height / 2);
                        break;
                }
            }
        }
    }
}
