/*
 * Drives MelviTor.exe end to end against a StandInServer process. Each test starts the server and
 * calls Configure to prepare the work folder and point it at that server. It then runs one or more
 * command-line modes through WorkFolder.Run and checks three things: what MelviTor printed, the
 * lines the server printed (WaitFor polls for up to ten seconds), and which file names ended up in
 * the ToSend, Sent, Response, Error, Incoming and Processing folders. The work folder is the only
 * state the helpers share, and xUnit creates a new instance, and so a new folder, for each test.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace MelviTor.Tests
{
    /// <summary>
    /// The modes that talk to the reservation server, run through MelviTor.exe against the
    /// stand-in.
    /// </summary>
    public class ProgramServerModesTests : IDisposable
    {
        private readonly WorkFolder work = new WorkFolder();

        public void Dispose()
        {
            work.Dispose();
        }

        /// <summary>
        /// Runs Setup (-init, then -directories) and then rewrites the EbXML attributes of the
        /// generated MelviTor-config.xml so that MelviTor calls this server. The defaults match
        /// what the StandInServer is started with (HOTEL1, hotel, secret), so passing another
        /// password or hotel makes the server refuse. A second call rewrites the same attributes
        /// with the new values.
        /// </summary>
        private void Configure(StandInServer server, string password = "secret", string hotel = "HOTEL1")
        {
            work.Setup();
            string file = work.Combine("MelviTor-config.xml");
            XDocument config = XDocument.Load(file);
            XElement ebXml = config.Root.Element("EbXML");
            ebXml.SetAttributeValue("Url", server.Url);
            ebXml.SetAttributeValue("RetryInterval", "10");
            ebXml.SetAttributeValue("ToPartyid", hotel);
            ebXml.SetAttributeValue("Reservit_Login", "hotel");
            ebXml.SetAttributeValue("Reservit_Password", password);
            config.Save(file);
        }

        private void Export(string sample, string name = null)
        {
            File.Copy(Path.Combine(StandInServer.SamplesDir, "export", sample), work.Combine("ToSend", name ?? sample));
        }

        private string[] Files(string folder)
        {
            // Returns bare file names, sorted so tests can compare them against a fixed array;
            // Directory.GetFiles lists files only, not subfolders.
            return Directory.GetFiles(work.Combine(folder)).Select(Path.GetFileName).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void Ping_AnswersPong_OrPrintsTheServerErrorForAWrongPassword()
        {
            using (var server = new StandInServer())
            {
                Configure(server);
                Assert.Contains("... pong", work.Run("-ping"));

                // Same server, but the configuration now holds a password the server rejects. Run
                // still requires exit code 0, so the failure shows only in the printed text.
                Configure(server, password: "wrong");
                Assert.Contains("ERROR: Identifiants refusés pour hotel", work.Run("-ping"));
            }
        }

        [Fact]
        public void Send_ConvertsRatesAndInventory_AndFilesThemWithTheirAnswers()
        {
            using (var server = new StandInServer())
            {
                Configure(server);
                Export("rates.xml");
                Export("inventory.xml");

                work.Run("-send", "rates.xml");
                work.Run("-send", "inventory.xml");

                // Each converted message is confirmed by the summary line the server prints. Sent
                // must then hold each original next to its req_ request, and ToSend must be empty.
                server.WaitFor("tarif DBL BAR du 2027-01-01 au 2027-01-31: 1 pers. 100.00, 2 pers. 120.00");
                server.WaitFor("stock DBL du 2027-01-01 au 2027-01-15: 4");
                Assert.Equal(new[] { "inventory.xml", "rates.xml", "req_inventory.xml", "req_rates.xml" }, Files("Sent"));
                Assert.Equal(2, Files("Response").Length);
                Assert.Empty(Files("ToSend"));
            }
        }

        [Fact]
        public void Send_SendsAnUnknownFileAsItIs_ButNotAMissingOrInvalidOne()
        {
            using (var server = new StandInServer())
            {
                Configure(server);
                File.WriteAllText(work.Combine("ToSend", "hello.xml"), "<Hello>world</Hello>");
                File.WriteAllText(work.Combine("ToSend", "broken.xml"), "<broken>");

                // An unrecognised root element is still sent unchanged, so the server answers (one
                // file in Response) while the original lands in Error. A missing name only prints
                // an error, and malformed XML goes to Error without being sent, which leaves
                // req_hello.xml as the only file in Sent.
                Assert.Contains("ERROR: Message non géré: Hello", work.Run("-send", "hello.xml"));
                Assert.Contains("ERROR: Fichier non trouvé", work.Run("-send", "absent.xml"));
                work.Run("-send", "broken.xml");

                Assert.Equal(new[] { "req_hello.xml" }, Files("Sent"));
                Assert.Equal(new[] { "broken.xml", "hello.xml" }, Files("Error"));
                Assert.Single(Files("Response"));
            }
        }

        [Fact]
        public void Send_SendsAnInventoryWithoutInventoriesEmpty()
        {
            using (var server = new StandInServer())
            {
                Configure(server);
                File.WriteAllText(work.Combine("ToSend", "empty.xml"), "<OTA_HotelInvCountNotifRQ xmlns=\"http://www.opentravel.org/OTA/2003/05\" />");

                work.Run("-send", "empty.xml");

                server.WaitFor("OTA_HotelInvCountNotifRQ");
                Assert.Equal(new[] { "empty.xml", "req_empty.xml" }, Files("Sent"));
            }
        }

        [Fact]
        public void Send_ToAnotherHotelIsRefused()
        {
            using (var server = new StandInServer())
            {
                // ToPartyid HOTEL9 differs from the HOTEL1 the server runs for, so the message is
                // refused and the file is moved to Error.
                Configure(server, hotel: "HOTEL9");
                Export("rates.xml");

                Assert.Contains("ERROR: Hôtel inconnu: HOTEL9", work.Run("-send", "rates.xml"));
                Assert.Equal(new[] { "rates.xml" }, Files("Error"));
            }
        }

        [Fact]
        public void Send_SucceedsOnTheSecondTryAfterA504()
        {
            // busy: 1 starts the server with -busy 1. The test expects the first attempt to fail
            // and the output to show attempt [2] before the rates reach the server.
            using (var server = new StandInServer(busy: 1))
            {
                Configure(server);
                Export("rates.xml");

                string output = work.Run("-send", "rates.xml");

                Assert.Contains("Essai [2] envoi du message: OTA_HotelRateAmountNotifRQ", output);
                server.WaitFor("tarif DBL BAR");
                Assert.Equal(new[] { "rates.xml", "req_rates.xml" }, Files("Sent"));
            }
        }

        [Fact]
        public void SendAll_SendsEachWaitingFile()
        {
            using (var server = new StandInServer())
            {
                Configure(server);
                Export("rates.xml");
                Export("inventory.xml");
                File.WriteAllText(work.Combine("ToSend", "broken.xml"), "<broken>");
                // stuck.xml is a copy of rates.xml, made an hour old, and a folder with the same
                // name exists under Processing. -sendall is expected to leave it in ToSend while
                // the other files are sent or, for broken.xml, moved to Error.
                Export("rates.xml", "stuck.xml");
                File.SetLastWriteTime(work.Combine("ToSend", "stuck.xml"), DateTime.Now.AddHours(-1));
                Directory.CreateDirectory(work.Combine("Processing", "stuck.xml"));

                work.Run("-sendall");

                server.WaitFor("tarif DBL BAR");
                server.WaitFor("stock DBL");
                Assert.Equal(new[] { "inventory.xml", "rates.xml", "req_inventory.xml", "req_rates.xml" }, Files("Sent"));
                Assert.Equal(new[] { "broken.xml" }, Files("Error"));
                Assert.Equal(new[] { "stuck.xml" }, Files("ToSend"));
            }
        }

        [Fact]
        public void Mail_WritesAndAcknowledgesEachReservation_ThenNothingIsLeft()
        {
            using (var server = new StandInServer())
            {
                Configure(server);

                // Trace with argument 100: the two reservations acknowledged with new numbers get
                // 101 and 102, while CRS2003 is acknowledged with PMS77. Running again with 103
                // finds nothing left.
                Assert.Contains("3 résa(s) trouvée(s)", work.Run("-mail", "100"));

                server.WaitFor("réservation CRS2001 acquittée, numéro PMS 101");
                server.WaitFor("réservation CRS2002 acquittée, numéro PMS 102");
                server.WaitFor("réservation CRS2003 acquittée, numéro PMS PMS77");
                Assert.Equal(3, Files("Incoming").Length);
                Assert.Empty(Files("Processing"));
                Assert.Contains("0 résa(s) trouvée(s)", work.Run("-mail", "103"));
            }
        }

        [Fact]
        public void Mail_AModificationWithItsPmsNumberTakesNoForcedId()
        {
            string pending = work.Combine("pending");
            Directory.CreateDirectory(pending);
            XDocument sample = XDocument.Load(Path.Combine(StandInServer.SamplesDir, "pending", "2-modify.xml"));
            XNamespace ns = sample.Root.Name.Namespace;
            XElement withPms = sample.Descendants(ns + "HotelResModify").Single();
            // The copy, with CRS2002 renamed CRS2005, is made before the PMS ID is added below, so
            // only the CRS2002 element carries PMS900. Single() requires the sample to hold
            // exactly one HotelResModify with one HotelReservationIDs.
            withPms.AddAfterSelf(XElement.Parse(withPms.ToString().Replace("CRS2002", "CRS2005")));
            withPms.Descendants(ns + "HotelReservationIDs").Single().Add(new XElement(ns + "HotelReservationID",
                new XAttribute("ResID_Value", "PMS900"), new XAttribute("ResID_Source", "PMS"), new XAttribute("ResID_SourceContext", "PmsConfirmNumber")));
            sample.Save(Path.Combine(pending, "modify.xml"));

            using (var server = new StandInServer(pending))
            {
                Configure(server);

                work.Run("-mail", "100");

                // Trace with argument 100: CRS2002 keeps its PMS900, and CRS2005, the only one
                // without a PMS number, gets 101.
                server.WaitFor("réservation CRS2002 acquittée, numéro PMS PMS900");
                server.WaitFor("réservation CRS2005 acquittée, numéro PMS 101");
            }
        }

        [Fact]
        public void Mail_DoesNotAcknowledgeAReservationWithoutCrsNumber()
        {
            string pending = work.Combine("pending");
            Directory.CreateDirectory(pending);
            string sample = File.ReadAllText(Path.Combine(StandInServer.SamplesDir, "pending", "1-new.xml"));
            // Renames every CrsConfirmNumber occurrence to OtherConfirmNumber, so no CRS ID can be
            // found in the reservation.
            File.WriteAllText(Path.Combine(pending, "new.xml"), Regex.Replace(sample, "Crs(ConfirmNumber)", "Other$1"));

            using (var server = new StandInServer(pending))
            {
                Configure(server);

                Assert.Contains("ERROR: ID résa non détecté !", work.Run("-mail", "5"));

                Assert.Single(Files("Error"), f => f.StartsWith("resa_"));
                Assert.Empty(Files("Incoming"));
                // No OTA_HotelResNotifRQ ever reached the server, so nothing was acknowledged, and
                // the resa_ file went to Error instead of Incoming.
                Assert.DoesNotContain("OTA_HotelResNotifRQ", server.Output);
            }
        }

        [Fact]
        public void MailNoAck_WritesTheFilesAndTheServerKeepsTheReservations()
        {
            using (var server = new StandInServer())
            {
                Configure(server);

                work.Run("-mailnoack", "100");
                // Without acknowledgement the server still holds all three reservations, so the
                // second run finds them again and Incoming ends with six files.
                Assert.Contains("3 résa(s) trouvée(s)", work.Run("-mailnoack"));

                Assert.Equal(6, Files("Incoming").Length);
                Assert.DoesNotContain("acquittée", server.Output);
            }
        }
    }
}
