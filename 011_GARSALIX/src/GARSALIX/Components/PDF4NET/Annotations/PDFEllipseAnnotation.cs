/*
 * Creates ellipse markup annotations by reusing PDFSCAnnotation's border and color handling. It
 * overwrites the /Square subtype that the base constructor writes with /Circle and then builds the
 * appearance. A loaded annotation only records its type.
 */
using System;

namespace GARSALIX.Components.PDF4NET.Annotations
{
    public class PDFEllipseAnnotation : PDFSCAnnotation
    {
        public PDFEllipseAnnotation()
            : base()
        {
            RawAnnotation.SetName("/Subtype", "/Circle");
            annotationType = PDFAnnotationType.Ellipse;

            UpdateAppearance();
        }

        public PDFEllipseAnnotation(String author, String contents)
            : this()
        {
            Author = author;
            Contents = contents;
        }

        internal PDFEllipseAnnotation(Cos.PDFCosObject rawAnnotation)
            : base(rawAnnotation)
        {
            annotationType = PDFAnnotationType.Ellipse;
        }
    }
}
