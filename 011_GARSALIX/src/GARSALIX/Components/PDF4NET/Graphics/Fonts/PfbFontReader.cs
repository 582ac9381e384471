/*
 * Reads a PFB (Type 1 font) file and returns the bodies of its three segments joined in one memory
 * stream, leaving out the six-byte segment headers. It checks the extension and opens the file for
 * reading. It then walks exactly three segments in a fixed order: ASCII (type 1), binary (type 2),
 * ASCII (type 1). Each header's declared length is reported through sizeArray.
 */
namespace GARSALIX.Components.PDF4NET.Graphics.Fonts
{
    using System;
    using System.IO;
    using System.Text;
    using GARSALIX.Components.PDF4NET.Graphics.Fonts;

	/// <summary>
	/// Summary description for PfbFontReader.
	/// </summary>
	internal class PfbFontReader
	{
		internal PfbFontReader()
		{
		}

		internal static MemoryStream ReadFontFile(string fileName, out int[] sizeArray)
		{
			// Accepts a PFB file name and returns a memory stream.
			// See http://partners.adobe.com/asn/developer/type/ps1.html
			if(!fileName.ToLower().EndsWith(".pfb"))
				throw new Exception("The '" + fileName + "' file does not have .pfb extension.");
			FileStream stream;
			BinaryReader reader;

			try
			{
				stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
				reader = new BinaryReader(stream, Encoding.ASCII);
			}
			catch(Exception exc)
			{
				// Can no open the file
				throw new Exception("Can not open file '" + fileName + "' for reading. Error: " + exc.Message);
			}

			int size = (int)stream.Length;
			int sectionSize = 0;
			// The capacity is the file length minus the three six-byte headers (one 0x80 marker,
			// one type byte and a four-byte length each), so 3 × 6 = 18.
			MemoryStream memstream = new MemoryStream(size - 18);
			sizeArray = new int[3];
			byte[] sects = new byte[] {0x01, 0x02, 0x01};

			try
			{
				for(int i = 0; i < 3; i++)
				{
					if(reader.ReadByte() != 0x80)
						throw new Exception("Section " + i + " identifier is invalid in file '" + fileName + "'");
					if(reader.ReadByte() != sects[i])
						throw new Exception("Section " + i + " type is onvalid in file '" + fileName + "'");
					// Get the section size in bytes
					sectionSize = reader.ReadByte();
					// The length is stored little-endian; bytes 0x10 0x27 0x00 0x00 give 0x2710 =
					// 10000.
					sectionSize += reader.ReadByte() << 8;
					sectionSize += reader.ReadByte() << 16;
					sectionSize += reader.ReadByte() << 24;
					sizeArray[i] = sectionSize;
					int realsize = sectionSize;

					if(i == 2)
						realsize = size - 18 - sizeArray[0] - sizeArray[1];
					// Rejecting negative or too-long sizes means ReadBytes returns exactly
					// realsize bytes, so the Write that follows gets a buffer of the stated
					// length.
					if(realsize < 0 || realsize > stream.Length - stream.Position)
						throw new Exception("Section " + i + " size is invalid in file '" + fileName + "'");
					byte[] buffer = reader.ReadBytes(realsize);
					memstream.Write(buffer, 0, realsize);
				}

				stream.Close();

				return memstream;
			}
			catch(Exception exc)
			{
				throw new Exception(exc.Message);
			}
			finally
			{
				// This runs after both success and failure, and any error from closing is
				// swallowed so it cannot replace the exception being thrown.
				try
				{
					stream.Close();
				}
				catch
				{}
			}
		}
	}
}
