/*
 * Writes a movie dictionary as an indirect object with no stream, emitting only the keys whose
 * values are set.
 */
using System.Text;
using System.IO;
using GARSALIX.Components.PDF4NET.PDFFile;

/// <summary>
/// Movie dictionary
/// </summary>
internal class PdfMovie : PDFImportedObject
{
	private string aspect = "";
    private string fileSpec = "";
    /// <summary>
    /// -1 means unset and omits /Rotate.
    /// </summary>
    private int rotate = -1;

    public PdfMovie()
	{
	}
    public string FileSpec { get { return fileSpec; } set { fileSpec = value; } }
    public string Aspect { get { return aspect; } set { aspect = value; } }
    public int Rotate { get { return rotate; } set { rotate = value; } }

	/// <summary>
	/// Writes PDFObject to given stream
	/// </summary>
	/// <param name="outputStream">Stream to write to</param>
	/// <param name="objID">Number of virtual objects created</param>
	internal override void Write(Stream outputStream, ref int objID)
	{
		if (isObjectSaved && lastSaveObjectStream == outputStream)
			return;

		base.Write(outputStream, ref objID);

		StringBuilder sb = new StringBuilder();
		sb.AppendFormat("{0} 0 obj\n<<\n", objectID);
        // The file specification is turned into ASCII bytes, where any non-ASCII character becomes
        // '?'. It is then encrypted with this object's number and generation 0 before being
        // written as the /F value.
        if (fileSpec != "") sb.AppendFormat("/F {0}\n", PdfStringWriter.EncryptString(document.SecurityManager, objectID, 0, Encoding.ASCII.GetBytes(fileSpec)));
        if (aspect != "") sb.AppendFormat("/Aspect {0}\n", aspect);
        if (rotate != -1) sb.AppendFormat("/Rotate {0}\n", rotate);
		sb.Append(">>\nendobj\n");

		writeStringToStream(outputStream, sb.ToString());
	}

}
