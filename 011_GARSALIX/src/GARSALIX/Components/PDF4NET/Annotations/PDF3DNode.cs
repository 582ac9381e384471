using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Annotations
{
    /// <summary>
    /// Represents node for the 3D graph and defines a visibility state for the 3D artwork.
    /// </summary>
    public class PDF3DNode : PDF3DEntity
    {
        /// <summary>
        /// Create new instance for PDF3DNode class.
        /// </summary>
        public PDF3DNode()
        {
            // 100 percent is stored as 1.0.
            this.Opacity = 100d;
        }

        internal PDF3DNode(PDFCosObject entityObject) : base(entityObject)
        {
        }

        /// <summary>
        /// Gets or sets name of node.
        /// </summary>
        public string Name
        {
            get
            {
                return this.EntityObject.Dictionary.GetValue("/N", (string)null);
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    // Empty names are rejected with the same exception as null.
                    throw new ArgumentNullException("Name", "Name cannot be null or empty.");
                }

                this.EntityObject.Dictionary.SetValue("/N", value);
            }
        }

        /// <summary>
        /// Gets or sets node opacity [0 - 100].
        /// </summary>
        public double Opacity
        {
            get
            {
                // Stored as a fraction from 0 to 1. A missing entry reads as fully opaque, which
                // is 100.
                return this.EntityObject.Dictionary.GetValue("/O", (double)1d) * 100d;
            }
            set
            {
                // Out-of-range values are clamped, not rejected.
                if (value < 0)
                {
                    value = 0;
                }
                if (value > 100)
                {
                    value = 100;
                }

                this.EntityObject.Dictionary.SetValue("/O", value / 100d);
            }
        }

        /// <summary>
        /// Gets or sets value specifying whether node is visible.
        /// </summary>
        public bool Visible
        {
            get
            {
                // A missing entry reads as visible.
                return this.EntityObject.Dictionary.GetValue("/V", true);
            }
            set
            {
                this.EntityObject.Dictionary.SetValue("/V", value);
            }
        }

        /// <summary>
        /// Gets or sets affine transformation matrix for the node.
        /// </summary>
        public double[] Matrix
        {
            get
            {
                double[] matrix = null;

                PDFArray matrixArray = this.EntityObject.Dictionary.GetValue("/M", (PDFArray)null);
                if (matrixArray != null)
                {
                    matrix = matrixArray.ToDoubleArray();
                }

                return matrix;
            }
            set
            {
                if (value != null)
                {
                    // Twelve values are required, one per matrix element. Null removes the matrix.
                    if (value.Length != 12)
                    {
                        throw new ArgumentOutOfRangeException("Matrix.Length", value.Length, "Matrix array must have 12 elements.");
                    }

                    PDFArray matrixArray = new PDFArray(value);
                    this.EntityObject.Dictionary.SetValue("/M", matrixArray);
                }
                else
                {
                    this.EntityObject.Dictionary.RemoveObject("/M");
                }
            }
        }
    }
}
