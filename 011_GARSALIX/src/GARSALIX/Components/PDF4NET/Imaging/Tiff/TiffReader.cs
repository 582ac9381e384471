/*
 * Parses a TIFF header and its chain of directories during construction, then reads strip bytes on
 * request through ReadStrips. The byte order found in the header governs every later integer read.
 * The reader stays open between calls, so strips must be read before CloseStream, and offsets
 * taken from the file are checked against the stream length before seeking.
 */
using GARSALIX.Components.PDF4NET.Imaging.TiffTags;
using System;
using System.Collections.Generic;
using System.IO;

namespace GARSALIX.Components.PDF4NET.Imaging.Tiff
{
	internal class TiffReader
	{
		/// <summary>
		/// Set only by the path constructor; CloseStream uses it to tell whether this object opened
		/// the stream.
		/// </summary>
		private string fileName;
		private BinaryReader reader;
		private bool bigEndian;
		private List<TiffImageFileDirectory> directories;
		internal TiffReader(string tiffFileName)
		{
			this.fileName = tiffFileName;
			FileStream input = new FileStream(tiffFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
			this.ReadHeader(input);
		}
		internal TiffReader(Stream tiffStream)
		{
			this.ReadHeader(tiffStream);
		}
		internal List<TiffImageFileDirectory> IFDEntries
		{
			get
			{
				return this.directories;
			}
		}
		/// <summary>
		/// A caller-supplied stream is left open, but the reader is dropped in both cases, so no
		/// read may follow.
		/// </summary>
		internal void CloseStream()
		{
			if (this.fileName != null)
			{
				this.reader.BaseStream.Close();
			}
			this.reader = null;
		}
		internal byte[][] ReadStrips(TiffImageFileDirectory ifdEntry)
		{
			TiffDirectoryEntry stripOffsetsEntry = ifdEntry.DirectoryEntries[273];
			this.CheckValueArray(stripOffsetsEntry);
			int[] array = new int[stripOffsetsEntry.Count];
			TiffDirectoryEntry stripByteCountsEntry = ifdEntry.DirectoryEntries[279];
			this.CheckValueArray(stripByteCountsEntry);
			int[] array2 = new int[stripByteCountsEntry.Count];
			// With a count of one the value sits inline; otherwise ValueOffset points to an array
			// of 4-byte values for type 4 or 2-byte values for any other type.
			if (array.Length == 1)
			{
				array[0] = stripOffsetsEntry.ValueOffset;
			}
			else
			{
				this.reader.BaseStream.Seek((long)stripOffsetsEntry.ValueOffset, SeekOrigin.Begin);
				for (int i = 0; i < array.Length; i++)
				{
					if (stripOffsetsEntry.Type == 4)
					{
						array[i] = this.ReadUInt32();
					}
					else
					{
						array[i] = this.ReadUInt16();
					}
				}
			}
			if (array2.Length == 1)
			{
				array2[0] = stripByteCountsEntry.ValueOffset;
			}
			else
			{
				this.reader.BaseStream.Seek((long)stripByteCountsEntry.ValueOffset, SeekOrigin.Begin);
				for (int j = 0; j < array2.Length; j++)
				{
					if (stripByteCountsEntry.Type == 4)
					{
						array2[j] = this.ReadUInt32();
					}
					else
					{
						array2[j] = this.ReadUInt16();
					}
				}
			}
			byte[][] array3 = new byte[array.Length][];
			for (int k = 0; k < array.Length; k++)
			{
				this.CheckRange((long)array[k], (long)array2[k]);
				array3[k] = new byte[array2[k]];
				this.reader.BaseStream.Seek((long)array[k], SeekOrigin.Begin);
				this.reader.BaseStream.Read(array3[k], 0, array3[k].Length);
			}
			return array3;
		}
		private void CheckValueArray(TiffDirectoryEntry entry)
		{
			if (entry.Count < 0)
			{
				throw new InvalidImageException("Invalid TIFF image.");
			}
			// Single inline values need no range check; arrays span 4 bytes per item for type 4
			// and 2 otherwise, e.g. count 10 of type 3 spans 20 bytes.
			if (entry.Count > 1)
			{
				this.CheckRange((long)entry.ValueOffset, (long)entry.Count * ((entry.Type == 4) ? 4L : 2L));
			}
		}
		private void CheckRange(long offset, long length)
		{
			if (offset < 0L || length < 0L || offset + length > this.reader.BaseStream.Length)
			{
				throw new InvalidImageException("Invalid TIFF image.");
			}
		}
		private int ReadUInt16()
		{
			int result = 0;
			byte[] array = this.reader.ReadBytes(2);
			if (this.bigEndian)
			{
				result = (int)array[0] * 256 + (int)array[1];
			}
			else
			{
				result = (int)array[1] * 256 + (int)array[0];
			}
			return result;
		}
		private int ReadUInt32()
		{
			int result = 0;
			byte[] array = this.reader.ReadBytes(4);
			if (this.bigEndian)
			{
				result = (int)array[0] * 256 * 256 * 256 + (int)array[1] * 256 * 256 + (int)array[2] * 256 + (int)array[3];
			}
			else
			{
				result = (int)array[3] * 256 * 256 * 256 + (int)array[2] * 256 * 256 + (int)array[1] * 256 + (int)array[0];
			}
			return result;
		}
		private void ReadHeader(Stream tiffStream)
		{
			this.directories = new List<TiffImageFileDirectory>();
			this.reader = new BinaryReader(tiffStream);
			byte[] array = this.reader.ReadBytes(2);
			// The bytes 77, 77 select big-endian; any other pair is read as little-endian.
			this.bigEndian = (array[0] == 77 && array[1] == 77);
			int num = this.ReadUInt16();
			if (num != 42)
			{
				throw new InvalidImageException("Invalid TIFF image.");
			}
			int num2 = this.ReadUInt32();
			this.ReadDirectories(num2);
		}
		private void ReadDirectories(int ifdOffset)
		{
			HashSet<int> visitedOffsets = new HashSet<int>();
			while (ifdOffset != 0)
			{
				// Stops if an offset repeats, so a directory chain that loops back ends the loop.
				if (!visitedOffsets.Add(ifdOffset))
				{
					break;
				}
				TiffImageFileDirectory directory = new TiffImageFileDirectory();
				this.directories.Add(directory);
				this.reader.BaseStream.Seek((long)ifdOffset, SeekOrigin.Begin);
				int num = this.ReadUInt16();
				for (int i = 0; i < num; i++)
				{
					// Each entry is 12 bytes: 2 for tag, 2 for type, 4 for count and 4 for the
					// value or offset.
					TiffDirectoryEntry entry = new TiffDirectoryEntry
					{
						Tag = this.ReadUInt16(),
						Type = this.ReadUInt16(),
						Count = this.ReadUInt32(),
						ValueOffset = this.ReadUInt32()
					};
					// In big-endian order a single type 3 value fills the first two of the four
					// bytes, so it lands in the high half; bytes 00 10 00 00 read as 0x00100000,
					// and shifting by 16 gives 16.
					if (this.bigEndian && entry.Type == 3 && entry.Count == 1)
					{
						entry.ValueOffset = (int)((uint)entry.ValueOffset >> 16);
					}
					directory.DirectoryEntries[entry.Tag] = entry;
				}
				// A zero next-directory offset ends the loop.
				ifdOffset = this.ReadUInt32();
			}
		}
	}
}
