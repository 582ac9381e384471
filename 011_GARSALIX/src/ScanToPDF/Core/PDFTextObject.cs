using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.PDFFile;
using GARSALIX.Components.PDF4NET.Text;

namespace ScanToPDF.Core
{
    /// <summary>
    /// A piece of text extracted from a PDF page, limited to:
    /// DisplayBounds
    /// PDFBounds
    /// Text
    /// FontName
    /// FontSize
    /// Glyphs
    /// </summary>
    public class PDFTextObject
    {
        /// <summary>
        /// The bounds of the text object in the display coordinate system.
        /// </summary>
        public DisplayRectangle DisplayBounds { get; private set; }
        /// <summary>
        /// The bounds of the text object in the PDF coordinate system.
        /// </summary>
        public PDFRectangle PDFBounds { get; private set; }
        /// <summary>
        /// The text represented by this text object.
        /// </summary>
        public string Text { get; private set; }
        /// <summary>
        /// The name of the font used to display the text.
        /// </summary>
        public string FontName { get; private set; }
        /// <summary>
        /// The size in PDF coordinate units of the font used to display the text.
        /// </summary>
        public double FontSize { get; private set; }
        /// <summary>
        /// Non-null if the text is displayed using a Type3 font, this the
        /// collection of glyphs in the text.
        /// </summary>
        public PDFGlyphCollection Glyphs { get; private set; }

        /// <summary>
        /// Copies the run's fields, so merging later changes this object's Text and width rather
        /// than the run's text.
        /// </summary>
        public PDFTextObject(PDFTextRun textRun)
        {
            this.DisplayBounds = textRun.DisplayBounds;
            this.PDFBounds = textRun.PDFBounds;
            this.Text = textRun.Text;
            this.FontName = textRun.FontName;
            this.FontSize = textRun.FontSize;
            this.Glyphs = textRun.Glyphs;
        }

        /// <summary>
        /// True when nextRun sits on the same line (tops within 0.001) and starts no further right
        /// than this object's right edge plus 0.001. Example: Left 10, Width 20 accepts a run at
        /// Left 29.9 but not at 30.1.
        /// </summary>
        public bool IsJustBefore(PDFTextRun nextRun)
        {
            return Math.Abs(this.DisplayBounds.Top - nextRun.DisplayBounds.Top) < 1E-3
                && nextRun.DisplayBounds.Left - this.DisplayBounds.Left < (this.DisplayBounds.Width + 1E-3)
                ;
        }

        /// <summary>
        /// Widens by the run's width, not to its right edge, so any gap or overlap between runs is
        /// not reflected in the bounds.
        /// </summary>
        public void Append(PDFTextRun nextRun)
        {
            this.Text += nextRun.Text;
            this.DisplayBounds.Width += nextRun.DisplayBounds.Width;
        }

        public override string ToString()
        {
            return this.Text;
        }

        private class PDFTextRunComparer : IComparer<PDFTextRun>
        {
            public int Compare(PDFTextRun x, PDFTextRun y)
            {
                // Orders top to bottom, then left to right within a line; tops within 0.001 count
                // as one line.
                return (Math.Abs(x.DisplayBounds.Top - y.DisplayBounds.Top) < 1E-3)
                    ? x.DisplayBounds.Left.CompareTo(y.DisplayBounds.Left)
                    : x.DisplayBounds.Top.CompareTo(y.DisplayBounds.Top);
            }
        }

        /// <summary>
        /// Yields one null for a null page or a page with no runs, so callers must handle a null
        /// item.
        /// </summary>
        public static IEnumerable<PDFTextObject> GetTextObjects(PDFImportedPage ip)
        {
            if (ip == null)
            {
                yield return null;
                yield break;
            }

            // The extractor will return a collection of the text strings in the order that the 
            // text-showing operators are executed in.
            PDFTextRunCollection runCollection = ip.ExtractTextRuns();
            // With one run there is nothing to merge, so it is wrapped as is.
            int maxRuns = runCollection.Count;
            if (maxRuns == 0)
            {
                yield return null;
            }
            else if (maxRuns == 1)
            {
                yield return new PDFTextObject(runCollection[0]);
            }
            else
            {
                // If we've got more than one string, need to sort by the display coordinates
                // to enable "concatenating related strings".
                if (!ShouldTidyUpRuns(runCollection))
                {
                    foreach (PDFTextRun run in runCollection)
                    {
                        yield return new PDFTextObject(run);
                    }
                }
                else
                {
                    List<PDFTextRun> runs = new List<PDFTextRun>();
                    runs.AddRange(runCollection);
                    // Runs must be in display order before merging, because IsJustBefore only
                    // compares against the object built so far.
                    runs.Sort(new PDFTextRunComparer());
                    PDFTextObject textObject = new PDFTextObject(runs[0]);
                    for (int i = 1; i < maxRuns; i++)
                    {
                        PDFTextRun nextRun = runs[i];
                        if (textObject.IsJustBefore(nextRun))
                        {
                            textObject.Append(nextRun);
                        }
                        else
                        {
                            yield return textObject;
                            textObject = new PDFTextObject(nextRun);
                        }
                    }
                    // The last object built is never yielded inside the loop, so it must be
                    // yielded here.
                    yield return textObject;
                }
            }
        }

        /// <summary>
        /// Merges only when at most half the runs hold more than one character. Example: with 5
        /// runs, threshold is 2, so a third run longer than one character means no merging; null
        /// runs count toward the total but never as long.
        /// </summary>
        private static bool ShouldTidyUpRuns(PDFTextRunCollection runCollection)
        {
            int validCount = 0;
            int threshold = runCollection.Count / 2;
            foreach (PDFTextRun run in runCollection)
            {
                if ((run != null) && (run.Text?.Length > 1))
                {
                    if (++validCount > threshold)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
