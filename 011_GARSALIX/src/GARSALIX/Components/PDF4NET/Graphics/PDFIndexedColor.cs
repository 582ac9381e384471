/*
 * Represents a colour in an indexed colour space as an integer position in that space's lookup
 * table. The setter bounds the index above by the space's MaxIndex. The index is written as a
 * plain number, returned as a one-value array, and compared and hashed by itself alone.
 */
using System;
using System.Globalization;
using GARSALIX.Components.PDF4NET.Graphics.ColorSpaces;
namespace GARSALIX.Components.PDF4NET.Graphics
{
    public class PDFIndexedColor : PDFColor
    {
        private int colorIndex;
        public PDFIndexedColor(PDFIndexedColorSpace colorSpace) : base(colorSpace)
        {
            if (colorSpace == null)
            {
                throw new ArgumentNullException("colorSpace", "colorSpace cannot be null");
            }
        }
        public int ColorIndex
        {
            get
            {
                return colorIndex;
            }
            set
            {
                PDFIndexedColorSpace space = ColorSpace as PDFIndexedColorSpace;
                // Only an upper bound is checked: a value equal to MaxIndex is accepted, and
                // anything larger throws.
                if (value > space.MaxIndex)
                {
                    throw new ArgumentOutOfRangeException("ColorIndex", value, "ColorIndex cannot be greater than MaxIndex property of the underlying colorspace.");
                }
                colorIndex = value;
            }
        }
        public override string ToString()
        {
            // Written as a plain integer, e.g. index 5 gives "5".
            return string.Format(CultureInfo.InvariantCulture, "{0}", new object[] { colorIndex });
        }
        public override bool Equals(object obj)
        {
            PDFIndexedColor other = obj as PDFIndexedColor;
            if (other == null)
            {
                return false;
            }
            // Equality compares only the index and not the colour space, so the same index in two
            // different indexed spaces counts as equal.
            return
                other.ColorIndex == ColorIndex;
        }
        public override int GetHashCode()
        {
            return this.colorIndex.GetHashCode();
        }
        public override object Clone()
        {
            PDFIndexedColor color = new PDFIndexedColor(ColorSpace as PDFIndexedColorSpace);
            color.ColorIndex = ColorIndex;
            return color;
        }
        internal override double[] GetColorValues()
        {
            // The index is returned widened to a double so it fits the common array-of-values
            // shape.
            return new double[] { colorIndex };
        }
    }
}
