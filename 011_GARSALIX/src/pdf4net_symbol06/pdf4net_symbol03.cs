/*
 * Holds two ushort arrays, both null until assigned.
 */
namespace pdf4net_symbol06
{
    internal class pdf4net_symbol03
	{
		internal ushort[] pdf4net_symbol00;
        internal ushort[] pdf4net_symbol01;
	}

}
