/*
 * Holds a Bits and RunLength pair of shorts, set by the constructor.
 */
namespace GARSALIX.Components.PDF4NET.Imaging.Fax
{
	internal class FaxCode
	{
		public short Bits;
		public short RunLength;
		internal FaxCode(short bits, short n)
		{
			this.Bits = bits;
			this.RunLength = n;
		}
	}
}
