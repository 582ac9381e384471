/*
 * Represents a colour in a DeviceN colour space as one value per colorant. The array length is
 * checked against the colour space's colorant names whenever it is assigned. The values are
 * written as space-separated text and turned into SCN or scn operators for stroking and
 * non-stroking painting. Equality requires equal colour spaces, equal lengths and exactly equal
 * values in order. The hash weights each value by a rising power of ten.
 */
using System;
using System.Text;
using System.Globalization;
using GARSALIX.Components.PDF4NET.Graphics.ColorSpaces;
namespace GARSALIX.Components.PDF4NET.Graphics
{
    public class PDFDeviceNColor : PDFColor
    {
        private double[] components;
        public PDFDeviceNColor(PDFDeviceNColorSpace colorSpace) : base(colorSpace)
        {
            if (colorSpace == null)
            {
                throw new ArgumentNullException("colorSpace", "colorSpace cannot be null");
            }
            // Until ColorComponents is assigned, the colour holds a single 0 value however many
            // colorants the colour space defines.
            this.components = new double[1];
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
                PDFDeviceNColorSpace space = ColorSpace as PDFDeviceNColorSpace;
                if (value.Length != space.ColorantNames.Count)
                {
                    throw new ArgumentOutOfRangeException("ColorComponents", value, "Array length must match the number of colorant names defined on the underlying DeviceN colorspace.");
                }
                // The array is stored as given, not copied, so later writes to the caller's array
                // change this colour.
                this.components = value;
            }
        }
        public override string ToString()
        {
            StringBuilder s = new StringBuilder();
            for (int i = 0; i < ColorComponents.Length; i++)
            {
                // Every value, including the last, is followed by a space, so components 0.5 and 1
                // give "0.5 1 ".
                s.AppendFormat(CultureInfo.InvariantCulture, "{0:0.########} ", new object[] { components[i] });
            }
            return s.ToString();
        }
        public override bool Equals(object obj)
        {
            PDFDeviceNColor other = obj as PDFDeviceNColor;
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
            // Sums each value times 10 to the power of its position, e.g. [0.2, 0.5] gives 0.2 + 5
            // = 5.2, then hashes that double.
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
            // Appended after the trailing space from ToString, so [0.2, 0.5] produces "0.2 0.5
            // SCN".
            return ToString() + " SCN";
        }
        internal override string GetNonStrokingColorOperator()
        {
            return ToString() + " scn";
        }
        internal override double[] GetColorValues()
        {
            // Returns the stored array itself rather than a copy.
            return components;
        }
        public override object Clone()
        {
            PDFDeviceNColor color = new PDFDeviceNColor(ColorSpace as PDFDeviceNColorSpace);
            // The new array is assigned through the setter, which checks its length against the
            // colorant names. The values are then copied in element by element, so the clone does
            // not share the array.
            color.ColorComponents = new double[ColorComponents.Length];
            for (int i = 0; i < ColorComponents.Length; i++)
            {
                color.ColorComponents[i] = ColorComponents[i];
            }
            return color;
        }
    }
}
