/*
 * Converts rectangles and points between PDF user space, whose origin is bottom-left with y
 * growing up, and a top-left display space, for pages with a /Rotate of 0, 90, 180 or 270 (and -90
 * in the conversions), measured against the crop box or, without one, the media box.
 * ToDisplayRectangle and ToPDFRectangle invert each other, and BuildPageTransform builds the
 * matching point transform for GDI+ drawing. TransformRectangle repositions a rectangle for a
 * drawing angle relative to the page rotation. MergeResources, through CopyResourceCategory,
 * combines two resource dictionaries, and EmbedFontSubsets walks a resource tree, recursing into
 * form XObjects, to write TrueType font programs into font descriptors.
 */
using System;

using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GARSALIX.Components.PDF4NET
{
    /// <summary>
    /// Holds only static helpers and keeps no state, so its methods can be called in any order.
    /// </summary>
    class PageGeometry
    {
        /// <summary>
        /// Takes a rectangle as [llx, lly, urx, ury] and returns the box the same extents occupy
        /// once turned by angle on a page with the given rotation; for a 90 or 270 turn the
        /// horizontal and vertical extents swap. Each case keeps one corner of the input as an
        /// anchor and grows the box from it. Angle 0 and any angle other than 90, 180 or 270 return
        /// the input array itself, not a new one, so writing to the result changes the caller's
        /// rectangle.
        /// </summary>
        internal static double[] TransformRectangle(double[] rectangle, int pageRotation, int angle)
        {
            double[] result = new double[4];

            double llx = rectangle[0];
            double lly = rectangle[1];
            double urx = rectangle[2];
            double ury = rectangle[3];

            // These assume a normalized input (urx >= llx, ury >= lly); otherwise they come out
            // negative and the cases below shift the box the other way.
            double width = urx - llx;
            double height = ury - lly;

            switch (pageRotation)
            {
                case 0:
                    {
                        switch (angle)
                        {
                            case 0:
                                {
                                    result = rectangle;
                                    break;
                                }

                            // Anchored at the top-left corner (llx, ury), growing right by the
                            // height and up by the width. Example: [10, 20, 110, 70] has width 100
                            // and height 50 and gives [10, 70, 60, 170].
                            case 90:
                                {
                                    result[0] = llx;
                                    result[1] = ury;

                                    result[2] = result[0] + height;
                                    result[3] = result[1] + width;

                                    break;
                                }

                            // The box ends at llx and starts at ury, so it sits left of and above
                            // the top-left corner; the example [10, 20, 110, 70] gives [-90, 70,
                            // 10, 120].
                            case 180:
                                {
                                    result[0] = llx - width;
                                    result[1] = ury;

                                    result[2] = llx;
                                    result[3] = result[1] + height;

                                    break;
                                }

                            // The box ends at the top-left corner (llx, ury) and reaches left by
                            // the height and down by the width; the example [10, 20, 110, 70]
                            // gives [-40, -30, 10, 70].
                            case 270:
                                {
                                    result[0] = llx - height;
                                    result[1] = ury - width;

                                    result[2] = llx;
                                    result[3] = ury;

                                    break;
                                }

                            default:
                                {
                                    result = rectangle;
                                    break;
                                }
                        }

                        break;
                    }

                // On a page turned 90 degrees the anchor is the bottom-left corner (llx, lly).
                case 90:
                    {
                        switch (angle)
                        {
                            case 0:
                                {
                                    result = rectangle;
                                    break;
                                }

                            case 90:
                                {
                                    result[0] = llx - height;
                                    result[1] = lly;

                                    result[2] = llx;
                                    result[3] = lly + width;

                                    break;
                                }

                            case 180:
                                {
                                    result[0] = llx - width;
                                    result[1] = lly - height;

                                    result[2] = llx;
                                    result[3] = lly;

                                    break;
                                }

                            case 270:
                                {
                                    result[0] = llx;
                                    result[1] = lly - width;

                                    result[2] = llx + height;
                                    result[3] = lly;

                                    break;
                                }

                            default:
                                {
                                    result = rectangle;
                                    break;
                                }
                        }

                        break;
                    }

                // On a page turned 180 degrees the anchor moves to the bottom-right corner (urx,
                // lly).
                case 180:
                    {
						switch (angle)
                        {
                            case 0:
                                {
                                    result  = rectangle;
                                    break;
                                }

                            case 90:
                                {
                                    result[0] = urx - height;
                                    result[1] = lly - width;

                                    result[2] = urx;
                                    result[3] = lly;

                                    break;
                                }

                            case 180:
                                {
                                    result[0] = urx;
                                    result[1] = lly - height;

                                    result[2] = urx + width;
                                    result[3] = lly;

                                    break;
                                }

                            case 270:
                                {
                                    result[0] = urx;
                                    result[1] = lly;

                                    result[2] = urx + height;
                                    result[3] = lly + width;

                                    break;
                                }

                            default:
                                {
                                    result = rectangle;
                                    break;
                                }
                        }

                        break;
                    }

                // On a page turned 270 degrees the anchor is the top-right corner (urx, ury).
                case 270:
                    {
                        switch (angle)
                        {
                            case 0:
                                {
                                    result  = rectangle;
                                    break;
                                }

                            case 90:
                                {
                                    result[0] = urx;
                                    result[1] = ury - width;

                                    result[2] = urx + height;
                                    result[3] = ury;                                    

                                    break;
                                }

                            case 180:
                                {
                                    result[0] = urx;
                                    result[1] = ury;
                                    
                                    result[2] = urx + width;
                                    result[3] = ury + height;

                                    break;
                                }

                            case 270:
                                {
                                    result[0] = urx - height;
                                    result[1] = ury;

                                    result[2] = urx; 
                                    result[3] = ury + width;

                                    break;
                                }

                            default:
                                {
                                    result = rectangle;
                                    break;
                                }
                        }

                        break;
                    }
            }

            return result;
        }

        /// <summary>
        /// Maps a PDF rectangle to a top-left based display rectangle whose offsets are distances
        /// from the visible box edges that appear at the top and left once the page's /Rotate is
        /// applied. Inputs need not be normalized: each branch picks the smaller or larger corner
        /// itself and takes absolute sizes.
        /// </summary>
        internal static DisplayRectangle ToDisplayRectangle(PDFRectangle rectangle, PDFPage page)
        {
            double llx = rectangle.LLX;
            double lly = rectangle.LLY;
            
            double urx = rectangle.URX;
            double ury = rectangle.URY;

            double left = 0;
            double top = 0;

            double width = 0;
            double height = 0;

            // /Rotate defaults to 0 when the page dictionary has no entry for it.
            int rotation = page.Dictionary.GetValue("/Rotate", 0);

            // The crop box, when present, bounds what is shown; the media box is the fallback, and
            // all offsets below are measured from the chosen box.
            PDFRectangle visibleBox = page.CropBox;
            if (visibleBox == null)
            {
                visibleBox = page.MediaBox;
            }

            double boxLeft = visibleBox.LLX;
            double boxBottom = visibleBox.LLY;

            double boxHeight = visibleBox.Height;
            double boxWidth = visibleBox.Width;
            //
            // 0 degree
            //
            if (rotation == 0)
            {
                // Example: box [0, 0, 612, 792] and rectangle [100, 700, 200, 750] give left 100,
                // top 792 - 750 = 42, width 100, height 50; the top edge comes from the larger y
                // because y grows upward in PDF but downward on screen.
                left = (llx < urx ? llx : urx) - boxLeft;
                top = (ury > lly ? ury : lly) - boxBottom;
                top = boxHeight - top;

                width = System.Math.Abs(urx - llx);
                height = System.Math.Abs(ury - lly);
            }
            //
            // 90 degree
            //
            if (rotation == 90)
            {
                // At 90 degrees the page's x axis runs down the display and its y axis runs right,
                // so the extents swap and the smaller y and x give left and top.
                width = System.Math.Abs(ury - lly);
                height = System.Math.Abs(urx - llx);

                left = (lly < ury ? lly : ury) - boxBottom;
                top = (llx < urx ? llx : urx) - boxLeft;
            }
            //
            // 180 degree
            //
            if (rotation == 180)
            {
                // At 180 degrees the right edge appears on the left, so left is counted back from
                // the box width using the larger x, while top comes straight from the smaller y.
                left = (llx > urx ? llx : urx) - boxLeft;
                left = boxWidth - left;

                top = (lly < ury ? lly : ury) - boxBottom;

                width = System.Math.Abs(urx - llx);
                height = System.Math.Abs(ury - lly);
            }
            //
            // 270 degree
            //
            if (rotation == 270 || rotation == -90)
            {
                // At 270 (or -90) degrees the extents swap again; left is counted back from the
                // box height using the larger y, and top from the box width using the larger x.
                width = System.Math.Abs(ury - lly);
                height = System.Math.Abs(urx - llx);

                left = (ury > lly ? ury : lly) - boxBottom;
                left = boxHeight - left;

                top = (urx > llx ? urx : llx) - boxLeft;
                top = boxWidth - top;
            }

            DisplayRectangle displayRectangle = new DisplayRectangle(left, top, width, height);

            return displayRectangle;
        }

        /// <summary>
        /// Undoes ToDisplayRectangle for the same page and rotation: coordinates are built relative
        /// to the media box's lower-left corner, folding in the gaps between media and crop box
        /// edges, then shifted back by mediaLeft and mediaBottom when the result is created. With
        /// the 0 degree example (media and crop [0, 0, 612, 792], display 100, 42, 100, 50) it
        /// yields [100, 700, 200, 750] again.
        /// </summary>
        internal static PDFRectangle ToPDFRectangle(DisplayRectangle rectangle, PDFPage page)
        {
            double llx = 0;
            double lly = 0;

            double urx = 0;
            double ury = 0;

            double mediaLeft = page.MediaBox.LLX;
            double mediaBottom = page.MediaBox.LLY;

            double mediaRight = page.MediaBox.URX;
            double mediaTop = page.MediaBox.URY;

            PDFRectangle visibleBox = page.CropBox;
            if (visibleBox == null)
            {
                visibleBox = page.MediaBox;
            }

            double boxLeft = visibleBox.LLX;
            double boxBottom = visibleBox.LLY;

            double boxRight = visibleBox.URX;
            double boxTop = visibleBox.URY;

            // Math.Abs keeps the media sizes positive even when the box's corners are stored in
            // reverse order.
            double mediaHeight = System.Math.Abs(mediaTop - mediaBottom);
            double mediaWidth = System.Math.Abs(mediaRight - mediaLeft);

            int rotation = page.Dictionary.GetValue("/Rotate", 0);

            if (rotation == 0)
            {
                llx = boxLeft - mediaLeft + rectangle.Left;
                // mediaHeight minus the top gap (mediaTop - boxTop) is the crop box top relative
                // to the media bottom; subtracting the display top and height leaves the lower
                // edge.
                lly = mediaHeight - rectangle.Top - rectangle.Height - (mediaTop - boxTop);

                urx = llx + rectangle.Width; 
                ury = lly + rectangle.Height;
            }

            if (rotation == 90)
            {
                // At 90 degrees the display top measures along x and the display left along y, so
                // they feed llx and lly, and height and width swap when the upper corner is built.
                llx = boxLeft - mediaLeft + rectangle.Top;
                lly = boxBottom - mediaBottom + rectangle.Left;

                urx = llx + rectangle.Height;
                ury = lly + rectangle.Width;
            }

            if (rotation == 180)
            {
                // At 180 degrees the display's left edge is the PDF's right side, so llx is
                // counted back from the crop box right edge by left plus width.
                llx = mediaWidth - (rectangle.Left + rectangle.Width) - (mediaRight - boxRight);
                lly = boxBottom - mediaBottom + rectangle.Top;

                urx = llx + rectangle.Width;
                ury = lly + rectangle.Height;
            }

            if (rotation == 270 || rotation == -90)
            {
                // At 270 (or -90) degrees both coordinates are counted back from the crop box's
                // upper-right corner: x by top plus height, y by left plus width.
                llx = mediaWidth - (rectangle.Top + rectangle.Height) - (mediaRight - boxRight);
                lly = mediaHeight - (rectangle.Left + rectangle.Width) - (mediaTop - boxTop);

                urx = llx + rectangle.Height;
                ury = lly + rectangle.Width;
            }

            // Adds the media origin back to turn media-relative values into absolute PDF
            // coordinates.
            PDFRectangle pdfRectangle = new PDFRectangle(llx + mediaLeft, lly + mediaBottom,
                urx + mediaLeft, ury + mediaBottom);

            return pdfRectangle;
        }

        /// <summary>
        /// Builds a new resource dictionary holding the seven named categories of both inputs;
        /// either input may be null. The second input is copied after the first, so a resource name
        /// used in both is written last from the second. Keys outside these seven categories are
        /// not carried over, and /ProcSet is always set to the fixed four-entry array below.
        /// </summary>
        internal static PDFDictionary MergeResources(PDFDictionary firstResources, PDFDictionary secondResources)
        {
            PDFDictionary mergedResources =
                new PDFDictionary();

            CopyResourceCategory("/Font", mergedResources, firstResources);
            CopyResourceCategory("/XObject", mergedResources, firstResources);
            CopyResourceCategory("/ExtGState", mergedResources, firstResources);
            CopyResourceCategory("/Shading", mergedResources, firstResources);
            CopyResourceCategory("/Pattern", mergedResources, firstResources);
            CopyResourceCategory("/Properties", mergedResources, firstResources);
            CopyResourceCategory("/ColorSpace", mergedResources, firstResources);

            CopyResourceCategory("/Font", mergedResources, secondResources);
            CopyResourceCategory("/XObject", mergedResources, secondResources);
            CopyResourceCategory("/ExtGState", mergedResources, secondResources);
            CopyResourceCategory("/Shading", mergedResources, secondResources);
            CopyResourceCategory("/Pattern", mergedResources, secondResources);
            CopyResourceCategory("/Properties", mergedResources, secondResources);
            CopyResourceCategory("/ColorSpace", mergedResources, secondResources);

            PDFArray procSet = new PDFArray();
            procSet.Add(new PDFName("/PDF"));
            procSet.Add(new PDFName("/Text"));
            procSet.Add(new PDFName("/ImageB"));
            procSet.Add(new PDFName("/ImageC"));

            mergedResources["/ProcSet"] = procSet;

            return mergedResources;
        }

        /// <summary>
        /// Adds every entry of source's category subdictionary into target's matching
        /// subdictionary, creating it on first use, so a later call for the same category adds to
        /// it rather than replacing it. Nothing happens when source is null or lacks the category;
        /// if the category's value is not read as a dictionary, target keeps an empty subdictionary
        /// for it.
        /// </summary>
        private static void CopyResourceCategory(string category, PDFDictionary target,
            PDFDictionary source)
        {
            if (source == null ||
                source.GetObject(category) == null)
            {
                return;
            }

            PDFDictionary targetCategory =
                target.GetValue(category, (PDFDictionary)null);

            if (targetCategory == null)
            {
                targetCategory = new PDFDictionary();
                target.SetDictionary(category,
                    targetCategory);
            }

            // From here on source holds the category's subdictionary rather than the whole
            // resource dictionary.
            source = source.GetValue(
                category, (PDFDictionary)null);

            if (source != null)
            {
                string[] keys =
                    source.Keys;

                foreach (string key in keys)
                {
                    targetCategory.SetObject(key,
                        source.GetObject(key));
                }
            }
        }

        /// <summary>
        /// The method allows to convert pdf coordinates into GDI graphic coordinate
        /// </summary>
        internal static void BuildPageTransform(double llx, double lly, double urx, 
            double ury, int rotation, Matrix matrix)
        {
            // Every step is prepended to the matrix passed in, so points go through the steps in
            // reverse call order and any transform the caller already placed in matrix runs last.
            // For rotation 0 the translate is added before the flip, which makes the flip act
            // first on points: (x, y) becomes (x, -y), then (x - llx, ury - y). Example: box [0,
            // 0, 612, 792] sends (100, 700) to (100, 92).
            if (rotation == 0)
            {
                matrix.Translate((float)-llx, (float)ury );
            }

            // The flip turns PDF's upward y into GDI+'s downward y and is shared by all rotations.
            Matrix flip = new Matrix(1, 0, 0, -1, 0, 0);
            matrix.Multiply(flip, MatrixOrder.Prepend);

            // Calls go translate then rotate, so points are rotated, then translated, then
            // flipped; for 90 degrees (x, y) ends at (y - lly, x - llx), the same left and top
            // that ToDisplayRectangle gives.
            if (rotation == 90)
            {
                matrix.Translate((float)(-lly), (float)llx, MatrixOrder.Prepend);
                matrix.Rotate(-90, MatrixOrder.Prepend);
            }

            // For 180 degrees the net map is (x, y) to (urx - x, y - lly).
            if (rotation == 180)
            {
                matrix.Translate((float)urx, (float)lly, MatrixOrder.Prepend);
                matrix.Rotate(180, MatrixOrder.Prepend);
            }

            // For 270 or -90 degrees the net map is (x, y) to (ury - y, urx - x).
            if (rotation == 270 || rotation == -90)
            {
                matrix.Translate((float)ury, (float)(-urx), MatrixOrder.Prepend);
                matrix.Rotate(90, MatrixOrder.Prepend);
            }
        }

        /// <summary>
        /// For each font that carries a TrueTypeFontParser under /PDF4NET:TTP, writes its program
        /// into the font descriptor as a Flate-compressed /FontFile2 stream, then recurses into the
        /// resources of form XObjects. The temporary /SubsetInProgress key marks a dictionary
        /// already being walked, so a resources dictionary reached again through nested forms
        /// returns at once instead of recursing forever.
        /// </summary>
        internal static void EmbedFontSubsets(PDFDictionary resources)
        {
            if (resources["/SubsetInProgress"] != null)
            {
                return;
            }

            resources["/SubsetInProgress"] =
                new PDFBoolean(true);

            PDFDictionary fonts =
                resources.GetValue("/Font", (PDFDictionary)null);

            if (fonts != null)
            {
                string[] fontNames = fonts.Keys;
                for (int fontIndex = 0; fontIndex < fontNames.Length; fontIndex++)
                {
                    PDFDictionary font =
                        fonts.GetValue(fontNames[fontIndex], (PDFDictionary)null);

                    if (font != null)
                    {
                        GARSALIX.Components.PDF4NET.Cos.PDFDataHolder fontData =
                            font["/PDF4NET:TTP"] as GARSALIX.Components.PDF4NET.Cos.PDFDataHolder;

                        if (fontData != null)
                        {
                            TrueTypeFontParser fontProgram =
                                fontData.Data as TrueTypeFontParser;

                            // Only Identity-H encoded fonts get a fresh /ToUnicode map built from
                            // the font program.
                            string encoding =
                                font.GetValue("/Encoding", "");

                            if (encoding == "/Identity-H")
                            {
                                font["/ToUnicode"] =
                                    fontProgram.CreateToUnicode();
                            }

                            byte[] fontBytes =
                                fontProgram.GetFontProgram();

                            bool isFontSubset =
                                fontProgram.IsFontSubset;

                            byte[] cidSet = fontProgram.CIDSet;

                            string baseFont =
                                font.GetValue("/BaseFont", "");

                            // A subset tag is six letters and a plus after the leading slash, so
                            // Substring(8) drops it: /ABCDEF+Arial becomes /Arial. The tag is
                            // removed only when the program being written is not a subset, so the
                            // name matches the embedded data.
                            if (isFontSubset == false &&
                                baseFont.IndexOf("+") != -1)
                            {
                                baseFont = "/" + 
                                    baseFont.Substring(8);

                                font.SetName(
                                    "/BaseFont", 
                                    baseFont);
                            }

                            PDFDictionary fontDescriptor =
                                font.GetValue("/FontDescriptor", (PDFDictionary)null);

                            // Composite fonts keep their descriptor on the first descendant font
                            // rather than on the font itself; font is repointed to that
                            // descendant.
                            if (fontDescriptor == null)
                            {
                                PDFArray descendantFonts =
                                    font.GetValue("/DescendantFonts", (PDFArray)null);

                                if (descendantFonts != null)
                                {
                                    font = descendantFonts.dictItem(0);
                                    if (font != null)
                                    {
                                        fontDescriptor =
                                            font.GetValue("/FontDescriptor", (PDFDictionary)null);
                                    }
                                }
                            }

                            if (fontDescriptor != null)
                            {
                                // /FontName takes the parent font's /BaseFont, after any tag
                                // stripping above.
                                fontDescriptor.SetName("/FontName", baseFont);

                                PDFCosObject fontFile =
                                    new PDFCosObject();

                                fontFile.Stream =
                                    GARSALIX.Components.PDF4NET.PDFIO.FlateEncode(fontBytes);

                                fontFile.Dictionary.SetName("/Filter", "/FlateDecode");
                                // /Length1 records the uncompressed program size, as the PDF
                                // format requires for embedded TrueType data.
                                fontFile.Dictionary.SetInt("/Length1", fontBytes.Length);

                                fontDescriptor.SetCosObject("/FontFile2", fontFile);

                                // A /CIDSet is rewritten only when the descriptor already has one;
                                // none is added otherwise.
                                if (fontDescriptor["/CIDSet"] != null)
                                {
                                    PDFCosObject cidSetStream =
                                        new PDFCosObject();

                                    cidSetStream.Stream =
                                        GARSALIX.Components.PDF4NET.PDFIO.FlateEncode(cidSet);

                                    cidSetStream.Dictionary.SetName("/Filter", "/FlateDecode");
                                    
                                    fontDescriptor["/CIDSet"] = cidSetStream;
                                }
                            }
                        }
                    }
                }
            }

            PDFDictionary xObjects =
                resources.GetValue("/XObject", (PDFDictionary)null);

            if (xObjects != null)
            {
                string[] xObjectNames = xObjects.Keys;

                for (int xObjectIndex = 0; xObjectIndex < xObjectNames.Length; xObjectIndex++)
                {
                    PDFDictionary xObject =
                        xObjects.GetValue(xObjectNames[xObjectIndex], (PDFDictionary)null);

                    if (xObject != null)
                    {
                        string subtype =
                            xObject.GetValue("/Subtype", "");

                        // Only form XObjects carry their own resources, so images and other
                        // subtypes are skipped.
                        if (subtype == "/Form")
                        {
                            PDFDictionary formResources =
                                xObject.GetValue("/Resources", (PDFDictionary)null);

                            if (formResources != null)
                            {
                                EmbedFontSubsets(formResources);
                            }
                        }
                    }
                }
            }

            // The marker is removed only after this dictionary and every nested form are done, and
            // Modified is then set to false.
            resources.RemoveObject("/SubsetInProgress");

            resources.Modified = false;
        }
    }
}
