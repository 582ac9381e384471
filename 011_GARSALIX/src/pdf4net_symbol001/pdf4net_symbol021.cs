/*
 * Record of five ints, a ushort array, a Point array, a byte array and an array of
 * pdf4net_symbol07 entries.
 */
using System.Drawing;

namespace pdf4net_symbol001
{
    internal class pdf4net_symbol021
    {
        public int pdf4net_symbol00;
        public int pdf4net_symbol01;
        public int pdf4net_symbol02;
        public int pdf4net_symbol03;
        public int pdf4net_symbol04;
        public ushort[] afa;
        public Point[] afb;
        public byte[] afc;
        public global::pdf4net_symbol061.pdf4net_symbol07[] afd;

        /// <summary>
        /// Gives the same result as the base implementation, the type's full name.
        /// </summary>
        public override string ToString()
        {
            return base.ToString();
        }
    }
}
