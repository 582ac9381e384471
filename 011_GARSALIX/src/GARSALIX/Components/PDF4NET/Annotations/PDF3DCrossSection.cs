/*
 * Presents a cross-section entity's dictionary as typed properties: the plane's centre and
 * orientation, its opacity and colour, and whether its intersection is drawn and in what colour.
 * Every property reads or writes its own dictionary key on each access, so values set here appear
 * directly in the wrapped object. Assigning null to an array or colour property deletes its key
 * instead of storing an empty value. Opacity is shown as 0–100 but stored as 0–1, and the two
 * colours are stored with a leading colour-space name.
 */
using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Annotations
{
    /// <summary>
    /// Represents definition of cross-section for 3D models and view models.
    /// </summary>
    public class PDF3DCrossSection : PDF3DEntity
    {
        private Object[] orientationValues;

        /// <summary>
        /// Create new instance for PDF3DCrossSection class.
        /// </summary>
        public PDF3DCrossSection()
        {
            // Stored as /PO 0.5 through the setter's scaling.
            this.Opacity = 50d;
            this.IntersectionIsVisible = false;
        }

        /// <summary>
        /// Like the other wrapping constructors, this one keeps the stored opacity and
        /// intersection visibility.
        /// </summary>
        internal PDF3DCrossSection(PDFCosObject entityObject) : base(entityObject)
        {
        }

        /// <summary>
        /// Gets or sets center of cross-section plane.
        /// </summary>
        public double[] Center
        {
            get
            {
                double[] center = null;

                PDFArray centerArray = this.EntityObject.Dictionary.GetValue("/C", (PDFArray)null);
                // The getter returns whatever length is stored, even though the setter accepts
                // only three values.
                if (centerArray != null)
                {
                    center = centerArray.ToDoubleArray();
                }

                return center;
            }
            set
            {
                if (value != null)
                {
                    // Only a null or a three-element array gets past this check; any other length
                    // throws before the dictionary is touched.
                    if (value.Length != 3)
                    {
                        throw new ArgumentOutOfRangeException("Center.Length", value.Length, "Center array must have 3 elements.");
                    }

                    PDFArray centerArray = new PDFArray(value);
                    this.EntityObject.Dictionary.SetValue("/C", centerArray);
                }
                else
                {
                    // Removing the key means the getter later returns null rather than an empty
                    // array.
                    this.EntityObject.Dictionary.RemoveObject("/C");
                }
            }
        }

        /// <summary>
        /// Gets or sets orientation on cross-section plane. 
        /// </summary>
        public Object[] Orientation
        {
            get
            {
                Object[] orientation = null;

                PDFArray orientationArray = this.EntityObject.Dictionary.GetValue("/O", (PDFArray)null);
                if (orientationArray != null)
                {
                    orientation = new Object[orientationArray.Length];
                    for (int i = 0; i < orientation.Length; i++)
                    {
                        // A PDF null entry becomes a null element, so the caller can tell an unset
                        // axis apart from a zero. Every other entry is read as a number.
                        PDFNull nullElement = orientationArray.GetItem(i) as PDFNull;
                        if (nullElement != null)
                        {
                            orientation[i] = null;
                        }
                        else
                        {
                            orientation[i] = orientationArray.doubleItem(i);
                        }
                    }
                }

                return orientation;
            }
            set
            {
                if (value != null)
                {
                    if (value.Length != 3)
                    {
                        throw new ArgumentOutOfRangeException("Orientation.Length", value.Length, "Orientation array must have 3 elements.");
                    }

                    PDFArray orientationArray = new PDFArray();
                    for (int i = 0; i < value.Length; i++)
                    {
                        if (value[i] == null)
                        {
                            orientationArray.Add(new PDFNull());
                        }
                        else
                        {
                            orientationArray.Add(new PDFNumber((double)value[i]));
                        }
                    }

                    this.EntityObject.Dictionary.SetValue("/O", orientationArray);
                }
                else
                {
                    this.EntityObject.Dictionary.RemoveObject("/O");
                }
            }
        }

        /// <summary>
        /// Gets or sets opacity for drawing cross-section plane [0 - 100].
        /// </summary>
        public double Opacity
        {
            get
            {
                // With no /PO entry, the default 0.5 reads as 50.
                return this.EntityObject.Dictionary.GetValue("/PO", (double)0.5d) * 100d;
            }
            set
            {
                // Out-of-range input is clamped, not rejected: 150 is stored as 1.0 and -5 as 0.
                if (value < 0)
                {
                    value = 0;
                }
                if (value > 100)
                {
                    value = 100;
                }

                this.EntityObject.Dictionary.SetValue("/PO", value / 100d);
            }
        }

        /// <summary>
        /// Gets or sets color for drawing cross-section plane.
        /// </summary>
        public PDFRgbColor Color
        {
            get
            {
                PDFRgbColor color = null;

                PDFArray colorArray = this.EntityObject.Dictionary.GetValue("/PC", (PDFArray)null);
                // The array holds four entries: a colour-space name at index 0 and the channels at
                // indices 1–3. Any other length reads as null. Rounding works as in the other
                // colour getters, e.g. 0.2 × 255 + 0.5 = 51.5, which truncates to 51.
                if ((colorArray != null) && (colorArray.Length == 4))
                {
                    byte r = (byte)((colorArray.doubleItem(1) * 255) + 0.5);
                    byte g = (byte)((colorArray.doubleItem(2) * 255) + 0.5);
                    byte b = (byte)((colorArray.doubleItem(3) * 255) + 0.5);

                    color = new PDFRgbColor(r, g, b);
                }

                return color;
            }
            set
            {
                if (value != null)
                {
                    PDFArray colorArray = new PDFArray();
                    // The name must come first, because both colour getters read the channels from
                    // index 1.
                    colorArray.Add(new PDFName("/DeviceRGB"));
                    colorArray.Add(new PDFNumber(value.R / 255d));
                    colorArray.Add(new PDFNumber(value.G / 255d));
                    colorArray.Add(new PDFNumber(value.B / 255d));

                    this.EntityObject.Dictionary.SetValue("/PC", colorArray);
                }
                else
                {
                    this.EntityObject.Dictionary.RemoveObject("/PC");
                }
            }
        }

        /// <summary>
        /// Gets or sets value indicating whether intersection of cross-section plane will be drawn.
        /// </summary>
        public bool IntersectionIsVisible
        {
            get
            {
                // An absent /IV entry reads as false.
                return this.EntityObject.Dictionary.GetValue("/IV", false);
            }
            set
            {
                this.EntityObject.Dictionary.SetValue("/IV", value);
            }
        }

        /// <summary>
        /// Gets or sets color for drawing intersection of cross-section plane.
        /// </summary>
        public PDFRgbColor IntersectionColor
        {
            get
            {
                PDFRgbColor color = null;

                PDFArray colorArray = this.EntityObject.Dictionary.GetValue("/IC", (PDFArray)null);
                // Uses the same four-entry layout as /PC.
                if ((colorArray != null) && (colorArray.Length == 4))
                {
                    byte r = (byte)((colorArray.doubleItem(1) * 255) + 0.5);
                    byte g = (byte)((colorArray.doubleItem(2) * 255) + 0.5);
                    byte b = (byte)((colorArray.doubleItem(3) * 255) + 0.5);

                    color = new PDFRgbColor(r, g, b);
                }

                return color;
            }
            set
            {
                if (value != null)
                {
                    PDFArray colorArray = new PDFArray();
                    colorArray.Add(new PDFName("/DeviceRGB"));
                    colorArray.Add(new PDFNumber(value.R / 255d));
                    colorArray.Add(new PDFNumber(value.G / 255d));
                    colorArray.Add(new PDFNumber(value.B / 255d));

                    this.EntityObject.Dictionary.SetValue("/IC", colorArray);
                }
                else
                {
                    this.EntityObject.Dictionary.RemoveObject("/IC");
                }
            }
        }
    }
}
