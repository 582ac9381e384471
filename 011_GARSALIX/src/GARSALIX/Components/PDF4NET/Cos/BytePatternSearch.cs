/*
 * Finds the first occurrence of a byte pattern in a byte array at or after startIndex, comparing
 * from the pattern's last byte backwards and jumping ahead with a skip table rebuilt on each call;
 * returns the match's start index or -1.
 */
namespace GARSALIX.Components.PDF4NET.Cos
{
    class BytePatternSearch
    {
        public static int IndexOf(byte[] pattern, byte[] source, int startIndex)
        {
            int[] skip = BuildSkipTable(pattern);
            int patternLength = pattern.Length;
            int sourceLength = source.Length;
            // Both indexes point one past the bytes compared, so the first test is the pattern's
            // last byte against source[startIndex + patternLength - 1].
            int indexInSource = patternLength + startIndex;
            int indexInPattern = patternLength;

            if (indexInSource > sourceLength)
                return -1;

            do
            {
                if (source[indexInSource - 1] == pattern[indexInPattern - 1])
                {
                    indexInSource--;
                    indexInPattern--;
                }
                else
                {
                    // On a mismatch, move ahead by the larger of the matched count plus one and
                    // the skip for the source byte, then compare again from the pattern's end.
                    if ((patternLength - indexInPattern + 1) > skip[source[indexInSource - 1]])
                        indexInSource += patternLength - indexInPattern + 1;
                    else
                        indexInSource += skip[source[indexInSource - 1]];
                    indexInPattern = patternLength;
                }
            }
            while ((indexInPattern >= 1) && (indexInSource <= sourceLength));

            if (indexInSource >= sourceLength)
                return -1;
            else
                return indexInSource;
        }

        private static int[] BuildSkipTable(byte[] pattern)
        {
            int[] skip = new int[256];
            for (int i = 0; i < 256; i++)
            {
                skip[i] = pattern.Length;
            }

            // For pattern "abc": a=2, b=1, c=0, and absent bytes keep 3.
            for (int j = 1; j <= pattern.Length; j++)
            {
                skip[pattern[j - 1]] = pattern.Length - j;
            }

            return skip;
        }
    }
}
