/*
 * Records drawing calls on a PDF page or form XObject canvas as an ordered list of graphic
 * objects, and later writes them out as a content stream plus resource dictionary entries. Every
 * public Draw, Set and transform method builds a graphic and sends it through AddGraphic into
 * InsertGraphic. InsertGraphic binds the graphic to this canvas and registers its patterns, colour
 * spaces, graphic states, fonts and image objects in shared lists. The Get...Resources methods
 * read those lists to write "/Name N 0 R" entries, while SaveObject or pdf4net_symbol02 write the
 * content by asking each graphic, in list order, to write itself. Clipping and transformations are
 * tracked in isClipMode and transformCount so that restore graphics can undo them; ReleaseObject
 * drops the lists, and after that the canvas can no longer record or save.
 */
using System;
using System.IO;
using System.Collections;
using System.Security;
using System.Security.Cryptography;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Text;
using Microsoft.Win32;
using System.Resources;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;
using GARSALIX.Components.PDF4NET.Graphics.Shapes.Transparency;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;
using GARSALIX.Components.PDF4NET.Graphics.ColorSpaces;
using GARSALIX.Components.PDF4NET.Graphics.Barcodes;

namespace GARSALIX.Components.PDF4NET {
    #region PDFBasicCanvas
    /// <summary>
    /// Base drawing surface for pages and form XObjects; the order of the graphics list is the
    /// paint order, because saving walks it from index 0 upward.
    /// </summary>
    public class PDFBasicCanvas : PDFObject {
        /// <summary>
        /// When true, saving leaves out the outer q/Q pair, the origin translation and the colour
        /// space operators, so only raw content and the graphics themselves are written.
        /// </summary>
        protected bool isFieldWidget;
        /// <summary>
        /// Caller-supplied content bytes, written unchanged inside their own q/Q pair before
        /// anything else; null means no raw block.
        /// </summary>
        protected byte[] rawContent;
        /// <summary>
        /// When set, its lists add extra resource entries after the canvas's own entries in each
        /// Get...Resources method.
        /// </summary>
        private pdf4net_symbol09.pdf4net_symbol07 markedContents;
        /// <summary>
        /// Null for a page canvas; when set, Width and Height come from its agy() rather than from
        /// the owner page, and pdf4net_symbol02 reads its height and colour space.
        /// </summary>
        private pdf4net_symbol001.pdf4net_symbol00 ownerFormXObject;
        /// <summary>
        /// True from a successful SetClipRegion until ResetClipRegion or RestoreGraphicsState;
        /// while true, another SetClipRegion throws.
        /// </summary>
        protected bool isClipMode;
        /// <summary>
        /// Image objects created by InsertGraphic for images and image masks; FindImage searches
        /// the graphics list, not this one.
        /// </summary>
        protected ArrayList images;
        /// <summary>
        /// Fonts registered by CacheFont, each PDFFont instance at most once; GetFontResources
        /// turns them into font resource entries.
        /// </summary>
        protected ArrayList usedFonts;
        /// <summary>
        /// Pattern brushes: one gradient clone per gradient-filled shape, plus each distinct custom
        /// brush instance once.
        /// </summary>
        protected ArrayList patterns;
        /// <summary>
        /// Graphic state objects, kept distinct by Equals so that equal states share one object and
        /// one resource entry.
        /// </summary>
        protected ArrayList graphicStates;
        /// <summary>
        /// Colour spaces of extended pen and brush colours, each added once as judged by IndexOf.
        /// </summary>
        protected ArrayList colorSpaces;
        /// <summary>
        /// Recorded graphics in paint order; IsEmpty, the counts and the resource getters all scan
        /// this list.
        /// </summary>
        protected ArrayList graphics;
        /// <summary>
        /// Default stroke pen and fill brush; no drawing method in this class uses them, since each
        /// takes its own pen or brush.
        /// </summary>
        protected PDFPen strokePen;
        protected PDFBrush fillBrush;
        protected PDFPage ownerPage;
        /// <summary>
        /// Axis direction multipliers; the constructor sets X to +1 and Y to -1. The setters only
        /// store the value, while SetAxesDirection records a graphic instead of changing these
        /// fields.
        /// </summary>
        protected int xAxisDirection;
        protected int yAxisDirection;
        /// <summary>
        /// Absolute origin, 0,0 by default; SetOrigin and InsertOrigin record origin graphics and
        /// leave these fields alone.
        /// </summary>
        protected float absoluteXOrigin;
        protected float absoluteYOrigin;
        /// <summary>
        /// Current logical unit, points by default; SetLogicalUnit records a graphic rather than
        /// replacing this field.
        /// </summary>
        protected PDFLogicalUnitBase lub;
        /// <summary>
        /// Number of Transform calls since the last ResetTransform, so that a single restore
        /// graphic can undo all of them together.
        /// </summary>
        protected int transformCount = 0;
        /// <summary>
        /// Index of a graphic in the list, -1 until a caller sets it; this class only stores the
        /// value.
        /// </summary>
        protected int evaluationObjectIndex = -1;
        /// <summary>
        /// Like evaluationObjectIndex, -1 until set and only stored here.
        /// </summary>
        protected int pageNumberObjectIndex = -1;
        /// <summary>
        /// Empty until a caller records the current stroke colour space; fillColorspace works the
        /// same way for fills.
        /// </summary>
        protected string strokeColorspace = "";
        protected string fillColorspace = "";
        /// <summary>
        /// Stored level, 1 by default; SetTransparency does not update it but records a graphic
        /// state instead.
        /// </summary>
        protected float transparencyLevel = 1f;

        #region PDFBasicCanvas() support methods
        /// <summary>
        /// Sets the canvas defaults: an empty graphics list with room for 32 entries, white default
        /// pen and brush, points as logical unit, origin 0,0, X axis +1 and Y axis -1, empty
        /// resource lists and no raw content.
        /// </summary>
        internal PDFBasicCanvas() {
            graphics = new ArrayList(32);
            // The 99 is only the stored width of the default pen, which nothing in this class
            // strokes with.
            strokePen = new PDFPen(new PDFColor(255, 255, 255), 99f);
            fillBrush = new PDFBrush(new PDFColor(255, 255, 255));
            usedFonts = new ArrayList();
            isClipMode = false;
            // Point logical unit and a zero origin are the starting coordinate system until
            // SetLogicalUnit or SetOrigin graphics are recorded.
            lub = new PDFPointLogicalUnit();
            absoluteXOrigin = 0f;
            absoluteYOrigin = 0f;
            // A Y direction of -1 matches the content prefix, which moves the origin up by the
            // canvas height; y values then grow downward.
            xAxisDirection = 1;
            yAxisDirection = -1;
            patterns = new ArrayList();
            graphicStates = new ArrayList();
            colorSpaces = new ArrayList();
            images = new ArrayList();
            // With rawContent null and isFieldWidget false, saving writes only the standard
            // prefix, the graphics and the closing Q.
            rawContent = null;
            isFieldWidget = false;
        }

        /// <summary>
        /// Runs the default constructor first and then stores the owning form XObject, which
        /// changes where Width and Height come from and is needed by pdf4net_symbol02.
        /// </summary>
        internal PDFBasicCanvas(pdf4net_symbol001.pdf4net_symbol00 formXObjectData)
            : this() {
            this.ownerFormXObject = formXObjectData;
        }
        #endregion

        #region "isFieldWidget" property support methods
        /// <summary>
        /// Set by callers that draw into a form field widget; it changes only how saving wraps the
        /// content.
        /// </summary>
        internal bool IsFieldWidget {
            get {
                return this.isFieldWidget;
            }
            set {
                this.isFieldWidget = value;
            }
        }
        #endregion

        #region "rawContent" property support methods
        // Provides a way to set a custom raw PDF content.
        internal byte[] RawContent {
            // Returned by reference; assigning null turns the raw block off, and any other array
            // is written byte for byte inside q/Q with no checking.
            get {
                return this.rawContent;
            }
            set {
                this.rawContent = value;
            }
        }
        #endregion

        #region "markedContents" property support methods
        /// <summary>
        /// Extra resource holder read by every Get...Resources method; each of its lists may be
        /// null or empty, and both cases are skipped.
        /// </summary>
        internal pdf4net_symbol09.pdf4net_symbol07 MarkedContents {
            get {
                return this.markedContents;
            }
            set {
                this.markedContents = value;
            }
        }
        #endregion

        #region "EvaluationGraphicObject" property support methods
        // Evaluation object index variable.
        internal int EvaluationGraphicObject {
            get {
                return this.evaluationObjectIndex;
            }
            set {
                this.evaluationObjectIndex = value;
            }
        }
        #endregion

        #region "PageNumberGraphicObject" property support methods
        // Page number text index variable.
        internal int PageNumberGraphicObject {
            get {
                return this.pageNumberObjectIndex;
            }
            set {
                this.pageNumberObjectIndex = value;
            }
        }
        #endregion

        #region "StrokeColorSpace" property support methods
        // This object used to save current strokespace.
        internal string StrokeColorSpace {
            get {
                return this.strokeColorspace;
            }
            set {
                this.strokeColorspace = value;
            }
        }
        #endregion

        #region "FillColorSpace" property support methods
        // This object used to save current fillspace.
        internal string FillColorSpace {
            get {
                return this.fillColorspace;
            }
            set {
                this.fillColorspace = value;
            }
        }
        #endregion

        #region "TransparencyLevel" property support methods
        /// <summary>
        /// Only stored; nothing in this class reads it while drawing or saving.
        /// </summary>
        internal float TransparencyLevel {
            get {
                return this.transparencyLevel;
            }
            set {
                this.transparencyLevel = value;
            }
        }
        #endregion

        #region "OwnerFormXObject" property support methods
        //this object used to indicate if the canvas is a form xobject canvas
        internal pdf4net_symbol001.pdf4net_symbol00 OwnerFormXObject {
            // Read-only here: set only through the form XObject constructor and cleared by
            // ReleaseObject.
            get {
                return this.ownerFormXObject;
            }
        }
        #endregion

        #region "isClipMode" property support methods
        /// <summary>
        /// Lets callers check whether a clip is active before calling SetClipRegion, which throws
        /// if one is.
        /// </summary>
        internal bool IsClipMode {
            get {
                return this.isClipMode;
            }
        }
        #endregion

        #region "isEmpty" property support methods
        // Canvas state
        internal bool IsEmpty {
            // Counts recorded graphics only, so a canvas that has RawContent but no graphics still
            // reports empty.
            get {
                return this.graphics.Count == 0;
            }
        }
        #endregion

        #region "ImagesList" property support methods
        // Image objects
        internal ArrayList ImagesList {
            // The live list is returned, not a copy, so anything a caller adds here also affects
            // the canvas's own state.
            get {
                return this.images;
            }
        }
        #endregion

        #region "FontsList" property support methods
        // Font objects
        internal ArrayList FontsList {
            // Live list of registered fonts; GetFontResources and ReleaseObject both iterate it.
            get {
                return this.usedFonts;
            }
        }
        #endregion

        #region "PatternsList" property support methods
        /// <summary>
        /// Live pattern list; GetPatternResources casts every entry to PDFCustomBrush.
        /// </summary>
        internal ArrayList PatternsList {
            get {
                return this.patterns;
            }
        }
        #endregion

        #region "GraphicStatesList" property support methods
        /// <summary>
        /// Live graphic state list, kept free of Equals-duplicates by CacheGraphicState.
        /// </summary>
        internal ArrayList GraphicStatesList {
            get {
                return this.graphicStates;
            }
        }
        #endregion

        #region "ColorSpacesList" property support methods
        /// <summary>
        /// Live colour space list filled by CacheColorSpace.
        /// </summary>
        internal ArrayList ColorSpacesList {
            get {
                return this.colorSpaces;
            }
        }
        #endregion

        #region "ImagesCount" property support methods
        /// <summary>
        /// Counts graphics whose exact runtime type is PDFImage, so instances of subclasses are not
        /// counted; FormXObjectsCount uses "is" and does count subclasses.
        /// </summary>
        internal int ImagesCount {
            get {
                // Count image objects
                int graphicObjectCount = 0;
                for (int i = 0; i < this.graphics.Count; i++) {
                    PDFGraphic graphicObject = (PDFGraphic)this.graphics[i];
                    // Exact type comparison, the same test InsertGraphic and GetXObjectResources
                    // use to decide what is an image.
                    if (graphicObject.GetType() == typeof(PDFImage)) {
                        graphicObjectCount++;
                    }
                }
                return graphicObjectCount;
            }
        }
        #endregion

        #region "FormXObjectsCount" property support methods
        /// <summary>
        /// Counts every graphic that is a PDFFormXObject or a subclass of it; for example, a list
        /// of a line, a form XObject and an image gives 1.
        /// </summary>
        internal int FormXObjectsCount {
            get {
                // Count form XObject objects
                int graphicObjectCount = 0;
                for (int i = 0; i < this.graphics.Count; i++) {
                    PDFGraphic graphicObject = (PDFGraphic)this.graphics[i];
                    // "is" also matches derived types, unlike the exact check in ImagesCount.
                    if (graphicObject is PDFFormXObject) {
                        graphicObjectCount++;
                    }
                }
                return graphicObjectCount;
            }
        }
        #endregion

        #region "Graphics" property support methods
        // PDF graphics
        internal ArrayList GraphicsList {
            // The live list; inserting into it directly skips InsertGraphic, so no owner binding
            // or resource caching happens for such entries.
            get {
                return this.graphics;
            }
        }
        #endregion

        #region "StrokePen" property support methods
        internal PDFPen StrokePen {
            get {
                return this.strokePen;
            }
            set {
                this.strokePen = value;
            }
        }
        #endregion

        #region "FillBrush" property support methods
        internal PDFBrush FillBrush {
            get {
                return this.fillBrush;
            }
            set {
                this.fillBrush = value;
            }
        }
        #endregion

        #region "OwnerPage" property support methods
        /// <summary>
        /// Must be set before drawing an image whose Mask is a PDFImageMask, because InsertGraphic
        /// reads OwnerPage.Document, and before reading Width or Height on a page canvas.
        /// </summary>
        internal PDFPage OwnerPage {
            get {
                return this.ownerPage;
            }
            set {
                this.ownerPage = value;
            }
        }
        #endregion

        #region "Width" property support methods
        /// <summary>
        /// A page canvas reports the owner page's width; a form XObject canvas reports the width
        /// from ownerFormXObject.agy().
        /// </summary>
        internal float Width {
            get {
                // A null owner form means this is a page canvas, so the owner page has to be set.
                if (this.ownerFormXObject == null) {
                    return this.ownerPage.Width;
                }
                return this.ownerFormXObject.agy().Width;
            }
        }
        #endregion

        #region "Height" property support methods
        /// <summary>
        /// The same rule as Width; SaveObject uses this value to build the origin translation.
        /// </summary>
        internal float Height {
            get {
                if (this.ownerFormXObject == null) {
                    return this.ownerPage.Height;
                }
                return this.ownerFormXObject.agy().Height;
            }
        }
        #endregion

        #region "XAxisDirection" property support methods
        /// <summary>
        /// Only stored; recording an axes change goes through SetAxesDirection, which does not
        /// touch this field.
        /// </summary>
        internal int XAxisDirection {
            get {
                return this.xAxisDirection;
            }
            set {
                this.xAxisDirection = value;
            }
        }
        #endregion

        #region "YAxisDirection" property support methods
        internal int YAxisDirection {
            get {
                return this.yAxisDirection;
            }
            set {
                this.yAxisDirection = value;
            }
        }
        #endregion

        #region "AbsoluteXOrigin" property support methods
        internal float AbsoluteXOrigin {
            get {
                return this.absoluteXOrigin;
            }
            set {
                this.absoluteXOrigin = value;
            }
        }
        #endregion

        #region "AbsoluteYOrigin" property support methods
        internal float AbsoluteYOrigin {
            get {
                return this.absoluteYOrigin;
            }
            set {
                this.absoluteYOrigin = value;
            }
        }
        #endregion

        #region "LogicalUnit" property support methods
        /// <summary>
        /// Only stored here; SetLogicalUnit records a graphic instead of assigning this field.
        /// </summary>
        internal PDFLogicalUnitBase LogicalUnit {
            get {
                return this.lub;
            }
            set {
                this.lub = value;
            }
        }
        #endregion

        #region "FindImage" support methods
        // Find existing image
        internal pdf4net_symbol02.pdf4net_symbol05 FindImage(string hashKey, string filePath, Stream streamImage, Image drawingImage, int activeFrame) {
            // Returns the image object of the first image graphic, in drawing order, whose
            // pdf4net_symbol00 check accepts the given key, file, stream, image and frame; image
            // graphics that have no object yet are skipped, and null means nothing matched.
            pdf4net_symbol02.pdf4net_symbol05 PDFImageObject = null;
            for (int i = 0; i < this.graphics.Count; i++) {
                PDFImage imageGraphicObject = this.graphics[i] as PDFImage;
                // The "as" cast gives null for any graphic that is not a PDFImage, so only images
                // with an attached object are tested.
                if (imageGraphicObject != null && imageGraphicObject.pdf4net_symbol00() != null) {
                    PDFImageObject = imageGraphicObject.pdf4net_symbol00();
                    if (PDFImageObject.pdf4net_symbol00(hashKey, filePath, streamImage, drawingImage, activeFrame)) {
                        return PDFImageObject;
                    }
                }
            }
            return null;
        }
        #endregion

        #region "CachePattern" support methods
        /// <summary>
        /// Registers the pattern brush of a filled shape or text graphic; lines, arcs, Beziers,
        /// images and other types are left alone, and so is any brush that is neither a gradient
        /// nor a custom brush.
        /// </summary>
        protected void CachePattern(PDFGraphic graphic) {
            // Only these types are checked, so a chord, for example, gets no pattern registered
            // even when it has a gradient brush.
            if (graphic is PDFEllipse ||
                graphic is PDFHTMLText ||
                graphic is PDFHTMLTextBox ||
                graphic is PDFPie ||
                graphic is PDFPolygon ||
                graphic is PDFPolyPolygon ||
                graphic is PDFPath ||
                graphic is PDFRectangle ||
                graphic is PDFRoundRectangle ||
                graphic is PDFText ||
                graphic is PDFTextBox) {
                // PDFGradientPattern availability
                if (graphic.Brush is PDFGradientBrush) {
                    // Each gradient-filled shape gets its own clone bound to that graphic, so two
                    // shapes that share one gradient brush end up as two pattern entries.
                    PDFGradientBrush currentGradBrush = (PDFGradientBrush)graphic.Brush;
                    PDFGradientBrush gradBrush = new PDFGradientBrush(currentGradBrush);
                    gradBrush.pdf4net_symbol00(graphic);
                    // Copies the pdf4net_symbol01 value from the original brush's inner object to
                    // the clone's, so the clone keeps that setting.
                    gradBrush.pdf4net_symbol00().pdf4net_symbol01(
                        currentGradBrush.pdf4net_symbol00().pdf4net_symbol01());
                    // Cache the pattern within graphic object
                    graphic.Brush = gradBrush;
                    // Cache the pattern within this object
                    this.patterns.Add(gradBrush);
                    // Returning here skips the custom-brush check, so a gradient is never added a
                    // second time as a plain brush.
                    return;
                }
                // Custom (tiling) pattern availability
                if (this.patterns.IndexOf(graphic.Brush) == -1) {
                    if (graphic.Brush is PDFCustomBrush) {
                        this.patterns.Add(graphic.Brush);
                    }
                }
            }
        }
        #endregion

        #region "CacheGraphicState" support methods
        /// <summary>
        /// Keeps one shared object per distinct graphic state: if an Equals-match is already
        /// cached, the shape is pointed at that object; if not, the shape's own state is added.
        /// </summary>
        internal void CacheGraphicState(pdf4net_symbol02.h setGraphicStateShape) {
            bool graphicStateExists = false;
            for (int i = 0; i < this.graphicStates.Count; i++) {
                pdf4net_symbol04.pdf4net_symbol031 PDFGraphicState = (pdf4net_symbol04.pdf4net_symbol031)this.graphicStates[i];
                // Equals decides sameness, so two SetTransparency calls with the same value end up
                // using one cached state object.
                if (PDFGraphicState.Equals(setGraphicStateShape.pdf4net_symbol00())) {
                    // Swapping in the cached instance makes the shape write the same resource name
                    // the dictionary lists for it.
                    setGraphicStateShape.pdf4net_symbol00(PDFGraphicState);
                    graphicStateExists = true;
                    break;
                }
            }

            // Reached only when no cached state matched; the new state becomes the shared instance
            // for later equal states.
            if (!graphicStateExists) {
                this.graphicStates.Add(setGraphicStateShape.pdf4net_symbol00());
            }
        }
        #endregion

        #region "CacheColorSpace" support methods
        /// <summary>
        /// Registers the colour space of an extended pen colour and of an extended brush colour;
        /// plain colours and null pens or brushes add nothing.
        /// </summary>
        internal void CacheColorSpace(PDFGraphic graphic) {
            if (graphic.Pen != null) {
                if (graphic.Pen.Color is PDFExtendedColor) {
                    PDFExtendedColor pdfExtendedColor = (PDFExtendedColor)graphic.Pen.Color;
                    // IndexOf prevents duplicates, so a pen and a brush that use the same colour
                    // space give a single entry.
                    if (this.colorSpaces.IndexOf(pdfExtendedColor.pdf4net_symbol00()) == -1) {
                        this.colorSpaces.Add(pdfExtendedColor.pdf4net_symbol00());
                    }
                }
            }
            if (graphic.Brush != null) {
                if (graphic.Brush.Color is PDFExtendedColor) {
                    PDFExtendedColor pdfExtendedColor = (PDFExtendedColor)graphic.Brush.Color;
                    if (this.colorSpaces.IndexOf(pdfExtendedColor.pdf4net_symbol00()) == -1) {
                        this.colorSpaces.Add(pdfExtendedColor.pdf4net_symbol00());
                    }
                }
            }
        }
        #endregion

        #region "CacheFont" support methods
        // Cache current font.
        protected internal virtual void CacheFont(PDFFont cachedFont) {
            // Registers a font once per instance and, where possible, makes it share an already
            // registered font's object. Unembedded fonts are added right away; TrueType and
            // PostScript fonts are matched against registered embedded fonts first and added only
            // if no match is found.
            if (this.usedFonts.IndexOf(cachedFont) == -1) {
                int i;
                PDFFont PDFUsedFont;
                // For unembedded fonts
                if (!((cachedFont) is TrueTypeFont) &&
                    !((cachedFont) is PostScriptFont)) {
                    // For non-CJK unembedded fonts
                    if (!((cachedFont) is CJKFont)) {
                        // Only non-CJK unembedded fonts reach this call and the built-in sharing
                        // scan below; CJK fonts are added without either.
                        cachedFont.dfo();
                        // Check the font caching
                        for (i = 0; i < this.usedFonts.Count; i++) {
                            PDFUsedFont = this.usedFonts[i] as PDFFont;
                            // The loop does not break, so if several registered fonts match
                            // "BuiltIn" with an equal pdf4net_symbol04 value, the last match is
                            // the one passed to pdf4net_symbol05.
                            if ((PDFUsedFont.pdf4net_symbol04().pdf4net_symbol01() == "BuiltIn") &&
                                (PDFUsedFont.pdf4net_symbol04().pdf4net_symbol04() ==
                                 cachedFont.pdf4net_symbol04().pdf4net_symbol04())) {
                                cachedFont.pdf4net_symbol05(PDFUsedFont.pdf4net_symbol04());
                            }
                        }
                    }

                    // Every unembedded font is added, whether or not it now shares an object with
                    // an earlier one.
                    this.usedFonts.Add(cachedFont);
                    return;
                }

                // From here on the font is TrueType or PostScript, so pdfFontObj is set by one of
                // the two checks below.
                bool fontExists = false;
                pdf4net_symbol02.pdf4net_symbol00 pdfFontObj = null;
                // For embedded (True Type) fonts
                if (cachedFont is TrueTypeFont) {
                    pdfFontObj = ((TrueTypeFont)cachedFont).pdf4net_symbol04();
                }

                // For embedded (PostScript) fonts
                if (cachedFont is PostScriptFont) {
                    pdfFontObj = ((PostScriptFont)cachedFont).pdf4net_symbol04();
                }

                pdf4net_symbol02.pdf4net_symbol00 cachedPDFFontObj = null;
                // Scans the registered fonts for one whose font object matches the new font's
                // object on both pdf4net_symbol04 and pdf4net_symbol01.
                for (i = 0; i < this.usedFonts.Count; i++) {
                    // For embedded (True Type) fonts
                    if (this.usedFonts[i] is TrueTypeFont) {
                        cachedPDFFontObj = ((TrueTypeFont)this.usedFonts[i]).pdf4net_symbol04();
                    }

                    // For embedded (PostScript) fonts
                    if (this.usedFonts[i] is PostScriptFont) {
                        cachedPDFFontObj = ((PostScriptFont)this.usedFonts[i]).pdf4net_symbol04();
                    }
                    // A registered font counts as the same font only when both values are equal;
                    // matching on one of them alone is not enough.
                    if ((cachedPDFFontObj != null) && (cachedPDFFontObj.pdf4net_symbol04() == pdfFontObj.pdf4net_symbol04()) &&
                         (cachedPDFFontObj.pdf4net_symbol01() == pdfFontObj.pdf4net_symbol01())) {
                        // Yeah, font exists
                        fontExists = true;
                        break;
                    }
                }
                // A new distinct embedded font is added; a matching one is not added, and the new
                // font is pointed at the existing font object.
                if (!fontExists) {
                    this.usedFonts.Add(cachedFont);
                } else {
                    // For embedded (True Type) fonts
                    if (cachedFont is TrueTypeFont) {
                        // When the two fonts hold different objects, every GID-to-Unicode pair
                        // from the new font's map is copied into the shared object's map,
                        // replacing existing values on equal keys, so glyphs used through either
                        // font keep their mappings.
                        if (pdfFontObj != cachedPDFFontObj) {
                            Hashtable previousGIDToUnicodeMap = pdfFontObj.yw().pdf4net_symbol00();
                            if (previousGIDToUnicodeMap != null) {
                                Hashtable currentGIDToUnicodeMap = cachedPDFFontObj.yw().pdf4net_symbol00();
                                foreach (DictionaryEntry additionalGIDUnicodeMapping in previousGIDToUnicodeMap) {
                                    currentGIDToUnicodeMap[(int)additionalGIDUnicodeMapping.Key] = (int)additionalGIDUnicodeMapping.Value;
                                }
                            }
                        }

                        ((TrueTypeFont)cachedFont).pdf4net_symbol05(cachedPDFFontObj);
                    }

                    // For embedded (PostScript) fonts
                    if (cachedFont is PostScriptFont) {
                        ((PostScriptFont)cachedFont).pdf4net_symbol05(cachedPDFFontObj);
                    }
                }
            }
        }
        #endregion

        #region "SaveObject" support methods
        /// <summary>
        /// Writes this canvas, when it is a form XObject, as content: the optional raw block, then
        /// the q prefix with origin translation and colour space, each graphic in order, and the
        /// closing Q. When isFieldWidget is false, ownerFormXObject must be set, because its height
        /// and colour space are read.
        /// </summary>
        internal override void pdf4net_symbol02(Stream stream, ref int position) {
            // Raw content comes first and has its own q/Q pair, so any state it changes does not
            // leak into the graphics that follow.
            if (this.rawContent != null) {
                writeStringToStream(stream, "q\n");
                stream.Write(this.rawContent, 0, this.rawContent.Length);
                writeStringToStream(stream, "\nQ\n");
            }
            StringBuilder stringBuilder = new StringBuilder(32);
            if (this.isFieldWidget == false) {
                stringBuilder.Append("q\n");
                // Moves the origin to the top edge with the invariant culture, so the decimal
                // separator is a dot; for example, a form height of 200 gives "1 0 0 1 0 200.0000
                // cm".
                stringBuilder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "1 0 0 1 0 {0:0.0000} cm\n", this.ownerFormXObject.agy().Height);
                // RGB, CMYK and Grayscale each select the matching device colour space for stroke
                // and fill; there is no default branch, so any other value writes no colour space
                // operator.
                switch (this.ownerFormXObject.agy().ColorSpace) {
                    case global::GARSALIX.Components.PDF4NET.ColorSpace.RGB: {
                            stringBuilder.Append("/DeviceRGB CS\n/DeviceRGB cs\n");
                            break;
                        }
                    case global::GARSALIX.Components.PDF4NET.ColorSpace.CMYK: {
                            stringBuilder.Append("/DeviceCMYK CS\n/DeviceCMYK cs\n");
                            break;
                        }
                    case global::GARSALIX.Components.PDF4NET.ColorSpace.Grayscale: {
                            stringBuilder.Append("/DeviceGray CS\n/DeviceGray cs\n");
                            break;
                        }
                }
            }
            // For a field widget the builder is still empty, so writing it adds nothing.
            writeStringToStream(stream, stringBuilder.ToString());
            // FillBrush is replaced on every save, so a value set before saving does not survive
            // it.
            this.FillBrush = new PDFBrush(new PDFColor(231, 116, 62));
            // Every graphic writes itself to the same stream and advances the shared position
            // counter that the caller passes by reference.
            for (int i = 0; i < this.graphics.Count; i++) {
                ((PDFGraphic)this.graphics[i]).pdf4net_symbol02(stream, ref position);
            }
            if (this.isFieldWidget == false) {
                writeStringToStream(stream, "\nQ");
            }
            // After the whole canvas is written, the position counter is moved on by one more.
            position++;
        }
        #endregion

        #region "SaveResourceDictionary" support methods
        /// <summary>
        /// Builds image XObject resource entries "/Image_&lt;name&gt; &lt;obj&gt; 0 R", one per
        /// distinct image object, followed by any marked-content entries.
        /// </summary>
        internal StringBuilder GetXObjectResources() {
            StringBuilder xobjectBuilder = new StringBuilder("");
            // Object numbers already written are kept in a bar-delimited string. After object 12
            // the string is "|12|", so a second image sharing object 12 is skipped, while object
            // 112 is not mistaken for it because the search includes both bars.
            string usedObjects = "|";
            int i = 0;
            for (i = 0; i < this.graphics.Count; i++) {
                PDFGraphic pdfGraphic = (PDFGraphic)this.graphics[i];
                if (pdfGraphic.GetType() == typeof(PDFImage)) {
                    PDFImage pdfImage = (PDFImage)pdfGraphic;
                    // The exact type test matches the one in ImagesCount, so image subclasses get
                    // no entry here.
                    if (usedObjects.IndexOf("|" + ((PDFBaseObject)pdfImage.pdf4net_symbol00()).pdf4net_symbol00() + "|") == -1) {
                        xobjectBuilder.AppendFormat("/Image_{0} {1} 0 R\n", pdfImage.pdf4net_symbol00().pdf4net_symbol00(), ((PDFBaseObject)pdfImage.pdf4net_symbol00()).pdf4net_symbol00());
                        usedObjects += ((PDFBaseObject)pdfImage.pdf4net_symbol00()).pdf4net_symbol00() + "|";
                    }
                }
            }
            // Marked-content entries are added after the image entries and are not de-duplicated
            // against them.
            if (this.markedContents != null && this.markedContents.pdf4net_symbol01() != null && this.markedContents.pdf4net_symbol01().Count > 0) {
                for (i = 0; i < this.markedContents.pdf4net_symbol01().Count; i++) {
                    pdf4net_symbol011.pdf4net_symbol02 pdfShape = (pdf4net_symbol011.pdf4net_symbol02)this.markedContents.pdf4net_symbol01()[i];
                    // The name is written exactly as pdf4net_symbol00 returns it, with no slash
                    // added, unlike the canvas's own entries.
                    xobjectBuilder.AppendFormat("{0} {1} 0 R\n", pdfShape.pdf4net_symbol00(), ((PDFBaseObject)pdfShape.pdf4net_symbol00()).pdf4net_symbol00());
                }
            }
            return xobjectBuilder;
        }

        /// <summary>
        /// Builds "/&lt;name&gt; &lt;obj&gt; 0 R" entries for drawn form XObjects, adding one only
        /// when its object number is higher than every number written so far.
        /// </summary>
        internal StringBuilder GetFormXObjectResources() {
            StringBuilder formObjectBuilder = new StringBuilder("");
            int maxObjectNumber = -1;
            for (int i = 0; i < this.graphics.Count; i++) {
                PDFGraphic pdfGraphic = (PDFGraphic)this.graphics[i];
                if (pdfGraphic is PDFFormXObject) {
                    PDFFormXObject pdfFormXObject = (PDFFormXObject)pdfGraphic;
                    // Because of the running maximum, the entries must come in ascending order:
                    // form objects numbered 5, 7, 5, 3 give entries only for 5 and 7, and any
                    // repeat or lower number later in the list is left out.
                    if (((PDFBaseObject)pdfFormXObject.pdf4net_symbol00()).pdf4net_symbol00() > maxObjectNumber) {
                        formObjectBuilder.AppendFormat("/{0} {1} 0 R\n", pdfFormXObject.pdf4net_symbol00().agy(), ((PDFBaseObject)pdfFormXObject.pdf4net_symbol00()).pdf4net_symbol00());
                        maxObjectNumber = int.Parse(((PDFBaseObject)pdfFormXObject.pdf4net_symbol00()).pdf4net_symbol00().ToString());
                    }
                }
            }
            return formObjectBuilder;
        }

        /// <summary>
        /// Builds "/&lt;name&gt; &lt;obj&gt; 0 R" entries from each registered font's object,
        /// followed by any marked-content font entries.
        /// </summary>
        internal StringBuilder GetFontResources() {
            StringBuilder fontObjectBuilder = new StringBuilder("");
            pdf4net_symbol02.pdf4net_symbol00 pdfFontObj = null;
            int i = 0;
            for (i = 0; i < this.usedFonts.Count; i++) {
                pdfFontObj = ((PDFFont)this.usedFonts[i]).pdf4net_symbol04();
                // Duplicates are avoided by searching the text built so far for "/name number", so
                // fonts that share one object are listed once.
                if (fontObjectBuilder.ToString().IndexOf("/" + pdfFontObj.yw() + " " + ((PDFBaseObject)pdfFontObj).pdf4net_symbol00()) == -1) {
                    fontObjectBuilder.AppendFormat("/{0} {1} 0 R\n", pdfFontObj.yw(), ((PDFBaseObject)pdfFontObj).pdf4net_symbol00());
                }
            }
            if (this.markedContents != null && this.markedContents.pdf4net_symbol05() != null && this.markedContents.pdf4net_symbol05().Count > 0) {
                for (i = 0; i < this.markedContents.pdf4net_symbol05().Count; i++) {
                    pdf4net_symbol011.pdf4net_symbol02 pdfShape = (pdf4net_symbol011.pdf4net_symbol02)this.markedContents.pdf4net_symbol05()[i];
                    fontObjectBuilder.AppendFormat("{0} {1} 0 R\n", pdfShape.pdf4net_symbol00(), ((PDFBaseObject)pdfShape.pdf4net_symbol00()).pdf4net_symbol00());
                }
            }
            return fontObjectBuilder;
        }

        /// <summary>
        /// Lists every pattern, gradient clones and custom brushes alike, as "/&lt;name&gt;
        /// &lt;obj&gt; 0 R" from its inner pattern object; there is no de-duplication, since
        /// CachePattern already controls what goes into the list.
        /// </summary>
        internal StringBuilder GetPatternResources() {
            StringBuilder patternObjectBuilder = new StringBuilder("");
            int i = 0;
            for (i = 0; i < this.patterns.Count; i++) {
                // Every entry is cast to PDFCustomBrush, including the gradient clones added by
                // CachePattern.
                PDFCustomBrush pdfBrush = (PDFCustomBrush)this.patterns[i];
                patternObjectBuilder.AppendFormat("/{0} {1} 0 R\n", pdfBrush.pdf4net_symbol00().pdf4net_symbol00(), ((PDFBaseObject)pdfBrush.pdf4net_symbol00()).pdf4net_symbol00());
            }
            if (this.markedContents != null && this.markedContents.bcg() != null && this.markedContents.bcg().Count > 0) {
                for (i = 0; i < this.markedContents.bcg().Count; i++) {
                    pdf4net_symbol011.pdf4net_symbol02 pdfShape = (pdf4net_symbol011.pdf4net_symbol02)this.markedContents.bcg()[i];
                    patternObjectBuilder.AppendFormat("{0} {1} 0 R\n", pdfShape.pdf4net_symbol00(), ((PDFBaseObject)pdfShape.pdf4net_symbol00()).pdf4net_symbol00());
                }
            }
            return patternObjectBuilder;
        }

        /// <summary>
        /// Lists each cached graphic state by its own name and object number; CacheGraphicState has
        /// already merged equal states, so each appears once.
        /// </summary>
        internal StringBuilder GetGraphicStateResources() {
            StringBuilder graphicStateObjectBuilder = new StringBuilder("");
            int i = 0;
            for (i = 0; i < this.graphicStates.Count; i++) {
                pdf4net_symbol04.pdf4net_symbol031 pdfGraphicState = (pdf4net_symbol04.pdf4net_symbol031)this.graphicStates[i];
                graphicStateObjectBuilder.AppendFormat("/{0} {1} 0 R\n", pdfGraphicState.pdf4net_symbol00(), ((PDFBaseObject)pdfGraphicState).pdf4net_symbol00());
            }
            if (this.markedContents != null && this.markedContents.pdf4net_symbol06() != null && this.markedContents.pdf4net_symbol06().Count > 0) {
                for (i = 0; i < this.markedContents.pdf4net_symbol06().Count; i++) {
                    pdf4net_symbol011.pdf4net_symbol02 pdfShape = (pdf4net_symbol011.pdf4net_symbol02)this.markedContents.pdf4net_symbol06()[i];
                    graphicStateObjectBuilder.AppendFormat("{0} {1} 0 R\n", pdfShape.pdf4net_symbol00(), ((PDFBaseObject)pdfShape.pdf4net_symbol00()).pdf4net_symbol00());
                }
            }
            return graphicStateObjectBuilder;
        }

        /// <summary>
        /// Lists each cached colour space under its name, followed by any marked-content colour
        /// space entries.
        /// </summary>
        internal StringBuilder GetColorSpaceResources() {
            StringBuilder colorSpaceObjectBuilder = new StringBuilder("");
            int i = 0;
            for (i = 0; i < this.colorSpaces.Count; i++) {
                PDFBaseColorSpace pdfBaseColorSpace = (PDFBaseColorSpace)this.colorSpaces[i];
                // An imported separation space is written with its inner object's number, while
                // any other space is written with its own.
                if (pdfBaseColorSpace is PDFImportedSeparationColorSpace) {
                    PDFImportedSeparationColorSpace pdfImportedSeparationColorSpace = (PDFImportedSeparationColorSpace)pdfBaseColorSpace;
                    colorSpaceObjectBuilder.AppendFormat("/{0} {1} 0 R\n", pdfBaseColorSpace.pdf4net_symbol00(), ((PDFBaseObject)pdfImportedSeparationColorSpace.pdf4net_symbol00()).pdf4net_symbol00());
                } else {
                    colorSpaceObjectBuilder.AppendFormat("/{0} {1} 0 R\n", pdfBaseColorSpace.pdf4net_symbol00(), ((PDFBaseObject)pdfBaseColorSpace).pdf4net_symbol00());
                }
            }
            if (this.markedContents != null && this.markedContents.pdf4net_symbol09() != null && this.markedContents.pdf4net_symbol09().Count > 0) {
                for (i = 0; i < this.markedContents.pdf4net_symbol09().Count; i++) {
                    pdf4net_symbol011.pdf4net_symbol02 pdfShape = (pdf4net_symbol011.pdf4net_symbol02)this.markedContents.pdf4net_symbol09()[i];
                    colorSpaceObjectBuilder.AppendFormat("{0} {1} 0 R\n", pdfShape.pdf4net_symbol00(), ((PDFBaseObject)pdfShape.pdf4net_symbol00()).pdf4net_symbol00());
                }
            }
            return colorSpaceObjectBuilder;
        }
        #endregion

        #region "SaveObject (PDF document)" support methods
        /// <summary>
        /// Writes a page canvas's content to the document stream in the same layout as
        /// pdf4net_symbol02, but the origin translation uses this.Height and the colour space comes
        /// from the document, not from a form XObject.
        /// </summary>
        protected internal override void SaveObject(PDFDocument doc, Stream pdfStream) {
            // Raw bytes go first, wrapped in q/Q, so the graphics start from the state that was in
            // effect before the raw block.
            if (this.rawContent != null) {
                WriteObjectToStream(pdfStream, "q\n");
                pdfStream.Write(this.rawContent, 0, this.rawContent.Length);
                WriteObjectToStream(pdfStream, "\nQ\n");
            }
            StringBuilder stringBuilder = new StringBuilder(32);
            if (this.isFieldWidget == false) {
                stringBuilder.Append("q\n");
                // For a page canvas, Height is the owner page's height; for example, 842 produces
                // "1 0 0 1 0 842.0000 cm", which puts the origin at the top edge.
                stringBuilder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "1 0 0 1 0 {0:0.0000} cm\n", this.Height);

                // The document's colour space picks the device colour space operators; values
                // other than the three handled here write none.
                switch (doc.ColorSpace) {
                    case global::GARSALIX.Components.PDF4NET.ColorSpace.RGB: {
                            stringBuilder.Append("/DeviceRGB CS\n/DeviceRGB cs\n");
                            break;
                        }
                    case global::GARSALIX.Components.PDF4NET.ColorSpace.CMYK: {
                            stringBuilder.Append("/DeviceCMYK CS\n/DeviceCMYK cs\n");
                            break;
                        }
                    case global::GARSALIX.Components.PDF4NET.ColorSpace.Grayscale: {
                            stringBuilder.Append("/DeviceGray CS\n/DeviceGray cs\n");
                            break;
                        }
                }
            }

            WriteObjectToStream(pdfStream, stringBuilder);
            this.FillBrush = new PDFBrush(new PDFColor(231, 116, 62));
            // The position counter starts at 0 for each save and is not returned, unlike in
            // pdf4net_symbol02.
            int position = 0;
            for (int i = 0; i < this.graphics.Count; i++) {
                ((PDFGraphic)this.graphics[i]).pdf4net_symbol02(pdfStream, ref position);
            }
            if (this.isFieldWidget == false) {
                WriteObjectToStream(pdfStream, "\nQ");
            }
        }
        #endregion

        #region "ReleaseObject" support methods
        // Use this method to release the object freeing against resources.
        // The method is used to free against used resources.
        internal virtual void ReleaseObject() {
            // After this call the lists are null, so any later draw or save throws
            // NullReferenceException; the canvas must not be reused.
            this.lub = null;
            this.strokePen = null;
            this.fillBrush = null;
            for (int i = 0; i < this.usedFonts.Count; i++) {
                PDFFont PDFUsedFont = (PDFFont)this.usedFonts[i];
                // Clears the inner table of a font object's yw() before detaching yw(), for every
                // registered font, including fonts that share an object.
                if (PDFUsedFont.pdf4net_symbol04().yw() != null) {
                    PDFUsedFont.pdf4net_symbol04().yw().pdf4net_symbol00(null);
                }
                PDFUsedFont.pdf4net_symbol04().yw(null);
                this.usedFonts[i] = null;
            }
            // Each list is emptied before its reference is dropped, so other holders of the list
            // reference see it empty as well.
            this.usedFonts.Clear();
            this.usedFonts = null;
            this.graphics.Clear();
            this.graphics = null;
            this.graphicStates.Clear();
            this.graphicStates = null;
            this.patterns.Clear();
            this.patterns = null;
            // The colour space list is emptied but stays allocated.
            this.colorSpaces.Clear();
            this.ownerPage = null;
            this.ownerFormXObject = null;
        }
        #endregion

        #region "Draw" support methods
        /// <summary>
        /// Appends at the end of the graphics list, making the graphic paint last so far; virtual,
        /// so a subclass can change how graphics are added.
        /// </summary>
        internal virtual void AddGraphic(PDFGraphic graphicObject) {
            this.InsertGraphic(this.graphics.Count, graphicObject);
        }

        /// <summary>
        /// Binds the graphic to this canvas, places it at the given index, registers its pattern
        /// and colour space, and then registers type-specific resources: image objects, fonts,
        /// graphic states, or the clip shape's owner.
        /// </summary>
        internal void InsertGraphic(int index, PDFGraphic graphic) {
            // The owner is bound before anything else so the graphic is attached to this canvas by
            // the time it is cached.
            graphic.pdf4net_symbol04(this);
            this.graphics.Insert(index, graphic);
            this.CachePattern(graphic);
            this.CacheColorSpace(graphic);

            // Only an exact PDFImage gets image objects; subclasses of PDFImage skip this block.
            if (graphic.GetType() == typeof(PDFImage)) {
                pdf4net_symbol02.pdf4net_symbol05 imagePDFObject = null;
                PDFImage pdfImage = (PDFImage)graphic;
                // A PDFImageMask mask gets its own image object, built from the mask's file,
                // stream or image for the owner page's document and added to the images list.
                if (pdfImage.Mask != null) {
                    if (pdfImage.Mask is PDFImageMask) {
                        PDFImageMask imageMask = (PDFImageMask)pdfImage.Mask;
                        if (imagePDFObject == null) {
                            imagePDFObject = new pdf4net_symbol02.pdf4net_symbol05(this.OwnerPage.Document,
                                imageMask.FileName,
                                imageMask.Stream,
                                imageMask.Image,
                                null,
                                null,
                                null
                                );
                            // The new mask object gets frame 0, a quality value of 100 and the
                            // pdf4net_symbol06 flag set before it is stored.
                            imagePDFObject.pdf4net_symbol04(0);
                            imagePDFObject.pdf4net_symbol00(100L);
                            imagePDFObject.pdf4net_symbol06(true);
                            // Add the new image object to the canvas images.
                            this.images.Add(imagePDFObject);
                        }
                        // The flag is true when the mask is a PDFAlphaChannelMask, so alpha masks
                        // and other image masks are marked differently on the same object type.
                        imagePDFObject.pdf4net_symbol01(pdfImage.Mask is PDFAlphaChannelMask);
                        imageMask.SetImageObject(imagePDFObject);
                    }
                }
                // Looks for an image object already in use for the same file, stream, image and
                // frame, searching with an empty hash key.
                imagePDFObject = FindImage("", pdfImage.FileName, pdfImage.pdf4net_symbol00(), pdfImage.pdf4net_symbol01(),
                    pdfImage.ActiveFrame);
                // An existing object is reused only when its mask is the same instance as this
                // image's mask; if the mask differs or nothing is found, a new object copying all
                // of the image's settings is created and added to the images list.
                if (imagePDFObject == null || imagePDFObject.pdf4net_symbol00() != pdfImage.Mask) {
                    imagePDFObject = new pdf4net_symbol02.pdf4net_symbol05(null, pdfImage.FileName, pdfImage.pdf4net_symbol00(),
                        pdfImage.pdf4net_symbol00(), pdfImage.pdf4net_symbol00(), pdfImage.pdf4net_symbol01(), pdfImage.pdf4net_symbol03());
                    imagePDFObject.pdf4net_symbol00(pdfImage.pdf4net_symbol00());
                    imagePDFObject.pdf4net_symbol01(pdfImage.pdf4net_symbol01());
                    imagePDFObject.pdf4net_symbol04(pdfImage.ActiveFrame);
                    imagePDFObject.pdf4net_symbol00(pdfImage.ImageQuality);
                    imagePDFObject.aed(pdfImage.InvertedCMYK);
                    imagePDFObject.pdf4net_symbol04(pdfImage.UseEmbeddedAlphaChannel);
                    imagePDFObject.pdf4net_symbol00(pdfImage.Mask);
                    imagePDFObject.pdf4net_symbol00(pdfImage.Interpolate);
                    // Add the new image object to the canvas images.
                    this.images.Add(imagePDFObject);
                }
                // Compression is set on the object even when it is shared, so the most recently
                // drawn image decides the compression of every image using it.
                imagePDFObject.pdf4net_symbol00(pdfImage.Compression);
                pdfImage.pdf4net_symbol00(imagePDFObject);
            }
            // Fonts are registered by exact type, so each text graphic's single Font, or each HTML
            // graphic's font array, reaches CacheFont.
            if (graphic.GetType() == typeof(PDFText)) {
                this.CacheFont(((PDFText)graphic).Font);
            }
            if (graphic.GetType() == typeof(PDFTextBox)) {
                this.CacheFont(((PDFTextBox)graphic).Font);
            }
            if (graphic.GetType() == typeof(pdf4net_symbol09.pdf4net_symbol001)) {
                this.CacheFont(((pdf4net_symbol09.pdf4net_symbol001)graphic).Font);
            }
            if (graphic.GetType() == typeof(pdf4net_symbol05.pdf4net_symbol06)) {
                this.CacheFont(((pdf4net_symbol05.pdf4net_symbol06)graphic).Font);
            }
            // An HTML text graphic can use several fonts; each one in the array from dhq() is
            // registered.
            if (graphic.GetType() == typeof(PDFHTMLText)) {
                PDFHTMLText htmlText = (PDFHTMLText)graphic;
                PDFFont[] fontArray = htmlText.dhq();
                for (int i = 0; i < fontArray.Length; i++) {
                    this.CacheFont(fontArray[i]);
                }
            }

            if (graphic.GetType() == typeof(PDFHTMLTextBox)) {
                PDFHTMLTextBox htmlTextBox = (PDFHTMLTextBox)graphic;
                PDFFont[] fontArray = htmlTextBox.pdf4net_symbol00();
                for (int i = 0; i < fontArray.Length; i++) {
                    this.CacheFont(fontArray[i]);
                }
            }

            // Graphic-state graphics are de-duplicated here, so later equal states reuse the first
            // state's object.
            if (graphic.GetType() == typeof(pdf4net_symbol02.h)) {
                this.CacheGraphicState((pdf4net_symbol02.h)graphic);
            }
            // The clip shape never goes into the graphics list itself, so it is bound to this
            // canvas here; a restore-only clipping region has no shape and is skipped.
            if (graphic.GetType() == typeof(PDFClippingRegion)) {
                PDFClippingRegion pdfClippingRegion = (PDFClippingRegion)graphic;
                if (pdfClippingRegion.ClipGraphic != null) {
                    pdfClippingRegion.ClipGraphic.pdf4net_symbol04(this);
                }
            }
        }

        /// <summary>
        /// Strokes a straight line with the given pen; the PointF and PDFPoint overloads below
        /// build the same line from point objects.
        /// </summary>
        public void DrawLine(PDFPen pen, float x1, float y1, float x2, float y2) {
            PDFLine lineShape = new PDFLine(pen, x1, y1, x2, y2);
            this.AddGraphic(lineShape);
        }

        public void DrawLine(PDFPen pen, PointF pt1, PointF pt2) {
            PDFLine lineShape = new PDFLine(pen, pt1, pt2);
            this.AddGraphic(lineShape);
        }

        public void DrawLine(PDFPen pen, PDFPoint pt1, PDFPoint pt2) {
            PDFLine lineShape = new PDFLine(pen, pt1, pt2);
            this.AddGraphic(lineShape);
        }

        /// <summary>
        /// Records a connected line through the points in order, stroked with one pen.
        /// </summary>
        public void DrawLines(PDFPen pen, PointF[] points) {
            PDFLines lineShape = new PDFLines(pen, points);
            this.AddGraphic(lineShape);
        }

        public void DrawLines(PDFPen pen, PDFPoint[] points) {
            PDFLines lineShape = new PDFLines(pen, points);
            this.AddGraphic(lineShape);
        }

        /// <summary>
        /// The "2" variants take left before top, while the plain DrawRectangle overloads take top
        /// before left; both pass top, left to the constructor. For example, DrawRectangle2(pen,
        /// brush, 10, 20, w, h, o) equals DrawRectangle(pen, brush, 20, 10, w, h, o).
        /// </summary>
        public void DrawRectangle2(PDFPen pen, PDFBrush brush, float left, float top, float width, float height,
            float orientation) {
            PDFRectangle rectangleShape =
                new PDFRectangle(pen, brush, top, left, width, height, orientation);
            this.AddGraphic(rectangleShape);
        }

        /// <summary>
        /// Outline only: the brush is null, so the rectangle is stroked with the pen and not
        /// filled; the orientation is 0.
        /// </summary>
        public void DrawRectangle(PDFPen pen, float top, float left, float width, float height) {
            PDFRectangle rectangleShape =
                new PDFRectangle(pen, null, top, left, width, height, 0);
            this.AddGraphic(rectangleShape);
        }

        public void DrawRectangle2(PDFPen pen, float left, float top, float width, float height) {
            PDFRectangle rectangleShape =
                new PDFRectangle(pen, null, top, left, width, height, 0);
            this.AddGraphic(rectangleShape);
        }

        public void DrawRectangle(PDFPen pen, float top, float left, float width, float height, float orientation) {
            PDFRectangle rectangleShape =
                new PDFRectangle(pen, null, top, left, width, height, orientation);
            this.AddGraphic(rectangleShape);
        }

        public void DrawRectangle2(PDFPen pen, float left, float top, float width, float height, float orientation) {
            PDFRectangle rectangleShape =
                new PDFRectangle(pen, null, top, left, width, height,
                    orientation);
            this.AddGraphic(rectangleShape);
        }

        /// <summary>
        /// Takes the position and size from a RectangleF; the orientation is 0.
        /// </summary>
        public void DrawRectangle(PDFPen pen, RectangleF rect) {
            PDFRectangle rectangleShape = new PDFRectangle(pen, null, rect, 0);
            this.AddGraphic(rectangleShape);
        }

        public void DrawRectangle(PDFPen pen, RectangleF rect, float orientation) {
            PDFRectangle rectangleShape = new PDFRectangle(pen, null, rect, orientation);
            this.AddGraphic(rectangleShape);
        }

        /// <summary>
        /// Fill only: the pen is null, so no outline is drawn; with a gradient or custom brush,
        /// CachePattern registers the pattern.
        /// </summary>
        public void DrawRectangle(PDFBrush brush, float top, float left, float width, float height) {
            PDFRectangle rectangleShape = new PDFRectangle(null, brush, top, left,
                width,
                height, 0);
            this.AddGraphic(rectangleShape);
        }

        public void DrawRectangle2(PDFBrush brush, float left, float top, float width, float height) {
            PDFRectangle rectangleShape = new PDFRectangle(null, brush, top, left,
                width,
                height, 0);
            this.AddGraphic(rectangleShape);
        }

        public void DrawRectangle(PDFBrush brush, float top, float left, float width, float height, float orientation) {
            PDFRectangle rectangleShape = new PDFRectangle(null, brush, top, left,
                width,
                height, orientation);
            this.AddGraphic(rectangleShape);
        }

        public void DrawRectangle2(PDFBrush brush, float left, float top, float width, float height, float orientation) {
            PDFRectangle rectangleShape = new PDFRectangle(null, brush, top, left,
                width,
                height, orientation);
            this.AddGraphic(rectangleShape);
        }

        public void DrawRectangle(PDFBrush brush, RectangleF rect) {
            PDFRectangle rectangleShape = new PDFRectangle(null, brush, rect, 0);
            this.AddGraphic(rectangleShape);
        }

        public void DrawRectangle(PDFBrush brush, RectangleF rect, float orientation) {
            PDFRectangle rectangleShape = new PDFRectangle(null, brush, rect,
                orientation);
            this.AddGraphic(rectangleShape);
        }

        /// <summary>
        /// Both stroked and filled; passing null for either pen or brush gives the same result as
        /// the single-argument overloads.
        /// </summary>
        public void DrawRectangle(PDFPen pen, PDFBrush brush, float top, float left, float width, float height) {
            PDFRectangle rectangleShape = new PDFRectangle(pen, brush, top, left, width,
                height, 0);
            this.AddGraphic(rectangleShape);
        }

        public void DrawRectangle2(PDFPen pen, PDFBrush brush, float left, float top, float width, float height) {
            PDFRectangle rectangleShape = new PDFRectangle(pen, brush, top, left, width,
                height, 0);
            this.AddGraphic(rectangleShape);
        }

        public void DrawRectangle(PDFPen pen, PDFBrush brush, float top, float left, float width, float height,
            float orientation) {
            PDFRectangle rectangleShape = new PDFRectangle(pen, brush, top, left, width,
                height, orientation);
            this.AddGraphic(rectangleShape);
        }

        public void DrawRectangle(PDFPen pen, PDFBrush brush, RectangleF rect) {
            PDFRectangle rectangleShape = new PDFRectangle(pen, brush, rect, 0);
            this.AddGraphic(rectangleShape);
        }

        public void DrawRectangle(PDFPen pen, PDFBrush brush, RectangleF rect, float orientation) {
            PDFRectangle rectangleShape = new PDFRectangle(pen, brush, rect,
                orientation);
            this.AddGraphic(rectangleShape);
        }

        /// <summary>
        /// Unlike DrawRectangle, the round rectangle constructor receives left and top in the order
        /// the caller gives them; ellipseWidth and ellipseHeight size the corner curves.
        /// </summary>
        public void DrawRoundRectangle(PDFPen pen, PDFBrush brush, float left, float top, float width, float height,
            float ellipseWidth, float ellipseHeight) {
            PDFRoundRectangle roundRectangleShape = new PDFRoundRectangle(pen, brush,
                left,
                top, width, height, ellipseWidth, ellipseHeight, 0);
            this.AddGraphic(roundRectangleShape);
        }

        public void DrawRoundRectangle(PDFPen pen, PDFBrush brush, float left, float top, float width, float height,
            float ellipseWidth, float ellipseHeight, float orientation) {
            PDFRoundRectangle roundRectangleShape = new PDFRoundRectangle(pen, brush,
                left,
                top, width, height, ellipseWidth, ellipseHeight, orientation);
            this.AddGraphic(roundRectangleShape);
        }

        public void DrawRoundRectangle(PDFPen pen, float left, float top, float width, float height, float ellipseWidth,
            float ellipseHeight) {
            PDFRoundRectangle roundRectangleShape = new PDFRoundRectangle(pen, null, left,
                top, width, height, ellipseWidth, ellipseHeight, 0);
            this.AddGraphic(roundRectangleShape);
        }

        public void DrawRoundRectangle(PDFPen pen, float left, float top, float width, float height, float ellipseWidth,
            float ellipseHeight, float orientation) {
            PDFRoundRectangle roundRectangleShape = new PDFRoundRectangle(pen, null, left,
                top, width, height, ellipseWidth, ellipseHeight, orientation);
            this.AddGraphic(roundRectangleShape);
        }

        public void DrawRoundRectangle(PDFBrush brush, float left, float top, float width, float height,
            float ellipseWidth, float ellipseHeight) {
            PDFRoundRectangle roundRectangleShape = new PDFRoundRectangle(null, brush,
                left,
                top, width, height, ellipseWidth, ellipseHeight, 0);
            this.AddGraphic(roundRectangleShape);
        }

        public void DrawRoundRectangle(PDFBrush brush, float left, float top, float width, float height,
            float ellipseWidth, float ellipseHeight, float orientation) {
            PDFRoundRectangle roundRectangleShape = new PDFRoundRectangle(null, brush,
                left,
                top, width, height, ellipseWidth, ellipseHeight, orientation);
            this.AddGraphic(roundRectangleShape);
        }

        /// <summary>
        /// Records several polygons as one graphic; the points are an array of point arrays, one
        /// per polygon.
        /// </summary>
        public void DrawPolyPolygon(PDFPen pen, PDFBrush brush, PDFPoint[][] points) {
            PDFPolyPolygon polyPolygonShape = new PDFPolyPolygon(pen, brush, points);
            this.AddGraphic(polyPolygonShape);
        }

        public void DrawPolyPolygon(PDFPen pen, PointF[][] points) {
            PDFPolyPolygon polyPolygonShape = new PDFPolyPolygon(pen, null, points);
            this.AddGraphic(polyPolygonShape);
        }

        public void DrawPolyPolygon(PDFBrush brush, PointF[][] points) {
            PDFPolyPolygon polyPolygonShape = new PDFPolyPolygon(null, brush, points);
            this.AddGraphic(polyPolygonShape);
        }

        public void DrawPolyPolygon(PDFPen pen, PDFBrush brush, PointF[][] points) {
            PDFPolyPolygon polyPolygonShape = new PDFPolyPolygon(pen, brush, points);
            this.AddGraphic(polyPolygonShape);
        }

        public void DrawPolyPolygon(PDFPen pen, PDFPoint[][] points) {
            PDFPolyPolygon polyPolygonShape = new PDFPolyPolygon(pen, null, points);
            this.AddGraphic(polyPolygonShape);
        }

        public void DrawPolyPolygon(PDFBrush brush, PDFPoint[][] points) {
            PDFPolyPolygon polyPolygonShape = new PDFPolyPolygon(null, brush, points);
            this.AddGraphic(polyPolygonShape);
        }

        /// <summary>
        /// Records one closed polygon through the points; a null pen or brush means no outline or
        /// no fill.
        /// </summary>
        public void DrawPolygon(PDFPen pen, PDFBrush brush, PDFPoint[] points) {
            PDFPolygon polygonShape = new PDFPolygon(pen, brush, points);
            this.AddGraphic(polygonShape);
        }

        public void DrawPolygon(PDFPen pen, PointF[] points) {
            PDFPolygon polygonShape = new PDFPolygon(pen, null, points);
            this.AddGraphic(polygonShape);
        }

        public void DrawPolygon(PDFBrush brush, PointF[] points) {
            PDFPolygon polygonShape = new PDFPolygon(null, brush, points);
            this.AddGraphic(polygonShape);
        }

        public void DrawPolygon(PDFPen pen, PDFBrush brush, PointF[] points) {
            PDFPolygon polygonShape = new PDFPolygon(pen, brush, points);
            this.AddGraphic(polygonShape);
        }

        public void DrawPolygon(PDFPen pen, PDFPoint[] points) {
            PDFPolygon polygonShape = new PDFPolygon(pen, null, points);
            this.AddGraphic(polygonShape);
        }

        public void DrawPolygon(PDFBrush brush, PDFPoint[] points) {
            PDFPolygon polygonShape = new PDFPolygon(null, brush, points);
            this.AddGraphic(polygonShape);
        }

        /// <summary>
        /// Sets the caller's path object's Pen and Brush and adds that same instance, so drawing
        /// one PDFPath twice with different pens leaves both entries using the last pen.
        /// </summary>
        public void DrawPath(PDFPen pen, PDFPath path) {
            path.Pen = pen;
            path.Brush = null;
            this.AddGraphic(path);
        }

        public void DrawPath(PDFBrush brush, PDFPath path) {
            path.Pen = null;
            path.Brush = brush;
            this.AddGraphic(path);
        }

        public void DrawPath(PDFPen pen, PDFBrush brush, PDFPath path) {
            path.Pen = pen;
            path.Brush = brush;
            this.AddGraphic(path);
        }

        /// <summary>
        /// Like the rectangle overloads, the "2" variants take left before top and pass top, left
        /// to the constructor, the same order as DrawEllipse.
        /// </summary>
        public void DrawEllipse2(PDFPen pen, PDFBrush brush, float left, float top, float width, float height) {
            PDFEllipse ellipseShape = new PDFEllipse(pen, brush, top, left, width,
                height);
            this.AddGraphic(ellipseShape);
        }

        public void DrawEllipse(PDFPen pen, float top, float left, float width, float height) {
            PDFEllipse ellipseShape = new PDFEllipse(pen, null, top, left, width,
                height);
            this.AddGraphic(ellipseShape);
        }

        public void DrawEllipse2(PDFPen pen, float left, float top, float width, float height) {
            PDFEllipse ellipseShape = new PDFEllipse(pen, null, top, left, width,
                height);
            this.AddGraphic(ellipseShape);
        }

        /// <summary>
        /// Ellipse inscribed in the RectangleF, outline only because the brush is null.
        /// </summary>
        public void DrawEllipse(PDFPen pen, RectangleF rect) {
            PDFEllipse ellipseShape = new PDFEllipse(pen, null, rect);
            this.AddGraphic(ellipseShape);
        }

        public void DrawEllipse(PDFBrush brush, float top, float left, float width, float height) {
            PDFEllipse ellipseShape = new PDFEllipse(null, brush, top, left, width,
                height);
            this.AddGraphic(ellipseShape);
        }

        public void DrawEllipse2(PDFBrush brush, float left, float top, float width, float height) {
            PDFEllipse ellipseShape = new PDFEllipse(null, brush, top, left, width,
                height);
            this.AddGraphic(ellipseShape);
        }

        public void DrawEllipse(PDFBrush brush, RectangleF rect) {
            PDFEllipse ellipseShape = new PDFEllipse(null, brush, rect);
            this.AddGraphic(ellipseShape);
        }

        public void DrawEllipse(PDFPen pen, PDFBrush brush, float top, float left, float width, float height) {
            PDFEllipse ellipseShape = new PDFEllipse(pen, brush, top, left, width,
                height);
            this.AddGraphic(ellipseShape);
        }

        public void DrawEllipse(PDFPen pen, PDFBrush brush, RectangleF rect) {
            PDFEllipse ellipseShape = new PDFEllipse(pen, brush, rect);
            this.AddGraphic(ellipseShape);
        }

        /// <summary>
        /// Arc on a circle: width is passed as both width and height, so width 50 gives a 50 by 50
        /// bounding box; startAngle and sweepAngle select the portion.
        /// </summary>
        public void DrawArc2(PDFPen pen, float left, float top, float width, float startAngle, float sweepAngle) {
            PDFArc arcShape = new PDFArc(pen, top, left, width, width, startAngle,
                sweepAngle);
            this.AddGraphic(arcShape);
        }

        /// <summary>
        /// Elliptical arc with separate width and height; the bounding box is passed as top, left
        /// like the other "2" overloads.
        /// </summary>
        public void DrawArc2(PDFPen pen, float left, float top, float width, float height, float startAngle,
            float sweepAngle) {
            PDFArc arcShape = new PDFArc(pen, top, left, width, height, startAngle,
                sweepAngle);
            this.AddGraphic(arcShape);
        }

        /// <summary>
        /// Circular arc taking top before left, with width used for both dimensions.
        /// </summary>
        public void DrawArc(PDFPen pen, float top, float left, float width, float startAngle, float sweepAngle) {
            PDFArc arcShape = new PDFArc(pen, top, left, width, width, startAngle,
                sweepAngle);
            this.AddGraphic(arcShape);
        }

        public void DrawArc(PDFPen pen, RectangleF rect, float startAngle, float sweepAngle) {
            PDFArc arcShape = new PDFArc(pen, rect, startAngle, sweepAngle);
            this.AddGraphic(arcShape);
        }

        /// <summary>
        /// Pie slice on a circle with width used twice; the brush fills the slice and the pen
        /// outlines it.
        /// </summary>
        public void DrawPie2(PDFPen pen, PDFBrush brush, float left, float top, float width, float startAngle,
            float sweepAngle) {
            PDFPie pieShape = new PDFPie(pen, brush, top, left, width, width, startAngle,
                sweepAngle);
            this.AddGraphic(pieShape);
        }

        public void DrawPie2(PDFPen pen, PDFBrush brush, float left, float top, float width, float height,
            float startAngle, float sweepAngle) {
            PDFPie pieShape = new PDFPie(pen, brush, top, left, width, height,
                startAngle,
                sweepAngle);
            this.AddGraphic(pieShape);
        }

        /// <summary>
        /// Outline-only circular pie slice with top before left.
        /// </summary>
        public void DrawPie(PDFPen pen, float top, float left, float width, float startAngle, float sweepAngle) {
            PDFPie pieShape = new PDFPie(pen, null, top, left, width, width, startAngle,
                sweepAngle);
            this.AddGraphic(pieShape);
        }

        public void DrawPie2(PDFPen pen, float left, float top, float width, float startAngle, float sweepAngle) {
            PDFPie pieShape = new PDFPie(pen, null, top, left, width, width, startAngle,
                sweepAngle);
            this.AddGraphic(pieShape);
        }

        /// <summary>
        /// Pie slice inside the RectangleF, outline only.
        /// </summary>
        public void DrawPie(PDFPen pen, RectangleF rect, float startAngle, float sweepAngle) {
            PDFPie pieShape = new PDFPie(pen, null, rect, startAngle, sweepAngle);
            this.AddGraphic(pieShape);
        }

        public void DrawPie(PDFBrush brush, float top, float left, float width, float startAngle, float sweepAngle) {
            PDFPie pieShape = new PDFPie(null, brush, top, left, width, width,
                startAngle,
                sweepAngle);
            this.AddGraphic(pieShape);
        }

        public void DrawPie2(PDFBrush brush, float left, float top, float width, float startAngle, float sweepAngle) {
            PDFPie pieShape = new PDFPie(null, brush, top, left, width, width,
                startAngle,
                sweepAngle);
            this.AddGraphic(pieShape);
        }

        public void DrawPie(PDFBrush brush, RectangleF rect, float startAngle, float sweepAngle) {
            PDFPie pieShape = new PDFPie(null, brush, rect, startAngle, sweepAngle);
            this.AddGraphic(pieShape);
        }

        public void DrawPie(PDFPen pen, PDFBrush brush, float top, float left, float width, float startAngle,
            float sweepAngle) {
            PDFPie pieShape = new PDFPie(pen, brush, top, left, width, width,
                startAngle,
                sweepAngle);
            this.AddGraphic(pieShape);
        }

        public void DrawPie(PDFPen pen, PDFBrush brush, RectangleF rect, float startAngle, float sweepAngle) {
            PDFPie pieShape = new PDFPie(pen, brush, rect, startAngle, sweepAngle);
            this.AddGraphic(pieShape);
        }

        /// <summary>
        /// Chord on a circle: width is used twice and, unlike pies and arcs, left and top reach the
        /// constructor in the caller's order.
        /// </summary>
        public void DrawChord(PDFPen pen, PDFBrush brush, float left, float top, float width, float startAngle,
            float sweepAngle) {
            PDFChord chordShape = new PDFChord(pen, brush, left, top, width, width,
                startAngle,
                sweepAngle);
            this.AddGraphic(chordShape);
        }

        public void DrawChord(PDFPen pen, float left, float top, float width, float startAngle, float sweepAngle) {
            PDFChord chordShape = new PDFChord(pen, null, left, top, width, width,
                startAngle,
                sweepAngle);
            this.AddGraphic(chordShape);
        }

        /// <summary>
        /// Chord inside the RectangleF, outline only.
        /// </summary>
        public void DrawChord(PDFPen pen, RectangleF rect, float startAngle, float sweepAngle) {
            PDFChord chordShape = new PDFChord(pen, null, rect, startAngle,
                sweepAngle);
            this.AddGraphic(chordShape);
        }

        public void DrawChord(PDFBrush brush, float left, float top, float width, float startAngle, float sweepAngle) {
            PDFChord chordShape = new PDFChord(null, brush, left, top, width, width,
                startAngle,
                sweepAngle);
            this.AddGraphic(chordShape);
        }

        public void DrawChord(PDFBrush brush, RectangleF rect, float startAngle, float sweepAngle) {
            PDFChord chordShape = new PDFChord(null, brush, rect, startAngle,
                sweepAngle);
            this.AddGraphic(chordShape);
        }

        public void DrawChord(PDFPen pen, PDFBrush brush, RectangleF rect, float startAngle, float sweepAngle) {
            PDFChord chordShape = new PDFChord(pen, brush, rect, startAngle, sweepAngle);
            this.AddGraphic(chordShape);
        }

        /// <summary>
        /// Cubic Bezier from the first to the fourth point, with the middle two points as control
        /// points.
        /// </summary>
        public void DrawBezier(PDFPen pen, float x1, float y1, float x2, float y2, float x3, float y3, float x4,
            float y4) {
            PDFBezier bezierShape = new PDFBezier(pen, x1, y1, x2, y2, x3, y3, x4, y4);
            this.AddGraphic(bezierShape);
        }

        public void DrawBezier(PDFPen pen, PointF pt1, PointF pt2, PointF pt3, PointF pt4) {
            PDFBezier bezierShape = new PDFBezier(pen, pt1, pt2, pt3, pt4);
            this.AddGraphic(bezierShape);
        }

        public void DrawBezier(PDFPen pen, PDFPoint pt1, PDFPoint pt2, PDFPoint pt3, PDFPoint pt4) {
            PDFBezier bezierShape = new PDFBezier(pen, pt1, pt2, pt3, pt4);
            this.AddGraphic(bezierShape);
        }

        /// <summary>
        /// Multi-segment Bezier through the given point array, stroked with one pen.
        /// </summary>
        public void DrawPolyBezier(PDFPen pen, PointF[] points) {
            PDFPolyBezier bezierShape = new PDFPolyBezier(pen, points);
            this.AddGraphic(bezierShape);
        }

        public void DrawPolyBezier(PDFPen pen, PDFPoint[] points) {
            PDFPolyBezier bezierShape = new PDFPolyBezier(pen, points);
            this.AddGraphic(bezierShape);
        }

        /// <summary>
        /// Draws an image file and returns the size measured by the image: RealWidth for
        /// KeepHeight, RealHeight for KeepWidth, and -1 for any other aspect setting.
        /// </summary>
        public float DrawImage(string fileName, float left, float top, float width, float height, float orientation,
            KeepAspectRatio keepAspectRatio) {
            PDFImage pdfImage = new PDFImage(fileName, left, top, width,
                height, orientation);
            pdfImage.KeepAspectRatio = keepAspectRatio;
            // The extension test is case-insensitive through ToLower: "Photo.JPG" selects DCT
            // compression, while "photo.jpeg" or "scan.png" select Flate.
            pdfImage.Compression =
                (fileName.ToLower().EndsWith(".jpg") ? ImageCompression.DCT : ImageCompression.Flate);
            this.AddGraphic(pdfImage);

            // The value is read after AddGraphic, once InsertGraphic has attached the image object
            // to the graphic.
            float realWidth = -1;
            if (keepAspectRatio == KeepAspectRatio.KeepHeight) {
                realWidth = pdfImage.RealWidth;
            }
            if (keepAspectRatio == KeepAspectRatio.KeepWidth) {
                realWidth = pdfImage.RealHeight;
            }
            return realWidth;
        }

        /// <summary>
        /// File image with orientation 0 and default aspect handling; compression follows the
        /// ".jpg" extension test.
        /// </summary>
        public void DrawImage(string fileName, float left, float top, float width, float height) {
            PDFImage pdfImage = new PDFImage(fileName, left, top, width,
                height, 0);
            pdfImage.Compression =
                (fileName.ToLower().EndsWith(".jpg") ? ImageCompression.DCT : ImageCompression.Flate);
            this.AddGraphic(pdfImage);
        }

        public void DrawImage(string fileName, float left, float top, float width, float height, float orientation) {
            PDFImage pdfImage = new PDFImage(fileName, left, top, width,
                height, orientation);
            pdfImage.Compression =
                (fileName.ToLower().EndsWith(".jpg") ? ImageCompression.DCT : ImageCompression.Flate);
            this.AddGraphic(pdfImage);
        }

        /// <summary>
        /// Adds an image quality value that InsertGraphic copies onto the image object; the return
        /// value follows the same KeepHeight/KeepWidth rule.
        /// </summary>
        public float DrawImage(string fileName, float left, float top, float width, float height, float orientation,
            KeepAspectRatio keepAspectRatio, long imageQuality) {
            PDFImage pdfImage = new PDFImage(fileName, left, top, width,
                height, orientation);
            pdfImage.KeepAspectRatio = keepAspectRatio;
            pdfImage.ImageQuality = imageQuality;
            pdfImage.Compression =
                (fileName.ToLower().EndsWith(".jpg") ? ImageCompression.DCT : ImageCompression.Flate);
            this.AddGraphic(pdfImage);

            float realWidth = -1;
            if (keepAspectRatio == KeepAspectRatio.KeepHeight) {
                realWidth = pdfImage.RealWidth;
            }
            if (keepAspectRatio == KeepAspectRatio.KeepWidth) {
                realWidth = pdfImage.RealHeight;
            }
            return realWidth;
        }

        /// <summary>
        /// Adds an active frame, which also takes part in FindImage matching, so different frames
        /// of one file get separate image objects.
        /// </summary>
        public float DrawImage(string fileName, float left, float top, float width, float height, float orientation,
            KeepAspectRatio keepAspectRatio, long imageQuality, int activeFrame) {
            PDFImage pdfImage = new PDFImage(fileName, left, top, width,
                height, orientation);
            pdfImage.KeepAspectRatio = keepAspectRatio;
            pdfImage.ImageQuality = imageQuality;
            pdfImage.ActiveFrame = activeFrame;
            pdfImage.Compression =
                (fileName.ToLower().EndsWith(".jpg") ? ImageCompression.DCT : ImageCompression.Flate);
            this.AddGraphic(pdfImage);

            float realWidth = -1;
            if (keepAspectRatio == KeepAspectRatio.KeepHeight) {
                realWidth = pdfImage.RealWidth;
            }
            if (keepAspectRatio == KeepAspectRatio.KeepWidth) {
                realWidth = pdfImage.RealHeight;
            }
            return realWidth;
        }

        /// <summary>
        /// Explicit compression replaces the extension test, so a ".jpg" file can be stored with
        /// Flate.
        /// </summary>
        public float DrawImage(string fileName, float left, float top, float width, float height, float orientation,
            KeepAspectRatio keepAspectRatio, long imageQuality, int activeFrame, ImageCompression compression) {
            PDFImage pdfImage = new PDFImage(fileName, left, top, width,
                height, orientation);
            pdfImage.KeepAspectRatio = keepAspectRatio;
            pdfImage.ImageQuality = imageQuality;
            pdfImage.ActiveFrame = activeFrame;
            pdfImage.Compression = compression;
            this.AddGraphic(pdfImage);

            float realWidth = -1;
            if (keepAspectRatio == KeepAspectRatio.KeepHeight) {
                realWidth = pdfImage.RealWidth;
            }
            if (keepAspectRatio == KeepAspectRatio.KeepWidth) {
                realWidth = pdfImage.RealHeight;
            }
            return realWidth;
        }

        /// <summary>
        /// Stream images have no file name to test, so Compression is left at the PDFImage default
        /// unless an overload sets it.
        /// </summary>
        public void DrawImage(Stream imageStream, float left, float top, float width, float height) {
            PDFImage pdfImage = new PDFImage(imageStream, left, top, width,
                height, 0);
            this.AddGraphic(pdfImage);
        }

        public void DrawImage(Stream imageStream, float left, float top, float width, float height, float orientation) {
            PDFImage pdfImage = new PDFImage(imageStream, left, top, width,
                height, orientation);
            this.AddGraphic(pdfImage);
        }

        /// <summary>
        /// Stream image with aspect handling; returns RealWidth for KeepHeight, RealHeight for
        /// KeepWidth, or -1.
        /// </summary>
        public float DrawImage(Stream imageStream, float left, float top, float width, float height, float orientation,
            KeepAspectRatio keepAspectRatio) {
            PDFImage pdfImage = new PDFImage(imageStream, left, top, width,
                height, orientation);
            pdfImage.KeepAspectRatio = keepAspectRatio;
            this.AddGraphic(pdfImage);

            float realWidth = -1;
            if (keepAspectRatio == KeepAspectRatio.KeepHeight) {
                realWidth = pdfImage.RealWidth;
            }
            if (keepAspectRatio == KeepAspectRatio.KeepWidth) {
                realWidth = pdfImage.RealHeight;
            }
            return realWidth;
        }

        /// <summary>
        /// Adds image quality to the stream image; compression still comes from the PDFImage
        /// default.
        /// </summary>
        public float DrawImage(Stream imageStream, float left, float top, float width, float height, float orientation,
            KeepAspectRatio keepAspectRatio, long imageQuality) {
            PDFImage pdfImage = new PDFImage(imageStream, left, top, width,
                height, orientation);
            pdfImage.KeepAspectRatio = keepAspectRatio;
            pdfImage.ImageQuality = imageQuality;
            this.AddGraphic(pdfImage);

            float realWidth = -1;
            if (keepAspectRatio == KeepAspectRatio.KeepHeight) {
                realWidth = pdfImage.RealWidth;
            }
            if (keepAspectRatio == KeepAspectRatio.KeepWidth) {
                realWidth = pdfImage.RealHeight;
            }
            return realWidth;
        }

        /// <summary>
        /// Adds the active frame, which FindImage compares when deciding whether an image object
        /// can be reused.
        /// </summary>
        public float DrawImage(Stream imageStream, float left, float top, float width, float height, float orientation,
            KeepAspectRatio keepAspectRatio, long imageQuality, int activeFrame) {
            PDFImage pdfImage = new PDFImage(imageStream, left, top, width,
                height, orientation);
            pdfImage.KeepAspectRatio = keepAspectRatio;
            pdfImage.ImageQuality = imageQuality;
            pdfImage.ActiveFrame = activeFrame;
            this.AddGraphic(pdfImage);

            float realWidth = -1;
            if (keepAspectRatio == KeepAspectRatio.KeepHeight) {
                realWidth = pdfImage.RealWidth;
            }
            if (keepAspectRatio == KeepAspectRatio.KeepWidth) {
                realWidth = pdfImage.RealHeight;
            }
            return realWidth;
        }

        /// <summary>
        /// Stream image with every setting given explicitly, including compression.
        /// </summary>
        public float DrawImage(Stream imageStream, float left, float top, float width, float height, float orientation,
            KeepAspectRatio keepAspectRatio, long imageQuality, int activeFrame, ImageCompression compression) {
            PDFImage pdfImage = new PDFImage(imageStream, left, top, width,
                height, orientation);
            pdfImage.KeepAspectRatio = keepAspectRatio;
            pdfImage.ImageQuality = imageQuality;
            pdfImage.ActiveFrame = activeFrame;
            pdfImage.Compression = compression;
            this.AddGraphic(pdfImage);

            float realWidth = -1;
            if (keepAspectRatio == KeepAspectRatio.KeepHeight) {
                realWidth = pdfImage.RealWidth;
            }
            if (keepAspectRatio == KeepAspectRatio.KeepWidth) {
                realWidth = pdfImage.RealHeight;
            }
            return realWidth;
        }

        /// <summary>
        /// Draws an in-memory Image at orientation 0; compression is left at its default.
        /// </summary>
        public void DrawImage(Image image, float left, float top, float width, float height) {
            PDFImage pdfImage = new PDFImage(image, left, top, width,
                height, 0);
            this.AddGraphic(pdfImage);
        }

        public void DrawImage(Image image, float left, float top, float width, float height, float orientation) {
            PDFImage pdfImage = new PDFImage(image, left, top, width, height,
                orientation);
            this.AddGraphic(pdfImage);
        }

        /// <summary>
        /// In-memory image with aspect handling and the same return rule as the file overloads.
        /// </summary>
        public float DrawImage(Image image, float left, float top, float width, float height, float orientation,
            KeepAspectRatio keepAspectRatio) {
            PDFImage pdfImage = new PDFImage(image, left, top, width, height,
                orientation);
            pdfImage.KeepAspectRatio = keepAspectRatio;
            this.AddGraphic(pdfImage);

            float realWidth = -1;
            if (keepAspectRatio == KeepAspectRatio.KeepHeight) {
                realWidth = pdfImage.RealWidth;
            }
            if (keepAspectRatio == KeepAspectRatio.KeepWidth) {
                realWidth = pdfImage.RealHeight;
            }
            return realWidth;
        }

        public float DrawImage(Image image, float left, float top, float width, float height, float orientation,
            KeepAspectRatio keepAspectRatio, long imageQuality) {
            PDFImage pdfImage = new PDFImage(image, left, top, width, height,
                orientation);
            pdfImage.KeepAspectRatio = keepAspectRatio;
            pdfImage.ImageQuality = imageQuality;
            this.AddGraphic(pdfImage);

            float realWidth = -1;
            if (keepAspectRatio == KeepAspectRatio.KeepHeight) {
                realWidth = pdfImage.RealWidth;
            }
            if (keepAspectRatio == KeepAspectRatio.KeepWidth) {
                realWidth = pdfImage.RealHeight;
            }
            return realWidth;
        }

        public float DrawImage(Image image, float left, float top, float width, float height, float orientation,
            KeepAspectRatio keepAspectRatio, long imageQuality, int activeFrame) {
            PDFImage pdfImage = new PDFImage(image, left, top, width, height,
                orientation);
            pdfImage.KeepAspectRatio = keepAspectRatio;
            pdfImage.ImageQuality = imageQuality;
            pdfImage.ActiveFrame = activeFrame;
            this.AddGraphic(pdfImage);

            float realWidth = -1;
            if (keepAspectRatio == KeepAspectRatio.KeepHeight) {
                realWidth = pdfImage.RealWidth;
            }
            if (keepAspectRatio == KeepAspectRatio.KeepWidth) {
                realWidth = pdfImage.RealHeight;
            }
            return realWidth;
        }

        /// <summary>
        /// In-memory image with quality, frame and compression given explicitly.
        /// </summary>
        public float DrawImage(Image image, float left, float top, float width, float height, float orientation,
            KeepAspectRatio keepAspectRatio, long imageQuality, int activeFrame, ImageCompression compression) {
            PDFImage pdfImage = new PDFImage(image, left, top, width, height,
                orientation);
            pdfImage.KeepAspectRatio = keepAspectRatio;
            pdfImage.ImageQuality = imageQuality;
            pdfImage.ActiveFrame = activeFrame;
            pdfImage.Compression = compression;
            this.AddGraphic(pdfImage);

            float realWidth = -1;
            if (keepAspectRatio == KeepAspectRatio.KeepHeight) {
                realWidth = pdfImage.RealWidth;
            }
            if (keepAspectRatio == KeepAspectRatio.KeepWidth) {
                realWidth = pdfImage.RealHeight;
            }
            return realWidth;
        }

        /// <summary>
        /// Draws a copy of an existing PDFImage at a new position and size while keeping its
        /// orientation and settings, so one PDFImage can be placed many times; FindImage can then
        /// share a single image object among the copies.
        /// </summary>
        public float DrawImage(PDFImage image, float left, float top, float width, float height) {
            PDFImage newPdfImage = new PDFImage("", left, top, width,
                height, image.Orientation);
            newPdfImage.FileName = image.FileName;
            // Copies the source image's two pdf4net_symbol00 values, which InsertGraphic passes to
            // FindImage and to the image object constructor.
            newPdfImage.pdf4net_symbol00(image.pdf4net_symbol00());
            newPdfImage.pdf4net_symbol00(image.pdf4net_symbol00());
            newPdfImage.KeepAspectRatio = image.KeepAspectRatio;
            newPdfImage.ImageQuality = image.ImageQuality;
            newPdfImage.ActiveFrame = image.ActiveFrame;
            newPdfImage.Mask = image.Mask;
            newPdfImage.Compression = image.Compression;
            newPdfImage.UseEmbeddedAlphaChannel = image.UseEmbeddedAlphaChannel;
            newPdfImage.Interpolate = image.Interpolate;
            this.AddGraphic(newPdfImage);

            // Reads the result from the copy, because the copy is the graphic that was added and
            // received the image object.
            float realWidth = -1;
            if (newPdfImage.KeepAspectRatio == KeepAspectRatio.KeepHeight) {
                realWidth = newPdfImage.RealWidth;
            }
            if (newPdfImage.KeepAspectRatio == KeepAspectRatio.KeepWidth) {
                realWidth = newPdfImage.RealHeight;
            }
            return realWidth;
        }

        /// <summary>
        /// Draws raw image bytes with their pixel dimensions given explicitly, following the same
        /// return rule as the other aspect-aware overloads.
        /// </summary>
        public float DrawImage(byte[] ccittImage, int pixelWidth, int pixelHeight, float left, float top, float width,
            float height, float orientation, KeepAspectRatio keepAspectRatio) {
            PDFImage pdfCcittImage = new PDFImage(ccittImage,
                pixelWidth, pixelHeight, left,
                top, width, height, orientation);
            pdfCcittImage.KeepAspectRatio = keepAspectRatio;
            this.AddGraphic(pdfCcittImage);

            float realWidth = -1;
            if (keepAspectRatio == KeepAspectRatio.KeepHeight) {
                realWidth = pdfCcittImage.RealWidth;
            }
            if (keepAspectRatio == KeepAspectRatio.KeepWidth) {
                realWidth = pdfCcittImage.RealHeight;
            }
            return realWidth;
        }

        /// <summary>
        /// Draws uncompressed bitmap bytes, optionally with palette data; the return value follows
        /// the KeepHeight/KeepWidth rule.
        /// </summary>
        internal float DrawRawImage(byte[] data, bool hasPaletteData, int pixelWidth, int pixelHeight, float left, float top, float width,
            float height, float orientation, KeepAspectRatio keepAspectRatio) {
            PDFImage pdfRawBitmapImage = new PDFImage(data,
                hasPaletteData, pixelWidth, pixelHeight, 24,
                left, top, width, height, orientation);
            pdfRawBitmapImage.KeepAspectRatio = keepAspectRatio;
            this.AddGraphic(pdfRawBitmapImage);

            float realWidth = -1;
            if (keepAspectRatio == KeepAspectRatio.KeepHeight) {
                realWidth = pdfRawBitmapImage.RealWidth;
            }
            if (keepAspectRatio == KeepAspectRatio.KeepWidth) {
                realWidth = pdfRawBitmapImage.RealHeight;
            }
            return realWidth;
        }

        /// <summary>
        /// Does nothing when the font is null; otherwise records a multi-line text run whose font
        /// CacheFont registers by exact type in InsertGraphic.
        /// </summary>
        internal void DrawMultipleTextRun(string text, PDFFont font, PDFBrush brush, TextAlign textAlign, float x, float y,
            float width, float height, float lineSpacing, float orientation, float letterSpacing, int horzScale,
            int vertScale, string baselineAlign, bool autoUpdatePosition) {
            if (font == null) {
                return;
            }
            pdf4net_symbol09.pdf4net_symbol001 multipleTextRunShape = new pdf4net_symbol09.pdf4net_symbol001(text, font, brush, textAlign, x, y, width,
                height, lineSpacing, orientation, letterSpacing, horzScale, vertScale, baselineAlign,
                autoUpdatePosition);
            this.AddGraphic(multipleTextRunShape);
        }

        /// <summary>
        /// Single-line text run; a null font silently records nothing.
        /// </summary>
        internal void DrawTextRun(string text, PDFFont font, PDFBrush brush, TextAlign textAlign, float x, float y,
            float width, float lineSpacing, float orientation, float letterSpacing, int horzScale, int vertScale,
            string baselineAlign, bool autoUpdatePosition) {
            if (font == null) {
                return;
            }
            pdf4net_symbol05.pdf4net_symbol06 textShape = new pdf4net_symbol05.pdf4net_symbol06(text, font, brush, x, y, width,
                lineSpacing, orientation, letterSpacing, textAlign, horzScale, vertScale, baselineAlign, autoUpdatePosition);
            this.AddGraphic(textShape);
        }

        /// <summary>
        /// Internal overload that also passes autoUpdatePosition to the PDFText constructor; a null
        /// font records nothing.
        /// </summary>
        internal void DrawText(string text, PDFFont font, PDFPen pen, PDFBrush brush, float x, float y,
            float orientation, TextAlign textAlign, bool autoUpdatePosition) {
            if (font == null) {
                return;
            }
            PDFText textShape = new PDFText(text, font, pen, brush, x, y, orientation,
                textAlign, autoUpdatePosition);
            this.AddGraphic(textShape);
        }

        /// <summary>
        /// Text at x,y with the given orientation and alignment; the font is registered through
        /// InsertGraphic.
        /// </summary>
        public void DrawText(string text, PDFFont font, PDFPen pen, PDFBrush brush, float x, float y,
            float orientation, TextAlign align) {
            if (font == null) {
                return;
            }
            PDFText textShape = new PDFText(text, font, pen, brush, x, y, orientation, align);
            this.AddGraphic(textShape);
        }

        /// <summary>
        /// Defaults to orientation 0 and TopLeft alignment.
        /// </summary>
        public void DrawText(string text, PDFFont font, PDFPen pen, PDFBrush brush, float x, float y) {
            if (font == null) {
                return;
            }
            PDFText textShape = new PDFText(text, font, pen, brush, x, y, 0, TextAlign.TopLeft);
            this.AddGraphic(textShape);
        }

        public void DrawText(string text, PDFFont font, PDFPen pen, PDFBrush brush, float x, float y,
            float orientation) {
            if (font == null) {
                return;
            }
            PDFText textShape = new PDFText(text, font, pen, brush, x, y, orientation, TextAlign.TopLeft);
            this.AddGraphic(textShape);
        }

        /// <summary>
        /// HTML-formatted text with orientation 0 and TopLeft alignment; every font returned by the
        /// graphic's dhq() is registered.
        /// </summary>
        public void DrawHTMLText(string text, PDFFont font, PDFPen pen, PDFBrush brush, float x, float y) {
            if (font == null) {
                return;
            }
            PDFHTMLText htmlTextShape = new PDFHTMLText(text, font, pen, brush, x, y, 0,
                TextAlign.TopLeft);
            this.AddGraphic(htmlTextShape);
        }

        public void DrawHTMLText(string text, PDFFont font, PDFPen pen, PDFBrush brush, float x, float y,
            float orientation) {
            if (font == null) {
                return;
            }
            PDFHTMLText htmlTextShape = new PDFHTMLText(text, font, pen, brush, x, y,
                orientation, TextAlign.TopLeft);
            this.AddGraphic(htmlTextShape);
        }

        public void DrawHTMLText(string text, PDFFont font, PDFPen pen, PDFBrush brush, float x, float y,
            float orientation, TextAlign align) {
            if (font == null) {
                return;
            }
            PDFHTMLText htmlTextShape = new PDFHTMLText(text, font, pen, brush, x, y,
                orientation, align);
            this.AddGraphic(htmlTextShape);
        }

        /// <summary>
        /// The fonts collection is assigned before AddGraphic, so it is already in place when
        /// InsertGraphic reads the graphic's fonts from dhq().
        /// </summary>
        public void DrawHTMLText(string text, PDFFont font, PDFPen pen, PDFBrush brush, float x, float y,
            float orientation, TextAlign align, Hashtable fontsCollection) {
            if (font == null) {
                return;
            }
            PDFHTMLText htmlTextShape = new PDFHTMLText(text, font, pen, brush, x, y,
                orientation, align);
            htmlTextShape.FontsCollection = fontsCollection;
            this.AddGraphic(htmlTextShape);
        }

        /// <summary>
        /// Text flowed into a box with the given format options; a null font records nothing.
        /// </summary>
        public void DrawTextBox(string text, PDFFont font, PDFPen pen, PDFBrush brush, float left, float top,
            float width, float height, PDFTextFormatOptions textFormatOptions) {
            if (font == null) {
                return;
            }
            PDFTextBox textBoxShape = new PDFTextBox(text, font, pen, brush, left,
                top, width, height, textFormatOptions);
            this.AddGraphic(textBoxShape);
        }

        /// <summary>
        /// Defaults to orientation 0, TopLeft alignment, clipping on and line spacing 0.
        /// </summary>
        public void DrawTextBox(string text, PDFFont font, PDFPen pen, PDFBrush brush, float left, float top,
            float width, float height) {
            if (font == null) {
                return;
            }
            PDFTextBox textBoxShape = new PDFTextBox(text, font, pen, brush, left,
                top, width, height, 0, TextAlign.TopLeft, true, 0);
            this.AddGraphic(textBoxShape);
        }

        public void DrawTextBox(string text, PDFFont font, PDFPen pen, PDFBrush brush, float left, float top,
            float width, float height, float orientation) {
            if (font == null) {
                return;
            }
            PDFTextBox textBoxShape = new PDFTextBox(text, font, pen, brush, left,
                top, width, height, orientation, TextAlign.TopLeft, true, 0);
            this.AddGraphic(textBoxShape);
        }

        public void DrawTextBox(string text, PDFFont font, PDFPen pen, PDFBrush brush, float left, float top,
            float width, float height, float orientation, TextAlign align) {
            if (font == null) {
                return;
            }
            PDFTextBox textBoxShape = new PDFTextBox(text, font, pen, brush, left,
                top, width, height, orientation, align, true, 0);
            this.AddGraphic(textBoxShape);
        }

        /// <summary>
        /// Same as the defaults, but the caller decides whether text outside the box is clipped.
        /// </summary>
        public void DrawTextBox(string text, PDFFont font, PDFPen pen, PDFBrush brush, float left, float top,
            float width, float height, float orientation, TextAlign align, bool clipText) {
            if (font == null) {
                return;
            }
            PDFTextBox textBoxShape = new PDFTextBox(text, font, pen, brush, left,
                top, width, height, orientation, align, clipText, 0);
            this.AddGraphic(textBoxShape);
        }

        public void DrawTextBox(string text, PDFFont font, PDFPen pen, PDFBrush brush, float left, float top,
            float width, float height, float orientation, TextAlign align, bool clipText, float lineSpacing) {
            if (font == null) {
                return;
            }
            PDFTextBox textBoxShape = new PDFTextBox(text, font, pen, brush, left,
                top, width, height, orientation, align, clipText, lineSpacing);
            this.AddGraphic(textBoxShape);
        }

        /// <summary>
        /// HTML text box with new default format options, starting from 0.
        /// </summary>
        public void DrawHTMLTextBox(string text, PDFFont font, PDFPen pen, PDFBrush brush, float left, float top,
            float width, float height) {
            if (font == null) {
                return;
            }
            PDFHTMLTextBox htmlTextBoxShape =
                new PDFHTMLTextBox(text, font, pen, brush, left, top, width, height, new PDFTextFormatOptions(),
                    0);
            this.AddGraphic(htmlTextBoxShape);
        }

        public void DrawHTMLTextBox(string text, PDFFont font, PDFPen pen, PDFBrush brush, float left, float top,
            float width, float height, PDFTextFormatOptions textFormatOptions) {
            if (font == null) {
                return;
            }
            PDFHTMLTextBox htmlTextBoxShape =
                new PDFHTMLTextBox(text, font, pen, brush, left, top, width, height, textFormatOptions, 0);
            this.AddGraphic(htmlTextBoxShape);
        }

        /// <summary>
        /// startDisplayFrom is passed unchanged to the HTML text box constructor.
        /// </summary>
        public void DrawHTMLTextBox(string text, PDFFont font, PDFPen pen, PDFBrush brush, float left, float top,
            float width, float height, PDFTextFormatOptions textFormatOptions, int startDisplayFrom) {
            if (font == null) {
                return;
            }
            PDFHTMLTextBox htmlTextBoxShape =
                new PDFHTMLTextBox(text, font, pen, brush, left, top, width, height, textFormatOptions,
                    startDisplayFrom);
            this.AddGraphic(htmlTextBoxShape);
        }

        /// <summary>
        /// The fonts collection is set before the box is added, so it is in place when
        /// InsertGraphic collects fonts.
        /// </summary>
        public void DrawHTMLTextBox(string text, PDFFont font, PDFPen pen, PDFBrush brush, float left, float top,
            float width, float height, PDFTextFormatOptions textFormatOptions, int startDisplayFrom,
            Hashtable fontsCollection) {
            if (font == null) {
                return;
            }
            PDFHTMLTextBox htmlTextBoxShape =
                new PDFHTMLTextBox(text, font, pen, brush, left, top, width, height, textFormatOptions,
                    startDisplayFrom);
            htmlTextBoxShape.FontsCollection = fontsCollection;
            this.AddGraphic(htmlTextBoxShape);
        }

        /// <summary>
        /// Public entry point; uses the even-odd setting true.
        /// </summary>
        public void SetClipRegion(PDFGraphic clipGraphic) {
            this.SetClipRegion(clipGraphic, true);
        }

        /// <summary>
        /// Starts clipping to the shape; only one clip can be active at a time, so a second call
        /// before ResetClipRegion or RestoreGraphicsState throws InvalidOperationException.
        /// </summary>
        internal void SetClipRegion(PDFGraphic clipGraphic, bool evenOddEffect) {
            if (this.isClipMode) {
                throw new InvalidOperationException(
                    "A clipping region is already active.");
            }
            // Only rectangles, round rectangles, polygons, pies, paths and ellipses are accepted;
            // any other graphic, null included, throws ArgumentException.
            if (clipGraphic is PDFRectangle || clipGraphic is PDFRoundRectangle || clipGraphic is PDFPolygon || clipGraphic is PDFPie || clipGraphic is PDFPath || clipGraphic is PDFEllipse) {
                PDFClippingRegion shapeClippingRegion = new PDFClippingRegion(clipGraphic);
                shapeClippingRegion.pdf4net_symbol00(evenOddEffect);
                this.AddGraphic(shapeClippingRegion);
                // Clip mode is set only after the clip graphic is recorded; a rejected shape
                // leaves the state unchanged.
                this.isClipMode = true;
            } else {
                throw new ArgumentException(
                    "The graphic object can not be set as a clipping region", "clipGraphic");
            }
        }

        /// <summary>
        /// Records a restore of one graphics state and clears clip mode; when no clip is active,
        /// nothing is recorded.
        /// </summary>
        public void ResetClipRegion() {
            if (this.isClipMode) {
                this.RestoreGraphicStates(1);
                this.isClipMode = false;
            }
        }

        /// <summary>
        /// Records a clipping-region graphic with no shape whose count tells it how many saved
        /// states to restore.
        /// </summary>
        internal void RestoreGraphicStates(int graphicObjectCount) {
            PDFClippingRegion clippingRegionShape = new PDFClippingRegion(null);
            clippingRegionShape.pdf4net_symbol00(graphicObjectCount);
            this.AddGraphic(clippingRegionShape);
        }

        /// <summary>
        /// Clamps the percentage to 0 through 100 and records a graphic state with alpha (100 - t)
        /// / 100 for both values: 25 gives 0.75, 0 gives 1, and 150 is clamped to 100 and gives 0.
        /// </summary>
        public void SetTransparency(float transparency) {
            if (transparency > 100) {
                transparency = 100;
            }
            if (transparency < 0) {
                transparency = 0;
            }

            // A new state object is built on each call; CacheGraphicState merges it with an equal
            // state cached earlier.
            pdf4net_symbol04.pdf4net_symbol031 pdfGraphicState = new pdf4net_symbol04.pdf4net_symbol031();
            pdfGraphicState.pdf4net_symbol00((100 - transparency) / 100);
            pdfGraphicState.pdf4net_symbol01((100 - transparency) / 100);
            pdf4net_symbol02.h setGraphicStateShape = new pdf4net_symbol02.h();
            setGraphicStateShape.pdf4net_symbol00(pdfGraphicState);
            this.AddGraphic(setGraphicStateShape);
        }

        /// <summary>
        /// Records a graphic state carrying the blend mode; equal states are merged by
        /// CacheGraphicState.
        /// </summary>
        public void SetBlendMode(BlendMode blendMode) {
            pdf4net_symbol04.pdf4net_symbol031 pdfGraphicState = new pdf4net_symbol04.pdf4net_symbol031();
            pdfGraphicState.pdf4net_symbol00(blendMode);
            pdf4net_symbol02.h setGraphicStateShape = new pdf4net_symbol02.h();
            setGraphicStateShape.pdf4net_symbol00(pdfGraphicState);
            this.AddGraphic(setGraphicStateShape);
        }

        /// <summary>
        /// Records a save-state graphic; the flag false marks it as a save, not a restore.
        /// </summary>
        internal void SaveGraphicsState() {
            pdf4net_symbol01.pdf4net_symbol011 pdfGraphicsStateShape = new pdf4net_symbol01.pdf4net_symbol011();
            pdfGraphicsStateShape.pdf4net_symbol00(false);
            this.AddGraphic(pdfGraphicsStateShape);
        }

        /// <summary>
        /// Records a restore-state graphic and clears clip mode; transformCount is not reset,
        /// unlike ResetTransform.
        /// </summary>
        internal void RestoreGraphicsState() {
            pdf4net_symbol01.pdf4net_symbol011 pdfGraphicsStateShape = new pdf4net_symbol01.pdf4net_symbol011();
            pdfGraphicsStateShape.pdf4net_symbol00(true);
            this.AddGraphic(pdfGraphicsStateShape);
            this.isClipMode = false;
        }

        /// <summary>
        /// Each call increments transformCount so that ResetTransform can later restore the same
        /// number of states; addToPrevious is passed to the transform graphic.
        /// </summary>
        internal void Transform(float a, float b, float c, float d, float e, float f, bool addToPrevious) {
            this.transformCount++;
            pdf4net_symbol07.pdf4net_symbol011 pdfTransform = new pdf4net_symbol07.pdf4net_symbol011(a, b, c, d, e, f, addToPrevious);
            this.AddGraphic(pdfTransform);
        }

        /// <summary>
        /// Same as the six-value overload above, with addToPrevious false.
        /// </summary>
        internal void Transform(float a, float b, float c, float d, float e, float f) {
            this.transformCount++;
            pdf4net_symbol07.pdf4net_symbol011 pdfTransform = new pdf4net_symbol07.pdf4net_symbol011(a, b, c, d, e, f, false);
            this.AddGraphic(pdfTransform);
        }

        /// <summary>
        /// An identity matrix (1, 0, 0, 1, 0, 0) is treated as a reset, which restores every
        /// transform recorded since the last reset; any other matrix is added on top.
        /// </summary>
        internal void ApplyTransform(float a, float b, float c, float d, float e, float f) {
            if (a == 1 && b == 0 && c == 0 && d == 1 && e == 0 && f == 0) {
                this.ResetTransform();
            } else {
                this.Transform(a, b, c, d, e, f, true);
            }
        }

        /// <summary>
        /// Translation matrix (1, 0, 0, 1, x, y) added on top of the current transform.
        /// </summary>
        internal void TranslateTransform(float x, float y) {
            this.Transform(1, 0, 0, 1, x, y, true);
        }

        /// <summary>
        /// Scaling matrix (x, 0, 0, y, 0, 0); for example, 2, 0.5 doubles widths and halves
        /// heights.
        /// </summary>
        internal void ScaleTransform(float x, float y) {
            this.Transform(x, 0, 0, y, 0, 0, true);
        }

        internal void RotateTransform(float angle) {
            // The angle is in degrees: 90 gives sin 1 and cos about 0, which yields the matrix (0,
            // 1, -1, 0, 0, 0).
            float m12 = (float)Math.Sin(angle * Math.PI / 180.0);
            float m11 = (float)Math.Cos(angle * Math.PI / 180.0);
            Transform(m11, m12, -m12, m11, 0, 0, true);
        }

        /// <summary>
        /// Records one restore for all transforms since the last reset: after three Transform calls
        /// it records a restore of 3 and sets the counter back to 0. A reset with no transforms
        /// records a restore of 0.
        /// </summary>
        internal void ResetTransform() {
            this.RestoreGraphicStates(this.transformCount);
            this.transformCount = 0;
        }

        /// <summary>
        /// Records a logical unit change as a graphic at the current position in the list; the lub
        /// field is not changed.
        /// </summary>
        public void SetLogicalUnit(PDFLogicalUnitBase logicalUnit) {
            pdf4net_symbol00.pdf4net_symbol03 setLogicalUnitShape = new pdf4net_symbol00.pdf4net_symbol03(logicalUnit);
            this.AddGraphic(setLogicalUnitShape);
        }

        /// <summary>
        /// Records an origin change at the end of the list, so it affects only graphics drawn after
        /// it.
        /// </summary>
        public void SetOrigin(float newXAxisOrigin, float newYAxisOrigin) {
            pdf4net_symbol011.pdf4net_symbol04 setOriginShape = new pdf4net_symbol011.pdf4net_symbol04();
            setOriginShape.pdf4net_symbol00(newXAxisOrigin);
            setOriginShape.pdf4net_symbol01(newYAxisOrigin);
            this.AddGraphic(setOriginShape);
        }

        /// <summary>
        /// Inserts the origin graphic at index 0, so it takes effect before every graphic already
        /// recorded.
        /// </summary>
        internal void InsertOrigin(float newXAxisOrigin, float newYAxisOrigin) {
            pdf4net_symbol011.pdf4net_symbol04 setOriginShape = new pdf4net_symbol011.pdf4net_symbol04();
            setOriginShape.pdf4net_symbol00(newXAxisOrigin);
            setOriginShape.pdf4net_symbol01(newYAxisOrigin);
            this.InsertGraphic(0, setOriginShape);
        }

        /// <summary>
        /// Records a reset-origin graphic; the origin fields are not changed here.
        /// </summary>
        internal void ResetOrigin() {
            pdf4net_symbol09.pdf4net_symbol04 pdfResetOriginShape = new pdf4net_symbol09.pdf4net_symbol04();
            this.AddGraphic(pdfResetOriginShape);
        }

        /// <summary>
        /// Records the axes change as a graphic; the XAxisDirection and YAxisDirection fields keep
        /// their values.
        /// </summary>
        public void SetAxesDirection(XAxisDirection xAxisDirection, YAxisDirection yAxisDirection) {
            pdf4net_symbol00.pdf4net_symbol031 setAxesDirectionShape =
                new pdf4net_symbol00.pdf4net_symbol031(xAxisDirection, yAxisDirection);
            this.AddGraphic(setAxesDirectionShape);
        }

        /// <summary>
        /// Binds the barcode to this canvas before calling Render, so the barcode has its target
        /// canvas when it renders.
        /// </summary>
        public void DrawBarcode(PDFBarcode barcode) {
            barcode.pdf4net_symbol00(this);
            barcode.Render();
        }

        /// <summary>
        /// Position is set on the barcode before binding and rendering, so Render uses the new Left
        /// and Top.
        /// </summary>
        public void DrawBarcode(PDFBarcode barcode, float left, float top) {
            barcode.Left = left;
            barcode.Top = top;
            barcode.pdf4net_symbol00(this);
            barcode.Render();
        }

        /// <summary>
        /// Draws a form XObject through a new wrapper, so the same form can be placed many times;
        /// PDFMetafile instances are rejected with an exception that points to DrawMetafile.
        /// </summary>
        public void DrawFormXObject(PDFFormXObject formXObject, float left, float top, float width, float height) {
            if (formXObject is PDFMetafile) {
                throw new Exception(
                    "Use DrawMetafile method to draw a metafile on the page.");
            }

            // The wrapper keeps the source's own Width and Height, while the requested width and
            // height go into pdf4net_symbol00 and pdf4net_symbol01.
            PDFFormXObject pdfFormXObject = new PDFFormXObject(formXObject);
            pdfFormXObject.Left = left;
            pdfFormXObject.Top = top;
            pdfFormXObject.Width = formXObject.Width;
            pdfFormXObject.Height = formXObject.Height;
            pdfFormXObject.pdf4net_symbol00(width);
            pdfFormXObject.pdf4net_symbol01(height);
            this.AddGraphic(pdfFormXObject);
        }

        /// <summary>
        /// Same as the overload above, with an orientation set on the wrapper before it is added.
        /// </summary>
        public void DrawFormXObject(PDFFormXObject formXObject, float left, float top, float width,
            float height, float orientation) {
            if (formXObject is PDFMetafile) {
                throw new Exception(
                    "Use DrawMetafile method to draw a metafile on the page.");
            }

            PDFFormXObject pdfFormXObject = new PDFFormXObject(formXObject);
            pdfFormXObject.Left = left;
            pdfFormXObject.Top = top;
            pdfFormXObject.Width = formXObject.Width;
            pdfFormXObject.Height = formXObject.Height;
            pdfFormXObject.pdf4net_symbol00(width);
            pdfFormXObject.pdf4net_symbol01(height);
            pdfFormXObject.Orientation = orientation;
            this.AddGraphic(pdfFormXObject);
        }
        #endregion
    }
    #endregion
}
