/*
 * Record with public fields only: two doubles, three ushorts, two uints, a double array and two
 * ints; it has no methods.
 */
namespace pdf4net_symbol00
{
    internal class pdf4net_symbol051
    {
        public double pdf4net_symbol00;
        public double pdf4net_symbol01;
        public ushort aeo;
        public ushort aep;
        public uint aeq;
        public uint aer;
        public double[] aes;

        public ushort pdf4net_symbol02;
        public int aet;
        public int aeu;
    }
}
