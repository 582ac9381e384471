/*
 * Builds a function-based shading, where a function maps points of a two-variable domain to
 * colours. The constructor only sets the shading type, so no /Function entry exists until Function
 * is assigned. Domain, Matrix and Function are each written straight into the shading dictionary
 * inherited from PDFShading. Domain and Matrix are read back from that dictionary as well.
 */
using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Functions;

namespace GARSALIX.Components.PDF4NET.Graphics.Shadings
{
    /// <summary>
    /// Represents the function shading model.
    /// </summary>
    public class PDFFunctionShading : PDFShading
    {
        /// <summary>
        /// Keeps the last function assigned; it is null until the setter runs.
        /// </summary>
        private PDFFunction m_function;
        /// <summary>
        /// Initializes a new instance of <see cref="PDFFunctionShading"/>.
        /// </summary>
        public PDFFunctionShading()
            : base()
        {
            ShadingObject.Dictionary.SetInt("/ShadingType", (int)PDFShadingType.Function);
        }

        /// <summary>
        /// Gets or sets the PDF function used for processung shading colored calculation pixels.
        /// </summary>
        public PDFFunction Function
        {
            get { return m_function; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Function", "Function cannot be null.");
                }
                m_function = value;
                // The /Function entry is replaced by the assigned function's dictionary.
                this.ShadingObject.Dictionary["/Function"] = m_function.Dictionary;
            }
        }

        /// <summary>
        /// Gets or sets the 4 element array of domain variable attribute.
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
                    // Four values are expected, which the dictionary stores as the pair of bounds
                    // for each of the two input variables.
                    if (value.Length != 4)
                    {
                        throw new ArgumentOutOfRangeException("Domain", "Domain array must have 4 elements.");
                    }
                    // Each of the four values is clamped into 0..1 in the caller's array, so {-1,
                    // 0.5, 0, 3} becomes {0, 0.5, 0, 1}.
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
                    if (value[2] < 0)
                    {
                        value[2] = 0;
                    }
                    if (value[2] > 1)
                    {
                        value[2] = 1;
                    }
                    if (value[3] < 0)
                    {
                        value[3] = 0;
                    }
                    if (value[3] > 1)
                    {
                        value[3] = 1;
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
        /// Gets or sets the 6 element array of matrix attribute.
        /// </summary>
        public double[] Matrix
        {
            get
            {
                double[] matrix = null;
                PDFArray matArray = this.ShadingObject.Dictionary.GetValue("/Matrix", (PDFArray)null);
                if (matArray != null)
                {
                    matrix = matArray.ToDoubleArray();
                }
                return matrix;
            }
            set
            {
                if (value != null)
                {
                    // Six values form a PDF transformation matrix [a b c d e f]; any other length
                    // throws before the dictionary is touched.
                    if (value.Length != 6)
                    {
                        throw new ArgumentOutOfRangeException("Matrix", "Matrix array must have 6 elements.");
                    }
                    // Unlike Domain, the matrix values are stored without any clamping.
                    this.ShadingObject.Dictionary["/Matrix"] = new PDFArray(value);
                }
                else
                {
                    // Null removes /Matrix, and the getter then returns null.
                    this.ShadingObject.Dictionary.RemoveObject("/Matrix");
                }
            }
        }
    }
}
