/*
 * Record of four ushort fields, one int and a char-to-int dictionary that starts empty for each
 * instance.
 */
using System.Collections.Generic;

namespace pdf4net_symbol011
{
	internal class pdf4net_symbol04
	{
		public ushort pdf4net_symbol00;
		public ushort pdf4net_symbol01;
		public int afw;
		public ushort pdf4net_symbol02;
		public ushort pdf4net_symbol03;
		internal Dictionary<char, int> afx = new Dictionary<char, int>();
	}

}
