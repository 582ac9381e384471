/*
 * Represents an ink annotation made of freehand strokes. The points collection is the editable
 * model: each change event rebuilds the dictionary's /InkList from it, one number array per
 * stroke. The optional border maps to /BS.
 */
namespace GARSALIX.Components.PDF4NET.Annotations {
    using GARSALIX.Components.PDF4NET;
    using GARSALIX.Components.PDF4NET.Cos;
    using GARSALIX.Components.PDF4NET.Graphics;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    public class PDFInkAnnotation : PDFBaseMarkupAnnotation {
        private PDFPointsCollection points;
        private PDFAnnotationBorder border;

        /// <summary>
        /// New annotations start red, with a default border and an empty /InkList.
        /// </summary>
        public PDFInkAnnotation() {
            base.RawAnnotation.SetName("/Subtype", "/Ink");
            base.RawAnnotation.SetArray("/InkList", new PDFArray());
            this.Border = new PDFAnnotationBorder();
            this.Color = new PDFRgbColor((byte)0xff, (byte)0, (byte)0);
            this.annotationType = PDFAnnotationType.Ink;
            this.points = new PDFPointsCollection(this);
            // The change handler rewrites /InkList whenever the strokes are edited.
            this.points.CollectionChanged += new EventHandler(this.OnPointsCollectionChanged);
            this.UpdateAppearance();
        }

        internal PDFInkAnnotation(PDFCosObject rawAnnotation)
            : base(rawAnnotation) {
            // A Border object is created only when /BS exists, so a loaded annotation without one
            // has a null Border.
            PDFDictionary borderStyle = base.RawAnnotation.GetValue("/BS", (PDFDictionary)null);
            if (borderStyle != null) {
                this.border = new PDFAnnotationBorder(borderStyle);
            }
            this.points = new PDFPointsCollection(this);
            PDFArray inkList = base.RawAnnotation.GetValue("/InkList", (PDFArray)null);
            if (inkList != null) {
                // Strokes are loaded before the change handler is attached, so loading them does
                // not rewrite /InkList.
                for (int i = 0; i < inkList.Length; i++) {
                    double[] numArray = inkList.arrayItem(i).ToDoubleArray();
                    this.points.Add(numArray);
                }
            }
            this.points.CollectionChanged += new EventHandler(this.OnPointsCollectionChanged);
            this.annotationType = PDFAnnotationType.Ink;
        }

        public PDFPointsCollection Points {
            get {
                return this.points;
            }
        }

        public PDFAnnotationBorder Border {
            get {
                return this.border;
            }
            set {
                // Assigning the same instance does nothing. A new border replaces /BS with its raw
                // dictionary, null removes /BS, and both are followed by a redraw.
                if (!object.ReferenceEquals(value, this.border)) {
                    this.border = value;
                    if (this.border != null) {
                        base.RawAnnotation.SetDictionary("/BS", this.border.RawBorder);
                    } else {
                        base.RawAnnotation.RemoveObject("/BS");
                    }
                    this.UpdateAppearance();
                }
            }
        }

        /// <summary>
        /// Rebuilds /InkList wholesale from the collection, so after each change its strokes and
        /// their order mirror Points.
        /// </summary>
        private void OnPointsCollectionChanged(object sender, EventArgs e) {
            PDFArray inkList = new PDFArray();
            for (int i = 0; i < this.points.Count; i++) {
                PDFArray stroke = new PDFArray(this.points[i]);
                inkList.Add(stroke);
            }
            base.RawAnnotation.SetArray("/InkList", inkList);
        }
    }
}
