/*
 * Base for text-markup annotations whose marked region is described by /QuadPoints. Setting the
 * rectangle or transforming a line derives a single quadrilateral and stores it, and each
 * /QuadPoints write redraws the appearance. The markup kind is read back from /Subtype.
 */
namespace GARSALIX.Components.PDF4NET.Annotations {
    using GARSALIX.Components.PDF4NET.Cos;
    using System;

    public class PDFTextMarkupAnnotation : PDFBaseMarkupAnnotation {
        protected PDFTextMarkupAnnotation() {
        }

        internal PDFTextMarkupAnnotation(PDFCosObject rawAnnotation)
            : base(rawAnnotation) {
            // Loaded annotations are tagged Highlight here; PDFHighlightAnnotation sets the same
            // type again in its own constructor.
            this.annotationType = PDFAnnotationType.Highlight;
        }

        public virtual PDFTextMarkupType MarkupType {
            get {
                string str;
                PDFTextMarkupType type = PDFTextMarkupType.Highlight;
                // The subtype name without its leading slash is parsed case-insensitively, so
                // /Highlight gives Highlight. A missing subtype, or a name the enum lacks, yields
                // Highlight.
                string name = base.RawAnnotation.GetValue("/Subtype", "");
                if (name.Length > 0) {
                    str = name.Substring(1);
                    try {
                        return (PDFTextMarkupType) Enum.Parse(typeof(PDFTextMarkupType), str, true);
                    } catch {
                    }
                }
                return type;
            }
        }

        public override PDFRectangle PDFRectangle {
            get {
                return base.PDFRectangle;
            }
            set {
                base.PDFRectangle = value;
                // The quadrilateral lists upper-left, upper-right, lower-left and lower-right
                // corners: rectangle (10, 20)–(110, 40) gives [10 40 110 40 10 20 110 20].
                this.QuadPoints = new double[] { value.LLX, value.URY, value.URX, value.URY, value.LLX, value.LLY, value.URX, value.LLY };
            }
        }

        public double[] QuadPoints {
            get {
                double[] array = null;
                PDFArray quadPoints = base.RawAnnotation.GetValue("/QuadPoints", (PDFArray)null);
                if (quadPoints != null) {
                    array = quadPoints.ToDoubleArray();
                }
                return array;
            }
            set {
                // Null removes /QuadPoints; in both cases the appearance is redrawn.
                if (value == null) {
                    base.RawAnnotation.RemoveObject("/QuadPoints");
                } else {
                    base.RawAnnotation.SetArray("/QuadPoints", new PDFArray(value));
                }
                this.UpdateAppearance();
            }
        }

        internal override void TransformLine(double[] rectVertices, double[] points, PDFRotationMode rotation, int rotationAxis) {
            // points holds two corners as x1 y1 x2 y2. They become one quadrilateral with
            // points[3] as top and points[1] as bottom, in the same corner order as the rectangle
            // setter; rectVertices, rotation and rotationAxis are not used.
            double[] numArray = new double[] { points[0], points[3], points[2], points[3], points[0], points[1], points[2], points[1] };
            this.QuadPoints = numArray;
        }

        internal override void RectangleModified(double borderWidth, double margin) {
        }
    }
}
