/*
 * A line of text built from TextChunk items in runs, each with its own text and font. Its
 * properties recompute on every read from those chunks. They give the joined text, the total width
 * summed with each chunk's own font, the largest font and the space count. The trim methods strip
 * spaces only from the outer chunks.
 */
using System.Collections;

internal class TextLine : TextRun {
    internal ArrayList runs;

    internal TextLine()
    {
        runs = new ArrayList();
    }

    internal string LineText {
        get {
            string text = "";
            for (int i = 0; i < runs.Count; i++) {
                TextChunk chunk = (TextChunk)runs[i];
                text += chunk.Text;
            }
            return text;
        }
    }

    internal float Width {
        get {
            float num = 0f;
            for (int i = 0; i < runs.Count; i++) {
                TextChunk chunk = (TextChunk)runs[i];
                num += FontMetricsHelper.GetStringWidth(chunk.Text, chunk.Font);
            }
            return num;
        }
    }

    internal GARSALIX.Components.PDF4NET.Graphics.PDFFont LargestFont {
        get {
            // Requires at least one run. Ties keep the earlier chunk because the comparison is
            // strict.
            var pDFFont = ((TextChunk)runs[0]).Font;
            for (int i = 0; i < runs.Count; i++) {
                if (pDFFont.Size < ((TextChunk)runs[i]).Font.Size) {
                    pDFFont = ((TextChunk)runs[i]).Font;
                }
            }
            return pDFFont;
        }
    }

    internal int LineSpaceCount {
        get {
            int num = 0;
            string text = LineText;
            for (int i = 0; i < text.Length; i++) {
                if (text[i] == ' ') {
                    num++;
                }
            }
            return num;
        }
    }

    internal void TrimLineEnd() {
        // Only the last chunk is trimmed; if it becomes empty, trailing spaces in the chunk before
        // it remain.
        TextChunk lastChunk = (TextChunk)runs[runs.Count - 1];
        lastChunk.Text = lastChunk.Text.TrimEnd(new char[] { ' ' });
    }

    internal void TrimLineStart() {
        TextChunk firstChunk = (TextChunk)runs[0];
        firstChunk.Text = firstChunk.Text.TrimStart(new char[] { ' ' });
    }
}
