/*
 * Holds the border and interior color for markup annotations whose subtype defaults to /Square;
 * the ellipse subclass reuses it and overwrites the subtype with /Circle. A new annotation gets a
 * default border and a red color. A loaded one builds its border from /BS and leaves it null when
 * /BS is absent. Changing the border or the interior color, and moving the annotation, each
 * regenerate the appearance through UpdateAppearance.
 */
using System;

namespace GARSALIX.Components.PDF4NET.Annotations
{
    public class PDFSCAnnotation : PDFBaseMarkupAnnotation
    {
        PDFAnnotationBorder border;

        internal PDFSCAnnotation()
            : base()
        {
            RawAnnotation.SetName("/Subtype", "/Square");
            Border = new PDFAnnotationBorder();
            Color = new Graphics.PDFRgbColor(255, 0, 0);
        }

        internal PDFSCAnnotation(String author, String contents) : this()
        {
            Author = author;
            Contents = contents;
        }

        internal PDFSCAnnotation(Cos.PDFCosObject rawAnnotation)
            : base(rawAnnotation)
        {
            Cos.PDFDictionary borderDic = RawAnnotation.GetValue("/BS", (Cos.PDFDictionary)null);
            if (borderDic != null)
                border = new PDFAnnotationBorder(borderDic);
        }

        public Graphics.PDFDeviceColor InteriorColor
        {
            get
            {
                Cos.PDFArray ic = RawAnnotation.GetValue("/IC", (Cos.PDFArray)null);
                // A missing /IC passes null to PDFDeviceColor.Create. The setter writes the
                // color's component values as the /IC array, or removes /IC when given null.
                return Graphics.PDFDeviceColor.Create(ic);
            }
            set
            {
                if (InteriorColor != value)
                {
                    if (value != null)
                    {
                        double[] components = value.GetColorValues();
                        RawAnnotation.SetArray("/IC", new Cos.PDFArray(components));
                    }
                    else
                        RawAnnotation.RemoveObject("/IC");

                    UpdateAppearance();
                }
            }
        }

        public PDFAnnotationBorder Border
        {
            get
            {
                return border;
            }
            set
            {
                if (value != border)
                {
                    border = value;
                    // The border's raw dictionary is stored as /BS; assigning null removes the
                    // key.
                    if (border != null)
                        RawAnnotation.SetDictionary("/BS", border.RawBorder);
                    else
                        RawAnnotation.RemoveObject("/BS");

                    UpdateAppearance();
                }
            }
        }

        internal override void OnMove(double deltaX, double deltaY)
        {
            UpdateAppearance();
        }
    }
}
