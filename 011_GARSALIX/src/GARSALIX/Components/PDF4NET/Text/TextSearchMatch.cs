using System.Collections.Generic;

namespace GARSALIX.Components.PDF4NET.Text
{
    /// <summary>
    /// One match of a text search on a page: the text run and the position in it where the match
    /// starts, and the pieces of the runs that the matched text covers.
    /// </summary>
    internal class TextSearchMatch
    {
        private List<PDFTextRun> textRuns = new List<PDFTextRun>();

        internal int MatchedTextRun { get; set; }

        internal int MatchPosition { get; set; }

        internal List<PDFTextRun> TextRuns
        {
            get { return textRuns; }
        }
    }
}
