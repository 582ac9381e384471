/*
 * Stores one directory's entries keyed by tag and reads typed values from fixed tags; each
 * property indexes the dictionary directly, so a missing tag throws KeyNotFoundException.
 */
using GARSALIX.Components.PDF4NET.Imaging.TiffTags;
using System.Collections.Generic;

namespace GARSALIX.Components.PDF4NET.Imaging.Tiff
{
	internal class TiffImageFileDirectory
	{
		private Dictionary<int, TiffDirectoryEntry> entries;
		internal TiffImageFileDirectory()
		{
			this.entries = new Dictionary<int, TiffDirectoryEntry>();
		}
		internal Dictionary<int, TiffDirectoryEntry> DirectoryEntries
		{
			get
			{
				return this.entries;
			}
		}
		internal int Width
		{
			get
			{
				return this.entries[256].ValueOffset;
			}
		}
		internal int Height
		{
			get
			{
				return this.entries[257].ValueOffset;
			}
		}
		/// <summary>
		/// Falls back to Height when tag 278 is absent, so one strip covers the whole image.
		/// </summary>
		internal int RowsPerStrip
		{
			get
			{
				if (this.entries.ContainsKey(278))
				{
					return this.entries[278].ValueOffset;
				}
				return this.Height;
			}
		}
		/// <summary>
		/// Tag 259 value 4 gives -1; value 3 gives 1 if bit 0 of tag 292 is set, else 0; any other
		/// value gives -2.
		/// </summary>
		internal int Compression
		{
			get
			{
				int num = -2;
				if (this.entries[259].ValueOffset == 4)
				{
					num = -1;
				}
				else if (this.entries[259].ValueOffset == 3)
				{
					num = 0;
				}
				if (num == 0)
				{
					num = (((this.entries[292].ValueOffset & 1) == 1) ? 1 : 0);
				}
				return num;
			}
		}
		internal bool BlackIs1
		{
			get
			{
				return this.entries[262].ValueOffset == 0;
			}
		}
	}
}
