using System.IO;

namespace GARSALIX.Components.PDF4NET
{
    /// <summary>
    /// Reads bit fields from CCITT encoded data and writes big-endian integers.
    /// </summary>
    internal class CCITTBitReader
    {
      /**
      * Gets an integer of a certain length from the data.
      * @param b		the length of the new <code>int</code>
      * @param reader	the <code>BinaryReader</code> with the CCITT data
      * @param src	the last processed byte
      * @param srcsize	number of remaining bits in the current byte that can be processed
      * @return		an <code>int</code> corresponding with the requested bit length
      */
     public static bool     GetBits(int b, BinaryReader reader, ref byte src, ref int srcsize, out int result)
     {
         bool hasMoreData = true;
         result = 0;
         int t = 0;
         int s = 0;
         // The request fits in the current byte. Bits are taken from the top down, so 3 bits from
         // a byte with 5 left are taken with a shift of 2.
         if (b <= srcsize)
         {
             t = srcsize - b;
             s = b;
             result = ((src >> t) & BIT_MASK[s]);
             srcsize = srcsize -  b;
             if (srcsize == 0)
             {
                 // Once the byte is used up the next one is loaded ahead of time; a false result
                 // means the stream ended here.
                 int nxt = reader.BaseStream.ReadByte();
                 if (nxt >= 0)
                 {
                     src = (byte)nxt;
                     srcsize = 8;
                 }
                 else
                 {
                     hasMoreData = false;
                 }
             }
         }
         else
         {
             // The request spans bytes: the remaining bits of this byte become the high part of
             // the result, shifted left by the bits still owed.
             s = srcsize;
             t = 0;
             int i1 = srcsize;
             int j1 = b - i1;
             do
             {
                 int k1 = (src >> t) & BIT_MASK[s];
                 k1 <<= j1;
                 result = result + k1;
                 b = b - i1;
                 if (b == 0)
                 {
                     if (srcsize != 8)
                     {
                         break;
                     }
                                
                     // As in the first branch, the next byte is loaded ahead of time; a false
                     // result means the stream ended here.
                     int nxt = reader.BaseStream.ReadByte();
                     if (nxt >= 0)
                     {
                         src = (byte)nxt;
                     }
                     else
                     {
                         hasMoreData = false;
                     }
                     break;
                 }
                 src = reader.ReadByte();
                 srcsize = 8;
                 if (b >= 8)
                 {
                     i1 = 8;
                     s = 8;
                     j1 = b - i1;
                     continue;
                 }
                 // A partial final byte takes its top b bits, and srcsize records how many bits
                 // are left for the next call.
                 i1 = b;
                 s = i1;
                 t = 8 - i1;
                 j1 = 0;
                 srcsize = srcsize - i1;
             } while (true);
         }
     
         return hasMoreData;
     }
     
       /// <summary>
       /// Big-endian: the most significant byte is written first.
       /// </summary>
       internal static void WriteInt32(Stream outs, int i)
        {
            outs.WriteByte((byte) ((i >> 24) & 0xFF));
            outs.WriteByte((byte) ((i >> 16) & 0xFF));
            outs.WriteByte((byte) ((i >> 8) & 0xFF));
            outs.WriteByte((byte) (i & 0xFF));
        }
        
        internal static void WriteInt16(Stream outs, short i)
        {
            outs.WriteByte((byte) ((i >> 8) & 0xFF));
            outs.WriteByte((byte) (i & 0xFF));
        }
        
        /// <summary>
        /// Index n gives a mask of the low n bits, so n is limited to 0 through 8.
        /// </summary>
        static byte[] BIT_MASK = new byte[] {0, 1, 3, 7, 15, 31, 63, 127, 255};
    }
}
