/*
 * Wraps a 3D render-mode dictionary and exposes its two colours, its style, its opacity and its
 * crease angle as properties that read and write the dictionary on every access. The public
 * constructors tag a new dictionary as a render mode and store the defaults: no colours, Solid
 * style, 50% opacity and 45 degrees. The internal constructor wraps an existing object without
 * changing it. Numeric setters clamp their input, and opacity is converted between 0–100 and the
 * stored 0–1.
 */
using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Annotations
{
    /// <summary>
    /// Defines render mode for 3D artwork.
    /// </summary>
    public class PDF3DRenderMode : PDF3DEntity
    {
        /// <summary>
        /// Create new instance for PDF3DRenderMode class.
        /// </summary>
        public PDF3DRenderMode()
        {
            // Assigning null removes /AC and /FC, so a new render mode carries no colour entries.
            this.AuxiliaryColor = null;
            this.FaceColor = null;
            this.Style = PDF3DRenderStyle.Solid;
            // Stored as /O 0.5.
            this.Opacity = 50;
            this.CreaseValue = 45;

            this.EntityObject.Dictionary.SetValue("/Type", new PDFName("/3DRenderMode"));
        }

        public PDF3DRenderMode(PDF3DRenderStyle style) : this()
        {
            this.Style = style;
        }

        internal PDF3DRenderMode(PDFCosObject entityObject) : base(entityObject)
        {
        }

        /// <summary>
        /// Gets or sets auxiliary color.
        /// </summary>
        public PDFRgbColor AuxiliaryColor
        {
            get
            {
                PDFRgbColor color = null;

                PDFArray colorArray = this.EntityObject.Dictionary.GetValue("/AC", (PDFArray)null);
                // The array holds the colour-space name followed by three channels; any length
                // other than four reads as null. Example: 1.0 gives 255.5, which truncates to 255.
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
                    // The name is placed first, which is why the getters start reading at index 1.
                    colorArray.Add(new PDFName("/DeviceRGB"));
                    colorArray.Add(new PDFNumber(value.R / 255d));
                    colorArray.Add(new PDFNumber(value.G / 255d));
                    colorArray.Add(new PDFNumber(value.B / 255d));

                    this.EntityObject.Dictionary.SetValue("/AC", colorArray);
                }
                else
                {
                    this.EntityObject.Dictionary.RemoveObject("/AC");
                }
            }
        }

        /// <summary>
        /// Gets or sets face (front) color for 3D artwork.
        /// </summary>
        public PDFRgbColor FaceColor
        {
            get
            {
                PDFRgbColor color = null;

                PDFArray colorArray = this.EntityObject.Dictionary.GetValue("/FC", (PDFArray)null);
                // Uses the same layout and rounding as AuxiliaryColor.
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

                    this.EntityObject.Dictionary.SetValue("/FC", colorArray);
                }
                else
                {
                    this.EntityObject.Dictionary.RemoveObject("/FC");
                }
            }
        }

        /// <summary>
        /// Gets or sets render style for 3D artwork.
        /// </summary>
        public PDF3DRenderStyle Style
        {
            get
            {
                string styleValue = this.EntityObject.Dictionary.GetValue("/Subtype", "/Solid");

                // The slash is removed and the rest is parsed case-insensitively, e.g. "/Solid"
                // becomes Solid. An unknown name makes Enum.Parse throw.
                return (PDF3DRenderStyle)Enum.Parse(typeof(PDF3DRenderStyle), styleValue.Substring(1), true);
            }
            set
            {
                this.EntityObject.Dictionary.SetValue("/Subtype", new PDFName("/" + value.ToString()));
            }
        }

        /// <summary>
        /// Gets or sets opacity for drawing model.
        /// </summary>
        public double Opacity
        {
            get
            {
                // An absent /O reads as 0.5 × 100 = 50.
                return this.EntityObject.Dictionary.GetValue("/O", (double)0.5) * 100;
            }
            set
            {
                // Clamped to 0–100 and then scaled, e.g. 75 is stored as 0.75 and 120 as 1.
                if (value < 0)
                {
                    value = 0;
                }
                if (value > 100)
                {
                    value = 100;
                }

                this.EntityObject.Dictionary.SetValue("/O", value / 100);
            }
        }

        /// <summary>
        /// Gets or sets crease value (in degrees).
        /// </summary>
        public double CreaseValue
        {
            get
            {
                // The crease angle is stored in degrees, without scaling; the default is 45 when
                // /CV is absent.
                return this.EntityObject.Dictionary.GetValue("/CV", (double)45);
            }
            set
            {
                // Clamped to 0–360, e.g. 400 is stored as 360.
                if (value < 0)
                {
                    value = 0;
                }
                if (value > 360)
                {
                    value = 360;
                }

                this.EntityObject.Dictionary.SetValue("/CV", value);
            }
        }
    }
}
