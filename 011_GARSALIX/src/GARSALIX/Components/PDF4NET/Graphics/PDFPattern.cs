using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Graphics
{
    /// <summary>
    /// Base class for PDF patterns.
    /// </summary>
    public abstract class PDFPattern : PDFGraphicsContainer
    {
        /// <summary>
        /// Ctor. Creates new instance of the <see cref="PDFPattern"/> class.
        /// </summary>
        public PDFPattern()
            : base(new PDFCosObject())
        {
        }

        /// <summary>
        /// Ctor. Creates new instance of the <see cref="PDFPattern"/> class.
        /// </summary>
        /// <param name="rawFormXObject">Reference to internal <see cref="PDFCosObject"/>, that contains pattern.</param>
        internal PDFPattern(PDFCosObject rawFormXObject)
            : base(rawFormXObject)
        {
        }

        /// <summary>
        /// Gets or sets the unique identifier of the wrapping object in its source file.
        /// </summary>
        internal string CacheKey {
            get {
                return this.GraphicsContainerObject.Dictionary.GetValue("/Src", "");
            }
            set {
                this.GraphicsContainerObject.Dictionary.SetString("/Src", value);
            }
        }

        /// <summary>
        /// Gets the instance unique name.
        /// </summary>
        internal string Name {
            get {
                return this.GraphicsContainerObject.Dictionary.GetValue("/Name", "");
            }
        }
    }
}
