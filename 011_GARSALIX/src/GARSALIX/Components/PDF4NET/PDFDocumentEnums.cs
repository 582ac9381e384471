namespace GARSALIX.Components.PDF4NET
{
    /// <summary>
    /// PDF version written in the file header; Unknown when a loaded file does not give one.
    /// </summary>
    public enum PDFVersion
    {
        Unknown = 0,
        Version10 = 10,
        Version11 = 11,
        Version12 = 12,
        Version13 = 13,
        Version14 = 14,
        Version15 = 15,
        Version16 = 16,
        Version17 = 17
    }

    /// <summary>
    /// Regular writes a plain PDF; PDFA1b validates the document and writes it as PDF/A-1b.
    /// </summary>
    public enum PDFDocumentSaveFormat
    {
        Regular,
        PDFA1b
    }

    /// <summary>
    /// Values of the catalog /PageMode entry.
    /// </summary>
    public enum PDFDisplayMode
    {
        UseNone,
        UseOutlines,
        UseThumbs,
        FullScreen,
        UseOC,
        UseAttachments
    }

    /// <summary>
    /// Values of the catalog /PageLayout entry.
    /// </summary>
    public enum PDFPageLayout
    {
        SinglePage,
        OneColumn,
        TwoColumnLeft,
        TwoColumnRight,
        TwoPageLeft,
        TwoPageRight
    }

    /// <summary>
    /// Bit flags of the outline item /F entry: 1 italic, 2 bold.
    /// </summary>
    public enum PDFBookmarkDisplayStyle
    {
        Regular = 0,
        Italic = 1,
        Bold = 2
    }

    /// <summary>
    /// Which objects a save pass writes: all of them, only the shared ones or only the others.
    /// </summary>
    public enum ObjectSaveScope
    {
        AllObjects,
        SharedObjects,
        NonSharedObjects
    }
}
