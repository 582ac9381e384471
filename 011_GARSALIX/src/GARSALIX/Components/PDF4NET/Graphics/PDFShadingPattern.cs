using System;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Graphics
{
    /// <summary>
    /// Represents a shading pattern that earlier was represented as painting operator only.
    /// </summary>
    /// <remarks>
    /// Shading pattern draws a smooth transition between colors across an area to be painted; 
    /// the colors and boundaries can be specified in many different ways, as discussed below. 
    /// Unlike tiling patterns, shading patterns are not repeated.
    /// Shading patterns can be used in two ways: either to paint a geometric shape directly or to define
    /// a pattern that will be used to paint an object.
    /// </remarks>
    public class PDFShadingPattern : PDFPattern
    {
        /// <summary>
        /// Ctor. Creates new instance of the <see cref="PDFShadingPattern"/> class.
        /// </summary>
        public PDFShadingPattern()
        {
            Guid g = Guid.NewGuid();
            string uid = g.ToString("N").ToUpper();

            GraphicsContainerObject.Dictionary.SetName("/Type", "/Pattern");
            GraphicsContainerObject.Dictionary.SetName("/Name", "/Pattern_" + uid);
            GraphicsContainerObject.Dictionary.SetInt("/PatternType", 2);
            CacheKey = "SP:" + Name;
        }

        /// <summary>
        /// Ctor. Creates new instance of the <see cref="PDFShadingPattern"/> class.
        /// </summary>
        /// <param name="rawFormXObject">Reference to internal <see cref="PDFCosObject"/>, that contains pattern.</param>
        internal PDFShadingPattern(PDFCosObject rawFormXObject)
            : base(rawFormXObject)
        {
            Guid g = Guid.NewGuid();
            string uid = g.ToString("N").ToUpper();

            GraphicsContainerObject.Dictionary.SetName("/Name", "/Pattern_" + uid);
            CacheKey = "SP:" + Name;

        }
    }
}
