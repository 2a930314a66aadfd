/*
 * An ArrayList used as a stack of XMLNodes: Push returns the new count, and Pop removes the last
 * node and throws when the list is empty.
 */
using System.Collections;
using System.Collections.Generic;

public class XMLNodeList : ArrayList
{
    public XMLNode Pop()
    {
        XMLNode node = (XMLNode)this[base.Count - 1];
        base.Remove(node);
        return node;
    }

    public int Push(XMLNode item)
    {
        base.Add(item);
        return base.Count;
    }
}
