/*
 * Holds a colour in an ICC-based colour space as an array of component values. The array's length
 * must match the colour space's component count. The values are written as space-separated text
 * and wrapped in SCN or scn operators for stroking and non-stroking painting. Equality checks the
 * colour space, the length and each value in order. The hash weights values by rising powers of
 * ten.
 */
using System;
using System.Text;
using System.Globalization;
using GARSALIX.Components.PDF4NET.Graphics.ColorSpaces;
namespace GARSALIX.Components.PDF4NET.Graphics
{
    public class PDFICCColor : PDFColor
    {
        private double[] components;
        /// <summary>
        /// The constructor creates no array, so the components stay null until ColorComponents is
        /// assigned.
        /// </summary>
        public PDFICCColor(PDFICCColorSpace colorSpace) : base(colorSpace)
        {
            if (colorSpace == null)
            {
                throw new ArgumentNullException("colorSpace", "colorSpace cannot be null");
            }
        }
        public double[] ColorComponents
        {
            get
            {
                return components;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("ColorComponents", "ColorComponents array cannot be null.");
                }
                PDFICCColorSpace space = ColorSpace as PDFICCColorSpace;
                // The length rule uses the colour space's ColorComponents count, so a space with 3
                // components accepts only a 3-element array. The accepted array is stored without
                // copying.
                if (value.Length != space.ColorComponents)
                {
                    throw new ArgumentOutOfRangeException("ColorComponents", value, "Array length must match the number of color components defined on the underlying ICC colorspace.");
                }
                components = value;
            }
        }
        public override string ToString()
        {
            StringBuilder s = new StringBuilder();
            for (int i = 0; i < ColorComponents.Length; i++)
            {
                // Each value is followed by a space, the last one included, so [0, 0.5, 1] gives
                // "0 0.5 1 ".
                s.AppendFormat(CultureInfo.InvariantCulture, "{0:0.########} ", new object[] { components[i] });
            }
            return s.ToString();
        }
        public override bool Equals(object obj)
        {
            PDFICCColor other = obj as PDFICCColor;
            if (other == null)
            {
                return false;
            }
            else if (!ColorSpace.Equals(other.ColorSpace))
            {
                return false;
            }
            else if (ColorComponents.Length != other.ColorComponents.Length)
            {
                return false;
            }
            bool equal = true;
            for (int i = 0; i < ColorComponents.Length; i++)
            {
                if (ColorComponents[i] != other.ColorComponents[i])
                {
                    equal = false;
                    break;
                }
            }
            return equal;
        }
        public override int GetHashCode()
        {
            // Sums each value times 10 to the power of its position, e.g. [0.1, 0.2, 0.3] gives
            // 0.1 + 2 + 30 = 32.1, and hashes that double.
            int m = 1;
            double compHash = 0;
            for (int i = 0; i < ColorComponents.Length; i++)
            {
                compHash += ColorComponents[i] * m;
                m *= 10;
            }
            return compHash.GetHashCode();
        }
        internal override string GetStrokingColorOperator()
        {
            // The trailing space from ToString is kept, so [0, 1] yields "0 1  SCN". The lowercase
            // form below is the non-stroking counterpart.
            return ToString() + " SCN";
        }
        internal override string GetNonStrokingColorOperator()
        {
            return ToString() + " scn";
        }
        internal override double[] GetColorValues()
        {
            return components;
        }
        public override object Clone()
        {
            PDFICCColor color = new PDFICCColor(ColorSpace as PDFICCColorSpace);
            // Assigning a fresh array through the setter repeats the length check. The
            // element-by-element copy then keeps the clone from sharing the source array.
            color.ColorComponents = new double[ColorComponents.Length];
            for (int i = 0; i < ColorComponents.Length; i++)
            {
                color.ColorComponents[i] = ColorComponents[i];
            }
            return color;
        }
    }
}
