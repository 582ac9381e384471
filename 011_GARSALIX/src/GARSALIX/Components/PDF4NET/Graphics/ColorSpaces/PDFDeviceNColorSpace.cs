/*
 * Wraps a DeviceN color space array laid out as the family name, the colorant names, the alternate
 * color space, the tint transform and an optional attributes entry at index 4. The raw constructor
 * reads the wrapper fields from an existing array, and the default one builds a new array. The
 * property setters write each new value back into its slot, so the array always holds the current
 * state. ColorantNames shares the names array, so editing the collection edits the array.
 * ConvertToRGB runs the tint transform and reads its outputs as CMYK or RGB depending on the
 * alternate space, and falls back to black otherwise.
 */
using System;
using System.Text;

using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Functions;
namespace GARSALIX.Components.PDF4NET.Graphics.ColorSpaces
{
	using PDFObject = GARSALIX.Components.PDF4NET.Cos.PDFObject;
	/// <summary>
	/// PDF DeviceN color space.
	/// </summary>
	public class PDFDeviceNColorSpace : PDFColorSpace
	{
        private PDFFunction tintTransform;
        private PDFDeviceNColorNameCollection colorNameCollection;
        private PDFColorSpace alternateColorSpace;

        private PDFDeviceNAttributes attributes;

        /// <summary>
        /// Initializes a new instance of the PDFDeviceNColorSpace class from a raw DeviceN color space.
        /// </summary>
        /// <param name="rawColorSpace">The raw DeviceN color space</param>
        public PDFDeviceNColorSpace(PDFArray rawColorSpace) : base(rawColorSpace)
        {
            // Item 1 is kept by reference in the collection, so names added or removed later
            // change this color space's array.
            PDFArray names = this.RawDeviceNColorSpace.arrayItem(1);
            this.colorNameCollection = new PDFDeviceNColorNameCollection(names);

            PDFObject alternateSpace = this.RawDeviceNColorSpace.GetItem(2);

            this.alternateColorSpace = PDFColorSpace.CreateColorSpace(alternateSpace);

            // Item 3 may be a stream object or a direct dictionary. A dictionary is wrapped in a
            // PDFCosObject and stored back, so the function and the array refer to the same
            // object.
            PDFCosObject tintTransformObject = this.RawDeviceNColorSpace.cosObjectItem(3);
            if (tintTransformObject == null)
            {
                PDFDictionary tintTransformDictionary = this.RawDeviceNColorSpace.dictItem(3);
                if (tintTransformDictionary != null)
                {
                    tintTransformObject = new PDFCosObject(tintTransformDictionary);
                    this.RawDeviceNColorSpace[3] = tintTransformObject;
                }
            }
            if (tintTransformObject != null)
            {
                this.tintTransform = PDFFunction.CreateFunction(tintTransformObject);
            }

            // Attributes are optional, so index 4 is read only when the array has more than four
            // items; a missing or non-dictionary entry leaves Attributes null.
            if (this.RawDeviceNColorSpace.Length > 4)
            {
                PDFCosObject attributesObject = this.RawDeviceNColorSpace.cosObjectItem(4);
                if (attributesObject == null)
                {
                    PDFDictionary attributesDictionary = this.RawDeviceNColorSpace.dictItem(4);
                    if (attributesDictionary != null)
                    {
                        attributesObject = new PDFCosObject(attributesDictionary);
                        this.RawDeviceNColorSpace[4] = attributesObject;
                    }
                }
                if (attributesObject != null)
                {
                    this.attributes = new PDFDeviceNAttributes(attributesObject);
                }
            }
            this.type = PDFColorSpaceType.DeviceN;
        }

        /// <summary>
        /// Initializes a new instance of the PDFDeviceNColorSpace class.
        /// </summary>
        public PDFDeviceNColorSpace() : base(new PDFArray())
        {
            // Items are appended in the fixed order name, names, alternate, tint transform,
            // because the rest of the class addresses them by index 1 to 3.
            this.RawDeviceNColorSpace.Add(new PDFName("/DeviceN"));

            PDFArray names = new PDFArray();
            this.RawDeviceNColorSpace.Add(names);
            this.colorNameCollection = new PDFDeviceNColorNameCollection(names);

            // default alternate color space is CMYK
            this.alternateColorSpace = new PDFDeviceColorSpace(PDFDeviceColorSpaceType.DeviceCMYK);
            this.RawDeviceNColorSpace.Add(this.alternateColorSpace.RawColorSpace);
            
            // default tint transform copies the tint into every CMYK component
            this.tintTransform = new PDFType4Function();
            // Domain holds one min/max pair, so the function takes one input; Range holds four
            // pairs, one for each CMYK output.
            this.tintTransform.Domain = new double[] { 0.0, 1.0 };
            this.tintTransform.Range = new double[] { 0.0, 1.0, 0.0, 1.0, 0.0, 1.0, 0.0, 1.0 };
            (this.tintTransform as PDFType4Function).Stream = System.Text.Encoding.ASCII.GetBytes("{dup dup dup}");
            this.RawDeviceNColorSpace.Add(this.tintTransform.RawFunction);
            this.type = PDFColorSpaceType.DeviceN;
        }

        internal PDFArray RawDeviceNColorSpace
        {
            get
            {
                return this.RawColorSpace as PDFArray;
            }
        }

        /// <summary>
        /// Gets or sets the tint transform function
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
                this.RawDeviceNColorSpace[3] = this.tintTransform.RawFunction;
            }
        }

        /// <summary>
        /// Gets the collection of colorant names.
        /// </summary>
        public PDFDeviceNColorNameCollection ColorantNames
        {
            get
            {
                return this.colorNameCollection;
            }
        }

        /// <summary>
        /// Gets or sets the alternate color space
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
                this.RawDeviceNColorSpace[2] = this.alternateColorSpace.RawColorSpace;
            }
        }

        /// <summary>
        /// Gets or sets the colorant attributes
        /// </summary>
        public PDFDeviceNAttributes Attributes
        {
            get
            {
                return this.attributes;
            }
            set
            {
                // Setting null drops the trailing attributes entry only when the array has exactly
                // five items; in any other case only the field is cleared.
                if ((value == null) && (this.RawDeviceNColorSpace.Length == 5))
                {
                    this.RawDeviceNColorSpace.RemoveAt(4);
                }
                this.attributes = value;
                if (this.attributes != null)
                {
                    // An existing index 4 is overwritten; otherwise the attributes are appended to
                    // the end of the array.
                    if (this.RawDeviceNColorSpace.Length > 4)
                    {
                        this.RawDeviceNColorSpace[4] = this.attributes.RawAttributes;
                    }
                    else
                    {
                        this.RawDeviceNColorSpace.Add(this.attributes.RawAttributes);
                    }
                }
            }
        }

        internal override PDFRgbColor ConvertToRGB(double[] values)
        {
            // default return value if the color space is not understood
            PDFColor color = new PDFRgbColor(0,0,0);
            // Conversion needs a tint transform whose input count equals the number of colorant
            // names, so a new color space with no names added yet takes the black default.
            if ((this.tintTransform != null) && (this.tintTransform.InputValueCount == this.colorNameCollection.Count))
            {
                // Four outputs are accepted only with a DeviceCMYK alternate, and they are handed
                // to a CMYK color whose GetRgb does the final conversion.
                if ((this.tintTransform.OutputValueCount == 4) && (this.alternateColorSpace.Type == PDFColorSpaceType.DeviceCMYK))
                {
                    double[] doubles = this.tintTransform.ProcessRequest(values);
                    color = new PDFCmykColor(doubles[0], doubles[1], doubles[2], doubles[3]);
                }
                else if (this.tintTransform.OutputValueCount == 3)
                {
                    if ((this.alternateColorSpace.Type == PDFColorSpaceType.DeviceRGB)
                        || (this.alternateColorSpace.Type == PDFColorSpaceType.CalRGB)
                        || (this.alternateColorSpace.Type == PDFColorSpaceType.ICCBased))
                    {
                        double[] doubles = this.tintTransform.ProcessRequest(values);
                        // Each 0..1 output is scaled to 0..255 and rounded by adding 0.5 before
                        // the byte cast, so 0.2 gives 51.5 and becomes 51, and 1.0 gives 255.5 and
                        // becomes 255.
                        color = new PDFRgbColor((byte)((255 * doubles[0]) + 0.5), (byte)((255 * doubles[1]) + 0.5), (byte)((255 * doubles[2]) + 0.5));
                    }
                }
            }
            // GetRgb turns whichever color was built into the RGB result; the default is already
            // black.
            return color.GetRgb();
        }
	}
}
