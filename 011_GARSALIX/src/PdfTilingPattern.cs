/*
 * Writes a tiling pattern as an indirect stream object whose dictionary has /Type /Pattern. Write
 * first saves the shading, the extended graphics state and the resource dictionary to the same
 * stream, so the pattern dictionary can refer to each by ObjectID. ResetSavedState and
 * CountObjects walk those same three dependents. Unset values are marked by -1, null or an empty
 * string and their keys are omitted, while string values are written verbatim in PDF syntax.
 */
using System;
using System.Text;
using System.IO;
using GARSALIX.Components.PDF4NET.PDFFile;


/// <summary>
/// PDFTilingPattern
/// </summary>
internal class PdfTilingPattern : PDFImportedObject
{
    private byte[] streamData = null;
    private string filter = "";
    private string name = "";
    private int patternType = -1;
    private int paintType = -1;
    private int tilingType = -1;
    private string boundingBox = "";
    /// <summary>
    /// XStep and YStep of exactly -1 count as unset and are left out.
    /// </summary>
    private float xStep = -1;
    private float yStep = -1;
    private ResourceDictionary resources = null;
    private string matrix = "";
    private PdfExtGState extGState = null;
    private PdfShading shading = null;

    public PdfTilingPattern()
	{
    }
    public byte[] StreamData { get { return streamData; } set { streamData = value; } }
    public string Filter { get { return filter; } set { filter = value; } }
    public string Name { get { return name; } set { name = value; } }
    public int PatternType { get { return patternType; } set { patternType = value; } }
    public int PaintType { get { return paintType; } set { paintType = value; } }
    public int TilingType { get { return tilingType; } set { tilingType = value; } }
    public string BoundingBox { get { return boundingBox; } set { boundingBox = value; } }
    public float XStep { get { return xStep; } set { xStep = value; } }
    public float YStep { get { return yStep; } set { yStep = value; } }
    public ResourceDictionary Resources { get { return resources; } set { resources = value; } }
    public string Matrix { get { return matrix; } set { matrix = value; } }
    public PdfExtGState ExtGState { get { return extGState; } set { extGState = value; } }
    public PdfShading Shading { get { return shading; } set { shading = value; } }

	/// <summary>
	/// Writes PDFObject to given stream
	/// </summary>
	/// <param name="outputStream">Stream to write to</param>
	/// <param name="objID">Number of virtual objects created</param>
	internal override void Write(Stream outputStream, ref int objID)
	{
		// Returns when the pattern is already marked saved for this stream, so neither it nor its
		// dependents are visited again.
		if (isObjectSaved && lastSaveObjectStream == outputStream)
			return;

		if (shading != null)
		{
			// Dependents get this pattern's document and are written before the pattern itself, in
			// the order shading, ExtGState, resources.
			shading.SetDocument(document);
			shading.Write(outputStream, ref objID);
		}
		if (extGState != null)
		{
			extGState.SetDocument(document);
			extGState.Write(outputStream, ref objID);
		}
		if (resources != null)
		{
			resources.SetDocument(document);
			// Resource dictionaries are written with WriteObjects rather than Write, the same call
			// PdfImage uses.
			resources.WriteObjects(outputStream, ref objID);
		}

		base.Write(outputStream, ref objID);

		StringBuilder sb = new StringBuilder();
        sb.AppendFormat("{0} 0 obj\n<<\n/Type /Pattern\n", objectID);
		if (patternType != -1) sb.AppendFormat("/PatternType {0}\n", patternType);
		if (paintType != -1) sb.AppendFormat("/PaintType {0}\n", paintType);
		if (tilingType != -1) sb.AppendFormat("/TilingType {0}\n", tilingType);
		if (boundingBox != "") sb.AppendFormat("/BBox {0}\n", boundingBox);
		// Invariant culture keeps a period as the decimal separator, so XStep 12.5 gives "/XStep
		// 12.5" in any culture.
		if (xStep != -1) sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "/XStep {0}\n", xStep);
		if (yStep != -1) sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "/YStep {0}\n", yStep);
		if (matrix != "") sb.AppendFormat("/Matrix {0}\n", matrix);
		if (resources != null)
			sb.AppendFormat("/Resources {0} 0 R\n", resources.ObjectID);
		if (shading != null)
			sb.AppendFormat("/Shading {0} 0 R\n", shading.ObjectID);
		if (extGState != null)
			sb.AppendFormat("/ExtGState {0} 0 R\n", extGState.ObjectID);
		if (filter != "") sb.AppendFormat("/Filter {0}\n", filter);
		// /Length is the size of the encrypted bytes that are written.
		byte[] encryptedData = streamData != null ? PdfStringWriter.EncryptStream(document.SecurityManager, objectID, 0, streamData) : null;
		if (encryptedData != null) sb.AppendFormat("/Length {0}\n", encryptedData.Length);
		// The stream keyword and endstream are always written; with no StreamData the stream is
		// empty and /Length is omitted.
		sb.Append(">>\nstream\n");

		writeStringToStream(outputStream, sb.ToString());

		if (streamData != null)
		{
			byte[] data = encryptedData;
			outputStream.Write(data, 0, data.Length);
		}
		writeStringToStream(outputStream, "\nendstream\nendobj\n");
	}

	internal override void ResetSavedState(Stream outputStream)
	{
		if (shading != null) shading.ResetSavedState(outputStream);
		if (extGState != null) extGState.ResetSavedState(outputStream);
		// Resources use ResetObjects to match the WriteObjects call in Write.
		if (resources != null) resources.ResetObjects(outputStream);
		base.ResetSavedState(outputStream);
	}
	/// <summary>
	/// Returns the objects added by the dependents, not counting the pattern itself: each uncounted
	/// dependent adds one plus its own count. For example, an uncounted shading returning 0 and
	/// uncounted resources returning 3 give 1 + 0 + 1 + 3 = 5.
	/// </summary>
	internal override int CountObjects()
	{
		int ret = 0;
		if (shading != null && !shading.IsObjectCounted) { ret++; ret += shading.CountObjects(); }
		if (extGState != null && !extGState.IsObjectCounted) { ret++; ret += extGState.CountObjects(); }
		if (resources != null && !resources.IsObjectCounted) { ret++; ret += resources.CountObjects(); }
		isObjectCounted = true;
		return ret;
	}
}
