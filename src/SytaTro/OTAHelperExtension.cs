/*
 * Detects the OTA schema version of an XML document from the default namespace declared on its
 * root element, and builds a namespace manager that binds a caller-chosen prefix to that version's
 * namespace so XPath queries can address OTA elements.
 */
using System.Xml;

namespace SytaTro
{
    public static class OTAHelperExtension
    {
        public static string XmlNamespace(this OTAVer version)
        {
            return OTAHelper.XmlNamespace(version);
        }
        public static OTAVer DetectOTAVersion(this XmlDocument doc)
        {
            // A null document, a missing root, an absent xmlns or an unlisted namespace all give
            // OTAVer.None.
            if(doc != null && doc.DocumentElement != null)
            {
                XmlAttribute xmlns = doc.DocumentElement.Attributes["xmlns"];
                if(xmlns != null)
                {
                    if (xmlns.Value == "http://www.opentravel.org/OTA")
                    {
                        return OTAVer.v2001;
                    }
                    if (xmlns.Value == "http://www.opentravel.org/OTA/2003/05")
                    {
                        return OTAVer.v2004;
                    }
                    if (xmlns.Value == "http://www.opentravel.org/OTA/2006/01")
                    {
                        return OTAVer.v2006;
                    }
                    if (xmlns.Value == "http://www.opentravel.org/OTA/2008/01")
                    {
                        return OTAVer.v2008;
                    }
                }

            }
            return OTAVer.None;
        }
        public static XmlNamespaceManager BuildNamespaceManager(this XmlDocument doc, string name)
        {
            OTAVer version = DetectOTAVersion(doc);

            XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
            // Queries must use this prefix, for example name ota with //ota:HotelReservation,
            // because unprefixed XPath names never match elements in a default namespace.
            nsmgr.AddNamespace(name, version.XmlNamespace());
            return nsmgr;
        }
    }
}
