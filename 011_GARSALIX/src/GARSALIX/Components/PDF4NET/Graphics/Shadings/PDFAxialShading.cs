/*
 * Builds an axial (linear gradient) shading by writing values into the shading dictionary
 * inherited from PDFShading. The constructor installs a Type 2 interpolation function, and the
 * start and end colours write their component values into its C0 and C1 arrays. Because of this,
 * the function must exist before either colour is assigned. The axis points are kept in fields and
 * written to /Coords together. Domain and the two Extend flags live only in the dictionary and are
 * read back from it.
 */
using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Functions;

namespace GARSALIX.Components.PDF4NET.Graphics.Shadings
{
    /// <summary>
    /// Represents the axial shading model.
    /// </summary>
    public class PDFAxialShading : PDFShading
    {
        /// <summary>
        /// Holds the interpolation function whose C0 and C1 are filled by the StartColor and
        /// EndColor setters.
        /// </summary>
        private PDFFunction m_function;
        private PDFPoint m_startPoint;
        private PDFPoint m_endPoint;
        private PDFColor m_startColor;
        private PDFColor m_endColor;
        /// <summary>
        /// Initializes a new instance of <see cref="PDFAxialShading"/>.
        /// </summary>
        public PDFAxialShading()
            : base()
        {
            // Marks the dictionary as an axial shading; the base constructor has already set a
            // colour space and a name.
            ShadingObject.Dictionary.SetInt("/ShadingType", (int)PDFShadingType.Axial);
            PDFType2Function func = new PDFType2Function();
            func.Domain = new double[] { 0, 1 };
            func.Exponent = 1;
            // Set before the colours, because the colour setters cast this function and write C0
            // and C1 into it.
            this.Function = func;
            // Defaults to a gradient from black to white in RGB; EndColor is set last, so its
            // colour space is the one left on the shading.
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
                // The /Function entry is replaced by the new function's dictionary, so later
                // changes to that function's dictionary show in the shading.
                this.ShadingObject.Dictionary["/Function"] = m_function.Dictionary;
            }
        }

        /// <summary>
        /// Gets or sets the starting point of axis.
        /// </summary>
        public PDFPoint StartPoint
        {
            get
            {
                return m_startPoint;
            }
            set
            {
                // The axis points are held in fields and written into the /Coords entry of the
                // shading dictionary once both are set.
                m_startPoint = value;
                UpdateCoords();
            }
        }
        /// <summary>
        /// Gets or sets the ending point of axis.
        /// </summary>
        public PDFPoint EndPoint
        {
            get
            {
                return m_endPoint;
            }
            set
            {
                m_endPoint = value;
                UpdateCoords();
            }
        }

        private void UpdateCoords()
        {
            // For start (0,0) and end (100,50) this writes /Coords as [0 0 100 50]; with either
            // point null the previous /Coords entry, if any, is left as it was.
            if (m_startPoint != null && m_endPoint != null)
            {
                this.ShadingObject.Dictionary["/Coords"] = new PDFArray(new double[] { m_startPoint.X, m_startPoint.Y, m_endPoint.X, m_endPoint.Y });
            }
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
                        throw new ArgumentOutOfRangeException("Domain", "Domain array must have 2 elements.");
                    }
                    // Each bound is clamped into 0..1 in the caller's own array, so {-0.5, 2} is
                    // stored and left behind as {0, 1}; the order of the two bounds is not
                    // checked.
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
                    // Assigning null removes /Domain from the dictionary, and the getter then
                    // returns null.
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
                // The shading's colour space follows whichever colour was set last, so both
                // colours should share one space.
                ColorSpace = m_startColor.ColorSpace;
                PDFType2Function func2 = this.Function as PDFType2Function;
                // The colour's component values become the function's output at the start of the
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
                // The component values become the function's output at the end of the domain.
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
                // Reads as false when /Extend is missing, has fewer than two entries, or holds a
                // non-boolean at index 0.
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
                // A missing /Extend is created as [false false], so setting one flag leaves the
                // other at false.
                if (extendArray == null)
                {
                    extendArray = new PDFArray();
                    extendArray.Add(new PDFBoolean(false));
                    extendArray.Add(new PDFBoolean(false));
                    this.ShadingObject.Dictionary.SetArray("/Extend", extendArray);
                }
                // A one-element array is padded with false so that index 1 exists for the end
                // flag.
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
                // Reads as false when /Extend is missing, has fewer than two entries, or holds a
                // non-boolean at index 1.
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
                // Padding mirrors ExtendStart, so either setter can be called first on an empty or
                // one-element /Extend.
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
