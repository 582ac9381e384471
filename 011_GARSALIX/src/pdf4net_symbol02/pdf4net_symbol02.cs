/*
 * Holds a double, a ushort and an array of pdf4net_symbol04 records.
 */
namespace pdf4net_symbol02
{
    internal class pdf4net_symbol02
    {
        public double pdf4net_symbol00;
        public ushort afy;
        public global::pdf4net_symbol011.pdf4net_symbol04[] afz;
    }
}
