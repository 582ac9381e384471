namespace GARSALIX.Components.PDF4NET.Graphics.Fonts
{
    /// <summary>
    /// The encodings a font dictionary can name: the single-byte base encodings and the two-byte
    /// Unicode CMaps (Identity-H and the UCS2 CMaps of the CJK fonts).
    /// </summary>
    internal enum FontEncoding
    {
        StandardEncoding,
        PDFDocEncoding,
        WinAnsiEncoding,
        MacRomanEncoding,
        MacExpertEncoding,
        SymbolEncoding,
        ZapfDingbatsEncoding,
        IdentityHEncoding,
        UniCNSUCS2HEncoding,
        UniGBUCS2HEncoding,
        UniJISUCS2HEncoding,
        UniKSUCS2HEncoding,
        None
    }
}
