/*
 * Record of four int and four double fields, each set explicitly to zero, with no methods.
 */
namespace pdf4net_symbol061
{
    internal class pdf4net_symbol07
	{
		public int pdf4net_symbol00 = 0;
		public int pdf4net_symbol01 = 0;
		public int pdf4net_symbol02 = 0;
		public int pdf4net_symbol03 = 0;
		public double aew = 0;
		public double aex = 0;
		public double aey = 0;
		public double aez = 0;
		
	}
}
