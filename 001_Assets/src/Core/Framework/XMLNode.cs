using System.Collections.Generic;
using System.Xml;

// An element of a data XML: its attributes and child elements (parsed by System.Xml).
public class XMLNode {
	public string name = string.Empty;
	public string text = string.Empty;
	public Dictionary<string, string> attributes = new Dictionary<string, string>();
	public XMLNode[] children = new XMLNode[0];

	public static XMLNode Parse(string xml) {
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(xml);
		return From(doc.DocumentElement);
	}

	static XMLNode From(XmlElement element) {
		XMLNode node = new XMLNode();
		node.name = element.Name;
		node.text = element.InnerText;
		foreach (XmlAttribute attribute in element.Attributes) node.attributes[attribute.Name] = attribute.Value;
		List<XMLNode> list = new List<XMLNode>();
		foreach (XmlNode child in element.ChildNodes)
			if (child is XmlElement) list.Add(From((XmlElement)child));
		node.children = list.ToArray();
		return node;
	}
}
