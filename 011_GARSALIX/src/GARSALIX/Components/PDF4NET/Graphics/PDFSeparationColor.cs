/*
 * Represents a colour in a Separation colour space as one tint level, default 1, that is clamped
 * into 0 to 1 rather than rejected. It writes the tint as text for SCN and scn operators and
 * returns it as a one-value array. It compares the tint together with the colour space, and gives
 * null when asked for an RGB equivalent.
 */
using System;
using System.Globalization;
using GARSALIX.Components.PDF4NET.Graphics.ColorSpaces;
namespace GARSALIX.Components.PDF4NET.Graphics
{
    public class PDFSeparationColor : PDFColor
    {
        private double tint = 1.0d;
        public PDFSeparationColor(PDFSeparationColorSpace colorSpace) : base(colorSpace)
        {
        }
        public double Tint
        {
            get
            {
                return tint;
            }
            set
            {
                // Out-of-range values are clamped instead of throwing: 1.5 becomes 1 and -0.2
                // becomes 0.
                tint = value;
                if (tint < 0d)
                {
                    tint = 0d;
                }
                if (tint > 1d)
                {
                    tint = 1d;
                }
            }
        }
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:0.######}", new object[] { tint });
        }
        public override bool Equals(object obj)
        {
            PDFSeparationColor other = obj as PDFSeparationColor;
            if (other == null)
            {
                return false;
            }
            else if (!ColorSpace.Equals(other.ColorSpace))
            {
                return false;
            }
            return other.Tint == Tint;
        }
        public override int GetHashCode()
        {
            return tint.GetHashCode();
        }
        internal override string GetStrokingColorOperator()
        {
            // With a tint of 0.25 this yields "0.25 SCN". The lowercase scn form below is the
            // non-stroking counterpart.
            return ToString() + " SCN";
        }
        internal override string GetNonStrokingColorOperator()
        {
            return ToString() + " scn";
        }
        internal override double[] GetColorValues()
        {
            return new double[] { tint };
        }
        internal override PDFRgbColor GetRgb()
        {
            // No RGB equivalent is computed for this colour, so callers receive null.
            return null;
        }
        public override object Clone()
        {
            PDFSeparationColor color = new PDFSeparationColor(ColorSpace as PDFSeparationColorSpace);
            color.Tint = Tint;
            return color;
        }
    }
}
