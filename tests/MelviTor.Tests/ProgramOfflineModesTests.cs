/*
 * Runs the built program in a temporary working folder and checks its console output and the files
 * it leaves, for the modes that need no server: usage, -init, -test, -directories, -testconvresa
 * and -forcepurge, and the purge of old files that other modes run. WorkFolder.Run starts the
 * program with the given arguments and returns its output. Setup prepares the work folders, and
 * Combine builds paths under the work root. Each run is a separate process, so these tests do not
 * touch the shared LinkITConfig instance.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace MelviTor.Tests
{
    /// <summary>
    /// The modes that need no server, run through MelviTor.exe.
    /// </summary>
    public class ProgramOfflineModesTests : IDisposable
    {
        private static readonly XNamespace Ota = "http://www.opentravel.org/OTA/2006/01";
        /// <summary>
        /// This is the order of the LinkITSection folders, and the Init test compares it with the
        /// attribute order.
        /// </summary>
        private static readonly string[] Folders = { "ToSend", "Sent", "Response", "Error", "Processing", "Soap", "Incoming" };
        private readonly WorkFolder work = new WorkFolder();

        public void Dispose()
        {
            work.Dispose();
        }

        [Fact]
        public void NoArgument_PrintsProductVersionAndUsage()
        {
            string output = work.Run();

            Assert.StartsWith("MelviTor 1.0.0.0", output);
            Assert.Contains("-sendall     Envoi des fichiers", output);
        }

        [Fact]
        public void Init_WritesEverySettingWithFoldersUnderTheWorkingDirectory()
        {
            work.Run("-init");

            XElement root = XDocument.Load(work.Combine("MelviTor-config.xml")).Root;
            // Order matters: each attribute value must be the folder path at the same position.
            Assert.Equal(Folders.Select(f => work.Combine(f)), root.Element("LinkIT").Attributes().Select(a => a.Value));
            Assert.Equal(new[] { "Url", "NbRetry", "RetryInterval", "ToPartyid", "Reservit_Login", "Reservit_Password" },
                root.Element("EbXML").Attributes().Select(a => a.Name.LocalName));
        }

        [Fact]
        public void Test_PrintsTheSettingsRead_OrReportsAMissingFile()
        {
            // Runs before any configuration file exists.
            Assert.Contains("ERREUR: Configuration: MelviTor-config.xml non trouvée !", work.Run("-test"));

            // The file has no LinkIT section, so the folders keep their defaults, and NbRetry is
            // not a number, so it keeps 3.
            File.WriteAllText(work.Combine("MelviTor-config.xml"), "<Configuration><EbXML Url=\"http://localhost:9/x\" NbRetry=\"many\" /></Configuration>");
            string output = work.Run("-test");

            Assert.Contains("EbXML.Url: http://localhost:9/x", output);
            Assert.Contains("EbXML.NbRetry: 3", output);
            // -test does not create folders, so the default Sent folder is reported as missing.
            Assert.Contains("LinkIT.SentDir: " + work.Combine("Sent") + " (n'existe pas)", output);
        }

        [Fact]
        public void Directories_CreatesTheSevenWorkFolders()
        {
            work.Setup();

            Assert.All(Folders, f => Assert.True(Directory.Exists(work.Combine(f)), f));
        }

        [Fact]
        public void TestConvResa_WritesOneReservationFilePerMessage_AndReportsAMissingFile()
        {
            work.Setup();

            // The answer file is read from the Data folder beside the test binaries; "100" is the
            // third argument, read as the reservation id.
            string output = work.Run("-testconvresa", Path.Combine(WorkFolder.BinDir, "Data", "OTA_HotelGetMsgRS.xml"), "100");

            Assert.Contains("3 résa(s) trouvée(s)", output);
            Assert.Contains("numéro PMS [101]", output);
            Assert.Contains("numéro PMS [PMS500]", output);
            var files = Directory.GetFiles(work.Combine("Incoming")).Select(XDocument.Load).ToList();
            // Each of the three reservations gives one file, one for each status.
            Assert.Equal(new[] { "Cancel", "Initiate", "Modify" }, files.Select(f => f.Root.Attribute("ResStatus").Value).OrderBy(s => s));
            Assert.Empty(Directory.GetFiles(work.Combine("Processing")));
            XElement globalInfo = files.Single(f => f.Root.Attribute("ResStatus").Value == "Initiate").Descendants(Ota + "ResGlobalInfo").Single();
            Assert.Equal("484.00", globalInfo.Element(Ota + "Total").Attribute("AmountAfterTax").Value);
            Assert.Equal("VI", globalInfo.Descendants(Ota + "PaymentCard").Single().Attribute("CardCode").Value);

            // A missing input file is reported in the output, not left to end the run.
            Assert.Contains("ERROR: Could not find file", work.Run("-testconvresa", "absent.xml"));
        }

        [Fact]
        public void TestConvResa_ReadsReservationsThatLackOptionalParts()
        {
            work.Setup();
            XDocument answer = XDocument.Load(Path.Combine(WorkFolder.BinDir, "Data", "OTA_HotelGetMsgRS.xml"));
            XNamespace ns = answer.Root.Name.Namespace;
            // Removes ResGlobalInfo from the modification. Adds a Services block before the first
            // ResGuests, and a profile with a Type 5 UniqueID to the first ResGlobalInfo. The
            // conversion must still produce all three files.
            answer.Descendants(ns + "HotelResModify").Single().Element(ns + "ResGlobalInfo").Remove();
            answer.Descendants(ns + "ResGuests").First().AddBeforeSelf(new XElement(ns + "Services", new XElement(ns + "Service",
                new XElement(ns + "ServiceDetails", new XElement(ns + "GuestCounts", new XElement(ns + "GuestCount", new XAttribute("Count", "2")))))));
            answer.Descendants(ns + "ResGlobalInfo").First().Add(new XElement(ns + "Profiles", new XElement(ns + "ProfileInfo",
                new XElement(ns + "UniqueID", new XAttribute("Type", "5"), new XAttribute("ID", "AG42")), new XElement(ns + "Profile"))));
            answer.Save(work.Combine("answer.xml"));

            Assert.Contains("3 résa(s) trouvée(s)", work.Run("-testconvresa", "answer.xml", "100"));
            Assert.Equal(3, Directory.GetFiles(work.Combine("Incoming")).Length);
        }

        [Fact]
        public void ForcePurge_DeletesTheXmlFilesOfEveryWorkFolder()
        {
            work.Setup();
            // Skip(1) leaves out ToSend; every other folder gets an f.xml.
            foreach (string folder in Folders.Skip(1))
            {
                File.WriteAllText(work.Combine(folder, "f.xml"), "<a/>");
            }
            File.WriteAllText(work.Combine("ToSend", "waiting.xml"), "<a/>");
            File.WriteAllText(work.Combine("Sent", "notes.txt"), "");

            work.Run("-forcepurge");

            // Only ToSend's xml file and the non-xml file must remain. The log and configuration
            // files at the root are left out of the comparison.
            Assert.Equal(new[] { work.Combine("Sent", "notes.txt"), work.Combine("ToSend", "waiting.xml") },
                Directory.GetFiles(work.Root, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith("MelviTor-log.xml") && !f.EndsWith("MelviTor-config.xml")).OrderBy(f => f));
        }

        [Fact]
        public void OtherModes_PurgeOnlyFilesOlderThanSevenDays_AndNeverIncoming()
        {
            work.Setup();
            foreach (string name in new[] { "Sent/old.xml", "Sent/new.xml", "Incoming/old.xml" })
            {
                File.WriteAllText(work.Combine(name), "<a/>");
            }
            // Eight days is past the seven-day limit; the same age in Incoming must still be kept.
            File.SetLastWriteTime(work.Combine("Sent", "old.xml"), DateTime.Now.AddDays(-8));
            File.SetLastWriteTime(work.Combine("Incoming", "old.xml"), DateTime.Now.AddDays(-8));

            // -test is used only because it triggers the purge.
            work.Run("-test");

            Assert.False(File.Exists(work.Combine("Sent", "old.xml")));
            Assert.True(File.Exists(work.Combine("Sent", "new.xml")));
            Assert.True(File.Exists(work.Combine("Incoming", "old.xml")));
        }
    }
}
