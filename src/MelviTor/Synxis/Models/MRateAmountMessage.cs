/*
 * Holds a rate message read from XML: a room type code and rate code split from one combined code,
 * plus one MRateAmountMessageRate per Rates/Rate child, kept in document order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace MelviTor.Synxis.Models
{
    public class MRateAmountMessage
    {
        public string InvTypeCode { get; set; }
        public string RateCode { get; set; }
        public List<MRateAmountMessageRate> Rates { get; set; }

        public MRateAmountMessage()
        {
            Rates = new List<MRateAmountMessageRate>();
        }

        public MRateAmountMessage(XmlElement nodeMessage)
            : this()
        {
            XmlNamespaceManager xmlnsManager = new XmlNamespaceManager(nodeMessage.OwnerDocument.NameTable);
            xmlnsManager.AddNamespace("x", nodeMessage.NamespaceURI);

            var node = nodeMessage.SelectSingleNode("x:StatusApplicationControl", xmlnsManager);
            // When the control node exists, it must carry an InvType attribute, or .Value throws.
            // Only the value "Type" leads to the split.
            if (node != null && node.Attributes["InvType"].Value == "Type")
            {
                var s = node.Attributes["InvCode"]?.Value ?? "";
                if (s.Contains("-") )
                {
                    // "DBL-BAR" gives InvTypeCode "DBL" and RateCode "BAR"; segments after a
                    // second dash are dropped. A code with no dash leaves both codes null.
                    var codes = s.Split('-');
                    InvTypeCode = codes[0];
                    RateCode = codes[1];
                }
            }

            var nodeRates = nodeMessage.SelectNodes("x:Rates/x:Rate", xmlnsManager);
            if (nodeRates != null)
            {
                foreach (var nodeRate in nodeRates)
                {
                    this.Rates.Add(new MRateAmountMessageRate(nodeRate as XmlElement));
                }
            }

        }
    }
}
