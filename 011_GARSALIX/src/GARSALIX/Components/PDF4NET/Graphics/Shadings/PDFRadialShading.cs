/*
 * Builds a radial shading that blends colours between two circles by writing values into the
 * shading dictionary inherited from PDFShading. The constructor installs a Type 2 interpolation
 * function before setting default black and white colours, because the colour setters write into
 * its C0 and C1. Centres and radii are kept in fields and rewritten as one six-value /Coords array
 * on every change. Domain and the two Extend flags live only in the dictionary.
 */
using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Functions;

namespace GARSALIX.Components.PDF4NET.Graphics.Shadings
{
    /// <summary>
    /// Represents the radial shading model
    /// </summary>
    public class PDFRadialShading : PDFShading
    {
        /// <summary>
        /// Holds the interpolation function whose C0 and C1 are filled by the colour setters.
        /// </summary>
        private PDFFunction m_function;

        /// <summary>
        /// Centres may be null; UpdateCoords then uses (0,0) in their place. The radii start at 0
        /// and are never negative.
        /// </summary>
        private PDFPoint m_startCircleCenter;
        private double m_startCircleRadius;
        private PDFPoint m_endCircleCenter;
        private double m_endCircleRadius;
        private PDFColor m_startColor;
        private PDFColor m_endColor;
        /// <summary>
        /// Initializes a new instance of <see cref="PDFRadialShading"/>.
        /// </summary>
        public PDFRadialShading()
            : base()
        {
            // Marks the dictionary as a radial shading; the base constructor has already set a
            // colour space and a name.
            ShadingObject.Dictionary.SetInt("/ShadingType", (int)PDFShadingType.Radial);
            PDFType2Function func = new PDFType2Function();
            func.Domain = new double[] { 0, 1 };
            func.Exponent = 1;
            // The function must be in place before StartColor and EndColor below, which cast it
            // and write C0 and C1.
            this.Function = func;
            this.StartColor = new PDFRgbColor(0, 0, 0);
            this.EndColor = new PDFRgbColor(1, 1, 1);
        }

        internal PDFFunction Function
        {
            get
            {
                return m_function;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Function", "Function cannot be null.");
                }
                m_function = value;

                this.ShadingObject.Dictionary["/Function"] = m_function.Dictionary;
            }
        }

        /// <summary>
        /// Gets or sets the center of starting circle.
        /// </summary>
        public PDFPoint StartCircleCenter
        {
            get
            {
                return m_startCircleCenter;
            }
            set
            {
                // The circle centres and radii are held in fields and written into the /Coords
                // entry of the dictionary.
                m_startCircleCenter = value;
                UpdateCoords();
            }
        }
        /// <summary>
        /// Gets or sets the radius of starting circle.
        /// </summary>
        public double StartCircleRadius
        {
            get
            {
                return m_startCircleRadius;
            }
            set
            {
                // Negative radii are clamped to 0, so -5 is stored as 0.
                if (value < 0)
                {
                    value = 0;
                }
                m_startCircleRadius = value;
                UpdateCoords();
            }
        }
        /// <summary>
        /// Gets or sets the center of ending circle.
        /// </summary>
        public PDFPoint EndCircleCenter
        {
            get
            {
                return m_endCircleCenter;
            }
            set
            {
                m_endCircleCenter = value;
                UpdateCoords();
            }
        }
        /// <summary>
        /// Gets or sets the radius of ending circle.
        /// </summary>
        public double EndCircleRadius
        {
            get
            {
                return m_endCircleRadius;
            }
            set
            {
                if (value < 0)
                {
                    value = 0;
                }
                // The value has already been clamped to 0 or more before it is stored and written
                // out.
                m_endCircleRadius = value;
                UpdateCoords();
            }
        }

        private void UpdateCoords()
        {
            // A null centre contributes (0,0). For example, a start centre of (10,20) with radius
            // 0, no end centre and end radius 50 gives [10 20 0 0 0 50].
            double x0 = 0, y0 = 0, x1 = 0, y1 = 0;
            if ((object)m_startCircleCenter != null)
            {
                x0 = m_startCircleCenter.X;
                y0 = m_startCircleCenter.Y;
            }
            if ((object)m_endCircleCenter != null)
            {
                x1 = m_endCircleCenter.X;
                y1 = m_endCircleCenter.Y;
            }
            // Unlike the axial shading, /Coords is written on every change, even before both
            // centres are set.
            this.ShadingObject.Dictionary["/Coords"] = new PDFArray(new double[] { x0, y0, m_startCircleRadius, x1, y1, m_endCircleRadius });
        }
        /// <summary>
        /// Gets or sets the 2 element domain array of the shading.
        /// </summary>
        public double[] Domain
        {
            get
            {
                double[] domain = null;
                PDFArray domainArray = this.ShadingObject.Dictionary.GetValue("/Domain", (PDFArray)null);
                if (domainArray != null)
                {
                    domain = domainArray.ToDoubleArray();
                }
                return domain;
            }
            set
            {
                if (value != null)
                {
                    if (value.Length != 2)
                    {
                        // Exactly two values are required; any other length throws before anything
                        // is stored.
                        throw new ArgumentOutOfRangeException("Domain", "Domain array must have 2 elements.");
                    }
                    // Both bounds are clamped into 0..1 in the caller's own array, so {-0.5, 2}
                    // becomes {0, 1}.
                    if (value[0] < 0)
                    {
                        value[0] = 0;
                    }
                    if (value[0] > 1)
                    {
                        value[0] = 1;
                    }
                    if (value[1] < 0)
                    {
                        value[1] = 0;
                    }
                    if (value[1] > 1)
                    {
                        value[1] = 1;
                    }
                    this.ShadingObject.Dictionary["/Domain"] = new PDFArray(value);
                }
                else
                {
                    // Null removes /Domain, and the getter then returns null.
                    this.ShadingObject.Dictionary.RemoveObject("/Domain");
                }
            }
        }
        /// <summary>
        /// Gets or sets the starting color.
        /// </summary>
        public PDFColor StartColor
        {
            get
            {
                return m_startColor;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("StartColor", "StartColor cannot be null.");
                }
                m_startColor = value;
                // The shading's colour space follows the colour set last, which is the end colour
                // after construction.
                ColorSpace = m_startColor.ColorSpace;
                PDFType2Function func2 = this.Function as PDFType2Function;
                // The start colour's components become the function's output at the start of the
                // domain.
                func2.C0 = m_startColor.GetColorValues();
            }
        }
        /// <summary>
        /// Gets or sets the ending color.
        /// </summary>
        public PDFColor EndColor
        {
            get
            {
                return m_endColor;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("EndColor", "EndColor cannot be null.");
                }
                m_endColor = value;
                ColorSpace = m_endColor.ColorSpace;
                PDFType2Function func2 = this.Function as PDFType2Function;
                // The end colour's components become the function's output at the end of the
                // domain.
                func2.C1 = m_endColor.GetColorValues();
            }
        }

        /// <summary>
        /// Gets or sets whether to extend the shading beyond the starting point.
        /// </summary>
        public bool ExtendStart
        {
            get
            {
                // Reads as false when /Extend is missing, shorter than two entries, or non-boolean
                // at index 0.
                bool extendStart = false;
                PDFArray extendArray = this.ShadingObject.Dictionary.GetValue("/Extend", (PDFArray)null);
                if (extendArray != null && extendArray.Length >= 2)
                {
                    PDFBoolean boolValue = extendArray[0] as PDFBoolean;
                    if (boolValue != null)
                    {
                        extendStart = boolValue.Value;
                    }
                }
                return extendStart;
            }
            set
            {
                PDFArray extendArray = this.ShadingObject.Dictionary.GetValue("/Extend", (PDFArray)null);
                // A missing /Extend is created as [false false], so the end flag stays false.
                if (extendArray == null)
                {
                    extendArray = new PDFArray();
                    extendArray.Add(new PDFBoolean(false));
                    extendArray.Add(new PDFBoolean(false));
                    this.ShadingObject.Dictionary.SetArray("/Extend", extendArray);
                }
                // A one-element array is padded so that index 1 is valid for the end flag.
                if (extendArray.Length == 1)
                {
                    extendArray.Add(new PDFBoolean(false));
                }
                if (extendArray != null)
                {
                    extendArray[0] = new PDFBoolean(value);
                }
            }
        }
        /// <summary>
        /// Gets or sets whether to extend the shading beyond the ending point.
        /// </summary>
        public bool ExtendEnd
        {
            get
            {
                bool extendEnd = false;
                // Reads as false when /Extend is missing, shorter than two entries, or non-boolean
                // at index 1.
                PDFArray extendArray = this.ShadingObject.Dictionary.GetValue("/Extend", (PDFArray)null);
                if (extendArray != null && extendArray.Length >= 2)
                {
                    PDFBoolean boolValue = extendArray[1] as PDFBoolean;
                    if (boolValue != null)
                    {
                        extendEnd = boolValue.Value;
                    }
                }
                return extendEnd;
            }
            set
            {
                PDFArray extendArray = this.ShadingObject.Dictionary.GetValue("/Extend", (PDFArray)null);
                if (extendArray == null)
                {
                    extendArray = new PDFArray();
                    extendArray.Add(new PDFBoolean(false));
                    extendArray.Add(new PDFBoolean(false));
                    this.ShadingObject.Dictionary.SetArray("/Extend", extendArray);
                }
                // Padding mirrors ExtendStart, so the two setters can be called in either order.
                if (extendArray.Length == 1)
                {
                    extendArray.Add(new PDFBoolean(false));
                }
                if (extendArray != null)
                {
                    extendArray[1] = new PDFBoolean(value);
                }
            }
        }
    }
}
