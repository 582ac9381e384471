using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GARSALIX.Components.PDF4NET.Text
{
    /// <summary>
    /// Provides a one-dimensional collection,that cannot be directly changed, 
    /// of glyphs that start at zero.
    /// </summary>
    public class PDFGlyphCollection : ReadOnlyCollection<PDFGlyph>
    {
        /// <summary>
        /// The base class wraps the given list without copying it, so later changes to that list
        /// show through this collection.
        /// </summary>
        internal PDFGlyphCollection(IList<PDFGlyph> glyphs)
            : base(glyphs)
        {
        }
    }
}
