using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;

namespace GARSALIX.Components.PDF4NET
{
    /// <summary>
    /// Represents a PageNumber of a PDF page.
    /// </summary>
    /// <example>
    /// <para>C#</para>
    /// <code lang="C#">
    /// PDFDocument doc = new PDFDocument(@"c:\test.pdf");
    /// PDFPageNumber pageNumber = doc.Pages[0].PageNumber;
    /// pageNumber.Brush = PDFBrushes.Red;
    /// pageNumber.Font = PDFFonts.TimesItalic22;
    /// doc.Save();
    /// </code>
    /// <para>VB.NET</para>
    /// <code lang="VB.NET">
    /// Dim doc As PDFDocument = New PDFDocument("c:\test.pdf")
    /// Dim pageNumber As PDFPageNumber = doc.Pages(0).PageNumber
    /// pageNumber.Brush = PDFBrushes.Red
    /// pageNumber.Font = PDFFonts.TimesItalic22
    /// doc.Save()
    /// </code>
    /// </example>
    public class PDFPageNumber
    {
        /// <summary>
        /// Offsets move the number away from the position chosen by Align.
        /// </summary>
        private double mVerticalOffset;
        private double mHorizontalOffset;
        private PDFFontBase mFont;
        private PDFPen mPen;
        private PDFBrush mBrush;
        private TextAlign mAlign;

        /// <summary>
        /// Class constructor.
        /// </summary>
        public PDFPageNumber()
        {
            // Defaults: Helvetica at 10, no outline pen, a brush built from the default RGB
            // colour, aligned bottom centre.
            mVerticalOffset = 0;
            mHorizontalOffset = 0;
            mFont = new PDFFont(FontFace.Helvetica, 10);
            // A null pen means the glyphs get no stroke.
            mPen = null;
            mBrush = new PDFBrush(new PDFRgbColor());
            mAlign = TextAlign.BottomCenter;
        }

        public double VerticalOffset
        {
            get
            {
                return mVerticalOffset;
            }
            set
            {
                mVerticalOffset = value;
            }
        }

        public double HorizontalOffset
        {
            get
            {
                return mHorizontalOffset;
            }
            set
            {
                mHorizontalOffset = value;
            }
        }

        public PDFFontBase Font
        {
            get
            {
                return mFont;
            }
            set
            {
                mFont = value;
            }
        }

        public PDFPen Pen
        {
            get
            {
                return mPen;
            }
            set
            {
                mPen = value;
            }
        }

        public PDFBrush Brush
        {
            get
            {
                return mBrush;
            }
            set
            {
                mBrush = value;
            }
        }

        public TextAlign Align
        {
            get
            {
                return mAlign;
            }
            set
            {
                mAlign = value;
            }
        }
    }
}
