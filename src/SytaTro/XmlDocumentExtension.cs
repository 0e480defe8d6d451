/*
 * Extension helpers for XML: saving with Unix line endings or with tab indentation, reading
 * attribute and XPath values with fallbacks, rendering an XDocument together with its declaration,
 * and reading the root element's local name.
 */
using log4net;
using System;
using System.Xml;

namespace SytaTro
{
    public static class XmlDocumentExtension
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(XmlDocumentExtension));
        public static void UnixSave(this XmlDocument document, string filename)
        {
            // The replacements act on the whole text, attribute values and content included; an
            // element written as <a x="1" /> is saved as <a x="1"/>.
            string str = document.OuterXml;
            str = str.Replace("\r\n", "\n");
            str = str.Replace(" />", "/>");
            
            System.IO.File.WriteAllText(filename, str);
        }

        public static string AttributeValue(this XmlNode node, string name, string defaultValue = null)
        {
            XmlAttribute attr = node.Attributes[name];
            if (attr != null)
                return attr.Value;
            return defaultValue;
        }

        public static string XPathStringValue(this XmlNode node, string xpath, XmlNamespaceManager nsmgr, string defaultValue = null)
        {
            XmlNode n = node.SelectSingleNode(xpath, nsmgr);
            if(n != null)
                return n.InnerText ?? defaultValue;
            return defaultValue;
        }

        public static int XPathIntValue(this XmlNode node, string xpath, XmlNamespaceManager nsmgr, int defaultValue = 0)
        {
            XmlNode n = node.SelectSingleNode(xpath, nsmgr);
            // A missing node or text that is not a plain integer gives the default, so "12a"
            // yields 0.
            if (n != null && int.TryParse(n.InnerText, out int n2))
                return n2;
            return defaultValue;
        }        

        public static string ToXmlString(this System.Xml.Linq.XDocument xdoc, System.Xml.Linq.SaveOptions options = System.Xml.Linq.SaveOptions.None)
        {
            // XDocument.ToString leaves out the declaration, so it is prepended, separated by a
            // newline unless formatting is disabled.
            string newLine = (options& System.Xml.Linq.SaveOptions.DisableFormatting) == System.Xml.Linq.SaveOptions.DisableFormatting ? "" : Environment.NewLine;

            if (xdoc.Declaration != null)
            {
                return xdoc.Declaration.ToString() + newLine +
                  xdoc.ToString(options);
            }
            else
            {
                return xdoc.ToString(options);
            }
        }

        public static void SavePrettify(this XmlDocument doc, string filename)
        {
            var settings = new System.Xml.XmlWriterSettings();
            settings.Async = false;
            settings.OmitXmlDeclaration = false;
            settings.Indent = true;
            settings.IndentChars = "\t";
            // Disposing the writer flushes the indented output to the file.
            using (var writer = XmlWriter.Create(filename, settings))
            {
                doc.Save(writer);
            }

        }

        public static string RootElementLocalName(this XmlDocument doc)
        {
            string s = "";
            if(doc.DocumentElement != null)
            {
                // Stays empty when the document has no root element.
                s = doc.DocumentElement.LocalName ?? "";
            }
            return s;
        }
    }
}
