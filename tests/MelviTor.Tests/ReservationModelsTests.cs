/*
 * Parses the fixture OTA_HotelGetMsgRS.xml from the test output's Data folder with MHotelGetMsgRS
 * and checks the reservations it builds. Several tests edit the loaded XmlDocument before parsing
 * to reach a case the fixture lacks. LoadAnswer is also reused by TemplatesTests.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using MelviTor.Synxis.Models;
using Xunit;

namespace MelviTor.Tests
{
    /// <summary>
    /// How a saved OTA_HotelGetMsgRS becomes reservations: statuses, ID order, PMS numbers, rates
    /// and guest counts.
    /// </summary>
    public class ReservationModelsTests
    {
        /// <summary>
        /// Loads a new document on each call, so one test's edits never reach another.
        /// </summary>
        public static XmlDocument LoadAnswer()
        {
            var doc = new XmlDocument();
            doc.Load(Path.Combine(WorkFolder.BinDir, "Data", "OTA_HotelGetMsgRS.xml"));
            return doc;
        }

        [Fact]
        public void GetMsgRS_ReadsNewModifiedAndCancelledReservations()
        {
            var reservations = new MHotelGetMsgRS(LoadAnswer()).HotelReservations;

            Assert.Equal(new[] { "Initiate", "Modify", "Cancel" }, reservations.Select(r => r.ResStatus));
            Assert.Equal(new[] { "CRS1001", "CRS1002", "CRS1003" }, reservations.Select(r => r.UniqueId));
            Assert.Equal(new[] { "E-1001", "E-1002", "E-1003" }, reservations.Select(r => r.EchoToken));
            Assert.Equal(new DateTime(2026, 12, 2, 11, 0, 0), reservations[1].TimeStamp);
        }

        [Fact]
        public void GetMsgRS_IgnoresACancelWithoutBasicPropertyInfo()
        {
            XmlDocument doc = LoadAnswer();
            // Removes the first TPA_Extensions element in the document. The cancelled reservation
            // is then expected to be missing from the result, not to cause an exception.
            XmlNode extensions = doc.GetElementsByTagName("TPA_Extensions")[0];
            extensions.ParentNode.RemoveChild(extensions);

            Assert.DoesNotContain(new MHotelGetMsgRS(doc).HotelReservations, r => r.ResStatus == "Cancel");
        }

        [Fact]
        public void ReservationIDs_AreSortedCrsThenPmsThenOthersThenSynxis()
        {
            var reservations = new MHotelGetMsgRS(LoadAnswer()).HotelReservations;

            Assert.Equal(new[] { "CRS", "Synxis" }, reservations[0].ResGlobalInfo.HotelReservationIDs.Select(i => i.ResIDSource));
            Assert.Equal(new[] { "CRS", "PMS" }, reservations[1].ResGlobalInfo.HotelReservationIDs.Select(i => i.ResIDSource));
            Assert.Equal("PMS500", reservations[1].PmsReservationID.ResIDValue);
        }

        [Fact]
        public void Cancel_ADashedPmsNumberIsReplacedByTheCrsNumberAndKeptAsOrigin()
        {
            XmlDocument doc = LoadAnswer();
            var cancel = new MHotelGetMsgRS(doc).HotelReservations[2];

            // The fixture's cancel carries the dashed PMS number PMS-501. The parser uses the CRS
            // number in its place and appends the dashed value as a third ID with source
            // PMS_origin. Below, the fourth UniqueID is set to PMS501 without a dash, and the
            // reservation then keeps PMS501 with only two IDs.
            Assert.Equal("CRS1003", cancel.PmsReservationID.ResIDValue);
            Assert.Equal(new[] { "CRS", "PMS", "PMS_origin" }, cancel.ResGlobalInfo.HotelReservationIDs.Select(i => i.ResIDSource));
            Assert.Equal("PMS-501", cancel.ResGlobalInfo.HotelReservationIDs[2].ResIDValue);
            // The comment text is expected to end with a CRLF.
            Assert.Equal("Client malade\r\n", cancel.ResGlobalInfo.Comment);

            ((XmlElement)doc.GetElementsByTagName("UniqueID")[3]).SetAttribute("ID", "PMS501");
            var plainCancel = new MHotelGetMsgRS(doc).HotelReservations[2];
            Assert.Equal("PMS501", plainCancel.PmsReservationID.ResIDValue);
            Assert.Equal(2, plainCancel.ResGlobalInfo.HotelReservationIDs.Count);
        }

        [Fact]
        public void GlobalInfo_ReadsItsTimeSpan()
        {
            var globalInfo = new MHotelGetMsgRS(LoadAnswer()).HotelReservations[0].ResGlobalInfo;

            Assert.Equal(new DateTime(2027, 1, 10), globalInfo.Start);
            Assert.Equal(new DateTime(2027, 1, 12), globalInfo.End);
        }

        [Fact]
        public void RoomStay_MergesRoomRatesPerUnitAndDropsRatesOutsideTheirRange()
        {
            MRoomStay stay = new MHotelGetMsgRS(LoadAnswer()).HotelReservations[0].RoomStays[0];

            var roomRate = Assert.Single(stay.UniqueRoomRates);
            Assert.Equal("DBL-BAR", roomRate.Reservit_RoomTypeCode);
            // Only the first two days of the stay keep a rate, and the End day read by GlobalInfo
            // has none. Amounts are compared as strings formatted with two decimals.
            Assert.Equal(new[] { new DateTime(2027, 1, 10), new DateTime(2027, 1, 11) }, roomRate.Rates.Select(r => r.EffectiveDate));
            Assert.Equal(new[] { "110.00", "132.00" }, roomRate.Rates.Select(r => r.AmountAfterTaxFormated));
        }

        [Fact]
        public void RoomStay_SumsGuestCountsPerAgeTimesTheUnitsBooked()
        {
            MRoomStay stay = new MHotelGetMsgRS(LoadAnswer()).HotelReservations[0].RoomStays[0];

            // Each entry reads as age code, colon, total count: six guests under code 10 and two
            // under code 8.
            Assert.Equal(new[] { "10:6", "8:2" }, stay.GuestCounts.Select(g => g.AgeQualifyingCode + ":" + g.Count));
        }
    }
}
