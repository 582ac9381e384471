namespace GARSALIX.Components.PDF4NET.Cos
{
    /// <summary>
    /// The kinds of token the COS lexer (CosParserHelper) finds in file and content stream data.
    /// Invalid (a byte no token starts with, such as the ']' or '>' that closes an array or a
    /// dictionary) has the value of None: the lexer's loops (UnpackArray, ParseDictionary ...)
    /// run until None and so stop there, as they stop at the end of the data.
    /// </summary>
    internal enum PDFTokenType
    {
        None,
        Invalid = None,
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
