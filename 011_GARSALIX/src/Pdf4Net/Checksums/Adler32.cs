using System;

namespace Pdf4Net.Checksums
{
    /// <summary>
    /// Running Adler-32: the low 16 bits hold the byte sum and the high 16 bits the sum of sums,
    /// both modulo 65521.
    /// </summary>
    internal sealed class Adler32 : IChecksum
    {
        public long Value
        {
            // The unsigned checksum is widened without sign extension, so Value is never negative.
            get { return (long) ((ulong) this.checksum); }
        }

        public Adler32()
        {
            this.Reset();
        }

        public void Reset()
        {
            // Adler-32 starts with sum 1 and sum-of-sums 0; for example, the single byte 0x61
            // gives 0x00620062.
            this.checksum = 1U;
        }

        public void Update(int value)
        {
            uint num = this.checksum & 65535U;
            uint num2 = this.checksum >> 16;
            // Only the low 8 bits of value are used.
            num = (uint) (num + (value & 255)) % Base;
            num2 = (num + num2) % Base;
            this.checksum = (num2 << 16) + num;
        }

        public void Update(byte[] buffer)
        {
            this.Update(buffer, 0, buffer.Length);
        }

        public void Update(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buf");
            }

            // Rejects negative ranges and ranges past the end; offset + count could overflow for
            // very large values.
            if (offset < 0 || count < 0 || offset + count > buffer.Length)
            {
                throw new ArgumentOutOfRangeException();
            }

            uint num = this.checksum & 65535U;
            uint num2 = this.checksum >> 16;
            while (count > 0)
            {
                // Chunks of 3800 bytes keep the running sums from overflowing 32 bits before
                // reduction (the zlib limit is 5552), so reducing once per chunk is enough.
                int num3 = 3800;
                if (num3 > count)
                {
                    num3 = count;
                }

                count -= num3;
                while (--num3 >= 0)
                {
                    num += (uint) (buffer[offset++] & 255);
                    num2 += num;
                }

                num %= Base;
                num2 %= Base;
            }

            // Both halves are already below 65521 here, so OR and addition give the same packed
            // result.
            this.checksum = ((num2 << 16) | num);
        }

        private static readonly uint Base = 65521U;

        private uint checksum;
    }
}
