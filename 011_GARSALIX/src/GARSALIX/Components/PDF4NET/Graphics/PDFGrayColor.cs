/*
 * Models a DeviceGray colour as one level from 0 (black) to 1 (white), defaulting to 0, and
 * creates its own DeviceGray colour space. It writes the level as text, returns it as a one-value
 * array and compares by level alone. It converts to an RGB colour with the same byte value in all
 * three channels.
 */
using System;
using System.Globalization;
namespace GARSALIX.Components.PDF4NET.Graphics
{
    public class PDFGrayColor : PDFDeviceColor
    {
        private double gray;
        public PDFGrayColor() : base(new GARSALIX.Components.PDF4NET.Graphics.ColorSpaces.PDFDeviceColorSpace(GARSALIX.Components.PDF4NET.Graphics.ColorSpaces.PDFDeviceColorSpaceType.DeviceGray))
        {
            this.gray = 0.0d;
        }
        public PDFGrayColor(double g) : this()
        {
            // Sets the field directly, bypassing the 0 to 1 check in G's setter.
            this.gray = g;
        }
        public double G
        {
            get
            {
                return gray;
            }
            set
            {
                if (value < 0d || value > 1d)
                {
                    throw new ArgumentOutOfRangeException("G", value, "Value must be between 0 and 1");
                }
                gray = value;
            }
        }
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:0.######}", new object[] { gray });
        }
        public override bool Equals(object obj)
        {
            PDFGrayColor other = obj as PDFGrayColor;
            if (other == null)
            {
                return false;
            }
            return other.gray == this.gray;
        }
        public override int GetHashCode()
        {
            return gray.GetHashCode();
        }
        public override object Clone()
        {
            PDFGrayColor color = new PDFGrayColor(G);
            return color;
        }
        internal override double[] GetColorValues()
        {
            return new double[] { gray };
        }
        internal override PDFRgbColor GetRgb()
        {
            // Scales the level to 0 to 255 with half-up rounding, so 0.5 gives 128.0 and the
            // result is (128, 128, 128).
            return new PDFRgbColor((byte)(255d * gray + 0.5), (byte)(255d * gray + 0.5), (byte)(255d * gray + 0.5));
        }
    }
}
