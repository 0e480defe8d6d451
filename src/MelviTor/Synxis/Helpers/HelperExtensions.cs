/*
 * Converts an XmlDocument in place between a bare payload and a SOAP-wrapped one, and strips
 * ~PKG...PKG~ markers from strings. Each envelope call also saves the document to a uniquely named
 * file in the configured SOAP directory. Unwrapping saves before the body is extracted, so the
 * file keeps the full envelope. Wrapping saves after the envelope is built, so the file holds the
 * finished request.
 */
using log4net;
using System;
using System.Text;
using System.Xml;
using System.IO;
using MelviTor.Synxis.Models;
using MelviTor.Synxis.Templates;
using SytaTro;
using System.Text.RegularExpressions;

namespace MelviTor.Synxis.Helpers
{
    public static class SoapHelperExtension
    {
	    private static readonly ILog log = LogManager.GetLogger( typeof( SoapHelperExtension ) );

        public static void RemoveSoapEnveloppe(this XmlDocument doc)
        {
            var path = DirectoryScanner.Instance.UniqueFileName(
                Path.Combine(LinkITConfig.Instance.LinkIT.SoapDir, string.Format("{0}.xml", "Response"))
            );
            doc.Save(path);
            // The first soap:Body is matched by its literal prefixed name. Its inner XML must be a
            // single element, because LoadXml then replaces the whole document with it.
            var xml = doc.GetElementsByTagName("soap:Body")[0].InnerXml;            
            doc.LoadXml(xml);
        }

        public static void InjectSoapEnveloppe(this XmlDocument doc)
        {
            var path = DirectoryScanner.Instance.UniqueFileName(
                Path.Combine(LinkITConfig.Instance.LinkIT.SoapDir, string.Format("{0}.xml", "Request"))
            );
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Async = false;
            settings.OmitXmlDeclaration = true;
            settings.Indent = false;
            StringBuilder sb = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(sb, settings))
            {
                doc.Save(writer);
                var tpl = new TplSoap() { Model = new MSoapEnvelope() };
                var enveloppe = tpl.GenerateString();
                // The payload text takes the place of the literal <content /> in the generated
                // envelope; omitting the XML declaration above keeps one from landing
                // mid-document.
                enveloppe = enveloppe.Replace("<content />", sb.ToString());
                doc.LoadXml(enveloppe);
                doc.Save(path);
            }
        }

    }

    public static class SynxisHelper
    {
        public static string RemovePkgInfo(this string input)
        {
            // The lazy match removes each marker pair on its own: "a~PKGxPKG~b~PKGyPKG~c" becomes
            // "abc".
            return Regex.Replace(input, @"\~PKG(.*?)PKG\~", "");
        }
    }
}
