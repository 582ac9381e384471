using GARSALIX.Components.PDF4NET.Search;
namespace GARSALIX.Components.PDF4NET.Text
{
    /// <summary>
    /// Represents a text search result in a page or group of pages.
    /// </summary>
    public class PDFSearchTextResult
    {
        PDFTextRunCollection textRuns; 

        /// <summary>
        /// Reads TextRuns from the argument right away, so a null argument throws
        /// NullReferenceException here.
        /// </summary>
        internal PDFSearchTextResult(PDFTextSearchMatch searchResult)
        {
            this.textRuns = new PDFTextRunCollection(searchResult.TextRuns);
        }

        /// <summary>
        /// Gets collection of text runs that contain search pattern.
        /// There are text runs that could belongs to same line separated from each other because they have different rise.
        /// </summary>
        public PDFTextRunCollection TextRuns
        {
            get { return textRuns; }
        }
    }
}
