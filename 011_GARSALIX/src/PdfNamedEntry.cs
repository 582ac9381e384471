/*
 * Holds a name paired with a target imported object, adding no save or write logic of its own.
 */
using GARSALIX.Components.PDF4NET.PDFFile;

internal class PdfNamedEntry : PDFImportedObject
{
    private string name = "";
    private PDFImportedObject target = null;

    public PdfNamedEntry()
	{
	}

    public string Name { get { return name; } set { name = value; } }
    public PDFImportedObject Target { get { return target; } set { target = value; } }
}
