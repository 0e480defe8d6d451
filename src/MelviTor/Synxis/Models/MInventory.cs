/*
 * Holds one inventory entry read from XML: a code and type, a date range, weekday flags and a
 * count. The XML constructor reads the code, type, dates and flags from the element's
 * StatusApplicationControl child, and the count from the first InvCounts/InvCount child.
 */
using System;
using System.Xml;

namespace MelviTor.Synxis.Models
{
    public class MInventory
    {
        public string InvCode {get;set;}
        public DateTime Start {get;set;}
        public DateTime End {get;set;}
        public bool Weds {get;set;}
        public bool Tue {get;set;}
        public bool Thur {get;set;}
        public bool Sun {get;set;}
        public bool Sat {get;set;}
        public bool Mon {get;set;}
        public bool Fri {get;set;}
        public int Count {get;set;}
        /// <summary>
        /// The default of 1 matches the fallback used when the XML has no CountType.
        /// </summary>
        public int CountType {get;set;} = 1;
        public string InvType {get;set;}

        public MInventory()
        {
        }

        public MInventory(XmlElement nodeInventory)
            : this()
        {
            XmlNamespaceManager xmlnsManager = new XmlNamespaceManager(nodeInventory.OwnerDocument.NameTable);
            // Binding the prefix x to the element's own namespace lets the XPath below match
            // children that sit in a default namespace.
            xmlnsManager.AddNamespace("x", nodeInventory.NamespaceURI);

            var node = nodeInventory.SelectSingleNode("x:StatusApplicationControl", xmlnsManager);

            // The StatusApplicationControl child must exist, or reading its attributes throws.
            InvCode = node.Attributes["InvCode"]?.Value ?? "";
            InvType = node.Attributes["InvType"]?.Value ?? "";
            // Only the part before the first dash is kept, so "DBL-BAR" becomes "DBL".
            if (InvCode.Contains("-"))
            {
                InvCode = InvCode.Split('-')[0];
            }

            // Only an exact yyyy-MM-dd date is taken; otherwise Start stays DateTime.MinValue.
            if (DateTime.TryParseExact(node.Attributes["Start"]?.Value ?? "", "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime d))
            {
                Start = d;
            }
            if (DateTime.TryParseExact(node.Attributes["End"]?.Value ?? "", "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out d))
            {
                this.End = d;
            }
            // == binds tighter than |, so each flag is true only when the attribute is exactly
            // "1"; "true" or a missing attribute leaves it false.
            Weds = Weds | ( node.Attributes["Weds"]?.Value ?? "0" ) == "1";
            Tue = Tue | ( node.Attributes["Tue"]?.Value ?? "0" ) == "1";
            Thur = Thur |  ( node.Attributes["Thur"]?.Value ?? "0" ) == "1";
            Sun = Sun |  ( node.Attributes["Sun"]?.Value ?? "0" ) == "1";
            Sat = Sat | ( node.Attributes["Sat"]?.Value ?? "0" ) == "1";
            Mon = Mon | ( node.Attributes["Mon"]?.Value ?? "0" ) == "1";
            Fri = Fri | ( node.Attributes["Fri"]?.Value ?? "0" ) == "1";

            var nodeInventoryCount = nodeInventory.SelectSingleNode("x:InvCounts/x:InvCount", xmlnsManager);
            // A missing InvCount gives 0 and 1, but a non-numeric attribute makes int.Parse throw.
            Count = int.Parse( nodeInventoryCount?.Attributes["Count"]?.Value ?? "0");
            CountType = int.Parse( nodeInventoryCount?.Attributes["CountType"]?.Value ?? "1");
        }
    }
}
