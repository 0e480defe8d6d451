/*
 * Holds the connector's settings as one shared instance: the constructor sets defaults, Load
 * overlays them with attributes read from the XML file, Init writes the current values back out,
 * and the last methods log the settings or create the folders. Sections are read and written by
 * reflection, so each public property of a section is one attribute of the same name, and a new
 * property becomes a new setting with no other change. Settings read before Load runs are the
 * defaults.
 */
using log4net;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Xml;

namespace SytaTro
{
    /// <summary>
    /// Settings of the connector, read from "&lt;exe&gt;-config.xml" in the working directory, beside
    /// the log configuration. Until Load runs, every setting holds its default: the folders under
    /// the working directory.
    /// </summary>
    public class LinkITConfig
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(LinkITConfig));

        /// <summary>
        /// Built on first access, so the working directory captured by the constructor is the one
        /// current at that moment; a later change of directory does not move the folders.
        /// </summary>
        public static LinkITConfig Instance { get; } = new LinkITConfig();

        /// <summary>
        /// The work folders shared with the property system.
        /// </summary>
        public class LinkITSection
        {
            public string ToSendDir { get; set; }
            public string SentDir { get; set; }
            public string ResponseDir { get; set; }
            public string ErrorDir { get; set; }
            public string ProcessingDir { get; set; }
            public string SoapDir { get; set; }
            public string IncomingDir { get; set; }
        }

        /// <summary>
        /// The reservation server; RetryInterval is in milliseconds.
        /// </summary>
        public class EbXMLSection
        {
            public string Url { get; set; } = "http://localhost:8080/";
            public int NbRetry { get; set; } = 3;
            public int RetryInterval { get; set; } = 5000;
            public string ToPartyid { get; set; } = "";
            public string Reservit_Login { get; set; } = "";
            public string Reservit_Password { get; set; } = "";
        }

        public FileInfo Fi { get; private set; }
        public LinkITSection LinkIT { get; private set; }
        public EbXMLSection EbXML { get; private set; }

        private LinkITConfig()
        {
            string workDir = Directory.GetCurrentDirectory();
            // For a process named MelviTor this is "MelviTor-config.xml", the name the offline
            // tests look for.
            Fi = new FileInfo(Path.Combine(workDir, $"{Process.GetCurrentProcess().ProcessName}-config.xml"));
            LinkIT = new LinkITSection();
            foreach (PropertyInfo folder in LinkIT.GetType().GetProperties())
            {
                // ToSendDir becomes <working directory>/ToSend
                folder.SetValue(LinkIT, Path.Combine(workDir, folder.Name.Replace("Dir", "")));
            }
            EbXML = new EbXMLSection();
        }

        /// <summary>
        /// Missing sections or attributes keep their current value; an invalid file throws.
        /// </summary>
        public void Load()
        {
            XmlDocument doc = new XmlDocument();
            // A missing file also throws here, before any setting is changed.
            doc.Load(Fi.FullName);
            // Only the first child element with each name is read. The root element's own name is
            // not checked.
            ReadSection(doc.DocumentElement?["LinkIT"], LinkIT);
            ReadSection(doc.DocumentElement?["EbXML"], EbXML);
        }

        /// <summary>
        /// Writes the configuration file with the current values, which are the defaults when
        /// nothing was loaded.
        /// </summary>
        public void Init()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Configuration");
            doc.AppendChild(root);
            root.AppendChild(WriteSection(doc, "LinkIT", LinkIT));
            root.AppendChild(WriteSection(doc, "EbXML", EbXML));

            // Puts each attribute on its own line, one per setting.
            XmlWriterSettings settings = new XmlWriterSettings() { Indent = true, NewLineOnAttributes = true };
            // Replaces any existing configuration file.
            using (XmlWriter writer = XmlWriter.Create(Fi.FullName, settings))
            {
                doc.Save(writer);
            }
            LogHelper.LogInfoFormat(log, "Configuration écrite: {0}", Fi.FullName);
        }

        /// <summary>
        /// Only reports: a folder that does not exist is logged as "n'existe pas" and is not
        /// created.
        /// </summary>
        public void echoTestConfig()
        {
            foreach (PropertyInfo p in LinkIT.GetType().GetProperties())
            {
                string dir = (string)p.GetValue(LinkIT);
                LogHelper.LogInfoFormat(log, "LinkIT.{0}: {1} ({2})", p.Name, dir, Directory.Exists(dir) ? "existe" : "n'existe pas");
            }
            foreach (PropertyInfo p in EbXML.GetType().GetProperties())
            {
                LogHelper.LogInfoFormat(log, "EbXML.{0}: {1}", p.Name, p.GetValue(EbXML));
            }
        }

        /// <summary>
        /// Creating a folder that already exists is not an error, so this can be run again safely.
        /// </summary>
        public void CreateDirectories()
        {
            foreach (PropertyInfo p in LinkIT.GetType().GetProperties())
            {
                string dir = (string)p.GetValue(LinkIT);
                Directory.CreateDirectory(dir);
                LogHelper.LogInfoFormat(log, "Répertoire {0}: {1}", p.Name, dir);
            }
        }

        private static void ReadSection(XmlElement node, object section)
        {
            if (node == null)
            {
                return;
            }
            foreach (PropertyInfo p in section.GetType().GetProperties())
            {
                object current = p.GetValue(section);
                // The current value, turned into text, is the fallback, which keeps a setting
                // unchanged when its attribute is missing.
                string value = node.AttributeValue(p.Name, Convert.ToString(current));
                // Integer settings take the parsed number, or keep their current value when the
                // text is not a number; for example NbRetry="many" leaves 3. All other properties
                // get the text as it stands.
                p.SetValue(section, current is int ? (object)value.StrToIntDef((int)current) : value);
            }
        }

        private static XmlElement WriteSection(XmlDocument doc, string name, object section)
        {
            XmlElement node = doc.CreateElement(name);
            foreach (PropertyInfo p in section.GetType().GetProperties())
            {
                node.SetAttribute(p.Name, Convert.ToString(p.GetValue(section)));
            }
            return node;
        }
    }
}
