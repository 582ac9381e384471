namespace GARSALIX.Components.PDF4NET.Annotations
{
    using System.Collections.Generic;

    using GARSALIX.Components.PDF4NET.Cos;
    using GARSALIX.Components.PDF4NET.Graphics.Shapes;

    /// <summary>
    /// Represents an appearance of a <see cref="PDFAnnotation"/> on a page.
    /// </summary>
    public class PDFAnnotationAppearance : PDFFormXObject
    {
        #region Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="PDFAnnotationAppearance"/> class
        /// </summary>
        public PDFAnnotationAppearance()
            : base()
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="PDFAnnotationAppearance"/> class with the specified underlying object.
        /// </summary>
        /// <param name="rawAppearance">Cos object representing the appearance of an annotation.</param>
        internal PDFAnnotationAppearance(PDFCosObject rawAppearance)
            : base(rawAppearance)
        {
        }

        #endregion

        internal virtual PDFRotationMode Rotation
        {
            get
            {
                // The getter always reports 0 degrees, whatever matrix was set before.
                return PDFRotationMode.Rotate0Degrees;
            }

            set
            {
                // The matrix shifts the bbox origin to 0,0 and rotates it; for example bBox
                // 0,0,50,20 at 90 degrees gives 0,1,-1,0,20,0.
                double[] bBox = this.GraphicsContainerObject.Dictionary.GetValue("/BBox", (PDFArray)null).ToDoubleArray();

                double[] matrix = null;
                switch (value)
                {
                    case PDFRotationMode.Rotate0Degrees:
                        matrix = new double[] { 1, 0, 0, 1, 
                                            -bBox[0], -bBox[1] };
                        break;
                    case PDFRotationMode.Rotate90Degrees:
                        matrix = new double[] { 0, 1, -1, 0, 
                                            bBox[3], -bBox[0] };
                        break;
                    case PDFRotationMode.Rotate180Degrees:
                        matrix = new double[] { -1, 0, 0, -1, 
                                            bBox[2], bBox[3] };
                        break;
                    case PDFRotationMode.Rotate270Degrees:
                        matrix = new double[] { 0, -1, 1, 0,
                                            -bBox[1], bBox[2] };
                        break;
                }

                this.GraphicsContainerObject.Dictionary.SetValue("/Matrix", new PDFArray(matrix));
            }
        }
    }
}
