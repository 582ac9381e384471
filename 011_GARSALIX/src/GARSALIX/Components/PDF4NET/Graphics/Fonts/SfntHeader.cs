namespace GARSALIX.Components.PDF4NET.Graphics.Fonts
{
    /// <summary>
    /// Header of an sfnt font. The first field holds the version as a 16.16 value and numTables holds the
    /// table count.
    /// </summary>
    internal class SfntHeader
    {
        public double version;
        public ushort numTables;
        public ushort searchRange;
        public ushort entrySelector;
        public ushort rangeShift;
    }
}
