/*
 * Holds one raw directory entry as read from the file and derives its data size from the type
 * code.
 */
using System;

namespace GARSALIX.Components.PDF4NET.Imaging.TiffTags
{
	internal class TiffDirectoryEntry
	{
		private int tag;
		private int type;
		private int count;
		private int valueOffset;
		internal TiffDirectoryEntry()
		{
		}
		internal int Tag
		{
			get
			{
				return this.tag;
			}
			set
			{
				this.tag = value;
			}
		}
		internal int Type
		{
			get
			{
				return this.type;
			}
			set
			{
				this.type = value;
			}
		}
		internal int Count
		{
			get
			{
				return this.count;
			}
			set
			{
				this.count = value;
			}
		}
		internal int ValueOffset
		{
			get
			{
				return this.valueOffset;
			}
			set
			{
				this.valueOffset = value;
			}
		}
		/// <summary>
		/// Maps type codes to widths of 1, 2, 4 or 8 bytes; any unlisted code gives 0, which makes
		/// Length 0 too.
		/// </summary>
		internal int ByteSize
		{
			get
			{
				int result = 0;
				switch (this.type)
				{
				case 1:
				case 2:
				case 6:
				case 7:
					result = 1;
					break;
				case 3:
				case 8:
					result = 2;
					break;
				case 4:
				case 9:
				case 11:
					result = 4;
					break;
				case 5:
				case 10:
				case 12:
					result = 8;
					break;
				}
				return result;
			}
		}
		/// <summary>
		/// For example, type 3 with count 5 gives 2 × 5 = 10 bytes.
		/// </summary>
		internal int Length
		{
			get
			{
				return this.ByteSize * this.Count;
			}
		}
	}
}
