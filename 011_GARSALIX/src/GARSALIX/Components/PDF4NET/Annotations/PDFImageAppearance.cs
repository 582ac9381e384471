/*
 * Builds an annotation appearance that shows a bitmap stretched over a form of the image's size,
 * and sets the form's /Matrix to rotate that form in 90-degree steps.
 */
namespace GARSALIX.Components.PDF4NET.Annotations {
    using GARSALIX.Components.PDF4NET;
    using GARSALIX.Components.PDF4NET.Cos;
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;

    public class PDFImageAppearance : PDFAnnotationAppearance {
        /// <summary>
        /// Width and height are taken from the bitmap's pixel size, one unit per pixel.
        /// </summary>
        public PDFImageAppearance(Bitmap image) {
            if (image == null) {
                throw new ArgumentNullException("image", "image cannot be null.");
            }
            base.Width = image.Width;
            base.Height = image.Height;
            base.Canvas.DrawImage(image, 0.0, 0.0, base.Width, base.Height);
        }

        /// <summary>
        /// The matrix is derived from /BBox [llx lly urx ury] so the rotated box lands at
        /// non-negative coordinates. For BBox [0 0 100 50] at 90 degrees, the matrix [0 1 −1 0 50
        /// 0] maps (0, 0) to (50, 0) and (100, 50) to (0, 100), giving a 50 by 100 box.
        /// </summary>
        internal override PDFRotationMode Rotation {
            set {
                double[] numArray = null;
                PDFArray array = base.GraphicsContainerObject.Dictionary.GetValue("/BBox", (PDFArray)null);
                double[] rect = array.ToDoubleArray();
                switch (value) {
                    case PDFRotationMode.Rotate0Degrees:
                        numArray = new double[] { 1.0, 0.0, 0.0, 1.0, -rect[0], -rect[1] };
                        break;

                    case PDFRotationMode.Rotate90Degrees:
                        numArray = new double[] { 0.0, 1.0, -1.0, 0.0, rect[3], -rect[0] };
                        break;

                    case PDFRotationMode.Rotate180Degrees:
                        numArray = new double[] { -1.0, 0.0, 0.0, -1.0, rect[2], rect[3] };
                        break;

                    case PDFRotationMode.Rotate270Degrees:
                        numArray = new double[] { 0.0, -1.0, 1.0, 0.0, -rect[1], rect[2] };
                        break;
                }
                base.GraphicsContainerObject.Dictionary.SetArray("/Matrix", new PDFArray(numArray));
            }
            get {
                return PDFRotationMode.Rotate0Degrees;
            }
        }
    }
}
