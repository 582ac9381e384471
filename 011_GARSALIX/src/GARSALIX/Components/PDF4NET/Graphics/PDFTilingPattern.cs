using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Graphics
{
    /// <summary>
    /// Represents a Pdf tiling pattern that can be filled with various Pdf primitives.
    /// </summary>
    /// <remarks>
    /// Tiling patterns consist of a small graphical figure (a pattern cell) that is painted repeatedly
    /// to tile without gaps a region to be painted. If the correspondence between neighboring cells is
    /// only by an integer multiple of the horizontal and vertical spacing, the tiling is called regular
    /// tiling. This class supports only regular tiling so you cannot use neighboring cells to overlap 
    /// each other. It is important to remember that each tiling pattern designed using 
    /// 100x100 units will be used in conjunction with some shape to be filled; the tiling pattern's area 
    /// will cover the whole area of the shape.
    /// </remarks>
    public class PDFTilingPattern : PDFPattern
    {
        PDFBasicCanvas cnvs;
        /// <summary>
        /// Ctor. Creates new instance of the <see cref="PDFTilingPattern"/> class.
        /// </summary>
        public PDFTilingPattern()
        {
            PDFArray procArr = new PDFArray();
            procArr.Add(new PDFName("/PDF"));
            PDFDictionary resourcesDic = new PDFDictionary();
            resourcesDic.SetArray("/ProcSet", procArr);

            Guid g = Guid.NewGuid();
            string uid = g.ToString("N").ToUpper();

            GraphicsContainerObject.Dictionary.SetName("/Type", "/Pattern");
            GraphicsContainerObject.Dictionary.SetName("/Name", "/Pattern_" + uid);
            GraphicsContainerObject.Dictionary.SetInt("/PatternType", 1);
            GraphicsContainerObject.Dictionary.SetInt("/PaintType", 1); // colored
            GraphicsContainerObject.Dictionary.SetInt("/TilingType", 2);// dono't distort appearance
            GraphicsContainerObject.Dictionary.SetDouble("/XStep", 0);
            GraphicsContainerObject.Dictionary.SetDouble("/YStep", 0);
            GraphicsContainerObject.Dictionary.SetDictionary("/Resources", resourcesDic);
            double[] rect = new double[] { 0, 0, 0, 0 };
            PDFArray bboxArr = new PDFArray(rect);
            GraphicsContainerObject.Dictionary.SetArray("/BBox", bboxArr);
            CacheKey = "TP:" + Name;

            cnvs = new PDFBasicCanvas(this);
            // The canvas writes into the pattern object itself, so drawing becomes the pattern
            // cell's content stream.
            cnvs.RawStream = GraphicsContainerObject;

            cnvs.RawStream.InternalStream = new System.IO.MemoryStream();
        }

        /// <summary>
        /// Ctor. Creates new instance of the <see cref="PDFTilingPattern"/> class.
        /// </summary>
        /// <param name="rawFormXObject">Reference to internal <see cref="PDFCosObject"/>, that contains pattern.</param>
        internal PDFTilingPattern(PDFCosObject rawFormXObject)
            : base(rawFormXObject)
        {
            Guid g = Guid.NewGuid();
            string uid = g.ToString("N").ToUpper();

            GraphicsContainerObject.Dictionary.SetName("/Name", "/Pattern_" + uid);
            CacheKey = "TP:" + Name;

            cnvs = new PDFBasicCanvas(this);
            cnvs.RawStream = GraphicsContainerObject;
        }

        /// <summary>
        /// Gets or sets the width of this <see cref="PDFTilingPattern"/>.
        /// </summary>
        public double Width {
            get {
                PDFArray rect = this.GraphicsContainerObject.Dictionary.GetObject("/BBox") as PDFArray;
                double x1 = rect.doubleItem(0);
                double x2 = rect.doubleItem(2);
                return x2 - x1;
            }
            set {
                // Zero is rejected as well as negative values. The right edge is moved relative to
                // the left, so the left origin is kept.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("Width", "Width cannt be less than zero.");
                }

                PDFArray rect = this.GraphicsContainerObject.Dictionary.GetObject("/BBox") as PDFArray;
                double x1 = rect.doubleItem(0);
                rect[2] = new PDFNumber(x1 + value);
                cnvs.BoundingRectangle = rect.ToDoubleArray();
                DoWidthChanged();
            }
        }

        /// <summary>
        /// Gets or sets the height of this <see cref="PDFTilingPattern"/>.
        /// </summary>
        public double Height {
            get {
                PDFArray rect = this.GraphicsContainerObject.Dictionary.GetObject("/BBox") as PDFArray;
                double y1 = rect.doubleItem(1);
                double y2 = rect.doubleItem(3);
                return y2 - y1;
            }
            set {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("Height", "Height cannt be less than zero.");
                }

                PDFArray rect = this.GraphicsContainerObject.Dictionary.GetObject("/BBox") as PDFArray;
                double y1 = rect.doubleItem(1);
                rect[3] = new PDFNumber(y1 + value);
                cnvs.BoundingRectangle = rect.ToDoubleArray();
                DoHeightChanged();
            }
        }

        /// <summary>
        /// Gets or sets the horizontal spacing between this <see cref="PDFTilingPattern"/> objects.
        /// </summary>
        public double XStep {
            get {
                return this.GraphicsContainerObject.Dictionary.GetValue("/XStep", 0.0);
            }
            set {
                // Only zero is rejected; a negative step is accepted.
                if (value == 0)
                {
                    throw new ArgumentOutOfRangeException("XStep", "XStep cannot be equal to zero.");
                }
                this.GraphicsContainerObject.Dictionary.SetDouble("/XStep", value);
            }
        }

        /// <summary>
        /// Gets or sets the vertical spacing between this <see cref="PDFTilingPattern"/> objects.
        /// </summary>
        public double YStep {
            get {
                return this.GraphicsContainerObject.Dictionary.GetValue("/YStep", 0.0);
            }
            set {
                if (value == 0)
                {
                    throw new ArgumentOutOfRangeException("YStep", "YStep cannot be equal to zero.");
                }
                this.GraphicsContainerObject.Dictionary.SetDouble("/YStep", value);
            }
        }

        /// <summary>
        /// Gets <see cref="PDFBasicCanvas"/> object that can be used to draw on this <see cref="PDFTilingPattern"/>.
        /// </summary>
        public PDFBasicCanvas Canvas {
            get {
                return cnvs;
            }
        }

        /// <summary>
        /// Called from derived classes when Width property changed.
        /// </summary>
        internal virtual void DoWidthChanged()
        {
        }

        /// <summary>
        /// Called from derived classes when Height property changed.
        /// </summary>
        internal virtual void DoHeightChanged()
        {
        }

        /// <summary>
        /// <para>Transforms coordinates (changes viewport) of the pattern.</para>
        /// </summary>
        /// <param name="x">Offset X coordinate.</param>
        /// <param name="y">Y coordinate.</param>
        /// <param name="width">Width of the pattern after transformation.</param>
        /// <param name="height">Height of the pattern after transformation.</param>
        /// <returns>Transformed co-ordinates.</returns>
        internal override double[] ComputeCoordinates(double x, double y, double width, double height)
        {
            double moveX = 0;
            double moveY = 0;
            double posX = 0;
            double posY = 0;
            // The Y origin is flipped against the pattern height, e.g. height 10, y 2 and height
            // argument 3 give moveY 5 plus the box's lower edge.
            double[] BBox = this.GraphicsContainerObject.Dictionary.GetValue("/BBox", (PDFArray)null).ToDoubleArray();
            moveX = BBox[0] + x;
            moveY = Height - y - height + BBox[1];

            posX = moveX + Width;
            posY = moveY + Height;

            return new double[] { moveX, moveY, posX, posY };
        }
    }
}
