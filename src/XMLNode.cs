/*
 * An XML element stored as a Hashtable and queried with '>'-separated paths. A name selects a key.
 * When that key holds a list, the next part is a number that picks an element. For example,
 * "messages>0>item>3>@key" walks to the fourth item and reads its key attribute.
 */
using System;
using System.Collections;

public class XMLNode : Hashtable
{
    public XMLNodeList GetNodeList(string path)
    {
        return this.GetObject(path) as XMLNodeList;
    }

    public XMLNode GetNode(string path)
    {
        return this.GetObject(path) as XMLNode;
    }

    public string GetValue(string path)
    {
        return this.GetObject(path) as string;
    }

    private object GetObject(string path)
    {
        // A number right after a list must be a valid index, or int.Parse or the list indexer
        // throws.
        string[] parts = path.Split(new char[] { '>' });
        XMLNode node = this;
        XMLNodeList list = null;
        bool inList = false;
        for (int i = 0; i < parts.Length; i++)
        {
            if (inList)
            {
                node = (XMLNode)list[int.Parse(parts[i])];
                inList = false;
            }
            else
            {
                var value = node[parts[i]];
                if (value is System.Collections.ArrayList)
                {
                    // Any ArrayList found is cast to XMLNodeList, so a plain ArrayList stored
                    // there throws.
                    list = (XMLNodeList)value;
                    inList = true;
                }
                else
                {
                    // A missing key or a non-list value ends the walk at once, and the rest of the
                    // path is ignored.
                    return value;
                }
            }
        }
        // A path that ends on a list name returns the list itself, which is what GetNodeList
        // expects.
        return !inList ? node : (object)list;
    }
}
