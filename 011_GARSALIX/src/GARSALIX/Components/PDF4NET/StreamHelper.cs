using System.IO;
using System.Text;

namespace GARSALIX.Components.PDF4NET
{
	/// <summary>
	/// Writes text into the XMP metadata stream. XMP packets are UTF-8 (the packet header has no
	/// byte order mark), so the text is written as UTF-8 bytes.
	/// </summary>
	internal static class StreamHelper
	{
		internal static void WriteString(Stream stream, string text)
		{
			byte[] data = Encoding.UTF8.GetBytes(text);
			stream.Write(data, 0, data.Length);
		}
	}
}
