using GARSALIX.Components.PDF4NET.Graphics;

namespace GARSALIX.Components.PDF4NET.Forms
{
    /// <summary>
    /// Represents the border style of AcroForm field.
    /// </summary>
    public class PDFFieldBorder
    {
        FieldBorderStyle borderStyle;
        /// <summary>
        /// The default constructor sets 1, so this 0 holds only until a constructor runs.
        /// </summary>
        float width = 0;
        PDFColor color;


        /// <summary>
        /// Creates a new instance of PDFFieldBorder with default settings.
        /// </summary>
        public PDFFieldBorder()
        {
            this.borderStyle = FieldBorderStyle.Solid;
            this.width = 1f;
            // A null color is left as null; this class gives it no default.
            this.color = null;
        }


        /// <summary>
        /// Creates a new instance of PDFFieldBorder with the specified settings.
        /// </summary>
        public PDFFieldBorder(FieldBorderStyle borderStyle, float width, PDFColor color)
        {
            this.borderStyle = borderStyle;
            // This constructor does not clamp, so a negative width can get in here, unlike through
            // the Width setter.
            this.width = width;
            this.color = color;
        }


        /// <summary>
        /// Gets or sets border style.
        /// </summary>
        public FieldBorderStyle Style
        {
            get { return this.borderStyle; }
            set { this.borderStyle = value; }
        }


        /// <summary>
        /// Gets or sets border line width.
        /// </summary>
        public float Width
        {
            get { return this.width; }
            // Negative widths are clamped to 0; for example, -2 is stored as 0.
            set { this.width = (value < 0) ? 0 : value; }
        }


        /// <summary>
        /// Gets border color.
        /// </summary>
        public PDFColor Color
        {
            get { return this.color; }
            set { this.color = value; }
        }
    }

}
