// The parser for XMLNode: System.Xml reads the text, and each element becomes an XMLNode holding its
// attributes under "@name", its text under "_text" and its child elements in an XMLNodeList under
// their tag. Parse returns a node holding the root element that way, so paths such as
// "map>0>layer>1>@name" resolve.
using System.Xml;

public class XMLParser
{
    public XMLNode Parse(string content)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(content);
        XMLNode root = new XMLNode();
        AddElement(root, doc.DocumentElement);
        return root;
    }

    private void AddElement(XMLNode parent, XmlElement element)
    {
        XMLNode node = new XMLNode();
        foreach (XmlAttribute attribute in element.Attributes)
        {
            node["@" + attribute.Name] = attribute.Value;
        }
        foreach (XmlNode child in element.ChildNodes)
        {
            if (child is XmlElement)
            {
                AddElement(node, (XmlElement)child);
            }
            else if (child is XmlText || child is XmlCDataSection)
            {
                node["_text"] = (node["_text"] as string) + child.Value;
            }
        }
        XMLNodeList list = parent[element.Name] as XMLNodeList;
        if (list == null)
        {
            list = new XMLNodeList();
            parent[element.Name] = list;
        }
        list.Push(node);
    }
}
