namespace GARSALIX.Components.PDF4NET.Graphics.Fonts
{
    /// <summary>
    /// Header of an sfnt font. The first field holds the version as a 16.16 value and ael holds the
    /// table count.
    /// </summary>
    internal class SfntHeader
    {
        public double pdf4net_symbol00;
        public ushort ael;
        public ushort pdf4net_symbol01;
        public ushort pdf4net_symbol02;
        public ushort pdf4net_symbol03;
    }
}
