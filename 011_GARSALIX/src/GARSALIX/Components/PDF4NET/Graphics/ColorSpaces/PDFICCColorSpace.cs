/*
 * Wraps an ICCBased color space array whose item 1 is a stream object. The stream holds the
 * profile bytes, and its dictionary holds /N, /Alternate and /Range. The properties read or write
 * that dictionary or stream on each access, except AlternateColorSpace, which is also kept in a
 * field. ConvertToRGB does not use the profile: it reads the input values as colors of the
 * alternate space, but only when the number of values matches that space.
 */
using System;
using System.Collections.Generic;

using GARSALIX.Components.PDF4NET.Cos;
namespace GARSALIX.Components.PDF4NET.Graphics.ColorSpaces
{
	using PDFObject = GARSALIX.Components.PDF4NET.Cos.PDFObject;
    /// <summary>
    /// PDF ICCBased color space
    /// </summary>
    public class PDFICCColorSpace : PDFColorSpace
    {
        private PDFColorSpace alternateColorSpace;

        internal PDFICCColorSpace(PDFArray rawColorSpace)
            : base(rawColorSpace)
        {
            // Item 1 is expected to be a stream object, and its dictionary is read directly.
            PDFCosObject cos = this.RawICCBasedColorSpace.cosObjectItem(1);

            PDFObject altcs = cos.Dictionary.GetObject("/Alternate");
            if (altcs != null)
            {
                this.alternateColorSpace = PDFColorSpace.CreateColorSpace(altcs);
            }
            // With no usable /Alternate, the alternate is derived from /N: 1 gives DeviceGray, 3
            // DeviceRGB and 4 DeviceCMYK. Any other count, including a missing /N read as 0,
            // leaves it null.
            if (this.alternateColorSpace == null)
            {
                int n = cos.Dictionary.GetInt("/N", 0);
                switch (n)
                {
                    case 1:
                        this.alternateColorSpace = new PDFDeviceColorSpace(PDFDeviceColorSpaceType.DeviceGray);
                        break;
                    case 3:
                        this.alternateColorSpace = new PDFDeviceColorSpace(PDFDeviceColorSpaceType.DeviceRGB);
                        break;
                    case 4:
                        this.alternateColorSpace = new PDFDeviceColorSpace(PDFDeviceColorSpaceType.DeviceCMYK);
                        break;
                }
            }

            this.type = PDFColorSpaceType.ICCBased;
        }

        /// <summary>
        /// Initializes a new instance of the PDFICCColorSpace class.
        /// </summary>
        public PDFICCColorSpace() : base(new PDFArray())
        {
            this.RawICCBasedColorSpace.Add(new PDFName("/ICCBased"));

            // The stream object must be in the array before the property setters below run,
            // because they fetch it from item 1.
            PDFCosObject cos = new PDFCosObject();
            this.RawICCBasedColorSpace.Add(cos);

            // Going through the properties rather than the fields writes /Alternate and /N into
            // the stream dictionary, which gives a three-component RGB entry.
            this.AlternateColorSpace = new PDFDeviceColorSpace(PDFDeviceColorSpaceType.DeviceRGB);
            this.ColorComponents = 3;

            this.type = PDFColorSpaceType.ICCBased;
        }

        internal PDFArray RawICCBasedColorSpace
        {
            get
            {
                return this.RawColorSpace as PDFArray;
            }
        }

        /// <summary>
        /// Get or sets the raw stream of the ICC profile
        /// </summary>
        public byte[] ProfileData
        {
            get
            {
                PDFCosObject cos = this.RawICCBasedColorSpace.cosObjectItem(1);
                return cos.Stream;
            }
            set
            {
                PDFCosObject cos = this.RawICCBasedColorSpace.cosObjectItem(1);
                cos.Stream = value;
            }
        }

        /// <summary>
        /// Gets or sets the color space to be used if the embedded profile is not understood.
        /// </summary>
        public PDFColorSpace AlternateColorSpace
        {
            get
            {
                return this.alternateColorSpace;
            }
            set
            {
                PDFCosObject cos = this.RawICCBasedColorSpace.cosObjectItem(1);
                // Null removes /Alternate from the dictionary; a non-null value replaces the entry
                // with the raw form of the new color space.
                if (value == null)
                {
                    cos.Dictionary.RemoveObject("/Alternate");
                }
                this.alternateColorSpace = value;
                if (this.alternateColorSpace != null)
                {
                    cos.Dictionary["/Alternate"] = this.alternateColorSpace.RawColorSpace;
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of color components.
        /// </summary>
        public int ColorComponents
        {
            get
            {
                PDFCosObject cos = this.RawICCBasedColorSpace.cosObjectItem(1);
                return cos.Dictionary.GetInt("/N", 0);
            }
            set
            {
                // Only 1, 3 and 4 components are accepted; any other count throws before the
                // dictionary is touched.
                switch (value)
                {
                    case 1:
                    case 3:
                    case 4:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("ColorComponents", "ColorComponents must be 1, 3 or 4.");
                }
                PDFCosObject cos = this.RawICCBasedColorSpace.cosObjectItem(1);
                cos.Dictionary["/N"] = new PDFNumber(value);
            }
        }

        /// <summary>
        /// Gets the optional array Range
        /// </summary>
        public double[] Range
        {
            get
            {
                double[] range = null;
                PDFCosObject cos = this.RawICCBasedColorSpace.cosObjectItem(1);
                // The getter returns a new double array, or null when there is no /Range; setting
                // null removes the entry.
                PDFArray a = cos.Dictionary.GetArray("/Range", null);
                if (a != null)
                {
                    range = a.ToDoubleArray();
                }
                return range;
            }
            set
            {
                PDFCosObject cos = this.RawICCBasedColorSpace.cosObjectItem(1);
                if (value != null)
                {
                    cos.Dictionary["/Range"] = new PDFArray(value);
                }
                else
                {
                    cos.Dictionary.RemoveObject("/Range");
                }
            }
        }

        internal override PDFRgbColor ConvertToRGB(double[] values)
        {
            PDFColor color = null;
            // Each branch needs both the alternate type and the matching number of values, so
            // three values with a CMYK alternate fall through to black.
            if ((this.alternateColorSpace.Type == PDFColorSpaceType.DeviceRGB) && (values.Length == 3))
            {
                // Values are scaled to 0..255 with rounding, so 0.5 gives 127.5 + 0.5 = 128.
                color = new PDFRgbColor(
                    (byte)((255 * values[0]) + 0.5),
                    (byte)((255 * values[1]) + 0.5),
                    (byte)((255 * values[2]) + 0.5)
                    );
            }
            else if ((this.alternateColorSpace.Type == PDFColorSpaceType.DeviceCMYK) && (values.Length == 4))
            {
                color = new PDFCmykColor(values[0], values[1], values[2], values[3]);
            }
            else if ((this.alternateColorSpace.Type == PDFColorSpaceType.DeviceGray) && (values.Length == 1))
            {
                color = new PDFGrayColor(values[0]);
            }
            // Unmatched combinations give black rather than null, so GetRgb below always has a
            // color to convert.
            if (color == null)
            {
                color = new PDFRgbColor(0, 0, 0);
            }

            return color.GetRgb();
        }
    }
}
