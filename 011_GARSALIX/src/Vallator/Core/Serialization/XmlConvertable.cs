namespace Vallator.Core.Serialization
{
	/// <summary>
	/// Settings read from one XML element (ImportFromXmlElement(XmlElement)) and written as one
	/// (ExportToXmlElement(XmlDocument)).
	/// </summary>
	public interface IXmlConvertable
	{
	}
}

namespace ScanToPDF
{
	/// <summary>
	/// Settings read from an element of a settings document (ImportFromXmlElement(XmlDocument, XmlElement))
	/// and written as elements of it (ExportToXmlElements(XmlDocument, XmlElement)).
	/// </summary>
	public interface IXMLConvertable
	{
	}
}
