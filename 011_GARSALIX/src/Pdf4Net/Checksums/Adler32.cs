/*
 * Computes an Adler-32 checksum over bytes fed in through the Update overloads. It packs a running
 * byte sum into the low 16 bits and a running sum of those sums into the high 16 bits of one uint.
 * The state starts at 1 and Reset returns it there, so one instance can checksum several streams
 * in turn.
 */
using System;

namespace Pdf4Net.Checksums
{
    internal sealed class Adler32 : IChecksum
    {
        public long Value
        {
            // Casting through ulong keeps the result between 0 and 2^32-1, never negative.
            get { return (long) ((ulong) this.checksum); }
        }

        public Adler32()
        {
            this.Reset();
        }

        public void Reset()
        {
            this.checksum = 1U;
        }

        /// <summary>
        /// Only the low byte of value counts: from a fresh state, Update(0x141) adds 65, giving sum
        /// 66, sumOfSums 66 and checksum 0x00420042.
        /// </summary>
        public void Update(int value)
        {
            uint sum = this.checksum & 65535U;
            uint sumOfSums = this.checksum >> 16;
            sum = (uint) (sum + (value & 255)) % Base;
            sumOfSums = (sum + sumOfSums) % Base;
            this.checksum = (sumOfSums << 16) + sum;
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

            if (offset < 0 || count < 0 || offset + count > buffer.Length)
            {
                throw new ArgumentOutOfRangeException();
            }

            uint sum = this.checksum & 65535U;
            uint sumOfSums = this.checksum >> 16;
            while (count > 0)
            {
                // Taking the modulus once per 3800 bytes keeps sumOfSums below the uint limit; a
                // longer chunk could wrap before the reduction.
                int chunkLength = 3800;
                if (chunkLength > count)
                {
                    chunkLength = count;
                }

                count -= chunkLength;
                while (--chunkLength >= 0)
                {
                    sum += (uint) (buffer[offset++] & 255);
                    sumOfSums += sum;
                }

                sum %= Base;
                sumOfSums %= Base;
            }

            this.checksum = ((sumOfSums << 16) | sum);
        }

        private static readonly uint Base = 65521U;

        private uint checksum;
    }
}
