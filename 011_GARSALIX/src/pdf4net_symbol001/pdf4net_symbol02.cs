/*
 * Plain record of internal fields with no methods: mostly 16-bit shorts and 32-bit ints, plus two
 * byte arrays. Every field keeps its default value (zero or null) until other code assigns it.
 */
namespace pdf4net_symbol001
{
    internal class pdf4net_symbol02
    {
        internal short pdf4net_symbol00;
        internal int afi;
        internal int pdf4net_symbol01;
        internal short afj;
        internal short afk;
        internal short pdf4net_symbol03;
        internal short pdf4net_symbol04;
        internal short pdf4net_symbol05;
        internal short pdf4net_symbol06;
        internal short pdf4net_symbol07;
        internal short pdf4net_symbol08;
        internal short pdf4net_symbol09;
        internal short pdf4net_symbol001;
        internal short pdf4net_symbol011;
        internal short pdf4net_symbol021;
        /// <summary>
        /// Both byte arrays start out null, so code that reads them must assign them first.
        /// </summary>
        internal byte[] afl;
        internal byte[] afm;
        internal int afn;
        internal int afo;
        internal int afp;
        internal short pdf4net_symbol031;
        internal short pdf4net_symbol041;
        internal short pdf4net_symbol051;
        internal short pdf4net_symbol061;
        internal int afq;
        internal int afr;
        internal int afs;
        internal int aft;
        internal int afu;
        internal int afv;
    }
}
