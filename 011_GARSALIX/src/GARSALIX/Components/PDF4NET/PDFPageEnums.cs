namespace GARSALIX.Components.PDF4NET
{
    /// <summary>
    /// Standard paper sizes; setting PDFPage.PageSize sets the page width and height in points.
    /// </summary>
    public enum PDFPageSize
    {
        Letter,
        Legal,
        Ledger,
        Tabloid,
        Executive,
        Statement,
        Folio,
        Quarto,
        Size10x14,
        A0,
        A1,
        A2,
        A3,
        A4,
        A5,
        B4,
        B5
    }

    public enum PDFPageOrientation
    {
        Portrait,
        Landscape
    }

    /// <summary>
    /// Values of the viewer preferences /PrintScaling entry.
    /// </summary>
    public enum PDFPrintScaling
    {
        AppDefault,
        None
    }

    /// <summary>
    /// Output intent subtype: /GTS_PDFA1 or /GTS_PDFX; Unknown for any other.
    /// </summary>
    public enum PDFOutputIntentType
    {
        Unknown,
        PDFA1,
        PDFX
    }

    /// <summary>
    /// How an image drawn into a rectangle keeps its proportions: not at all, by fitting the
    /// width, the height, or both (the image fits inside the rectangle).
    /// </summary>
    public enum KeepAspectRatio
    {
        KeepNone,
        KeepWidth,
        KeepHeight,
        KeepBoth
    }

    /// <summary>
    /// Compression of the image data: Default lets the library choose from the image (JPEG for
    /// JPEG files, CCITT G4 for bilevel images, Deflate for the rest).
    /// </summary>
    public enum PDFImageCompression
    {
        Default,
        Deflate,
        JPEG,
        CCITTG4
    }

    /// <summary>
    /// Style of the page labels of a numbering range (the /S entry: D, R, r, A, a; None has no
    /// /S and shows only the prefix).
    /// </summary>
    public enum PDFNumberingStyle
    {
        None,
        Arabic,
        UpperCaseRoman,
        LowerCaseRoman,
        UpperCaseLetter,
        LowerCaseLetter
    }
}
