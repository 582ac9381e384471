namespace GARSALIX.Components.PDF4NET.Forms
{
    /// <summary>
    /// The kind of a form field, from its /FT and /Ff entries.
    /// </summary>
    public enum PDFFieldType
    {
        Unknown = 0,

        TextBox,

        PushButton,

        CheckBox,

        RadioButton,

        DropDownList,

        ListBox,

        Signature,
    }

    /// <summary>
    /// Bits of the field flags entry (/Ff).
    /// </summary>
    [System.Flags]
    public enum PDFFieldFlags
    {
        ReadOnly = 1,

        Required = 1 << 1,

        NoExport = 1 << 2,

        Multiline = 1 << 12,

        Password = 1 << 13,

        FileSelect = 1 << 20,

        DoNotSpellCheck = 1 << 22,

        DoNotScroll = 1 << 23,

        Comb = 1 << 24,

        RichText = 1 << 25,

        ListSort = 1 << 19,

        CommitOnSelChange = 1 << 26,
    }

    /// <summary>
    /// Which fields a signature locks once signed (/Action of the /Lock dictionary).
    /// </summary>
    public enum PDFSignatureLockFieldMode
    {
        All = 0,

        Include,

        Exclude,
    }
}
