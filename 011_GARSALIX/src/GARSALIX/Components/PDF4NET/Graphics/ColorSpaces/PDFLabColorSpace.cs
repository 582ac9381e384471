/*
 * Wraps a CIE Lab color space array whose item 1 is a dictionary holding /WhitePoint, /BlackPoint
 * and /Range. The properties read and write that dictionary directly and check array lengths on
 * write. ConvertToRGB turns an L*, a*, b* triple into XYZ scaled by the white point, and then into
 * 8-bit sRGB. Each stage is clamped to its valid range.
 */
using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;
using System.Drawing;

namespace GARSALIX.Components.PDF4NET.Graphics.ColorSpaces
{
    /// <summary>
    /// PDF CIE-based Lab color space
    /// </summary>
    /// <exception cref="System.ArgumentNullException">Throws ArgumentNullException if value being set is null.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">Throws ArgumentOutOfRangeException if value's length is not 3.</exception>
    public class PDFLabColorSpace : PDFColorSpace
    {
        /// <summary>
        /// Fixed a* and b* limits used by ConvertToRGB as min/max pairs; ConvertToRGB does not
        /// consult the /Range entry.
        /// </summary>
        private double[] rangeDefaults = new double[] { -100.0, 100.0, -100.0, 100.0 };

        internal PDFLabColorSpace(PDFArray rawColorSpace)
            : base(rawColorSpace)
        {
            // If item 1 is a stream object, its dictionary replaces it in the array, so the
            // properties can always read item 1 as a plain dictionary.
            PDFCosObject cos = this.RawLabColorSpace.cosObjectItem(1);
            if (cos != null)
            {
                this.RawLabColorSpace[1] = cos.Dictionary;
            }
            this.type = PDFColorSpaceType.Lab;
        }

        /// <summary>
        /// Initializes a new instance of the PDFLabColorSpace class.
        /// </summary>
        /// <remarks>WhitePoint is a required entry in the dictionary, so developers should set the value to something different from the default value.</remarks>
        public PDFLabColorSpace() : base(new PDFArray())
        {
            this.RawLabColorSpace.Add(new PDFName("/Lab"));
            this.RawLabColorSpace.Add(new PDFDictionary());
            // WhitePoint is required, and ConvertToRGB reads it to scale X, Y and Z, so the
            // default constructor gives it a starting value.
            this.WhitePoint = new double[] { 0.9505, 1.0000, 1.0890 };
            this.type = PDFColorSpaceType.Lab;
        }

        internal PDFArray RawLabColorSpace
        {
            get
            {
                return this.RawColorSpace as PDFArray;
            }
        }

        /// <summary>
        /// Gets or sets WhitePoint.
        /// </summary>
        public double[] WhitePoint
        {
            get
            {
                double[] whitePoint = null;
                PDFDictionary dict = this.RawLabColorSpace.dictItem(1);
                PDFArray a = dict.GetArray("/WhitePoint", null);
                if (a != null)
                {
                    whitePoint = a.ToDoubleArray();
                }
                return whitePoint;
            }
            set
            {
                // Null and any length other than 3 are rejected, because the entry holds exactly
                // one X, Y, Z triple.
                if (value == null)
                {
                    throw new ArgumentNullException("WhitePoint", "WhitePoint cannot be null.");
                }
                if (value.Length != 3)
                {
                    throw new ArgumentOutOfRangeException("WhitePoint", "WhitePoint array must have 3 elements.");
                }
                PDFDictionary dict = this.RawLabColorSpace.dictItem(1);
                dict["/WhitePoint"] = new PDFArray(value);
            }
        }

        /// <summary>
        /// Gets or sets BlackPoint
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">Throws ArgumentOutOfRangeException if value is set to an array whose length is not 3</exception>
        public double[] BlackPoint
        {
            get
            {
                double[] blackPoint = null;
                PDFDictionary dict = this.RawLabColorSpace.dictItem(1);
                PDFArray a = dict.GetArray("/BlackPoint", null);
                if (a != null)
                {
                    blackPoint = a.ToDoubleArray();
                }
                return blackPoint;
            }
            set
            {
                // Null is allowed and removes /BlackPoint; a non-null array must have exactly 3
                // elements.
                if ((value != null)&&(value.Length != 3))
                {
                    throw new ArgumentOutOfRangeException("BlackPoint", value, "BlackPoint array must have 3 elements.");                    
                }
                PDFDictionary dict = this.RawLabColorSpace.dictItem(1);
                if (value != null)
                {
                    dict["/BlackPoint"] = new PDFArray(value);
                }
                else
                {
                    dict.RemoveObject("/BlackPoint");
                }
            }
        }

        /// <summary>
        /// Gets or sets Range
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">Throws ArgumentOutOfRangeException if value is set to an array whose length is not 4</exception>
        public double[] Range
        {
            get
            {
                double[] range = null;
                PDFDictionary dict = this.RawLabColorSpace.dictItem(1);
                PDFArray a = dict.GetArray("/Range", null);
                if (a != null)
                {
                    range = a.ToDoubleArray();
                }
                return range;
            }
            set
            {
                // The four values are the a* minimum and maximum followed by the b* minimum and
                // maximum; setting null removes the entry.
                if (value != null && value.Length != 4)
                {
                    throw new ArgumentOutOfRangeException("Range", value, "range array must have 4 elements.");
                }
                PDFDictionary dict = this.RawLabColorSpace.dictItem(1);
                if (value != null)
                {
                    dict["/Range"] = new PDFArray(value);
                }
                else
                {
                    dict.RemoveObject("/Range");
                }
            }
        }

        internal override PDFRgbColor ConvertToRGB(double[] values)
        {
            PDFRgbColor color;
            // Any input other than three components gives black.
            if ((values != null) && (values.Length == 3))
            {
                const int a = 1;
                const int b = 2;
                const int l = 0;
                double x;
                double ll;
                double bb;
                double aa;
                double[] rgb;

                // a* and b* are clamped in place, so the caller's array is changed; for example,
                // an a* of 150 becomes 100.
                if (values[a] < this.rangeDefaults[0])
                {
                    values[a] = this.rangeDefaults[0];
                }
                if (values[a] > this.rangeDefaults[1])
                {
                    values[a] = this.rangeDefaults[1];
                }
                if (values[b] < this.rangeDefaults[2])
                {
                    values[b] = this.rangeDefaults[2];
                }
                if (values[b] > this.rangeDefaults[3])
                {
                    values[b] = this.rangeDefaults[3];
                }

                // x is the 6/29 threshold of the CIE Lab inverse. ll, aa and bb are the
                // intermediate f values computed from L*, a* and b*.
                x = 6.0 / 29.0;
                ll = (values[l] + 16.0) / 116.0;
                aa = ll + (values[a] / 500.0);
                bb = ll - (values[b] / 200.0);
                double[] white = this.WhitePoint;
                // Above the threshold the inverse is a cube; below it the linear segment is used.
                // The result is clamped to 0..white X. For L* = 50 and a* = 0, aa = 66/116 ≈
                // 0.569, which is above 6/29 ≈ 0.207, so X ≈ 0.184 times white X.
                double X = (aa > x) ? (white[0] * (aa * aa * aa)) : ((aa - (16.0 / 116.0)) * 3 * (x * x) * white[0]);
                if (X < 0.0)
                {
                    X = 0.0;
                }
                else if (X > white[0])
                {
                    X = white[0];
                }
                double Y = (ll > x) ? white[1] * (ll * ll * ll) : (ll - (16.0 / 116.0)) * 3 * (x * x) * white[1];
                // L* = 100 gives ll = 1, and Y is then set to exactly the white point's Y.
                if (ll == 1.0)
                {
                    Y = white[1];
                }
                if (Y < 0.0)
                {
                    Y = 0.0;
                }
                else if (Y > white[1])
                {
                    Y = white[1];
                }
                double Z = (bb > x) ? white[2] * (bb * bb * bb) : (bb - (16.0 / 116.0)) * 3 * (x * x) * white[2];
                if (Z < 0.0)
                {
                    Z = 0.0;
                }
                else if (Z > white[2])
                {
                    Z = white[2];
                }

                // The three rows below form the XYZ-to-linear-sRGB matrix; the results are linear
                // values that can fall outside 0..1 before the gamma step.
                rgb = new double[3];

                //now convert xyz to the rgb color space
                rgb[0] = X * 3.240479 - Y * 1.537150 - Z * 0.498535;
                rgb[1] = -X * 0.969256 + Y * 1.875992 + Z * 0.041556;
                rgb[2] = X * 0.055648 - Y * 0.204043 + Z * 1.057311;

                for (int i = 0; i < 3; ++i)
                {
                    // This applies the sRGB transfer curve, linear below 0.0031308 and
                    // 1.055·v^(1/2.4) − 0.055 above it, and then clamps to 0..1. For example, a
                    // linear 0.18 becomes about 0.461, which ends up as the byte 118.
                    rgb[i] = rgb[i] <= 0.0031308 ? 12.92 * rgb[i] : (1.0 + 0.055) * Math.Pow(rgb[i], (1.0 / 2.4)) - 0.055;
                    rgb[i] = (rgb[i] > 1.0) ? 1.0 : ((rgb[i] < 0.0) ? 0.0 : rgb[i]);
                }

                // Each channel is rounded to a byte by adding 0.5 before the cast.
                color = new PDFRgbColor((byte)((255 * rgb[0])+.5), (byte)((255 * rgb[1])+.5), (byte)((255 * rgb[2])+.5));
            }
            else
            {
                color = new PDFRgbColor(0, 0, 0);
            }

            // The RGB color is returned as built, since it is already in the target form.
            return color;
        }
    }
}
