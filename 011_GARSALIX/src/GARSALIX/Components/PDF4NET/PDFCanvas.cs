/*
 * Collects the graphics drawn on one PDF page and turns them into content streams, resource
 * dictionary text, link annotations and cross-reference entries. Graphics enter through
 * pdf4net_symbol05, which Add and every Draw method call. That method puts links in their own list
 * and caches fonts, images, patterns and form XObjects with the canvas, page and document. Saving
 * follows one of two paths. BuildContentObjects fills contentObjects with stream objects, which
 * AssignContentObjectIDs numbers and SaveContentObjects writes. The pdf4net_symbol02 override
 * instead writes streams at once and records int[3] entries for the reference and xref methods.
 * Every method that reads contentObjects must match the path that filled it.
 */
namespace GARSALIX.Components.PDF4NET;

using System;
using System.IO;
using System.Collections;

using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;
using GARSALIX.Components.PDF4NET.Graphics.Shapes.Transparency;
using GARSALIX.Components.PDF4NET.PDFFile;

/// <summary>
/// Inherits the graphics, images, patterns and graphicStates lists and the ownerPage and lub fields
/// from PDFBasicCanvas. This class adds the page-level bookkeeping for content objects, links,
/// layers and imported content.
/// </summary>
public sealed class PDFCanvas : PDFBasicCanvas
{
    /// <summary>
    /// After BuildContentObjects and AddCloseLayerObject this holds
    /// pdf4net_symbol02.pdf4net_symbol08 stream objects. After pdf4net_symbol02 and WriteCloseLayer
    /// it holds int[3] records of object number, byte offset and kind (0 content, 1 close layer).
    /// Methods using the 'as' cast get null for an int[] element and then throw
    /// NullReferenceException. Methods casting to int[] throw InvalidCastException on a stream
    /// object.
    /// </summary>
    private ArrayList contentObjects = new ArrayList();
    /// <summary>
    /// On an imported page, false keeps the original content streams, wrapped in q/Q ahead of new
    /// drawing, and suppresses the page Background. True leaves the original streams out and lets
    /// the background be drawn.
    /// </summary>
    private bool replaceImportedContent;
    /// <summary>
    /// Marks a canvas whose output is enclosed in a /OC ... BDC marked-content sequence for
    /// canvasLayer. Such a canvas never carries the imported page's original streams or the page
    /// background.
    /// </summary>
    private bool isLayerCanvas;
    /// <summary>
    /// Read only when isLayerCanvas is true. It must be set by then, because both content builders
    /// dereference it to write the BDC operand.
    /// </summary>
    private PDFLayer canvasLayer;
    /// <summary>
    /// PDFLink graphics kept out of graphics so they are not drawn into the content stream.
    /// WriteLinks, WriteLinkXRef, GetLinkReferences and GetAnnotationReferences walk this list.
    /// </summary>
    private ArrayList links;
    /// <summary>
    /// Child layers of the canvas. A non-empty list defers the closing EMC to AddCloseLayerObject
    /// or WriteCloseLayer, and the layers add entries to every resource sub-dictionary.
    /// </summary>
    private PDFLayers layers;
    /// <summary>
    /// Every pdf4net_symbol07.pdf4net_symbol021 graphic registered through pdf4net_symbol05, in the
    /// order added. GetResourceDictionaries merges their resources into this page's dictionaries.
    /// </summary>
    private ArrayList importedContentGraphics;

    /// <summary>
    /// Stores the page and its LogicalUnit in the base fields ownerPage and lub; the capacity of 8
    /// only sizes the first allocation of links. Both flags start false, so a new canvas on an
    /// imported page keeps the imported content until told otherwise.
    /// </summary>
    internal PDFCanvas(PDFPage page)
    {
        ownerPage = page;
        lub = page.LogicalUnit;
        links = new ArrayList(8);
        importedContentGraphics = new ArrayList();
        replaceImportedContent = false;
        isLayerCanvas = false;
        layers = new PDFLayers(page);
    }

    /// <summary>
    /// Returns the live list, not a copy. Its element type depends on which save path ran last.
    /// </summary>
    internal ArrayList ContentObjects
    {
        get { return contentObjects; }
    }

    internal bool ReplaceImportedContent
    {
        get { return replaceImportedContent; }
        set { replaceImportedContent = value; }
    }

    internal bool IsLayerCanvas
    {
        get { return isLayerCanvas; }
        set { isLayerCanvas = value; }
    }

    internal PDFLayer CanvasLayer
    {
        get { return canvasLayer; }
        set { canvasLayer = value; }
    }

    /// <summary>
    /// Live list. Adding to it directly skips the document counter step and the caching that
    /// pdf4net_symbol05 performs for links.
    /// </summary>
    internal ArrayList Links
    {
        get { return links; }
    }

    public PDFLayers Layers
    {
        get { return layers; }
    }

    internal ArrayList ImportedContentGraphics
    {
        get { return importedContentGraphics; }
    }

    /// <summary>
    /// Clears and drops importedContentGraphics and layers before calling the base, which leaves
    /// both fields null. GetResourceDictionaries, GetLayerPropertyReferences, AddCloseLayerObject
    /// and WriteCloseLayer would then throw NullReferenceException. This call therefore has to come
    /// after all output for the page.
    /// </summary>
    internal override void pdf4net_symbol04()
    {
        this.importedContentGraphics.Clear();
        this.importedContentGraphics = null;
        this.layers.dia();
        this.layers = null;
        base.pdf4net_symbol04();
    }

    /// <summary>
    /// Builds one '/key N 0 R' line per child layer. The key comes from the layer's
    /// pdf4net_symbol00().ahn() and N from its PDFBaseObject.pdf4net_symbol00(). For example, key
    /// L1 with number 12 gives '/L1 12 0 R' plus a newline. With no layers the builder stays empty.
    /// </summary>
    internal System.Text.StringBuilder GetLayerPropertyReferences()
    {
        System.Text.StringBuilder content = new System.Text.StringBuilder("");
        for (int i = 0; i < this.layers.Count; i++)
        {
            content.AppendFormat("/{0} {1} 0 R\n", this.layers[i].pdf4net_symbol00().ahn(),
                                 ((PDFBaseObject) this.layers[i].pdf4net_symbol00()).pdf4net_symbol00());
        }
        return content;
    }

    /// <summary>
    /// Produces the text of seven resource sub-dictionaries in the fixed order Font, XObject,
    /// ExtGState, ColorSpace, Pattern, Shading, Properties. Each builder starts with its '/Key
    /// &lt;&lt;' opener and receives entries from every imported-content graphic, then the layers'
    /// share. Each is closed last, so every sub-dictionary is emitted even when empty, as '/Font
    /// &lt;&lt;' followed directly by '&gt;&gt;'.
    /// </summary>
    internal string GetResourceDictionaries()
    {
        System.Text.StringBuilder resourcesList = new System.Text.StringBuilder();
        resourcesList.Append("/Font <<\n");
        System.Text.StringBuilder xObjectList = new System.Text.StringBuilder();
        xObjectList.Append("/XObject <<\n");
        System.Text.StringBuilder gsStatesList = new System.Text.StringBuilder();
        gsStatesList.Append("/ExtGState <<\n");
        System.Text.StringBuilder colorSpaceList = new System.Text.StringBuilder();
        colorSpaceList.Append("/ColorSpace <<\n");
        System.Text.StringBuilder colorPatternList = new System.Text.StringBuilder();
        colorPatternList.Append("/Pattern <<\n");
        System.Text.StringBuilder shadingList = new System.Text.StringBuilder();
        shadingList.Append("/Shading <<\n");
        System.Text.StringBuilder propertiesList = new System.Text.StringBuilder();
        propertiesList.Append("/Properties <<\n");
        // Each imported graphic exposes its resource collections through
        // importedContent.pdf4net_symbol00(). A null collection is skipped, and each item of a
        // present one becomes one 'key N 0 R' line in the matching builder.
        for (int i = 0; i < this.importedContentGraphics.Count; i++)
        {
            // The hard cast relies on importedContentGraphics holding only
            // pdf4net_symbol07.pdf4net_symbol021 items, which is the only type pdf4net_symbol05
            // adds to it.
            pdf4net_symbol07.pdf4net_symbol021 pdfGraphic = (pdf4net_symbol07.pdf4net_symbol021) this.importedContentGraphics[i];
            GARSALIX.Components.PDF4NET.PDFFile.PDFImportedContent importedContent = pdfGraphic.pdf4net_symbol00();
            if (importedContent.pdf4net_symbol00().pdf4net_symbol05() != null)
            {
                for (int j = 0; j < importedContent.pdf4net_symbol00().pdf4net_symbol05().Count; j++)
                {
                    pdf4net_symbol011.pdf4net_symbol02 tmp =
                        (pdf4net_symbol011.pdf4net_symbol02) importedContent.pdf4net_symbol00().pdf4net_symbol05()[j];
                    pdf4net_symbol04.o font = (pdf4net_symbol04.o) tmp.pdf4net_symbol00();
                    resourcesList.AppendFormat("{0} {1} 0 R\n", tmp.pdf4net_symbol00(),
                                               ((PDFBaseObject) font).pdf4net_symbol00());
                }
            }

            if (importedContent.pdf4net_symbol00().pdf4net_symbol01() != null)
            {
                for (int j = 0; j < importedContent.pdf4net_symbol00().pdf4net_symbol01().Count; j++)
                {
                    pdf4net_symbol011.pdf4net_symbol02 tmp =
                        (pdf4net_symbol011.pdf4net_symbol02) importedContent.pdf4net_symbol00().pdf4net_symbol01()[j];
                    pdf4net_symbol06.pdf4net_symbol021 xObject = (pdf4net_symbol06.pdf4net_symbol021) (tmp.pdf4net_symbol00());
                    xObjectList.AppendFormat("{0} {1} 0 R\n", tmp.pdf4net_symbol00(), ((PDFBaseObject) xObject).pdf4net_symbol00());
                }
            }

            if (importedContent.pdf4net_symbol00().pdf4net_symbol06() != null)
            {
                for (int j = 0; j < importedContent.pdf4net_symbol00().pdf4net_symbol06().Count; j++)
                {
                    pdf4net_symbol011.pdf4net_symbol02 tmp =
                        (pdf4net_symbol011.pdf4net_symbol02) importedContent.pdf4net_symbol00().pdf4net_symbol06()[j];
                    pdf4net_symbol03.pdf4net_symbol011 gsState = (pdf4net_symbol03.pdf4net_symbol011) (tmp.pdf4net_symbol00());
                    gsStatesList.AppendFormat("{0} {1} 0 R\n", tmp.pdf4net_symbol00(), ((PDFBaseObject) gsState).pdf4net_symbol00());
                }
            }

            if (importedContent.pdf4net_symbol00().pdf4net_symbol09() != null)
            {
                for (int j = 0; j < importedContent.pdf4net_symbol00().pdf4net_symbol09().Count; j++)
                {
                    pdf4net_symbol011.pdf4net_symbol02 tmp =
                        (pdf4net_symbol011.pdf4net_symbol02) importedContent.pdf4net_symbol00().pdf4net_symbol09()[j];
                    pdf4net_symbol021.pdf4net_symbol05 clrSpace = (pdf4net_symbol021.pdf4net_symbol05) (tmp.pdf4net_symbol00());
                    colorSpaceList.AppendFormat("{0} {1} 0 R\n", tmp.pdf4net_symbol00(),
                                                ((PDFBaseObject) clrSpace).pdf4net_symbol00());
                }
            }

            if (importedContent.pdf4net_symbol00().bcg() != null)
            {
                for (int j = 0; j < importedContent.pdf4net_symbol00().bcg().Count; j++)
                {
                    pdf4net_symbol011.pdf4net_symbol02 tmp =
                        (pdf4net_symbol011.pdf4net_symbol02) importedContent.pdf4net_symbol00().bcg()[j];
                    pdf4net_symbol04.pdf4net_symbol08 pattern = (pdf4net_symbol04.pdf4net_symbol08) (tmp.pdf4net_symbol00());
                    colorPatternList.AppendFormat("{0} {1} 0 R\n", tmp.pdf4net_symbol00(), ((PDFBaseObject) pattern).pdf4net_symbol00());
                }
            }

            if (importedContent.pdf4net_symbol00().pdf4net_symbol08() != null)
            {
                for (int j = 0; j < importedContent.pdf4net_symbol00().pdf4net_symbol08().Count; j++)
                {
                    pdf4net_symbol011.pdf4net_symbol02 tmp =
                        (pdf4net_symbol011.pdf4net_symbol02) importedContent.pdf4net_symbol00().pdf4net_symbol08()[j];
                    pdf4net_symbol001.pdf4net_symbol08 shading = (pdf4net_symbol001.pdf4net_symbol08) (tmp.pdf4net_symbol00());
                    shadingList.AppendFormat("{0} {1} 0 R\n", tmp.pdf4net_symbol00(), ((PDFBaseObject) shading).pdf4net_symbol00());
                }
            }

            if (importedContent.pdf4net_symbol00().pdf4net_symbol001() != null)
            {
                for (int j = 0; j < importedContent.pdf4net_symbol00().pdf4net_symbol001().Count; j++)
                {
                    pdf4net_symbol011.pdf4net_symbol02 tmp =
                        (pdf4net_symbol011.pdf4net_symbol02) importedContent.pdf4net_symbol00().pdf4net_symbol001()[j];
                    pdf4net_symbol031.pdf4net_symbol00 contentProperties = (pdf4net_symbol031.pdf4net_symbol00) (tmp.pdf4net_symbol00());
                    propertiesList.AppendFormat("{0} {1} 0 R\n", tmp.pdf4net_symbol00(),
                                                ((PDFBaseObject) contentProperties).pdf4net_symbol00());
                }
            }
        }

        // Layer entries go after the imported ones and before the closing '>>', so imported
        // content and layers share one sub-dictionary per resource type.
        xObjectList.Append(layers.pdf4net_symbol001());
        resourcesList.Append(layers.pdf4net_symbol011());
        gsStatesList.Append(layers.pdf4net_symbol021());
        colorSpaceList.Append(layers.pdf4net_symbol031());
        colorPatternList.Append(layers.pdf4net_symbol041());
        shadingList.Append(layers.pdf4net_symbol051());
        propertiesList.Append(layers.pdf4net_symbol061());
        resourcesList.Append(">>\n");
        xObjectList.Append(">>\n");
        gsStatesList.Append(">>\n");
        colorSpaceList.Append(">>\n");
        colorPatternList.Append(">>\n");
        shadingList.Append(">>\n");
        propertiesList.Append(">>\n");
        return resourcesList.ToString() + xObjectList.ToString() + gsStatesList.ToString() + colorSpaceList.ToString() +
               colorPatternList.ToString() + shadingList.ToString() + propertiesList.ToString();
    }

    /// <summary>
    /// After the base caching, the font is also passed to pdf4net_symbol00().Document. It is then
    /// known at document level as well as on this canvas.
    /// </summary>
    protected internal override void CacheFont(PDFFont cachedFont)
    {
        base.CacheFont(cachedFont);
        ((PDFBasicCanvas) this).pdf4net_symbol00().Document.pdf4net_symbol00(cachedFont);
    }

    /// <summary>
    /// Lists unnamed objects first and named ones second. AssignContentObjectIDs and
    /// SaveContentObjects use the same split order, so the page's reference list, numbering and
    /// written order agree. A named object such as the 'CloseLayer' EMC stream is therefore always
    /// listed after all unnamed drawing content, whatever its place in contentObjects.
    /// </summary>
    internal string GetContentReferences()
    {
        return GetUnnamedContentReferences() + this.GetNamedContentReferences();
    }

    /// <summary>
    /// An object counts as unnamed when pdf4net_symbol03() has length 0. Each match adds 'N 0 R '
    /// with a trailing space, so numbers 5 and 6 give '5 0 R 6 0 R '. Requires contentObjects to
    /// hold stream objects from BuildContentObjects.
    /// </summary>
    internal string GetUnnamedContentReferences()
    {
        System.Text.StringBuilder abc = new System.Text.StringBuilder();
        for (int i = 0; i < this.contentObjects.Count; i++)
        {
            pdf4net_symbol02.pdf4net_symbol08 gr = this.contentObjects[i] as pdf4net_symbol02.pdf4net_symbol08;
            if (gr.pdf4net_symbol03().Length == 0)
            {
                abc.AppendFormat("{0} 0 R ", ((PDFBaseObject) gr).pdf4net_symbol00());
            }
        }
        return abc.ToString();
    }

    /// <summary>
    /// Counterpart of GetUnnamedContentReferences for objects whose pdf4net_symbol03() is
    /// non-empty, such as the 'CloseLayer' objects from AddCloseLayerObject.
    /// </summary>
    internal string GetNamedContentReferences()
    {
        System.Text.StringBuilder abc = new System.Text.StringBuilder();
        for (int i = 0; i < this.contentObjects.Count; i++)
        {
            pdf4net_symbol02.pdf4net_symbol08 gr = this.contentObjects[i] as pdf4net_symbol02.pdf4net_symbol08;
            if (gr.pdf4net_symbol03().Length > 0)
            {
                abc.AppendFormat("{0} 0 R ", ((PDFBaseObject) gr).pdf4net_symbol00());
            }
        }

        return abc.ToString();
    }

    /// <summary>
    /// Writes 'N 0 R ' per link in list order, where N is each link's
    /// PDFBaseObject.pdf4net_symbol00(). The 'as' cast cannot yield null here because
    /// pdf4net_symbol05 puts only PDFLink instances into links.
    /// </summary>
    internal string GetLinkReferences()
    {
        System.Text.StringBuilder wr = new System.Text.StringBuilder();
        for (int i = 0; i < this.links.Count; i++)
        {
            GARSALIX.Components.PDF4NET.Graphics.Shapes.PDFLink link =
                this.links[i] as GARSALIX.Components.PDF4NET.Graphics.Shapes.PDFLink;
            wr.AppendFormat("{0} 0 R ", ((PDFBaseObject) link).pdf4net_symbol00());
        }

        return wr.ToString();
    }

    /// <summary>
    /// Unlike the ID and save methods, this passes currentPage to every content object, named or
    /// not.
    /// </summary>
    internal void AssignContentToFirstPage(int currentPage)
    {
        for (int i = 0; i < this.contentObjects.Count; i++)
        {
            pdf4net_symbol02.pdf4net_symbol08 gr = this.contentObjects[i] as pdf4net_symbol02.pdf4net_symbol08;
            gr.AssignObjectToFirstPage(currentPage);
        }
    }

    /// <summary>
    /// position is shared by reference across both passes, so unnamed objects take their IDs before
    /// named ones. That is the same order in which they are listed and saved.
    /// </summary>
    internal void AssignContentObjectIDs(int documentVersion, ref long position, int currentPage)
    {
        this.AssignUnnamedContentObjectIDs(documentVersion, ref position, currentPage);
        this.AssignNamedContentObjectIDs(documentVersion, ref position, currentPage);
    }

    internal void AssignUnnamedContentObjectIDs(int documentVersion, ref long position, int currentPage)
    {
        for (int i = 0; i < this.contentObjects.Count; i++)
        {
            pdf4net_symbol02.pdf4net_symbol08 gr = this.contentObjects[i] as pdf4net_symbol02.pdf4net_symbol08;
            if (gr.pdf4net_symbol03().Length == 0)
            {
                gr.AssignObjectID(documentVersion, ref position, currentPage);
            }
        }
    }

    internal void AssignNamedContentObjectIDs(int documentVersion, ref long position, int currentPage)
    {
        for (int i = 0; i < this.contentObjects.Count; i++)
        {
            pdf4net_symbol02.pdf4net_symbol08 gr = this.contentObjects[i] as pdf4net_symbol02.pdf4net_symbol08;
            if (gr.pdf4net_symbol03().Length > 0)
            {
                gr.AssignObjectID(documentVersion, ref position, currentPage);
            }
        }
    }

    /// <summary>
    /// Writes unnamed objects before named ones, the order in which AssignContentObjectIDs numbered
    /// them.
    /// </summary>
    internal void SaveContentObjects(PDFDocument doc, Stream output)
    {
        this.SaveUnnamedContentObjects(doc, output);
        this.SaveNamedContentObjects(doc, output);
    }

    internal void SaveUnnamedContentObjects(PDFDocument doc, Stream output)
    {
        for (int i = 0; i < this.contentObjects.Count; i++)
        {
            pdf4net_symbol02.pdf4net_symbol08 gr = this.contentObjects[i] as pdf4net_symbol02.pdf4net_symbol08;
            // Named objects are skipped here and written afterwards by SaveNamedContentObjects.
            if (gr.pdf4net_symbol03().Length == 0)
            {
                if (gr.pdf4net_symbol00().Length == 0 && gr.pdf4net_symbol00() != null &&
                    gr.pdf4net_symbol00().Length > 16 && (doc.UseCompression))
                {
                    gr.pdf4net_symbol00(global::pdf4net_symbol06.pdf4net_symbol00.bhi(gr.pdf4net_symbol00(), null, (int) ((PDFBaseObject) gr).pdf4net_symbol00()));
                    gr.pdf4net_symbol00("/FlateDecode");
                }

                gr.SaveObject(doc, output);
            }
        }
    }

    internal void SaveNamedContentObjects(PDFDocument doc, Stream output)
    {
        for (int i = 0; i < this.contentObjects.Count; i++)
        {
            pdf4net_symbol02.pdf4net_symbol08 gr = this.contentObjects[i] as pdf4net_symbol02.pdf4net_symbol08;
            if (gr.pdf4net_symbol03().Length > 0)
            {
                if (gr.pdf4net_symbol00().Length == 0 && gr.pdf4net_symbol00() != null &&
                    gr.pdf4net_symbol00().Length > 16 && (doc.UseCompression))
                {
                    gr.pdf4net_symbol00(global::pdf4net_symbol06.pdf4net_symbol00.bhi(gr.pdf4net_symbol00(), null, (int) ((PDFBaseObject) gr).pdf4net_symbol00()));
                    gr.pdf4net_symbol00("/FlateDecode");
                }

                gr.SaveObject(doc, output);
            }
        }
    }

    /// <summary>
    /// Rebuilds contentObjects as stream objects for the object-based save path. For an imported
    /// page that keeps its content, a one-byte 'q' stream and the page's original streams come
    /// first. The next stream opens with 'Q', so the original content runs inside its own saved
    /// graphics state. New drawing goes into a MemoryStream, which is cut into a separate object
    /// whenever an imported-content graphic brings its own streams, keeping the drawing order
    /// across objects.
    /// </summary>
    internal void BuildContentObjects()
    {
        contentObjects.Clear();
        if ((ownerPage is PDFImportedPage) && !replaceImportedContent && !isLayerCanvas)
        {
            GARSALIX.Components.PDF4NET.PDFFile.PDFImportedPage importedPage = (GARSALIX.Components.PDF4NET.PDFFile.PDFImportedPage) ownerPage;
            // A missing list is replaced by an empty one. The page then still gets the 'q' stream
            // and the matching 'Q', with no original content between them.
            if (importedPage.pdf4net_symbol00() == null)
                importedPage.pdf4net_symbol00(new ArrayList());
            pdf4net_symbol02.pdf4net_symbol08 firstCommand = new pdf4net_symbol02.pdf4net_symbol08();
            firstCommand.pdf4net_symbol00(new byte[1]);
            firstCommand.pdf4net_symbol00()[0] = (byte) 'q';
            contentObjects.Add(firstCommand);
            for (int j = 0; j < importedPage.pdf4net_symbol00().Count; j++)
            {
                pdf4net_symbol02.pdf4net_symbol08 gr = (pdf4net_symbol02.pdf4net_symbol08) importedPage.pdf4net_symbol00()[j];
                contentObjects.Add(gr);
            }
        }

        // ms collects the current stream's bytes. It is replaced whenever an imported-content
        // graphic closes the current object.
        MemoryStream ms = new MemoryStream();
        System.Text.StringBuilder s = new System.Text.StringBuilder(32);
        // Balances the 'q' stream pushed ahead of the original content. This condition repeats the
        // one above, so the pair is always written together.
        if ((ownerPage is PDFImportedPage) && !replaceImportedContent && !isLayerCanvas)
        {
            s.Append("Q\n");
        }
        // A layer canvas opens an optional-content marked sequence named from canvasLayer. The
        // matching EMC is written at the end of this method when there are no child layers,
        // otherwise by AddCloseLayerObject.
        if (isLayerCanvas)
            s.AppendFormat("/OC /{0} BDC\n", canvasLayer.pdf4net_symbol00().ahn());
        // s is emptied after each write so it can hold the next fragment.
        WriteObjectToStream(ms, s);
        s.Remove(0, s.Length);
        // No q/Q block is written when the canvas has no graphics and there is no background to
        // draw. A layer canvas never counts the page background here.
        if (graphics.Count > 0 || (ownerPage.Background != null && !isLayerCanvas))
        {
            s.Append("q\n");
            // For imported pages, the value of pdf4net_symbol03() selects the matrix written after
            // 'q'. 0 gives a vertical translation by pdf4net_symbol001(); 180 or -180 gives a half
            // turn followed by a translation; 90 gives a quarter turn. -90 or 270 gives a
            // translation by the converted height and width followed by the opposite quarter turn.
            // Any other value writes no matrix.
            if (ownerPage is PDFImportedPage)
            {
                GARSALIX.Components.PDF4NET.PDFFile.PDFImportedPage importedPage = (GARSALIX.Components.PDF4NET.PDFFile.PDFImportedPage) ownerPage;
                if (importedPage.pdf4net_symbol03() == 0)
                {
                    float mediaBoxHigth = importedPage.pdf4net_symbol001();
                    s.AppendFormat("1 0 0 1 0 {0:0.####} cm\n", mediaBoxHigth);
                }

                if (importedPage.pdf4net_symbol03() == 180 || importedPage.pdf4net_symbol03() == -180)
                {
                    s.Append("-1 0 0 -1 0 0 cm\n");
                    s.AppendFormat("1 0 0 1 {0} 0 cm\n", -(importedPage.pdf4net_symbol03() - importedPage.pdf4net_symbol00()));
                }

                if (importedPage.pdf4net_symbol03() == 90)
                {
                    s.Append("0 1 -1 0 0 0 cm\n");
                }

                if (importedPage.pdf4net_symbol03() == -90 || importedPage.pdf4net_symbol03() == 270)
                {
                    s.AppendFormat("1 0 0 1 {0:0.####} {1:0.####} cm\n",
                                   ownerPage.LogicalUnit.ToPDFUnitY(importedPage.Height),
                                   ownerPage.LogicalUnit.ToPDFUnitY(importedPage.Width));
                    s.Append("0 -1 1 0 0 0 cm\r");
                }
            }
            else
            {
                // Other pages translate the origin by the page height converted with ToPDFUnitY.
                // If that converts to 792, the line reads '1 0 0 1 0 792.0000 cm', with four fixed
                // decimals. The imported branches use 0.#### instead, which drops trailing zeros.
                s.AppendFormat("1 0 0 1 0 {0:0.0000} cm\n",
                               ownerPage.LogicalUnit.ToPDFUnitY(((PDFBasicCanvas) this).pdf4net_symbol00().Height));
            }

            base.pdf4net_symbol03(1);
            pdf4net_symbol06(-1);
            base.pdf4net_symbol01(0f);
            base.pdf4net_symbol03(((PDFBasicCanvas) this).pdf4net_symbol00().LogicalUnit.ToPDFUnitY(((PDFBasicCanvas) this).pdf4net_symbol00().Height));
            WriteObjectToStream(ms, s);
            // The background is drawn only on a non-layer canvas, and on an imported page only
            // when ReplaceImportedContent is set. Its own q/Q pair keeps its gs and form state
            // from reaching the graphics drawn after it.
            if (ownerPage.Background != null && !isLayerCanvas)
            {
                bool showBackground = true;
                if (ownerPage is PDFImportedPage && !replaceImportedContent)
                    showBackground = false;
                if (showBackground)
                {
                    WriteObjectToStream(ms, "q\n");
                    // At Opacity 100 or above no ExtGState is selected. Below 100, the name from
                    // Background.pdf4net_symbol00().pdf4net_symbol00().pdf4net_symbol00() is
                    // written with the gs operator.
                    if (ownerPage.Background.Opacity < 100)
                    {
                        WriteObjectToStream(ms, string.Format("/{0} gs\n", ownerPage.Background.pdf4net_symbol00().pdf4net_symbol00().pdf4net_symbol00()));
                    }

                    System.Drawing.RectangleF bckLocation = ownerPage.Background.Location;
                    // An empty Location means the whole page, from 0,0 to the page's Width and
                    // Height.
                    if (bckLocation.IsEmpty)
                    {
                        bckLocation = new System.Drawing.RectangleF(0, 0, ownerPage.Width, ownerPage.Height);
                    }

                    PDFFormXObject bckForm = ownerPage.Background.pdf4net_symbol00();
                    bckForm.Left = bckLocation.Left;
                    bckForm.Top = bckLocation.Top;
                    // When the form's pdf4net_symbol00().agy() is null, the form is first sized to
                    // the page, and then its drawn size is set from the location below.
                    if (bckForm.pdf4net_symbol00().agy() == null)
                    {
                        bckForm.Width = ownerPage.Width;
                        bckForm.Height = ownerPage.Height;
                    }

                    bckForm.pdf4net_symbol00(bckLocation.Width);
                    bckForm.pdf4net_symbol01(bckLocation.Height);
                    bckForm.pdf4net_symbol04(this);
                    // The form is written straight into ms as part of the page stream, not as a
                    // separate content object.
                    bckForm.SaveObject(null, ms);
                    WriteObjectToStream(ms, "Q\n");
                }
            }

            this.pdf4net_symbol00(new PDFBrush(new GARSALIX.Components.PDF4NET.Graphics.PDFColor(231, 116, 62)));
            // Imported-content graphics split the stream. The bytes gathered so far, ending with
            // the graphic's pdf4net_symbol00 output, become one object, and the graphic's own
            // streams follow as separate objects. A fresh ms then starts with its pdf4net_symbol01
            // output. With graphics [line, imported, rect] the list gets [prefix, line, imported
            // pdf4net_symbol00 output], the imported streams, then [pdf4net_symbol01 output, rect,
            // closing Q]. Other graphics write into ms in place.
            for (int i = 0; i < graphics.Count; i++)
            {
                if (graphics[i] is pdf4net_symbol07.pdf4net_symbol021)
                {
                    pdf4net_symbol07.pdf4net_symbol021 gr = (pdf4net_symbol07.pdf4net_symbol021)graphics[i];
                    gr.pdf4net_symbol00(null, ms);
                    pdf4net_symbol02.pdf4net_symbol08 content = new pdf4net_symbol02.pdf4net_symbol08();
                    content.pdf4net_symbol00(ms.ToArray());
                    contentObjects.Add(content);
                    // Closing and nulling ms here means only the new stream created below receives
                    // later writes.
                    ms.Close();
                    ms = null;
                    if (gr.pdf4net_symbol00().pdf4net_symbol00() != null)
                    {
                        for (int j = 0; j < gr.pdf4net_symbol00().pdf4net_symbol00().Count; j++)
                        {
                            content = (pdf4net_symbol02.pdf4net_symbol08)gr.pdf4net_symbol00().pdf4net_symbol00()[j];
                            contentObjects.Add(content);
                        }
                    }
                    ms = new MemoryStream();
                    gr.pdf4net_symbol01(null, ms);
                }
                else
                {
                    // A local counter is passed because this path assigns no object numbers; its
                    // value is discarded.
                    int docVersion = 0;
                    ((PDFGraphic)graphics[i]).pdf4net_symbol02(ms, ref docVersion);
                }
            }

            // Closes the 'q' written at the start of this block.
            this.WriteObjectToStream(ms, "\nQ");
        }

        // A layer canvas writes its EMC here only when it has no child layers. With child layers
        // the EMC is left to AddCloseLayerObject, which acts only when layers is non-empty.
        if (isLayerCanvas && layers.Count == 0)
        {
            WriteObjectToStream(ms, "\nEMC");
        }

        // An empty stream adds no final object.
        if (ms.Length > 0)
        {
            pdf4net_symbol02.pdf4net_symbol08 finalContent = new pdf4net_symbol02.pdf4net_symbol08();
            finalContent.pdf4net_symbol00(ms.ToArray());
            contentObjects.Add(finalContent);
        }

        ms.Close();
        ms = null;
    }

    /// <summary>
    /// Adds a separate EMC stream named 'CloseLayer', so the named ordering places it after all
    /// unnamed drawing content. Without child layers it adds nothing.
    /// </summary>
    internal void AddCloseLayerObject()
    {
        if (layers.Count == 0)
            return;
        pdf4net_symbol02.pdf4net_symbol08 closeLayerObject = new pdf4net_symbol02.pdf4net_symbol08();
        closeLayerObject.pdf4net_symbol03("CloseLayer");
        closeLayerObject.pdf4net_symbol00(System.Text.Encoding.ASCII.GetBytes("\nEMC"));
        contentObjects.Add(closeLayerObject);
    }

    /// <summary>
    /// Streaming save path: writes the page's content streams directly to outputStream and fills
    /// contentObjects with int[3] records instead of stream objects. documentVersion acts as the
    /// running object number: each record stores it, the byte offset where the object starts, and
    /// kind 0. Every stream written advances the number. The q/Q wrapping, layer marking,
    /// transforms, background and splitting follow BuildContentObjects.
    /// </summary>
    internal override void pdf4net_symbol02(Stream outputStream, ref int documentVersion)
    {
        contentObjects.Clear();
        if ((ownerPage is PDFImportedPage) && !replaceImportedContent && !isLayerCanvas)
        {
            GARSALIX.Components.PDF4NET.PDFFile.PDFImportedPage importedPage = (GARSALIX.Components.PDF4NET.PDFFile.PDFImportedPage) ownerPage;
            if (importedPage.pdf4net_symbol00() == null)
                importedPage.pdf4net_symbol00(new ArrayList());
            // The record is made before the write, so Position is the offset at which the object
            // begins. With documentVersion 10 at offset 2048, the record {10, 2048, 0} later
            // yields '10 0 R ' and the xref line '0000002048 00000 n '.
            int[] position = new int[3];
            position[0] = documentVersion;
            position[1] = (int) outputStream.Position;
            position[2] = 0;
            contentObjects.Add(position);
            pdf4net_symbol02.pdf4net_symbol08 objCommand = new pdf4net_symbol02.pdf4net_symbol08();
            objCommand.pdf4net_symbol00(new byte[1]);
            objCommand.pdf4net_symbol00()[0] = (byte) 'q';
            // The document is attached only for the duration of the write and detached right
            // after. The same is done for this 'q' stream and for each original stream below.
            objCommand.pdf4net_symbol05(ownerPage.Document);
            objCommand.pdf4net_symbol02(outputStream, ref documentVersion);
            objCommand.pdf4net_symbol05((PDFDocument) null);
            for (int j = 0; j < importedPage.pdf4net_symbol00().Count; j++)
            {
                position = new int[3];
                position[0] = documentVersion;
                position[1] = (int) outputStream.Position;
                position[2] = 0;
                contentObjects.Add(position);
                pdf4net_symbol02.pdf4net_symbol08 gr = (pdf4net_symbol02.pdf4net_symbol08) importedPage.pdf4net_symbol00()[j];
                gr.pdf4net_symbol05(ownerPage.Document);
                gr.pdf4net_symbol02(outputStream, ref documentVersion);
                gr.pdf4net_symbol05((PDFDocument) null);
            }
        }

        MemoryStream ms = new MemoryStream();
        System.Text.StringBuilder s = new System.Text.StringBuilder(32);
        if ((ownerPage is PDFImportedPage) && !replaceImportedContent && !isLayerCanvas)
        {
            s.Append("Q\n");
        }
        if (isLayerCanvas)
            s.AppendFormat("/OC /{0} BDC\n", canvasLayer.pdf4net_symbol00().ahn());
        writeStringToStream(ms, s.ToString());
        s.Remove(0, s.Length);
        if (graphics.Count > 0 || (ownerPage.Background != null && !isLayerCanvas))
        {
            s.Append("q\n");
            if (ownerPage is PDFImportedPage)
            {
                GARSALIX.Components.PDF4NET.PDFFile.PDFImportedPage importedPage = (GARSALIX.Components.PDF4NET.PDFFile.PDFImportedPage) ownerPage;
                if (importedPage.pdf4net_symbol03() == 0)
                {
                    float mediaBoxHigth = importedPage.pdf4net_symbol001();
                    s.AppendFormat("1 0 0 1 0 {0:0.####} cm\n", mediaBoxHigth);
                }

                if (importedPage.pdf4net_symbol03() == 180 || importedPage.pdf4net_symbol03() == -180)
                {
                    s.Append("-1 0 0 -1 0 0 cm\n");
                    s.AppendFormat("1 0 0 1 {0} 0 cm\n", -(importedPage.pdf4net_symbol03() - importedPage.pdf4net_symbol00()));
                }

                if (importedPage.pdf4net_symbol03() == 90)
                {
                    s.Append("0 1 -1 0 0 0 cm\n");
                }

                if (importedPage.pdf4net_symbol03() == -90 || importedPage.pdf4net_symbol03() == 270)
                {
                    s.AppendFormat("1 0 0 1 {0:0.####} {1:0.####} cm\n",
                                   ownerPage.LogicalUnit.ToPDFUnitY(importedPage.Height),
                                   ownerPage.LogicalUnit.ToPDFUnitY(importedPage.Width));
                    s.Append("0 -1 1 0 0 0 cm\r");
                }
            }
            else
            {
                s.AppendFormat("1 0 0 1 0 {0:0.0000} cm\n",
                               ownerPage.LogicalUnit.ToPDFUnitY(((PDFBasicCanvas) this).pdf4net_symbol00().Height));
            }

            base.pdf4net_symbol03(1);
            pdf4net_symbol06(-1);
            base.pdf4net_symbol01(0f);
            base.pdf4net_symbol03(((PDFBasicCanvas) this).pdf4net_symbol00().LogicalUnit.ToPDFUnitY(((PDFBasicCanvas) this).pdf4net_symbol00().Height));
            writeStringToStream(ms, s.ToString());
            if (ownerPage.Background != null && !isLayerCanvas)
            {
                bool showBackground = true;
                if (ownerPage is PDFImportedPage && !replaceImportedContent)
                    showBackground = false;
                if (showBackground)
                {
                    writeStringToStream(ms, "q\n");
                    if (ownerPage.Background.Opacity < 100)
                    {
                        writeStringToStream(ms, string.Format("/{0} gs\n", ownerPage.Background.pdf4net_symbol00().pdf4net_symbol00().pdf4net_symbol00()));
                    }

                    System.Drawing.RectangleF bckLocation = ownerPage.Background.Location;
                    if (bckLocation.IsEmpty)
                    {
                        bckLocation = new System.Drawing.RectangleF(0, 0, ownerPage.Width, ownerPage.Height);
                    }

                    PDFFormXObject bckForm = ownerPage.Background.pdf4net_symbol00();
                    bckForm.Left = bckLocation.Left;
                    bckForm.Top = bckLocation.Top;
                    if (bckForm.pdf4net_symbol00().agy() == null)
                    {
                        bckForm.Width = ownerPage.Width;
                        bckForm.Height = ownerPage.Height;
                    }

                    bckForm.pdf4net_symbol00(bckLocation.Width);
                    bckForm.pdf4net_symbol01(bckLocation.Height);
                    bckForm.pdf4net_symbol04(this);
                    // Unlike BuildContentObjects, the background form is written through
                    // pdf4net_symbol02 with the shared documentVersion.
                    bckForm.pdf4net_symbol02(ms, ref documentVersion);
                    writeStringToStream(ms, "Q\n");
                }
            }

            this.pdf4net_symbol00(new PDFBrush(new GARSALIX.Components.PDF4NET.Graphics.PDFColor(231, 116, 62)));
            for (int i = 0; i < graphics.Count; i++)
            {
                if (graphics[i] is pdf4net_symbol07.pdf4net_symbol021)
                {
                    pdf4net_symbol07.pdf4net_symbol021 gr = (pdf4net_symbol07.pdf4net_symbol021)graphics[i];
                    // The stream so far, ending with this graphic's pdf4net_symbol00 output, is
                    // written as object number documentVersion by the document's pdf4net_symbol00.
                    // That call takes the number by value, so the counter is advanced by hand
                    // afterwards.
                    gr.pdf4net_symbol00(ms, ref documentVersion);
                    int[] contentPosition = new int[3];
                    contentPosition[0] = documentVersion;
                    contentPosition[1] = (int) outputStream.Position;
                    contentPosition[2] = 0;
                    ownerPage.Document.pdf4net_symbol00(ms, outputStream, documentVersion);
                    contentObjects.Add(contentPosition);
                    documentVersion++;
                    if (gr.pdf4net_symbol00().pdf4net_symbol00() != null)
                    {
                        for (int j = 0; j < gr.pdf4net_symbol00().pdf4net_symbol00().Count; j++)
                        {
                            contentPosition = new int[3];
                            contentPosition[0] = documentVersion;
                            contentPosition[1] = (int) outputStream.Position;
                            contentPosition[2] = 0;
                            contentObjects.Add(contentPosition);
                            pdf4net_symbol02.pdf4net_symbol08 content = (pdf4net_symbol02.pdf4net_symbol08)gr.pdf4net_symbol00().pdf4net_symbol00()[j];
                            content.pdf4net_symbol05(ownerPage.Document);
                            // If writing a content object leaves documentVersion unchanged, the
                            // write took no new number. The record is then pointed at the object's
                            // own number from PDFBaseObject.pdf4net_symbol00(), with the value of
                            // PDFImportedObject.pdf4net_symbol05() in the offset slot.
                            int oldDocVers = documentVersion;
                            content.pdf4net_symbol02(outputStream, ref documentVersion);
                            content.pdf4net_symbol05((PDFDocument) null);
                            if (oldDocVers == documentVersion)
                            {
                                contentPosition[0] = (int) ((PDFBaseObject) content).pdf4net_symbol00();
                                contentPosition[1] = ((PDFImportedObject) content).pdf4net_symbol05();
                                contentPosition[2] = 0;
                            }
                        }
                    }

                    // A new ms receives this graphic's pdf4net_symbol01 output and whatever is
                    // drawn after it.
                    ms = new MemoryStream();
                    gr.pdf4net_symbol01(ms, ref documentVersion);
                }
                else
                {
                    ((PDFGraphic) graphics[i]).pdf4net_symbol02(ms, ref documentVersion);
                }
            }

            this.writeStringToStream(ms, "\nQ");
        }

        // The record for the final stream is taken before the optional EMC is appended, at the
        // offset where the document writes it below.
        if (ms.Length > 0)
        {
            int[] position = new int[3];
            position[0] = documentVersion;
            position[1] = (int) outputStream.Position;
            position[2] = 0;
            contentObjects.Add(position);
        }

        if (isLayerCanvas && layers.Count == 0)
        {
            writeStringToStream(ms, "\nEMC");
        }

        // Writes the last stream as object documentVersion and advances the counter, as for the
        // split streams above.
        if (ms.Length > 0)
        {
            ownerPage.Document.pdf4net_symbol00(ms, outputStream, documentVersion);
            documentVersion++;
        }
    }

    /// <summary>
    /// Writes a separate EMC stream and records it with kind 1. GetCloseLayerReferences and
    /// WriteCloseLayerXRef pick such records up, and the kind-0 methods ignore them. Nothing
    /// happens without child layers.
    /// </summary>
    internal void WriteCloseLayer(Stream outputStream, ref int documentVersion)
    {
        if (layers.Count == 0)
            return;
        int[] position = new int[3];
        position[0] = documentVersion;
        position[1] = (int) outputStream.Position;
        position[2] = 1;
        contentObjects.Add(position);
        MemoryStream ms = new MemoryStream();
        writeStringToStream(ms, "\nEMC");
        ownerPage.Document.pdf4net_symbol00(ms, outputStream, documentVersion);
        documentVersion++;
    }

    /// <summary>
    /// Each link writes itself and advances documentVersion through the shared reference.
    /// </summary>
    internal void WriteLinks(Stream outputStream, ref int documentVersion)
    {
        for (int i = 0; i < this.links.Count; i++)
        {
            PDFLink link = (PDFLink) this.links[i];
            link.pdf4net_symbol07(outputStream, ref documentVersion);
        }
    }

    /// <summary>
    /// Lists kind-0 records as 'N 0 R ' in record order. Requires contentObjects to hold int[3]
    /// records from the streaming path.
    /// </summary>
    internal string GetContentStreamReferences()
    {
        System.Text.StringBuilder abc = new System.Text.StringBuilder("");
        for (int i = 0; i < this.contentObjects.Count; i++)
        {
            int[] position = (int[])this.contentObjects[i];
            if (position[2] == 0)
            {
                abc.AppendFormat("{0} 0 R ", position[0]);
            }
        }

        return abc.ToString();
    }

    /// <summary>
    /// Same as GetContentStreamReferences, but for kind-1 close-layer records.
    /// </summary>
    internal string GetCloseLayerReferences()
    {
        System.Text.StringBuilder abc = new System.Text.StringBuilder("");
        for (int i = 0; i < this.contentObjects.Count; i++)
        {
            int[] position = (int[])this.contentObjects[i];
            if (position[2] == 1)
            {
                abc.AppendFormat("{0} 0 R ", position[0]);
            }
        }

        return abc.ToString();
    }

    /// <summary>
    /// Predicts annotation numbers without reading the link objects. Each link takes two object
    /// numbers, matching the +2 per link in pdf4net_symbol05, and objectID is advanced by
    /// reference. With objectID 20 and two links the result is '20 0 R 22 0 R ' and objectID ends
    /// at 24. Template entries are added only when ApplyTemplate is true and Template is set. They
    /// count from the document's pdf4net_symbol01() in steps of two, once per item of
    /// Template.Canvas.pdf4net_symbol01(), and leave objectID unchanged.
    /// </summary>
    internal System.Text.StringBuilder GetAnnotationReferences(ref long objectID)
    {
        System.Text.StringBuilder wr = new System.Text.StringBuilder("");
        for (int i = 0; i < this.links.Count; i++)
        {
            wr.AppendFormat("{0} 0 R ", objectID);
            objectID += 2;
        }

        if (ownerPage.ApplyTemplate && ownerPage.Template != null)
        {
            long templateObjectID = ((PDFBasicCanvas) this).pdf4net_symbol00().Document.pdf4net_symbol01();
            for (int i = 0; i < ownerPage.Template.Canvas.pdf4net_symbol01().Count; i++)
            {
                wr.AppendFormat("{0} 0 R ", templateObjectID);
                templateObjectID += 2;
            }
        }

        return wr;
    }

    /// <summary>
    /// Writes one 20-byte xref line per kind-0 record, with the offset padded to ten digits. A
    /// record is used only when its number is above every number written so far, so records pointed
    /// back at an earlier object get no line. Numbers 10, 11, 5, 12 yield lines for 10, 11 and 12.
    /// </summary>
    internal void WriteContentXRef(Stream outputStream)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        int maxIndex = -1;
        for (int i = 0; i < this.contentObjects.Count; i++)
        {
            int[] position = (int[])this.contentObjects[i];
            if (position[2] == 0 && position[0] > maxIndex)
            {
                builder.AppendFormat("{0:0000000000} 00000 n \n", position[1]);
                maxIndex = position[0];
            }
        }

        writeStringToStream(outputStream, builder.ToString());
    }

    /// <summary>
    /// Writes an xref line for every kind-1 record, with no ordering filter.
    /// </summary>
    internal void WriteCloseLayerXRef(Stream outputStream)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        for (int i = 0; i < this.contentObjects.Count; i++)
        {
            int[] position = (int[])this.contentObjects[i];
            if (position[2] == 1)
            {
                builder.AppendFormat("{0:0000000000} 00000 n \n", position[1]);
            }
        }

        writeStringToStream(outputStream, builder.ToString());
    }

    /// <summary>
    /// Each link writes its own xref entries.
    /// </summary>
    internal void WriteLinkXRef(Stream outputStream)
    {
        for (int i = 0; i < this.links.Count; i++)
        {
            PDFLink link = (PDFLink) this.links[i];
            link.pdf4net_symbol03(outputStream);
        }
    }

    /// <summary>
    /// Registers a graphic with this canvas, binding it to the canvas first. Links go to links and
    /// raise the document's pdf4net_symbol01() value by two; other graphics go to graphics. Pattern
    /// caching and the base registration follow, then resources are cached by type. Most type
    /// checks compare GetType() exactly, so a subclass of PDFImage, PDFText and similar types skips
    /// that caching. The PDFLink and PDFFormXObject checks use 'is' and do match subclasses.
    /// </summary>
    internal override void pdf4net_symbol05(PDFGraphic graphic)
    {
        graphic.pdf4net_symbol04(this);
        if (!(graphic is PDFLink))
        {
            graphics.Add(graphic);
        }
        else
        {
            links.Add(graphic);
            PDFDocument doc = (((PDFBasicCanvas) this).pdf4net_symbol00().Document);
            doc.pdf4net_symbol00(doc.pdf4net_symbol01() + 2);
        }

        CachePattern(graphic);
        base.pdf4net_symbol00(graphic);
        if (graphic.GetType() == typeof(PDFImage))
        {
            CacheImage(graphic as PDFImage);
        }

        if (graphic is PDFFormXObject)
        {
            PDFFormXObject formObject = (PDFFormXObject)graphic;
            // A non-null agy() on the form is handed to the owning page before the form and its
            // nested forms are registered.
            if (formObject.pdf4net_symbol00().agy() != null)
            {
                ownerPage.pdf4net_symbol00(formObject.pdf4net_symbol00().agy());
            }

            RegisterFormXObject(formObject);
        }

        // The imported content's SeparationInfo is passed to the page, and the graphic is kept for
        // GetResourceDictionaries.
        if (graphic.GetType() == typeof(pdf4net_symbol07.pdf4net_symbol021))
        {
            pdf4net_symbol07.pdf4net_symbol021 pdfGraphic = (pdf4net_symbol07.pdf4net_symbol021)graphic;
            if (pdfGraphic.pdf4net_symbol00().SeparationInfo != null)
            {
                ownerPage.pdf4net_symbol00(pdfGraphic.pdf4net_symbol00().SeparationInfo);
            }

            importedContentGraphics.Add(graphic);
        }

        if (graphic.GetType() == typeof(PDFText))
        {
            CacheFont(((PDFText) graphic).Font);
        }

        if (graphic.GetType() == typeof(PDFTextBox))
        {
            CacheFont(((PDFTextBox) graphic).Font);
        }

        if (graphic.GetType() == typeof(PDFHTMLText))
        {
            PDFFont[] htmlTextFonts = ((PDFHTMLText) graphic).dhq();
            for (int i = 0; i < htmlTextFonts.Length; i++)
            {
                CacheFont(htmlTextFonts[i]);
            }
        }

        if (graphic.GetType() == typeof(PDFHTMLTextBox))
        {
            PDFFont[] htmlTextBoxFonts = ((PDFHTMLTextBox) graphic).pdf4net_symbol00();
            for (int i = 0; i < htmlTextBoxFonts.Length; i++)
            {
                CacheFont(htmlTextBoxFonts[i]);
            }
        }

        if (graphic.GetType() == typeof(pdf4net_symbol02.h))
        {
            CacheImage((pdf4net_symbol02.h) graphic);
        }

        if (graphic.GetType() == typeof(PDFClippingRegion))
        {
            GARSALIX.Components.PDF4NET.Graphics.Shapes.PDFClippingRegion clipping = (GARSALIX.Components.PDF4NET.Graphics.Shapes.PDFClippingRegion)graphic;
            if (clipping.ClipGraphic != null)
            {
                clipping.ClipGraphic.pdf4net_symbol04(this);
            }
        }

        // Text links carry an inner graphic from pdf4net_symbol00(), which is registered through
        // Add in turn. It is cached by its own type and, if it is a PDFLink, lands in links and
        // steps the document counter.
        if (graphic.GetType() == typeof(PDFTextWebLink))
        {
            Add(((PDFTextWebLink)graphic).pdf4net_symbol00());
        }

        if (graphic.GetType() == typeof(PDFTextDocLink))
        {
            Add(((PDFTextDocLink)graphic).pdf4net_symbol00());
        }

        if (graphic.GetType() == typeof(PDFTextRemoteDocLink))
        {
            Add(((PDFTextRemoteDocLink)graphic).pdf4net_symbol00());
        }

        if (graphic.GetType() == typeof(PDFTextFileLink))
        {
            Add(((PDFTextFileLink)graphic).pdf4net_symbol00());
        }
    }

    /// <summary>
    /// Copies a form's resources up to this canvas and document. Fonts go to the document, and
    /// images get the document attached and are cached here. Patterns and graphic states are added
    /// only when ArrayList.IndexOf, which compares with Equals, does not find them already.
    /// form.Canvas.pdf4net_symbol00(ownerPage) runs once per pass of the image loop, so it is never
    /// called for a form whose canvas has no graphics.
    /// </summary>
    internal void CacheFormResources(PDFFormXObject form)
    {
        for (int i = 0; i < form.Canvas.pdf4net_symbol01().Count; i++)
        {
            GARSALIX.Components.PDF4NET.Graphics.PDFFont font = (GARSALIX.Components.PDF4NET.Graphics.PDFFont) form.Canvas.pdf4net_symbol01()[i];
            ownerPage.Document.pdf4net_symbol00(font);
        }

        for (int i = 0; i < form.Canvas.pdf4net_symbol08().Count; i++)
        {
            form.Canvas.pdf4net_symbol00(ownerPage);
            if (form.Canvas.pdf4net_symbol08()[i] is PDFImage)
            {
                ((PDFImage) form.Canvas.pdf4net_symbol08()[i]).pdf4net_symbol00().pdf4net_symbol00(ownerPage.Document);
                CacheImage((PDFImage) form.Canvas.pdf4net_symbol08()[i]);
            }
        }

        for (int i = 0; i < form.Canvas.pdf4net_symbol03().Count; i++)
        {
            if (patterns.IndexOf(form.Canvas.pdf4net_symbol03()[i]) == -1)
            {
                patterns.Add(form.Canvas.pdf4net_symbol03()[i]);
            }
        }

        for (int i = 0; i < form.Canvas.pdf4net_symbol06().Count; i++)
        {
            if (graphicStates.IndexOf(form.Canvas.pdf4net_symbol06()[i]) == -1)
            {
                graphicStates.Add(form.Canvas.pdf4net_symbol06()[i]);
            }
        }
    }

    /// <summary>
    /// Registers nested forms depth-first, before the form itself. The form's pdf4net_symbol00()
    /// object is added to the document list, and given the document through agy, only on its first
    /// registration. It is added to the pdf4net_symbol00() list once as well, so drawing the same
    /// form again adds no duplicate to either list.
    /// </summary>
    internal void RegisterFormXObject(PDFFormXObject form)
    {
        for (int i = 0; i < form.Canvas.pdf4net_symbol08().Count; i++)
        {
            PDFFormXObject child = form.Canvas.pdf4net_symbol08()[i] as PDFFormXObject;
            if (child != null)
            {
                RegisterFormXObject(child);
            }
        }

        if (((PDFBasicCanvas) this).pdf4net_symbol00().Document.pdf4net_symbol03().IndexOf(form.pdf4net_symbol00()) == -1)
        {
            form.pdf4net_symbol00().agy(((PDFBasicCanvas) this).pdf4net_symbol00().Document);
            ((PDFBasicCanvas) this).pdf4net_symbol00().Document.pdf4net_symbol03().Add(form.pdf4net_symbol00());
        }

        if (((PDFBasicCanvas) this).pdf4net_symbol00().pdf4net_symbol00().IndexOf(form.pdf4net_symbol00()) == -1)
        {
            ((PDFBasicCanvas) this).pdf4net_symbol00().pdf4net_symbol00().Add(form.pdf4net_symbol00());
        }

        CacheFormResources(form);
    }

    /// <summary>
    /// Finds or creates the image objects for an image and its mask. Each lookup asks the document
    /// for an existing object by key, file name, stream, image and frame. A miss creates an object
    /// and adds it to both the document's list and this canvas's images. The mask is resolved
    /// first, with frame 0, and linked back through SetImageObject.
    /// </summary>
    private void CacheImage(PDFImage image)
    {
        pdf4net_symbol02.pdf4net_symbol05 pdfImage = null;
        string imageListKey = "";
        if (image.Mask != null && image.Mask is PDFImageMask)
        {
            PDFImageMask mask = (PDFImageMask)image.Mask;
            if (mask.GetImageObject() != null)
            {
                imageListKey = mask.GetImageObject().pdf4net_symbol00();
            }

            pdfImage = ((PDFBasicCanvas) this).pdf4net_symbol00().Document.pdf4net_symbol00(imageListKey,
                                                                                             mask.FileName,
                                                                                             mask.Stream,
                                                                                             mask.Image,
                                                                                             0);
            if (pdfImage == null)
            {
                pdfImage = new pdf4net_symbol02.pdf4net_symbol05(((PDFBasicCanvas) this).pdf4net_symbol00().Document, mask.FileName, mask.Stream, mask.Image, null, null, null);
                pdfImage.pdf4net_symbol04(0);
                pdfImage.pdf4net_symbol00(100L);
                pdfImage.pdf4net_symbol06(true);
                ((PDFBasicCanvas) this).pdf4net_symbol00().Document.pdf4net_symbol00().Add(pdfImage);
                images.Add(pdfImage);
            }

            // Reused or new, the mask object is flagged by whether the mask is a
            // PDFAlphaChannelMask.
            pdfImage.pdf4net_symbol01(mask is PDFAlphaChannelMask);
            mask.SetImageObject(pdfImage);
        }

        // Reset so the mask's key is not carried into the image lookup.
        imageListKey = "";
        if (image.pdf4net_symbol00() != null)
        {
            imageListKey = image.pdf4net_symbol00().pdf4net_symbol00();
        }

        pdfImage = ((PDFBasicCanvas) this).pdf4net_symbol00().Document.pdf4net_symbol00(imageListKey, image.FileName,
                                                                                        image.pdf4net_symbol00(),
                                                                                        image.pdf4net_symbol01(),
                                                                                        image.ActiveFrame);
        // A found object is reused only if it holds the same mask reference as this image.
        // Otherwise a new object is made even for the same source, so images with different masks
        // never share an object.
        if (pdfImage == null || pdfImage.pdf4net_symbol00() != image.Mask)
        {
            pdfImage = new pdf4net_symbol02.pdf4net_symbol05(((PDFBasicCanvas) this).pdf4net_symbol00().Document, image.FileName, image.pdf4net_symbol00(), image.pdf4net_symbol00(), image.pdf4net_symbol00(), image.pdf4net_symbol01(),image.pdf4net_symbol03());
            pdfImage.pdf4net_symbol00(image.pdf4net_symbol01());
            pdfImage.pdf4net_symbol00(image.pdf4net_symbol00());
            pdfImage.pdf4net_symbol01(image.pdf4net_symbol01());
            pdfImage.pdf4net_symbol04(image.ActiveFrame);
            pdfImage.pdf4net_symbol00(image.ImageQuality);
            pdfImage.aed(image.InvertedCMYK);
            pdfImage.pdf4net_symbol00(image.Mask);
            pdfImage.pdf4net_symbol04(image.UseEmbeddedAlphaChannel);
            pdfImage.pdf4net_symbol00(image.Interpolate);
            ((PDFBasicCanvas) this).pdf4net_symbol00().Document.pdf4net_symbol00().Add(pdfImage);
            images.Add(pdfImage);
        }

        // Compression is set on reused objects too, so the latest image sharing an object decides
        // its compression.
        pdfImage.pdf4net_symbol00(image.Compression);
        image.pdf4net_symbol00(pdfImage);
    }

    /// <summary>
    /// Public entry point, doing the same registration the Draw methods perform after building
    /// their graphic.
    /// </summary>
    public void Add(PDFGraphic graphic)
    {
        pdf4net_symbol05(graphic);
    }

    /// <summary>
    /// Wraps the imported content in a new pdf4net_symbol07.pdf4net_symbol021 placed at the given
    /// box with orientation 0, the same as calling the overload below with 0. The wrapper's
    /// resources are later merged by GetResourceDictionaries.
    /// </summary>
    public void DrawImportedContent(PDFImportedContent importedContent, float left, float top, float width,
                                    float height)
    {
        pdf4net_symbol07.pdf4net_symbol021 importedPage = new pdf4net_symbol07.pdf4net_symbol021(importedContent);
        importedPage.Left = left;
        importedPage.Top = top;
        importedPage.Width = width;
        importedPage.Height = height;
        importedPage.pdf4net_symbol00(0f);
        pdf4net_symbol05(importedPage);
    }

    public void DrawImportedContent(PDFImportedContent importedContent, float left, float top, float width,
                                    float height, float orientation)
    {
        pdf4net_symbol07.pdf4net_symbol021 importedPage = new pdf4net_symbol07.pdf4net_symbol021(importedContent);
        importedPage.Left = left;
        importedPage.Top = top;
        importedPage.Width = width;
        importedPage.Height = height;
        importedPage.pdf4net_symbol00(orientation);
        pdf4net_symbol05(importedPage);
    }

    /// <summary>
    /// Links built by this and the other link methods go to the links list, not to the drawn
    /// graphics.
    /// </summary>
    public void DrawAreaWebLink(string url, float left, float top, float width, float height, PDFPen borderPen)
    {
        PDFAreaWebLink pDF4NETAreaWebLink = new PDFAreaWebLink(url, left, top, width, height, borderPen);
        pdf4net_symbol05(pDF4NETAreaWebLink);
    }

    public void DrawAreaWebLink(string url, System.Drawing.RectangleF rect, PDFPen borderPen)
    {
        PDFAreaWebLink pDF4NETAreaWebLink = new PDFAreaWebLink(url, rect, borderPen);
        pdf4net_symbol05(pDF4NETAreaWebLink);
    }

    /// <summary>
    /// A null font returns without adding anything and without raising an error; the other
    /// text-link methods do the same.
    /// </summary>
    public void DrawTextWebLink(string url, string text, PDFFont font, PDFPen pen, PDFBrush brush, float x, float y,
                                TextAlign align, PDFPen borderPen)
    {
        if (font == null)
        {
            return;
        }

        PDFTextWebLink pDF4NETTextWebLink = new PDFTextWebLink(url, text, font, pen, brush, x, y, align, borderPen);
        pdf4net_symbol05(pDF4NETTextWebLink);
    }

    public void DrawAreaDocLink(PDFPage destinationPage, float topDestination, float left, float top, float width,
                                float height, PDFPen borderPen)
    {
        PDFAreaDocLink pDF4NETAreaDocLink = new PDFAreaDocLink(destinationPage,
                                                               topDestination, left,
                                                               top, width, height,
                                                               borderPen);
        pdf4net_symbol05(pDF4NETAreaDocLink);
    }

    /// <summary>
    /// Draws Area Document Link
    /// </summary>
    /// <param name="destinationPage">PDFPage destination</param>
    /// <param name="topDestination">Top of the destination rectangle</param>
    /// <param name="rect">Input rectangle</param>
    /// <param name="borderPen">Border pen for the link</param>
    public void DrawAreaDocLink(PDFPage destinationPage, float topDestination, System.Drawing.RectangleF rect,
                                PDFPen borderPen)
    {
        PDFAreaDocLink pDF4NETAreaDocLink = new PDFAreaDocLink(destinationPage,
                                                               topDestination,
                                                               rect,
                                                               borderPen);
        pdf4net_symbol05(pDF4NETAreaDocLink);
    }

    public void DrawTextDocLink(PDFPage destinationPage, float topDestination, string text, PDFFont font, PDFPen pen,
                                PDFBrush brush, float x, float y, TextAlign align, PDFPen borderPen)
    {
        if (font == null)
        {
            return;
        }

        PDFTextDocLink pDF4NETTextDocLink = new PDFTextDocLink(destinationPage, topDestination, text, font, pen, brush, x, y, align, borderPen);
        pdf4net_symbol05(pDF4NETTextDocLink);
    }

    public void DrawAreaRemoteDocLink(string documentPath, float left, float top, float width, float height,
                                      PDFPen borderPen)
    {
        PDFAreaRemoteDocLink pDF4NETAreaRemoteDocLink = new PDFAreaRemoteDocLink(documentPath, left, top, width, height, borderPen);
        pdf4net_symbol05(pDF4NETAreaRemoteDocLink);
    }

    /// <summary>
    /// OpenInNewWindow is set before registration; that is the only difference from the overload
    /// above.
    /// </summary>
    public void DrawAreaRemoteDocLink(string documentPath, float left, float top, float width, float height,
                                      PDFPen borderPen, bool openInNewWindow)
    {
        PDFAreaRemoteDocLink pDF4NETAreaRemoteDocLink = new PDFAreaRemoteDocLink(documentPath, left, top, width, height, borderPen);
        pDF4NETAreaRemoteDocLink.OpenInNewWindow = openInNewWindow;
        pdf4net_symbol05(pDF4NETAreaRemoteDocLink);
    }

    public void DrawAreaRemoteDocLink(string documentPath, System.Drawing.RectangleF rect, PDFPen borderPen)
    {
        PDFAreaRemoteDocLink pDF4NETAreaRemoteDocLink = new PDFAreaRemoteDocLink(documentPath, rect, borderPen);
        pdf4net_symbol05(pDF4NETAreaRemoteDocLink);
    }

    public void DrawAreaRemoteDocLink(string documentPath, System.Drawing.RectangleF rect, PDFPen borderPen,
                                      bool openInNewWindow)
    {
        PDFAreaRemoteDocLink pDF4NETAreaRemoteDocLink = new PDFAreaRemoteDocLink(documentPath, rect, borderPen);
        pDF4NETAreaRemoteDocLink.OpenInNewWindow = openInNewWindow;
        pdf4net_symbol05(pDF4NETAreaRemoteDocLink);
    }

    public void DrawTextRemoteDocLink(string documentPath, string text, PDFFont font, PDFPen pen, PDFBrush brush,
                                      float x, float y,
                                      TextAlign align, PDFPen borderPen)
    {
        if (font == null)
        {
            return;
        }

        PDFTextRemoteDocLink pDF4NETTextRemoteDocLink = new PDFTextRemoteDocLink(documentPath, text, font, pen, brush, x, y, align, borderPen);
        pdf4net_symbol05(pDF4NETTextRemoteDocLink);
    }

    public void DrawTextRemoteDocLink(string documentPath, string text, PDFFont font, PDFPen pen, PDFBrush brush,
                                      float x, float y,
                                      TextAlign align, PDFPen borderPen, bool openInNewWindow)
    {
        if (font == null)
        {
            return;
        }

        PDFTextRemoteDocLink pDF4NETTextRemoteDocLink = new PDFTextRemoteDocLink(documentPath, text, font, pen, brush, x, y, align, borderPen);
        pDF4NETTextRemoteDocLink.OpenInNewWindow = openInNewWindow;
        pdf4net_symbol05(pDF4NETTextRemoteDocLink);
    }

    public void DrawAreaFileLink(string filePath, float left, float top, float width, float height, PDFPen borderPen)
    {
        PDFAreaFileLink pDF4NETAreaFileLink = new PDFAreaFileLink(filePath, left, top, width, height, borderPen);
        pdf4net_symbol05(pDF4NETAreaFileLink);
    }

    public void DrawAreaFileLink(string filePath, System.Drawing.RectangleF rect, PDFPen borderPen)
    {
        PDFAreaFileLink pDF4NETAreaFileLink = new PDFAreaFileLink(filePath, rect, borderPen);
        pdf4net_symbol05(pDF4NETAreaFileLink);
    }

    public void DrawTextFileLink(string filePath, string text, PDFFont font, PDFPen pen, PDFBrush brush, float x,
                                 float y,
                                 TextAlign align, PDFPen borderPen)
    {
        if (font == null)
        {
            return;
        }

        PDFTextFileLink pDF4NETTextFileLink = new PDFTextFileLink(filePath, text, font, pen, brush, x, y, align, borderPen);
        pdf4net_symbol05(pDF4NETTextFileLink);
    }

    /// <summary>
    /// When the source metafile's pdf4net_symbol00() is null, the document is attached to it first.
    /// A new PDFMetafile built from the source is then placed and sized, so one source can be drawn
    /// several times at different places.
    /// </summary>
    public void DrawMetafile(PDFMetafile metafile, float left, float top, float width, float height)
    {
        if (((PDFFormXObject) metafile).pdf4net_symbol00() == null)
        {
            metafile.pdf4net_symbol00(ownerPage.Document);
        }

        PDFMetafile metafileImage = new PDFMetafile(metafile);
        metafileImage.Left = left;
        metafileImage.Top = top;
        ((PDFFormXObject) metafileImage).pdf4net_symbol00(width);
        ((PDFFormXObject) metafileImage).pdf4net_symbol01(height);
        pdf4net_symbol05(metafileImage);
    }

    public void DrawMetafile(PDFMetafile metafile, float left, float top, float width, float height, float orientation)
    {
        if (((PDFFormXObject) metafile).pdf4net_symbol00() == null)
        {
            metafile.pdf4net_symbol00(ownerPage.Document);
        }

        PDFMetafile metafileImage = new PDFMetafile(metafile);
        metafileImage.Left = left;
        metafileImage.Top = top;
        ((PDFFormXObject) metafileImage).pdf4net_symbol00(width);
        ((PDFFormXObject) metafileImage).pdf4net_symbol01(height);
        metafileImage.Orientation = orientation;
        pdf4net_symbol05(metafileImage);
    }

    /// <summary>
    /// Sizes from the metafile's aspect ratio, Width / Height. A 200x100 metafile (ratio 2) in a
    /// 300x300 box gives 300x150 with KeepWidth and 600x300 with KeepHeight. KeepBoth starts from
    /// the width and fits the height instead when the height overflows: in a 300x100 box the height
    /// would be 150, above 100, so the result is 200x100. Any other value keeps width and height as
    /// given.
    /// </summary>
    public void DrawMetafile(PDFMetafile metafile, float left, float top, float width, float height, float orientation,
                             KeepAspectRatio keepAspectRatio)
    {
        if (((PDFFormXObject) metafile).pdf4net_symbol00() == null)
        {
            metafile.pdf4net_symbol00(ownerPage.Document);
        }

        // Float division does not throw. A zero Height gives an infinite or NaN ratio, which flows
        // into the computed sizes.
        float srcAspectRatio = metafile.Width / metafile.Height;
        float width1 = width;
        float height1 = height;
        if (keepAspectRatio == KeepAspectRatio.KeepWidth)
        {
            height1 = width / srcAspectRatio;
        }

        if (keepAspectRatio == KeepAspectRatio.KeepHeight)
        {
            width1 = height * srcAspectRatio;
        }

        if (keepAspectRatio == KeepAspectRatio.KeepBoth)
        {
            height1 = width / srcAspectRatio;
            if (height1 > height)
            {
                width1 = height * srcAspectRatio;
                height1 = height;
            }
        }

        PDFMetafile metafileImage = new PDFMetafile(metafile);
        metafileImage.Left = left;
        metafileImage.Top = top;
        ((PDFFormXObject) metafileImage).pdf4net_symbol00(width1);
        ((PDFFormXObject) metafileImage).pdf4net_symbol01(height1);
        metafileImage.Orientation = orientation;
        pdf4net_symbol05(metafileImage);
    }
}
