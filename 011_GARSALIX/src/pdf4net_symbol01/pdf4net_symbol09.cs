/*
 * Field-only record of two doubles, two ints, a uint and a string array.
 */
namespace pdf4net_symbol01
{
    internal class pdf4net_symbol09
	{
		public double pdf4net_symbol00;
		public double pdf4net_symbol01;
		public int afe = 0;
		public int aff;
		public uint afg;
		public string[] afh;
	}
}
