namespace pdf4net_symbol02
{
    /// <summary>
    /// The extension block of a PFM font metrics file, read field by field from the file: sizes
    /// and offsets as unsigned 16-bit values, then the metric values (cap height, x height,
    /// ascent, descent ...) as signed 16-bit values.
    /// </summary>
    internal class pdf4net_symbol041
    {
        public ushort pdf4net_symbol00;
        public byte[] aht;
        public ushort pdf4net_symbol01;
        public ushort pdf4net_symbol02;
        public ushort pdf4net_symbol03;
        public ushort pdf4net_symbol04;
        public short ahu;
        public short ahv;
        public short ahw;
        public short ahx;
        public short ahy;
        public short pdf4net_symbol05;
        public short pdf4net_symbol06;
    }
}
