/*
 * Static helpers that read text, integers or node values selected by XPath, returning an empty
 * string or a default when nothing matches. They also load an XML file into an XmlDocument, adding
 * a UTF-8 declaration and reading the file as ISO-8859-1 when it does not start with one, and
 * retrying the parse once after repairing doubled quotes following numeric attribute values.
 */
using log4net;
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace SytaTro
{
    public class XmlHelper
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(XmlHelper));

		public static string SelectSingleTextNode(XmlNode rootNode, string xpath)
		{
			string text = "";
			XmlNode xmlNode = rootNode.SelectSingleNode(xpath);
			if (xmlNode != null)
			{
				text = (xmlNode.InnerText ?? "");
			}
			return text;
		}
		public static int SelectSingleIntNode(XmlNode rootNode, string xpath, int defaultValue)
		{
			int result = defaultValue;
			int num;
			// A missing node yields empty text, which fails TryParse and returns defaultValue.
			if (int.TryParse(XmlHelper.SelectSingleTextNode(rootNode, xpath), out num))
			{
				result = num;
			}
			return result;
		}
		public static string SelectSingleValueNode(XmlDocument doc, string xpath, XmlNamespaceManager nsmgr)
		{
			string text = "";
			XmlNode xmlNode = doc.SelectSingleNode(xpath, nsmgr);
			if (xmlNode != null)
			{
				// An element's Value is null, so this yields an empty string unless the query
				// selects an attribute or text node.
				text = (xmlNode.Value ?? "");
			}
			return text;
		}
		public static XmlDocument LoadFileToXmlDocument(FileInfo fi)
		{
			string xml = string.Empty;
            // check encoding
            using (StreamReader sr = new StreamReader(fi.FullName))
            {
                string line1 = sr.ReadLine();
                if (line1.StartsWith("<?xml", StringComparison.Ordinal))
                {
                    // Files with their own declaration are read with BOM detection, falling back
                    // to UTF-8.
                    xml = File.ReadAllText(fi.FullName);
                }
                else
                {
                    string header = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\n";
                    // Files without a declaration are decoded as ISO-8859-1 and given a utf-8
                    // declaration, so the in-memory text parses regardless of the original bytes.
                    string all = header + File.ReadAllText(fi.FullName, Encoding.GetEncoding("iso-8859-1"));
                    Encoding previousEncoding = Encoding.GetEncoding("iso-8859-1");
                    Encoding newEncoding = Encoding.UTF8;

                    // convert to utf8 default
                    byte[] previousData = previousEncoding.GetBytes(all);
                    byte[] newData = Encoding.Convert(previousEncoding, newEncoding, previousData);
                    xml = newEncoding.GetString(newData);
                }
            }

            XmlDocument xmlDocument = new XmlDocument();
			try
			{
				xmlDocument.LoadXml(xml);
			}
			catch (Exception ex)
			{
				log.ErrorFormat("Fichier Xml invalide: {0}\nTentative de réparation", ex.Message);

                // Matches a numeric attribute value followed by an extra quote, so Count="5""
                // becomes Count="5".
                Regex regIS = new Regex(@"=""(\d*)""""", RegexOptions.Compiled | RegexOptions.CultureInvariant);
                if(regIS.IsMatch(xml))
                {
                    xml = regIS.Replace(xml, @"=""$1""");
                }
                // This second parse is not caught, so if the repair does not help, the exception
                // reaches the caller.
                xmlDocument.LoadXml(xml);
			}
			return xmlDocument;
		}
	}
}
