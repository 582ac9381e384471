/*
 * Holds one mapping from a span of input codes to destination values, keeping each code both as
 * bytes and as the big-endian integer built from them. CMap.CreateEntry fills Cid and CharIndex.
 * DecodeGlyphs uses StartCodeValue to compute offsets and GetCids to pick a group.
 */
using System;
using System.Globalization;

namespace CMaps
{
	internal class CMapEntry
	{
		private byte[] startCode;

		private int startCodeValue;

		private byte[] endCode;

		private int endCodeValue;

		/// <summary>
		/// All destination values in order; CharIndex splits them into groups.
		/// </summary>
		private int[] cid;

		private int[] charIndex;

		internal byte[] StartCode
		{
			get
			{
				return this.startCode;
			}
			// The value is computed big-endian on assignment: bytes 81 40 give 0x8140, which is
			// 33088. Later writes into the array do not update it until ComputeValues runs.
			set
			{
				this.startCode = value;
				this.startCodeValue = 0;
				if (this.startCode != null)
				{
					int multiplier = 1;
					for (int i = this.startCode.Length - 1; i >= 0; i--)
					{
						this.startCodeValue += (int)this.startCode[i] * multiplier;
						multiplier *= 256;
					}
				}
			}
		}

		internal int StartCodeValue
		{
			get
			{
				return this.startCodeValue;
			}
		}

		internal byte[] EndCode
		{
			get
			{
				return this.endCode;
			}
			set
			{
				this.endCode = value;
				this.endCodeValue = 0;
				if (this.endCode != null)
				{
					int multiplier = 1;
					for (int i = this.endCode.Length - 1; i >= 0; i--)
					{
						this.endCodeValue += (int)this.endCode[i] * multiplier;
						multiplier *= 256;
					}
				}
			}
		}

		internal int EndCodeValue
		{
			get
			{
				return this.endCodeValue;
			}
		}

		internal int[] Cid
		{
			get
			{
				return this.cid;
			}
			set
			{
				this.cid = value;
			}
		}

		internal int[] CharIndex
		{
			get
			{
				return this.charIndex;
			}
			set
			{
				this.charIndex = value;
			}
		}

		/// <summary>
		/// Returns the values of group index: with CharIndex [0, 2, 3] and Cid [65, 66, 67], index
		/// 0 gives [65, 66] and index 1 gives [67], while index 2 or a negative index gives an
		/// empty array.
		/// </summary>
		internal int[] GetCids(int index)
		{
			if (this.charIndex == null || index < 0 || index + 1 >= this.charIndex.Length)
			{
				return new int[0];
			}
			int first = this.charIndex[index];
			int last = this.charIndex[index + 1];
			int[] cids = new int[last - first];
			Array.Copy(this.cid, first, cids, 0, cids.Length);
			return cids;
		}

		/// <summary>
		/// Repeats the setter arithmetic for both codes, for use after the byte arrays have been
		/// filled in place.
		/// </summary>
		internal void ComputeValues()
		{
			this.startCodeValue = 0;
			if (this.startCode != null)
			{
				int multiplier = 1;
				for (int i = this.startCode.Length - 1; i >= 0; i--)
				{
					this.startCodeValue += (int)this.startCode[i] * multiplier;
					multiplier *= 256;
				}
			}
			this.endCodeValue = 0;
			if (this.endCode != null)
			{
				int multiplier2 = 1;
				for (int j = this.endCode.Length - 1; j >= 0; j--)
				{
					this.endCodeValue += (int)this.endCode[j] * multiplier2;
					multiplier2 *= 256;
				}
			}
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "Start: {0}; End: {1}; Code: {2}; Char: {3}", new object[]
			{
				this.startCodeValue,
				this.endCodeValue,
				this.cid[0],
				(char)this.cid[0]
			});
		}
	}
}
