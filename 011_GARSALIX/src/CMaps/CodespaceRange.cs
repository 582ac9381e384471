/*
 * Describes one range of input codes of a fixed byte length: its bounds as bytes and as big-endian
 * integers, plus the CMapEntry objects that CMap.Parse assigned to it. Unlike in CMapEntry,
 * setting Start or End computes nothing, so ComputeValues must run before StartValue or EndValue
 * are read.
 */
using System.Collections;
using System.Globalization;

namespace CMaps
{
	internal class CodespaceRange
	{
		/// <summary>
		/// CMap compares this with an entry's start code length when placing entries, and sets it
		/// on every range it creates.
		/// </summary>
		private int codeLength = 1;

		private byte[] start;

		private int startValue;

		private byte[] end;

		private int endValue;

		/// <summary>
		/// Holds CMapEntry objects; CMap.DecodeGlyphs casts each item back to that type.
		/// </summary>
		private ArrayList entries = new ArrayList();

		internal int CodeLength
		{
			get
			{
				return this.codeLength;
			}
			set
			{
				this.codeLength = value;
			}
		}

		internal byte[] Start
		{
			get
			{
				return this.start;
			}
			set
			{
				this.start = value;
			}
		}

		internal int StartValue
		{
			get
			{
				return this.startValue;
			}
		}

		internal byte[] End
		{
			get
			{
				return this.end;
			}
			set
			{
				this.end = value;
			}
		}

		internal int EndValue
		{
			get
			{
				return this.endValue;
			}
		}

		internal ArrayList Entries
		{
			get
			{
				return this.entries;
			}
		}

		/// <summary>
		/// Start 81 40 and End 9F FC give 33088 and 40956; a null array leaves its value at zero.
		/// </summary>
		internal void ComputeValues()
		{
			this.startValue = 0;
			if (this.start != null)
			{
				int multiplier = 1;
				for (int i = this.start.Length - 1; i >= 0; i--)
				{
					this.startValue += (int)this.start[i] * multiplier;
					multiplier *= 256;
				}
			}
			this.endValue = 0;
			if (this.end != null)
			{
				int multiplier2 = 1;
				for (int j = this.end.Length - 1; j >= 0; j--)
				{
					this.endValue += (int)this.end[j] * multiplier2;
					multiplier2 *= 256;
				}
			}
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "Start: {0}; End: {1}; Code length: {2}; Entries: {3}", new object[]
			{
				this.startValue,
				this.endValue,
				this.codeLength,
				this.entries.Count
			});
		}
	}
}
