/*
 * Serves as the base for colours that use a device colour space. It builds such a colour from a
 * PDF number array, choosing the colour type by the array's length.
 */
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics.ColorSpaces;
namespace GARSALIX.Components.PDF4NET.Graphics
{
    public abstract class PDFDeviceColor : PDFColor
    {
        internal PDFDeviceColor(PDFDeviceColorSpace deviceColorSpace) : base(deviceColorSpace)
        {
        }
        internal static PDFDeviceColor Create(PDFArray array)
        {
            // A null array, or one whose length is not 1, 3 or 4, leaves this null and the method
            // returns null.
            PDFDeviceColor color = null;
            if (array != null)
            {
                double[] components = array.ToDoubleArray();
                switch (components.Length)
                {
                    case 1:
                        color = new PDFGrayColor(components[0]);
                        break;
                    case 3:
                        // RGB components in 0 to 1 are scaled to bytes with half-up rounding, so
                        // 0.5 gives 128.0 and becomes 128.
                        color = new PDFRgbColor((byte)(255d * components[0] + 0.5), (byte)(255d * components[1] + 0.5), (byte)(255d * components[2] + 0.5));
                        break;
                    case 4:
                        color = new PDFCmykColor(components[0], components[1], components[2], components[3]);
                        break;
                    default:
                        break;
                }
            }
            return color;
        }
    }
}
