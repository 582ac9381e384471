/*
 * Stores name/value pairs as XML and reads them back: ToXml writes one Values element holding a
 * Value element per key/value pair, and FromXml rebuilds the collection from those elements. The
 * string methods wrap both in an XmlDocument, and binary serialization keeps the whole collection
 * as that one XML string under "Collection".
 */
using System;
using System.Collections.Specialized;
using System.Xml;
using System.Text;
using System.Runtime.Serialization;

using pdf4net_symbol021;
namespace XmlCollections
{
	/// <summary>
	/// Name/value collection that can be stored as XML
	/// </summary>
	[Serializable]
	internal class XmlNameValueCollection : NameValueCollection, ISerializable
	{
		public XmlNameValueCollection() : base()
		{
		}

		internal void MakeReadOnly()
		{
			IsReadOnly = true;
		}

		#region Xml serialization
		public XmlNode ToXml(XmlNode parentNode)
		{
			if(parentNode == null)
			{
				throw new ArgumentNullException("parentNode");
			}

			// An XmlDocument has a null OwnerDocument, so a document passed as parent is used
			// directly.
			XmlDocument document = (parentNode is XmlDocument ? (XmlDocument)parentNode : parentNode.OwnerDocument);
			XmlNode valuesNode = document.CreateElement("Values");
			parentNode.AppendChild(valuesNode);

			// Keys with several values give one element each: key "a" with values "1" and "2"
			// writes two Value elements with key="a".
			foreach(string key in Keys)
			{
				if(key == null)
				{
					continue;
				}

				string[] values = GetValues(key);

				if(values == null)
				{
					continue;
				}

				foreach(string value in values)
				{
					XmlNode valueNode = document.CreateElement("Value");
					XmlAttribute attribute = document.CreateAttribute("key");
					attribute.Value = key;
					valueNode.Attributes.Append(attribute);
					attribute = document.CreateAttribute("value");
					attribute.Value = value;
					valueNode.Attributes.Append(attribute);
					valuesNode.AppendChild(valueNode);
				}
			}

			return valuesNode;
		}

		public void FromXml(XmlNode node)

		{
			// Clearing first means the result holds only the pairs read from the node; a null node
			// leaves it empty.
			Clear();

			if (node == null) return;
			foreach(XmlNode valueNode in node.SelectNodes("Value"))
			{
				if(valueNode.Attributes["key"] == null) continue;
				if(valueNode.Attributes["value"] == null && valueNode.InnerText == null) continue;
				string key	 = valueNode.Attributes["key"].Value;
				// A value attribute wins; without it, the element's inner XML, markup included,
				// becomes the value.
				string value = valueNode.Attributes["value"] != null ? valueNode.Attributes["value"].Value : valueNode.InnerXml;
				Add(key, value);
			}

		} 

		public string ToXmlString()
		{
			XmlDocument document = new XmlDocument();
			// ToXml then appends Values as the root element, which FromXmlString reads back
			// through DocumentElement.
			document.AppendChild(document.CreateXmlDeclaration("1.0", "UTF-8", null));
			ToXml(document);
			return document.OuterXml;
		}


		public void FromXmlString(string xml)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(xml);
			FromXml(document.DocumentElement);
		}


		[Obsolete("Declared only for serialization compatability, do not use.", true)]
		public void SetCollection(string value)
		{
			throw new NotSupportedException();
		}


		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Collection", ToXmlString());
		}

		/// <summary>
		/// Restores pairs from the XML string that GetObjectData stored.
		/// </summary>
		protected XmlNameValueCollection(SerializationInfo info, StreamingContext context)
		{
			FromXmlString(info.GetString("Collection"));
		} 
		

		#endregion

		#region Local proprties
		internal global::pdf4net_symbol00.pdf4net_symbol051 cacheEntry;
		#endregion
	}
}
