namespace GARSALIX.Components.PDF4NET.Parsers
{
    /// <summary>
    /// The PDF file parser of PDFFile: the reader and writer pdf4net_symbol011.pdf4net_symbol011
    /// (cross-reference, trailer, objects, document catalog, decryption and saving).
    /// </summary>
    internal class Parser : global::pdf4net_symbol011.pdf4net_symbol011
    {
    }
}
