/*
 * Holds the drawing and text parameters of one graphics state during content-stream processing: a
 * GDI+ transformation matrix, text and text-draw matrices, a font reference with its size and
 * label, and the spacing, rise, leading and scaling values. The copy constructor clones all three
 * Matrix objects but shares the PdfFont reference. A copy's matrices can therefore be changed
 * without touching the source's, while the font object stays common to both. Every property is a
 * plain get/set with no checks.
 */
namespace PDF.NET.Contents.Processing
{
    using System.Drawing.Drawing2D;

    internal class GraphicsState
    {
        /// <summary>
        /// Neither constructor sets scaleX or scaleY. They start at 0.0 in a new state and are not
        /// carried over by the copy constructor.
        /// </summary>
        private double scaleX;
        private double scaleY;
        private Matrix gdiMatrix;
        private double charSpacing;
        private double wordSpacing;
        private double textRise;
        private double textLeading;
        /// <summary>
        /// Font fields start as null, 0.0 and an empty label, and stay so until they are set.
        /// </summary>
        private PdfFont fontData = null;
        private double fontSize = 0.0;
        private string fontLabel = "";
        /// <summary>
        /// Defaults to 100.0, while the spacing, rise and leading values default to 0.0.
        /// </summary>
        private double textScaling = 100.0;
        private Matrix textDrawMatrix;
        private Matrix textMatrix;

        internal GraphicsState()
        {
            // Each matrix starts as the identity (1, 0, 0, 1, 0, 0), so a point maps to itself
            // until a transform is applied. For example, (10, 20) stays (10, 20).
            this.gdiMatrix = new Matrix(1f, 0f, 0f, 1f, 0f, 0f);
            this.textMatrix = new Matrix(1f, 0f, 0f, 1f, 0f, 0f);
            this.textDrawMatrix = new Matrix(1f, 0f, 0f, 1f, 0f, 0f);
            this.charSpacing = 0.0;
            this.wordSpacing = 0.0;
            this.textRise = 0.0;
            this.textLeading = 0.0;
        }

        /// <summary>
        /// Copies every field except scaleX and scaleY. Matrix is a reference type, so Clone gives
        /// this state its own matrices. Assigning them without Clone would make a change to one
        /// state's matrix show up in the other.
        /// </summary>
        internal GraphicsState(GraphicsState source)
        {
            this.gdiMatrix = source.GdiMatrix.Clone();
            // The font object is shared by reference, not cloned.
            this.fontData = source.FontData;
            this.fontSize = source.FontSize;
            this.fontLabel = source.FontLabel;
            this.charSpacing = source.CharSpacing;
            this.wordSpacing = source.WordSpacing;
            this.textScaling = source.TextScaling;
            this.textRise = source.TextRise;
            this.textLeading = source.TextLeading;
            this.textMatrix = source.TextMatrix.Clone();
            this.textDrawMatrix = source.TextDrawMatrix.Clone();
        }

        internal double CharSpacing
        {
            get
            {
                return this.charSpacing;
            }
            set
            {
                this.charSpacing = value;
            }
        }

        internal PdfFont FontData
        {
            get
            {
                return this.fontData;
            }
            set
            {
                this.fontData = value;
            }
        }

        internal string FontLabel
        {
            get
            {
                return this.fontLabel;
            }
            set
            {
                this.fontLabel = value;
            }
        }

        internal double FontSize
        {
            get
            {
                return this.fontSize;
            }
            set
            {
                this.fontSize = value;
            }
        }

        /// <summary>
        /// The setter stores the given Matrix object itself, so the caller and this state share it
        /// afterwards. TextMatrix and TextDrawMatrix behave the same way.
        /// </summary>
        internal Matrix GdiMatrix
        {
            get
            {
                return this.gdiMatrix;
            }
            set
            {
                this.gdiMatrix = value;
            }
        }

        internal double ScaleX
        {
            get
            {
                return this.scaleX;
            }
            set
            {
                this.scaleX = value;
            }
        }

        internal double ScaleY
        {
            get
            {
                return this.scaleY;
            }
            set
            {
                this.scaleY = value;
            }
        }

        internal Matrix TextDrawMatrix
        {
            get
            {
                return this.textDrawMatrix;
            }
            set
            {
                this.textDrawMatrix = value;
            }
        }

        internal double TextLeading
        {
            get
            {
                return this.textLeading;
            }
            set
            {
                this.textLeading = value;
            }
        }

        internal Matrix TextMatrix
        {
            get
            {
                return this.textMatrix;
            }
            set
            {
                this.textMatrix = value;
            }
        }

        internal double TextRise
        {
            get
            {
                return this.textRise;
            }
            set
            {
                this.textRise = value;
            }
        }

        internal double TextScaling
        {
            get
            {
                return this.textScaling;
            }
            set
            {
                this.textScaling = value;
            }
        }

        internal double WordSpacing
        {
            get
            {
                return this.wordSpacing;
            }
            set
            {
                this.wordSpacing = value;
            }
        }
    }
}
