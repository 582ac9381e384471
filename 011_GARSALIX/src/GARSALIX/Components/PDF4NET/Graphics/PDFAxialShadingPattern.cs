using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Functions;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics.ColorSpaces;

namespace GARSALIX.Components.PDF4NET.Graphics
{
    /// <summary>
    /// Represents axial shading pattern.
    /// </summary>
    /// <remarks>Axial shading (sometimes called linear gradient or axial blend) draw a color blend
    /// that varies along a linear axis between two endpoints and extends indefinitely 
    /// perpendicular to that axis. 
    /// The colors along the axis are determined by an interpolation function. 
    /// Regions beyond the endpoints of the axis can be painted with the colors of the
    /// endpoints or not painted at all.
    /// </remarks>
    public class PDFAxialShadingPattern : PDFShadingPattern
    {

        PDFFunction func;
        PDFColorSpace colorSpace;

        /// <summary>
        /// Ctor. Creates new instance of the <see cref="PDFAxialShadingPattern"/> class.
        /// </summary>
        public PDFAxialShadingPattern()
            : base()
        {
            PDFDictionary shadingDic = new PDFDictionary();
            shadingDic.SetInt("/ShadingType", 2); //type = Axial
            PDFArray extendArr = new PDFArray();
            extendArr.Add(new PDFBoolean(true));
            extendArr.Add(new PDFBoolean(true)); //extend to both sides
            shadingDic.SetArray("/Extend", extendArr);
            GraphicsContainerObject.Dictionary.SetDictionary("/Shading", shadingDic);
        }


        /// <summary>
        /// Ctor. Creates new instance of the <see cref="PDFAxialShadingPattern"/> class.
        /// </summary>
        /// <param name="rawPattern">Reference to internal <see cref="PDFCosObject"/>, that contains pattern.</param>
        internal PDFAxialShadingPattern(PDFCosObject rawPattern)
            : base(rawPattern)
        {
        }
        
        /// <summary>
        /// Gets or sets <see cref="PDFFunction"/> object that will specify axial shading pattern color.
        /// </summary>
        public PDFFunction Function {
            get {
                return func;
            }
            set {
                PDFDictionary shadingDic = GraphicsContainerObject.Dictionary.GetValue("/Shading", (PDFDictionary)null);
                func = value;
                if (func != null)
                {
                    shadingDic.SetCosObject("/Function", func.RawFunction);
                }
                else
                {
                    shadingDic.RemoveObject("/Function");
                }
            }
        }

        /// <summary>
        /// Gets or sets <see cref="PDFColorSpace"/> that specify <see cref="PDFColorSpace"/> in what shading colors will be specified.
        /// </summary>
        public PDFColorSpace ColorSpace {
            get {
                return colorSpace;
            }
            // As with Function, a null value removes the entry; the getter returns the cached
            // field rather than reading the dictionary, so for wrapped objects it stays null until
            // set.
            set {
                PDFDictionary shadingDic = GraphicsContainerObject.Dictionary.GetValue("/Shading", (PDFDictionary)null);
                colorSpace = value;
                if (colorSpace != null)
                {
                    shadingDic.SetValue("/ColorSpace", colorSpace.RawColorSpace);
                }
                else
                {
                    shadingDic.RemoveObject("/ColorSpace");
                }
            }
        }

        /// <summary>
        /// Gets or sets the coordinates of the starting and ending points of the shading axis.
        /// </summary>
        public double[] Coordinates {
            get {
                PDFDictionary shadingDic = GraphicsContainerObject.Dictionary.GetValue("/Shading", (PDFDictionary)null);
                PDFArray coords = shadingDic.GetValue("/Coords", (PDFArray)null);
                if (coords == null)
                {
                    return null;
                }
                return coords.ToDoubleArray();
            }
            set {
                PDFDictionary shadingDic = GraphicsContainerObject.Dictionary.GetValue("/Shading", (PDFDictionary)null);
                if (value != null)
                {
                    PDFArray coords = new PDFArray(value);
                    shadingDic.SetArray("/Coords", coords);
                }
                else
                {
                    shadingDic.RemoveObject("/Coords");
                }
            }
        }
    }

}
