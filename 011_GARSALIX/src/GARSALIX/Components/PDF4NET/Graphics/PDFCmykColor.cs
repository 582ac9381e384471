/*
 * Models a DeviceCMYK colour as four ink levels in 0 to 1 and creates its own DeviceCMYK colour
 * space. It defaults to cyan, magenta and yellow of 0 with black of 1. The levels are written as
 * space-separated text, returned in C, M, Y, K order, compared by value, and converted to an 8-bit
 * RGB colour by GetRgb. Equality here looks only at the four levels and not at the colour space.
 */
using System;
using System.Globalization;
namespace GARSALIX.Components.PDF4NET.Graphics
{
    public class PDFCmykColor : PDFDeviceColor
    {
        private double cyan;
        private double magenta;
        private double yellow;
        /// <summary>
        /// Black starts at 1, so a colour made with the parameterless constructor is full black.
        /// </summary>
        private double black = 1.0d;
        public PDFCmykColor() : base(new GARSALIX.Components.PDF4NET.Graphics.ColorSpaces.PDFDeviceColorSpace(GARSALIX.Components.PDF4NET.Graphics.ColorSpaces.PDFDeviceColorSpaceType.DeviceCMYK))
        {
        }
        /// <summary>
        /// Assigns the fields directly, so unlike the C, M, Y and K setters this path does no 0 to
        /// 1 range check.
        /// </summary>
        public PDFCmykColor(double c, double m, double y, double k) : this()
        {
            this.cyan = c;
            this.magenta = m;
            this.yellow = y;
            this.black = k;
        }
        public double C
        {
            get
            {
                return cyan;
            }
            set
            {
                if (value < 0d || value > 1d)
                {
                    throw new ArgumentOutOfRangeException("C", value, "Value must be between 0 and 1");
                }
                cyan = value;
            }
        }
        public double M
        {
            get
            {
                return magenta;
            }
            set
            {
                if (value < 0d || value > 1d)
                {
                    throw new ArgumentOutOfRangeException("M", value, "Value must be between 0 and 1");
                }
                magenta = value;
            }
        }
        public double Y
        {
            get
            {
                return yellow;
            }
            set
            {
                if (value < 0d || value > 1d)
                {
                    throw new ArgumentOutOfRangeException("Y", value, "Value must be between 0 and 1");
                }
                yellow = value;
            }
        }
        public double K
        {
            get
            {
                return black;
            }
            set
            {
                if (value < 0d || value > 1d)
                {
                    throw new ArgumentOutOfRangeException("K", value, "Value must be between 0 and 1");
                }
                black = value;
            }
        }
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:0.########} {1:0.########} {2:0.########} {3:0.########}", new object[] { cyan, magenta, yellow, black });
        }
        public override bool Equals(object obj)
        {
            PDFCmykColor other = obj as PDFCmykColor;
            if (other == null)
            {
                return false;
            }
            return other.C == C && other.M == M && other.Y == Y && other.K == K;
        }
        public override int GetHashCode()
        {
            // Weights the four levels by 1000, 100, 10 and 1 before hashing, so the default (0, 0,
            // 0, 1) hashes the value 1. Equal colours always produce equal sums.
            return (cyan * 1000.0d + magenta * 100.0d + yellow * 10.0d + black).GetHashCode();
        }
        public override object Clone()
        {
            PDFCmykColor color = new PDFCmykColor();
            color.C = C;
            color.M = M;
            color.Y = Y;
            color.K = K;
            return color;
        }
        internal override double[] GetColorValues()
        {
            return new double[] { cyan, magenta, yellow, black };
        }
        internal override PDFRgbColor GetRgb()
        {
            // Each RGB channel is first found as the ink coverage over it: the ink level scaled by
            // the part black leaves uncovered (1 - K), plus K itself. For C = 0.5 and K = 0.2, r =
            // 0.5 * 0.8 + 0.2 = 0.6.
            double r = cyan * (1d - black) + black;
            double g = magenta * (1d - black) + black;
            double b = yellow * (1d - black) + black;
            // Inverts coverage to light and scales it to 0 to 255, with half-up rounding from the
            // +0.5 before the byte cast. For coverage 0.6, (1 - 0.6) * 255 + 0.5 = 102.5 gives
            // 102. K = 1 gives 0 in every channel.
            r = (byte)((1d - r) * 255d + 0.5);
            g = (byte)((1d - g) * 255d + 0.5);
            b = (byte)((1d - b) * 255d + 0.5);
            return new PDFRgbColor((byte)r, (byte)g, (byte)b);
        }
    }
}
