/*
 * Reads a rate-amount notification into a list of per-message models. The document's detected OTA
 * version picks the namespace bound to prefix x. The root element's TimeStamp and EchoToken
 * replace the values generated by the base constructor only when they are present; the timestamp
 * must also parse in the exact yyyy-MM-ddTHH:mm:ss pattern. Each RateAmountMessage under
 * RateAmountMessages becomes one MRateAmountMessage, in document order.
 */
using SytaTro;
using MelviTor.SytaTro;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace MelviTor.Synxis.Models
{
    /// <summary>
    /// HotelRateAmountNotifRQ
    /// </summary>
    public class MHotelRateAmountNotifRQ : MBaseModel
    {
        public List<MRateAmountMessage> RateAmountMessages { get; private set; }

        /// <summary>
        /// Type de Load : Full ou delta
        /// </summary>
        public TypLoad TypeLoad { get; private set; }

        /// <summary>
        /// Constructeur par défaut
        /// </summary>
        public MHotelRateAmountNotifRQ() : base()
        {
            RateAmountMessages = new List<MRateAmountMessage>();
        }

        /// <summary>
        /// Pour construire la structure à partir d'un fichier XML
        /// </summary>
        public MHotelRateAmountNotifRQ(XmlDocument doc) : this()
        {
            var ver = doc.DetectOTAVersion();
            var nsmgr = new XmlNamespaceManager(doc.NameTable);
            nsmgr.AddNamespace("x", ver.XmlNamespace());

            // The path is relative to the document node, so it matches only when
            // OTA_HotelRateAmountNotifRQ is the root element; otherwise both headers keep their
            // generated values and the list stays empty.
            var nodeMain = doc.SelectSingleNode("x:OTA_HotelRateAmountNotifRQ", nsmgr);
            if (nodeMain != null)
            {
                if (DateTime.TryParseExact(
                    nodeMain.Attributes["TimeStamp"]?.Value ?? "",
                    "yyyy-MM-ddTHH:mm:ss",
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.None,
                    out var dtEpoch
                ))
                {
                    TimeStamp = dtEpoch;
                }

                EchoToken = nodeMain.Attributes["EchoToken"]?.Value ?? EchoToken;
            }

            var node = doc.SelectSingleNode("x:OTA_HotelRateAmountNotifRQ/x:RateAmountMessages", nsmgr);
            if (node != null)
            {
                var nodeslist = node.SelectNodes("x:RateAmountMessage", nsmgr);
                if (nodeslist != null)
                {
                    foreach (XmlNode nodeRateAmount in nodeslist)
                    {
                        RateAmountMessages.Add(new MRateAmountMessage((XmlElement)nodeRateAmount));
                    }
                }
            }
        }

        /// <summary>
        /// Type de Load : Full ou delta ( plus tard peut-être InvBlock )
        /// </summary>
        public enum TypLoad
        {
            /// <summary>
            /// As the first member, DeltaLoad is the value TypeLoad holds until it is assigned.
            /// </summary>
            DeltaLoad,
            FullLoad
        }
    }
}
