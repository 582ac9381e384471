namespace GARSALIX.Components.PDF4NET.Graphics.Fonts
{
    /// <summary>
    /// The extension block of a PFM font metrics file, read field by field from the file: sizes
    /// and offsets as unsigned 16-bit values, then the metric values (cap height, x height,
    /// ascent, descent ...) as signed 16-bit values.
    /// </summary>
    internal class PfmExtension
    {
        public ushort etmSize;
        public byte[] aht;
        public ushort etmCapHeight;
        public ushort etmXHeight;
        public ushort etmLowerCaseAscent;
        public ushort etmLowerCaseDescent;
        public short etmSlant;
        public short etmSuperScript;
        public short etmSubScript;
        public short etmSuperScriptSize;
        public short etmSubScriptSize;
        public short etmUnderlineOffset;
        public short etmUnderlineWidth;
    }
}
