using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Text;

namespace pdf4net_symbol05
{
    /// <summary>
    /// One match of a text search on a page: the text run and the position in it where the match
    /// starts, and the pieces of the runs that the matched text covers.
    /// </summary>
    internal class pdf4net_symbol00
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
