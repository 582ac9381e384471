/*
 * Represents a colour in a CalRGB colour space as three channel levels, each starting at 0 and
 * checked by its setter to lie in 0 to 1. The levels are written out as space-separated text and
 * returned as a three-value array in red, green, blue order. They are compared exactly, together
 * with the colour space.
 */
using System;
using System.Globalization;
namespace GARSALIX.Components.PDF4NET.Graphics
{
    public class PDFCalRgbColor : PDFColor
    {
        private double red = 0d;
        private double green = 0d;
        private double blue = 0d;
        public PDFCalRgbColor(GARSALIX.Components.PDF4NET.Graphics.ColorSpaces.PDFCalRgbColorSpace colorSpace) : base(colorSpace)
        {
        }
        public double Red
        {
            get
            {
                return red;
            }
            set
            {
                if (value < 0d || value > 1d)
                {
                    throw new ArgumentOutOfRangeException("Red", value, "Red level must be between 0 and 1");
                }
                red = value;
            }
        }
        public double Green
        {
            get
            {
                return green;
            }
            set
            {
                if (value < 0d || value > 1d)
                {
                    throw new ArgumentOutOfRangeException("Green", value, "Green level must be between 0 and 1");
                }
                green = value;
            }
        }
        public double Blue
        {
            get
            {
                return blue;
            }
            set
            {
                if (value < 0d || value > 1d)
                {
                    throw new ArgumentOutOfRangeException("Blue", value, "Blue level must be between 0 and 1");
                }
                blue = value;
            }
        }
        public override string ToString()
        {
            // Each channel is rounded to at most eight decimals with trailing zeros dropped and a
            // dot separator, so (1, 0.5, 0) gives "1 0.5 0".
            return string.Format(CultureInfo.InvariantCulture, "{0:0.########} {1:0.########} {2:0.########}", new object[] { red, green, blue });
        }
        public override bool Equals(object obj)
        {
            PDFCalRgbColor other = obj as PDFCalRgbColor;
            if (other == null)
            {
                return false;
            }
            else if (!ColorSpace.Equals(other.ColorSpace))
            {
                return false;
            }
            return other.Red == Red && other.Green == Green && other.Blue == Blue;
        }
        public override int GetHashCode()
        {
            // Weights the channels into one double before hashing, e.g. (0.1, 0.2, 0.3) gives 10 +
            // 2 + 0.3 = 12.3. Distinct colours may share a sum, such as (0.1, 0, 0) and (0, 1, 0),
            // which both give 10. That only affects how hashes spread, since equal colours always
            // give equal sums.
            return (red * 100.0d + green * 10.0d + blue).GetHashCode();
        }
        public override object Clone()
        {
            // The clone refers to the same colour space object and copies the three levels through
            // the validating setters.
            PDFCalRgbColor color = new PDFCalRgbColor(ColorSpace as GARSALIX.Components.PDF4NET.Graphics.ColorSpaces.PDFCalRgbColorSpace);
            color.Red = Red;
            color.Green = Green;
            color.Blue = Blue;
            return color;
        }
        internal override double[] GetColorValues()
        {
            return new double[] { red, green, blue };
        }
    }
}
