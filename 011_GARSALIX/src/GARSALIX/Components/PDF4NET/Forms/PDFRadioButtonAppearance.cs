/*
 * Gives radio button appearances a ZapfDingbats font of size 0 by default. The constructor that
 * takes a widget also stores the widget and has it resize itself for centred content.
 */
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;
using GARSALIX.Components.PDF4NET.Annotations;

namespace GARSALIX.Components.PDF4NET.Forms
{
    /// <summary>
    /// Represents the appearance of a radio button.
    /// </summary>
    public class PDFRadioButtonAppearance : PDFFieldAppearance
    {
        public PDFRadioButtonAppearance()
        {
            this.font = new PDFFont(FontFace.ZapfDingbats, 0);
        }


        // constructor
        internal PDFRadioButtonAppearance(PDFWidgetAnnotation widgetAnnotation)
            : this()
        {
            this.widgetAnnotation = widgetAnnotation;

            widgetAnnotation.AdjustWidgetSize(FieldTextAlign.Center);
        }
    }
}
