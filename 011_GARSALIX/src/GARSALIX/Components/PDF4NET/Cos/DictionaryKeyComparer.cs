/*
 * Lets byte arrays act as dictionary keys by comparing their contents byte by byte instead of by
 * reference.
 */
using System.Collections.Generic;

namespace GARSALIX.Components.PDF4NET.Cos
{
    class DictionaryKeyComparer : EqualityComparer<byte[]>
    {
        public override bool Equals(byte[] x, byte[] y)
        {
            if (x.Length != y.Length)
                return false;
            for (int i = 0; i < x.Length; i++)
            {
                if (x[i] != y[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Sums the bytes, so equal arrays hash alike; reordered bytes collide too and Equals
        /// separates them.
        /// </summary>
        public override int GetHashCode(byte[] obj)
        {
            int result = 0;
            for (int i = 0; i < obj.Length; i++)
            {
                result += obj[i];
            }
            return result;
        }
    }
}
