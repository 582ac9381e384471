/*
 * Runs an underlying block cipher in cipher block chaining mode, one whole block per call. Init
 * stores the direction and IV, Reset restores the chaining vector from the IV, and ProcessBlock
 * encrypts or decrypts. Each ciphertext block becomes the chaining vector for the next, so blocks
 * must be fed in order after Init or Reset.
 */
using System;

namespace PdfCrypto
{
	internal class CbcBlockCipher
	{
		private byte[] iv;

		private byte[] cbcV;

		/// <summary>
		/// Scratch buffer that holds the incoming ciphertext during decryption. Afterwards it is
		/// swapped with cbcV rather than copied.
		/// </summary>
		private byte[] cbcNextV;

		private int blockSize;

		private global::pdf4net_symbol06.pdf4net_symbol001 cipher;

		private bool encrypting;

		public CbcBlockCipher()
		{
			this.cipher = new global::pdf4net_symbol06.pdf4net_symbol001();
			this.blockSize = this.cipher.ezl();
			this.iv = new byte[this.blockSize];
			this.cbcV = new byte[this.blockSize];
			this.cbcNextV = new byte[this.blockSize];
		}

		public global::pdf4net_symbol06.pdf4net_symbol001 GetUnderlyingCipher()
		{
			return this.cipher;
		}

		public void Init(bool forEncryption, byte[] initVector, byte[] key)
		{
			this.encrypting = forEncryption;
			// Only initVector.Length bytes are copied, so an IV longer than the block size makes
			// Array.Copy throw.
			Array.Copy(initVector, 0, this.iv, 0, initVector.Length);
			this.Reset();
			this.cipher.pdf4net_symbol00(this.encrypting, key);
		}

		public bool IsPartialBlockOkay
		{
			get
			{
				return false;
			}
		}

		public int GetBlockSize()
		{
			return this.cipher.ezl();
		}

		public int ProcessBlock(byte[] input, int inOff, byte[] output, int outOff)
		{
			if (!this.encrypting)
			{
				return this.DecryptBlock(input, inOff, output, outOff);
			}
			return this.EncryptBlock(input, inOff, output, outOff);
		}

		public void Reset()
		{
			Array.Copy(this.iv, 0, this.cbcV, 0, this.iv.Length);
			this.cipher.ezm();
		}

		private int EncryptBlock(byte[] input, int inOff, byte[] output, int outOff)
		{
			// For example, with a 16-byte block, an input of length 20 and inOff 8, the check
			// gives 24 > 20 and throws.
			if (inOff + this.blockSize > input.Length)
			{
				throw new ArgumentException("input buffer too short");
			}
			for (int i = 0; i < this.blockSize; i++)
			{
				// Plaintext is XORed into the chaining vector in place, and the encrypted result
				// then becomes the vector for the next block.
				this.cbcV[i] ^= input[inOff + i];
			}
			int result = this.cipher.pdf4net_symbol00(this.cbcV, 0, output, outOff);
			Array.Copy(output, outOff, this.cbcV, 0, this.cbcV.Length);
			return result;
		}

		private int DecryptBlock(byte[] input, int inOff, byte[] output, int outOff)
		{
			if (inOff + this.blockSize > input.Length)
			{
				throw new ArgumentException("input buffer too short");
			}
			// Saving the ciphertext first keeps it available even when output is the same buffer
			// as input, because decryption may overwrite it.
			Array.Copy(input, inOff, this.cbcNextV, 0, this.blockSize);
			int result = this.cipher.pdf4net_symbol00(input, inOff, output, outOff);
			for (int i = 0; i < this.blockSize; i++)
			{
				output[outOff + i] ^= this.cbcV[i];
			}
			// The swap makes the saved ciphertext the chaining vector for the next block and
			// reuses the old vector as scratch space.
			byte[] array = this.cbcV;
			this.cbcV = this.cbcNextV;
			this.cbcNextV = array;
			return result;
		}
	}
}
