namespace pdf4net_symbol041
{
    /// <summary>
    /// Summary description for pdf4net_symbol021.
    /// </summary>
    internal class pdf4net_symbol021
    {
        /// <summary>
        /// Holder of a double and an unsigned value, both zero on construction.
        /// </summary>
        public double pdf4net_symbol00;
        public uint aev;

        public pdf4net_symbol021()
        {
        }
    }
}
