/*
 * Turns a retrieved-messages XML document into a flat list of reservation models, each tagged with
 * a status. The first OTA_HotelResNotifRQ found anywhere in the document yields Initiate entries,
 * and the first OTA_HotelResModifyNotifRQ yields Modify entries. Every OTA_CancelRQ with a
 * TPA_Extensions/BasicPropertyInfo child yields one Cancel entry, and entries are added in that
 * order. Each entry gets the echo token and timestamp of its enclosing message, replacing whatever
 * it held before. A missing echo token becomes an empty string and an unparsed timestamp becomes
 * DateTime.MinValue.
 */
using SytaTro;
using MelviTor.SytaTro;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace MelviTor.Synxis.Models
{
    public class MHotelGetMsgRS : MBaseModel
    {
        // OTA_HotelGetMsgRS/HotelReservations/HotelReservation
        public List<MHotelReservation> HotelReservations;

        /// <summary>
        /// Constructor
        /// </summary>
        public MHotelGetMsgRS() : base() {

            // Created empty so that a document with none of the three message kinds leaves an
            // empty list rather than null.
            HotelReservations = new List<MHotelReservation>();
        }

        public MHotelGetMsgRS(XmlDocument doc) : this()
        {
            // Every XPath below uses the prefix x registered here, and the //x: searches match at
            // any depth of the document.
            var nsmgr = doc.BuildNamespaceManager("x");

            // Gère les résa nouvelles
            var nodeMainHotelResNotifRQ = doc.SelectSingleNode("//x:OTA_HotelResNotifRQ", nsmgr);
            if (nodeMainHotelResNotifRQ != null)
            {
                // headers
                var echoToken = nodeMainHotelResNotifRQ.Attributes["EchoToken"]?.Value ?? "";
                // new DateTime() equals DateTime.MinValue, which is kept when the attribute is
                // absent or not in the exact pattern; a trailing Z, an offset or fractional
                // seconds makes TryParseExact fail.
                var timeStamp = new DateTime();
                if (DateTime.TryParseExact(
                        nodeMainHotelResNotifRQ.Attributes["TimeStamp"]?.Value ?? "",
                        "yyyy-MM-ddTHH:mm:ss",
                        CultureInfo.InvariantCulture,
                        DateTimeStyles.None,
                        out var dtParsedTs
                    ))
                {
                    timeStamp = dtParsedTs;
                }

                // Only direct HotelReservations/HotelReservation children are read, so the
                // XmlElement cast in the loop matches what SelectNodes returns.
                var nodeHotelReservations = nodeMainHotelResNotifRQ.SelectNodes("x:HotelReservations/x:HotelReservation", nsmgr);
                if (nodeHotelReservations != null)
                {
                    foreach (XmlElement nodeFrom in nodeHotelReservations)
                    {
                        var mHotelReservation = new MHotelReservation(nodeFrom, ReservitStatus.Initiate);
                        mHotelReservation.EchoToken = echoToken;
                        mHotelReservation.TimeStamp = timeStamp;
                        this.HotelReservations.Add(mHotelReservation);
                    }
                }
            }

            // Gère les résa modifiées
            var resaModified = doc.SelectSingleNode("//x:OTA_HotelResModifyNotifRQ", nsmgr);
            if (resaModified != null)
            {
                // headers
                var echoToken = resaModified.Attributes["EchoToken"]?.Value ?? "";
                var stringDate = resaModified.Attributes["TimeStamp"]?.Value ?? "";
                // The modify branch parses through StrToDateTimeDef instead of the exact pattern,
                // but falls back to DateTime.MinValue like the other two branches.
                var timeStamp = stringDate.StrToDateTimeDef(DateTime.MinValue);

                var nodeHotelResModifies = resaModified.SelectNodes("x:HotelResModifies/x:HotelResModify", nsmgr);
                if (nodeHotelResModifies != null)
                {
                    foreach (XmlElement nodeFrom in nodeHotelResModifies)
                    {
                        var mHotelReservation = new MHotelReservation(nodeFrom, ReservitStatus.Modify);
                        mHotelReservation.EchoToken = echoToken;
                        mHotelReservation.TimeStamp = timeStamp;
                        this.HotelReservations.Add(mHotelReservation);
                    }
                }
            }

            // Gère les résa annulées
            var nodeCancels = doc.SelectNodes("//x:OTA_CancelRQ", nsmgr);
            if (nodeCancels != null)
            {
                // Unlike the single lookups above, every cancel message in the document is
                // visited, so several cancels produce several entries when they pass the filter
                // below.
                foreach (XmlElement resaCancel in nodeCancels)
                {
                    // il semblerait qu'internet cancel toutes les résa, même les autres hotels
                    // on ajoute un critère pour les séparer
                    if (resaCancel.SelectSingleNode("x:TPA_Extensions/x:BasicPropertyInfo", nsmgr) != null)
                    {
                        // The whole OTA_CancelRQ element is passed, so the model reads the
                        // cancellation from the message itself rather than from a reservation
                        // child.
                        var mHotelReservation = new MHotelReservation(resaCancel, ReservitStatus.Cancel);
                        // headers
                        var timeStamp = new DateTime();
                        if (DateTime.TryParseExact(
                                resaCancel.Attributes["TimeStamp"]?.Value ?? "",
                                "yyyy-MM-ddTHH:mm:ss",
                                CultureInfo.InvariantCulture,
                                DateTimeStyles.None,
                                out var dtParsedTs
                            ))
                        {
                            timeStamp = dtParsedTs;
                        }

                        mHotelReservation.EchoToken = resaCancel.Attributes["EchoToken"]?.Value ?? "";
                        mHotelReservation.TimeStamp = timeStamp;
                        this.HotelReservations.Add(mHotelReservation);
                    }
                }
            }
        }

    }
}
