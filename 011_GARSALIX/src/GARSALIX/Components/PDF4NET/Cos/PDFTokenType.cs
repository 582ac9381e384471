namespace GARSALIX.Components.PDF4NET.Cos
{
    /// <summary>
    /// The kinds of token the COS lexer (CosParserHelper) finds in file and content stream data.
    /// </summary>
    internal enum PDFTokenType
    {
        None,
        Invalid,
        Comment,
        Boolean,
        Number,
        String,
        Name,
        Array,
        Dictionary,
        Null,
        IndirectReference,
        ObjectStart,
        ObjectEnd,
        Literal,
        PostscriptFunction,
        Trailer
    }
}
