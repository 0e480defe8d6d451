/*
 * Runs a callback on the first element, or on every element, that an XPath query selects under a
 * given element, with overloads with and without a namespace manager; when nothing matches, the
 * callback is not called.
 */
using System;
using System.Xml;

namespace SytaTro
{
	public static class XmlElementExtension
	{
		public static void FindChild(this XmlElement rootNode, string xpath, Action<XmlElement> action)
		{
			// A first match that is not an element, such as an attribute or text node, is skipped
			// by the as cast.
			XmlElement xmlElement = rootNode.SelectSingleNode(xpath) as XmlElement;
			if (xmlElement != null)
			{
				action(xmlElement);
			}
		}
		public static void FindChilds(this XmlElement rootNode, string xpath, Action<XmlElement> action)
		{
			XmlNodeList xmlNodeList = rootNode.SelectNodes(xpath);
			if (xmlNodeList != null)
			{
				// The loop casts each node to XmlElement, so the query must select only elements
				// or the cast throws InvalidCastException.
				foreach (XmlElement obj in xmlNodeList)
				{
					action(obj);
				}
			}
		}

        public static void FindChild(this XmlElement rootNode, string xpath, XmlNamespaceManager nsmgr, Action<XmlElement> action)
        {
            XmlElement xmlElement = rootNode.SelectSingleNode(xpath, nsmgr) as XmlElement;
            if (xmlElement != null)
            {
                action(xmlElement);
            }
        }
        public static void FindChilds(this XmlElement rootNode, string xpath, XmlNamespaceManager nsmgr, Action<XmlElement> action)
        {
            XmlNodeList xmlNodeList = rootNode.SelectNodes(xpath, nsmgr);
            if (xmlNodeList != null)
            {
                foreach (XmlElement obj in xmlNodeList)
                {
                    action(obj);
                }
            }
        }
	}
}
