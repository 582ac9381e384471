/*
 * Builds a Base 256 segment: latch 231, a one- or two-codeword length, then the data. Every
 * codeword after the latch is scrambled by its position. Null gives null.
 */
using System;

namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	internal class DataMatrixBase256Encoder : IDataMatrixEncoder
	{
		internal DataMatrixBase256Encoder()
		{
		}

		/// <summary>
		/// Adds 149*(i+1) mod 255 + 1 to d and wraps sums above 255 by subtracting 256; d 0 at i 1
		/// gives 298 mod 255 + 1 = 44.
		/// </summary>
		private byte Randomize255State(int d, int i)
		{
			int codeword = 149 * (i + 1) % 255 + 1;	
			int x = d + codeword;
			if (x <= 255)
			{
				return (byte)x;
			}

			return (byte)(x - 256);
		}

		public byte[] Encode(byte[] data)
		{
			if (data == null)
			{
				return null;
			}

			int startCodewordSize = 1;
			if (data.Length > 249)
			{
				startCodewordSize++;
			}

			byte[] newData = new byte[1 + startCodewordSize + data.Length];

			newData[0] = 231;
			if (data.Length <= 249)
			{
				newData[1] = (byte)data.Length;
			}
			else
			{
				// A length from 250 up needs two codewords, so 300 gives 250 and 50.
				newData[1] = (byte)(data.Length/250 + 249);
				newData[2] = (byte)(data.Length % 250);
			}
			Array.Copy(data, 0, newData, 1 + startCodewordSize, data.Length);

			for(int i = 1; i < newData.Length; i++)
			{
				newData[i] = Randomize255State(newData[i], i);
			}


			return newData;
		}
	}
}
