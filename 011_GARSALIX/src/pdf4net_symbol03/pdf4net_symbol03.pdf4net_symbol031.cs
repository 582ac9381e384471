/*
 * Holds eleven public int fields and no methods, so each new instance starts with every field at
 * zero until other code assigns them.
 */
namespace pdf4net_symbol03
{
    internal class pdf4net_symbol031
    {
        public int pdf4net_symbol00;
        public int pdf4net_symbol01;
        public int pdf4net_symbol02;
        public int pdf4net_symbol03;
        public int pdf4net_symbol04;
        public int pdf4net_symbol05;
        public int pdf4net_symbol06;
        public int pdf4net_symbol07;
        public int pdf4net_symbol08;
        public int pdf4net_symbol09;
        public int pdf4net_symbol001;
    }
}
