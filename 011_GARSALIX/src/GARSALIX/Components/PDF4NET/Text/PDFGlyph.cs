using System;

namespace GARSALIX.Components.PDF4NET.Text
{
    /// <summary>
    /// Represents glyph entity in PDF page.
    /// </summary>
    public class PDFGlyph
    {
        /// <summary>
        /// Text and both bounds are set only from inside the assembly, so the class is read-only to
        /// callers; the bounds stay at their default until internal code assigns them.
        /// </summary>
        private string text;
        private PDFRectangle pdfBounds;
        private DisplayRectangle displayBounds;

        internal PDFGlyph(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// Gets glyph's text.
        /// </summary>
        public string Text
        {
            get { return text; }
            internal set { text = value; }

        }
        /// <summary>
        /// Gets glyph's bounds in PDF coordinate system.
        /// </summary>
        public PDFRectangle PDFBounds
        {
            get { return pdfBounds; }
            internal set { pdfBounds = value; }
        }
        /// <summary>
        /// Gets glyph's bounds in mouse coordinate system.
        /// </summary>
        public DisplayRectangle DisplayBounds
        {
            get { return displayBounds; }
            internal set { displayBounds = value; }
        }

         /// <summary>
        /// Returns a <see cref="String"/> that represents the current <see cref="PDFGlyph"/>.
        /// </summary>
        /// <returns>A <see cref="String"/> that represents the current <see cref="object"/></returns>
        public override string ToString()
        {
            // A null text is concatenated as an empty string, so the result then starts with " -
            // ".
            return text + " - " + pdfBounds.ToString();
        }
    }
}
