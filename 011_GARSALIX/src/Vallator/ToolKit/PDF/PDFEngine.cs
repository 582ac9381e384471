/*
 * Turns scanned pages into PDF files and reads images and text back out of existing PDFs, working
 * in inches on the program side and in points (72 per inch) on the PDF library side.
 * BuildTheDocument is the main path: it validates preferences if they have not passed yet, then
 * creates a new outputPDFDoc or opens the existing file for appending. It adds every included
 * page, from plugin-supplied content or from the page's image file, and applies stamps and OCR
 * text. After the pages it adds PDF/A intents, bookmarks, metadata, an optional signature and
 * encryption, saves through a retrying file stream and disposes the document. The instance fields
 * outputPDFDoc, ActivePDFPreferences, preferencesValidated and CreatedByScanToPDF carry state
 * between ValidatePreferences, CreateAppendDoc and BuildTheDocument, so those calls must see the
 * same engine instance. The static helpers for splitting, merging and extracting images or text
 * tokens share none of that state.
 */
namespace Vallator.ToolKit.PDF {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    
    using GARSALIX.Components.PDF4NET;
    using GARSALIX.Components.PDF4NET.PDFA;
    using GARSALIX.Components.PDF4NET.Actions;
    using GARSALIX.Components.PDF4NET.Text;
    using GARSALIX.Components.PDF4NET.PageObjects;
    using GARSALIX.Components.PDF4NET.PDFFile;
    using GARSALIX.Components.PDF4NET.Annotations;
    using GARSALIX.Components.PDF4NET.Security;
    using GARSALIX.Components.PDF4NET.Graphics;
    using GARSALIX.Components.PDF4NET.Graphics.Fonts;
    using GARSALIX.Components.PDF4NET.Graphics.Shapes;
    using GARSALIX.Components.PDF4NET.Graphics.Shapes.Transparency;
    using GARSALIX.Components.PDF4NET.Graphics.ColorSpaces;
    using GARSALIX.Components.PDF4NET.Graphics.Barcodes;
    using GARSALIX.Components.PDF4NET.Forms;
    using PDF4NET = GARSALIX.Components.PDF4NET;

    using ScanToPDF;
    using ScanToPDF.Plugin;
    using ScanToPDF.Core;
    using Vallator.Core;
    using Vallator.Parsers;
    using ExpressionParser = Vallator.Parsers.ExpressionParser;
    using SaveCancellationReason = ScanToPDF.Plugin.SaveCancellationReason;
    using PDFRectangle = GARSALIX.Components.PDF4NET.PDFRectangle;

    
    /// <summary>
    /// PDF class encapsulating methods for generating a PDF document from a ScanToPDFDocument .
    /// </summary>
    public partial class PDFEngine : ScanToPDF.Plugin.DocumentProducerBase {

        /// <summary>
        /// Points per inch, used by every conversion helper and by PlaceToken when it turns image
        /// offsets from points into inches; for example 612 points divides to 8.5 inches and 11
        /// inches multiplies to 792 points.
        /// </summary>
        private const double pointsPerInchFactor = 72.0;

        /// <summary>
        /// The document being built or appended to. CreateAppendDoc can open it ahead of
        /// BuildTheDocument, which then reuses it on the append path instead of opening the file
        /// again. Once BuildTheDocument reaches its build stage it disposes the document and sets
        /// this back to null, whatever the outcome.
        /// </summary>
        public PDF4NET.PDFDocument outputPDFDoc;
        /// <summary>
        /// Set only by ValidatePreferences, to the result of its last run with non-null
        /// preferences. Once true, BuildTheDocument and CreateAppendDoc skip validation, so new
        /// preferences passed to them are not checked again on this instance.
        /// </summary>
        private bool preferencesValidated;


        /// <summary>
        /// Initializes a new instance of the Pdf class.
        /// </summary>
        public PDFEngine()
        {
            // Every collaborator starts null; scanToPDFInstance and the preferences must be
            // assigned before BuildTheDocument or CreateAppendDoc run, because both dereference
            // them on their first steps.
            this.scanToPDFInstance = null;
            this.outputPDFDoc = null;
            this.PDFProgressEvent = null;
            this.PDFStampingEvent = null;
            this.PDFBookmarkingEvent = null;
            this.ActivePDFPreferences = null;
            // Stays false until CreatePDFDocument sets it, or AppendPDFDocument derives it from
            // the loaded file's Producer; BuildTheDocument uses it to decide whether PDF/A output
            // can be produced.
            this.CreatedByScanToPDF = false;
        }

        /// <summary>
        /// Converts each axis separately with no origin change, so (144, 72) points becomes (2, 1)
        /// inches.
        /// </summary>
        public static System.Drawing.PointF GetInchesLocationFromPointsCoordinates(PointF coordinates) {
            return new PointF((float)PointsToInches(coordinates.X), (float)PointsToInches(coordinates.Y));
        }

        /// <summary>
        /// Scales all four components by 72 without flipping the vertical axis; (1, 1, 8.5, 11)
        /// inches becomes (72, 72, 612, 792) points.
        /// </summary>
        public static System.Drawing.RectangleF GetPointsRectangleFromInchesCoordinates(RectangleF coordinates) {
            return new RectangleF((float)InchesToPoints(coordinates.X), (float)InchesToPoints(coordinates.Y), (float)InchesToPoints(coordinates.Width), (float)InchesToPoints(coordinates.Height));
        }

        /// <summary>
        /// Inverse of the method above: each component is divided by 72, and the origin is left
        /// where it is.
        /// </summary>
        public static System.Drawing.RectangleF GetInchesRectangleFromPointsCoordinates(RectangleF coordinates) {
            return new RectangleF((float)PointsToInches(coordinates.X), (float)PointsToInches(coordinates.Y), (float)PointsToInches(coordinates.Width), (float)PointsToInches(coordinates.Height));
        }

        /// <summary>
        /// Plain division by 72; 36 points gives 0.5 inch.
        /// </summary>
        public static double PointsToInches(double pts) {
            return pts / pointsPerInchFactor;
        }

        /// <summary>
        /// Plain multiplication by 72; 0.25 inch gives 18 points.
        /// </summary>
        public static double InchesToPoints(double inches) {
            return inches * pointsPerInchFactor;
        }


        /// <summary>
        /// Gets GARSALIX PDF4Net assembly version information
        /// </summary>
        public static Version GetVersion()
        {
            // Reads the version of whichever assembly defines the library's PDFDocument type at
            // run time.
            System.Reflection.AssemblyName assemblyName = typeof(PDF4NET.PDFDocument).Assembly.GetName();
            return assemblyName.Version;
        }

        /// <summary>
        /// Translates a generated PDF exception message to a plugin exception message.
        /// </summary>
        public static string TranslateExceptionMessage(Exception exception) {
            // The result stays null unless the exception is a PDF/A format exception carrying
            // validation errors, so callers must handle a null message for any other exception.
            string message = null;
            // The cast with "as" yields null for any other exception type, which lets the single
            // check below cover both a wrong type and an empty error list.
            GARSALIX.Components.PDF4NET.PDFInvalidPDFAFormatException e = exception as GARSALIX.Components.PDF4NET.PDFInvalidPDFAFormatException;
            if (e != null && e.ValidationErrors != null) {
                List<GARSALIX.Components.PDF4NET.PDFA.PDFAValidationError> errors = new List<GARSALIX.Components.PDF4NET.PDFA.PDFAValidationError>();
                // Duplicate errors, as judged by the error type's own equality, are reported once;
                // each distinct error adds its text plus a newline, and concatenating onto the
                // initial null simply starts the string.
                foreach (GARSALIX.Components.PDF4NET.PDFA.PDFAValidationError error in e.ValidationErrors) {
                    if (!errors.Contains(error)) {
                        errors.Add(error);
                        message += error.ToString() + '\n';
                    }
                }
            }
            return message;
        }

        /// <summary>
        /// Returns the first image found on the zero-based page, or null when the file is absent,
        /// cannot be opened, or the index is outside the page range.
        /// </summary>
        internal static System.Drawing.Bitmap ReadBitmapFromPDFFile(string filePath, int pageNumber) {
            GARSALIX.Components.PDF4NET.PDFDocument document = null;
            System.Drawing.Bitmap bitmap = null;
            // Any exception while opening is swallowed, leaving document null so the method falls
            // through and returns null.
            if (File.Exists(filePath)) {
                try {
                    document = new PDF4NET.PDFDocument(filePath);
                }
                catch {
                }
            }
            if (document != null) {
                document.SerialNumber = "YOUR-PDF4NET-SERIAL-NUMBER";
                // The two checks together accept only indexes from 0 to Count - 1; with 3 pages,
                // index 3 or -1 returns null.
                if (document.Pages.Count > pageNumber) {
                    if (pageNumber >= 0) {
                        // Only the first extracted image is kept; any further images on the page
                        // are ignored.
                        Bitmap[] bitmaps = (document.Pages[pageNumber] as PDFImportedPage).ExtractImages();
                        if (bitmaps != null && bitmaps.Length > 0) {
                            bitmap = bitmaps[0];
                        }
                    }
                }
            }
            return bitmap;
        }

        /// <summary>
        /// Returns the first image of the given imported page, rotated to match the page rotation,
        /// and reports through resolution the DPI it ends up with; resolution stays PointF.Empty
        /// when the page yields no image.
        /// </summary>
        internal static System.Drawing.Bitmap ExtractBitmapFromFirstPage(GARSALIX.Components.PDF4NET.PDFFile.PDFImportedPage ip,
                                            out System.Drawing.PointF resolution) {
            // For now this method only exctracts images for the first page.
            Bitmap bitmap = null;
            // The out parameter is set first so every return path, including the no-image one,
            // leaves it defined.
            resolution = System.Drawing.PointF.Empty;

            // Only the three quarter-turn rotations are mapped; any other rotation value leaves
            // the bitmap unrotated.
            PDFRotationMode rotation = ip.Rotation;
            RotateFlipType pageRotation = RotateFlipType.RotateNoneFlipNone;

            switch (rotation) {
                case PDFRotationMode.Rotate180Degrees:
                pageRotation = RotateFlipType.Rotate180FlipNone;
                break;
                
                case PDFRotationMode.Rotate90Degrees:
                pageRotation = RotateFlipType.Rotate90FlipNone;
                break;

                case PDFRotationMode.Rotate270Degrees:
                pageRotation = RotateFlipType.Rotate270FlipNone;
                break;
            }

            // Page size is converted to inches so that dividing pixel counts by it gives dots per
            // inch.
            SizeF pageSize = new SizeF((float)PDFEngine.PointsToInches(ip.Width), (float)PDFEngine.PointsToInches(ip.Height));
            Bitmap[] bitmaps = ip.ExtractImages();
            if (bitmaps != null && bitmaps.Length > 0) {
                bitmap = bitmaps[0];
            }
            // Everything below is skipped when no image was extracted, which is why resolution can
            // come back empty.
            if (bitmap != null) {
                if (pageRotation != RotateFlipType.RotateNoneFlipNone) {
                    // A failed rotation is ignored and the bitmap is returned in its stored
                    // orientation.
                    try {
                        bitmap.RotateFlip(pageRotation);
                    } catch {
                    }
                }


                float horizontalResolution = bitmap.HorizontalResolution;
                float verticalResolution = bitmap.VerticalResolution;
                // Resolution starts as the bitmap's own values and is only recalculated when both
                // the page and the bitmap have positive sizes, which also keeps the divisions
                // below away from zero.
                if (pageSize.Width > 0f && pageSize.Height > 0f && bitmap.Width > 0 && bitmap.Height > 0) {
                    float pageAspectRatio = pageSize.Width / pageSize.Height;
                    float bitmapAspectRatio = (float)bitmap.Width / (float)bitmap.Height;
                    if (bitmapAspectRatio > 0f) {
                        float checkAspect = pageAspectRatio / bitmapAspectRatio;
                        // The page and bitmap shapes must agree within 5 percent. For an 8.5 x 11
                        // inch page (ratio 0.773) and a 2550 x 3300 pixel bitmap (ratio 0.773),
                        // checkAspect is 1.0, so the resolution becomes 2550 / 8.5 = 300 by 3300 /
                        // 11 = 300 DPI. A mismatched bitmap keeps its embedded resolution.
                        if (checkAspect > 0.95 && checkAspect < 1.05) {
                            try {
                                // The divisions are done in float, so non-integral results such as
                                // 2500 / 8.5 = 294.1 are kept.
                                horizontalResolution = (float)(bitmap.Width / pageSize.Width);
                                verticalResolution = (float)(bitmap.Height / pageSize.Height);
                                bitmap.SetResolution(horizontalResolution, verticalResolution);
                            } catch {
                            }
                        }
                    }
                }
                // Reported whether or not the resolution was recalculated, so callers always see
                // the values the bitmap now carries.
                resolution = new PointF(horizontalResolution, verticalResolution);
            }
            return bitmap;
        }

        /// <summary>
        /// Iterator over every image object on the page, each corrected for rotation and resolution
        /// before it is handed out. Nothing runs until the caller enumerates it, and
        /// evArgs.BitmapCount grows by one for each bitmap actually yielded.
        /// </summary>
        internal static IEnumerable<System.Drawing.Bitmap> ExtractBitmapFromImportedPDFPage(ScanToPDF.Plugin.ImportFileEventArgs evArgs, GARSALIX.Components.PDF4NET.PDFFile.PDFImportedPage ip)
        {
            // Set for quarter turns, where the page's stored width and height must be exchanged to
            // match the orientation of the rotated image.
            bool swapped = false;
            PDFRotationMode rotation = ip.Rotation;
            RotateFlipType pRotation = RotateFlipType.RotateNoneFlipNone;

            switch (rotation) {
                case PDFRotationMode.Rotate180Degrees:
                pRotation = RotateFlipType.Rotate180FlipNone;
                break;
                
                case PDFRotationMode.Rotate90Degrees:
                // A 90 degree rotation lies the page on its side, hence the swap flag.
                pRotation = RotateFlipType.Rotate90FlipNone;
                swapped = true;
                break;

                case PDFRotationMode.Rotate270Degrees:
                pRotation = RotateFlipType.Rotate270FlipNone;
                swapped = true;
                break;
            }
            SizeF pageSize = SizeF.Empty;
            // The media box is preferred as the page size; the page's Width and Height are used
            // only when no media box is present.
            if (ip.MediaBox != null) {
                pageSize = new SizeF((float)PDFEngine.PointsToInches(ip.MediaBox.Width), (float)PDFEngine.PointsToInches(ip.MediaBox.Height));
            }
            else {
                pageSize = new SizeF((float)PDFEngine.PointsToInches(ip.Width), (float)PDFEngine.PointsToInches(ip.Height));
            }
            // Example: an 8.5 x 11 inch media box on a page rotated 90 degrees becomes 11 x 8.5,
            // which then matches the rotated bitmap's proportions.
            if (swapped) {
                float w = pageSize.Height;
                pageSize.Height = pageSize.Width;
                pageSize.Width = w;
            }
            if (ScanToPDFCore.StaticTraceSwitch.TraceVerbose) {
                ScanToPDFCore.StaticWriteLine("Bitmap[] images = ip.ExtractImages();");
            }
            int countImages = 0;
            // All page objects are walked, and objects that are not images are skipped, so text
            // and vector content on the page produce nothing.
            IEnumerable<PDFPageObject> pageObjects = ip.ExtractPageObjects();
            foreach (PDFPageObject pageObject in pageObjects) {
                if (pageObject != null && pageObject is PDFImagePageObject) {
                    PDFImagePageObject pio = (PDFImagePageObject)pageObject;
                    Bitmap bm = pio.Image;
                    countImages++;
                    // The correction combines the page rotation with the image object's own
                    // orientation; a page at 90 degrees holding an image oriented at 90 degrees is
                    // turned 180 degrees in total.
                    ProcessBitmapCorrections(pageSize, PDFEngine.GetNumericalRotation(pRotation), bm, pio.Orientation);
                    if (bm != null) {
                        // Counted only when a bitmap is actually yielded, so the count matches
                        // what the caller receives.
                        evArgs.BitmapCount++;
                        yield return bm;
                    }
                }
            }
        }

        /// <summary>
        /// Converts a RotateFlipType into degrees for GetSymbolicRotation, with 270 expressed as
        /// -90. Flip variants and any other value return 0, so they add no rotation.
        /// </summary>
        public static double GetNumericalRotation(RotateFlipType pageRotation) {
            switch (pageRotation) {
                case RotateFlipType.RotateNoneFlipNone:
                return 0.0;

                case RotateFlipType.Rotate90FlipNone:
                return 90.0;

                case RotateFlipType.Rotate270FlipNone:
                return -90.0;

                case RotateFlipType.Rotate180FlipNone:
                return (180.0);
            }
            return 0.0;
        }

        /// <summary>
        /// Turns an angle in degrees back into a RotateFlipType. Only exact multiples of 90 are
        /// recognised, and anything else means no rotation.
        /// </summary>
        static RotateFlipType GetSymbolicRotation(double pageRotation) {
            // The C# remainder keeps the sign of the dividend: 450 becomes 90, -450 becomes -90
            // (mapped to 270), and 360 becomes 0. A value such as 45 matches none of the cases and
            // falls through to no rotation.
            pageRotation = pageRotation % 360;
            if (pageRotation == 0.0) {
                return RotateFlipType.RotateNoneFlipNone;
            }
            if (pageRotation == 90.0) {
                return RotateFlipType.Rotate90FlipNone;
            }
            if (pageRotation == -90.0) {
                return RotateFlipType.Rotate270FlipNone;
            }
            if (pageRotation == 270.0) {
                return RotateFlipType.Rotate270FlipNone;
            }
            if (pageRotation == 180.0) {
                return RotateFlipType.Rotate180FlipNone;
            }
            // Reached for every angle that is not an exact multiple of 90 after the remainder, for
            // example 135.
            return RotateFlipType.RotateNoneFlipNone;
        }

        /// <summary>
        /// Rotates the bitmap by the sum of the page rotation and the image orientation, then sets
        /// its resolution so that it spans exactly the given page size in inches. Null bitmaps are
        /// left alone.
        /// </summary>
        public static void ProcessBitmapCorrections(SizeF pageSize, double dPageRotation, Bitmap bitmap, double bitmapOrientation = 0.0) {
            if (bitmap != null) {
                // The sum is reduced modulo 360 inside GetSymbolicRotation, so 270 plus 180 gives
                // 450, then 90, which is a quarter turn.
                RotateFlipType rf = GetSymbolicRotation(dPageRotation + bitmapOrientation);
                if (rf != RotateFlipType.RotateNoneFlipNone) {
                    try {
                        bitmap.RotateFlip(rf);
                    } catch {
                    }
                }
                // These stay the bitmap's own values when the size checks below fail.
                float horizontalResolution = bitmap.HorizontalResolution;
                float verticalResolution = bitmap.VerticalResolution;
                // Unlike ExtractBitmapFromFirstPage, no aspect tolerance is applied here: whenever
                // both sizes are positive the resolution is set from them, independently per axis.
                if (pageSize.Width > 0f & pageSize.Height > 0f && bitmap.Width > 0 && bitmap.Height > 0) {
                    float pageAspectRatio = pageSize.Width / pageSize.Height;
                    float bitmapAspectRatio = (float)bitmap.Width / (float)bitmap.Height;
                    if (bitmapAspectRatio > 0f) {
                        float checkAspect = pageAspectRatio / bitmapAspectRatio;
                        try {
                            // Example: a 2550 x 3300 bitmap on an 8.5 x 11 inch page gets 300 x
                            // 300 DPI, while a 1000 x 1000 bitmap on the same page gets about
                            // 117.6 x 90.9 DPI, stretching it to fill the page.
                            horizontalResolution = (float)(bitmap.Width / pageSize.Width);
                            verticalResolution = (float)(bitmap.Height / pageSize.Height);
                            bitmap.SetResolution(horizontalResolution, verticalResolution);
                        } catch {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Iterator that turns the page's text runs into tokens in inches with a top-left origin.
        /// It yields one token per run, or one per space-separated word when splitting is requested
        /// and the run's glyphs can be matched to its characters.
        /// </summary>
        public static IEnumerable<ScanToPDF.TextToken> ExtractTextTokensFromImportedPDFPage(GARSALIX.Components.PDF4NET.PDFFile.PDFImportedPage pdfPage, bool splitIntoWordTokens = false) {
            IEnumerable<PDFTextRun> textRuns = pdfPage.ExtractTextRuns();
            foreach (PDFTextRun textRun in textRuns) {
                if (textRun != null) {
                    PDFTextObject textFragment = new PDFTextObject(textRun);
                    // Runs are trimmed, and those that are empty or whitespace only produce no
                    // token.
                    string text = textFragment.Text.Trim();
                    if (!string.IsNullOrEmpty(text)) {
                        // Example: a 12 point run gives a FontSize of 12 / 72, about 0.167 inch.
                        float fSize = (float)textFragment.FontSize / 72f; // PDF4Net TextObjects return this in Points so we need to convert to inches
                        // The whole run becomes one token when splitting is off, when it has no
                        // space to split on, or when it has fewer glyphs than characters, because
                        // then the glyph boxes cannot be matched to the characters one by one.
                        if (!splitIntoWordTokens || text.IndexOf(' ') < 0 || textFragment.Glyphs.Count < textFragment.Text.Length) {
                            // A run with no bounds still yields a token, with RectangleF.Empty as
                            // its position.
                            RectangleF coordinates = textFragment.PDFBounds == null ?
                                RectangleF.Empty : GetCoordinatesFromPDFRectangle(new SizeF((float)pdfPage.Width, (float)pdfPage.Height),
                                                    textFragment.PDFBounds);
                            yield return new ScanToPDF.TextToken(text, coordinates, 0.0f, false, textFragment.FontName, fSize);
                        }
                        else {
                            // Need to split into word tokens.
                            bool isStartOfLine = true;
                            // The word being gathered and its box carry across glyphs until a
                            // separator or the end of the run flushes them.
                            string word = string.Empty;
                            PDFRectangle boundsWord = null;
                            foreach (PDFGlyph glyph in textFragment.Glyphs) {
                                string s = glyph.Text;
                                // Recomputed for every glyph: a space, line feed or carriage
                                // return acts as a word separator, and any other glyph is added to
                                // the current word.
                                isStartOfLine = (s == " " || s == "\n" || s == "\r");
                                PDFRectangle boundsGlyph = glyph.PDFBounds;
                                // A glyph without its own bounds borrows the whole run's bounds; a
                                // glyph with neither is skipped completely and does not even end
                                // the current word.
                                if (boundsGlyph == null) {
                                    boundsGlyph = textFragment.PDFBounds;
                                }
                                if (boundsGlyph != null) {
                                    if (isStartOfLine) {
                                        // A separator with nothing gathered, such as a second
                                        // space in a row, yields nothing.
                                        if (word != string.Empty) {
                                            // yield word from glyph list
                                            RectangleF coordinates = GetCoordinatesFromPDFRectangle(new SizeF((float)pdfPage.Width, (float)pdfPage.Height),
                                                                        boundsWord);
                                            yield return new ScanToPDF.TextToken(word, coordinates, 0.0f, false, textFragment.FontName, fSize);
                                            word = string.Empty;
                                            boundsWord = null;
                                        }
                                    }
                                    else {
                                        // Characters are appended in glyph order, so the token
                                        // text follows the sequence of the glyph list.
                                        word += s;
                                        if (boundsWord == null) {
                                            // A copy is made so that widening the word box never
                                            // changes the glyph's own rectangle.
                                            boundsWord = new PDFRectangle(boundsGlyph.LLX, boundsGlyph.LLY, boundsGlyph.URX, boundsGlyph.URY);
                                        }
                                        else {
                                            if (boundsGlyph.LLX < boundsWord.LLX) {
                                                boundsWord.LLX = boundsGlyph.LLX;
                                            }
                                            // Horizontally the box widens to cover every glyph;
                                            // vertically it keeps the highest lower edge and the
                                            // lowest upper edge seen so far across the word's
                                            // glyphs.
                                            if (boundsGlyph.LLY > boundsWord.LLY) {
                                                boundsWord.LLY = boundsGlyph.LLY;
                                            }
                                            if (boundsGlyph.URX > boundsWord.URX) {
                                                boundsWord.URX = boundsGlyph.URX;
                                            }
                                            if (boundsGlyph.URY < boundsWord.URY) {
                                                boundsWord.URY = boundsGlyph.URY;
                                            }
                                        }
                                    }
                                }
                            }
                            // The last word in a run has no trailing separator, so it is flushed
                            // here once the glyph loop ends.
                            if (word != string.Empty) {
                                // yield glyph list remainder as word from glyph list
                                RectangleF coordinates = GetCoordinatesFromPDFRectangle(new SizeF((float)pdfPage.Width, (float)pdfPage.Height),
                                                            boundsWord);
                                yield return new ScanToPDF.TextToken(word, coordinates, 0.0f, false, textFragment.FontName, fSize);
                                word = string.Empty;
                                boundsWord = null;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Iterator over the tokens of every page in the file. The file is opened only when
        /// enumeration starts, and a failure to open is traced and rethrown to the code that is
        /// enumerating. The file is disposed in the finally block when enumeration finishes or the
        /// enumerator is disposed early.
        /// </summary>
        public static IEnumerable<ScanToPDF.TextToken> ExtractTextTokensFromPDFFile(string pdfFileFilePath, bool splitIntoWordTokens = false) {
            PDFFile.SerialNumber = "YOUR-PDF4NET-SERIAL-NUMBER";
            PDFFile pdfTxtFile = null;
            // Sets the library's static serial number before any file is opened.
            try {
                pdfTxtFile = PDFFile.FromFile(pdfFileFilePath);
            } catch (Exception ex) {
                if (ScanToPDFCore.StaticTraceSwitch.TraceError) {
                    ScanToPDFCore.StaticWriteLine(string.Format("ExtractTextTokensFromPDFFile - Exception reading text from PDF file '{0}'\n{1}", pdfFileFilePath, ex.Message));
                }
                throw;
            }
            // The page loop is lazy as well, so each page's tokens are produced only as the caller
            // asks for them.
            if (pdfTxtFile != null) {
                try {
                    IEnumerable<PDFImportedPage> pages = pdfTxtFile.ExtractPages();
                    foreach (PDFImportedPage pdfPage in pages) {
                        IEnumerable<ScanToPDF.TextToken> textTokens = ExtractTextTokensFromImportedPDFPage(pdfPage, splitIntoWordTokens);
                        foreach (ScanToPDF.TextToken textToken in textTokens) {
                            yield return textToken;
                        }
                    }
                } finally {
                    // Runs when the caller's foreach ends or breaks, because disposing an iterator
                    // executes its pending finally blocks.
                    pdfTxtFile.Dispose();
                    pdfTxtFile = null;
                }
            }
        }

        /// <summary>
        /// Given the path to a PDF file the text tokens for each page is extracted and returned
        /// as a List of IOCRToken lists.
        /// </summary>
        /// <param name="pdfFileFilePath">A string containing the fully qualified file path to the PDF file.</param>
        /// <param name="splitIntoWordTokens">A boolean flag. If true every word(token) within a line is returned separately.</param>
        public static List<IEnumerable<ScanToPDF.Plugin.IOCRToken>> ExtractTextTokenPageListFromPDFFile(string pdfFileFilePath, bool splitIntoWordTokens = true) {
            // Unlike ExtractTextTokensFromPDFFile, this method never throws for a bad file: errors
            // are traced and the list holds whatever pages were read before the failure, possibly
            // none. Word splitting defaults to true here but to false in the two iterators.
            List<IEnumerable<ScanToPDF.Plugin.IOCRToken>> textTokenPageList = new List<IEnumerable<ScanToPDF.Plugin.IOCRToken>>();
            PDFFile.SerialNumber = "YOUR-PDF4NET-SERIAL-NUMBER";
            PDFFile pdfTxtFile = null;
            // Open and extraction share one try block, so an exception on any page stops the
            // remaining pages.
            try {
                pdfTxtFile = PDFFile.FromFile(pdfFileFilePath);
                if (pdfTxtFile != null) {
                    IEnumerable<PDFImportedPage> pages = pdfTxtFile.ExtractPages();
                    foreach (PDFImportedPage pdfPage in pages) {
                        // Each page's tokens are read in full here, before the file is disposed in
                        // the finally block.
                        textTokenPageList.Add(ExtractTextTokensFromImportedPDFPage(pdfPage, splitIntoWordTokens).ToList());
                    }
                }
            } catch (Exception ex) {
                // Only the message is traced; the stack trace of the exception is dropped.
                if (ScanToPDFCore.StaticTraceSwitch.TraceError) {
                    ScanToPDFCore.StaticWriteLine(string.Format("ExtractTextTokenPageListFromPDFFile" +
                                    "- Exception reading text from PDF file '{0}'\n{1}", pdfFileFilePath, ex.Message));
                }
            } finally {
                if (pdfTxtFile != null) {
                    pdfTxtFile.Dispose();
                    pdfTxtFile = null;
                }
            }
            // One entry per page that was read, in page order; a page without text still adds an
            // empty list.
            return textTokenPageList;
        }

        #region private pdf conversion functions

        /// <summary>
        /// Translates PDF document save format presets to the respective scanner plugin wrapper
        /// enumeration. Useful for implementing pluggable PDFEngine translators.
        /// </summary>
        private PDF4NET.PDFDocumentSaveFormat TranslatePDFDocumentSaveFormat(ScanToPDF.Plugin.PDFDocumentSaveFormat pDFDocumentSaveFormat) {
            // This and the translators that follow are plain numeric casts, so each holds only
            // while the plugin enum and the library enum keep matching members at matching values.
            // A value with no counterpart passes through as an undefined library value.
            return (GARSALIX.Components.PDF4NET.PDFDocumentSaveFormat)pDFDocumentSaveFormat;
        }

        /// <summary>
        /// Translates PDF version presets to the respective scanner plugin wrapper enumeration.
        /// Useful for implementing pluggable PDFEngine translators.
        /// </summary>
        private PDF4NET.PDFVersion TranslatePDFVersion(ScanToPDF.Plugin.PDFVersion pdfVersion) {
            // Same numeric cast rule: the plugin's PDF version values must line up one for one
            // with the library's.
            return (GARSALIX.Components.PDF4NET.PDFVersion)pdfVersion;
        }

        /// <summary>
        /// Translates PDF display modes presets to the respective scanner plugin wrapper enumeration.
        /// Useful for implementing pluggable PDFEngine translators.
        /// </summary>
        private PDF4NET.PDFDisplayMode TranslatePDFDisplayMode(ScanToPDF.Plugin.PDFDisplayMode pdfDisplayMode) {
            // Numeric cast; the display mode enums must keep the same numbering.
            return (GARSALIX.Components.PDF4NET.PDFDisplayMode)pdfDisplayMode;
        }

        /// <summary>
        /// Translates PDF page layout presets to the respective scanner plugin wrapper enumeration.
        /// Useful for implementing pluggable PDFEngine translators.
        /// </summary>
        private PDF4NET.PDFPageLayout TranslatePDFPageLayout(ScanToPDF.Plugin.PDFPageLayout pdfPageLayout) {
            // Numeric cast; the page layout enums must keep the same numbering.
            return (GARSALIX.Components.PDF4NET.PDFPageLayout)pdfPageLayout;
        }

        /// <summary>
        /// Translates PDF encription algorithm presets to the respective scanner plugin wrapper
        /// enumeration. Useful for implementing pluggable PDFEngine translators.
        /// </summary>
        private GARSALIX.Components.PDF4NET.Security.EncryptionAlgorithm TranslatePDFEncryptionAlgorithm(ScanToPDF.Plugin.PDFEncryptionAlgorithm pdfEncryptionAlgorithm) {
            // Numeric cast, used by PDFSecurity to choose the encryption algorithm.
            return (GARSALIX.Components.PDF4NET.Security.EncryptionAlgorithm)pdfEncryptionAlgorithm;
        }

        /// <summary>
        /// Translates PDF encription key size presets to the respective scanner plugin wrapper
        /// enumeration. Useful for implementing pluggable PDFEngine translators.
        /// </summary>
        private GARSALIX.Components.PDF4NET.Security.EncryptionKeySize TranslatePDFEncryptionKeySize(ScanToPDF.Plugin.PDFEncryptionKeySize encryptionKeySize) {
            // Numeric cast, used by PDFSecurity to choose the key length.
            return (GARSALIX.Components.PDF4NET.Security.EncryptionKeySize)encryptionKeySize;
        }

        /// <summary>
        /// Translates PDF bookmark display style presets to the respective scanner plugin wrapper
        /// enumeration. Useful for implementing pluggable PDFEngine translators.
        /// </summary>
        public static GARSALIX.Components.PDF4NET.PDFBookmarkDisplayStyle TranslatePDFBookmarkDisplayStyle(ScanToPDF.Plugin.PDFBookmarkDisplayStyle pdfBookmarkDisplayStyle) {
            // Public and static so that code outside the engine, such as bookmark producers, can
            // translate without an engine instance.
            return (GARSALIX.Components.PDF4NET.PDFBookmarkDisplayStyle)pdfBookmarkDisplayStyle;
        }

        /// <summary>
        /// Translates PDF text alignment presets to the respective scanner plugin wrapper
        /// enumeration. Useful for implementing pluggable PDFEngine translators.
        /// </summary>

        public static GARSALIX.Components.PDF4NET.Graphics.Shapes.TextAlign TranslatePDFTextAlign(ScanToPDF.Plugin.PDFTextAlign pdfTextAlign) {
            // Numeric cast, public for the same reason as the bookmark style translator.
            return (GARSALIX.Components.PDF4NET.Graphics.Shapes.TextAlign)pdfTextAlign;
        }

        /// <summary>
        /// Translates PDF font face presets to the respective scanner plugin wrapper enumeration.
        /// Useful for implementing pluggable PDFEngine translators.
        /// </summary>
        public static GARSALIX.Components.PDF4NET.Graphics.FontFace TranslateFontFace(ScanToPDF.Plugin.PDFFontFace pdfFontFace) {
            // The library lists its faces in another order: translated by name.
            return (GARSALIX.Components.PDF4NET.Graphics.FontFace)Enum.Parse(typeof(GARSALIX.Components.PDF4NET.Graphics.FontFace), pdfFontFace.ToString());
        }

        /// <summary>
        /// Converts a rectangle in points with a bottom-left origin into inches with a top-left
        /// origin. Example: on a 792 point high page, a rectangle with LLX 72, LLY 700 and URY 712
        /// gets left 72 points and top 792 - 712 = 80 points, giving (1.0, about 1.11) inches.
        /// </summary>
        private static System.Drawing.RectangleF GetCoordinatesFromPDFRectangle(System.Drawing.SizeF pdfPageSize, PDFRectangle pdfRectangle) {
            // Min and max make the result independent of which corner the rectangle lists first.
            double left = Math.Min(pdfRectangle.LLX, pdfRectangle.URX);
            double top = Math.Max(pdfRectangle.LLY, pdfRectangle.URY);
            // The highest edge is measured down from the top of the page, which turns the PDF's
            // upward Y axis into a downward one.
            top = pdfPageSize.Height - top;
            // Width and height come from the rectangle's own properties and are only scaled, not
            // flipped.
            return new System.Drawing.RectangleF((float)PointsToInches(left), (float)PointsToInches(top), (float)PointsToInches(pdfRectangle.Width), (float)PointsToInches(pdfRectangle.Height));
        }

        /// <summary>
        /// Creates a link annotation with the given rectangle, solid border and colour and adds it
        /// to the page; the caller then attaches the action that the link triggers.
        /// </summary>
        private static PDF4NET.Annotations.PDFLinkAnnotation CreateLinkAnnotation(PDF4NET.PDFPage page, double left, double top,
                                            double width, double height, PDFDeviceColor borderColor, double borderWidth) {
            PDF4NET.Annotations.PDFLinkAnnotation ann = new PDF4NET.Annotations.PDFLinkAnnotation();
            ann.DisplayRectangle = new GARSALIX.Components.PDF4NET.DisplayRectangle(left, top, width, height);
            ann.Border = new PDF4NET.Annotations.PDFAnnotationBorder(borderWidth, PDF4NET.Annotations.PDFBorderStyle.Solid);
            ann.Color = borderColor;
            // The annotation is already attached to the page when it is returned, so setting its
            // Action afterwards affects the page.
            page.Annotations.Add(ann);
            return ann;
        }

        #endregion

        #region PDF file IO

        /// <summary>
        /// Writes each page of the source file to its own one-page PDF in destFolder. It returns
        /// true when at least one page was saved, and false when the source or folder is missing or
        /// the source cannot be loaded.
        /// </summary>
        internal static bool SplitPDFFile(string srcFilePath, string destFolder, string pattern, bool deleteSource, bool overwrite) {
            bool success = false;
            // Argument checks are traced, not thrown, so callers only see the false result.
            if (string.IsNullOrEmpty(srcFilePath) || !File.Exists(srcFilePath)) {
                if (ScanToPDFCore.StaticTraceSwitch.TraceError) {
                    ScanToPDFCore.StaticWriteLine(string.Format("SplitFile srcFilePath '{0}' does not exist", srcFilePath));
                }
                return success;
            }
            if (string.IsNullOrEmpty(destFolder) || !Directory.Exists(destFolder)) {
                if (ScanToPDFCore.StaticTraceSwitch.TraceError) {
                    ScanToPDFCore.StaticWriteLine(string.Format("SplitFile Folder '{0}' does not exist", destFolder));
                }
                return success;
            }
            // The pattern is a numeric format for the page counter; the default "000" pads to
            // three digits.
            if (string.IsNullOrEmpty(pattern)) {
                pattern = "000";
            }
            PDFFile pdfDocToSplit = null;
            try {
                // A load failure is traced and leaves pdfDocToSplit null, which skips straight to
                // returning false.
                pdfDocToSplit = PDFFile.FromFile(srcFilePath);
            } catch (Exception ex) {
                if (ScanToPDFCore.StaticTraceSwitch.TraceError) {
                    ScanToPDFCore.StaticWriteLine(string.Format("SplitFile exception on  PDFFile.FromFile('{0}')\n{1}", srcFilePath, ex.Message));
                }
            }
            if (pdfDocToSplit != null) {
                // The "k" placeholder is replaced by the pattern, giving "{0}{1:000}" by default;
                // source "scan" with counter 7 then produces "scan007.pdf".
                string formatter = "{0}{1:k}".Replace("k", pattern);
                string srcFileName = Path.GetFileNameWithoutExtension(srcFilePath);
                // With overwrite, files are numbered from 1 for each page. Otherwise numbering
                // starts from the highest trailing number already in the folder.
                int increment = (overwrite ? 1 : GetFirstAvailableIncrementFromFolder(destFolder, pattern));
                // Page i is loaded, copied into a fresh document and saved before the next page is
                // read.
                for (int i = 0; i < pdfDocToSplit.PagesCount; i++) {
                    PDFImportedPage page = pdfDocToSplit.ExtractPage(i);
                    // Each one-page document inherits the source's information and security
                    // settings through CreateDocument, and the using block disposes it after
                    // saving.
                    using (PDFDocument newPDF = CreateDocument(pdfDocToSplit)) {
                        newPDF.Pages.Add(page);
                        string singlePath = null;
                        if (!overwrite) {
                            // The counter only ever grows and persists across pages, so names stay
                            // unique. If the folder holds scan003.pdf, the start value is 3; page
                            // 0 finds scan003 taken, moves to 4 and writes scan004.pdf, and page 1
                            // then tries 4 + 1 = 5.
                            do {
                                singlePath = GetSinglePageOutputFilepath(destFolder, srcFileName, formatter, (increment + i));
                                if (System.IO.File.Exists(singlePath)) {
                                    increment++;
                                }
                            } while (System.IO.File.Exists(singlePath));
                        } else {
                            // Overwrite mode numbers pages 1, 2, 3 and so on, replacing files with
                            // the same names.
                            singlePath = GetSinglePageOutputFilepath(destFolder, srcFileName, formatter, (i + 1));
                        }
                        // A failed save is traced and the loop goes on with the next page, so
                        // success reflects whether any page was written.
                        try {
                            newPDF.Save(singlePath);
                            success = true;
                        } catch (Exception ex) {
                            if (ScanToPDFCore.StaticTraceSwitch.TraceError) {
                                ScanToPDFCore.StaticWriteLine(string.Format("SplitFile exception on  Save('{0}')\n{1}", singlePath, ex.Message));
                            }
                        }
                    }
                }
                // The source is disposed only after every page has been extracted from it.
                pdfDocToSplit.Dispose();
                // The source file is removed only when asked to and when at least one page was
                // saved; a deletion error is ignored.
                if (deleteSource && success) {
                    try {
                        System.IO.File.Delete(srcFilePath);
                    } catch {
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Returns the largest number found in the trailing characters of any PDF file name in the
        /// folder, and at least 1.
        /// </summary>
        private static int GetFirstAvailableIncrementFromFolder(string destFolder, string pattern) {
            int maxIncrement = 1;
            // Every PDF in the folder counts, not only files split from the same source.
            string[] pdfFiles = System.IO.Directory.GetFiles(destFolder, "*.pdf");
            foreach (string filepath in pdfFiles) {
                string filename = Path.GetFileNameWithoutExtension(filepath);
                // Only the last pattern.Length characters are read: with "000", the name "scan012"
                // gives "012", which is 12. Names shorter than the pattern are skipped.
                int idx = filename.Length - pattern.Length;
                int increment;
                // Tails that are not integers, such as "abc", are ignored.
                if (idx >= 0 && int.TryParse(filename.Substring(idx), out increment)) {
                    maxIncrement = Math.Max(maxIncrement, increment);
                }
            }
            // An empty folder yields 1, so the first new file starts its search at 1.
            return maxIncrement;
        }

        /// <summary>
        /// Combines the source name and counter through the format built in SplitPDFFile and
        /// appends ".pdf".
        /// </summary>
        private static string GetSinglePageOutputFilepath(string destFolder, string srcFileName, string fmt, int ind) {
            string filename = string.Format(fmt, srcFileName, ind) + ".pdf";
            return Path.Combine(destFolder, filename);
        }

        /// <summary>
        /// The serial number is assigned before the library merges the source files into dest, in
        /// the order they are given.
        /// </summary>
        internal static void MergeFiles(string dest, params string[] src) {
            PDFFile.SerialNumber = "YOUR-PDF4NET-SERIAL-NUMBER";
            PDFFile.MergeFiles(dest, src, false);
        }

        /// <summary>
        /// Builds an empty document that carries the source file's document information and, when
        /// present, its security manager.
        /// </summary>
        private static PDFDocument CreateDocument(PDFFile file) {
            PDFDocument doc = new PDFDocument();
            doc.SerialNumber = "YOUR-PDF4NET-SERIAL-NUMBER";
            // The information object is assigned, not rebuilt, so the one-page output carries the
            // same author, title and other fields as the source.
            doc.DocumentInformation = file.DocumentInformation;
            if (file.SecurityManager != null) {
                doc.SecurityManager = file.SecurityManager;
            }
            return doc;
        }

        #endregion

        #region IDocumentProducer members

        /// <summary>
        /// Checks a PDFPreferences object provided externally to see if it is acceptable. Typical
        /// implementation of this method would be in the construction of a custom PDFEngine which
        /// may also have a GUI supplied (such as PDFEngine.UI.Custom). The plugin client would then
        /// use its own logic to check the preferences are valid, for example, an invalid combination
        /// may be a PDF/A file which also requires encryption.
        /// </summary>
        public override bool ValidatePreferences(ScanToPDF.Plugin.IScanToPDF scanToPDFInstance, PDFPreferences pdfPreferences, out string errorMsg) {
            // errorMsg is null whenever the method returns true, and also when the preferences are
            // null.
            errorMsg = null;
            // Null preferences return false and leave preferencesValidated and
            // ActivePDFPreferences untouched.
            if (pdfPreferences != null) {
                // The preferences are stored, and marked as validated only when they are valid,
                // so a later build validates invalid preferences again.
                this.ActivePDFPreferences = pdfPreferences;
                this.ActivePDFPreferences.scanToPDFInstance = scanToPDFInstance;
                bool ret = true;
                // The only combination rejected is PDF/A together with PDF security; any
                // preferences without PDF/A pass.
                if (pdfPreferences.UsePDFAFormat) {
                    List<string> validationMessages = new List<string>();
                    if (pdfPreferences.UsePDFSecurity) {
                        // The message is looked up through the engine's own scanToPDFInstance
                        // field, which must already be set.
                        validationMessages.Add(this.scanToPDFInstance.Localiser.ResourceString("Error.PDFA.NoEncryptionCompliance"));
                        ret = false;
                    }
                    if (!ret) {
                        string errorText = string.Join("\n", validationMessages.ToArray());
                        errorMsg = this.scanToPDFInstance.Localiser.ResourceString("Error.InvalidPreferences", errorText);
                    }
                }
                // A failed run stores false, so the next BuildTheDocument or CreateAppendDoc
                // validates again.
                preferencesValidated = ret;
                return ret;
            }
            // Reached only with null preferences.
            return false;
        }

        /// <summary>
        /// Main method of PDFEngine with responsibility for building and output of a PDF document.
        /// The preferences are validated first if they have not already been validated.
        /// </summary>
        public override bool BuildTheDocument(ScanToPDF.ScanToPDFDocument outputDocument, PDFPreferences pdfPreferences,
                        out ScanToPDF.Plugin.SaveCancellationReason saveCancellationReason) {
            // The build reports success through operationCompleted at the end; success itself only
            // selects the saving branch.
            bool success = true;
            saveCancellationReason = ScanToPDF.Plugin.SaveCancellationReason.None;
            string errorMsg;
            // Validation runs here only when it has not already passed. A failure shows the error
            // and cancels the save.
            if (!this.preferencesValidated && !this.ValidatePreferences(this.scanToPDFInstance, pdfPreferences, out errorMsg)) {
                // An empty message shows no box, but the save is still cancelled.
                if (!string.IsNullOrEmpty(errorMsg)) {
                    this.scanToPDFInstance.ScanToPDFUI.MessageBox(ScanToPDF.Plugin.MessageBoxType.Error, errorMsg, null);
                }
                saveCancellationReason = ScanToPDF.Plugin.SaveCancellationReason.InvalidPreferences;
                return false;
            }
            // One progress step per page plus three for the steps after the pages; a 10 page
            // document gives 13.
            int maxProgress = outputDocument.Count + 3;
            // Becomes true only after the file has been written, so every early exit and every
            // failed save returns false.
            bool operationCompleted = false;
            // The progress display is opened before any plugin gets a chance to cancel.
            this.scanToPDFInstance.TriggerPlugInEvent("PDFProgressEvent", this.PDFProgressEvent, null, 
                            new PDFProgressEventArgs(this.scanToPDFInstance, PDFProgressEventArgs.ActionType.StepProgressShow, string.Empty, 0, maxProgress, 1, 0),
                            EventTriggerId.PDFBuildProgress);
            // Plugins can veto the build at its start; a cancel here returns false with the
            // cancellation reason left at None.
            DocumentOperationEventArgs evArgs = new DocumentOperationEventArgs(this.scanToPDFInstance, outputDocument, 0);
            scanToPDFInstance.TriggerSpecificPlugInEvent("plugInDocumentOperation", evArgs, EventTriggerId.DocumentStartBuild);
            // The progress display opened above is not disposed on this early return.
            if (evArgs.Cancel) {
                return false;
            }
            // Turned false only when the user declines the PDF/A warning below, which skips the
            // whole build and save block.
            bool flushPages = true;

            // Appending applies only when the output file already exists and the choice is not
            // OverWrite; otherwise a new document replaces it.
            bool outputFileExists = System.IO.File.Exists(outputDocument.OutputFilePath);
            if (outputFileExists && outputDocument.AppendChoice != AppendChoice.OverWrite) {
                // If new pages are being added to the end of an existing document then read that
                // existing document here and enumerate the number of pages in it. Then append (add)
                // new pages onto the end of that document.
                if (this.outputPDFDoc == null) {
                    // A document already opened by CreateAppendDoc is reused; otherwise the
                    // existing file is opened here, and a failed open leaves outputPDFDoc null,
                    // which skips the build block.
                    this.outputPDFDoc = this.AppendPDFDocument(outputDocument);
                }
                // Marks the document as appended for anything that reads the IO status later.
                outputDocument.OutputIOStatus = OutputIOStatus.Append;
                // PDF/A output on top of a file that was not produced by this program needs the
                // user's consent.
                if (this.ActivePDFPreferences.UsePDFAFormat && !this.CreatedByScanToPDF) {
                    // ASSERTION: User has requested PDF/A output, but input file was not created by ScanToPDF nor with compatible settings
                    // ASSERTION: User has requested to append pages
                    // ASSERTION: PDF/A flag is switched off in saved document metadata
                    string warningMessage = scanToPDFInstance.Localiser.ResourceString("Warning.CannotPDFAOnExternalPDFFiles", scanToPDFInstance.VallatorProductName);
                    // A result above zero lets the build continue; any other answer writes
                    // nothing.
                    flushPages = (scanToPDFInstance.ScanToPDFUI.MessageBoxQuestion(MessageBoxType.Warning, warningMessage, null, MessageBoxButtonType.YesNo, true) > 0);
                }
                // The insertion page is normalised for the insertion loop below.
                if (outputDocument.AppendChoice == AppendChoice.InsertAfterPage) {
                    // A negative insertion page turns into a plain append at the end.
                    if (outputDocument.InsertionPageNumber < 0) {
                        outputDocument.AppendChoice = AppendChoice.InsertAtEnd;
                    }
                    else if (this.outputPDFDoc != null && outputDocument.InsertionPageNumber > outputPDFDoc.Pages.Count) {
                        // An insertion page past the end is clamped: inserting after page 9 of a 5
                        // page file becomes after page 5.
                        outputDocument.InsertionPageNumber = outputPDFDoc.Pages.Count;
                    }
                }
            }
            else {
                // If the document is not being appended then a new document is created and
                // possitioning options (start/end) will have no effect.
                this.outputPDFDoc = this.CreatePDFDocument();
                // No need to remove any existing file at this stage, PDF .Save action will overwrite
                // existing file as necessary.
                outputDocument.OutputIOStatus = (outputFileExists ? OutputIOStatus.Overwrite : OutputIOStatus.Create);
                // A new document has no existing pages to position against, so every page goes to
                // the end.
                outputDocument.AppendChoice = AppendChoice.InsertAtEnd;
            }

            // we are ready to build our document
            if (this.outputPDFDoc != null && flushPages) {
                // The serial number and PDF version are applied to both new and appended
                // documents.
                this.outputPDFDoc.SerialNumber = "YOUR-PDF4NET-SERIAL-NUMBER";
                this.outputPDFDoc.PDFVersion = this.TranslatePDFVersion(this.ActivePDFPreferences.pdfVersion);
                // Collects temporary re-encoded image files so they can be deleted after each page
                // is drawn.
                List<string> temporaryFilePathList = new List<string>();

                // Translated once and reused for the demo stamp, PDF/A, the security decision and
                // the final save.
                PDF4NET.PDFDocumentSaveFormat savingFormat = TranslatePDFDocumentSaveFormat(this.ActivePDFPreferences.PDFDocumentSaveFormat);

                // Starts at -1 so the first included page raises it to 0, which is then the
                // zero-based offset used when inserting pages.
                int progressValue = -1;
                int progressMax = -1;
                // Counts included pages only; skipped pages never advance it.
                int pageNumber = 0;
                // Each page either takes plugin-supplied content or is built from its image file;
                // pages that have neither are skipped.
                foreach (ScanToPDFPage page in outputDocument) {
                    // True when a plugin supplied the whole page, which suppresses resizing and
                    // image drawing for it.
                    bool flushPage = false;
                    // OCR text is placed by default; plugin-supplied content can turn it off
                    // through AllowOCRContent.
                    bool flushOCR = true;
                    if (page == null) {
                        if (scanToPDFInstance.TraceSwitch.TraceError) {
                            this.scanToPDFInstance.WriteLine("Skip page (null)");
                        }
                        continue;
                    }
                    // Clears the page object from any earlier build so it is never added to a
                    // second document.
                    page.PDFPage = null;
                    // Excluded pages are skipped before any plugin is asked for content.
                    if (!page.IncludeInOutputDocument) {
                        if (scanToPDFInstance.TraceSwitch.TraceError) {
                            this.scanToPDFInstance.WriteLine("Skip page (!IncludeInOutputDocument)");
                        }
                        continue;
                    }
                    // Plugins may supply the finished page content, image scaling and positioning
                    // for this page.
                    GetPageMetricsAndContentEventArgs rs = new GetPageMetricsAndContentEventArgs(this.scanToPDFInstance, outputDocument, page);
                    // The page settings below are read only when this call returns true.
                    if (this.scanToPDFInstance.TriggerSpecificPlugInEvent("getPageMetricsAndContentEventArgs", rs,
                                                    EventTriggerId.DocumentGetPageMetricsAndContent)) {
                        if (rs.Cancel) {
                            if (scanToPDFInstance.TraceSwitch.TraceError) {
                                this.scanToPDFInstance.WriteLine("Skip page (DocumentGetPageContent returned Cancelled)");
                            }
                            continue;
                        }
                        // The resize factor is clamped between 0.01 and 1: 1.5 becomes 1 and 0.005
                        // becomes 0.01.
                        if (rs.ImageResizingFactor > 1) {
                            rs.ImageResizingFactor = 1;
                        }
                        if (rs.ImageResizingFactor < .01) {
                            rs.ImageResizingFactor = .01f;
                        }
                        // Copied to the page so that image drawing and PlaceToken use the same
                        // scale.
                        page.ImageResizingFactor = rs.ImageResizingFactor;
                        page.ImagePositioningMode = rs.ImagePositioningMode;
                        if (rs.Value != null) {
                            try {
                                // Content that is not a PDF page makes the cast throw; the error
                                // is traced and the page falls back to its existing file below.
                                page.PDFPage = (PDFPage)rs.Value;
                                flushPage = true;
                                flushOCR = rs.AllowOCRContent;
                                // Only exact 90, 180 and 270 degree angles change the page
                                // rotation; any other angle leaves it unchanged.
                                if (page.RotationAngleSinceCapture != 0.0){
                                    if (page.RotationAngleSinceCapture == 180){
                                        page.PDFPage.Rotation = PDFRotationMode.Rotate180Degrees;
                                    } else if (page.RotationAngleSinceCapture == 90){
                                        page.PDFPage.Rotation = PDFRotationMode.Rotate90Degrees;
                                    } else if (page.RotationAngleSinceCapture == 270){
                                        page.PDFPage.Rotation = PDFRotationMode.Rotate270Degrees;
                                    }
                                }
                            } catch (Exception ex) {
                                if (scanToPDFInstance.TraceSwitch.TraceError) {
                                    this.scanToPDFInstance.WriteLine(string.Format("Exception raised in DocumentGetPageContent\n{0})", ex.Message));
                                }
                            }
                        }
                    }
                    // Without plugin content a page needs its own image file, and a page with
                    // neither is skipped.
                    if (page.PDFPage == null) {
                        // Skipped pages do not advance the counters, so page numbers stay
                        // consecutive.
                        if (!page.HasExistingFile) {
                            if (scanToPDFInstance.TraceSwitch.TraceError) {
                                this.scanToPDFInstance.WriteLine("Skip page (!HasExistingFile)");
                            }
                            continue;
                        }
                        // A blank page is created here and gets its size and image later in this
                        // iteration.
                        page.PDFPage = new PDFPage();
                        flushPage = false;
                    }

                    // Increments pointers.
                    progressValue++;
                    // One-based number of the page among the included pages, stored on the page
                    // for later use.
                    pageNumber++;
                    // Page numbers are stored only for pages that reach this point.
                    page.IncludedPageNumberId = pageNumber;

                    // Pages go to the end for a new document and for a plain append.
                    if (outputDocument.AppendChoice == AppendChoice.InsertAtEnd ||
                                    outputDocument.AppendChoice == AppendChoice.OverWrite) {
                        // Add new page to end of document.
                        if (scanToPDFInstance.TraceSwitch.TraceVerbose) {
                            this.scanToPDFInstance.WriteLine("pdfDoc.Pages.Add(page)");
                        }
                        // progressMax then holds the document's total page count, including pages
                        // already in an appended file.
                        this.outputPDFDoc.Pages.Add(page.PDFPage);
                        // Appending at the end of a 4 page file gives 5 for the first new page, so
                        // FirstPageOnly stamps are skipped on it.
                        progressMax = this.outputPDFDoc.Pages.Count;

                    } else if (outputDocument.AppendChoice == AppendChoice.InsertAtStart) {
                        // Insert new page to start of document.
                        if (scanToPDFInstance.TraceSwitch.TraceVerbose) {
                            this.scanToPDFInstance.WriteLine(string.Format("pdfDoc.Pages.Insert({0},page)", outputDocument.InsertionPageNumber + progressValue));
                        }
                        // Inserting at progressValue keeps the new pages in order at the front:
                        // the first at index 0, the second at index 1, and so on.
                        this.outputPDFDoc.Pages.Insert(progressValue, page.PDFPage);
                        // For the first page inserted at the start this is 1, which lets
                        // FirstPageOnly stamps apply to it.
                        progressMax = progressValue + 1;
                    } else if (outputDocument.AppendChoice == AppendChoice.InsertAfterPage) {
                        if (scanToPDFInstance.TraceSwitch.TraceVerbose) {
                            this.scanToPDFInstance.WriteLine(string.Format("pdfDoc.Pages.Insert({0},page)", outputDocument.InsertionPageNumber + progressValue));
                        }
                        // Pages inserted after page 3 go to indexes 3, 4, 5 in turn, keeping their
                        // order.
                        this.outputPDFDoc.Pages.Insert(outputDocument.InsertionPageNumber + progressValue, page.PDFPage);
                        // Gives 3 for the first page inserted after page 3; FirstPageOnly stamps
                        // apply only when this is 1 or less.
                        progressMax = outputDocument.InsertionPageNumber + progressValue;
                    }

                    if (page.PDFPage == null) {
                        if (scanToPDFInstance.TraceSwitch.TraceError) {
                            this.scanToPDFInstance.WriteLine("Error: newPage is null");
                        }
                    } else {
                        // Size comes from the page metrics only for pages built from an image
                        // file; plugin-supplied pages keep their own size.
                        if (!flushPage) {
                            // Set page format based on orientation
                            SetPDFPageSize(page);
                        }

                        // When embedInfo is set, the production text and its link area are added
                        // to every page.
                        if (this.ActivePDFPreferences.embedInfo) {
                            PlaceHText(page.PDFPage, ProductionStamp, ProductionURLLink, true, this.ActivePDFPreferences.UsePDFAFormat);
                        }

                        // Draws the image file onto pages that were not supplied by a plugin.
                        if (!flushPage) {
                            // The defaults place the image over the whole page unless resizing
                            // changes them below.
                            double x = 0.0;
                            double y = 0.0;
                            double cx = page.PDFPage.Width;
                            double cy = page.PDFPage.Height;
                            // Set when the stream could not be used, so the image is then drawn
                            // directly from its file path.
                            bool altMethod = false;
                            try {
                                // Add an Image to the page.
                                string tempPath = page.FilePath;
                                // When the favoured output format differs from the temporary
                                // storage format, the image is first re-encoded into a temporary
                                // file in that format.
                                if (page.FavouredImageFormat != page.FavouredTemporaryImageFormat) {
                                    // Temporary images go to the configured folder, or to the
                                    // system temp folder when none is configured.
                                    string tempPathFolder = ScanToPDFPage.TemporaryFilesPath;
                                    try {
                                        // An empty folder setting uses GetTempFileName, which
                                        // creates an empty file; otherwise a random name inside
                                        // the configured folder is used.
                                        tempPath = string.IsNullOrEmpty(tempPathFolder) ? System.IO.Path.GetTempFileName() :
                                                                System.IO.Path.Combine(tempPathFolder, System.IO.Path.GetRandomFileName());
                                    } catch (System.IO.IOException ex) {
                                        tempPath = null;
                                        if (ScanToPDFCore.StaticTraceSwitch.TraceError) {
                                            ScanToPDFCore.StaticWriteLine(string.Format("Exception getting temp file name: {0}\n{1}", ex.Message, ex.StackTrace));
                                        }
                                    }
                                    // A failed re-encode clears tempPath, so the original file is
                                    // drawn instead.
                                    if (tempPath != null) {
                                        // Only files written successfully are recorded for later
                                        // deletion.
                                        if (page.FlushFile(tempPath, page.FavouredImageFormat)) {
                                            temporaryFilePathList.Add(tempPath);
                                        }
                                        else {
                                            tempPath = null;
                                        }
                                    }
                                }
                                // The stream opens the re-encoded file when one exists, or the
                                // page's own file otherwise; an error here falls to the outer
                                // catch and the direct-path fallback.
                                using (FileStream stream = new System.IO.FileStream(
                                                tempPath ?? page.FilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read)) {
                                    if (stream != null) {
                                        PDFColorImageMask mask = null;
                                        // Builds a colour-key mask that makes a range of colours
                                        // transparent.
                                        if (this.UseColorTransparency) {
                                            try {
                                                // Monochrome pages can only key out pure white (1)
                                                // or pure black (0). White is checked first, so a
                                                // range from black to white keys white, and any
                                                // other colours give no mask.
                                                if (page.IsMonochrome) {
                                                    // -1 means no mask; it stays so when neither end of
                                                    // the range is white or black.
                                                    int d = -1;
                                                    // Colours are compared by ARGB value, so only exact
                                                    // white matches.
                                                    if (this.TransparencyColorStart.ToArgb() == Color.White.ToArgb() || 
                                                                    this.TransparencyColorEnd.ToArgb() == Color.White.ToArgb()) {
                                                        d = 1;
                                                    }
                                                    else if (this.TransparencyColorStart.ToArgb() == Color.Black.ToArgb() || 
                                                                    this.TransparencyColorEnd.ToArgb() == Color.Black.ToArgb()) {
                                                        d = 0;
                                                    }
                                                    if (d != -1) {
                                                        mask = new PDFColorImageMask(new PDFGrayColor((double)d), new PDFGrayColor((double)d));
                                                    }
                                                }
                                                else {
                                                    // Colour pages key out the RGB range from
                                                    // TransparencyColorStart to TransparencyColorEnd.
                                                    mask = new PDFColorImageMask(new PDFRgbColor(this.TransparencyColorStart), new PDFRgbColor(this.TransparencyColorEnd));
                                                }
                                            } catch (Exception ex) {
                                                if (scanToPDFInstance.TraceSwitch.TraceVerbose) {
                                                    this.scanToPDFInstance.WriteLine(string.Format("Exception creating color mask: {0}", ex.Message));
                                                }
                                            }
                                        }
                                        // Shrinks the image and places it inside the page. On a
                                        // 612 x 792 point page with factor 0.5 the image is 306 x
                                        // 396; Centered then gives x = 153 and y = 198, while
                                        // BottomRight gives 306 and 396.
                                        if (page.ImageResizingFactor != 1.0) {
                                            // The shrunken size is a fraction of the page, not of
                                            // the image's own pixels.
                                            double newWidth = page.PDFPage.Width * (double)page.ImageResizingFactor;
                                            double newHeight = page.PDFPage.Height * (double)page.ImageResizingFactor;
                                            double unallocatedWidth = page.PDFPage.Width - newWidth;
                                            double unallocatedHeight = page.PDFPage.Height - newHeight;
                                            // TopLeft and any unmatched mode keep x and y at 0.
                                            switch (page.ImagePositioningMode) {
                                                case ScanToPDF.Plugin.ImagePositioningMode.TopRight:
                                                x = unallocatedWidth;
                                                break;

                                                case ScanToPDF.Plugin.ImagePositioningMode.BottomLeft:
                                                y = unallocatedHeight;
                                                break;

                                                case ScanToPDF.Plugin.ImagePositioningMode.BottomRight:
                                                x = unallocatedWidth;
                                                y = unallocatedHeight;
                                                break;

                                                case ScanToPDF.Plugin.ImagePositioningMode.Centered:
                                                x = (unallocatedWidth / 2.0);
                                                y = (unallocatedHeight / 2.0);
                                                break;

                                                default:
                                                // ImagePositioningMode.TopLeft
                                                break;
                                            }
                                            // The drawn size replaces the full page size only when
                                            // resizing applies.
                                            cx = newWidth;
                                            cy = newHeight;
                                        }
                                        // Records the final placement on the page before drawing.
                                        page.SetImagePositioning(x, y, cx, cy);
                                        if (mask != null) {
                                            // a masked image can only be inserted this way
                                            PDF4NET.Graphics.Shapes.PDFImage pdfImage = new PDF4NET.Graphics.Shapes.PDFImage(stream);
                                            // The mask is attached to a library image object built
                                            // from the stream.
                                            pdfImage.Mask = mask;
                                            page.PDFPage.Canvas.DrawImage(pdfImage, x, y, cx, cy, 0.0);
                                        }
                                        else {
                                            // Without a mask the stream is drawn directly at the
                                            // computed position and size.
                                            page.PDFPage.Canvas.DrawImage(stream, x, y, cx, cy, 0.0);
                                        }
                                    }
                                    else {
                                        if (scanToPDFInstance.TraceSwitch.TraceError) {
                                            this.scanToPDFInstance.WriteLine(string.Format(
                                                                                            "Error accessing file stream {0}\nStream is null."
                                                                                            , page.FilePath));
                                        }
                                        altMethod = true;
                                    }
                                }
                            } catch (Exception ex) {
                                if (scanToPDFInstance.TraceSwitch.TraceError) {
                                    this.scanToPDFInstance.WriteLine(string.Format("Exception accessing file stream {0}\n{1}", page.FilePath, ex));
                                }
                                altMethod = true;
                            }
                            finally {
                                // Delete any files generated as a result of a cross-conversion from original; we no longer need this at this point.
                                if (temporaryFilePathList != null && temporaryFilePathList.Count > 0) {
                                    foreach (string temporaryFile in temporaryFilePathList) {
                                        GlobalHelper.DeleteFile(temporaryFile);
                                    }
                                }
                            }
                            // The fallback draws from the original file path at the same position;
                            // a failure here is ignored and the page stays blank.
                            if (altMethod) {
                                try {
                                    // Uses page.FilePath even when a re-encoded copy existed,
                                    // since those copies have just been deleted.
                                    page.PDFPage.Canvas.DrawImage(page.FilePath, x, y, cx, cy, 0.0);
                                } catch {
                                }
                            }
                        }

                        // Stamping plugins return a list of stamps for this page; progressMax lets
                        // them know where the page sits.
                        PDFStampingEventArgs psr = new PDFStampingEventArgs(this.scanToPDFInstance, outputDocument, page, outputDocument.OutputFilePath, progressMax);
                        // Stamps are drawn only when the event call returns true and the plugin
                        // neither cancelled nor left the list null.
                        if (scanToPDFInstance.TriggerPlugInEvent("PDFStampingEvent", this.PDFStampingEvent, null, psr, EventTriggerId.PDFStamping)) {
                            // Null entries in the list are skipped one by one.
                            if (!psr.Cancel && psr.PDFStamps != null) {
                                foreach (IPDFStamp pdfStamp in psr.PDFStamps) {
                                    if (pdfStamp != null) {
                                        bool doStamp = true;
                                        // A stamp with a condition is drawn only when the
                                        // condition parses and evaluates true, in the context of
                                        // this document and page.
                                        if (!string.IsNullOrEmpty(pdfStamp.Condition)) {
                                            ExpressionParser conditionalParser = scanToPDFInstance.GetExpressionParser(pdfStamp.Condition);
                                            conditionalParser.ContextualDocument = outputDocument;
                                            conditionalParser.ContextualPage = page;
                                            bool conditionIsSatisfied = false;
                                            // If the condition cannot be parsed, doStamp stays
                                            // true and the stamp is still drawn.
                                            if (conditionalParser.TryParseCondition(out conditionIsSatisfied)) {
                                                doStamp = conditionIsSatisfied;
                                            }
                                        }
                                        // FirstPageOnly stamps are dropped whenever progressMax is
                                        // above 1, which depends on the insertion mode as traced
                                        // at the insertion branches.
                                        if (pdfStamp.FirstPageOnly && progressMax > 1) {
                                            doStamp = false;
                                        }
                                        if (doStamp) {
                                            pdfStamp.DrawOnPDFPage(scanToPDFInstance, this, page, psr);
                                        }
                                    }
                                }
                            }
                        }

                        // The demo stamp is drawn after plugin stamps, so it lies on top of them.
                        if (this.StampProduct) {
                            WriteProductDemoStamp(page.PDFPage, Color.Red, savingFormat);
                        }
                        // OCR text goes in last, after the image and stamps; progressValue is
                        // passed as the page's index.
                        if (flushOCR) {
                            PlaceSearchableText(page, progressValue);
                        }
                        // Progress is reported once per included page, using the zero-based
                        // counter.
                        scanToPDFInstance.TriggerPlugInEvent("PDFProgressEvent", this.PDFProgressEvent, null,
                                        new PDFProgressEventArgs(this.scanToPDFInstance, PDFProgressEventArgs.ActionType.StepProgressUpdate, "StatusBar.DocumentBuild", 0, maxProgress, 1, progressValue),
                                        EventTriggerId.PDFBuildProgress); // TRIGGER EVENT
                    }
                }

                // Step for the PDF/A stage, taken whether or not PDF/A applies.
                progressValue++;

                // Add the PDF/A output intent and metadata if the document requires that format
                if (this.CreatedByScanToPDF && this.ActivePDFPreferences.UsePDFAFormat) {
                    // Output intents and metadata are added only when PDF/A is requested and the
                    // document is new or an appended file that this program produced.
                    MakePDFA(this.outputPDFDoc, savingFormat);
                }
                // Step for the bookmarking stage.
                progressValue++;
                
                // Handle Bookmarking
                if (this.PDFBookmarkingEvent != null) {
                    // Bookmarking runs only when a handler is attached: one tree-creation event,
                    // one event per page with an existing file, then one runout event.
                    BookmarkingEventArgs bookmarkingRootArgs = new BookmarkingEventArgs(scanToPDFInstance, outputDocument, this);
                    // A cancel from the tree-creation event skips all page events and the runout.
                    scanToPDFInstance.TriggerPlugInEvent("PDFBookmarkingEvent", this.PDFBookmarkingEvent, null, bookmarkingRootArgs, EventTriggerId.PDFBookmarkTreeCreation);
                    if (!bookmarkingRootArgs.Cancel) {
                        // Pages without an existing file, including plugin-supplied ones, get no
                        // bookmark event.
                        foreach (ScanToPDFPage page in outputDocument) {
                            if (page != null && page.HasExistingFile) {
                                // Processes the bookmarking for each page
                                if (scanToPDFInstance.TraceSwitch.TraceVerbose) {
                                    scanToPDFInstance.WriteLine(string.Format("BookmarkProcess: {0}", EventTriggerId.PDFBookmarkPage));
                                }
                                // Each page event receives pageNumber, which here holds the count
                                // of included pages and drops by one for every page removed below.
                                BookmarkingEventArgs bookmarkingPageArgs = new BookmarkingEventArgs(scanToPDFInstance, outputDocument, this, pageNumber, page);
                                // Handlers may exclude the page during this event; the check below
                                // reacts to that.
                                scanToPDFInstance.TriggerPlugInEvent("PDFBookmarkingEvent", PDFBookmarkingEvent, null, bookmarkingPageArgs, EventTriggerId.PDFBookmarkPage);
                                // Special case: we need to handle marking page as not included.
                                if (bookmarkingPageArgs.Page != null && !bookmarkingPageArgs.Page.IncludeInOutputDocument && bookmarkingPageArgs.Page.PDFPage != null && this.outputPDFDoc.Pages.Contains(bookmarkingPageArgs.Page.PDFPage)) {
                                        // A page excluded during bookmarking is removed from the
                                        // finished document, provided it was added to it.
                                        this.outputPDFDoc.Pages.Remove(bookmarkingPageArgs.Page.PDFPage);
                                        // Keeps the number passed to later page events equal to
                                        // the remaining page count.
                                        pageNumber--;
                                }
                            }
                        }
                        // Close all bookmarking and notify plugins that bookmarking process has finished
                        scanToPDFInstance.TriggerPlugInEvent("PDFBookmarkingEvent", PDFBookmarkingEvent, null, bookmarkingRootArgs, EventTriggerId.PDFBookmarkTreeRunout);
                    }
                }

                // Handle MetaData: the docinfo_ global variables (e.g. from /assign), then the document's own
                IScanToPDFVariableCollection globalVars = scanToPDFInstance.GlobalVars;
                // The global docinfo variables override the preference values set at creation, but
                // only when non-empty, because SetDocInfo ignores empty strings; the document's
                // own docinfo keys in WriteMetaData override them again.
                this.SetDocInfo(this.outputPDFDoc, globalVars.ReadStringValue("docinfo_author", false), globalVars.ReadStringValue("docinfo_title", false),
                                globalVars.ReadStringValue("docinfo_subject", false), globalVars.ReadStringValue("docinfo_keywords", false));
                // Custom metadata is written only when the output document has metadata of its
                // own.
                if (outputDocument.HasMetaData) {
                    // The schema stores its properties in the document information as well.
                    WriteMetaData(this.outputPDFDoc, "http://ns.adobe.com/pdfx/1.3/", "pdfx", true, outputDocument.MetaData);
                }

                // Handle DigitalSignature
                if (this.PDFDigitalSignatureEvent != null) {
                    // Signature plugins receive the output path and the document before security
                    // is applied and before saving.
                    PDFDigitalSignatureEventArgs pdfSignatureArgs = new PDFDigitalSignatureEventArgs(scanToPDFInstance, outputDocument.OutputFilePath, this.outputPDFDoc);
                    // A cancel counts only when the event call returns true; it then aborts the
                    // whole save.
                    if (scanToPDFInstance.TriggerPlugInEvent("PDFDigitalSignatureEvent", this.PDFDigitalSignatureEvent, null, pdfSignatureArgs, EventTriggerId.PDFDigitalSignature) && pdfSignatureArgs.Cancel) {
                        // Reported so the caller can tell a signing refusal apart from input or
                        // output errors.
                        saveCancellationReason = SaveCancellationReason.CannotSignDocument;
                        scanToPDFInstance.TriggerPlugInEvent("PDFProgressEvent", this.PDFProgressEvent, null, 
                                        new PDFProgressEventArgs(this.scanToPDFInstance, PDFProgressEventArgs.ActionType.StepProgressDispose, string.Empty, 0, maxProgress, 1, progressValue),
                                        EventTriggerId.PDFBuildProgress);
                        // The unsaved document is released before returning, so a later build
                        // starts clean.
                        if (this.outputPDFDoc != null) {
                            this.outputPDFDoc.Dispose();
                            this.outputPDFDoc = null;
                        }
                        return false;
                    }
                }

                // Initiates document processing
                scanToPDFInstance.TriggerPlugInEvent("PDFProgressEvent", this.PDFProgressEvent, null, 
                                new PDFProgressEventArgs(this.scanToPDFInstance, PDFProgressEventArgs.ActionType.StepProgressUpdate, "StatusBar.DocumentBuild", 0, maxProgress, 1, progressValue),
                                EventTriggerId.PDFBuildProgress);
                // Step for the security stage, taken even when no security is applied.
                progressValue++;

                // Handle Security; cannot encrypt archiving format.
                if (this.ActivePDFPreferences.UsePDFSecurity && savingFormat == PDF4NET.PDFDocumentSaveFormat.Regular) {
                    // Encryption is applied only for the regular save format, so PDF/A and any
                    // other format are saved unencrypted.
                    this.PDFSecurity(this.outputPDFDoc);
                    scanToPDFInstance.TriggerPlugInEvent("PDFProgressEvent", this.PDFProgressEvent, null,
                                new PDFProgressEventArgs(this.scanToPDFInstance, PDFProgressEventArgs.ActionType.StepProgressUpdate, "StatusBar.DocumentBuild", 0, maxProgress, 1, progressValue),
                                EventTriggerId.PDFBuildProgress);
                }
                
                // Handle writing
                if (scanToPDFInstance.TraceSwitch.TraceInfo) {
                    // The path is traced before plugins get their last chance to cancel the write.
                    scanToPDFInstance.WriteLine(string.Format("PDF SaveToFile({0})", outputDocument.OutputFilePath));
                }
                // A cancel at DocumentStartWrite skips writing, but the document is still disposed
                // below and the method returns false.
                evArgs = new DocumentOperationEventArgs(scanToPDFInstance, outputDocument, 0);
                // The same document operation event is used here as at the start of the build,
                // with a different trigger id.
                scanToPDFInstance.TriggerSpecificPlugInEvent("plugInDocumentOperation", evArgs, EventTriggerId.DocumentStartWrite);
                // Everything below runs only when no plugin cancelled the write.
                if (!evArgs.Cancel) {
                    // The stream-based save below is the path taken in this method.
                    if (success != false) {
                        FileStream docFileStream = null;
                        Exception returnedException;
                        int attemptCount;
                        // FileMode.Create truncates an existing file. Plugins can retry or cancel
                        // each failed open inside GetDocumentFileStream.
                        docFileStream = GetDocumentFileStream(outputDocument, FileMode.Create, out attemptCount, out returnedException);
                        // The error is reported even when a later retry succeeded, since only the
                        // last failed attempt is returned.
                        if (returnedException != null) {
                            scanToPDFInstance.TriggerPlugInEvent("PDFProgressEvent", this.PDFProgressEvent, null, 
                                            new PDFProgressEventArgs(this.scanToPDFInstance, PDFProgressEventArgs.ActionType.IOError, string.Empty, 0, maxProgress, 1, progressValue,
                                                            returnedException, outputDocument.OutputFilePath, this.ActivePDFPreferences.PDFDocumentSaveFormat),
                                            EventTriggerId.PDFBuildProgressError);
                        }
                        // With no stream nothing is written and operationCompleted stays false.
                        if (docFileStream != null) {
                            try {
                                // Saving is incremental: BeginSave, one SavePage per page, then
                                // EndSave, with progress reported against the page count.
                                this.outputPDFDoc.BeginSave(docFileStream, savingFormat);
                                // The page count is read again each pass and includes pages
                                // already in an appended file.
                                for (int pageIndex = 0; pageIndex < this.outputPDFDoc.Pages.Count; pageIndex++) {
                                    this.outputPDFDoc.SavePage(pageIndex);
                                    scanToPDFInstance.TriggerPlugInEvent("PDFProgressEvent", this.PDFProgressEvent, null, 
                                                new PDFProgressEventArgs(this.scanToPDFInstance, PDFProgressEventArgs.ActionType.StepProgressUpdate, "StatusBar.DocumentWrite", 
                                                                0, this.outputPDFDoc.Pages.Count, 1, pageIndex),
                                                EventTriggerId.PDFBuildProgress);
                                }
                                // Finishes the file; only after this does the build count as
                                // completed.
                                this.outputPDFDoc.EndSave();

                                // Step for the completed write.
                                progressValue++;
                                operationCompleted = true;

                            } catch (PDFInvalidPDFAFormatException ex) {
                                // PDF/A validation failures raised during saving are reported as
                                // invalid preferences, not as input or output errors.
                                saveCancellationReason = ScanToPDF.Plugin.SaveCancellationReason.InvalidPreferences;
                                scanToPDFInstance.TriggerPlugInEvent("PDFProgressEvent", this.PDFProgressEvent, null,
                                                            new PDFProgressEventArgs(this.scanToPDFInstance, PDFProgressEventArgs.ActionType.InvalidFormat, string.Empty,
                                                            0, maxProgress, 1, progressValue, ex, outputDocument.OutputFilePath, this.ActivePDFPreferences.PDFDocumentSaveFormat),
                                                            EventTriggerId.PDFBuildProgressError);
                            } catch (Exception ex) {
                                // Any other save failure is reported as an IOError.
                                saveCancellationReason = ScanToPDF.Plugin.SaveCancellationReason.IOError;
                                scanToPDFInstance.TriggerPlugInEvent("PDFProgressEvent", this.PDFProgressEvent, null,
                                                    new PDFProgressEventArgs(this.scanToPDFInstance, PDFProgressEventArgs.ActionType.IOError, string.Empty,
                                                    0, maxProgress, 1, progressValue, ex, outputDocument.OutputFilePath, this.ActivePDFPreferences.PDFDocumentSaveFormat),
                                                    EventTriggerId.PDFBuildProgressError);
                            } finally {
                                // The stream is closed even after a failed save; a partly written
                                // file may then remain at the output path.
                                docFileStream.Close();
                            }
                        }
                        // The progress display is closed whether or not the save succeeded.
                        scanToPDFInstance.TriggerPlugInEvent("PDFProgressEvent", this.PDFProgressEvent, null,
                                        new PDFProgressEventArgs(this.scanToPDFInstance, PDFProgressEventArgs.ActionType.StepProgressDispose, string.Empty, 0, maxProgress, 1, progressValue),
                                        EventTriggerId.PDFBuildProgress);
                    }
                    else {
                        PDFDocumentSaveOptions options = new PDFDocumentSaveOptions();
                        options.SaveFormat = this.ActivePDFPreferences.UsePDFAFormat ? PDF4NET.PDFDocumentSaveFormat.PDFA1b : PDF4NET.PDFDocumentSaveFormat.Regular;
                        scanToPDFInstance.TriggerPlugInEvent("PDFProgressEvent", this.PDFProgressEvent, null,
                                        new PDFProgressEventArgs(this.scanToPDFInstance, PDFProgressEventArgs.ActionType.StepProgressUpdate, "StatusBar.DocumentWrite", 0, this.outputPDFDoc.Pages.Count, 1, 0),
                                        EventTriggerId.PDFBuildProgress);
                        try {
                            this.outputPDFDoc.Save(outputDocument.OutputFilePath, options);
                        } catch (Exception ex) {
                            saveCancellationReason = ScanToPDF.Plugin.SaveCancellationReason.IOError;
                            scanToPDFInstance.TriggerPlugInEvent("PDFProgressEvent", this.PDFProgressEvent, null,
                                            new PDFProgressEventArgs(this.scanToPDFInstance, PDFProgressEventArgs.ActionType.IOError, string.Empty, 0, maxProgress, 1, progressValue,
                                                            ex, outputDocument.OutputFilePath, this.ActivePDFPreferences.PDFDocumentSaveFormat),
                                            EventTriggerId.PDFBuildProgressError);
                        }
                        progressValue++;
                        operationCompleted = true;
                        scanToPDFInstance.TriggerPlugInEvent("PDFProgressEvent", this.PDFProgressEvent, null, 
                                        new PDFProgressEventArgs(this.scanToPDFInstance, PDFProgressEventArgs.ActionType.StepProgressDispose, string.Empty, 
                                                                    0, maxProgress, 1, progressValue),
                                        EventTriggerId.PDFBuildProgress);
                    }
                }
                // Disposed on every path that reached the build stage, so the next build opens or
                // creates a fresh document.
                if (this.outputPDFDoc != null) {
                    this.outputPDFDoc.Dispose();
                    this.outputPDFDoc = null;
                }
            }
            // True only when the file was written to the end; cancels, skipped builds and save
            // errors give false.
            return operationCompleted;
        }

        /// <summary>
        /// Opens the output path, letting plugins decide after each failure whether to try again.
        /// It returns null when they stop or no longer ask for a retry.
        /// </summary>
        private FileStream GetDocumentFileStream(ScanToPDFDocument outputDocument, FileMode mode, out int attemptCount, out Exception returnedException) {
            FileStream fs = null;
            bool repeatOperation = false;
            attemptCount = 0;
            // Loops while a plugin sets RepeatOperation, and a cancel ends the loop at once. If a
            // plugin keeps asking to repeat, the open is tried again each time.
            do {
                repeatOperation = false;
                // Cleared per attempt so that a success after retries reports no exception.
                returnedException = null;
                try {
                    attemptCount++;
                    // Other processes may still read the file while it is open, but not write to
                    // it.
                    fs = new FileStream(outputDocument.OutputFilePath, mode, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read);
                } catch (Exception ex) {
                    returnedException = ex;
                    // attemptCount tells plugins how many tries have failed so far, starting at 1.
                    DocumentOperationEventArgs evArgs = new DocumentOperationEventArgs(scanToPDFInstance, outputDocument, attemptCount, ex);
                    scanToPDFInstance.TriggerSpecificPlugInEvent("plugInDocumentOperation", evArgs, EventTriggerId.DocumentOpenStream);
                    // A cancel returns the null stream together with the last exception.
                    if (evArgs.Cancel) {
                        break;
                    }
                    // Without a repeat request the loop ends after this failure.
                    repeatOperation = evArgs.RepeatOperation;
                }
            } while (repeatOperation);
            // Null whenever the last attempt failed.
            return fs;
        }

        /// <summary>
        /// Makes an empty document and, when preferences are present, applies the document
        /// information and viewer settings.
        /// </summary>
        private PDFDocument CreatePDFDocument() {
            if (this.scanToPDFInstance.TraceSwitch.TraceVerbose) {
                scanToPDFInstance.WriteLine("CreatePDFDocument()");
            }
            GARSALIX.Components.PDF4NET.PDFDocument pdfDoc = new GARSALIX.Components.PDF4NET.PDFDocument();
            // Must be set before SetDocumentInformation, which checks it to decide whether to
            // write the Producer field.
            this.CreatedByScanToPDF = true;

            //check if there is any ActivePDFPreferences
            if (this.ActivePDFPreferences != null) {
                // Skipped when ActivePDFPreferences is null, so a document made without
                // preferences carries no information or viewer settings.
                this.SetDocumentInformation(pdfDoc);
                this.SetDocumentPreferences(pdfDoc);
            }
            return pdfDoc;
        }

        #endregion

        /// <summary>
        /// Validates the preferences if they have not already been validated and opens the existing
        /// output document so that new pages can be appended to it.
        /// </summary>
        public override bool CreateAppendDoc(ScanToPDF.ScanToPDFDocument outputDocument, PDFPreferences pdfPreferences, out ScanToPDF.Plugin.SaveCancellationReason cancellationReason) {
            // The reason stays None unless validation fails.
            cancellationReason = ScanToPDF.Plugin.SaveCancellationReason.None;
            string errorMsg;
            // Same validation gate as BuildTheDocument; preferences that passed once are not
            // checked again.
            if (!this.preferencesValidated && !this.ValidatePreferences(this.scanToPDFInstance, pdfPreferences, out errorMsg)) {
                if (!string.IsNullOrEmpty(errorMsg)) {
                    this.scanToPDFInstance.ScanToPDFUI.MessageBox(ScanToPDF.Plugin.MessageBoxType.Error, errorMsg, null);
                }
                cancellationReason = ScanToPDF.Plugin.SaveCancellationReason.InvalidPreferences;
                return false;
            }
            // Opening the file here lets BuildTheDocument reuse this document on its append path.
            this.outputPDFDoc = this.AppendPDFDocument(outputDocument);
            // False when a plugin cancelled or the file could not be opened or loaded.
            return (this.outputPDFDoc != null);
        }

        /// <summary>
        /// If a PDF document already exists then it is opened here and appended with the new
        /// pages generated by the scanning process.
        /// </summary>
        private GARSALIX.Components.PDF4NET.PDFDocument AppendPDFDocument(ScanToPDF.ScanToPDFDocument outputDocument) {
            // Opens the existing output file, trying passwords as needed, and returns the loaded
            // document or null.
            if (scanToPDFInstance.TraceSwitch.TraceVerbose) {
                scanToPDFInstance.WriteLine(string.Format("AppendPDFDocument('{0}')", outputDocument.OutputFilePath));
            }
            // The dbgbackup command-line argument must be a boolean string, since
            // Convert.ToBoolean throws a FormatException on any other text and returns false for
            // null.
            if (Convert.ToBoolean(scanToPDFInstance.CommandLineArguments["dbgbackup"])) {
                // In debug mode create a backup copy of existing file to testing pages appending; note this will create a file with a
                // constant filename, overwriting any previous same filename; its a backup which is only needed to test appending pages.
                string backupPDF = System.IO.Path.Combine(scanToPDFInstance.ApplicationFolder, "dbgbackup.pdf");
                // The backup always overwrites the same file in the application folder.
                System.IO.File.Copy(outputDocument.OutputFilePath, backupPDF, true);
                if (scanToPDFInstance.TraceSwitch.TraceVerbose) {
                    scanToPDFInstance.WriteLine(string.Format("Backing up PDF copy to ({0})", backupPDF));
                }
            }
            // Plugins can veto appending before the file is opened.
            DocumentOperationEventArgs evArgs = new DocumentOperationEventArgs(scanToPDFInstance, outputDocument, 0);
            scanToPDFInstance.TriggerSpecificPlugInEvent("plugInDocumentOperation", evArgs, EventTriggerId.DocumentStartAppend);
            // A cancel returns null, which leaves no document to build on.
            if (evArgs.Cancel) {
                return null;
            }
            GARSALIX.Components.PDF4NET.PDFDocument pdfDoc = null;
            FileStream docFileStream = null;
            Exception returnedException;
            int attemptCount;
            // FileMode.Open requires the file to exist; each failure goes through the plugin retry
            // loop.
            docFileStream = GetDocumentFileStream(outputDocument, FileMode.Open, out attemptCount, out returnedException);
            // The load error is reported only when a progress handler is attached.
            if (returnedException != null && this.PDFProgressEvent != null) {
                PDFProgressEventArgs pdfArgs = new PDFProgressEventArgs(this.scanToPDFInstance, PDFProgressEventArgs.ActionType.LoadError);
                pdfArgs.minValue = 0;
                pdfArgs.step = 1;
                pdfArgs.Exception = returnedException;
                pdfArgs.FileName = outputDocument.OutputFilePath;
                PDFProgressEvent(this, pdfArgs);
            }

            // Loading is attempted only when a stream was obtained.
            if (docFileStream != null) {
                bool retryEvent = false;
                // The same options object is reused across attempts, so a password set for one try
                // is kept for the next.
                GARSALIX.Components.PDF4NET.PDFDocumentLoadOptions options = new GARSALIX.Components.PDF4NET.PDFDocumentLoadOptions();
                Exception ex = null;
                // Each password source is tried at most once: the master password first, then the
                // user password, then one request to a plugin.
                bool tryUserPassword = false;
                bool tryMasterPassword = false;
                bool askedForPassword = false;
                // Counts load attempts and is passed to plugins with each failure.
                int loopCount = 0;
                // Repeats while a retry is pending and the last attempt failed; a successful load
                // leaves ex null and ends the loop.
                do {
                    ex = null;
                    retryEvent = false;
                    string exceptionType = null;
                    try {
                        loopCount++;
                        // Loaded from the open stream using the current options, including any
                        // password chosen so far.
                        pdfDoc = new GARSALIX.Components.PDF4NET.PDFDocument(docFileStream, options);
                        if (pdfDoc != null && pdfDoc.DocumentInformation != null) {
                            // The file counts as produced here when its Producer field contains
                            // either name, which later allows PDF/A output on append.
                            this.CreatedByScanToPDF = pdfDoc.DocumentInformation.Producer.Contains("PDF4NET") || pdfDoc.DocumentInformation.Producer.Contains("ScanToPDF");
                        }
                    } catch (GARSALIX.Components.PDF4NET.PDFInvalidPasswordException pdfEx) {
                        exceptionType = "PDFInvalidPasswordException";
                        ex = pdfEx;
                    } catch (GARSALIX.Components.PDF4NET.PDFException pdfEx) {
                        exceptionType = "PDFException";
                        ex = pdfEx;
                    } catch (GARSALIX.Components.PDF4NET.PDFParserException pdfEx) {
                        exceptionType = "PDFParserException";
                        ex = pdfEx;
                    } catch (Exception e){
                        exceptionType = "Exception";
                        ex = e;
                    }
                    // A successful load leaves exceptionType null and skips all failure handling.
                    if (!string.IsNullOrEmpty(exceptionType)) {
                        // Only parser and password exceptions lead to password attempts; other
                        // load errors go straight to the plugin event.
                        if (exceptionType == "PDFParserException" || exceptionType == "PDFInvalidPasswordException") {
                            // The master password is tried first, when one is configured.
                            if (!tryMasterPassword && !string.IsNullOrEmpty(this.ActivePDFPreferences.MasterPassword)) {
                                // Passwords are encoded as ASCII, so any non-ASCII character is
                                // sent as a question mark.
                                ASCIIEncoding Encoding = new ASCIIEncoding();
                                byte[] b = Encoding.GetBytes(this.ActivePDFPreferences.MasterPassword);
                                options.Password = b;
                                tryMasterPassword = true;
                                retryEvent = true;
                            }
                            else if (!tryUserPassword && !string.IsNullOrEmpty(this.ActivePDFPreferences.UserPassword)) {
                                // Reached only after the master password was tried or when none is
                                // configured.
                                ASCIIEncoding Encoding = new ASCIIEncoding();
                                byte[] b = Encoding.GetBytes(this.ActivePDFPreferences.UserPassword);
                                options.Password = b;
                                tryUserPassword = true;
                                retryEvent = true;
                            }
                            else {
                                // When neither configured password works, a progress plugin is
                                // asked once for a password.
                                if (!askedForPassword && this.PDFProgressEvent != null) {
                                    // Alternative interface to allow calling plugin to provide password
                                    PDFProgressEventArgs pdfArgs = new PDFProgressEventArgs(this.scanToPDFInstance, PDFProgressEventArgs.ActionType.LoadRequirePassword, outputDocument.OutputFilePath);
                                    // The plugin's password is used only when the event returns
                                    // true, is not cancelled and supplies a non-empty password.
                                    if (scanToPDFInstance.TriggerPlugInEvent("PDFProgressEvent", this.PDFProgressEvent, null, pdfArgs, EventTriggerId.PDFBuildProgress)) {
                                        if (!pdfArgs.Cancel) {
                                            if (!string.IsNullOrEmpty(pdfArgs.Password)){
                                                options.Password = new ASCIIEncoding().GetBytes(pdfArgs.Password);
                                                askedForPassword = true;
                                                retryEvent = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Every failure is also passed to document operation plugins with the
                        // attempt number.
                        DocumentOperationEventArgs loadArgs = new DocumentOperationEventArgs(scanToPDFInstance, outputDocument, loopCount, ex);
                        scanToPDFInstance.TriggerSpecificPlugInEvent("plugInDocumentOperation", loadArgs, EventTriggerId.DocumentLoad);
                        // A cancel ends the loop and leaves pdfDoc null.
                        if (loadArgs.Cancel) {
                            break;
                        }
                        // A plugin can force another attempt even after all passwords are used up.
                        if (loadArgs.RepeatOperation) {
                            retryEvent = true;
                        }
                        // The error goes to the progress handler only when no retry follows, so it
                        // is reported once, for the final failure.
                        if (!retryEvent && !string.IsNullOrEmpty(exceptionType) && ex != null && this.PDFProgressEvent != null) {
                            // Report the load error
                            PDFProgressEventArgs pdfArgs = new PDFProgressEventArgs(this.scanToPDFInstance, PDFProgressEventArgs.ActionType.IOError);
                            pdfArgs.minValue = 0;
                            pdfArgs.step = 1;
                            pdfArgs.Exception = ex;
                            pdfArgs.FileName = outputDocument.OutputFilePath;
                            PDFProgressEvent(this, pdfArgs);
                        }
                    }
                } while (retryEvent && ex != null);
                // The stream is released once loading has finished or been given up.
                docFileStream.Dispose();
                docFileStream = null;
            }
            // Only a successfully loaded document gets the current viewer settings; its existing
            // information fields are kept.
            if (pdfDoc != null) {
                if (this.scanToPDFInstance.TraceSwitch.TraceVerbose) {
                    if (pdfDoc.Pages != null) {
                        scanToPDFInstance.WriteLine(string.Format("Existing pages={0} ({1})", pdfDoc.Pages.Count, pdfDoc.ID));
                    } else {
                        scanToPDFInstance.WriteLine("No existing pages founds");
                    }
                }
                // added to make sure to reteive and set current settings
                this.SetDocumentPreferences(pdfDoc);
            }

            // Null when the load was cancelled or failed on every attempt.
            return pdfDoc;
        }

        /// <summary>
        /// Applies the page's metric size in points to its PDF page; pages without a PDF page are
        /// ignored.
        /// </summary>
        private void SetPDFPageSize(ScanToPDFPage page) {
            if (page != null && page.PDFPage != null) {
                // Width and height come from the page's stored point sizes, which already reflect
                // its orientation.
                page.PDFPage.Width = page.PageWidthInPoints;
                page.PDFPage.Height = page.PageHeightInPoints;
                if (this.scanToPDFInstance.TraceSwitch.TraceInfo) {
                    scanToPDFInstance.WriteLine(string.Format("SetPDFPageSize({0},{1})", page.PDFPage.Width, page.PDFPage.Height));
                }
            }
        }

        /// <summary>
        /// Replaces any existing document information with a new object, then fills it from the
        /// preferences.
        /// </summary>
        private void SetDocumentInformation(PDF4NET.PDFDocument pdfDoc) {
            if (this.scanToPDFInstance.TraceSwitch.TraceVerbose) {
                scanToPDFInstance.WriteLine("SetDocumentInformation()");
            }
            // Replaced, not merged, so values from earlier calls do not survive.
            pdfDoc.DocumentInformation = new PDF4NET.PDFDocumentInformation();
            // if we created it above then we want to label it as such
            if (this.CreatedByScanToPDF) {
                // The Producer field is written only for documents created here; AppendPDFDocument
                // later reads this field to recognise such files.
                pdfDoc.DocumentInformation.Producer = Creator;
            }
            // Creator is written in every case.
            pdfDoc.DocumentInformation.Creator = Creator;
            // Empty preference values are skipped by SetDocInfo, so those fields stay blank.
            this.SetDocInfo(pdfDoc, this.ActivePDFPreferences.Author, this.ActivePDFPreferences.Title,
                                    this.ActivePDFPreferences.Subject, this.ActivePDFPreferences.Keywords);
        }

        /// <summary>
        /// Sets each of the four fields only when the given value is non-empty, so passing null or
        /// an empty string leaves that field unchanged.
        /// </summary>
        private void SetDocInfo(GARSALIX.Components.PDF4NET.PDFDocument pdfDoc, string author, string title, string subject, string keywords) {
            // A document without an information object is left untouched.
            if (pdfDoc.DocumentInformation != null) {
                // Exceptions from the setters are swallowed, which can leave the fields only
                // partly updated.
                try {
                    // The checks make it possible to update a single field, as WriteMetaData does
                    // by passing nulls for the others.
                    if (!string.IsNullOrEmpty(author)) {
                        pdfDoc.DocumentInformation.Author = author;
                    }
                    if (!string.IsNullOrEmpty(title)) {
                        pdfDoc.DocumentInformation.Title = title;
                    }
                    if (!string.IsNullOrEmpty(subject)) {
                        pdfDoc.DocumentInformation.Subject = subject;
                    }
                    if (!string.IsNullOrEmpty(keywords)) {
                        pdfDoc.DocumentInformation.Keywords = keywords;
                    }
                } catch {
                }
            }
        }

        /// <summary>
        /// Applies page layout, display mode and viewer options from the active preferences,
        /// replacing any viewer preferences already in the document.
        /// </summary>
        private void SetDocumentPreferences(PDF4NET.PDFDocument pdfDoc) {
            if (this.scanToPDFInstance.TraceSwitch.TraceVerbose) {
                scanToPDFInstance.WriteLine("SetDocumentPreferences()");
            }
            // Both translations are plain casts between matching enums.
            pdfDoc.PageLayout = this.TranslatePDFPageLayout(this.ActivePDFPreferences.pageLayout);
            pdfDoc.DisplayMode = this.TranslatePDFDisplayMode(this.ActivePDFPreferences.displayMode);
            // A failure while setting viewer options is ignored, leaving them partly applied.
            try {
                // A fresh object, so options from an appended file are not carried over.
                pdfDoc.ViewerPreferences = new GARSALIX.Components.PDF4NET.PDFViewerPreferences();
                pdfDoc.ViewerPreferences.FitWindow = this.ActivePDFPreferences.fitWindow;
                pdfDoc.ViewerPreferences.CenterWindow = this.ActivePDFPreferences.centerWindow;
                pdfDoc.ViewerPreferences.HideMenubar = this.ActivePDFPreferences.hideMenubar;
                pdfDoc.ViewerPreferences.HideToolbar = this.ActivePDFPreferences.hideToolbar;
                pdfDoc.ViewerPreferences.HideWindowUI = this.ActivePDFPreferences.hideWindowUI;
                pdfDoc.ViewerPreferences.DisplayDocTitle = this.ActivePDFPreferences.displayDocTitle;
            } catch {
            }
        }

        /// <summary>
        /// Draws the demonstration watermark: small text and link areas along the top and right
        /// edges, and large diagonal text through the centre of the page.
        /// </summary>
        private void WriteProductDemoStamp(PDF4NET.PDFPage pdfPage, Color sColor, PDF4NET.PDFDocumentSaveFormat pdfDocumentSaveFormat) {
            // Fonts are embedded for every save format whose numeric value is not 0, which
            // includes the PDF/A formats.
            bool embedFonts = ((int)pdfDocumentSaveFormat != 0);
            // Font size follows the page diagonal: a 612 x 792 point page has a diagonal of about
            // 1000.9, giving a font of about 50 points.
            float diagonal = (float)Math.Sqrt((pdfPage.Height * pdfPage.Height) + (pdfPage.Width * pdfPage.Width));
            float fontSize = diagonal / 20.0f;
            PDFFontBase fontBase = GetFontBase("Helvetica", fontSize, embedFonts);
            // The small font is a fortieth of the page width, 15.3 points on a 612 point wide
            // page.
            PDFFontBase fontSmall = GetFontBase("Helvetica", (float)(pdfPage.Width / 40), embedFonts);
            PDFBrush brush = new PDFBrush(new PDFRgbColor(sColor));
            float angle = 0.0f;
            // The small text is anchored by its bottom-right corner, 50 points in from the right
            // edge at the page height.
            pdfPage.Canvas.DrawText(ProductionURLStamp, fontSmall, null, brush, pdfPage.Width - 50, pdfPage.Height, angle, PDF4NET.Graphics.Shapes.TextAlign.BottomRight);
            
            // A link strip as tall as the large font spans the full page width, starting at the
            // page height minus the font size.
            DrawAreaWebLink(pdfPage, ProductionURLLink, 0, pdfPage.Height - fontBase.Size, pdfPage.Width, fontBase.Size);
            
            // Transparency is used only when fonts are not embedded, that is, for the regular
            // format; the existing note explains why.
            if (!embedFonts) {
                // pdfPage.Canvas.SetTransparency Not supported by PDFA
                pdfPage.Canvas.SetTransparency(50.0d);
            }
            // The large stamp is centred on the page and turned 45 degrees.
            pdfPage.Canvas.DrawText(ProductionStamp, fontBase, null, brush, pdfPage.Width / 2, pdfPage.Height / 2, 45f, PDF4NET.Graphics.Shapes.TextAlign.MiddleCenter);
            if (!embedFonts) {
                pdfPage.Canvas.SetTransparency(0.0d);
            }

            // The second small text is turned 270 degrees so it runs along the right edge.
            angle = 270f;
            pdfPage.Canvas.DrawText(ProductionURLStamp, fontSmall, null, brush, pdfPage.Width, pdfPage.Height - 50, angle, PDF4NET.Graphics.Shapes.TextAlign.TopRight);

            // A link strip as wide as the large font runs the full page height at the right edge.
            DrawAreaWebLink(pdfPage, ProductionURLLink, pdfPage.Width - fontBase.Size, 0, fontBase.Size, pdfPage.Height);
        }

        /// <summary>
        /// Returns either an embedded TrueType font built from a system font or a standard PDF font
        /// face, depending on embed.
        /// </summary>
        private PDFFontBase GetFontBase(string name, float fSize, bool embed) {
            GARSALIX.Components.PDF4NET.Graphics.Fonts.PDFFontBase fontBase = null;
            // Embedded fonts come from the system font of the given name.
            if (embed) {
                // A bare "*" becomes an empty name, and a trailing "*" such as in "Arial*" is
                // stripped before the system font is created.
                if (name == "*") {
                    name = string.Empty;
                }
                if (name.EndsWith("*")) {
                    name = name.Substring(0, (name.Length - 1));
                }
                // System.Drawing substitutes a default family when the name is unknown or empty,
                // so this still yields a font.
                System.Drawing.Font font = new System.Drawing.Font(name, fSize);
                if (font == null) {
                    font = new System.Drawing.Font("Helvetica", fSize);
                }
                if (font != null) {
                    // The second argument is passed as true to the library's TrueType constructor
                    // for every embedded font.
                    fontBase = new TrueTypeFont(font, true);
                    font.Dispose(); // font is cloned by TrueType font creator
                } else {
                    fontBase = new PDFFont(PDF4NET.Graphics.FontFace.Helvetica, (double)fSize);
                }
            }
            else {
                // Standard faces need no embedding and are chosen by name.
                PDF4NET.Graphics.FontFace pdfFontFace;
                // Enum.TryParse is case-sensitive, so "Helvetica" matches directly while
                // "helvetica" fails and reaches the mapping below.
                if (!Enum.TryParse<PDF4NET.Graphics.FontFace>(name, out pdfFontFace)) {
                    // Common Windows font names map to the nearest standard face; every other name
                    // ends up as Helvetica.
                    if (name == "Times New Roman") {
                        pdfFontFace = PDF4NET.Graphics.FontFace.TimesRoman;
                    } else if (name == "Courier New") {
                        pdfFontFace= PDF4NET.Graphics.FontFace.Courier;
                    } else if (name == "Arial" || name == "Arial*") {
                        pdfFontFace = PDF4NET.Graphics.FontFace.Helvetica;
                    } else {
                        pdfFontFace= PDF4NET.Graphics.FontFace.Helvetica;
                    }
                }
                // The same size value is used for both embedded and standard fonts.
                fontBase = new PDFFont(pdfFontFace, (double)fSize);
            }
            return fontBase;
        }

        /// <summary>
        /// Adds the production text and its link area to a page; BuildTheDocument calls it with
        /// renderingMode3 set, so no brush is created.
        /// </summary>
        private void PlaceHText(PDF4NET.PDFPage pdfPage, string urlStamp, string urlLink, bool renderingMode3, bool isPDFA) {
            // The font is a four-hundredth of the page width, about 1.5 points on a 612 point
            // page, and is embedded only for PDF/A.
            PDFFontBase fontBase = this.GetFontBase("helvetica", (float)(pdfPage.Width / 400), isPDFA);
            PDFBrush brush = null;
            if (!renderingMode3) {
                PDFRgbColor color = new PDFRgbColor(Color.PowderBlue);
                brush = new PDFBrush(color);
                PDFPen pen = new PDFPen(color);
            }
            // A 10 x 1 link area sits at the page origin.
            DrawAreaWebLink(pdfPage, urlLink, 0, 0, 10, 1);
            float angle = 0.0f;
            // The text is anchored by its bottom-right corner, 10 points in from the right edge at
            // the page height, with a null brush when renderingMode3 is set.
            pdfPage.Canvas.DrawText(urlLink, fontBase, null, brush, pdfPage.Width - 10, pdfPage.Height, angle, PDF4NET.Graphics.Shapes.TextAlign.BottomRight);
        }

        /// <summary>
        /// Adds a clickable area that opens url; nothing is added for PDF/A output.
        /// </summary>
        private void DrawAreaWebLink(PDF4NET.PDFPage page, string url, double left, double top, double width, double height) {
            // PDF/A output gets no link actions at all.
            if (!this.ActivePDFPreferences.UsePDFAFormat) {
                PDFURIAction action = new PDFURIAction();
                action.URI = url;
                // A transparent colour and zero border width keep the area from drawing anything
                // visible.
                PDFDeviceColor color = new GARSALIX.Components.PDF4NET.Graphics.PDFRgbColor(Color.Transparent);
                double lineWidth = 0.0;
                // The action is attached to the annotation after CreateLinkAnnotation has added it
                // to the page.
                CreateLinkAnnotation(page, left, top, width, height, color, lineWidth).Action = action;
            }
        }

        /// <summary>
        /// Draws OCR tokens onto the page as searchable text. Relative tokens are drawn inside a
        /// rotation that undoes the page's capture rotation, and tokens with absolute coordinates
        /// are drawn afterwards in plain page coordinates.
        /// </summary>
        private void PlaceSearchableText(ScanToPDFPage page, int pageIndex) {
            // Nothing happens unless the page wants embedded tokens, has some, and has a PDF page.
            if (page != null && page.EmbedTokens && page.HasTokens && page.PDFPage != null) {
                // Tokens with absolute coordinates are collected here so they can be drawn after
                // the rotation is removed.
                List<IOCRToken> deferredCoordinatesList = new List<IOCRToken>();
                // From here on canvas coordinates are in inches, matching token coordinates.
                page.PDFPage.Canvas.SetLogicalUnit(new PDFInchLogicalUnit());
                // The capture rotation decides whether relative tokens are drawn through a rotated
                // canvas.
                float angle = page.RotationAngleSinceCapture;
                // The graphic state is saved only when rotating, and restored under the same
                // condition below.
                if (angle != 0f) {
                    page.PDFPage.Canvas.SaveGraphicState();
                    double centralX = page.CenterPoint.X;
                    double centralY = page.CenterPoint.Y;
                    // Rotation is done about the page centre: move the origin there, rotate, then
                    // move it back.
                    page.PDFPage.Canvas.SetOrigin(centralX, centralY);
                    page.PDFPage.Canvas.RotateTransform(angle);
                    // After a half turn the axes keep their lengths, so the origin moves back by
                    // the same centre offsets.
                    if (angle == 180) {
                        page.PDFPage.Canvas.SetOrigin(-centralX, -centralY);
                    }
                    else {
                        // After a quarter turn the axes are exchanged, so the offsets are swapped:
                        // with a centre of (4.25, 5.5) the origin moves back by (-5.5, -4.25).
                        page.PDFPage.Canvas.SetOrigin(-centralY, -centralX);
                    }
                }

                // Counts only tokens that were drawn without error.
                int tokenCount = 0;
                // Tokens are placed in list order.
                foreach (IOCRToken ocrToken in page.OCRTokenList) {
                    if (ocrToken != null && !ocrToken.IsEndOfLineMarker) { // we dont "stamp"/print the special EOL marker
                        // Absolute tokens must not go through the rotated canvas, so they wait
                        // until it is restored.
                        if (ocrToken.AbsoluteCoordinates) {
                            deferredCoordinatesList.Add(ocrToken);
                        }
                        else {
                            // PlaceToken returns false on a drawing error, and such tokens are
                            // left out of the count.
                            if (PlaceToken(page, ocrToken)) {
                                tokenCount++;
                            }
                        }
                    }
                }
                // Reports how many relative tokens were placed.
                if (scanToPDFInstance.TraceSwitch.TraceVerbose) {
                    scanToPDFInstance.WriteLine(string.Format("OCR Text: positioned {0} word(s)", tokenCount));
                }
                // Restores the state saved before rotating, so deferred tokens and later drawing
                // use unrotated coordinates.
                if (angle != 0) {
                    page.PDFPage.Canvas.RestoreGraphicState();
                }
                // Deferred tokens are drawn after the restore and counted separately.
                if (deferredCoordinatesList.Count > 0) {
                    tokenCount = 0;
                    foreach (IOCRToken ocrToken in deferredCoordinatesList) {
                        if (PlaceToken(page, ocrToken)) {
                            tokenCount++;
                        }
                    }
                }
                // When no deferred tokens exist this reports the earlier relative count again.
                if (scanToPDFInstance.TraceSwitch.TraceVerbose) {
                    scanToPDFInstance.WriteLine(string.Format("Floating OCR Text: positioned {0} word(s)", tokenCount));
                }
            }
        }

        /// <summary>
        /// Draws one token's text into its box on the page and returns false if drawing throws.
        /// </summary>
        private bool PlaceToken(ScanToPDFPage page, ScanToPDF.Plugin.IOCRToken ocrToken) {
            // Fonts are embedded only for PDF/A output.
            bool embedFonts = this.ActivePDFPreferences.UsePDFAFormat;
            // The token's FontSize is divided by 100 to give the size passed to the font.
            PDFFontBase fontBase = GetFontBase(ocrToken.FontName, ((float)ocrToken.FontSize / 100f), embedFonts);
            
            // Shrinks the font in steps of 0.01 until the text fits the token width, for at most
            // 100 steps, a total reduction of 1.0.
            int lim = 100;
            int attempt = 0;
            // MeasureString is compared against the token's width in the same units as the
            // coordinates.
            while (fontBase.MeasureString(ocrToken.Text) > ocrToken.Coordinates.Width && attempt < lim) {
                attempt++;
                fontBase.Size -= 0.01f;
            }
            // Any drawing error is caught below, traced and turned into a false result.
            try {
                // Boxed tokens are drawn at their own coordinates and angle, with no resizing
                // adjustment.
                if (ocrToken.IsBoxed) {
                    // positioning is centered by default
                    page.PDFPage.Canvas.DrawTextBox(ocrToken.Text, fontBase, null, null, ocrToken.Coordinates.X, ocrToken.Coordinates.Y,
                                                                                     ocrToken.Coordinates.Width, ocrToken.Coordinates.Height, ocrToken.Angle);
                } else {
                    // For a half-turned page the box is given its far corner, X + Width and Y +
                    // Height, because the canvas was rotated by 180 degrees around the centre.
                    if (page.RotationAngleSinceCapture == 180f) {
                        // This path ignores ImageResizingFactor, so it assumes the image fills the
                        // page.
                        page.PDFPage.Canvas.DrawTextBox(ocrToken.Text, fontBase, null, null, ocrToken.Coordinates.X + ocrToken.Coordinates.Width, ocrToken.Coordinates.Y + ocrToken.Coordinates.Height,
                                                                                ocrToken.Coordinates.Width, ocrToken.Coordinates.Height, ocrToken.Angle, PDF4NET.Graphics.Shapes.TextAlign.MiddleCenter);
                    } else {
                        // positioning is setting the origin for box drawing using watermark drawing function

                        double x, y, cx, cy;
                        // When the image was shrunk, token boxes are scaled by the same factor and
                        // shifted by the image offset.
                        if (page.ImageResizingFactor != 1.0) {
                            // adapt for part-image fit
                            double dLeft = page.ImagePositioningLeftInPoints / PDFEngine.pointsPerInchFactor;
                            // The offsets are stored in points and converted to inches to match
                            // the token coordinates.
                            double dTop  = page.ImagePositioningTopInPoints / PDFEngine.pointsPerInchFactor;
                            // Example: X = 2 inches, factor 0.5 and a left offset of 153 points
                            // give 2 x 0.5 + 153 / 72 = 3.125 inches.
                            x = ocrToken.Coordinates.X * page.ImageResizingFactor + dLeft;
                            y = ocrToken.Coordinates.Y * page.ImageResizingFactor + dTop;
                            cx = ocrToken.Coordinates.Width * page.ImageResizingFactor;
                            cy = ocrToken.Coordinates.Height * page.ImageResizingFactor;
                        }
                        else {
                            x = ocrToken.Coordinates.X;
                            y = ocrToken.Coordinates.Y;
                            cx = ocrToken.Coordinates.Width;
                            cy = ocrToken.Coordinates.Height;
                        }
                        // A null pen and brush are passed to DrawTextBox for the token text.
                        PDFPen pdfPen = null;
                        PDFBrush pdfBrush = null;
                        // The text is centred in its box and turned by the token's angle.
                        page.PDFPage.Canvas.DrawTextBox(ocrToken.Text, fontBase, pdfPen, pdfBrush, x,
                                                                                        y,
                                                                                        cx,
                                                                                        cy,
                                                                                        ocrToken.Angle, PDF4NET.Graphics.Shapes.TextAlign.MiddleCenter);
                    }
                }
                // Reached only when drawing did not throw.
                return true;
            } catch (Exception ex) {
                // The failure is traced with the token position, and the token is not counted.
                if (scanToPDFInstance.TraceSwitch.TraceError) {
                    scanToPDFInstance.WriteLine(string.Format("Error placing text at ({0},{1})\n{2}", ocrToken.Coordinates.X, ocrToken.Coordinates.Y, ex.Message));
                }
                // False lets PlaceSearchableText leave the token out of its count.
                return false;
            }
        }

        /// <summary>
        /// Embeds the ICC colour profile resource as a PDF/A output intent and makes sure XMP
        /// metadata exists; the save format itself is applied later when the document is saved.
        /// </summary>
        private bool MakePDFA(GARSALIX.Components.PDF4NET.PDFDocument pdfDoc, GARSALIX.Components.PDF4NET.PDFDocumentSaveFormat saveFormat) {
            // retrieve the ICC profile RGB1998 resource
            byte[] newICCData = null;
            // The profile is loaded from the program's resources through the resourcer.
            if (scanToPDFInstance.TraceSwitch.TraceVerbose) {
                scanToPDFInstance.WriteLine("Loading AdobeRGB1998.icc resource");
            }
            // The resource is read as a stream and disposed after its bytes are copied out.
            using (System.IO.Stream iccStream = scanToPDFInstance.Resourcer.GetResource(ScanToPDF.Plugin.LoadExternalResourceEventArgs.ResourceTypes.Stream, "AdobeRGB1998.icc") as Stream) {
                // The byte array is sized from the stream length, and a single Read fills it.
                newICCData = new byte[iccStream.Length];
                iccStream.Read(newICCData, 0, newICCData.Length);
                if (scanToPDFInstance.TraceSwitch.TraceVerbose) {
                    scanToPDFInstance.WriteLine(string.Format("RGBICCResource: {0} bytes loaded", newICCData.Length));
                }
            }
            // Returns false without adding an output intent when no profile data was read.
            if (newICCData == null) {
                return false;
            }

            // create the color space
            PDFICCColorSpace colorSpace = new PDFICCColorSpace();
            // The raw profile bytes become the data of the output intent's colour space.
            colorSpace.ProfileData = newICCData;

            // add it to the new output intent
            PDFOutputIntent outputIntent = new PDFOutputIntent();
            // The intent is typed for PDF/A-1; its Info and condition strings are written as
            // given.
            outputIntent.Type = PDFOutputIntentType.PDFA1;
            outputIntent.Info = "sRGB IEC61966-2.1";
            outputIntent.OutputConditionIdentifier = "Custom";
            outputIntent.DestinationOutputProfile = colorSpace;

            // add the output intent to the document
            if (pdfDoc.OutputIntents == null) {
                // An output intent collection is created if the document has none, so an appended
                // file keeps any intents it already had.
                pdfDoc.OutputIntents = new PDFOutputIntentCollection();
            }
            // Adding to an existing collection means repeated calls add further intents.
            pdfDoc.OutputIntents.Add(outputIntent);

            // Existing metadata is kept; new metadata is created only when none exists.
            if (pdfDoc.Metadata == null) {
                pdfDoc.Metadata = new PDFXMPMetadata();     
            }
            // True once the intent has been added.
            return true;
        }

        /// <summary>
        /// Encrypt and set security and password
        /// Security of the PDF will be set here
        /// </summary>
        private void PDFSecurity(GARSALIX.Components.PDF4NET.PDFDocument pdfDoc) {
            // Installs a new security manager and sets permissions from the preferences;
            // encryption settings and passwords are applied only when a password is involved.
            if (this.scanToPDFInstance.TraceSwitch.TraceVerbose) {
                scanToPDFInstance.WriteLine("PDFSecurity()");
            }
            // A new manager replaces any security carried over from an appended file.
            pdfDoc.SecurityManager = new PDF4NET.Security.PDFSecurityManager();
            string password = this.ActivePDFPreferences.UserPassword;
            string masterPassword = this.ActivePDFPreferences.MasterPassword;
            // Encryption settings apply when UseSecurity is on with a user password, or whenever a
            // master password exists regardless of UseSecurity.
            if ((this.ActivePDFPreferences.UseSecurity && !string.IsNullOrEmpty(password)) || !string.IsNullOrEmpty(masterPassword)) {
                // The algorithm and key size come from the preferences through plain enum casts.
                pdfDoc.SecurityManager.EncryptionAlgorithm = this.TranslatePDFEncryptionAlgorithm(this.ActivePDFPreferences.EncryptionAlgorithm);
                pdfDoc.SecurityManager.KeySize = this.TranslatePDFEncryptionKeySize(this.ActivePDFPreferences.EncryptionKeySize);

                // Each password is set only when present; both are encoded as ASCII, so non-ASCII
                // characters become question marks.
                if (!string.IsNullOrEmpty(password)) {
                    pdfDoc.SecurityManager.UserPassword = System.Text.Encoding.ASCII.GetBytes(password);
                }
                if (!string.IsNullOrEmpty(masterPassword)) {
                    pdfDoc.SecurityManager.OwnerPassword = System.Text.Encoding.ASCII.GetBytes(masterPassword);
                }
            }
            // Permissions are set even when no password was applied above.
            pdfDoc.SecurityManager.AllowAccessibilityExtractContent = this.ActivePDFPreferences.AllowAccessibilityExtractContent;
            pdfDoc.SecurityManager.AllowAssembleDocument = this.ActivePDFPreferences.AllowAssembleDocument;
            pdfDoc.SecurityManager.AllowExtractContent = this.ActivePDFPreferences.AllowExtractContent;
            pdfDoc.SecurityManager.AllowInteractiveEdit = this.ActivePDFPreferences.AllowInteractiveEdit;
            pdfDoc.SecurityManager.AllowModifyDocument = this.ActivePDFPreferences.AllowModifyDocument;
            pdfDoc.SecurityManager.AllowPrint = this.ActivePDFPreferences.AllowPrint;
            pdfDoc.SecurityManager.FullQualityPrint = this.ActivePDFPreferences.AllowFullQualityPrint;
            // Whether metadata is encrypted also comes from the preferences.
            pdfDoc.SecurityManager.EncryptMetadata = this.ActivePDFPreferences.EncryptMetadata;
        }

        /// <summary>
        /// Write metadata information to the PDF doc derived from the given variable collection.
        /// </summary>
        private void WriteMetaData(GARSALIX.Components.PDF4NET.PDFDocument pdfDoc, string schemaName, string schemaPrefix, bool storeSchemaInDocInfo, IScanToPDFVariableCollection metaData) {
            // Writes the variables marked for metadata into the document: the four docinfo keys
            // update the document information fields, and all other keys go into one XMP schema
            // with the given name and prefix.
            if (scanToPDFInstance.TraceSwitch.TraceVerbose) {
                scanToPDFInstance.WriteLine("WriteMetaData()");
            }
            // A null or empty collection writes nothing.
            if (metaData != null && metaData.Count > 0) {
                // One schema collects every custom key from this call.
                PDFMetadataSchema dcSchema = new PDFMetadataSchema();
                dcSchema.Name = schemaName;
                dcSchema.NamespacePrefix = schemaPrefix;
                // With this flag the schema's properties are stored in the document information as
                // well.
                dcSchema.StoreSchemaInDocInfo = storeSchemaInDocInfo;
                // Set only when a custom key reaches the schema, so docinfo keys alone add no
                // schema.
                bool addedMetaData = false;
                // Variables are processed in collection order, so for duplicate keys the later
                // value wins.
                foreach (KeyValuePair<string, ScanToPDFVariable> spvar in metaData) {
                    // A variable is written only when it is marked for output metadata, its key
                    // passes IsValidMetadaKey and its value is non-empty.
                    if (spvar.Value.IncludeInOutputDocumentMetaData && this.IsValidMetadaKey(spvar.Key) && !string.IsNullOrEmpty(spvar.Value.StringValue)) {
                        if (scanToPDFInstance.TraceSwitch.TraceVerbose) {
                            scanToPDFInstance.WriteLine(string.Format("WriteMetaData {0}={1}", spvar.Key, spvar.Value.StringValue));
                        }
                        try {
                            // Key comparison ignores case, so DocInfo_Title is treated like
                            // docinfo_title.
                            if (string.Compare(spvar.Key, "docinfo_author", true) == 0) {
                                this.SetDocInfo(pdfDoc, spvar.Value.StringValue, null, null, null);
                            }
                            else if (string.Compare(spvar.Key, "docinfo_title", true) == 0) {
                                this.SetDocInfo(pdfDoc, null, spvar.Value.StringValue, null, null);
                            }
                            else if (string.Compare(spvar.Key, "docinfo_subject", true) == 0) {
                                this.SetDocInfo(pdfDoc, null, null, spvar.Value.StringValue, null);
                            }
                            else if (string.Compare(spvar.Key, "docinfo_keywords", true) == 0) {
                                this.SetDocInfo(pdfDoc, null, null, null, spvar.Value.StringValue);
                            }
                            else {
                                // An existing key is overwritten instead of added, which avoids a
                                // duplicate-key error.
                                if (dcSchema.Properties.ContainsKey(spvar.Key)) {
                                    dcSchema[spvar.Key] = spvar.Value.StringValue;
                                }
                                else {
                                    dcSchema.Properties.Add(spvar.Key, spvar.Value.StringValue);
                                }
                                // Marks that the schema now holds at least one property and must
                                // be added to the document.
                                addedMetaData = true;
                            }
                        } catch (Exception ex) {
                            if (scanToPDFInstance.TraceSwitch.TraceError) {
                                scanToPDFInstance.WriteLine(string.Format("WriteMetaData ERROR:{0}", ex.Message));
                            }
                        }
                    }
                }
                // The schema is added only when it holds at least one custom key.
                if (addedMetaData) {
                    if (pdfDoc.Metadata == null) {
                        pdfDoc.Metadata = new PDFXMPMetadata();
                    }
                    // The schema is added next to any schemas the document already carries.
                    pdfDoc.Metadata.MetadataSchemas.Add(dcSchema);
                    // Document information is created when the schema has to be stored there and
                    // none exists yet.
                    if (storeSchemaInDocInfo && pdfDoc.DocumentInformation == null) {
                        pdfDoc.DocumentInformation = new PDF4NET.PDFDocumentInformation();
                    }
                }
            }
        }

        /// <summary>
        /// Rejects null, empty and whitespace keys and the literal "%increment%" in any letter
        /// case; every other key is accepted.
        /// </summary>
        private bool IsValidMetadaKey(string key) {
            if (string.IsNullOrWhiteSpace(key)) {
                return false;
            }
            // The comparison ignores case, so "%INCREMENT%" is rejected too.
            if (string.Compare(key, "%increment%", true) == 0) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Conversion from bitmap to PDF page 
        /// </summary>
        /// <param name="bitmap">The bitmap drawn onto the page.</param>
        /// <param name="filePath">The path of the PDF file to write.</param>
        /// <param name="width">The page width in points.</param>
        /// <param name="height">The page height in points.</param>
        public static Boolean SaveBitmapAsPDFSync(System.Drawing.Bitmap bitmap, string filePath, double width, double height) {
            // Writes a one-page PDF whose page size is given in points, with the bitmap stretched
            // over the whole page; for example 612 x 792 gives a letter-size page.
            bool success = true;
            // A new document is created for each call and not disposed here.
            PDFDocument document = new PDFDocument();

            document.SerialNumber = "YOUR-PDF4NET-SERIAL-NUMBER";

            // The page is added first and then sized, so the image fills the final size.
            PDF4NET.PDFPage page = document.AddPage();
            page.Width = width;
            page.Height = height;

            // The bitmap is drawn at the origin at the full page size, whatever its own
            // proportions.
            page.Canvas.DrawImage(bitmap, 0.0, 0.0, width, height, 0.0);

            // Save writes the file at filePath, and any exception from it reaches the caller.
            document.Save(filePath);

            // Reached only when every step above completed without throwing.
            return success;
        }
    }
}
