namespace GARSALIX.Components.PDF4NET.Portfolios
{
    /// <summary>
    /// How a viewer shows the files of a portfolio (/View): the first letter of the name is stored.
    /// </summary>
    public enum PDFPortfolioViewMode
    {
        Details = 0,

        Tile,

        Hidden,
    }

    /// <summary>
    /// Type of a portfolio schema field (/Subtype): the non-negative values index the schema field
    /// subtypes /S, /D, /N, /F, /Desc, /ModDate, /CreationDate, /Size in that order.
    /// </summary>
    public enum PDFPortfolioSchemaFieldType
    {
        NoType = -2,

        Unknown = -1,

        String = 0,

        Date,

        Number,

        FileName,

        Description,

        ModifiedDate,

        CreationDate,

        Size,
    }
}
