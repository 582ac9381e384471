/*
 * Creates highlight text-markup annotations. A new one gets subtype /Highlight, a yellow color and
 * an initial appearance, optionally with an author and contents; one loaded from an existing
 * dictionary only records its type.
 */
namespace GARSALIX.Components.PDF4NET.Annotations {
    using GARSALIX.Components.PDF4NET;
    using GARSALIX.Components.PDF4NET.Cos;
    using GARSALIX.Components.PDF4NET.Graphics;
    using System.Drawing;
    using System.Drawing.Imaging;

    public class PDFHighlightAnnotation : PDFTextMarkupAnnotation {
        public PDFHighlightAnnotation() {
            base.RawAnnotation.SetName("/Subtype", "/Highlight");
            this.Color = new PDFRgbColor((byte)0xff, (byte)0xff, (byte)0);
            this.annotationType = PDFAnnotationType.Highlight;
            this.UpdateAppearance();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so subtype and color are set before the author
        /// and contents.
        /// </summary>
        public PDFHighlightAnnotation(string author, string contents)
            : this() {
            this.Author = author;
            this.Contents = contents;
        }

        internal PDFHighlightAnnotation(PDFCosObject rawAnnotation)
            : base(rawAnnotation) {
            this.annotationType = PDFAnnotationType.Highlight;
        }
    }
}
