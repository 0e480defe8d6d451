/*
 * Checks that templates escape the values they write. Each test renders a template to a string,
 * loads it with XmlDocument.LoadXml (which throws on malformed XML), and reads the values back
 * unchanged.
 */
using System.Xml;
using MelviTor.Synxis.Models;
using MelviTor.Synxis.Templates;
using Xunit;

namespace MelviTor.Tests
{
    /// <summary>
    /// Values written by the templates are escaped, so the messages stay well-formed XML.
    /// </summary>
    public class TemplatesTests
    {
        [Fact]
        public void ReservationFile_KeepsASurnameWithAnAmpersandWellFormed()
        {
            // Uses the first reservation of the shared fixture, whose surname contains an
            // ampersand.
            var resa = new MHotelGetMsgRS(ReservationModelsTests.LoadAnswer()).HotelReservations[0];
            var doc = new XmlDocument();

            doc.LoadXml(new TplHotelResNotifRQ { Model = resa }.GenerateString());

            Assert.Equal("Dupont & Fils", doc.GetElementsByTagName("Surname")[0].InnerText);
        }

        [Fact]
        public void SoapEnvelope_EscapesTheCredentialsAndAttributeValues()
        {
            var envelope = new XmlDocument();
            // The credentials and acknowledgement IDs contain <, >, &, a double quote and an
            // apostrophe, which would break element text or quoted attributes if written
            // unescaped.
            envelope.LoadXml(new TplSoap { Model = new MSoapEnvelope { UserName = "o'hara", Password = "a<b>&\"c" } }.GenerateString());
            var ack = new XmlDocument();
            ack.LoadXml(new TplAckResa { Model = new MHotelResNotifRQ { UniqueID = "C<1>", ResIDType = "14", ResIDValue = "P&1" } }.GenerateString());

            Assert.Equal("a<b>&\"c", envelope.GetElementsByTagName("password")[0].InnerText);
            Assert.Equal("o'hara", envelope.GetElementsByTagName("userName")[0].InnerText);
            Assert.Equal("C<1>", ack.GetElementsByTagName("UniqueID")[0].Attributes["ID"].Value);
            Assert.Equal("P&1", ack.GetElementsByTagName("HotelReservationID")[0].Attributes["ResID_Value"].Value);
        }
    }
}
