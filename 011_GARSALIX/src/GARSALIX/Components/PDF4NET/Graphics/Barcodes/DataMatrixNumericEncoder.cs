/*
 * Packs each pair of digits into one codeword: the pair's value plus 130, so "47" becomes 177.
 * Null input gives null. Any non-digit throws BarcodeEncodingException.
 */
using System;
using GARSALIX.Components.PDF4NET.Graphics.Barcodes;

namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	internal class DataMatrixNumericEncoder : IDataMatrixEncoder
	{
		internal DataMatrixNumericEncoder()
		{
		}

		public byte[] Encode(byte[] data)
		{
			if (data == null)
			{
				return null;
			}

			byte[] input = data;
			// An odd digit count gets a leading '0' in a new array, so the caller's data stays as
			// it was.
			if (input.Length % 2 == 1)
			{
				input = new byte[data.Length + 1];
				input[0] = (byte)'0';
				Array.Copy(data, 0, input, 1, data.Length);
			}

			byte[] bytes = new byte[input.Length/2];

			for(int i = 0; i < bytes.Length; i++)
			{
				// Reported positions count in the padded input, so they are one past the caller's
				// index.
				if (input[2 * i] < '0' || input[2 * i] > '9')
				{
					throw new BarcodeEncodingException("Data can not be encoded using DataMatrix Numeric encoding because it contains an invalid character in position " + (2 * i));
				}
				if (input[2 * i + 1] < '0' || input[2 * i + 1] > '9')
				{
					throw new BarcodeEncodingException("Data can not be encoded using DataMatrix Numeric encoding because it contains an invalid character in position " + (2 * i + 1));
				}

				bytes[i] = (byte)((input[2 * i] - 48) * 10 + (input[2 * i + 1] - 48) + 130);
			}
		
			return bytes;
		}
	}
}
