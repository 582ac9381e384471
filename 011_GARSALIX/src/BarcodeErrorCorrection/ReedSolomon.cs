/*
 * Computes Reed-Solomon check codewords over a binary Galois field. Each Encode builds log and
 * antilog tables from the given polynomial, multiplies out a generator polynomial, then divides
 * the data through a shift register. The byte and short overloads run the same steps and differ
 * only in element type. The four-argument byte overload feeds in the whole data array.
 */
namespace BarcodeErrorCorrection
{
	/// <summary>
	/// Summary description for ReedSolomon.
	/// </summary>
	internal class ReedSolomon
	{
		protected ReedSolomon()
		{
			
		}

		/// <summary>
		/// Field multiplication by adding logarithms modulo fieldSize-1. Zero is handled first
		/// because its log entry is not a real logarithm.
		/// </summary>
		private static int Multiply(int a,
		                           int b,
		                           int[] logTable,
		                           int[] expTable,
		                           int fieldSize)
		{
			if (a == 0 || b == 0) 
			{
				return 0;
			}
			return expTable[(logTable[a] + logTable[b]) % (fieldSize - 1)];
		}
		
		public static byte[] Encode(byte[] data,
		                            int errorCodewordCount,
		                            int fieldSize,
		                            int polynomial)
		{
			return Encode(data, data.Length, errorCodewordCount, fieldSize, polynomial);
		}
		
		public static byte[] Encode(byte[] data,
		                            int dataLength,
		                            int errorCodewordCount,
		                            int fieldSize,
		                            int polynomial)
		{
			int[] logTable = new int[fieldSize];
			int[] expTable = new int[fieldSize];
			
			logTable[0] = 1 - fieldSize;
			expTable[0] = 1;
			
			// Powers of two are built by doubling. Once a value reaches fieldSize it is reduced by
			// XOR with polynomial: with fieldSize 256 and polynomial 0x12d, the step after 128
			// gives 256 ^ 0x12d = 45.
			for (int n = 1; n < fieldSize; n++)
			{
				expTable[n] = expTable[n - 1] * 2;
				if (expTable[n] >= fieldSize) 
				{
					expTable[n] = expTable[n] ^ polynomial;
				}
				logTable[expTable[n]] = n;
			}
			
			
			int[] generator = new int[errorCodewordCount + 1];
			generator[0] = 1;
			for (int n = 1; n <= errorCodewordCount; n++) 
			{
				generator[n] = 0;
			}
			
			int i;
			// Multiplies in one factor per check codeword, each using the next power expTable[n].
			// generator[0] holds the constant term and the top coefficient stays 1, e.g. after n =
			// 1 the generator is [2, 1].
			for (int n = 1; n <= errorCodewordCount; n++) 
			{
				generator[n] = generator[n - 1];
				for (i = n - 1; i >= 1; i--) 
				{
					generator[i] = generator[i - 1] ^ Multiply(generator[i], expTable[n], logTable, expTable, fieldSize);
				}
				
				generator[0] = Multiply(generator[0], expTable[n], logTable, expTable, fieldSize);
			}
			
			// The remainder is built in result[0..errorCodewordCount-1]. The extra last slot is
			// never written, so it stays 0 and shifts a zero in on each step; callers therefore
			// get errorCodewordCount+1 elements ending in 0.
			byte[] result = new byte[errorCodewordCount + 1];
			for (int n = 0; n < dataLength; n++) 
			{
				// Only the first dataLength elements are fed in, so a caller can leave trailing
				// entries of data out of the check.
				int feedback = result[0] ^ data[n];
				for (i = 0; i < errorCodewordCount; i++)
				{
					result[i] = (byte) (result[i + 1] ^ Multiply(feedback, generator[errorCodewordCount - i - 1], logTable,
					                                    expTable, fieldSize));
				}
			}
			return result;
		}
		
		public static short[] Encode(short[] data,
		                             int dataLength,
		                             int errorCodewordCount,
		                             int fieldSize,
		                             int polynomial)
		{
			int[] logTable = new int[fieldSize];
			int[] expTable = new int[fieldSize];
			
			logTable[0] = 1 - fieldSize;
			expTable[0] = 1;
			
			for (int n = 1; n < fieldSize; n++)
			{
				expTable[n] = expTable[n - 1] * 2;
				if (expTable[n] >= fieldSize) 
				{
					expTable[n] = expTable[n] ^ polynomial;
				}
				logTable[expTable[n]] = n;
			}
			
			
			int[] generator = new int[errorCodewordCount + 1];
			generator[0] = 1;
			for (int n = 1; n <= errorCodewordCount; n++) 
			{
				generator[n] = 0;
			}
			
			int i;
			for (int n = 1; n <= errorCodewordCount; n++) 
			{
				generator[n] = generator[n - 1];
				for (i = n - 1; i >= 1; i--) 
				{
					generator[i] = generator[i - 1] ^ Multiply(generator[i], expTable[n], logTable, expTable, fieldSize);
				}
				
				generator[0] = Multiply(generator[0], expTable[n], logTable, expTable, fieldSize);
			}
			
			// Same register as the byte overload, but short elements keep values above 255 that a
			// byte cast would truncate.
			short[] result = new short[errorCodewordCount + 1];
			for (int n = 0; n < dataLength; n++) 
			{
				int feedback = result[0] ^ data[n];
				for (i = 0; i < errorCodewordCount; i++)
				{
					result[i] = (short) (result[i + 1] ^ Multiply(feedback, generator[errorCodewordCount - i - 1], logTable,
					                                     expTable, fieldSize));
				}
			}
			return result;
		}
	}
}
