/*
 * Lays out text for PDF drawing: picks a paint mode from a pen and brush, shifts a drawing point
 * to honour alignment flags, wraps plain or tagged text into lines that fit a width, and clips
 * those lines to a box height. SplitTextLines produces the List<string> that the first ClipLines
 * overload takes, and SplitFormattedTextLines produces the List<PDFLine> that the second overload
 * takes. Both ClipLines overloads also return first_y, the offset of the first kept line's
 * baseline inside the box. AdjustTextPosition measures or receives a width, turns the alignment
 * into offsets and passes them to OffsetPosition. Every member is static and there are no fields,
 * so calls share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Geometry;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;

namespace ScanToPDF.PDF4NET
{
    internal class PDFTextLayoutHelper
    {
        #region Static Helper functions

        /// <summary>
        /// A pen or brush counts only when it is non-null and its Color is non-null. Both counting
        /// gives 2, the pen alone gives 1, the brush alone gives 0, and neither leaves the initial
        /// 3.
        /// </summary>
        internal static int GetPaintMode(PDFPen pen, PDFBrush brush)
        {
            int mode = 3;
            if (pen != null && pen.Color != null && brush != null && brush.Color != null)
            {
                mode = 2;
            }
            else if (pen != null && pen.Color != null)
            {
                mode = 1;
            }
            else if (brush != null && brush.Color != null)
            {
                mode = 0;
            }

            return mode;
        }

        /// <summary>
        /// Measures the string's width with the given font and delegates to the width overload,
        /// which updates x and y in place.
        /// </summary>
        internal static void AdjustTextPosition(string text, PDFFontBase font, PDFTextAlign align, ref double x, ref double y, double lineMargin, PDFXAxisDirection m_eXDirection, PDFYAxisDirection m_eYDirection)
        {
            double width = font.MeasureString(text);

            AdjustTextPosition(width, font, align, ref x, ref y, lineMargin, m_eXDirection, m_eYDirection);
        }

        /// <summary>
        /// Derives a horizontal offset dx from width and the H_ flags and a vertical offset dy from
        /// font metrics and the V_ flags, then hands both to OffsetPosition. Every dy is positive
        /// when the Y axis runs TopToBottom and negated otherwise, so the same flag moves the point
        /// the same visual way in either direction.
        /// </summary>
        internal static void AdjustTextPosition(double width, PDFFontBase font, PDFTextAlign align, ref double x, ref double y, double lineMargin, PDFXAxisDirection m_eXDirection, PDFYAxisDirection m_eYDirection)
        {
            double dx = 0;       

            double dy = 0;        

            // Each later matching test overwrites dy, so when several vertical flags are set, the
            // last matching test in this sequence decides; the horizontal tests below behave the
            // same way for dx.
            if ((align & PDFTextAlign.V_TOP) == PDFTextAlign.V_TOP)
            {
                dy = (m_eYDirection == PDFYAxisDirection.TopToBottom) ? font.AbsoluteHeight : -(font.AbsoluteHeight);
            }
            if ((align & PDFTextAlign.V_CENTER) == PDFTextAlign.V_CENTER)
            {
                dy = (m_eYDirection == PDFYAxisDirection.TopToBottom) ? font.AbsoluteHeight / 2 : -(font.AbsoluteHeight / 2);
            }
            if ((align & PDFTextAlign.V_BOTTOM) == PDFTextAlign.V_BOTTOM)
            {
                dy = 0;
            }
            if ((align & PDFTextAlign.V_DESCENTLINE) == PDFTextAlign.V_DESCENTLINE)
            {
                // Metrics values are scaled by Size / 1000. For example, with Descent -200 and
                // Size 12 the offset is 1.2 * -200 * 12 / 1000 = -2.88 for TopToBottom.
                dy = (m_eYDirection == PDFYAxisDirection.TopToBottom) ? 1.2 * font.Metrics.Descent * font.Size / 1000 : -1.2 * font.Metrics.Descent * font.Size / 1000;
            }
            if ((align & PDFTextAlign.V_MIDDLELINE) == PDFTextAlign.V_MIDDLELINE)
            {
                // Halfway between AbsoluteHeight and the scaled descent: with AbsoluteHeight 10,
                // Descent -200 and Size 12, dy is (10 - 2.4) / 2 = 3.8 for TopToBottom.
                dy = (m_eYDirection == PDFYAxisDirection.TopToBottom) ? (font.AbsoluteHeight + font.Metrics.Descent * font.Size / 1000) / 2 : -(font.AbsoluteHeight + font.Metrics.Descent * font.Size / 1000) / 2;
            }
            if ((align & PDFTextAlign.H_LEFT) == PDFTextAlign.H_LEFT)
            {
                dx = 0;
            }
            if ((align & PDFTextAlign.H_CENTER) == PDFTextAlign.H_CENTER)
            {
                // With width 100, dx is 50; OffsetPosition subtracts dx from x, so the text starts
                // 50 units left of the anchor and its middle sits on the anchor.
                dx = width / 2;
            }
            if ((align & PDFTextAlign.H_RIGHT) == PDFTextAlign.H_RIGHT)
            {
                dx = width;
            }

            OffsetPosition(ref x, ref y, dx, dy, lineMargin, m_eXDirection, m_eYDirection);
        }

        internal static void OffsetPosition(ref double x, ref double y, double dx, double dy, double lineMargin, PDFXAxisDirection m_eXDirection, PDFYAxisDirection m_eYDirection)
        {           
            // dx is subtracted from x while dy is added to y. TransformPoint receives both the
            // original point and this shifted start point together with lineMargin and the axis
            // directions, and its result is written back into x and y. The original x and y are
            // passed by value before the out parameters are written.
            double start_x = x - dx;
            double start_y = y + dy;
            PDFGeometryOperatorsHelper.TransformPoint(x, y, start_x, start_y, lineMargin, m_eXDirection, m_eYDirection, out x, out y);
        }

        /// <summary>
        /// Wraps plain text into lines no wider than width, using the font's GetFittedTextLength to
        /// decide how many characters go on each line. Each returned line keeps any trailing '\r'
        /// that ended its paragraph.
        /// </summary>
        internal static List<string> SplitTextLines(string p_strText, PDFFontBase font, double width, PDFTextFormatOptions options)
        {
            List<string> lines = new List<string>();
            int length = 0;

            bool newline = true;

            StringBuilder text_b = new StringBuilder(p_strText);

            // Tabs become four spaces and every line ending becomes a single '\r'. "\r\n" is
            // replaced before "\n", so a CRLF pair yields one '\r' instead of two.
            text_b.Replace("\t", "    ");
            text_b.Replace("\r\n", "\r");
            text_b.Replace("\n", "\r");

            string text = text_b.ToString();

            while (true)
            {
                // The first line of the text, and the first line after any line ending in '\r',
                // loses FirstLineIndent from its available width.
                double lineWidth = (newline) ? width - options.FirstLineIndent : width;

                // The 0.01 added lets text up to 0.01 wider than lineWidth still count as fitting.
                length = font.GetFittedTextLength(text, lineWidth + 0.01f, options);
                // A zero result ends wrapping, and any text still left is not added to the result.
                if (length == 0)
                {
                    break;
                }
                
                newline = false;

                // A negative result is used as a character count with its sign flipped, so both
                // signs consume the same number of characters.
                if (length < 0)
                {
                    length = -length;
                }

                string substr = text.Substring(0, length);
                lines.Add(substr);

                // A line ending in '\r' closes a paragraph, so the next pass narrows the width by
                // the indent again.
                char lastCh = substr[substr.Length - 1];
                if (lastCh == '\r')
                {
                    newline = true;
                }

                // Once the whole remaining text went on this line the loop ends; otherwise the
                // consumed prefix is cut off and the rest is wrapped next.
                if (length == text.Length)
                {
                    break;
                }

                text = text.Substring(length);               
            }

            return lines;
        }

        /// <summary>
        /// Wraps formatted text into PDFLine objects made of tagged chunks, each with its own font,
        /// pen and brush. Chunks are split across lines by their own font's fitted length, and the
        /// running free width of the current line decides whether a piece is appended or a new line
        /// is opened.
        /// </summary>
        internal static List<PDFLine> SplitFormattedTextLines(string text, int format, PDFFontBase font, PDFPen pen, PDFBrush brush, double width, PDFTextFormatOptions options)
        {
            PDFFormattedText formater = new PDFFormattedText();
            // The text is first passed through PrepareText with format, and the prepared string is
            // then cut into tagged chunks.
            text = formater.PrepareText(text, format);

            List<PDFTaggedText> chunks = formater.GetTaggedTexts(text, font, pen, brush);

            PDFTaggedText chunk = null;

            int i = 0;
            int chnkLen = 0;

            // new_length is the full width of a wrapped line. current_length is the room still
            // free on the current line and starts reduced by FirstLineIndent.
            double new_length = width;
            double current_length = width - options.FirstLineIndent;

            List<PDFLine> lines = new List<PDFLine>();
            // The list starts with one empty line, so lines[lines.Count - 1] is always a valid
            // current line.
            lines.Add(new PDFLine());

            // isLineStart marks that nothing has been placed on the current line yet, so the next
            // piece gets its leading spaces trimmed.
            bool isLineStart = true;
            while (true)
            {
                // chunk.Text is shortened in place as pieces are taken. Until i advances, the same
                // chunk is reread with only its unplaced remainder.
                chunk = chunks[i];
                // A hard break chunk is stored on the current line, that line is flagged
                // IsNewLine, and a fresh indented line is opened unless it was the last chunk.
                if (chunk.NewLine)
                {                    
                    PDFLine lineNew = lines[lines.Count - 1];
                    lineNew.IsNewLine = true;
                    lineNew.PDFTaggedTexts.Add(chunk);
                    i++;
                    if (i == chunks.Count)
                    {
                        break;
                    }
                    lines.Add(new PDFLine());
                    current_length = width - options.FirstLineIndent;
                    isLineStart = true;
                    continue;
                }

                // Asks how many characters of the chunk fit in the room left on the current line.
                chnkLen = chunk.Font.GetFittedTextLength(chunk.Text, current_length, options);

                // The whole chunk fits: a copy holding its text joins the current line, the chunk
                // is emptied, and the room shrinks by the copy's measured width.
                if (chnkLen == chunk.Text.Length)
                {
                    PDFTaggedText chunkTxt = new PDFTaggedText(chunk);
                    chunkTxt.Text = chunk.Text.Substring(0, chnkLen);
                    if (isLineStart)
                    {
                        chunkTxt.Text = chunkTxt.Text.TrimStart(new char[] { ' ' });
                    }
                    chunkTxt.TextWidth = chunkTxt.Font.MeasureString(chunkTxt.Text);
                    chunk.Text = chunk.Text.Substring(chnkLen);
                    i++;

                    // The width subtracted is measured after trimming, so trimmed leading spaces
                    // take no room.
                    current_length -= chunkTxt.TextWidth;
                    isLineStart = false;

                    PDFLine lineNew = lines[lines.Count - 1];
                    lineNew.PDFTaggedTexts.Add(chunkTxt);
                    if (i == chunks.Count)
                    {
                        break;
                    }

                    continue;
                }
                // Nothing fits outright (zero), or the count came back negative.
                if (chnkLen <= 0)
                {
                    // This is true only on a wrapped line that holds nothing yet. An indented
                    // first paragraph line never matches when FirstLineIndent is non-zero, so a
                    // misfit there moves to a new full-width line.
                    if (current_length == new_length)
                    {
                        // When not even one glyph fits the line, one character is still taken so
                        // that each pass moves forward.
                        if (chnkLen == 0)
                        {
                            chnkLen = -1;
                        }
                        // Takes -chnkLen characters. After the forced -1 that is a single
                        // character.
                        string sub = chunk.Text.Substring(0, -chnkLen);

                        // Cuts the piece down to the characters whose summed widths fit the room,
                        // always keeping at least one. For example, with "ABCD", each character 10
                        // wide and room 25, the loop stops at the third character (10 + 10 + 10 >
                        // 25), so "AB" is taken.
                        if (options.BreakLongWords && sub.Length > 1)
                        {
                            double cWidth = 0;
                            double ch_width = 0;
                            int ch_len = 0;

                            for (ch_len = 0; ch_len < sub.Length; ch_len++)
                            {
                                ch_width = chunk.Font.MeasureString(sub.Substring(ch_len, 1));
                                if (cWidth + ch_width > current_length && ch_len > 0)
                                {
                                    break;
                                }
                                cWidth += ch_width;
                            }
                            // ch_len is at least 1 here, because the loop breaks only when ch_len
                            // > 0, and it is negated to match the sign convention used below.
                            chnkLen = -ch_len;
                        }

                        PDFTaggedText chunkTxt = new PDFTaggedText(chunk);
                        chunkTxt.Text = chunk.Text.Substring(0, -chnkLen);
                        if (isLineStart)
                        {
                            chunkTxt.Text = chunkTxt.Text.TrimStart(new char[] { ' ' });
                        }
                        chunkTxt.TextWidth = chunkTxt.Font.MeasureString(chunkTxt.Text);
                        // The rest of the chunk stays in place. The next pass tests it against the
                        // reduced room, and if it does not fit, the else branch below opens a new
                        // line.
                        chunk.Text = chunk.Text.Substring(-chnkLen);

                        current_length -= chunkTxt.TextWidth;
                        isLineStart = false;

                        PDFLine lineNew = lines[lines.Count - 1];
                        lineNew.PDFTaggedTexts.Add(chunkTxt);
                    }
                    else
                    {
                        // The current line already has content, or it is an indented first line,
                        // so a new full-width line without indent is opened and the same chunk is
                        // retried there.
                        lines.Add(new PDFLine());
                        current_length = width;
                        isLineStart = true;
                    }
                    continue;
                }
                // Part of the chunk fits: that prefix ends the current line, and a new full-width
                // line takes the rest on the next pass.
                if (chnkLen > 0)
                {
                    PDFTaggedText chunkTxt = new PDFTaggedText(chunk);
                    chunkTxt.Text = chunk.Text.Substring(0, chnkLen);
                    if (isLineStart)
                    {
                        chunkTxt.Text = chunkTxt.Text.TrimStart(new char[] { ' ' });
                    }
                    chunkTxt.TextWidth = chunkTxt.Font.MeasureString(chunkTxt.Text);
                    // The remainder is cut by the untrimmed length, so leading spaces removed by
                    // TrimStart are dropped rather than carried to the next line.
                    chunk.Text = chunk.Text.Substring(chnkLen);               

                    PDFLine lineNew = lines[lines.Count - 1];
                    lineNew.PDFTaggedTexts.Add(chunkTxt);

                    lines.Add(new PDFLine());
                    current_length = width;
                    isLineStart = true;
                    continue;
                }
            }

            return lines;
        }

        /// <summary>
        /// Keeps the lines that fit in height according to the vertical alignment and ClipText
        /// mode, and returns through first_y the offset of the first kept line's baseline from the
        /// top of the box. Every line uses the single font's Height as its step, plus LineSpacing
        /// between lines.
        /// </summary>
        internal static List<string> ClipLines(List<string> linesOld, double height, PDFFontBase font, PDFTextFormatOptions options, out double first_y)
        {
            // When none of the five vertical flags handled below is set, the list comes back empty
            // and first_y stays NaN.
            first_y = double.NaN;
            double line_height = font.Height;
            List<string> lines = new List<string>();

            // Top alignment: the first baseline sits AbsoluteHeight below the top, and lines are
            // stacked downward from there.
            if ((options.Align & PDFTextAlign.V_TOP) == PDFTextAlign.V_TOP)
            {
                first_y = font.AbsoluteHeight;

                double crnt_height = 0;
                for (int i = 0; i < linesOld.Count; i++)
                {
                    switch (options.ClipText)
                    {
                        case PDFClipText.ClipNone:
                            lines.Add(linesOld[i]);
                            break;
                        // ClipGlyphs adds the line before testing, so the line that crosses the
                        // bottom edge is kept and only the lines after it are dropped.
                        case PDFClipText.ClipGlyphs:
                            lines.Add(linesOld[i]);
                            if (crnt_height + line_height > height)
                            {                          
                                // break here would leave only the switch. Setting i to Count makes
                                // the loop condition fail after continue, so the for loop ends.
                                i = linesOld.Count; //exit for
                                continue;
                            }
                            crnt_height = crnt_height + line_height + options.LineSpacing;
                            break;
                        // ClipWords tests before adding, so only lines wholly inside are kept. For
                        // example, with height 30, Height 12 and LineSpacing 2, lines start at 0,
                        // 14 and 28; the third would reach 40, so two lines are kept, whereas
                        // ClipGlyphs keeps three.
                        case PDFClipText.ClipWords:
                            if (crnt_height + line_height > height)
                            {                             
                                i = linesOld.Count; //exit for
                                continue;
                            }
                            lines.Add(linesOld[i]);
                            crnt_height = crnt_height + line_height + options.LineSpacing;
                            break;
                    }
                }
            }

            if ((options.Align & PDFTextAlign.V_CENTER) == PDFTextAlign.V_CENTER)
            {
                // The block's total height is the first line's AbsoluteHeight plus one Height and
                // one LineSpacing for each further line.
                double count = font.AbsoluteHeight + (linesOld.Count - 1) * line_height + (linesOld.Count - 1) * options.LineSpacing;
                // This is the top of the first line when the block is centred. It goes negative
                // when the block is taller than height.
                double start_ircalc = (height - count) / 2;

                for (int i = 0; i < linesOld.Count; i++)
                {
                    switch (options.ClipText)
                    {
                        case PDFClipText.ClipNone:
                            if (double.IsNaN(first_y))
                            {
                                first_y = start_ircalc + font.AbsoluteHeight;
                            }
                            lines.Add(linesOld[i]);
                            break;
                        case PDFClipText.ClipGlyphs:
                            // Lines ending at or above the top edge are skipped. For example, with
                            // height 20, three lines, AbsoluteHeight 10, Height 12 and no spacing,
                            // the start is (20 - 34) / 2 = -7, first_y becomes 3, and all three
                            // lines are kept because the third crosses the bottom edge.
                            if (start_ircalc + line_height > 0)
                            {
                                if (double.IsNaN(first_y))
                                {
                                    first_y = start_ircalc + font.AbsoluteHeight;
                                }
                                lines.Add(linesOld[i]);
                            }
                            if (start_ircalc + line_height > height)
                            {                             
                                i = linesOld.Count; //exit for
                                continue;
                            }
                            start_ircalc = start_ircalc + line_height + options.LineSpacing;
                            break;
                        case PDFClipText.ClipWords:
                            // A line is kept only if its bottom lies below AbsoluteHeight. In the
                            // same example the first line (bottom at 5) is skipped, the second is
                            // kept with first_y 15, and the third (bottom at 29 > 20) ends the
                            // loop. first_y is set even when that line then overflows and is
                            // dropped.
                            if (start_ircalc + line_height > font.AbsoluteHeight)
                            {
                                if (double.IsNaN(first_y))
                                {
                                    first_y = start_ircalc + font.AbsoluteHeight;
                                }
                                if (start_ircalc + line_height > height)
                                {
                                    // The first line is still kept when its baseline lies inside
                                    // the box, even though its full Height does not.
                                    if (i == 0 && start_ircalc + font.AbsoluteHeight <= height)
                                    {
                                        lines.Add(linesOld[i]);
                                    }
                                   
                                    i = linesOld.Count; //exit for
                                    continue;
                                }
                                lines.Add(linesOld[i]);
                            }
                            start_ircalc = start_ircalc + line_height + options.LineSpacing;
                            break;
                    }
                }
            }

            if ((options.Align & PDFTextAlign.V_MIDDLELINE) == PDFTextAlign.V_MIDDLELINE)
            {
                // The step becomes the scaled ascent-to-descent span. line_height keeps this value
                // for any vertical blocks that run after this one.
                line_height = (font.Metrics.Ascent - font.Metrics.Descent) * font.Size / 1000;

                // Here every line, including the first, contributes its full step to the block
                // height.
                double count = linesOld.Count * line_height + (linesOld.Count - 1) * options.LineSpacing;
                double start_ircalc = (height - count) / 2;

                for (int i = 0; i < linesOld.Count; i++)
                {
                    switch (options.ClipText)
                    {
                        case PDFClipText.ClipNone:
                            if (double.IsNaN(first_y))
                            {
                                first_y = start_ircalc + font.AbsoluteHeight;
                            }
                            lines.Add(linesOld[i]);
                            break;
                        case PDFClipText.ClipGlyphs:
                            if (start_ircalc + line_height > 0)
                            {
                                if (double.IsNaN(first_y))
                                {
                                    first_y = start_ircalc + font.AbsoluteHeight;
                                }
                                lines.Add(linesOld[i]);
                            }
                            if (start_ircalc + line_height > height)
                            {                             
                                i = linesOld.Count; //exit for
                                continue;
                            }
                            start_ircalc = start_ircalc + line_height + options.LineSpacing;
                            break;
                        case PDFClipText.ClipWords:
                            if (start_ircalc + line_height > font.AbsoluteHeight)
                            {
                                if (double.IsNaN(first_y))
                                {
                                    first_y = start_ircalc + font.AbsoluteHeight;
                                }
                                if (start_ircalc + line_height > height)
                                {
                                    if (i == 0 && start_ircalc + font.AbsoluteHeight <= height)
                                    {
                                        lines.Add(linesOld[i]);
                                    }                             

                                    i = linesOld.Count; //exit for
                                    continue;
                                }
                                lines.Add(linesOld[i]);
                            }
                            start_ircalc = start_ircalc + line_height + options.LineSpacing;
                            break;
                    }
                }
            }

            if ((options.Align & PDFTextAlign.V_BOTTOM) == PDFTextAlign.V_BOTTOM)
            {
                // Bottom alignment walks from the last line upward from the bottom edge. Insert(0,
                // ...) keeps the original order in the result.
                double height_current = height;

                for (int i = linesOld.Count - 1; i >= 0; i--)
                {
                    switch (options.ClipText)
                    {
                        case PDFClipText.ClipNone:
                            if (i == 0)
                            {
                                first_y = height_current;
                            }
                            lines.Insert(0, linesOld[i]);
                            height_current = height_current - (line_height + options.LineSpacing);
                            break;
                        case PDFClipText.ClipGlyphs:
                            // Lines are kept while their baseline stays below the top edge. For
                            // example, with height 30, Height 12, no spacing and four lines,
                            // baselines fall at 30, 18 and 6, then the walk stops at -6, giving
                            // three lines and first_y 6.
                            if (height_current > 0)
                            {                                
                                lines.Insert(0, linesOld[i]);
                                height_current = height_current - (line_height + options.LineSpacing);
                                if (i == 0)
                                {
                                    first_y = height_current + (line_height + options.LineSpacing);
                                }
                            }
                            else
                            {
                                // Adding the step back to height_current gives the baseline of the
                                // last line that was kept, which is the topmost kept line.
                                first_y = height_current + (line_height + options.LineSpacing);
                                i = -1;                               
                            }
                            break;
                        case PDFClipText.ClipWords:
                            // A line is kept only if its top, its baseline minus AbsoluteHeight,
                            // stays inside the box. In the example above with AbsoluteHeight 10,
                            // the lines at 30 and 18 are kept, the third fails at 6 - 10, and
                            // first_y is 18.
                            if (height_current - font.AbsoluteHeight > 0)
                            {                              
                                lines.Insert(0, linesOld[i]);
                                height_current = height_current - (line_height + options.LineSpacing);
                                if (i == 0)
                                {
                                    first_y = height_current + (line_height + options.LineSpacing);
                                }
                            }
                            else
                            {                              
                                first_y = height_current + (line_height + options.LineSpacing);
                                i = -1;
                            }
                            break;
                    }
                }
            }
           
            if ((options.Align & PDFTextAlign.V_DESCENTLINE) == PDFTextAlign.V_DESCENTLINE)
            {
                double height_current = height;

                for (int i = linesOld.Count - 1; i >= 0; i--)
                {
                    switch (options.ClipText)
                    {
                        case PDFClipText.ClipNone:
                            if (i == 0)
                            {
                                // The baseline shifts by the same scaled 1.2 * Descent term that
                                // AdjustTextPosition uses for V_DESCENTLINE.
                                first_y = height_current + 1.2 * font.Metrics.Descent * font.Size / 1000;
                            }
                            lines.Insert(0, linesOld[i]);
                            height_current = height_current - (line_height + options.LineSpacing);
                            break;
                        case PDFClipText.ClipGlyphs:
                            if (height_current > 0)
                            {
                                lines.Insert(0, linesOld[i]);
                                height_current = height_current - (line_height + options.LineSpacing);
                                if (i == 0)
                                {
                                    first_y = height_current + (line_height + options.LineSpacing) + 1.2 * font.Metrics.Descent * font.Size / 1000;
                                }
                            }
                            else
                            {
                                first_y = height_current + (line_height + options.LineSpacing) + 1.2 * font.Metrics.Descent * font.Size / 1000;
                                i = -1;
                            }
                            break;
                        case PDFClipText.ClipWords:
                            if (height_current - font.AbsoluteHeight > 0)
                            {
                                lines.Insert(0, linesOld[i]);
                                height_current = height_current - (line_height + options.LineSpacing);
                                if (i == 0)
                                {
                                    first_y = height_current + (line_height + options.LineSpacing) + 1.2 * font.Metrics.Descent * font.Size / 1000;
                                }
                            }
                            else
                            {
                                first_y = height_current + (line_height + options.LineSpacing) + 1.2 * font.Metrics.Descent * font.Size / 1000;
                                i = -1;
                            }
                            break;
                    }
                }
            }           
            
            return lines;
        }

        /// <summary>
        /// Clips wrapped PDFLine lines in the same way as the string overload, but each line's step
        /// comes from its MaxHeightFont. Only the V_TOP, V_CENTER and V_BOTTOM flags are handled,
        /// so other vertical flags leave the list empty and first_y NaN.
        /// </summary>
        internal static List<PDFLine> ClipLines(List<PDFLine> linesOld, double height, PDFTextFormatOptions pDFTextFormatOptions, out double first_y)
        {
            first_y = double.NaN;
            List<PDFLine> lines = new List<PDFLine>();

            if ((pDFTextFormatOptions.Align & PDFTextAlign.V_TOP) == PDFTextAlign.V_TOP)
            {
                // linesOld[0] is read here, so linesOld must hold at least one line when V_TOP is
                // set.
                first_y = linesOld[0].MaxHeightFont.AbsoluteHeight;

                double crnt_height = 0;
                for (int i = 0; i < linesOld.Count; i++)
                {
                    double line_height = linesOld[i].MaxHeightFont.Height;
                    switch (pDFTextFormatOptions.ClipText)
                    {                          
                        case PDFClipText.ClipNone:
                            lines.Add(linesOld[i]);
                            break;
                        case PDFClipText.ClipGlyphs:
                            lines.Add(linesOld[i]);
                            if (crnt_height + line_height > height)
                            {                                
                                i = linesOld.Count; //exit for
                                continue;
                            }
                            crnt_height = crnt_height + line_height + pDFTextFormatOptions.LineSpacing;
                            break;
                        case PDFClipText.ClipWords:
                            if (crnt_height + line_height > height)
                            {                            
                                i = linesOld.Count; //exit for
                                continue;
                            }
                            lines.Add(linesOld[i]);
                            crnt_height = crnt_height + line_height + pDFTextFormatOptions.LineSpacing;
                            break;
                    }
                }
            }

            if ((pDFTextFormatOptions.Align & PDFTextAlign.V_CENTER) == PDFTextAlign.V_CENTER)
            {
                // The block height is the spacing between lines, plus the first line's
                // AbsoluteHeight, plus the Height of every later line. The largest font on each
                // line sets that line's values.
                double start_ircalc = (pDFTextFormatOptions.LineSpacing) * (linesOld.Count - 1);

                int i;
                for (i = 0; i < linesOld.Count; i++)
                {
                    if (i == 0)
                    {
                        start_ircalc = start_ircalc + linesOld[i].MaxHeightFont.AbsoluteHeight;
                    }
                    else
                    {
                        start_ircalc = start_ircalc + linesOld[i].MaxHeightFont.Height;
                    }
                }

                start_ircalc = (height - start_ircalc) / 2;

                for (i = 0; i < linesOld.Count; i++)
                {
                    double line_height = linesOld[i].MaxHeightFont.Height;
                    switch (pDFTextFormatOptions.ClipText)
                    {
                        case PDFClipText.ClipNone:
                            if (double.IsNaN(first_y))
                            {
                                first_y = start_ircalc + linesOld[i].MaxHeightFont.AbsoluteHeight;
                            }
                            lines.Add(linesOld[i]);
                            break;
                        case PDFClipText.ClipGlyphs:
                            if (start_ircalc + line_height > 0)
                            {
                                if (double.IsNaN(first_y))
                                {
                                    first_y = start_ircalc + linesOld[i].MaxHeightFont.AbsoluteHeight;
                                }
                                lines.Add(linesOld[i]);
                            }
                            if (start_ircalc + line_height > height)
                            {
                                i = linesOld.Count; //exit for
                                continue;
                            }
                            start_ircalc = start_ircalc + line_height + pDFTextFormatOptions.LineSpacing;
                            break;
                        case PDFClipText.ClipWords:
                            // Unlike the string overload, this path has no exception for the first
                            // line, so a first line that crosses the bottom edge is dropped.
                            if (start_ircalc + line_height > linesOld[i].MaxHeightFont.AbsoluteHeight)
                            {
                                if (double.IsNaN(first_y))
                                {
                                    first_y = start_ircalc + linesOld[i].MaxHeightFont.AbsoluteHeight;
                                }
                                if (start_ircalc + line_height > height)
                                {
                                    i = linesOld.Count; //exit for
                                    continue;
                                }
                                lines.Add(linesOld[i]);
                            }
                            start_ircalc = start_ircalc + line_height + pDFTextFormatOptions.LineSpacing;
                            break;
                    }
                }
            }

            if ((pDFTextFormatOptions.Align & PDFTextAlign.V_BOTTOM) == PDFTextAlign.V_BOTTOM)
            {
                // Like the string overload, this walks upward from the bottom edge, but each line
                // steps by its own MaxHeightFont.Height.
                double height_current = height;

                for (int i = linesOld.Count - 1; i >= 0; i--)
                {
                    double line_height = linesOld[i].MaxHeightFont.Height;
                    switch (pDFTextFormatOptions.ClipText)
                    {
                        case PDFClipText.ClipNone:
                            if (i == 0)
                            {
                                first_y = height_current;
                            }
                            lines.Insert(0, linesOld[i]);
                            height_current = height_current - (line_height + pDFTextFormatOptions.LineSpacing);
                            break;
                        case PDFClipText.ClipGlyphs:
                            if (height_current > 0)
                            {
                                lines.Insert(0, linesOld[i]);
                                height_current = height_current - (line_height + pDFTextFormatOptions.LineSpacing);
                                if (i == 0)
                                {
                                    first_y = height_current + (line_height + pDFTextFormatOptions.LineSpacing);
                                }
                            }
                            else
                            {
                                first_y = height_current + (line_height + pDFTextFormatOptions.LineSpacing);
                                i = -1;
                            }
                            break;
                        case PDFClipText.ClipWords:
                            if (height_current - linesOld[i].MaxHeightFont.AbsoluteHeight > 0)
                            {
                                lines.Insert(0, linesOld[i]);
                                height_current = height_current - (line_height + pDFTextFormatOptions.LineSpacing);
                                if (i == 0)
                                {
                                    first_y = height_current + (line_height + pDFTextFormatOptions.LineSpacing);
                                }
                            }
                            else
                            {
                                first_y = height_current + (line_height + pDFTextFormatOptions.LineSpacing);
                                i = -1;
                            }
                            break;
                    }
                }
            }

            return lines;
        }

        /// <summary>
        /// Counts how many times ch occurs in text. A null text gives 0.
        /// </summary>
        internal static int CountChar(string text, char ch)
        {
            int lastPos = 0;
            if (text != null)
            {
                for (int i = 0; i < text.Length; i++)
                {
                    if (text[i] == ch)
                        lastPos++;
                }
            }

            return lastPos;
        }
        #endregion
    }
}
