using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Graphics.ColorSpaces
{
    /// <summary>
    /// PDF Pattern color space
    /// </summary>
    public class PDFPatternColorSpace : PDFColorSpace
    {
        private PDFPattern pattern;

        /// <summary>
        /// The pattern's own object stands in as the raw color space, while Name always reports
        /// /Pattern.
        /// </summary>
        public PDFPatternColorSpace(PDFPattern pattern)
            : base(pattern.GraphicsContainerObject)
        {
            this.pattern = pattern;
            this.type = PDFColorSpaceType.Pattern;
        }

        internal override string Name
        {
            get
            {
                return "/Pattern";
            }
        }
        
        /// <summary>
        /// Gets the PDFPattern associated with this color space
        /// </summary>
        public PDFPattern Pattern
        {
            get
            {
                return this.pattern;
            }
        }
    }
}
