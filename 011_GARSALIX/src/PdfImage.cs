/*
 * Represents an image XObject and writes it, together with the objects it refers to, as indirect
 * PDF objects. Before the image dictionary is emitted, Write saves each dependent object to the
 * same stream and then refers to it by ObjectID. These dependents are a non-device color space,
 * the soft mask, the stencil mask, the resource dictionary and the transparency group.
 * ResetSavedState and CountObjects walk that same set of dependents, and CreateReferencedObjects
 * walks all of them except the color space. Unset values are marked by -1, null or an empty
 * string, and their keys are left out.
 */
using System;
using System.Text;
using System.IO;
using GARSALIX.Components.PDF4NET.PDFFile;

/// <summary>
/// PDFImageXObject
/// </summary>
internal class PdfImage : PDFImportedObject
{
    private byte[] streamData = null;
    /// <summary>
    /// Width and Height of -1 mean unset and omit /Width and /Height.
    /// </summary>
    private int width = -1;
    private int height = -1;
    /// <summary>
    /// The families /DeviceGray, /DeviceRGB and /DeviceCMYK are written inline by name; any other
    /// family becomes a separate object.
    /// </summary>
    private PdfColorSpace colorSpace = null;
    private string name = "";
    private string subtype = "";
    private string decode = "";
    private string decodeParms = "";
    private string interpolate = "";
    private string filter = "";
    private int bitsPerComponent = -1;
    private string boundingBox = "";
    private string matrix = "";
    private string imageMask = "";
    private PdfImage softMask = null;
    /// <summary>
    /// Written verbatim after /Mask, so it must already be a PDF array; StencilMask instead writes
    /// /Mask as an indirect reference.
    /// </summary>
    private string colorKeyMask = "";
    private PdfImage stencilMask = null;
    private ResourceDictionary resources = null;
    private PdfTransparencyGroup group = null;

    public PdfImage()
    {
        streamData = null;
    }
    public byte[] StreamData { get { return streamData; } set { streamData = value; } }
    public int Width { get { return width; } set { width = value; } }
    public int Height { get { return height; } set { height = value; } }
    public PdfColorSpace ColorSpace { get { return colorSpace; } set { colorSpace = value; } }
    public string Name { get { return name; } set { name = value; } }
    public string Subtype { get { return subtype; } set { subtype = value; } }
    public string Decode { get { return decode; } set { decode = value; } }
    public string DecodeParms { get { return decodeParms; } set { decodeParms = value; } }
    public string Interpolate { get { return interpolate; } set { interpolate = value; } }
    public string Filter { get { return filter; } set { filter = value; } }
    public int BitsPerComponent { get { return bitsPerComponent; } set { bitsPerComponent = value; } }
    public string BoundingBox { get { return boundingBox; } set { boundingBox = value; } }
    public string Matrix { get { return matrix; } set { matrix = value; } }
    public string ImageMask { get { return imageMask; } set { imageMask = value; } }
    public PdfImage SoftMask { get { return softMask; } set { softMask = value; } }
    public string ColorKeyMask { get { return colorKeyMask; } set { colorKeyMask = value; } }
    public PdfImage StencilMask { get { return stencilMask; } set { stencilMask = value; } }
    public ResourceDictionary Resources { get { return resources; } set { resources = value; } }
    public PdfTransparencyGroup Group { get { return group; } set { group = value; } }

    /// <summary>
    /// Creates referenced objects
    /// </summary>
    /// <param name="objectID">ID of first available object</param>
    internal override void CreateReferencedObjects(ref int objectID)
    {
        // The shared ref counter passes through each non-null dependent before the base call, in
        // the order soft mask, stencil mask, resources, group.
        if (softMask != null) softMask.CreateReferencedObjects(ref objectID);
        if (stencilMask != null) stencilMask.CreateReferencedObjects(ref objectID);
        if (resources != null) resources.CreateReferencedObjects(ref objectID);
        if (group != null) group.CreateReferencedObjects(ref objectID);

        base.CreateReferencedObjects(ref objectID);
    }

    /// <summary>
    /// Writes PDFObject to given stream
    /// </summary>
    /// <param name="outputStream">Stream to write to</param>
    /// <param name="objID">Number of virtual objects created</param>
    internal override void Write(Stream outputStream, ref int objID)
    {
        // Returns without writing when this image is already marked saved for this same stream; a
        // different stream gets a full write.
        if (isObjectSaved && lastSaveObjectStream == outputStream)
            return;

        // Device color spaces need no object of their own, because they are named directly in
        // /ColorSpace below.
        if (colorSpace != null && colorSpace.Family != "/DeviceGray" && colorSpace.Family != "/DeviceRGB" && colorSpace.Family != "/DeviceCMYK")
        {
            // Each dependent is given this image's document before it is written to the same
            // stream with the same counter.
            colorSpace.SetDocument(document);
            colorSpace.Write(outputStream, ref objID);
        }
        if (softMask != null)
        {
            softMask.SetDocument(document);
            softMask.Write(outputStream, ref objID);
        }
        if (stencilMask != null)
        {
            stencilMask.SetDocument(document);
            stencilMask.Write(outputStream, ref objID);
        }
        if (resources != null)
        {
            resources.SetDocument(document);
            resources.WriteObjects(outputStream, ref objID);
        }
        if (group != null)
        {
            group.SetDocument(document);
            group.Write(outputStream, ref objID);
        }

        base.Write(outputStream, ref objID);

        StringBuilder sb = new StringBuilder();
        sb.AppendFormat("{0} 0 obj\n<<\n/Type /XObject\n", objectID);
        if (subtype != "") sb.AppendFormat("/Subtype {0}\n", subtype);
        if (width != -1) sb.AppendFormat("/Width {0}\n", width);
        if (height != -1) sb.AppendFormat("/Height {0}\n", height);
        if (colorSpace != null)
        {
            // For example, Family "/DeviceRGB" writes "/ColorSpace /DeviceRGB", while an
            // "/Indexed" space with ObjectID 12 writes "/ColorSpace 12 0 R".
            if (colorSpace.Family == "/DeviceGray" || colorSpace.Family == "/DeviceRGB" || colorSpace.Family == "/DeviceCMYK")
                sb.AppendFormat("/ColorSpace {0}\n", colorSpace.Family);
            else
                sb.AppendFormat("/ColorSpace {0} 0 R\n", colorSpace.ObjectID);
        }
        if (bitsPerComponent != -1) sb.AppendFormat("/BitsPerComponent {0}\n", bitsPerComponent);
        if (decode != "") sb.AppendFormat("/Decode {0}\n", decode);
        if (decodeParms != "") sb.AppendFormat("/DecodeParms {0}\n", decodeParms);
        if (interpolate != "") sb.AppendFormat("/Interpolate {0}\n", interpolate);
        if (filter != "") sb.AppendFormat("/Filter {0}\n", filter);
        if (boundingBox != "") sb.AppendFormat("/BBox {0}\n", boundingBox);
        if (matrix != "") sb.AppendFormat("/Matrix {0}\n", matrix);
        if (imageMask != "") sb.AppendFormat("/ImageMask {0}\n", imageMask);
        if (softMask != null) sb.AppendFormat("/SMask {0} 0 R\n", softMask.ObjectID);
        if (stencilMask != null) sb.AppendFormat("/Mask {0} 0 R\n", stencilMask.ObjectID);
        if (colorKeyMask != "") sb.AppendFormat("/Mask {0}\n", colorKeyMask);
        if (resources != null) sb.AppendFormat("/Resources {0} 0 R\n", resources.ObjectID);
        if (group != null) sb.AppendFormat("/Group {0} 0 R\n", group.ObjectID);
        // /Length counts the encrypted bytes that are written.
        byte[] data = streamData != null ? PdfStringWriter.EncryptStream(document.SecurityManager, objectID, 0, streamData) : null;
        // With no stream data nothing is encrypted, and /Length is left out.
        if (data != null) sb.AppendFormat("/Length {0}\n", data.Length);
        // Unlike PdfFunction, the stream keywords are written even when StreamData is null, which
        // gives an empty stream.
        sb.Append(">>\nstream\n");
        writeStringToStream(outputStream, sb.ToString());
        if (streamData != null)
        {
            outputStream.Write(data, 0, data.Length);
        }
        writeStringToStream(outputStream, "\nendstream\nendobj\n");
    }

    /// <summary>
    /// Clears the saved state of the same dependents that Write visits, using the same
    /// device-family filter for the color space, then clears this image's own state. Resources use
    /// ResetObjects to match their WriteObjects call.
    /// </summary>
    internal override void ResetSavedState(Stream outputStream)
    {
        if (colorSpace != null && colorSpace.Family != "/DeviceGray" && colorSpace.Family != "/DeviceRGB" && colorSpace.Family != "/DeviceCMYK")
        {
            colorSpace.ResetSavedState(outputStream);
        }
        if (softMask != null) softMask.ResetSavedState(outputStream);
        if (stencilMask != null) stencilMask.ResetSavedState(outputStream);
        if (resources != null) resources.ResetObjects(outputStream);
        if (group != null) group.ResetSavedState(outputStream);
        base.ResetSavedState(outputStream);
    }

    /// <summary>
    /// Returns how many objects the dependents add, not counting this image itself: each uncounted
    /// dependent adds one for itself plus its own CountObjects. For example, an uncounted soft mask
    /// with no dependents and an uncounted resource dictionary whose CountObjects returns 2 give 1
    /// + 0 + 1 + 2 = 4. The IsObjectCounted checks stop a dependent from being counted again.
    /// </summary>
    internal override int CountObjects()
    {
        int ret = 0;
        if (colorSpace != null && colorSpace.Family != "/DeviceGray" && colorSpace.Family != "/DeviceRGB" && colorSpace.Family != "/DeviceCMYK" && !colorSpace.IsObjectCounted)
        {
            ret++;
            ret += colorSpace.CountObjects();
        }
        if (softMask != null && !softMask.IsObjectCounted)
        {
            ret++;
            ret += softMask.CountObjects();
        }
        if (stencilMask != null && !stencilMask.IsObjectCounted)
        {
            ret++;
            ret += stencilMask.CountObjects();
        }
        if (resources != null && !resources.IsObjectCounted)
        {
            ret++;
            ret += resources.CountObjects();
        }
        if (group != null && !group.IsObjectCounted)
        {
            ret++;
            ret += group.CountObjects();
        }
        // Set after the walk, so any caller that checks IsObjectCounted, as this method does for
        // its masks, skips this image later.
        isObjectCounted = true;
        return ret;
    }
}
