/*
 * Computes Reed-Solomon check words over a Galois field of gf elements built with the reduction
 * polynomial pp. Each Encode builds antilog and log tables, multiplies out a generator polynomial
 * from the factors (x + alogs[i]) for i from 1 to checkWordsCount, and then divides the first
 * dataLength data words by it in a shift-register loop. The byte and short versions differ only in
 * element type.
 */
namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	public class ReedSolomon
	{

		protected ReedSolomon()
		{
		}
		/// <summary>
		/// Field multiplication adds the two logarithms modulo gf - 1; zero has no logarithm, so it
		/// is handled first.
		/// </summary>
		private static int Mult(int p1, int p2, int[] logs, int[] alogs, int gf)
		{

			if (p1==0 || p2==0) 
				return 0;
			return alogs[(logs[p1] + logs[p2]) % (gf - 1)];
		}


		public static byte[] Encode(byte[] data, int checkWordsCount,int gf, int pp)
		{
			return Encode(data,data.Length,checkWordsCount,gf,pp);
		}

		public static byte[] Encode(byte[] data, int dataLength, int checkWordsCount, int gf, int pp)
		{
			int[] logs = new int[gf];
			int[] alogs = new int[gf];

			logs[0] = 1 - gf; 
			alogs[0] = 1;

			int i;

			for (i = 1; i < gf; i++) 
			{
				alogs[i] = alogs[i-1] * 2;
				if (alogs[i] >= gf)
					alogs[i] = alogs[i] ^ pp;
				logs[alogs[i]] = i;
			}

			int[] p=new int[checkWordsCount+1]; 
			p[0] = 1;
			for (i = 1; i <= checkWordsCount; i++) 
				p[i] = 0;

			int j;
			// Each round multiplies p by (x + alogs[i]); with checkWordsCount 1 this gives p = {2,
			// 1}, that is x + 2.
			for (i=1;i<=checkWordsCount;i++) 
			{
				p[i] = p[i-1]; 
				for (j = i-1; j >= 1; j--) 
					p[j] = p[j-1] ^ Mult(p[j],alogs[i],logs,alogs,gf);

				p[0] = Mult(p[0], alogs[i],logs,alogs,gf);
			}

			// Holds checkWordsCount + 1 entries; the last one is never written and stays 0, which
			// is what shifts in at the low end, so only the first checkWordsCount entries are
			// check words.
			byte[] result = new byte[checkWordsCount+1] ;

			for (i=0;i < dataLength ;i++) 
			{
				// The feedback is the top register XOR the next data word; with one check word,
				// each step sets result[0] to Mult(feedback, 2).
				int data1 = result[0] ^ data[i];
				
				for (j = 0; j < checkWordsCount; j++)
					result[j] = (byte)(result[j+1] ^ Mult(data1, p[checkWordsCount-(j+1)], logs, alogs, gf));
           }

			return result;

        }


        public static short[] Encode(short[] data, int dataLength, int checkWordsCount, int gf, int pp)
        {
            int[] logs = new int[gf];
            int[] alogs = new int[gf];

            logs[0] = 1 - gf;
            alogs[0] = 1;

            int i;

            for (i = 1; i < gf; i++)
            {
                alogs[i] = alogs[i - 1] * 2;
                if (alogs[i] >= gf)
                    alogs[i] = alogs[i] ^ pp;
                logs[alogs[i]] = i;
            }

            int[] p = new int[checkWordsCount + 1];
            p[0] = 1;
            for (i = 1; i <= checkWordsCount; i++)
                p[i] = 0;

            int j;
            for (i = 1; i <= checkWordsCount; i++)
            {
                p[i] = p[i - 1];
                for (j = i - 1; j >= 1; j--)
                    p[j] = p[j - 1] ^ Mult(p[j], alogs[i], logs, alogs, gf);

                p[0] = Mult(p[0], alogs[i], logs, alogs, gf);
            }

            short[] result = new short[checkWordsCount + 1];

            for (i = 0; i < dataLength; i++)
            {
                int data1 = result[0] ^ data[i];

                for (j = 0; j < checkWordsCount; j++)
                    result[j] = (short)(result[j + 1] ^ Mult(data1, p[checkWordsCount - (j + 1)], logs, alogs, gf));
            }

            return result;

        }
	}	


}
