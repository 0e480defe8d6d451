/*
 * Maps an OTAVer value to the XML namespace URI for that OpenTravel schema version.
 */
namespace SytaTro
{
    public class OTAHelper
    {
        public static string XmlNamespace(OTAVer version)
        {
            switch (version)
            {
                case OTAVer.v2001:
                    return "http://www.opentravel.org/OTA";
                case OTAVer.v2004:
                    return "http://www.opentravel.org/OTA/2003/05";
                case OTAVer.v2006:
                    return "http://www.opentravel.org/OTA/2006/01";
                case OTAVer.v2008:
                    return "http://www.opentravel.org/OTA/2008/01";
                
            }

            // Any value not matched above gives an empty string rather than an exception.
            return "";
        }
    }

}
