namespace GARSALIX.Components.PDF4NET.Parsers
{
    /// <summary>
    /// The PDF file parser of PDFFile: the reader and writer Cos.PDFFileParser
    /// (cross-reference, trailer, objects, document catalog, decryption and saving).
    /// </summary>
    internal class Parser : Cos.PDFFileParser
    {
    }
}
