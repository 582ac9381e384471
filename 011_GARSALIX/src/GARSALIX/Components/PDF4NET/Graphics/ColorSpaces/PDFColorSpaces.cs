using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Graphics.ColorSpaces
{
	using PDFObject = GARSALIX.Components.PDF4NET.Cos.PDFObject;
    /// <summary>
    /// Represents a PDF Color space
    /// </summary>
    /// <remarks>This class is the base for all color spaces.</remarks>
    public class PDFColorSpace
    {
        /// <summary>
        /// Stores the raw color space
        /// </summary>
        private PDFObject rawColorSpace;

        /// <summary>
        /// The color space name.
        /// </summary>
        protected string name;
        /// <summary>
        /// The color space type.
        /// </summary>
        protected PDFColorSpaceType type;

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFColorSpace"/> class.
        /// </summary>
        /// <param name="rawColorSpace">The raw color space.</param>
        internal PDFColorSpace(PDFObject rawColorSpace)
        {
            this.rawColorSpace = rawColorSpace;
            this.type = PDFColorSpaceType.Unknown;

            // A random GUID gives each instance a unique resource name, so two colour spaces never
            // collide in a resource dictionary.
            this.name = "/CS_" + Guid.NewGuid().ToString("N").ToUpper();
        }

        /// <summary>
        /// Gets the raw color space.
        /// </summary>
        /// <value>The raw color space.</value>
        internal PDFObject RawColorSpace
        {
            get { return this.rawColorSpace; }
            set { this.rawColorSpace = value; }
        }

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        /// <value>The Name.</value>
        internal virtual string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>
        /// Gets the color space type.
        /// </summary>
        /// <value>The type.</value>
        public PDFColorSpaceType Type
        {
            get { return this.type; }
        }

        internal PDFRgbColor ConvertToRGB(byte[] b)
        {
            double[] values = new double[b.Length];

            for (int i = 0; i < values.Length; i++)
            {
                // Bytes are scaled to the 0 to 1 range before the double overload is called.
                values[i] = b[i] / 255.0;
            }
            return ConvertToRGB(values);
        }
        /// <summary>
        /// Converts a color to RGB.
        /// </summary>
        /// <param name="colorData">The color data.</param>
        /// <returns></returns>
        internal virtual PDFRgbColor ConvertToRGB(double[] colorData)
        {
            // The base class cannot convert colours and returns null; callers must be ready for
            // that.
            return null;
        }

        /// <summary>
        /// Captures a PDF Color Space stored as raw data, giving access to its properties
        /// </summary>
        /// <param name="rawColorSpace"><c>PDFObject</c> representing a valid PDF color space</param>
        /// <returns><c>PDFColorSpace</c> representing the information provided</returns>
        internal static PDFColorSpace CreateColorSpace(PDFObject rawColorSpace)
        {
            PDFColorSpace colorSpace = null;

            // A bare name such as /DeviceRGB becomes a device colour space; an array is dispatched
            // on its first element. Any other object, or an empty array, gives null.
            PDFName name = rawColorSpace as PDFName;
            if (name != null)
            {
                colorSpace = new PDFDeviceColorSpace(name);
            }
            else
            {
                PDFArray array = rawColorSpace as PDFArray;
                if (array != null && array.Length > 0)
                {

                    string csType = array.nameItem(0);

                    switch (csType)
                    {
                        case "/DeviceRGB":
                        case "/DeviceCMYK":

                        case "/DeviceGray":
                            // Array forms of the device spaces are reduced to their name element.
                            colorSpace = new PDFDeviceColorSpace(array.GetItem(0) as PDFName);
                            break;

                        case "/ICCBased":
                            colorSpace = new PDFICCColorSpace(array);
                            break;

                        case "/Indexed":
                            colorSpace = new PDFIndexedColorSpace(array);
                            break;

                        case "/Separation":
                            colorSpace = new PDFSeparationColorSpace(array);
                            break;

                        case "/Lab":
                            colorSpace = new PDFLabColorSpace(array);
                            break;

                        case "/CalGray":
                            colorSpace = new PDFCalGrayColorSpace(array);
                            break;

                        case "/CalRGB":
                            colorSpace = new PDFCalRgbColorSpace(array);
                            break;

                        case "/DeviceN":
                            colorSpace = new PDFDeviceNColorSpace(array);
                            break;

                        default:
                            // Unrecognised types are kept as a generic colour space, whose
                            // conversion returns null.
                            colorSpace = new PDFColorSpace(array);
                            break;
                    }

                }
            }

            return colorSpace;

        }


    }

    /// <summary>
    /// Represents a CalGray Color Space
    /// </summary>
    public class PDFCalGrayColorSpace : PDFColorSpace
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PDFCalGrayColorSpace"/> class.
        /// </summary>
        /// <param name="rawColorSpace">The raw color space.</param>
        internal PDFCalGrayColorSpace(PDFArray rawColorSpace)
            : base(rawColorSpace)
        {

            // An indirect reference to the parameter dictionary is replaced by the dictionary
            // itself, so the property accessors can read element 1 directly.
            PDFCosObject cosObject = this.RawCalGrayColorSpace.cosObjectItem(1);
            if (cosObject != null)
            {
                this.RawCalGrayColorSpace[1] = cosObject.Dictionary;
            }

            type = PDFColorSpaceType.CalGray;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFCalGrayColorSpace"/> class.
        /// </summary>
        public PDFCalGrayColorSpace()
            : base(new PDFArray())
        {
            this.RawCalGrayColorSpace.Add(new PDFName(@"/CalGray"));
            this.RawCalGrayColorSpace.Add(new PDFDictionary());
            // The defaults give a D65 white point and a linear gamma of 1.
            this.WhitePoint = new double[] { 0.9505, 1.0, 1.089 };
            this.Gamma = 1.0;
            type = PDFColorSpaceType.CalGray;
        }

        /// <summary>
        /// Gets the raw CalGray color space.
        /// </summary>
        /// <value>The raw CalGray color space.</value>
        internal PDFArray RawCalGrayColorSpace
        {
            get
            {
                return this.RawColorSpace as PDFArray;
            }
        }
        /// <summary>
        /// Gets or sets the CalGray WhitePoint.
        /// </summary>
        /// <value>The CalGray WhitePoint.</value>
        public double[] WhitePoint
        {
            get
            {
                double[] whitePoint = null;

                PDFDictionary dictionary = this.RawCalGrayColorSpace.dictItem(1);
                PDFArray rawWhitePoint = dictionary.GetValue(@"/WhitePoint", (PDFArray)null);

                if (rawWhitePoint != null)
                {
                    whitePoint = rawWhitePoint.ToDoubleArray();
                }

                return whitePoint;
            }
            set
            {
                // A white point is required, so null is rejected; BlackPoint, by contrast, accepts
                // null to remove the entry.
                if (value == null)
                    throw new ArgumentNullException("WhitePoint", "WhitePoint cannot be null.");

                if (value.Length != 3)
                    throw new ArgumentOutOfRangeException("WhitePoint", "WhitePoint array must have 3 elements.");

                PDFDictionary dictionary = this.RawCalGrayColorSpace.dictItem(1);
                dictionary.SetValue(@"/WhitePoint", new PDFArray(value));
            }
        }

        /// <summary>
        /// Gets or sets the CalGray BlackPoint.
        /// </summary>
        /// <value>The CalGray BlackPoint.</value>
        public double[] BlackPoint
        {
            get
            {
                double[] blackPoint = null;

                PDFDictionary dictionary = this.RawCalGrayColorSpace.dictItem(1);
                PDFArray rawBlackPoint = dictionary.GetValue(@"/BlackPoint", (PDFArray)null);

                if (rawBlackPoint != null)
                {
                    blackPoint = rawBlackPoint.ToDoubleArray();
                }

                return blackPoint;
            }
            set
            {
                if (value != null && value.Length != 3)
                {
                    throw new ArgumentOutOfRangeException("BlackPoint", value, "BlackPoint array must have 3 elements.");
                }

                PDFDictionary dictionary = this.RawCalGrayColorSpace.dictItem(1);
                if (value != null)
                {
                    dictionary.SetValue(@"/BlackPoint", new PDFArray(value));
                }
                else
                {
                    dictionary.RemoveObject(@"/BlackPoint");
                }
            }
        }

        /// <summary>
        /// Gets or sets the CalGray Gamma value.
        /// </summary>
        /// <value>The Gamma value.</value>
        public double Gamma
        {
            get
            {
                PDFDictionary dictionary = this.RawCalGrayColorSpace.dictItem(1);
                // When /Gamma is missing the value 1.0 is returned, meaning linear.
                return dictionary.GetValue(@"/Gamma", 1.0);
            }
            set
            {
                PDFDictionary dictionary = this.RawCalGrayColorSpace.dictItem(1);
                dictionary.SetValue(@"/Gamma", value);
            }
        }

        /// <summary>
        /// This overload accepts one component in the 0 to 1 range; any other length gives black.
        /// </summary>
        internal override PDFRgbColor ConvertToRGB(double[] colorData)
        {
            PDFRgbColor newcolor = new PDFRgbColor(0, 0, 0);

            if (colorData != null && colorData.Length == 1)
            {

                // The white point is read from the dictionary, so a missing /WhitePoint makes this
                // method throw. Gamma and BlackPoint are not applied.
                double[] whitePoint = this.WhitePoint;
                double x = whitePoint[0] * colorData[0];
                double y = whitePoint[1] * colorData[0];
                double z = whitePoint[2] * colorData[0];
                double[] xyz = new double[3];

                // These are the standard XYZ to linear sRGB matrix coefficients.
                xyz[0] = x * 3.2410 - y * 1.5374 - z * 0.4986;
                xyz[1] = -x * 0.9692 + y * 1.8760 + z * 0.0416;
                xyz[2] = x * 0.0556 - y * 0.2040 + z * 1.0570;

                for (int i = 0; i < 3; i++)
                {
                    // sRGB transfer curve, then clamp to 0..1. For example, 0.5 linear becomes
                    // about 0.735, which is byte 188.
                    xyz[i] = (xyz[i] <= 0.0031308) ? 12.92 * xyz[i] : 1.055 * Math.Pow(xyz[i], 1.0 / 2.4) - 0.055;
                    xyz[i] = (xyz[i] > 1) ? 1.0 : (xyz[i] < 0) ? 0 : xyz[i];

                }



                newcolor = new PDFRgbColor((byte)((255.0 * xyz[0]) + 0.5), (byte)((255.0 * xyz[1]) + 0.5), (byte)((255.0 * xyz[2]) + 0.5));
            }

            return newcolor;
        }
    }


    /// <summary>
    /// Represents a CalRGB Color Space
    /// </summary>
    public class PDFCalRgbColorSpace : PDFColorSpace
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PDFCalRgbColorSpace"/> class.
        /// </summary>
        /// <param name="rawColorSpace">The raw color space.</param>
        internal PDFCalRgbColorSpace(PDFArray rawColorSpace)
            : base(rawColorSpace)
        {

            PDFCosObject cosObject = this.RawCalRgbColorSpace.cosObjectItem(1);
            if (cosObject != null)
            {
                this.RawCalRgbColorSpace[1] = cosObject.Dictionary;
            }

            type = PDFColorSpaceType.CalRGB;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFCalRgbColorSpace"/> class.
        /// </summary>
        public PDFCalRgbColorSpace()
            : base(new PDFArray())
        {
            this.RawCalRgbColorSpace.Add(new PDFName(@"/CalRGB"));
            this.RawCalRgbColorSpace.Add(new PDFDictionary());
            // Gamma and Matrix are left unset by this constructor, so ConvertToRGB would fail
            // until both are assigned.
            this.WhitePoint = new double[] { 0.9505, 1.0, 1.089 };
            type = PDFColorSpaceType.CalRGB;
        }

        /// <summary>
        /// Gets the raw color space.
        /// </summary>
        /// <value>The raw color space.</value>
        internal PDFArray RawCalRgbColorSpace
        {
            get
            {
                return this.RawColorSpace as PDFArray;
            }
        }
        /// <summary>
        /// Gets or sets the CalRGB WhitePoint.
        /// </summary>
        /// <value>The CalRGB WhitePoint.</value>
        public double[] WhitePoint
        {
            get
            {
                double[] whitePoint = null;

                PDFDictionary dictionary = this.RawCalRgbColorSpace.dictItem(1);
                PDFArray rawWhitePoint = dictionary.GetValue(@"/WhitePoint", (PDFArray)null);

                if (rawWhitePoint != null)
                {
                    whitePoint = rawWhitePoint.ToDoubleArray();
                }

                return whitePoint;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("WhitePoint", "WhitePoint cannot be null.");

                if (value.Length != 3)
                    throw new ArgumentOutOfRangeException("WhitePoint", "WhitePoint array must have 3 elements.");

                PDFDictionary dictionary = this.RawCalRgbColorSpace.dictItem(1);
                dictionary.SetValue(@"/WhitePoint", new PDFArray(value));
            }
        }



        /// <summary>
        /// Gets or sets the CalRGB BlackPoint.
        /// </summary>
        /// <value>The CalRGB BlackPoint.</value>
        public double[] BlackPoint
        {
            get
            {
                double[] blackPoint = null;

                PDFDictionary dictionary = this.RawCalRgbColorSpace.dictItem(1);
                PDFArray rawBlackPoint = dictionary.GetValue(@"/BlackPoint", (PDFArray)null);

                if (rawBlackPoint != null)
                {
                    blackPoint = rawBlackPoint.ToDoubleArray();
                }

                return blackPoint;
            }
            set
            {
                if (value != null && value.Length != 3)
                {
                    throw new ArgumentOutOfRangeException("BlackPoint", value, "BlackPoint array must have 3 elements.");
                }

                PDFDictionary dictionary = this.RawCalRgbColorSpace.dictItem(1);
                if (value != null)
                {
                    dictionary.SetValue(@"/BlackPoint", new PDFArray(value));
                }
                else
                {
                    dictionary.RemoveObject(@"/BlackPoint");
                }
            }
        }

        /// <summary>
        /// Gets or sets the CalRGB Gamma.
        /// </summary>
        /// <value>The CalRGB Gamma.</value>
        public double[] Gamma
        {
            get
            {
                double[] gamma = null;

                PDFDictionary dictionary = this.RawCalRgbColorSpace.dictItem(1);
                PDFArray rawGamma = dictionary.GetValue(@"/Gamma", (PDFArray)null);

                if (rawGamma != null)
                {
                    gamma = rawGamma.ToDoubleArray();
                }

                return gamma;
            }
            set
            {
                if (value != null && value.Length != 3)
                {
                    throw new ArgumentOutOfRangeException("Gamma", value, "Gamma array must have 3 elements.");
                }

                PDFDictionary dictionary = this.RawCalRgbColorSpace.dictItem(1);
                if (value != null)
                {
                    dictionary.SetValue(@"/Gamma", new PDFArray(value));
                }
                else
                {
                    dictionary.RemoveObject(@"/Gamma");
                }
            }
        }

        /// <summary>
        /// Gets or sets the CalRGB Matrix.
        /// </summary>
        /// <value>The CalRGB Matrix.</value>
        public double[] Matrix
        {
            get
            {
                double[] gamma = null;

                PDFDictionary dictionary = this.RawCalRgbColorSpace.dictItem(1);
                PDFArray rawGamma = dictionary.GetValue(@"/Matrix", (PDFArray)null);

                if (rawGamma != null)
                {
                    gamma = rawGamma.ToDoubleArray();
                }

                return gamma;
            }
            set
            {
                // Nine values are stored as the PDF /Matrix entry; they are read column-wise as XA
                // YA ZA, XB ...
                if (value != null && value.Length != 9)
                {
                    throw new ArgumentOutOfRangeException("Matrix", value, "Matrix array must have 9 values.");
                }

                PDFDictionary dictionary = this.RawCalRgbColorSpace.dictItem(1);
                if (value != null)
                {
                    dictionary.SetValue(@"/Matrix", new PDFArray(value));
                }
                else
                {
                    dictionary.RemoveObject(@"/Matrix");
                }
            }
        }


        internal override PDFRgbColor ConvertToRGB(double[] colorData)
        {
            PDFRgbColor newcolor = new PDFRgbColor(0, 0, 0);

            if (colorData != null && colorData.Length == 3)
            {
                double[] gamma = this.Gamma;
                for (int i = 0; i < colorData.Length; i++)
                {
                    // Rounding to 8 bits before applying gamma quantises the input to 256 levels.
                    colorData[i] = (int)(255.0 * colorData[i] + 0.5);
                    // Each channel is raised to its own gamma from /Gamma; a missing /Gamma entry
                    // makes this throw.
                    colorData[i] = (int)(255.0 * Math.Pow(colorData[i] / 255.0, gamma[i]) + 0.5);
                    colorData[i] = colorData[i] / 255.0;
                }

                double[] matrix = this.Matrix;
                //       X = MA * R + MB * G + MC * B
                //       Y = MD * R + ME * G + MF * B
                //       Z = MG * R + MH * G + MI * B


                double x = matrix[0] * colorData[0] + matrix[3] * colorData[1] + matrix[6] * colorData[2];
                // Matrix entries 0, 3 and 6 feed X, following the PDF element order XA YA ZA, XB
                // YB ZB, XC YC ZC.
                double y = matrix[1] * colorData[0] + matrix[4] * colorData[1] + matrix[7] * colorData[2];
                double z = matrix[2] * colorData[0] + matrix[5] * colorData[1] + matrix[8] * colorData[2];

                double[] rgb = new double[3];

                // These are XYZ to linear sRGB coefficients.
                rgb[0] = x *  3.240479 - y * 1.537150 - z * 0.498535;
                rgb[1] = -x * 0.969256 + y * 1.875992 + z * 0.041556;
                rgb[2] = x *  0.055648 - y * 0.204043 + z * 1.057311;

                for (int i = 0; i < 3; i++)
                {
                    // This applies the same sRGB encoding and clamping as CalGray, so the byte
                    // cast never overflows.
                    rgb[i] = (rgb[i] <= 0.0031308) ? 12.92 * rgb[i] : 1.055 * Math.Pow(rgb[i], 1.0 / 2.4) - 0.055;
                    rgb[i] = (rgb[i] > 1) ? 1.0 : (rgb[i] < 0) ? 0 : rgb[i];
                }


                newcolor = new PDFRgbColor((byte)((255.0 * rgb[0]) + 0.5), (byte)((255.0 * rgb[1]) + 0.5), (byte)((255.0 * rgb[2]) + 0.5));
            }

            return newcolor;
        }

    }

    /// <summary>
    /// Represents a read-only collection of color spaces. 
    /// </summary>
    public class PDFColorSpaceCollection : ReadOnlyCollection<PDFColorSpace>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PDFColorSpaceCollection"/> class.
        /// </summary>
        /// <param name="colorspaces">The list of color spaces.</param>
        internal PDFColorSpaceCollection(IList<PDFColorSpace> colorspaces)
            : base(colorspaces)
        {

        }
    }

    /// <summary>
    /// PDF 1.6 Spec. Section 4.5.5 NChannel Color Spaces
    /// </summary>
    public class PDFDeviceNAttributes
    {
        /// <summary>
        /// PDFCosObject representing the attributes.
        /// </summary>
        private PDFCosObject rawAttributes;

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFDeviceNAttributes"/> class.
        /// </summary>
        /// <param name="rawAttributes">The raw attributes.</param>
        internal PDFDeviceNAttributes(PDFCosObject rawAttributes)
        {
            // The attributes are held by reference and not copied.
            this.rawAttributes = rawAttributes;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFDeviceNAttributes"/> class.
        /// </summary>
        public PDFDeviceNAttributes()
            : this(new PDFCosObject())
        {
        }

        /// <summary>
        /// Gets or sets the raw attributes.
        /// </summary>
        /// <value>The raw attributes.</value>
        internal PDFCosObject RawAttributes
        {
            get { return rawAttributes; }
            set { rawAttributes = value; }
        }
    }
}
