/*
 * Holds a single gray level for a CalGray colour space and keeps it within 0 to 1. The level is
 * exposed as text, as a one-value array, and through value equality tied to the colour space. Two
 * colours are equal only when their colour spaces compare equal and their gray values match
 * exactly. The hash uses the gray value alone, so equal colours still share a hash.
 */
using System;
using System.Globalization;
namespace GARSALIX.Components.PDF4NET.Graphics
{
    public class PDFCalGrayColor : PDFColor
    {
        private double gray;
        public PDFCalGrayColor(GARSALIX.Components.PDF4NET.Graphics.ColorSpaces.PDFCalGrayColorSpace colorSpace) : base(colorSpace)
        {
        }
        public double Gray
        {
            get
            {
                return gray;
            }
            set
            {
                if (value < 0d || value > 1d)
                {
                    throw new ArgumentOutOfRangeException("Gray", value, "Gray level must be between 0 and 1");
                }
                gray = value;
            }
        }
        public override string ToString()
        {
            // Invariant culture keeps a dot as the decimal separator whatever the thread culture.
            // The pattern drops trailing zeros and rounds to six decimals, so 0.5 gives "0.5" and
            // 0.1234567 gives "0.123457".
            return string.Format(CultureInfo.InvariantCulture, "{0:0.######}", new object[] { gray });
        }
        public override bool Equals(object obj)
        {
            PDFCalGrayColor other = obj as PDFCalGrayColor;
            if (other == null)
            {
                return false;
            }
            else if (!ColorSpace.Equals(other.ColorSpace))
            {
                return false;
            }
            return other.Gray == Gray;
        }
        public override int GetHashCode()
        {
            return this.gray.GetHashCode();
        }
        public override object Clone()
        {
            // The clone refers to the same colour space object. Only the gray value is copied, and
            // it passes through the setter's range check.
            PDFCalGrayColor color = new PDFCalGrayColor(ColorSpace as GARSALIX.Components.PDF4NET.Graphics.ColorSpaces.PDFCalGrayColorSpace);
            color.Gray = Gray;
            return color;
        }
        internal override double[] GetColorValues()
        {
            return new double[] { gray };
        }
    }
}
