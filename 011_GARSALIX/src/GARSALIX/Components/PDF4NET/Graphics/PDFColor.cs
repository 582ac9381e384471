using System;

using GARSALIX.Components.PDF4NET.Graphics.ColorSpaces;

namespace GARSALIX.Components.PDF4NET.Graphics
{
    /// <summary>
    /// Abstract base class for all PDF Color types
    /// </summary>
    public abstract class PDFColor : ICloneable
    {
        private PDFColorSpace colorSpace;

        public PDFColor(PDFColorSpace colorSpace)
        {
            this.colorSpace = colorSpace;
        }

        /// <summary>
        /// Gets the color space.
        /// </summary>
        public PDFColorSpace ColorSpace
        {
            get
            {
                return this.colorSpace;
            }
        }

        /// <summary>
        /// Uses reference identity, the same as object.GetHashCode.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        internal virtual string GetStrokingColorOperator()
        {
            // Writes the color values followed by the stroking operator, relying on ToString
            // giving the operand list.
            return this.ToString() + " SC";
        }

        internal virtual string GetNonStrokingColorOperator()
        {
            return this.ToString() + " sc";
        }

        /// <summary>
        /// Operator that makes this colour the stroking (true) or filling colour. Device colours
        /// use the operator of their own colour space (G/g, RG/rg, K/k), so they do not depend on
        /// the current colour space; other colours use their SC/sc form.
        /// </summary>
        internal string GetColorOperator(bool stroking)
        {
            if (this is PDFDeviceColor)
            {
                double[] values = GetColorValues();
                string op = values.Length == 1 ? "G" : (values.Length == 4 ? "K" : "RG");
                System.Text.StringBuilder sb = new System.Text.StringBuilder(32);
                for (int i = 0; i < values.Length; i++)
                {
                    sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:0.####} ", values[i]);
                }
                sb.Append(stroking ? op : op.ToLowerInvariant());
                sb.Append("\n");
                return sb.ToString();
            }
            return (stroking ? GetStrokingColorOperator() : GetNonStrokingColorOperator()) + "\n";
        }

        internal abstract double[] GetColorValues();

        internal virtual void SetColorValues(double[] values)
        {

        }

        internal virtual void SetGradientBounds(double[] bounds)
        {
        }

        internal virtual PDFRgbColor GetRgb()
        {
            // Subclasses that do not override this get black.
            return new PDFRgbColor(0, 0, 0);
        }
        
        public abstract object Clone();
    }
}
