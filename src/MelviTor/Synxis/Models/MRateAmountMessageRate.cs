using System;
using System.Collections.Generic;
using System.Xml;

namespace MelviTor.Synxis.Models
{
    /// <summary>
    /// Holds one dated rate read from an XML Rate element: a date range, weekday flags and its
    /// per-guest amounts, sorted by guest count.
    /// </summary>
    public class MRateAmountMessageRate
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public bool Weds { get; set; }
        public bool Tue { get; set; }
        public bool Thur { get; set; }
        public bool Sun { get; set; }
        public bool Sat { get; set; }
        public bool Mon { get; set; }
        public bool Fri { get; set; }
        /// <summary>
        /// Filled and sorted only by the XML constructor; the parameterless constructor leaves it
        /// empty.
        /// </summary>
        public List<MBaseByGuestAmt> BaseByGuestAmts;

        public MRateAmountMessageRate()
        {
            BaseByGuestAmts = new List<MBaseByGuestAmt>();
        }

        public MRateAmountMessageRate(XmlElement nodeRate)
            : this()
        {
            XmlNamespaceManager xmlnsManager = new XmlNamespaceManager(nodeRate.OwnerDocument.NameTable);
            xmlnsManager.AddNamespace("x", nodeRate.NamespaceURI);

            // Only an exact yyyy-MM-dd date is taken; otherwise Start and End stay
            // DateTime.MinValue.
            if (DateTime.TryParseExact(nodeRate.Attributes["Start"]?.Value ?? "", "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime d))
            {
                Start = d;
            }
            if (DateTime.TryParseExact(nodeRate.Attributes["End"]?.Value ?? "", "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out d))
            {
                this.End = d;
            }
            // Each flag is true only when its attribute is exactly "1".
            Weds = Weds | (nodeRate.Attributes["Weds"]?.Value ?? "0") == "1";
            Tue = Tue | (nodeRate.Attributes["Tue"]?.Value ?? "0") == "1";
            Thur = Thur | (nodeRate.Attributes["Thur"]?.Value ?? "0") == "1";
            Sun = Sun | (nodeRate.Attributes["Sun"]?.Value ?? "0") == "1";
            Sat = Sat | (nodeRate.Attributes["Sat"]?.Value ?? "0") == "1";
            Mon = Mon | (nodeRate.Attributes["Mon"]?.Value ?? "0") == "1";
            Fri = Fri | (nodeRate.Attributes["Fri"]?.Value ?? "0") == "1";

            // The x prefix is bound to the Rate element's own namespace, so the child elements
            // must share that namespace to be found.
            var nodeBaseByGuestAmts = nodeRate.SelectNodes("x:BaseByGuestAmts/x:BaseByGuestAmt", xmlnsManager);
            if (nodeBaseByGuestAmts != null)
            {
                foreach(var nodeBaseByGuestAmt in nodeBaseByGuestAmts)
                {
                    BaseByGuestAmts.Add(new MBaseByGuestAmt(nodeBaseByGuestAmt as XmlElement));
                }
                // The sort is ascending by NumberOfGuests, so amounts read for 3, 1 and 2 guests
                // end up ordered 1, 2, 3. List.Sort is not stable, so entries with equal guest
                // counts may swap places.
                BaseByGuestAmts.Sort( (x, y) => x.NumberOfGuests.CompareTo(y.NumberOfGuests) );
            }
        }
    }
}
