using System;
using System.IO;
using System.Text;
using GARSALIX.Components.PDF4NET.PDFFile;
using GARSALIX.Components.PDF4NET.Graphics;

namespace PdfObjects
{
  internal class PdfStreamObject : PDFImportedObject
  {
    private string filter = "";
    private string type = "";
    private int length1 = -1;
    private int length2 = -1;
    private int length3 = -1;
    private byte[] content = null;

    /// <summary>
    /// Creates a new instance of the stream object.
    /// </summary>
    public PdfStreamObject()
    {

    }

    /// <summary>
    /// Gets/sets filter value
    /// </summary>
    public string Filter
    {
      get { return filter; }
      set { filter = value; }
    }

    /// <summary>
    /// Gets/sets Subtype value
    /// </summary>
    public string Subtype
    {
      get { return type; }
      set { type = value; }
    }

    /// <summary>
    /// Gets/sets Length1 value
    /// </summary>
    public int Length1
    {
      get { return length1; }
      set { length1 = value; }
    }

    /// <summary>
    /// Gets/sets Length2 value
    /// </summary>
    public int Length2
    {
      get { return length2; }
      set { length2 = value; }
    }

    /// <summary>
    /// Gets/sets Length3 value
    /// </summary>
    public int Length3
    {
      get { return length3; }
      set { length3 = value; }
    }

    /// <summary>
    /// Gets/sets stream value
    /// </summary>
    public byte[] StreamBytes
    {
      get { return content; }
      set { content = value; }
    }

    /// <summary>
    /// Saves this object to the specified output stream.
    /// First, it appends this object's dictionary to the output stream.
    /// And then it appends the stream bytes, encrypted with
    /// the document's security manager.
    /// </summary>
    /// <param name="outputStream">Output stream the output is written to.</param>
    /// <param name="objID">Object's ID number.</param>
    override internal void SaveObject(Stream outputStream, ref int objID)
    {
      // Returns early only when this object was already saved to this same stream, so it is
      // written once per output; saving to a different stream writes it again.
      if (this.isObjectSaved == true && this.lastSaveObjectStream == outputStream)
        return;
      // This runs before the header is built, because the header reads objectID.
      base.SaveObject(outputStream, ref objID);

      StringBuilder strBuilder = new StringBuilder();
      strBuilder.AppendFormat("{0} 0 obj\n<<\n", this.objectID);
      // A value of -1 means the entry is left out, so -1 itself can never be written.
      if (length1 != -1)
        strBuilder.AppendFormat("/Length1 {0}\n", length1);
      if (length2 != -1)
        strBuilder.AppendFormat("/Length2 {0}\n", length2);
      if (length3 != -1)
        strBuilder.AppendFormat("/Length3 {0}\n", length3);
      // Subtype and Filter are written verbatim, so they must already carry PDF name syntax; an
      // empty string leaves the entry out.
      if (type != "")
        strBuilder.AppendFormat("/Subtype {0}\n", type);
      if (filter != "")
        strBuilder.AppendFormat("/Filter {0}\n", filter);
      // Generation 0 here matches the "0 obj" written in the header; /Length counts the
      // encrypted bytes. When content is null, /Length is left out and the stream body stays empty.
      byte[] objectsBytes = GARSALIX.Components.PDF4NET.PDFIO.EncryptData(document.SecurityManager, (int)objectID, 0, content);
      if (content != null)
        strBuilder.AppendFormat("/Length {0}\n", objectsBytes.Length);
      strBuilder.Append(">>\nstream\n");

      writeStringToStream(outputStream, strBuilder.ToString());

      if (content != null)
      {
        outputStream.Write(objectsBytes, 0, objectsBytes.Length);
      }

      // The leading newline keeps "endstream" off the last line of stream data.
      writeStringToStream(outputStream, "\nendstream\nendobj\n");
    }
  }
}
