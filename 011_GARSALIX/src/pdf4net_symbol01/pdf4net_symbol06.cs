/*
 * Runs a whole buffer through a pdf4net_symbol05 cipher in one call. The constructor sets the
 * cipher's direction, IV and key. Process then passes the input through UpdateBlock and appends
 * whatever FinishBlock yields, returning both parts joined in a new array.
 */
using System;
using System.IO;

namespace pdf4net_symbol01
{
    /// <summary/>
    internal class pdf4net_symbol06
    {
        private global::pdf4net_symbol061.pdf4net_symbol05 cipher;
        private byte[] initArray = new byte[16];
        /// <summary/>
        public pdf4net_symbol06(bool forEncryption, byte[] key, byte[] iv)
        {
            cipher = new global::pdf4net_symbol061.pdf4net_symbol05();
            // The arguments are passed in the order direction, iv, key.
            cipher.pdf4net_symbol00(forEncryption, iv, key);
            if (forEncryption)
            {
                // When encrypting, the IV goes through the cipher before any caller data, and the
                // bytes it produces are not kept.
                this.UpdateBlock(iv, 0, iv.Length);
            }
        }

        private byte[] UpdateBlock(byte[] buffer, int offset, int len)
        {
            // Asks the cipher how many output bytes len input can produce. When that count is zero
            // or less, the output buffer passed on stays null.
            int output_length = cipher.pdf4net_symbol01(len);
            byte[] output = null;
            if (output_length > 0)
            {
                output = new byte[output_length];
            }
            else
            {
                output_length = 0;
            }
            cipher.pdf4net_symbol00(buffer, offset, len, output, 0);
            return output;
        }
        private byte[] FinishBlock()
        {
            int block_length = cipher.pdf4net_symbol00(0);
            byte[] output = new byte[block_length];
            int end = 0;
            // The final call may write fewer bytes than the size reported above, so the buffer is
            // cut to the count it returns. For example, if 16 bytes are reported and 0 are
            // written, the result is an empty array.
            end = cipher.pdf4net_symbol00(output, 0);
            if (end != output.Length)
            {
                byte[] trimmed = new byte[end];
                System.Array.Copy(output, 0, trimmed, 0, end);
                return trimmed;
            }
            return output;
        }

        /// <summary>
        /// Encrypt or Decrypt input buffer <paramref name="input"/>
        /// </summary>
        public byte[] Process(byte[] input)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                byte[] block = this.UpdateBlock(input, 0, input.Length);
                if (block != null && block.Length > 0) ms.Write(block, 0, block.Length);
                // If finishing throws, the exception is dropped and only the bytes from
                // UpdateBlock are returned.
                try
                {
                    block = this.FinishBlock();
                    ms.Write(block, 0, block.Length);
                }
                catch { }
                return ms.ToArray();
            }
        }
    }
}
