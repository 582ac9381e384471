/*
 * Wraps a Separation color space array laid out as the family name, the colorant name, the
 * alternate color space and the tint transform. The property setters write new values back into
 * those slots. ConvertToRGB runs the one-input tint transform and reads its outputs according to
 * the alternate space. Each successful RGB result is cached, keyed by the tint value, so a
 * repeated tint skips the function.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Functions;

namespace GARSALIX.Components.PDF4NET.Graphics.ColorSpaces
{
	using PDFObject = GARSALIX.Components.PDF4NET.Cos.PDFObject;
    /// <summary>
    /// PDF Separation color space
    /// </summary>
    public class PDFSeparationColorSpace : PDFColorSpace
    {
        private PDFFunction tintTransform;
        private PDFColorSpace alternateColorSpace;
        /// <summary>
        /// Keys are the first input value exactly as passed, so only identical doubles share an
        /// entry.
        /// </summary>
        private Dictionary<double, PDFRgbColor> clrcache; // Cache the color lookup table results
        
        public PDFSeparationColorSpace(PDFArray rawColorSpace) : base(rawColorSpace)
        {
            PDFObject alternateSpace = this.RawSeparationColorSpace.GetItem(2);
            this.alternateColorSpace = PDFColorSpace.CreateColorSpace(alternateSpace);
            // Item 3 may be a stream object or a direct dictionary. A dictionary is wrapped in a
            // PDFCosObject and written back, so the function and the array refer to the same
            // object.
            PDFCosObject tintTransformObject = this.RawSeparationColorSpace.cosObjectItem(3);
            if (tintTransformObject == null)
            {
                PDFDictionary tintTransformDictionary = this.RawSeparationColorSpace.dictItem(3);
                if (tintTransformDictionary != null)
                {
                    tintTransformObject = new PDFCosObject(tintTransformDictionary);
                    this.RawSeparationColorSpace[3] = tintTransformObject;
                }
            }
            if (tintTransformObject != null)
            {
                this.tintTransform = PDFFunction.CreateFunction(tintTransformObject);
            }
            this.type = PDFColorSpaceType.Separation;
            clrcache = new Dictionary<double, PDFRgbColor>();
        }

        /// <summary>
        /// Initializes a new instance of the PDFSeparationColorSpace class.
        /// </summary>
        public PDFSeparationColorSpace() : base(new PDFArray())
        {
            this.RawSeparationColorSpace.Add(new PDFName("/Separation"));
            // The default colorant is /All, and the function below spreads its single tint over
            // the four CMYK components of the alternate space.
            this.RawSeparationColorSpace.Add(new PDFName("/All"));
            this.alternateColorSpace = new PDFDeviceColorSpace(PDFDeviceColorSpaceType.DeviceCMYK);
            this.RawSeparationColorSpace.Add(this.alternateColorSpace.RawColorSpace);
            this.tintTransform = new PDFType4Function();
            this.tintTransform.Domain = new double[] { 0.0, 1.0 };
            // One Domain pair gives one input and four Range pairs give four outputs. The program
            // duplicates the tint three times, so a tint of 0.3 yields C = M = Y = K = 0.3.
            this.tintTransform.Range = new double[] { 0.0, 1.0, 0.0, 1.0, 0.0, 1.0, 0.0, 1.0 };
            (this.tintTransform as PDFType4Function).Stream = System.Text.Encoding.ASCII.GetBytes("{dup dup dup}");
            this.RawSeparationColorSpace.Add(this.tintTransform.RawFunction);
            this.type = PDFColorSpaceType.Separation;
            clrcache = new Dictionary<double, PDFRgbColor>();
        }

        internal PDFArray RawSeparationColorSpace
        {
            get
            {
                return this.RawColorSpace as PDFArray;
            }
        }

        /// <summary>
        /// Gets or sets the tint transform function.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">Throws ArgumentNullException if value is set to null.</exception>
        public PDFFunction TintTransform
        {
            get
            {
                return this.tintTransform;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("TintTransform", "TintTransform cannot be null");
                }
                this.tintTransform = value;
                this.RawSeparationColorSpace[3] = this.tintTransform.RawFunction;
            }
        }

        /// <summary>
        /// Gets or sets the colorant name.
        /// </summary>
        /// <exception cref="System.ArgumentException">Throws ArgumentException if Colorant name being set is null or empty.</exception>
        public string Colorant
        {
            get
            {
                // Names are stored with a leading slash, which is stripped before decoding; the
                // setter adds it back after encoding.
                string value = this.RawSeparationColorSpace.nameItem(1).Substring(1);
                return PDFEncoder.DecodeString(value);
            }
            set
            {
                // Null or empty names are rejected before the array is changed.
                if ((value == null) || (value.Length == 0))
                {
                    throw new ArgumentException("Colorant name cannot be null or empty", "Colorant");
                }
                this.RawSeparationColorSpace[1] = new PDFName("/" + PDFEncoder.EncodeString(value));
            }
        }

        /// <summary>
        /// Gets or sets the alternate color space.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">Throws ArgumentNullException if value is set to null.</exception>
        public PDFColorSpace AlternateColorSpace
        {
            get
            {
                return this.alternateColorSpace;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("AlternateColorSpace", "AlternateColorSpace cannot be null");
                }
                this.alternateColorSpace = value;
                this.RawSeparationColorSpace[2] = this.alternateColorSpace.RawColorSpace;
            }
        }


        internal override PDFRgbColor ConvertToRGB(double[] values)
        {
            PDFColor color = new PDFRgbColor(0, 0, 0);
            // Only values[0] is used, both as the cache key and as the tint; a cache hit skips the
            // function entirely.
            if (this.clrcache.ContainsKey(values[0]))
                color = this.clrcache[values[0]];
            else if ((this.tintTransform != null) && (this.tintTransform.InputValueCount == 1))
            {
                // b records whether a branch produced a color, and only then is the result cached.
                // Unsupported combinations therefore run the function again on each call and
                // return black.
                bool b = false;
                if (this.tintTransform.OutputValueCount == 4)
                {
                    double[] d = this.tintTransform.ProcessRequest(values);
                    // Four outputs are read as CMYK when the alternate is DeviceCMYK or ICCBased;
                    // any other alternate leaves the color black.
                    if ((this.alternateColorSpace.Type == PDFColorSpaceType.DeviceCMYK)||
                        (this.alternateColorSpace.Type == PDFColorSpaceType.ICCBased))
                    {
                        color = new PDFCmykColor((d[0]), (d[1]), (d[2]), (d[3]));
                        b = true;
                    }
                }
                else if (this.tintTransform.OutputValueCount == 3)
                {
                    double[] doubles = this.tintTransform.ProcessRequest(values);
                    if ((this.alternateColorSpace.Type == PDFColorSpaceType.DeviceRGB) ||
                        (this.alternateColorSpace.Type == PDFColorSpaceType.CalRGB) ||
                        (this.alternateColorSpace.Type == PDFColorSpaceType.ICCBased))
                    {
                        // Outputs are rounded to bytes as in the other color spaces, so 0.5
                        // becomes 128.
                        color = new PDFRgbColor((byte)((255 * doubles[0]) + 0.5), (byte)((255 * doubles[1]) + 0.5), (byte)((255 * doubles[2]) + 0.5));
                        b = true;
                    }
                    else if(this.alternateColorSpace.Type == PDFColorSpaceType.Lab)
                    {
                        // A Lab alternate passes the three outputs to its own conversion, which
                        // clamps a* and b* within that output array.
                        color = alternateColorSpace.ConvertToRGB(doubles);
                        b = true;
                    }
                }
                else if (this.tintTransform.OutputValueCount == 1)
                {
                    double[] doubles = this.tintTransform.ProcessRequest(values);
                    if (this.alternateColorSpace.Type == PDFColorSpaceType.DeviceGray)
                    {
                        // A single output with a DeviceGray alternate becomes a gray level.
                        color = new PDFGrayColor((doubles[0]));
                        b = true;
                    }

                }
                // The RGB form is stored, so a later cache hit gets the same color back through
                // GetRgb.
                if (b)
                    this.clrcache[values[0]] = color.GetRgb();
            }

            return color.GetRgb();
        }
    }
}
