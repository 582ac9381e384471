namespace GARSALIX.Components.PDF4NET.Forms
{
    using System;
    using System.Drawing;
    using System.Globalization;

    using GARSALIX.Components.PDF4NET;
    using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Annotations;
    using GARSALIX.Components.PDF4NET.Graphics;
    using GARSALIX.Components.PDF4NET.Graphics.Fonts;


    /// <summary>
    /// Represents a widget that encapsulates ListBox field.
    /// </summary>
    public class PDFListBoxWidget : PDFFieldWidget
    {
        /// <summary>
        /// Builds an empty widget instance.
        /// </summary>
        public PDFListBoxWidget()
            : base()
        {
        }

        internal PDFListBoxWidget(PDFCosObject rawWidget)
            : base(rawWidget)
		{
        }

        /// <summary>
        /// Gets the list box field object.
        /// </summary>
        internal PDFListBoxField ListBoxField
        {
            get
            {
                return this.Field as PDFListBoxField;
            }
        }

        /// <summary>
        /// Updates appearance stream.
        /// </summary>
        internal override void UpdateAppearance()
        {
            // check if we have something to do

            if (this.PDFRectangle.IsEmpty == true)
                return;

            PDFRectangle annotRect = this.LogicalRectangle;

            // A new appearance takes the widget size; a size of zero or less keeps the appearance
            // default.
            if (this.appearance == null)
            {
                this.Appearance = new PDFAnnotationAppearance();

                if (annotRect.Width > 0)
                {
                    this.Appearance.Width = annotRect.Width;
                }
                if (annotRect.Height > 0)
                {
                    this.Appearance.Height = annotRect.Height;
                }
            }

            // The whole stream is rebuilt on each update, so earlier content never stacks.
            this.Appearance.Canvas.Clear();

            PDFArray matrix = this.GetMatrixArray();
            this.Appearance.GraphicsContainerObject.Dictionary.SetValue("/Matrix", matrix);

            // draw the border outline.
            this.DrawBackground(this.Appearance);

            PDFRectangle clipRect = this.DrawBorder(appearance, false);
            // Clips drawing to the inner rectangle so that item text cannot spill over the border.
            PdfContent.ContentOperatorWriter.AppendRectangle(this.Appearance.Canvas.RawStream.InternalStream, clipRect.LLX, clipRect.LLY, clipRect.Width, clipRect.Height, 0);
            PdfContent.ContentOperatorWriter.ClipPath(this.Appearance.Canvas.RawStream.InternalStream);

            // draw listbox's items

            if (this.Font == null)
            {
                return;
            }

            PDFDictionary appRes = this.Appearance.GraphicsContainerObject.Dictionary.GetDictionary("/Resources", null);
            if (appRes == null)
            {
                appRes = new PDFDictionary();
                this.Appearance.GraphicsContainerObject.Dictionary.SetValue("/Resources", appRes);
            }

            // A fresh /Font dictionary replaces any earlier one, so the appearance lists only the
            // current font, in both /Resources and /DR.
            PDFDictionary appResFont = new PDFDictionary();
            (appRes as PDFDictionary).SetValue("/Font", appResFont);
            (appResFont as PDFDictionary).SetValue(this.Font.FontName, this.Font.FontDictionaryObject);

            PDFArray procSet = new PDFArray();
            procSet.Add(new PDFName("/PDF"));
            procSet.Add(new PDFName("/Text"));
            procSet.Add(new PDFName("/ImageC"));
            procSet.Add(new PDFName("/ImageB"));
            procSet.Add(new PDFName("/ImageI"));
            (appRes as PDFDictionary).SetValue("/ProcSet", procSet);

            // assure there is a document appearance dictionary
            PDFDictionary docRes = this.RawAnnotation.GetDictionary("/DR", null);
            if (docRes == null)
            {
                docRes = new PDFDictionary();
                this.RawAnnotation.SetValue("/DR", docRes);
            }

            PDFDictionary docResFont = new PDFDictionary();
            (docRes as PDFDictionary).SetValue("/Font", docResFont);
            (docResFont as PDFDictionary).SetValue(this.Font.FontName, this.Font.FontDictionaryObject);

            // compute position
            double fontSize = Font.Size;

            // Vertical offset between two lines.
            //
            // This constant is a PDF convention and is independent from the font choice.
            // This value was extracted from originally PDF file. This value is
            // experimented to provide equivalent output when comparing with the original one.
            double verticalOffset = 1.2f;

            // Line height.
            // 'verticalOffset' generates the interline spacing.
            double lineHeight = fontSize * verticalOffset;

            // First line of text offset.
            // This value depends on the chosen font to handle dot's or minus sign's height.
            double x = annotRect.Height - (annotRect.Height - clipRect.URY) - Font.Size;
            if (x < 0)
            {
                x = 1;
            }

            // Compute the availlable list display height.            
            int lengRenderedItem = (int)(clipRect.Height / lineHeight);


            int indexStartRenderedItem = 0;			                // index of the first rendered item within the collection
            int indexEndRenderedItem = this.ListBoxField.Items.Count - 1;	// index of the last rendered item within the collection

            // According to Acrobat result only items starting from 'indexStartRenderedItem' are rendered withing the listbox.
            // The selection of the 'indexStartRenderedItem' is based on the currently selected item and the box height.
            if (lengRenderedItem < this.ListBoxField.Items.Count)
            {
                if (this.ListBoxField.SelectedIndex != -1 && this.ListBoxField.SelectedIndex >= lengRenderedItem)
                {
                    indexEndRenderedItem = this.ListBoxField.SelectedIndex;
                    indexStartRenderedItem = (indexEndRenderedItem - lengRenderedItem) + 1;
                }
                else
                {
                    indexEndRenderedItem = lengRenderedItem - 1;
                }
            }

            // Selected Item
            if (this.ListBoxField.SelectedIndex != -1)
            {
                // Row of the selection within the visible window, counted from the top.
                int indexRect = (this.ListBoxField.SelectedIndex - indexStartRenderedItem);

                // y coordinate of the bottom edge of the rectangle to be drawn
                double highlightedItemY = (annotRect.Height - (annotRect.Height - clipRect.URY) * 2) - lineHeight;
                // The highlight moves down one line height for each row; row 1 at 12 pt per line
                // sits 12 pt below row 0.
                double llY = highlightedItemY - (indexRect * lineHeight);

                // Highlight the selected item.
                // Background color is hard coded to reproduce the Adobe Reader behaviour.
                Color highlightColor = System.Drawing.Color.FromKnownColor(KnownColor.Highlight);
                PDFBrush highlightBrush = new PDFBrush(new PDFRgbColor(highlightColor));
                appearance.Canvas.DrawRectangle(
                    highlightBrush,
                    0,					// llX
                    llY,				// llY
                    annotRect.Width,	// width
                    lineHeight			// height
                );
            }


            GARSALIX.Components.PDF4NET.PDFIO.WriteText(appearance.Canvas.RawStream.InternalStream,
                "/Tx BMC\nBT\n");

            // Set the list color.
            string colorString = this.GetDefaultAppearanceString(
                this.Font, this.TextColor);

            GARSALIX.Components.PDF4NET.PDFIO.WriteText(appearance.Canvas.RawStream.InternalStream, colorString);


            double y = x;
            // The first Td is absolute from the text origin. Every later Td is relative, which is
            // why x drops to 0 and y becomes a fixed step down one line.
            double xt = Math.Max(clipRect.LLX * 2, 2);

            for (int i = indexStartRenderedItem; i <= indexEndRenderedItem; ++i)
            {
                string infoLabelText = string.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} Td\n",
                    xt, y);
                GARSALIX.Components.PDF4NET.PDFIO.WriteText(appearance.Canvas.RawStream.InternalStream, infoLabelText);

                byte[] text = this.Font.EncodeText(this.ListBoxField.Items[i].Name);

                appearance.Canvas.RawStream.InternalStream.Write(text, 0, text.Length);
                GARSALIX.Components.PDF4NET.PDFIO.WriteText(appearance.Canvas.RawStream.InternalStream, " Tj\n");
                xt = 0;
                y = (-Font.Size) * verticalOffset;
            }

            GARSALIX.Components.PDF4NET.PDFIO.WriteText(appearance.Canvas.RawStream.InternalStream,
                "ET\nEMC\n");

            // The content is compressed once, after the full stream has been written, and /Filter
            // has to match it.
            appearance.Canvas.RawStream.Stream = GARSALIX.Components.PDF4NET.PDFIO.FlateEncode(this.Appearance.Canvas.RawStream.Stream);
            appearance.Canvas.RawStream.Dictionary.SetValue("/Filter", "/FlateDecode");
        }

    }
}
