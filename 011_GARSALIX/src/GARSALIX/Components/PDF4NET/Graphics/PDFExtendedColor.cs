/*
 * Holds a color that is tied to a color space: the base color gets null, and the space passed in
 * is kept for internal reading and replacement.
 */
using GARSALIX.Components.PDF4NET.Graphics.ColorSpaces;

namespace GARSALIX.Components.PDF4NET.Graphics
{
    /// <summary>
    /// Color defined in a specific color space
    /// </summary>
    public class PDFExtendedColor : PDFColor
    {
        protected PDFBaseColorSpace colorSpace;

        internal PDFBaseColorSpace GetColorSpace() { return colorSpace; }
        internal void SetColorSpace(PDFBaseColorSpace value) { colorSpace = value; }
        public PDFExtendedColor(PDFBaseColorSpace colorSpace) : base(null)
        {
            this.colorSpace = colorSpace;
        }
    } 
}
