using System.Drawing;
using System.IO;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Graphics;

namespace GARSALIX.Components.PDF4NET.Graphics.Shapes
{
    ///<summary>
	///Represents a text that links to a file.
	///</summary>
    public class PDFTextFileLink : PDFAreaFileLink
	{
        /// <summary>
        /// Holds the visible text. The link area inherited from the base class is recalculated from
        /// this text before it is written.
        /// </summary>
        private PDFText text;
        /// <summary>
        /// Constructor.
        /// </summary>
        public PDFTextFileLink():base()
        {
            text = new PDFText();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="filePath">The full path of destination file.</param>
        /// <param name="text">The text to be displayed.</param>
        /// <param name="font">The font used in display.</param>
        /// <param name="pen">The pen used to display text outline.</param>
        /// <param name="brush">The brush used to fullfill text shape.</param>
        /// <param name="x">The X position of text's baseline.</param>
        /// <param name="y">The Y position of text's baseline.</param>
        /// <param name="align">Text align (Using combination of TextAlign enum constants)</param>
        /// <param name="borderPen">The border pen around text.</param>
        public PDFTextFileLink(string filePath, string text, PDFFont font, PDFPen pen, PDFBrush brush,
            float x, float y, TextAlign align, PDFPen borderPen) :
			    base(filePath, x, y, 0, 0, borderPen)
		{
            // The link area is created with zero size. Its real bounds come from pdf4net_symbol06
            // at write time.
            this.text = new PDFText(text, font, pen, brush, x, y, 0, align);
		}

		internal PDFText GetPDFText()
		{
			return text;
		}

        /// <summary>
        /// Gets or sets the Font to be used to display the text.
        /// </summary>
        public PDFFont Font
        {
            get { return text.Font; }
            set { text.Font = value; }
        }

        /// <summary>
        /// Gets or sets text align.
        ///The value can be one of TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, 
        ///MiddleRight, BottomLeft, BottomCenter or BottomRight.
        ///Combine one vertical (Top, Middle, Bottom) and horizontal value (Left, Center, Right)
        ///with OR operator.
        /// </summary>
        public TextAlign TextAlign
        {
            get { return text.Align; }
            set { text.Align = value; }
        }

        /// <summary>
        /// Gets or sets the text to be displayed.
        /// </summary>
        public string Text
        {
            get { return text.Text; }
            set { text.Text = value; }
        }

        /// <summary>
        /// Gets or sets the X position of text's baseline.
        /// </summary>
        public float X
        {
            get { return text.X; }
            set { text.X = value; }
        }

        /// <summary>
        /// Gets or sets the Y position of text's baseline.
        /// </summary>
        public float Y
        {
            get { return text.Y; }
            set { text.Y = value; }
        }

        /// <summary>
        /// Gets or sets the pen used to display text outline.
        /// </summary>
        public PDFPen Pen
        {
            get { return text.Pen; }
            set { text.Pen = value; }
        }

        /// <summary>
        /// Gets or sets the brush used to fullfill text shape.
        /// </summary>
        public PDFBrush Brush
        {
            get { return text.Brush; }
            set { text.Brush = value; }
        }

        /// <summary>
        /// The area is recalculated first, so that text, font or alignment changes made after
        /// construction are reflected in the link bounds.
        /// </summary>
        internal override void pdf4net_symbol07(Stream stream, ref int counter)
        {

            pdf4net_symbol06();
            base.pdf4net_symbol07(stream, ref counter);
        }

        /// <summary>
        /// Works out the link rectangle from the text's metrics and alignment. X and Y are the
        /// anchor point the alignment refers to.
        /// </summary>
        internal override void pdf4net_symbol06()
        {
            float xPos = 0;
            float yPos = 0;

            float height = global::pdf4net_symbol08.pdf4net_symbol00.pdf4net_symbol01(Font);

            // When several vertical flags are set, the later check wins, so Bottom overrides
            // Middle and Middle overrides Top.
            if ((TextAlign & TextAlign.Top) == TextAlign.Top) yPos = 0;
            if ((TextAlign & TextAlign.Middle) == TextAlign.Middle) yPos = height / 2;
            if ((TextAlign & TextAlign.Bottom) == TextAlign.Bottom) yPos = height;

            // The horizontal offset is measured from the rendered width of Text. Right alignment
            // shifts the area left by the full width.
            float width = global::pdf4net_symbol08.pdf4net_symbol00.xf(Font, Text);

            if ((TextAlign & TextAlign.Left) == TextAlign.Left)
                xPos = 0;
            if ((TextAlign & TextAlign.Center) == TextAlign.Center)
                xPos = width / 2;
            if ((TextAlign & TextAlign.Right) == TextAlign.Right)
                xPos = width;

            // The offsets are divided by the size of one unit to convert PDF units back to canvas
            // units. With a width of 80 and right alignment, Left becomes X minus 80 at a factor
            // of 1.
            this.Left = X - xPos / ownerCanvas.pdf4net_symbol00().ToPDFUnitX(1);
            this.Top = Y - yPos / ownerCanvas.pdf4net_symbol00().ToPDFUnitY(1);

            this.Width = width / ownerCanvas.pdf4net_symbol00().ToPDFUnitX(1);
            this.Height = height / ownerCanvas.pdf4net_symbol00().ToPDFUnitY(1);
        }
	}    
}
