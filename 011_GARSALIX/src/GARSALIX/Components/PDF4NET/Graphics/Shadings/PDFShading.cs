using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics.ColorSpaces;

namespace GARSALIX.Components.PDF4NET.Graphics.Shadings
{
    /// <summary>
    /// The base class for the shading model.
    /// </summary>
    public class PDFShading
    {
        private PDFCosObject m_shadingObject;
        private PDFColorSpace m_colorSpace;
        /// <summary>
        /// Initializes a new instance of <see cref="PDFShading"/>.
        /// </summary>
        public PDFShading()
        {
            // The object has to exist before ColorSpace is set, because that setter writes into
            // its dictionary.
            m_shadingObject = new PDFCosObject();
            ColorSpace = new PDFDeviceColorSpace(PDFDeviceColorSpaceType.DeviceRGB);
            // Each shading gets a unique name of the form /SH_ followed by 32 upper-case hex
            // digits, so two shadings never share one.
            Guid uid = Guid.NewGuid();
            string sUid = uid.ToString("N").ToUpper();
            m_shadingObject.Dictionary.SetName("/Name", string.Format("/SH_{0}", sUid));
        }

        internal PDFCosObject ShadingObject
        {
            get { return m_shadingObject; }
        }

        internal string Name
        {
            get
            {
                return m_shadingObject.Dictionary.GetString("/Name", "");
            }
        }
        /// <summary>
        /// Gets the type of pattern shading.
        /// </summary>
        public PDFShadingType Type
        {
            get
            {
                // This reads 0 until a subclass constructor writes /ShadingType.
                return (PDFShadingType)m_shadingObject.Dictionary.GetInt("/ShadingType", 0);
            }
        }
        /// <summary>
        /// Gets or sets the color space in which color values are expressed.
        /// </summary>
        public PDFColorSpace ColorSpace
        {
            get
            {
                return m_colorSpace;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("ColorSpace", "ColorSpace cannot be null.");
                }
                m_colorSpace = value;
                // The field and /ColorSpace are kept in step; the colour setters in subclasses go
                // through here as well.
                m_shadingObject.Dictionary["/ColorSpace"] = m_colorSpace.RawColorSpace;
            }
        }
        /// <summary>
        /// Gets or sets a flag specifing whether to filter the shading function to prevent aliasing
        /// artifacts.
        /// </summary>
        public bool AntiAlias
        {
            get
            {
                return m_shadingObject.Dictionary.GetBoolean("/AntiAlias", false);
            }
            set
            {
                m_shadingObject.Dictionary.SetBoolean("/AntiAlias", value);
            }
        }
    }
}
