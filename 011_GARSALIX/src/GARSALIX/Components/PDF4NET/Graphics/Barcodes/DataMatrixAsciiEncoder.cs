/*
 * Turns bytes into DataMatrix ASCII codewords: a byte below 128 becomes its value plus one. A
 * higher byte becomes two codewords. Null input gives null.
 */
using System.IO;
using GARSALIX.Components.PDF4NET.Graphics.Barcodes;

namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	internal class DataMatrixAsciiEncoder : IDataMatrixEncoder
	{
		internal DataMatrixAsciiEncoder()
		{
		}

		public byte[] Encode(byte[] data)
		{
			if (data == null)
			{
				return null;
			}

			MemoryStream ms = new MemoryStream();
			for(int i = 0; i < data.Length; i++)
			{
				if (data[i] < 128)
				{	
					ms.WriteByte((byte)(data[i] + 1));
				}	
				else
				{
					// A higher byte becomes 235 and then value minus 127, so 200 becomes 235, 73.
					ms.WriteByte(235);
					ms.WriteByte((byte)(data[i] - 128 + 1));
				}
			}

			return ms.ToArray();
		}
	}
}
