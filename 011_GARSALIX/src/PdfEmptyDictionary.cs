using System;
using System.Text;
using System.IO;
using GARSALIX.Components.PDF4NET.PDFFile;

/// <summary>
/// Object written as an empty dictionary
/// </summary>
internal class PdfEmptyDictionary : PDFImportedObject
{
    private string name = "";

    public PdfEmptyDictionary()
    {
    }
    public string Name { get { return name; } set { name = value; } }

    /// <summary>
    /// Writes PDFObject to given stream
    /// </summary>
    /// <param name="outputStream">Stream to write to</param>
    /// <param name="objID">Number of virtual objects created</param>
    internal override void SaveObject(Stream outputStream, ref int objID)
    {
        // Returns early when this object is already in this stream, so it is written only once per
        // output.
        if (isObjectSaved && lastSaveObjectStream == outputStream)
            return;

        base.SaveObject(outputStream, ref objID);

        StringBuilder sb = new StringBuilder();
        // Only the object number goes out; Name is never written into the dictionary.
        sb.AppendFormat("{0} 0 obj\n<< >>\nendobj\n", objectID);
        writeStringToStream(outputStream, sb.ToString());
    }
}
