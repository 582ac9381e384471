using System.Drawing;
using System.IO;
using System.Xml.Serialization;

namespace Vallator.Core.Serialization
{
	/// <summary>
	/// Writes a rectangle (a window position, a recognition zone) as XML text and reads it back.
	/// </summary>
	public static class SerializationHelper
	{
		private static readonly XmlSerializer rectangleSerializer = new XmlSerializer(typeof(Rectangle));

		public static string SerializeToXML(Rectangle rectangle)
		{
			using (var writer = new StringWriter())
			{
				rectangleSerializer.Serialize(writer, rectangle);
				return writer.ToString();
			}
		}

		public static Rectangle DeSerializeFromXML(string xml)
		{
			using (var reader = new StringReader(xml))
			{
				return (Rectangle)rectangleSerializer.Deserialize(reader);
			}
		}
	}
}
