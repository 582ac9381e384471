/*
 * Holds a read-only snapshot of a form field's position, size and font. The internal constructor
 * stores the six values and the public properties only return them, so code outside this assembly
 * cannot change them once the object is created.
 */
using GARSALIX.Components.PDF4NET.Graphics.Shapes;

namespace GARSALIX.Components.PDF4NET.Forms
{
    /// <summary>
    /// Represents the basic information of a PDF form field.
    /// </summary>
    public class PDFFieldInfo
    {
        protected float left;
        protected float top;
        protected float width;
        protected float height;
        protected string fontName;
        protected float fontSize;


        /// <summary>
        /// Values are stored exactly as passed, with no checks: zero or negative sizes pass through
        /// unchanged, and fontName may be null.
        /// </summary>
        internal PDFFieldInfo(float left, float top, float width, float height, string fontName, float fontSize)
        {
            this.left = left;
            this.top = top;
            this.width = width;
            this.height = height;
            this.fontName = fontName;
            this.fontSize = fontSize;
        }


        public float Left
        {
            get { return this.left; }
        }


        public float Top
        {
            get { return this.top; }
        }


        public float Width
        {
            get { return this.width; }
        }


        public float Height
        {
            get { return this.height; }
        }


        public string FontName
        {
            get { return this.fontName; }
        }


        public float FontSize
        {
            get { return this.fontSize; }
        }
    }
}
