/*
 * Sets up the check box appearance: the base constructor runs first and sets Helvetica 10, then
 * this constructor replaces the font with ZapfDingbats and starts the text empty, and the
 * widget-bound constructor also centers alignment on the widget.
 */
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;
using GARSALIX.Components.PDF4NET.Resources;
using GARSALIX.Components.PDF4NET.PDFFile;

namespace GARSALIX.Components.PDF4NET.Forms
{
	public class PDFCheckBoxAppearance: PDFFieldAppearance
    {
		private string checkboxText;
        public PDFCheckBoxAppearance()
        {
            // Size 0 is passed through exactly as given, replacing the base class's size of 10.
            this.font = new PDFFont(FontFace.ZapfDingbats, 0);
            this.checkboxText = "";
        }
        internal PDFCheckBoxAppearance(PDFWidgetAnnotation widgetAnnotation): this()
        {
            this.widgetAnnotation = widgetAnnotation;
            // Center alignment is applied twice: once on the object returned by
            // pdf4net_symbol00(), and once through the widget's own pdf4net_symbol00 overload.
            widgetAnnotation.pdf4net_symbol00().Align = FieldTextAlign.Center;
            widgetAnnotation.pdf4net_symbol00(FieldTextAlign.Center);
        }

        internal string CheckBoxText
        {
            get
            {
                return this.checkboxText;
            }
            set
            {
                this.checkboxText = value;
            }
        }
    }
}
