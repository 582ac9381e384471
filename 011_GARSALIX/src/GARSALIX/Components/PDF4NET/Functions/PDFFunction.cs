using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Functions
{
    /// <summary>
    /// PDFFunction is the parent class for all PDF functions.
    /// </summary>
    /// <remarks>
    /// The following PDF function types are supported:
    /// 	Exponentional, Stitching, Sampled, PostScript
    /// </remarks>
    public abstract class PDFFunction
    {
        /// <summary>
        /// The function object (a dictionary, or a stream for sampled and PostScript functions).
        /// </summary>
        private PDFCosObject rawFunction;

        #region construction and destruction

        /// <summary>
        /// Creates a new PDFFunction instance.
        /// </summary>
        /// <remarks>
        /// The function type cannot be changed.
        /// </remarks>
        /// <param name="rawFunction">The raw function.</param>
        internal PDFFunction(PDFCosObject rawFunction)
        {
            this.rawFunction = rawFunction;
        }

        /// <summary>
        /// Creates a new PDFFunction instance.
        /// </summary>
        /// <remarks>
        /// The function type cannot be changed.
        /// </remarks>
        public PDFFunction()
        {
            rawFunction = new PDFCosObject();
        }

        #endregion

        #region internal properties

        /// <summary>
        /// Returns the raw function.
        /// </summary>
        internal PDFCosObject RawFunction
        {
            get
            {
                return rawFunction;
            }
            //For FunctionType 0, the raw function is a stream
            set
            {
                rawFunction = value;
            }
        }

        /// <summary>
        /// Returns the number of input values to the function
        /// </summary>
        internal int InputValueCount
        {
            get
            {
                if (this.Domain == null)
                    return 0;

                // Domain holds a min and max pair per input, so a Domain of [0 1 0 1] gives 2
                // inputs. An odd trailing value is ignored by the integer division.
                return this.Domain.Length / 2; //Domain always has 2 values per dimension
            }
        }

        /// <summary>
        /// Returns the number of output values to the function
        /// </summary>
        internal int OutputValueCount
        {
            get
            {
                if (this.Range == null)
                    return 0;

                // Range holds a min and max pair per output, so a Range of [0 1 0 1 0 1] gives 3
                // outputs.
                return this.Range.Length / 2;
            }
        }

        #endregion

        #region public properties

        /// <summary>
        /// Returns the function dictionary.
        /// </summary>
        public PDFDictionary Dictionary
        {
            get
            {
                return rawFunction.Dictionary;
            }
        }

        /// <summary>
        /// Returns or sets the function domain.
        /// </summary>
        public double[] Domain
        {
            get
            {
                double[] result = null;
                PDFArray domain = rawFunction.Dictionary.GetValue("/Domain", (PDFArray)null);
                if (domain != null)
                {
                    result = domain.ToDoubleArray();
                }
                return result;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("Domain", "Domain cannot be null.");

                // Null is rejected here, whereas Range treats null as removing the entry.
                rawFunction.Dictionary.SetValue("/Domain", new PDFArray(value));
            }
        }


        /// <summary>
        /// Returns or sets the function range.
        /// </summary>
        public double[] Range
        {
            get
            {
                double[] result = null;
                PDFArray range = rawFunction.Dictionary.GetValue("/Range", (PDFArray)null);
                if (range != null)
                {
                    result = range.ToDoubleArray();
                }
                return result;
            }
            set
            {
                // Null removes the entry rather than storing an empty array.
                if (value != null)
                    rawFunction.Dictionary.SetValue("/Range", new PDFArray(value));
                else
                    rawFunction.Dictionary.RemoveObject("/Range");
            }
        }

        #endregion

        #region internal functions

        /// <summary>
        /// Returns a function corresponding to the function type
        /// </summary>
        /// <param name="rawFunction">The raw function.</param>
        /// <returns>The function instance.</returns>
        internal static PDFFunction CreateFunction(PDFCosObject rawFunction)
        {
            PDFFunction result = null;

            // A missing or unsupported /FunctionType, such as 1 or -1, falls through and the
            // result is null, so callers must handle null.
            int type = rawFunction.Dictionary.GetValue("/FunctionType", -1);
            switch (type)
            {                
                case 0: result = new PDFType0Function(rawFunction); break;
                case 2: result = new PDFType2Function(rawFunction); break;
                case 3: result = new PDFType3Function(rawFunction); break;
                case 4: result = new PDFType4Function(rawFunction); break;
            }

            return result;
        }

        /// <summary>
        /// Returns the function output values
        /// </summary>
        /// <param name="input">The function input values.</param>
        /// <returns>The function output values.</returns>
        internal abstract double[] ProcessRequest(double[] input);

        #endregion
    }
}
