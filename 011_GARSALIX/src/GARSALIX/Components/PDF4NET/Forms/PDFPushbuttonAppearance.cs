using System.IO;
using System.Drawing;

using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;
using GARSALIX.Components.PDF4NET.IO.Filters;
using GARSALIX.Components.PDF4NET.Annotations;

namespace GARSALIX.Components.PDF4NET.Forms
{
    /// <summary>
    /// Represents the appearance of a pushbutton.
    /// </summary>
    public partial class PDFPushbuttonAppearance : PDFFieldAppearance
    {
        private string caption;

        private bool overrideExistingAppearance = false;
        private PDFFormXObject icon = null;
        private SizeF iconSize;
        private IconLayoutMode iconLayoutMode;



        // constructor
        internal PDFPushbuttonAppearance(PDFWidgetAnnotation widgetAnnotation) : this()
        {
            this.widgetAnnotation = widgetAnnotation;
            // Pushbuttons are always center-aligned, and the widget is resized for that alignment.
            widgetAnnotation.Widget.Align = FieldTextAlign.Center;
            widgetAnnotation.AdjustWidgetSize(FieldTextAlign.Center);
        }



        /// <summary>
        /// Gets or sets the caption that is displayed as the faced text on a pushbutton.
        /// </summary>
        public string Caption
        {
            get
            {
                return this.caption;
            }
            set
            {
                // Null is stored as an empty string, so Caption never returns null once set.
                this.caption = (value == null) ? "" : value;
            }
        }





        internal bool OverrideExistingAppearance
        {
            get { return this.overrideExistingAppearance; }
            set { this.overrideExistingAppearance = value; }
        }



        /// <summary>
        /// Gets the picture to be displayed on the pushbutton.
        /// </summary>
        public PDFFormXObject Icon
        {
            get { return this.icon; }
        }





        /// <summary>
        /// Size of the icon to be displayed on the pushbutton. If not specifed or specifed as (0,0), PDF4NET will use the same size to draw the icon.
        /// </summary>
        public SizeF IconSize
        {
            get { return this.iconSize; }
            // A width or height of 0 or less means that dimension of the icon falls back to the
            // field area inside the margins.
            set { this.iconSize = value; }
        }


        /// <summary>
        /// Gets or sets the layout mode of the icon and the caption on the pushbutton.
        /// </summary>
        public IconLayoutMode IconLayout
        {
            get { return this.iconLayoutMode; }
            set { this.iconLayoutMode = value; }
        }


        /// <summary>
        /// Draws necessary resources before saving the current PDF object.
        /// </summary>
        /// <param name="pdfStream"></param>
        /// <param name="nameLength"></param>
        internal override void SaveResourceNames(Stream pdfStream, ref int nameLength)
        {
            // An icon with no document of its own is attached to the page's document only while
            // its resources are written, then detached again. This keeps the Document == null test
            // true for the later save steps.
            if (this.icon != null && this.icon.Graphics.Document == null)
            {
                this.icon.Graphics.Document = this.widgetAnnotation.PdfPage.Document;
                this.icon.Graphics.SaveResourceNames(pdfStream, ref nameLength);
                this.icon.Graphics.Document = null;
            }

            base.SaveResourceNames (pdfStream, ref nameLength);
        }



        internal override void SaveResourceReferences(Stream pdfStream)
        {
            // The same Document == null test as in SaveResourceNames decides whether the icon's
            // graphics are saved here.
            if (this.icon != null && this.icon.Graphics.Document == null)
                this.icon.Graphics.SaveResourceReferences(pdfStream);

            base.SaveResourceReferences(pdfStream);
        }



        // assigns object IDs to the icon resources and to this object
        protected internal override void AssignObjectID(int saveSessionID, ref long pdfObjectID, int assignMode)
        {
            // The icon's graphics get their IDs before the appearance so the appearance stream can
            // refer to them.
            if (this.icon != null && this.icon.Graphics.Document == null)
                this.icon.Graphics.AssignObjectID(saveSessionID, ref pdfObjectID, assignMode);
            
            base.AssignObjectID(saveSessionID, ref pdfObjectID, assignMode);
        }



        protected internal override void SaveObject(PDFDocument doc, Stream pdfStream)
        {
            if (this.icon != null && this.icon.Graphics.Document == null)
                icon.Graphics.SaveObject(doc, pdfStream);

            base.SaveObject(doc, pdfStream);
        }
    }
}
