/*
 * Wraps a form XObject stream whose dictionary holds its type, a generated name, a bounding box
 * and resources, and pairs it with a PDFBasicCanvas that writes into the same stream. Each
 * constructor gives /Name a fresh value built from a new GUID, then sets /Src to "XO:" plus that
 * name. Width and Height are derived from /BBox; their setters move only the upper-right corner
 * and pass the new box to the canvas. ComputeCoordinates maps a canvas position into the form's
 * space using the box.
 */
namespace GARSALIX.Components.PDF4NET.Graphics.Shapes
{
    using System;
    using System.Collections.Generic;
    using GARSALIX.Components.PDF4NET.Cos;
    using GARSALIX.Components.PDF4NET.PDFFile;

    /// <summary>
    /// Represents a form XObject into a PDF document.
    /// </summary>
    public class PDFFormXObject : PDFGraphicsContainer
    {

        #region Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="PDFFormXObject"/> class.
        /// </summary>
        public PDFFormXObject()
            : base(new PDFCosObject())
        {
            Guid g = Guid.NewGuid();
            // The "N" format gives 32 hex digits with no hyphens; after uppercasing, the result
            // makes /Name differ for each new instance.
            string id = g.ToString("N").ToUpper();
            this.GraphicsContainerObject.Dictionary.SetValue("/Type", "/XObject");
            this.GraphicsContainerObject.Dictionary.SetValue("/Subtype", "/Form");
            this.GraphicsContainerObject.Dictionary.SetValue("/Name", "/Form_" + id);
            // The default box is a 1 by 1 square at the origin; the Width and Height setters
            // enlarge it.
            this.GraphicsContainerObject.Dictionary.SetValue("/BBox", new PDFArray(new double[] { 0, 0, 1, 1 }));
            PDFArray procSet = new PDFArray();
            procSet.Add(new PDFName("/PDF"));
            procSet.Add(new PDFName("/Text"));
            procSet.Add(new PDFName("/ImageB"));
            procSet.Add(new PDFName("/ImageC"));
            PDFDictionary resources = new PDFDictionary();
            resources["/ProcSet"] = procSet;
            this.GraphicsContainerObject.Dictionary["/Resources"] = resources;

            // Must come after /Name is set, because CacheKey is built from Name.
            this.CacheKey = "XO:" + this.Name;

            this.canvas = new PDFBasicCanvas(this);
            this.canvas.RawStream = this.GraphicsContainerObject;
            // Only a new form gets an empty memory stream; the other constructors keep the content
            // already in the wrapped object.
            this.canvas.RawStream.InternalStream = new System.IO.MemoryStream();
        }

        /// <summary>
        /// Creates a new instance of the <see cref="PDFFormXObject"/> class.
        /// </summary>
        /// <param name="importedContent">The XObject to create instance of.</param>
        public PDFFormXObject(PDFImportedContent importedContent)
            : base(importedContent.GraphicsContainerObject)
        {
            Guid g = Guid.NewGuid();
            string id = g.ToString("N").ToUpper();
            // An imported object keeps its own /Type, /BBox and resources; only /Subtype and /Name
            // are overwritten.
            this.GraphicsContainerObject.Dictionary.SetValue("/Subtype", "/Form");
            this.GraphicsContainerObject.Dictionary.SetValue("/Name", "/Form_" + id);

            this.CacheKey = "XO:" + this.Name;

            this.canvas = new PDFBasicCanvas(this);
            this.canvas.RawStream = this.GraphicsContainerObject;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="PDFFormXObject"/> class from an existing XObject.
        /// </summary>
        /// <param name="rawFormXObject">The XObject represented as Cos object.</param>
        internal PDFFormXObject(PDFCosObject rawFormXObject)
            : base(rawFormXObject)
        {
            Guid g = Guid.NewGuid();
            string id = g.ToString("N").ToUpper();
            // As with imported content, only /Subtype and /Name are overwritten, which renames an
            // existing form each time it is wrapped.
            this.GraphicsContainerObject.Dictionary.SetValue("/Subtype", "/Form");
            this.GraphicsContainerObject.Dictionary.SetValue("/Name", "/Form_" + id);

            this.CacheKey = "XO:" + this.Name;

            this.canvas = new PDFBasicCanvas(this);
            this.canvas.RawStream = this.GraphicsContainerObject;
        }

        #endregion

        #region Properties

        internal string CacheKey                    // Used for object caching
        {
            get
            {
                // Returns an empty string when /Src is absent.
                return this.GraphicsContainerObject.Dictionary.GetValue("/Src", "");
            }

            set
            {
                this.GraphicsContainerObject.Dictionary.SetString("/Src", value);
            }
        }

        internal string Name                        // This is needed for processing
        {
            get
            {
                return this.GraphicsContainerObject.Dictionary.GetValue("/Name", "");
            }
        }

        public PDFDictionary Dictionary
        {
            get
            {
                return this.GraphicsContainerObject.Dictionary;
            }
        }

        public double Width
        {
            get
            {
                // Width is urx minus llx; for example, a /BBox of [10 20 110 70] gives 100.
                PDFArray BoundingBoxArray = this.GraphicsContainerObject.Dictionary.GetObject("/BBox") as PDFArray;
                double start = BoundingBoxArray.doubleItem(0);
                double end = BoundingBoxArray.doubleItem(2);

                return end - start;
            }

            set
            {
                // Only positive values are accepted; zero throws as well as negative values.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("Width", "Width cannt be less than zero.");
                }

                PDFArray BoundingBoxArray = this.GraphicsContainerObject.Dictionary.GetObject("/BBox") as PDFArray;
                double start = BoundingBoxArray.doubleItem(0);
                // Keeps llx and sets urx to llx plus the value; for example, [10 20 110 70] with a
                // value of 50 becomes [10 20 60 70].
                BoundingBoxArray[2] = new PDFNumber(start + value);
                // The canvas receives the updated box so its drawing area matches the new size.
                this.canvas.BoundingRectangle = BoundingBoxArray.ToDoubleArray();
            }
        }

        public double Height
        {
            get
            {
                // Height is ury minus lly; the box [10 20 110 70] gives 50.
                PDFArray boundingBoxArray = this.GraphicsContainerObject.Dictionary.GetObject("/BBox") as PDFArray;
                double start = boundingBoxArray.doubleItem(1);
                double end = boundingBoxArray.doubleItem(3);

                return end - start;
            }

            set
            {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("Height", "Height cannt be less than zero.");
                }

                PDFArray boundingBoxArray = this.GraphicsContainerObject.Dictionary.GetObject("/BBox") as PDFArray;
                double start = boundingBoxArray.doubleItem(1);
                // Keeps lly and sets ury to lly plus the value.
                boundingBoxArray[3] = new PDFNumber(start + value);
                this.canvas.BoundingRectangle = boundingBoxArray.ToDoubleArray();
            }
        }

        private PDFBasicCanvas canvas;

        public PDFBasicCanvas Canvas
        {
            get
            {
                return this.canvas;
            }
        }

        #endregion

        internal override double[] ComputeCoordinates(double xPos, double yPos, double shapeW, double shapeH)
        {
            double left = 0;
            double top = 0;
            double right = 0;
            double bottom = 0;

            double[] bounds = this.GraphicsContainerObject.Dictionary.GetValue("/BBox", (PDFArray)null).ToDoubleArray();
            left = bounds[0] + xPos;
            // Flips the Y axis, because yPos is measured down from the top. For example, with
            // /BBox [0 0 200 100], xPos 10, yPos 20 and shapeH 30, the result is left 10, top 50,
            // right 210 and bottom 150. Right and bottom add the form's own Width and Height, not
            // the shape size.
            top = Height - yPos - shapeH + bounds[1];
            right = left + Width;
            bottom = top + Height;

            return new double[] { left, top, right, bottom };
        }
    }
}
