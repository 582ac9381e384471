namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
    /// <summary>
    /// Type of the value of an XFA field (the element inside its &lt;value&gt;).
    /// </summary>
    public enum XFAContentType
    {
        Null = 0,

        Text,

        Integer,

        Decimal,

        Float,

        Date,

        Time,

        DateTime,
    }

    /// <summary>
    /// Access of an XFA field (the access attribute).
    /// </summary>
    public enum XFAContentAccess
    {
        Open = 0,

        NonInteractive,

        Protected,

        ReadOnly,
    }

    /// <summary>
    /// Presence of an XFA element (the presence attribute).
    /// </summary>
    public enum XFAContentVisibility
    {
        Visible = 0,

        Hidden,

        Invisible,

        Inactive,
    }

    /// <summary>
    /// State of an XFA check button; UnChecked is the same state as Unchecked.
    /// </summary>
    public enum XFACheckButtonState
    {
        Unchecked = 0,

        UnChecked = 0,

        Checked = 1,

        Neutral = 2,
    }

    /// <summary>
    /// How an image fills its XFA image field (the aspect attribute).
    /// </summary>
    public enum XFAImageAspect
    {
        Fit = 0,

        Actual,

        Height,

        None,

        Width,
    }

    /// <summary>
    /// Whether an XFA image is embedded or referenced.
    /// </summary>
    public enum XFAImageStorageMode
    {
        Embed = 0,

        Href,

        Link,
    }

    /// <summary>
    /// When an XFA choice list opens (the open attribute).
    /// </summary>
    public enum XFAChoiceListDisplayMode
    {
        UserControl = 0,

        OnEntry,

        Always,

        MultiSelect,
    }

    /// <summary>
    /// Type of an XFA barcode field (the type attribute of &lt;barcode&gt;).
    /// </summary>
    public enum XFABarcodeType
    {
        Unknown = 0,

        aztec,

        codabar,

        code2Of5Industrial,

        code2Of5Interleaved,

        code2Of5Matrix,

        code2Of5Standard,

        code3Of9,

        code3Of9extended,

        code11,

        code49,

        code93,

        code128,

        code128A,

        code128B,

        code128C,

        code128SSCC,

        dataMatrix,

        ean8,

        ean8add2,

        ean8add5,

        ean13,

        ean13add2,

        ean13add5,

        ean13pwcd,

        fim,

        logmars,

        maxicode,

        msi,

        pdf417,

        pdf417macro,

        plessey,

        postAUSCust2,

        postAUSCust3,

        postAUSReplyPaid,

        postAUSStandard,

        postUKRM4SCC,

        postUS5Zip,

        postUSDPBC,

        postUSIMB,

        postUSStandard,

        QRCode,

        rfid,

        rss14,

        rss14Expanded,

        rss14Limited,

        rss14Stacked,

        rss14StackedOmni,

        rss14Truncated,

        telepen,

        ucc128,

        ucc128random,

        ucc128sscc,

        upcA,

        upcAadd2,

        upcAadd5,

        upcApwcd,

        upcE,

        upcEadd2,

        upcEadd5,

        upcean2,

        upcean5,

        upsMaxicode,
    }

    /// <summary>
    /// Format of XFA form data for import and export.
    /// </summary>
    public enum XFADataFormat
    {
        XML = 0,

        XDP,
    }
}
