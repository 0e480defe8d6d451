/*
 * Models one room stay read from XML: its dates, totals, room types, rate plan IDs, room rates
 * with nested per-night rates, guest counts and special requests. The constructor reads these
 * sections in that order. Room types must come before guest counts, because each guest count is
 * multiplied by the first room type's number of units. Each room type keeps a reference to its
 * stay so it can query the stay's room rates. UniqueRoomRates rebuilds the room rates by merging
 * entries that share the same plan, room type, units and dates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SytaTro;

namespace MelviTor.Synxis.Models
{
    public class MRoomStay
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public List<MRoomType> RoomTypes { get; internal set; }
        public List<MRoomRate> RoomRates { get; internal set; }
        public List<MGuestCount> GuestCounts { get; internal set; }
        public string ResGuestRPH {get;set;}        

        public class MGuestCount
        {
            public string AgeQualifyingCode { get; set; }
            public int Count { get; set; }
        }

        public class MRoomType
        {
            /// <summary>
            /// This back-reference makes the linked lists below read the stay's current RoomRates
            /// at each call, including rates added after the room type was created.
            /// </summary>
            MRoomStay owner;
            public string NumberOfUnits { get; set; }
            public string RoomTypeCode { get; set; }
            public string InvBlockCode {get;set;}
            public string Description {get; set;}


            public MRoomType(MRoomStay owner )
            {
                this.owner = owner;
            }

            public List<MRoomRate> LinkedRoomRates
            {
                // Matches on room type code alone, so rates from every rate plan for this room
                // type are returned.
                get { return owner.RoomRates.FindAll(x => x.RoomTypeCode == RoomTypeCode); }
            }

            public List<string> LinkedRoomTypeCodes
            {
                get
                {
                    // Reads every room rate of the stay, not only this room type's. Rates for
                    // DBL/BAR, DBL/BAR and SGL/BAR give "DBL-BAR" and "SGL-BAR".
                    return owner.RoomRates.Select(x => x.Reservit_RoomTypeCode).Distinct().ToList();
                }
            }


        }

        public class MRate
        {
            public DateTime EffectiveDate { get; set; }
            public DateTime ExpireDate { get; set; }
            public double AmountAfterTax { get; set; }
            public string AmountAfterTaxFormated { get { return AmountAfterTax.ToEnString(); } }
            public double AmountBeforeTax { get; set; }
            public string AmountBeforeTaxFormated { get { return AmountBeforeTax.ToEnString(); } }
            /// <summary>
            /// The number of places each amount was rounded to before it was divided by the number
            /// of units.
            /// </summary>
            public int DecimalPlaces { get; set; }
        }

        public class MRoomRate
        {
            public DateTime EffectiveDate { get; set; }

            public DateTime ExpireDate { get; set; }

            public int NumberOfUnits { get; set; }

            public string RatePlanCode { get; set; }

            public List<MRate> Rates { get; private set;  } = new List<MRate>();

            public string RoomTypeCode { get; set; }

            /// <summary>
            /// RoomTypeCode "DBL" and RatePlanCode "BAR" give "DBL-BAR".
            /// </summary>
            public string Reservit_RoomTypeCode { get { return RoomTypeCode + "-" + RatePlanCode;}}

        }
       /// <summary>
       /// Each call builds a new list. Room rates that share plan, room type, units, effective date
       /// and expire date become one entry, holding the nightly rates of all of them. The new
       /// entries share the original MRate objects.
       /// </summary>
       public List<MRoomRate> UniqueRoomRates {
            get {
                var rr = new List<MRoomRate>();
                // GroupBy keeps the order in which each key first appears in RoomRates.
                var list = (from x in RoomRates
                            group x
                            by new {
                                x.RatePlanCode,
                                x.RoomTypeCode,
                                x.NumberOfUnits,
                                x.EffectiveDate,
                                x.ExpireDate
                            } into item
                            select item).ToList();
                foreach(var item in list)
                {
                    var newrr = new MRoomRate() { RatePlanCode = item.Key.RatePlanCode, RoomTypeCode = item.Key.RoomTypeCode, NumberOfUnits = item.Key.NumberOfUnits, EffectiveDate=item.Key.EffectiveDate, ExpireDate=item.Key.ExpireDate };
                    rr.Add(newrr);
                    // This re-selects exactly the members of the current group, using the same
                    // five keys.
                    var groupRoomRates = (from x in RoomRates where x.RatePlanCode == item.Key.RatePlanCode
                                    && x.RoomTypeCode == item.Key.RoomTypeCode 
                                    && x.NumberOfUnits == item.Key.NumberOfUnits
                                    && DateTime.Compare(x.EffectiveDate, item.Key.EffectiveDate) == 0
                                    && DateTime.Compare(x.ExpireDate, item.Key.ExpireDate) == 0
                                    select x);

                    foreach (var roomRate in groupRoomRates)
                    {
                        var range = new Range<DateTime>(roomRate.EffectiveDate, roomRate.ExpireDate);

                        // A nightly rate is kept only when both its dates fall inside its room
                        // rate's range. A rate expiring after the room rate's ExpireDate is
                        // dropped.
                        var rates = roomRate.Rates.Where( x => range.Includes(x.EffectiveDate) &&  range.Includes(x.ExpireDate));
                        if( rates.Count()> 0)
                            newrr.Rates.AddRange(rates);
                    }
                }
                return rr;
            }
        }

        public List<MServiceRPH> ServiceRPHs { get; private set; }


        public List<string> SpecialRequests { get; private set; }



        public double TotalAmountAfterTax { get; set; }
        public string TotalAmountAfterTaxFormated { get { return TotalAmountAfterTax.ToEnString(); } }
        public double TotalAmountBeforeTax { get; set; }
        public string TotalAmountBeforeTaxFormated { get { return TotalAmountBeforeTax.ToEnString(); } }
     

        /// <summary>
        /// Holds the raw InvBlockCode of each room type that has one, one entry per room type, so
        /// duplicates are kept. MRoomType.InvBlockCode stores only a "1" flag.
        /// </summary>
        public List<string> Groups = new List<string>();
        /// <summary>
        /// Receives the RatePlanID of each RatePlan that has the attribute; an empty ID is still
        /// added.
        /// </summary>
        public List<string> CodePromos = new List<string>();

        public class MServiceRPH 
        {
            public string RPH { get; set; } = "";
        }


        public MRoomStay()
        {
            RoomTypes = new List<MRoomType>();
            RoomRates = new List<MRoomRate>();
            GuestCounts = new List<MGuestCount>();
            ServiceRPHs = new List<MServiceRPH>();
            SpecialRequests = new List<string>();
        }

        public MRoomStay(XmlElement nodeRoomStay)
            : this()
        {
            XmlNamespaceManager xmlnsManager = OTAHelperExtension.BuildNamespaceManager(nodeRoomStay.OwnerDocument, "x");

            // Missing or unparsable dates fall back to DateTime.MinValue, and missing totals fall
            // back to 0.
            this.Start = (nodeRoomStay.SelectSingleNode("x:TimeSpan/@Start", xmlnsManager)?.InnerText ?? "").StrToDateTimeDef(DateTime.MinValue);
            this.End = (nodeRoomStay.SelectSingleNode("x:TimeSpan/@End", xmlnsManager)?.InnerText ?? "").StrToDateTimeDef(DateTime.MinValue);

            this.TotalAmountBeforeTax = (nodeRoomStay.SelectSingleNode("x:Total/@AmountBeforeTax", xmlnsManager)?.InnerText ?? "").StrToDoubleDef( 0);
            this.TotalAmountAfterTax = (nodeRoomStay.SelectSingleNode("x:Total/@AmountAfterTax", xmlnsManager)?.InnerText ?? "").StrToDoubleDef(0);

            // Only the first ResGuestRPH is read.
            this.ResGuestRPH = nodeRoomStay.SelectSingleNode("x:ResGuestRPHs/x:ResGuestRPH/@RPH", xmlnsManager)?.InnerText ?? "";


            nodeRoomStay.FindChilds( "x:RoomTypes/x:RoomType", xmlnsManager, node =>
            {   
                var roomType = new MRoomType(this) {
                    NumberOfUnits = node.Attributes["NumberOfUnits"]?.Value ?? "",
                    RoomTypeCode = node.Attributes["RoomTypeCode"]?.Value ?? "",
                    InvBlockCode = (node.Attributes["InvBlockCode"]?.Value ?? "") != "" ? "1" : "",
                    Description = node.SelectSingleNode("x:RoomDescription/@Name", xmlnsManager)?.InnerText ?? "",
                };
                 if ( (node.Attributes["InvBlockCode"]?.Value ?? "") != "" )
                    this.Groups.Add(node.Attributes["InvBlockCode"].Value);
                this.RoomTypes.Add(roomType);
            } );

            //Get Promo Code
            nodeRoomStay.FindChilds("x:RatePlans/x:RatePlan", xmlnsManager, node =>
            {
                var ratePlanId = node.Attributes["RatePlanID"]?.Value;
                
                if (ratePlanId != null)
                    this.CodePromos.Add(ratePlanId);
            });
            
            nodeRoomStay.FindChilds( "x:RoomRates/x:RoomRate", xmlnsManager, node =>
            {   
                // A room rate without an ExpireDate expires on its effective date.
                var effectiveDate = (node.Attributes["EffectiveDate"]?.Value ?? "").StrToDateTimeDef(DateTime.MinValue);
                var roomRate = new MRoomRate()
                {
                    RoomTypeCode = node.Attributes["RoomTypeCode"]?.Value ?? "",
                    NumberOfUnits = (node.Attributes["NumberOfUnits"]?.Value ?? "").StrToIntDef(0),
                    RatePlanCode = node.Attributes["RatePlanCode"]?.Value ?? "",
                    EffectiveDate = effectiveDate,
                    ExpireDate =  (node.Attributes["ExpireDate"]?.Value ?? "").StrToDateTimeDef(effectiveDate)
                };

                node.FindChilds("x:Rates/x:Rate", xmlnsManager, nodeRate =>
                {
                    // Each amount is rounded first and then split across units, and the quotient
                    // is not rounded again. For example, "300.456" with 2 decimal places and 2
                    // units gives 300.46 / 2 = 150.23. Zero units yields 0 instead of a division
                    // by zero.
                    var numOfUnits = roomRate.NumberOfUnits;
                    var decimalPlaces = (nodeRate.SelectSingleNode("x:Base/@DecimalPlaces", xmlnsManager)?.InnerText ?? "").StrToIntDef(0);
                    var amountBeforeTax = (nodeRate.SelectSingleNode("x:Base/@AmountBeforeTax", xmlnsManager)?.InnerText ?? "");
                    var amountAfterTax = (nodeRate.SelectSingleNode("x:Base/@AmountAfterTax", xmlnsManager)?.InnerText ?? "");
                    // A nightly rate without an EffectiveDate falls back to DateTime.MinValue, and
                    // one without an ExpireDate expires on its effective date.
                    var effDate = (nodeRate.Attributes["EffectiveDate"]?.Value ?? "").StrToDateTimeDef(DateTime.MinValue);
                    var rate = new MRate()
                    {
                        DecimalPlaces = decimalPlaces,
                        AmountBeforeTax = numOfUnits > 0 ? (Math.Round(amountBeforeTax.StrToDoubleDef(0), decimalPlaces) / numOfUnits) : 0,
                        AmountAfterTax = numOfUnits > 0 ? (Math.Round(amountAfterTax.StrToDoubleDef(0), decimalPlaces) / numOfUnits) : 0,
                        EffectiveDate = effDate,
                        ExpireDate = (nodeRate.Attributes["ExpireDate"]?.Value ?? "").StrToDateTimeDef(effDate)
                    };
                    roomRate.Rates.Add(rate);
                });

                this.RoomRates.Add(roomRate);
            } );

            nodeRoomStay.FindChilds( "x:GuestCounts/x:GuestCount", xmlnsManager, node =>
            {   
                // Counts are scaled by the first room type's NumberOfUnits. With no room types,
                // the ?? gives 1. For example, Count 2 with 3 units gives 6.
                var numRoomType = this.RoomTypes?.FirstOrDefault()?.NumberOfUnits.StrToIntDef(0) ?? 1;
                var count = (node.Attributes["Count"]?.Value ?? "").StrToIntDef(0) * numRoomType ;
                var i_age = node.Attributes["AgeQualifyingCode"]?.Value ?? "";
                // GuestCount elements with the same age code are summed into one entry. Codes "10"
                // with counts 2 and 1, at 2 units, give a single entry of 6.
                var gs = GuestCounts.Where(x=>x.AgeQualifyingCode == i_age).FirstOrDefault();
                if(gs is null)
                {
                    gs = new MGuestCount()
                        {
                            AgeQualifyingCode = node.Attributes["AgeQualifyingCode"]?.Value ?? "",
                            Count = 0
                        };
                    GuestCounts.Add(gs);
                }
                gs.Count += count;
            } );

            nodeRoomStay.FindChilds( "x:SpecialRequests/x:SpecialRequest", xmlnsManager, node =>
            {
                // A special request without a Name is still added, as "".
                this.SpecialRequests.Add(node.Attributes["Name"]?.Value ?? "");
            } );
        }

    }
}
