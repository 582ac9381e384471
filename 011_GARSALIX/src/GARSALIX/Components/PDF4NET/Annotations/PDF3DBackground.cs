/*
 * Wraps a 3D background entity's dictionary and exposes its colour and ambient flag as properties
 * that read and write that dictionary directly, with no state of their own. The public
 * constructors build a new dictionary tagged as a single-colour RGB background, set to white with
 * the flag off. The internal constructor wraps an existing object and leaves its entries as they
 * are. Colours are stored as three numbers from 0 to 1 and are turned back into bytes when read.
 */
using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics;

namespace GARSALIX.Components.PDF4NET.Annotations
{
    public class PDF3DBackground : PDF3DEntity
    {
        /// <summary>
        /// Create new instance for PDF3DBackground class.
        /// </summary>
        public PDF3DBackground()
        {
            // White is written as /C [1 1 1], because the setter divides each channel by 255.
            this.Color = new PDFRgbColor(255, 255, 255);
            this.ApplyToEntireAnnotation = false;
            this.EntityObject.Dictionary.SetValue("/Type", new PDFName("/3DBG"));
            this.EntityObject.Dictionary.SetValue("/Subtype", new PDFName("/SC"));
            this.EntityObject.Dictionary.SetValue("/CS", new PDFName("/DeviceRGB"));
        }

        /// <summary>
        /// Chaining to the parameterless constructor writes the type entries and white first, and
        /// the given colour then replaces white; passing null leaves no /C entry at all.
        /// </summary>
        public PDF3DBackground(PDFRgbColor color) : this()
        {
            this.Color = color;
        }

        internal PDF3DBackground(PDFCosObject entityObject) : base(entityObject)
        {
        }

        /// <summary>
        /// Gets or sets background color.
        /// </summary>
        public PDFRgbColor Color
        {
            get
            {
                PDFRgbColor color = null;

                PDFArray colorArray = this.EntityObject.Dictionary.GetValue("/C", (PDFArray)null);
                // Any array that does not hold exactly three entries reads as no colour (null).
                // Each channel is scaled back and rounded half up, e.g. 0.5 × 255 = 127.5, plus
                // 0.5 gives 128.
                if ((colorArray != null) && (colorArray.Length == 3))
                {
                    byte r = (byte)((colorArray.doubleItem(0) * 255) + 0.5);
                    byte g = (byte)((colorArray.doubleItem(1) * 255) + 0.5);
                    byte b = (byte)((colorArray.doubleItem(2) * 255) + 0.5);

                    color = new PDFRgbColor(r, g, b);
                }

                return color;
            }
            set
            {
                if (value != null)
                {
                    PDFArray colorArray = new PDFArray();
                    colorArray.Add(new PDFNumber(value.R / 255d));
                    colorArray.Add(new PDFNumber(value.G / 255d));
                    colorArray.Add(new PDFNumber(value.B / 255d));

                    this.EntityObject.Dictionary.SetValue("/C", colorArray);
                }
                else
                {
                    this.EntityObject.Dictionary.RemoveObject("/C");
                }
            }
        }

        /// <summary>
        /// Gets or sets value indicating whether 3D background also supply ambient color for annotation.
        /// </summary>
        public bool ApplyToEntireAnnotation
        {
            get
            {
                return this.EntityObject.Dictionary.GetValue("/EA", false);
            }
            set
            {
                this.EntityObject.Dictionary.SetValue("/EA", value);
            }
        }
    }
}
