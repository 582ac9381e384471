/*
 * Builds a pushbutton form field from one widget annotation that has three appearance slots, in
 * the order normal, rollover and down; only the normal slot is filled at creation. The appearance
 * properties read and write these slots on the kid at activeAnnotationIndex. GetFieldFlags turns
 * the read-only, required and no-export settings into the field flag value. DrawDefaultAppearance
 * walks the widgets and draws each filled slot it selects through DrawAppearance. DrawAppearance
 * either renders an XFA image field's picture or, when the appearance is marked to override,
 * redraws the background, caption and icon to suit the icon layout mode.
 */
using System;
using System.IO;
using System.Drawing;

using GARSALIX.Components.PDF4NET.Forms.XFA;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;
using GARSALIX.Components.PDF4NET.Annotations;
using GARSALIX.Components.PDF4NET.PDFFile;

namespace GARSALIX.Components.PDF4NET.Forms
{
    /// <summary>
    /// Represents the AcroForm Pushbutton field containing a pushbutton.
    /// </summary>
    public class PDFPushbuttonField : PDFField
    {
        /// <summary>
        /// Gets or sets the highlighting mode (the visual effect to be used when a
        /// mouse button is pressed or held down).
        /// </summary>
        protected HighlightMode highlightMode;



        /// <summary>
        /// Creates a PDFPushbuttonField instance with the specific name.
        /// </summary>
        public PDFPushbuttonField(string name) : base(name)
        {
            // A new pushbutton starts neither read-only nor required, and it has no value.
            this.readOnly = false;
            this.required = false;
            this._value = null;

            // Index 0 selects the single widget added below; every appearance property looks up
            // its kid through this index.
            this.activeAnnotationIndex = 0;
            this.fieldType = "/Btn";
            // Invert is the default, so DrawDefaultAppearance draws only the normal slot until the
            // mode is set to Push.
            this.highlightMode = HighlightMode.Invert;
            
            // The widget becomes the first kid, so activeAnnotationIndex 0 points at it.
            PDFWidgetAnnotation widget = new PDFWidgetAnnotation(this);
            this.kids.Add(widget);

            // Slot 0 holds the normal appearance. The two null entries reserve slots 1 (rollover)
            // and 2 (down), so the setters can assign by index instead of adding.
            PDFPushbuttonAppearance normalAppearance = new PDFPushbuttonAppearance(widget);
            widget.Appearance.Add(normalAppearance);
            widget.Appearance.Add(null);
            widget.Appearance.Add(null);
        }



        /// <summary>
        /// Gets the normal appearance of the pushbutton.
        /// </summary>
        public PDFPushbuttonAppearance NormalAppearance
        {
            get
            {
                // The cast expects the active kid to be a PDFWidgetAnnotation and throws
                // InvalidCastException if it is something else.
                PDFWidgetAnnotation widget = (PDFWidgetAnnotation)this.kids[this.activeAnnotationIndex];
                return (PDFPushbuttonAppearance)widget.Appearance[0];
            }
        }


        /// <summary>
        /// Gets or sets the rollover appearance of the pushbutton.
        /// </summary>
        public PDFPushbuttonAppearance RolloverAppearance
        {
            get
            {
                PDFWidgetAnnotation widget = (PDFWidgetAnnotation)this.kids[this.activeAnnotationIndex];
                // This returns null until a rollover appearance is assigned, because the
                // constructor leaves slot 1 empty.
                return (PDFPushbuttonAppearance)widget.Appearance[1];
            }
            set
            {
                PDFWidgetAnnotation widget = (PDFWidgetAnnotation)this.kids[this.activeAnnotationIndex];
                // The appearance is bound to this widget before it is stored in slot 1.
                value.SetWidget(widget);
                widget.Appearance[1] = value;
            }
        }


        /// <summary>
        /// Gets or sets the down appearance of the pushbutton.
        /// </summary>
        public PDFPushbuttonAppearance DownAppearance
        {
            get
            {
                PDFWidgetAnnotation widget = (PDFWidgetAnnotation)this.kids[this.activeAnnotationIndex];
                return (PDFPushbuttonAppearance)widget.Appearance[2];
            }
            set
            {
                PDFWidgetAnnotation widget = (PDFWidgetAnnotation)this.kids[this.activeAnnotationIndex];
                // This works like the rollover setter, but for slot 2.
                value.SetWidget(widget);
                widget.Appearance[2] = value;
            }
        }





        /// <summary>
        /// Gets or sets the highlighting mode.
        /// </summary>
        public HighlightMode HighlightMode
        {
            get { return this.highlightMode; }
            set { this.highlightMode = value; }
        }



        /// <summary>
        /// This is a private wrapper over _value, which the constructor sets to null.
        /// </summary>
        private string Value
        {
            get { return this._value; }
            set { this._value = value; }
        }





        // Creates a duplicated PDFPushbuttonField instance with the same name.
        internal override PDFField CloneObject()
        {
            // The constructor builds a fresh widget and fresh appearance slots, so the clone
            // copies only the settings below. It does not copy the source's widgets or drawn
            // appearances.
            PDFPushbuttonField field = new PDFPushbuttonField(this.name);

            // The clone's InternalValues list is emptied.
            field.InternalValues.Clear();
            field.Align = this.align;
            field.HighlightMode = this.highlightMode;
            field.MappingName = this.mappingName;
            field.NoExport = this.noExport;
            field.ReadOnly = this.readOnly;
            field.Required = this.required;
            field.Tooltip = this.tooltip;

            // assign field level actions
            field.Actions.Calculate = this.Actions.Calculate;
            // Only the JavaScript actions (Calculate, Validate, Format and KeyPress) are copied.
            // The mouse and focus actions are not carried over to the clone.
            field.Actions.Validate = this.Actions.Validate;
            field.Actions.Format = this.Actions.Format;
            field.Actions.KeyPress = this.Actions.KeyPress;

            return field;
        }
        protected override long GetFieldFlags()
        {
            // Read-only adds 1, required adds 2 and no-export adds 4. The value 65536 (bit 17, the
            // PDF pushbutton flag) is always added. For example, a field that is read-only and
            // required gives 1 + 2 + 65536 = 65539.
            long flags = 0;
            if (this.readOnly)
                flags++;
            if (this.required)
                flags += 2;
            if (this.noExport)
                flags += 4;
            flags += 65536;

            return flags;
        }



        // Draws default pushbutton appearance for the pushbutton field
        internal override void DrawDefaultAppearance(bool embedFonts)
        {
            // Every kid is visited, but only widget annotations are drawn; any other kind of kid
            // is skipped.
            for (int i = 0; i < this.kids.Count; i++)
            {
                if (this.kids[i] is PDFWidgetAnnotation)
                {
                    PDFWidgetAnnotation widget = (PDFWidgetAnnotation)this.kids[i];
                    // Slot 0 is cast without a null check, so each widget is expected to carry a
                    // normal appearance.
                    PDFPushbuttonAppearance appearance = (PDFPushbuttonAppearance)widget.Appearance[0];

                    // this.document is refreshed from the widget's page before drawing, because
                    // DrawAppearance uses it for the XFA lookup.
                    this.document = appearance.Widget.PdfPage.Document;
                    // The appearance graphics are sized to the appearance box before anything is
                    // drawn into it.
                    appearance.Graphics.Width = appearance.Width;
                    appearance.Graphics.Height = appearance.Height;
                    this.DrawAppearance(appearance, embedFonts);
                    // The appearance graphics are handed to the page canvas, and the appearance
                    // font is then cached through that canvas.
                    appearance.Widget.PdfPage.Canvas.Graphics = appearance.Graphics;

                    appearance.Widget.PdfPage.Canvas.CacheFont(appearance.Font);


                    // Only Push mode draws the rollover and down slots, starting at slot 1. Any
                    // other mode leaves them as they are.
                    if (this.highlightMode == HighlightMode.Push)
                    {
                        // for other appearance
                        for (int j = 1; j < widget.Appearance.Count; j++)
                        {
                            appearance = (PDFPushbuttonAppearance)widget.Appearance[j];
                            // An empty slot (null) is skipped, so leaving rollover or down unset
                            // is allowed.
                            if (appearance != null)
                            {
                                this.document = appearance.Widget.PdfPage.Document;
                                appearance.Graphics.Width = appearance.Width;
                                appearance.Graphics.Height = appearance.Height;
                                this.DrawAppearance(appearance, embedFonts);
                                appearance.Widget.PdfPage.Canvas.Graphics = appearance.Graphics;

                                appearance.Widget.PdfPage.Canvas.CacheFont(appearance.Font);
                            }
                        }
                    }
                }
            }
        }


        private void DrawAppearance(PDFPushbuttonAppearance appearance, bool embedFonts)
        {
            // The XFA path is tried only when embedFonts is true, a document is known and its XFA
            // form has XML loaded.
            if (embedFonts && this.document != null && this.document.XFAForm.XmlDocument != null)
            {
                // check XFA form field first
                XFAField xfaField = this.document.XFAForm.FindField(this.name);
                // Only an XFA image edit field takes the XFA path. Any other XFA field type, or a
                // name that is not found, falls through to normal AcroForm drawing.
                XFAImageEditField xfaImageField = xfaField as XFAImageEditField;
                if (xfaImageField != null)
                {
                    this.DrawAppearance(appearance, xfaImageField);
                    return;
                }
            }


            // If the override flag is false, this method draws nothing, and the appearance keeps
            // its existing content.
            if (appearance.OverrideExistingAppearance)
            {
                // Contents and resources are cleared so the redraw starts from an empty
                // appearance.
                appearance.Canvas.SetContents(null);
                appearance.Canvas.SetResources(null);

                // Flags come from the imported page, or are 0 for other pages. They feed both the
                // coordinate adjustment and every DrawText call below.
                int flags = 0;
                if (appearance.Widget.PdfPage is PDFImportedPage)
                    flags = (appearance.Widget.PdfPage as PDFImportedPage).Flags;
                SizeF size = this.AdjustAppearanceCoordinateSystem(appearance, flags);


                // draw appearance background
                float leftMargin; float rightMargin; float topMargin; float bottomMargin;
                // The background is drawn first, and the margins it reports bound the icon and
                // caption areas.
                this.DrawFieldBackground(appearance, size, out leftMargin, out rightMargin, out topMargin, out bottomMargin);



                PDFBrush textColor;
                TextAlign pageTextAlign;
                // The default appearance string is built alongside the text brush and alignment
                // that the caption drawing uses.
                string defaultAppearanceString = this.CreateDefaultAppearanceString(appearance, out textColor, out pageTextAlign);

                // CaptionOnly draws the caption across the whole appearance and ignores any icon.
                if (appearance.IconLayout == IconLayoutMode.CaptionOnly)
                {
                    appearance.Canvas.DrawText(appearance.Caption, appearance.Font, textColor, 
                        pageTextAlign, appearance.Width, appearance.Height, 0f, 
                        leftMargin, rightMargin, topMargin, bottomMargin, appearance.Rotation, flags, 
                        defaultAppearanceString, false);
                }
                else
                {   
                    // For every layout other than CaptionOnly, a null icon means neither the icon
                    // nor the caption is drawn.
                    if (appearance.Icon != null)
                    {
                        bool drawCaption = true;
                        float iconLeft = 0;
                        float iconBottom = 0;
                        // The icon defaults to the box inside the margins. A positive IconSize
                        // component overrides that dimension on its own. For example, a 100x40
                        // appearance with margins of 2 gives 96x36, and IconSize (20,0) makes it
                        // 20x36.
                        float iconWidth = appearance.Width - leftMargin - rightMargin;
                        float iconHeight = appearance.Height - topMargin - bottomMargin;

                        SizeF standardIconSize = appearance.IconSize;
                        if (standardIconSize.Width > 0)
                            iconWidth = appearance.IconSize.Width;
                        if (standardIconSize.Height > 0)
                            iconHeight = appearance.IconSize.Height;

                        float fieldWidth = appearance.Width;
                        float fieldHeight = appearance.Height;
                        float captionLeft = 0;

                        // IconOnly and IconOverlay both centre the icon inside the margins, and
                        // IconOnly also suppresses the caption.
                        if (appearance.IconLayout == IconLayoutMode.IconOnly || appearance.IconLayout == IconLayoutMode.IconOverlay)
                        {
                            if (appearance.IconLayout == IconLayoutMode.IconOnly)
                                drawCaption = false;
                            // The icon is centred horizontally. For example, with width 100,
                            // margins of 2 and icon width 20: (100 - 2 - 2 - 20) / 2 + 2 = 40.
                            iconLeft = (appearance.Width - leftMargin - rightMargin - iconWidth) / 2 + leftMargin;
                            iconBottom = (appearance.Height - topMargin - bottomMargin - iconHeight) / 2 + topMargin;
                        }
                        if (appearance.IconLayout == IconLayoutMode.IconTop)
                        {
                            // IconTop reserves a caption band of 1.1 times the font size (11 for a
                            // 10-point font). The icon is centred in the space left over, and
                            // topMargin is zeroed for the caption.
                            fieldHeight = appearance.Font.Size * 1.1f;
                            iconLeft = (appearance.Width - leftMargin - rightMargin - iconWidth) / 2 + leftMargin;
                            iconBottom = (appearance.Height - fieldHeight - topMargin - bottomMargin - iconHeight) / 2 + topMargin;
                            topMargin = 0;
                        }
                        if (appearance.IconLayout == IconLayoutMode.IconBottom)
                        {
                            fieldHeight = appearance.Font.Size * 1.1f;
                            iconLeft = (appearance.Width - leftMargin - rightMargin - iconWidth) / 2 + leftMargin;
                            // IconBottom lifts the icon by one font size. It sets bottomMargin to
                            // Height minus font size, which pushes the caption to the bottom.
                            iconBottom = (appearance.Height - fieldHeight - topMargin - bottomMargin - iconHeight) / 2 + appearance.Font.Size + topMargin;
                            topMargin = 0;
                            bottomMargin = appearance.Height - appearance.Font.Size;
                        }
                        if (appearance.IconLayout == IconLayoutMode.IconLeft)
                        {
                            // The caption width is measured plus 2, and the icon and caption are
                            // centred together. For example, with width 100, icon 20 and caption
                            // 30: iconLeft = 25, captionLeft = 47 and fieldWidth = 53.
                            float captionWidth = appearance.Font.MeasureString(appearance.Caption) + 2;
                            iconLeft = (appearance.Width - iconWidth - captionWidth) / 2;
                            iconBottom = (appearance.Height - topMargin - bottomMargin - iconHeight) / 2 + topMargin;

                            captionLeft = iconLeft + iconWidth + 2;
                            fieldWidth = appearance.Width - captionLeft;
                        }
                        if (appearance.IconLayout == IconLayoutMode.IconRight)
                        {
                            // The caption sits on the left and the icon follows it. For example,
                            // with width 100, icon 20 and caption 30: iconLeft = (100 - 20 - 30) /
                            // 2 + 30 + 2 = 57, and the caption width becomes 55.
                            float captionWidth = appearance.Font.MeasureString(appearance.Caption) + 2;
                            iconLeft = (appearance.Width - iconWidth - captionWidth) / 2 + captionWidth + 2;
                            iconBottom = (appearance.Height - topMargin - bottomMargin - iconHeight) / 2 + topMargin;
                            fieldWidth = iconLeft - 2;
                        }

                        // The icon is drawn first, so the caption is painted over it when the two
                        // overlap, as in IconOverlay.
                        appearance.Canvas.DrawFormXObject(appearance.Icon, iconLeft, iconBottom, iconWidth, iconHeight);
                        if (drawCaption)
                            appearance.Canvas.DrawText(appearance.Caption, appearance.Font, textColor,
                                pageTextAlign, fieldWidth, fieldHeight, captionLeft, leftMargin, rightMargin, topMargin, bottomMargin, 
                                appearance.Rotation, flags, defaultAppearanceString, false);
                        // The icon form is cached as a resource on the page canvas so it is
                        // available to the page.
                        appearance.Widget.PdfPage.Canvas.CacheResource(appearance.Icon);
                    }
                }
            }
        }


        /// <summary>
        /// This renders the XFA image field's picture into the pushbutton appearance. It does
        /// nothing when the field has no image bytes.
        /// </summary>
        private void DrawAppearance(PDFPushbuttonAppearance appearance, XFAImageEditField xfaImageField)
        {
            byte[] imageBytes = xfaImageField.ImageBytes;
            if (imageBytes != null)
            {
                // The bytes are decoded with System.Drawing and re-encoded as JPEG, which is then
                // passed to PDFImage as 24-bit data.
                MemoryStream memStream = new MemoryStream(imageBytes);
                Bitmap bitmap = (Bitmap)Image.FromStream(memStream);

                MemoryStream imgStream = new MemoryStream();
                bitmap.Save(imgStream, System.Drawing.Imaging.ImageFormat.Jpeg);



                // Every aspect mode except Actual clips the drawing to the appearance box.
                if (xfaImageField.ImageAspect != XFAImageAspect.Actual)
                {
                    PDFRectangle clipRect = new PDFRectangle(null, null, 0, 0, appearance.Width, appearance.Height, 0);
                    appearance.Canvas.SetClipRegion(clipRect);
                }

                PDFImage pdfImage = new PDFImage(imgStream.ToArray(),
                    true, bitmap.Width, bitmap.Height, 24, 0, 0, appearance.Width, appearance.Height, 0);
                // Keeping both dimensions is the default. An aspect of None switches to stretching
                // the image to the box.
                pdfImage.KeepAspectRatio = KeepAspectRatio.KeepBoth;
                if (xfaImageField.ImageAspect == XFAImageAspect.None)
                    pdfImage.KeepAspectRatio = KeepAspectRatio.KeepNone;
                

                if (xfaImageField.ImageAspect == XFAImageAspect.Actual)
                {
                    // For Actual, the size comes from pixels and DPI, with a DPI of 0 treated as
                    // 96. For example, a 192-pixel-wide image at 96 DPI becomes 144 points wide.
                    float hres = bitmap.HorizontalResolution;
                    if (hres == 0)
                        hres = 96;
                    float vres = bitmap.VerticalResolution;
                    if (vres == 0)
                        vres = 96;
                    pdfImage.Width = 72 * bitmap.Width / hres;
                    pdfImage.Height = 72 * bitmap.Height / vres;
                    pdfImage.KeepAspectRatio = KeepAspectRatio.KeepNone;
                }

                // The Width and Height aspects keep only that one dimension.
                if (xfaImageField.ImageAspect == XFAImageAspect.Width)
                    pdfImage.KeepAspectRatio = KeepAspectRatio.KeepWidth;

                if (xfaImageField.ImageAspect == XFAImageAspect.Height)
                    pdfImage.KeepAspectRatio = KeepAspectRatio.KeepHeight;

                
                appearance.Canvas.DrawShape(pdfImage); 
                // MapPageHeight receives the width-to-height ratio of the bitmap; a 200x100 bitmap
                // gives 2.
                pdfImage.PDFObject.MapPageHeight = (float)bitmap.Width / bitmap.Height;
                // The image object is registered with both the page resources and the document
                // resources.
                appearance.Widget.PdfPage.Resources.Add(pdfImage.PDFObject);
                appearance.Widget.PdfPage.Document.Resources.Add(pdfImage.PDFObject);


                // The streams and the bitmap are released only after ToArray has copied out the
                // JPEG bytes.
                imgStream.Close();
                imgStream = null;
                bitmap.Dispose();
                memStream.Close();
                memStream = null;
                imageBytes = null;

                // This resets the clip that was set above under the same condition.
                if (xfaImageField.ImageAspect != XFAImageAspect.Actual)
                    appearance.Canvas.ResetClipRegion();
            }
        }
    }
}
