/*
 * Reads a table segment into the rows of a two-dimensional int table, then hands the table and its
 * row count to pdf4net_symbol02.pdf4net_symbol04.pdf4net_symbol00. A flags value and the low and
 * high bounds come first. Then come one row per range from low up to high, a lower row, an upper
 * row, an optional htps row and a terminating row.
 */
namespace pdf4net_symbol021
{
    internal class CodeTableSegment : global::pdf4net_symbol09.Segment
	{
		internal int[,] huffmanTable = null;

    	internal CodeTableSegment
		(global::pdf4net_symbol07.pdf4net_symbol04 streamDecoder)
		:
		base (streamDecoder)
		{ }

        internal int[,] GetHuffmanTable()
		{
			return huffmanTable;
		}

        internal override void ReadSegment()
		{
			short val = (short )(decoder.esr());

			short[] bits = new short[4];
			decoder.pdf4net_symbol00 (bits);
			int low   = global::pdf4net_symbol04.pdf4net_symbol061.pdf4net_symbol00 (bits);
			
			bits = new short[4];
			decoder.pdf4net_symbol00 (bits);
			int high  = global::pdf4net_symbol04.pdf4net_symbol061.pdf4net_symbol00 (bits);
					
					/* Get various flags */
			int htps        = (val & 1);
			int logExponent = ((val >> 1) & 7) + 1;
			int logDeltaMax = ((val >> 4) & 7) + 1;
					
			decoder.ess();
					
			int maxRanges = 8;
			huffmanTable = new int[maxRanges,4];
					
			int i = 0;
			int n = low;
			// Each row starts at n and covers 1 << column 2 values. For example, low 0, high 10
			// and column 2 values of 2 and then 3 give rows starting at 0 and 4, and the loop
			// stops when n reaches 12. If low is not below high, no range rows are written.
			while (n < high) 
			{
				// The table doubles when it is full (8, then 16, then 32 rows), so the number of
				// ranges is not limited by the starting size.
				if(i == maxRanges)
				{
					int[,] newPrefixVncTable = new int[maxRanges * 2,4];

					for (int index = 0; index < maxRanges; index++)
					{
						newPrefixVncTable[index, 0] = huffmanTable[index, 0];
						newPrefixVncTable[index, 1] = huffmanTable[index, 1];
						newPrefixVncTable[index, 2] = huffmanTable[index, 2];
						newPrefixVncTable[index, 3] = huffmanTable[index, 3];
					}


					huffmanTable = newPrefixVncTable;

					maxRanges = maxRanges * 2;
				}

				huffmanTable [i, 0] = n;
				huffmanTable [i, 1] = decoder.esy (logExponent);
				huffmanTable [i, 2] = decoder.esy (logDeltaMax);
				n = n + (1 << huffmanTable [i, 2]);
						++i;
			}

			// This makes room for the lower, upper, optional htps and terminating rows that
			// follow.
			if ((i + htps + 3) > maxRanges) 
			{
				int[,] newPrefixVncTable = new int[i + htps + 3,4];

				for (int index = 0; index < maxRanges; index++)
				{
					newPrefixVncTable[index, 0] = huffmanTable[index, 0];
					newPrefixVncTable[index, 1] = huffmanTable[index, 1];
					newPrefixVncTable[index, 2] = huffmanTable[index, 2];
					newPrefixVncTable[index, 3] = huffmanTable[index, 3];
				}

				huffmanTable = newPrefixVncTable;

				maxRanges = i + htps + 3;
			}

			huffmanTable [i, 0] = low - 1;
			huffmanTable [i, 1] = decoder.esy (logExponent);
			huffmanTable [i, 2] = global::pdf4net_symbol02.pdf4net_symbol04.aoh;
			i++;

			huffmanTable [i, 0] = high;
			huffmanTable [i, 1] = decoder.esy (logExponent);
			huffmanTable [i, 2] = 32;
			++i;

			if (htps == 1) 
			{
				huffmanTable [i, 0] = 0;
				huffmanTable [i, 1] = decoder.esy (logExponent);
				huffmanTable [i, 2] = global::pdf4net_symbol02.pdf4net_symbol04.pdf4net_symbol01;
				++i;
			}

			// The terminating row is not counted, so the i passed on is the number of rows before
			// it. Column 3 is never written here and stays 0.
			huffmanTable [i, 0] = 0;
			huffmanTable [i, 1] = 0;
			huffmanTable [i, 2] = global::pdf4net_symbol02.pdf4net_symbol04.pdf4net_symbol02;
					
			global::pdf4net_symbol02.pdf4net_symbol04.pdf4net_symbol00 (huffmanTable, i);
					
			decoder.ess();
		}
    }
}
