/*
 * Builds a reservation object graph from a reservation XmlElement whose elements sit in the
 * namespace bound to prefix "x": room stays, guests with transport and profiles, global info with
 * reservation IDs, profiles and guarantee, and services. The constructor works in a fixed order:
 * for cancellations it first builds a global info from UniqueID elements, then reads room stays,
 * guests, the ResGlobalInfo element (which replaces the cancellation one when present) and
 * services. Along the way it gathers membership, promo, group, special request and transport lines
 * into a text block that is appended to the global comment at the end. Reservation IDs are kept
 * sorted by a string rank. Computed properties find the CRS and PMS IDs, the earliest arrival, the
 * latest departure and whether any room type has block code "1".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using SytaTro;
using MelviTor.Synxis.Helpers;
using MelviTor.SytaTro;

namespace MelviTor.Synxis.Models
{
    /// <summary>
    /// Overview node for encapsulation of RoomReservation element for HotelReservations, Reservations, and standalone RoomReservations
    /// elements.  This encapsulates all of the data found in a Room Reservation.
    /// </summary>
    public class MHotelReservation: MBaseModel
    {
        /// <summary>
        /// Creates the three lists up front, because the XML constructor chains here with this()
        /// and its parsing lambdas add to them directly.
        /// </summary>
        public MHotelReservation()
        {
            RoomStays = new List<MRoomStay>();
            Services = new List<MResaService>();
            ResGuests = new List<MResGuest>();
        }

        /// <summary>
        /// Sorts the list in place by comparing rank strings, so CRS "001" comes before PMS "002",
        /// then other sources "003", then the fixed source tested first in GetReservationIDRank, at
        /// "100" or "101". List.Sort is not stable, so IDs of equal rank may change their relative
        /// order.
        /// </summary>
        private void SortHotelReservationIDs(MResGlobalInfo rgi)
        {
            rgi.HotelReservationIDs.Sort(
                new Comparison<MHotelReservationID>((x, y) =>
                {
                    return GetReservationIDRank(x).CompareTo(GetReservationIDRank(y));
                })
            );
        }

        /// <summary>
        /// The steps run in order and depend on one another: ResGuests must be filled before the
        /// ResGlobalInfo step reads guest profiles, and RoomStays and ResGuests must be filled
        /// before the comment block is built from them.
        /// </summary>
        public  MHotelReservation(XmlElement nodeReservation, ReservitStatus status) : this()
        {
            StringBuilder blocComment = new StringBuilder();

            List<String> lstGroup = new List<string>();
            List<String> lstCodePromo = new List<string>();

            // Every XPath query below uses the "x" prefix registered here, so a query without the
            // prefix would not match the namespaced elements.
            XmlNamespaceManager xmlnsManager = OTAHelperExtension.BuildNamespaceManager(nodeReservation.OwnerDocument, "x");

            this.ResStatus = status.StringValue();
            // Falls back to "?" when the reservation has no UniqueID child.
            UniqueId = nodeReservation.SelectSingleNode("x:UniqueID", xmlnsManager)?.Attributes["ID"].Value ?? "?";

            // A cancellation takes its IDs from the UniqueID children rather than from
            // ResGlobalInfo, and its comment from the cancellation reason.
            if (status == ReservitStatus.Cancel)
            {
                var resGI = new MResGlobalInfo();

                // The leading "//" searches the whole owner document rather than only this
                // reservation node, and only the first Reason found is used.
                resGI.Comment = nodeReservation.SelectSingleNode("//x:Reasons/x:Reason", xmlnsManager)?.InnerText ?? "";
                

                // Each UniqueID child becomes one ID. Its source is derived from ID_Context:
                // "CrsConfirmNumber" gives "CRS", "PmsConfirmNumber" gives "PMS", and any other
                // context leaves the source empty, which ranks "003".
                nodeReservation.FindChilds("x:UniqueID", xmlnsManager, (node) =>
                {
                    MHotelReservationID item = new MHotelReservationID();

                    item.ResIDValue = node.Attributes["ID"]?.Value ?? "";

                    item.ResIDSource = "";
                    item.ResIDType = node.Attributes["Type"]?.Value ?? "";
                    item.ResIDSourceContext = node.Attributes["ID_Context"]?.Value ?? "";

                    if (item.ResIDSourceContext == "CrsConfirmNumber")
                    {
                        item.ResIDSource = "CRS";
                    }
                    else
                    {
                        if (item.ResIDSourceContext == "PmsConfirmNumber")
                        {
                            item.ResIDSource = "PMS";
                        }
                    }

                    resGI.HotelReservationIDs.Add(item);
                });

                // This must be assigned before the next two lines, because PmsReservationID and
                // CrsReservationID search ResGlobalInfo and return null while it is unset.
                this.ResGlobalInfo = resGI;

                var pmsResID = this.PmsReservationID;
                var crsResID = this.CrsReservationID;

                // When the PMS number contains a hyphen and a CRS ID exists, a copy keeps the
                // original PMS value and the PMS entry takes the CRS value. For example, PMS
                // "1234-1" with CRS "AB99" leaves the PMS entry at "AB99" and adds a "PMS_origin"
                // copy holding "1234-1", which ranks "003".
                if (pmsResID != null
                    && pmsResID.ResIDSourceContext == "PmsConfirmNumber"
                    && pmsResID.ResIDValue.Contains("-")
                    && crsResID != null)
                {
                    var xpmsResID = new MHotelReservationID();

                    xpmsResID.ResIDValue = pmsResID.ResIDValue;
                    xpmsResID.ResIDSource = pmsResID.ResIDSource + "_origin";
                    xpmsResID.ResIDType = pmsResID.ResIDType;
                    xpmsResID.ResIDSourceContext = pmsResID.ResIDSourceContext;

                    this.ResGlobalInfo.HotelReservationIDs.Add(xpmsResID);
                    pmsResID.ResIDValue = crsResID.ResIDValue;
                }

                // The sort runs after the copy is added, so the copy also takes its ranked place.
                SortHotelReservationIDs(this.ResGlobalInfo);
            }                

            // Each RoomStay element is parsed by MRoomStay. Its groups and promo codes are
            // collected across all stays for the comment lines, and only the first Membership of
            // each stay is read.
            nodeReservation.FindChilds("x:RoomStays/x:RoomStay", xmlnsManager, (node) =>
            {
                var roomStay = new MRoomStay(node);

                if (roomStay.Groups.Count > 0)
                {
                    lstGroup.AddRange(roomStay.Groups);
                }

                if (roomStay.CodePromos.Count > 0)
                {
                    lstCodePromo.AddRange(roomStay.CodePromos);
                }

                this.RoomStays.Add(roomStay);

                var nodeMembership = node.SelectSingleNode("x:Memberships/x:Membership", xmlnsManager);

                if (nodeMembership != null)
                {
                    // A missing attribute gives null, which interpolates as empty text between the
                    // quotes.
                    blocComment.Append($"Membre N° : \"{ nodeMembership.Attributes["AccountID"]?.Value}\" ; Bonus : \"{nodeMembership.Attributes["BonusCode"]?.Value}\" ; Programme : \"{nodeMembership.Attributes["ProgramCode"]?.Value}\"\r\n");
                }
            });

            // CreateDateTime is read first, then TimeStamp, then "?", which is handed to
            // StrToDateTimeDef with DateTime.MinValue as the default.
            var dateCreateDateTime = nodeReservation.Attributes["CreateDateTime"]?.Value
                    ?? nodeReservation.Attributes["TimeStamp"]?.Value
                    ?? "?";

            this.CreateDateTime = dateCreateDateTime.StrToDateTimeDef(DateTime.MinValue);

            nodeReservation.FindChilds("x:ResGuests/x:ResGuest", xmlnsManager, (node) => {
                var resGuest = new MResGuest();

                // ResGuestRPH is always left empty here.
                resGuest.ResGuestRPH = "";

                if (node.Attributes["PrimaryIndicator"] != null)
                {
                    // The comparison is exact and case-sensitive, so only "true" sets the flag;
                    // "True" or "1" give false, and without the attribute the bool keeps its
                    // default of false.
                    resGuest.PrimaryIndicator = node.Attributes["PrimaryIndicator"].Value == "true";
                }

                var nodeDepartureTransport = node.SelectSingleNode("x:DepartureTransport/x:TransportInfo", xmlnsManager);

                if (nodeDepartureTransport != null)
                {
                    // A missing ID or Type becomes empty, and a missing Time becomes
                    // DateTime.MinValue.
                    resGuest.Departure = new MTransportInfo()
                    {
                        ID = nodeDepartureTransport.Attributes["ID"]?.Value ?? "",
                        Type = nodeDepartureTransport.Attributes["Type"]?.Value ?? "",
                        Time = nodeDepartureTransport.Attributes["Time"]?.Value.StrToDateTimeDef(DateTime.MinValue) ?? DateTime.MinValue
                    };
                }

                var nodeArrivalTransport = node.SelectSingleNode("x:ArrivalTransport/x:TransportInfo", xmlnsManager);

                if (nodeArrivalTransport != null)
                {
                    resGuest.Arrival = new MTransportInfo()
                    {
                        ID = nodeArrivalTransport.Attributes["ID"]?.Value ?? "",
                        Type = nodeArrivalTransport.Attributes["Type"]?.Value ?? "",
                        Time = nodeArrivalTransport.Attributes["Time"]?.Value.StrToDateTimeDef(DateTime.MinValue) ?? DateTime.MinValue
                    };
                }

                // Guest profiles go through ProfileInfo, which defaults missing IDs to "?", unlike
                // the global profiles below, which default to "".
                node.FindChilds("x:Profiles/x:ProfileInfo", xmlnsManager, (nodeProfileInfo) => {
                    resGuest.Profiles.Add(ProfileInfo(nodeProfileInfo, xmlnsManager));
                });

                this.ResGuests.Add(resGuest);
            });

            // When this element exists, the global info built here replaces any built for a
            // cancellation.
            nodeReservation.FindChild("x:ResGlobalInfo", xmlnsManager, (nodeResGlobalInfo) =>
            {
                var resGI = new MResGlobalInfo();

                // Only the first comment Text element is read, and it passes through
                // RemovePkgInfo.
                resGI.Comment = nodeResGlobalInfo.SelectSingleNode("x:Comments/x:Comment/x:Text", xmlnsManager)?.InnerText.RemovePkgInfo() ?? "";

                // Start and End stay DateTime.MinValue when no TimeSpan is found.
                var nodeTimeSpan = nodeResGlobalInfo.SelectSingleNode("x:TimeSpan", xmlnsManager);

                resGI.Start = (nodeTimeSpan?.Attributes["Start"]?.Value ?? "").StrToDateTimeDef(DateTime.MinValue);
                resGI.End = (nodeTimeSpan?.Attributes["End"]?.Value ?? "").StrToDateTimeDef(DateTime.MinValue);

                // A missing or unparsable value gives 0.
                resGI.TotalAmountAfterTaxes = (nodeResGlobalInfo.SelectSingleNode("x:Total/@AmountAfterTax", xmlnsManager)?.InnerText ?? "").StrToDoubleDef(0);

                // These IDs keep their attribute values as given; no source is derived from the
                // context as it is for cancellations.
                nodeResGlobalInfo.FindChilds("x:HotelReservationIDs/x:HotelReservationID", xmlnsManager, (node) =>
                {
                    var item = new MHotelReservationID();
                    item.ResIDValue = node.Attributes["ResID_Value"]?.Value ?? "";
                    item.ResIDSource = node.Attributes["ResID_Source"]?.Value ?? "";
                    item.ResIDType = node.Attributes["ResID_Type"]?.Value ?? "";
                    item.ResIDSourceContext = node.Attributes["ResID_SourceContext"]?.Value ?? "";
                    resGI.HotelReservationIDs.Add(item);
                });

                // The requestor is set in three stages, in order: from the first ID that has a
                // ResID_SourceContext, then from a guest profile with context "CorpCD", then from
                // every global profile. Each later stage overwrites the earlier ones.
                this.RequestorID = "";
                this.RequestorIDType = "";
                this.RequestorIDCompany = "Synxis";


                // The predicate selects an ID element that carries a ResID_SourceContext
                // attribute, taking its source and type.
                nodeResGlobalInfo.FindChild("x:HotelReservationIDs/x:HotelReservationID[@ResID_SourceContext]", xmlnsManager, (node) =>
                {
                    this.RequestorID = node.Attributes["ResID_Source"]?.Value ?? "";
                    this.RequestorIDType = node.Attributes["ResID_Type"]?.Value ?? "";
                });

                // The guest stage runs only when the previous step found a non-empty source.
                if (this.RequestorID != "")
                {
                    foreach (var resGuest in this.ResGuests)
                    {
                        // Each guest contributes its first "CorpCD" profile, so the last guest
                        // that has one wins, and the company then becomes "CorpCD".
                        var item = resGuest.Profiles.Where(x => x.UniqueID?.ID_Context == "CorpCD").FirstOrDefault();

                        if (item != null)
                        {
                            this.RequestorID = item.UniqueID?.ID;
                            this.RequestorIDType = item.UniqueID?.Type;
                            this.RequestorIDCompany = item.UniqueID?.ID_Context;
                        }
                    }
                }

                // Global profiles use the parameterless MProfileInfo, so their owner is null and
                // their missing values default to "".
                nodeResGlobalInfo.FindChilds("x:Profiles/x:ProfileInfo", xmlnsManager,
                    (node) =>
                    {
                        var profileInfo = new MProfileInfo();

                        var nodeUniqueID = node.SelectSingleNode("x:UniqueID", xmlnsManager);

                        // Unique ID
                        profileInfo.UniqueID.ID = nodeUniqueID?.Attributes["ID"]?.Value ?? "";
                        profileInfo.UniqueID.Type = nodeUniqueID?.Attributes["Type"]?.Value ?? "";
                        profileInfo.UniqueID.ID_Context = nodeUniqueID?.Attributes["ID_Context"]?.Value ?? "";

                        // Profile
                        var nodeProfile = node.SelectSingleNode("x:Profile", xmlnsManager);

                        profileInfo.ProfileType = nodeProfile?.Attributes["ProfileType"]?.Value ?? "";

                        var nodeCompanyName = nodeProfile?.SelectSingleNode("x:CompanyInfo/x:CompanyName", xmlnsManager);

                        if (nodeCompanyName != null)
                        {
                            profileInfo.CompanyInfo = new MCompanyInfo();
                            profileInfo.CompanyInfo.CompanyName = nodeCompanyName.InnerText;
                        }

                        // These assignments run for every global profile, so the last one wins.
                        // For example, profiles P1 and P2, where only P1 has a company name, leave
                        // P2's ID with the fixed default company name.
                        RequestorID = profileInfo.UniqueID.ID;
                        RequestorIDType = profileInfo.UniqueID.Type;
                        RequestorIDCompany = profileInfo.CompanyInfo?.CompanyName ?? "Synxis";

                        resGI.ProfileInfos.Add(profileInfo);
                    }
                );

                // The sort runs after all ID elements are added.
                this.SortHotelReservationIDs(resGI);

                // Guarantee

                nodeResGlobalInfo.FindChild("x:Guarantee", xmlnsManager,
                    (nodeGuarantee) =>
                    {
                        // The guarantee exists only when a Guarantee element is present; otherwise
                        // the field stays null.
                        resGI.Guarantee = new MGuarantee();
                        resGI.Guarantee.GuaranteeType = nodeGuarantee.Attributes["GuaranteeType"]?.Value ?? "";

                        nodeGuarantee.FindChilds("x:GuaranteesAccepted/x:GuaranteeAccepted", xmlnsManager, (nodeGuaranteeAccepted) =>
                        {
                            var gaccepted = new MGuaranteeAccepted();

                            gaccepted.GuaranteeTypeCode = nodeGuaranteeAccepted.Attributes["GuaranteeTypeCode"]?.Value ?? "";

                            nodeGuaranteeAccepted.FindChild("x:PaymentCard", xmlnsManager, (node) =>
                            {
                                var item = new MPaymentCard();

                                item.CardCode = node.Attributes["CardCode"]?.Value ?? "";
                                // The expiry text is parsed with the "MMyy" format string, and a
                                // missing attribute yields DateTime.MinValue as the default.
                                item.ExpireDate = (node.Attributes["ExpireDate"]?.Value ?? "").StrToDateTimeDef("MMyy", DateTime.MinValue);
                                item.CardHolderName = node.SelectSingleNode("x:CardHolderName", xmlnsManager)?.InnerText ?? "";
                                item.CardNumber = node.Attributes["CardNumber"]?.Value ?? "";
                                item.SeriesCode = node.Attributes["SeriesCode"]?.Value ?? "";

                                gaccepted.PaymentCard = item;
                            });

                            resGI.Guarantee.GuaranteesAccepted.Add(gaccepted);
                        });
                    }
                );

                // This replaces any cancellation global info, including its IDs and its reason
                // comment.
                this.ResGlobalInfo = resGI;

            });

            nodeReservation.FindChilds("x:Services/x:Service", xmlnsManager,
                (node) =>
                {
                    this.Services.Add(new MResaService(node));
                }
            );

            // Special requests are added only when a global info exists at this point. Each stay's
            // requests are joined by CRLF, and then the stays are joined by CRLF. For example, a
            // first stay with no requests and a second stay with ["A"] give "\r\nA", whose length
            // is above zero.
            if (this.ResGlobalInfo != null)
            {
                var specialRequests = string.Join("\r\n", this.RoomStays.Select(x => string.Join("\r\n", x.SpecialRequests)));

                if (specialRequests.Length > 0)
                {
                    blocComment.Append($"{specialRequests.RemovePkgInfo()}\r\n");
                }
            }

            // GuestArrival gives the earliest arrival and GuestDeparture the latest departure
            // across all guests. ToShortTimeString formats the time in the current culture.
            if (this.GuestDeparture != null || this.GuestArrival != null)
            {
                if (this.GuestArrival != null)
                {
                    blocComment.Append($"Arrivée : \"{this.GuestArrival.ID}\" - \"{this.GuestArrival.Type}\" - \"{this.GuestArrival.Time.ToShortTimeString()}\"\r\n");
                }

                if (this.GuestDeparture != null)
                {
                    blocComment.Append($"Départ : \"{this.GuestDeparture.ID}\" - \"{this.GuestDeparture.Type}\" - \"{this.GuestDeparture.Time.ToShortTimeString()}\"\r\n");
                }
            }

            if (lstCodePromo.Count > 0)
            {
                // Codes are joined in the order they were collected, without removing duplicates,
                // for example "P1, P1, P2".
                blocComment.Append($"Code Promo : {string.Join(", ", lstCodePromo.ToArray())}\r\n");
            }

            if (lstGroup.Count > 0)
            {
                blocComment.Append($"Groupe : {string.Join(", ", lstGroup.ToArray())}\r\n");
            }

            // ResGlobalInfo is set only for cancellations or when the message has a ResGlobalInfo
            // element; otherwise an empty one takes the note.
            this.ResGlobalInfo = this.ResGlobalInfo ?? new MResGlobalInfo();
            this.ResGlobalInfo.Comment = this.ResGlobalInfo.Comment ?? "";

            // A separator is added only after existing text. For example, "Late" followed by a
            // block "X\r\n" becomes "Late\r\nX\r\n".
            if (this.ResGlobalInfo.Comment.Length > 0)
            {
                this.ResGlobalInfo.Comment += "\r\n";
            }

            this.ResGlobalInfo.Comment += blocComment.ToString();            
        }

        /// <summary>
        /// Builds one profile linked to this reservation. The ID fields and ProfileType default to
        /// "?" when missing, and Customer stays null unless a Customer element exists.
        /// </summary>
        public MProfileInfo ProfileInfo(XmlElement profileInfo, XmlNamespaceManager xmlnsManager)
        {
            var item = new MProfileInfo(this);

            // Unique ID

            item.UniqueID.ID = profileInfo.SelectSingleNode("x:UniqueID", xmlnsManager)?.Attributes["ID"]?.Value ?? "?";
            // Each field re-runs the same UniqueID query on the profile node.
            item.UniqueID.Type = profileInfo.SelectSingleNode("x:UniqueID", xmlnsManager)?.Attributes["Type"]?.Value ?? "?";
            item.UniqueID.ID_Context = profileInfo.SelectSingleNode("x:UniqueID", xmlnsManager)?.Attributes["ID_Context"]?.Value ?? "?";

            item.ProfileType = profileInfo.SelectSingleNode("x:Profile", xmlnsManager)?.Attributes["ProfileType"]?.Value?? "?";

            // Customer

            var nodeCustomer = profileInfo.SelectSingleNode("x:Profile/x:Customer", xmlnsManager);

            if (nodeCustomer != null)
            {
                item.Customer = new MProfileCustomer();

                item.Customer.Surname = profileInfo.SelectSingleNode("x:Profile/x:Customer/x:PersonName/x:Surname", xmlnsManager)?.InnerText ?? "";
                item.Customer.GivenName = profileInfo.SelectSingleNode("x:Profile/x:Customer/x:PersonName/x:GivenName", xmlnsManager)?.InnerText ?? "";
                // Gender and Phone are selected as attribute nodes, whose InnerText is the
                // attribute's value.
                item.Customer.Gender = profileInfo.SelectSingleNode("x:Profile/x:Customer/@Gender", xmlnsManager)?.InnerText ?? "";
                item.Customer.Phone = profileInfo.SelectSingleNode("x:Profile/x:Customer/x:Telephone/@PhoneNumber", xmlnsManager)?.InnerText ?? "";
                item.Customer.Email = profileInfo.SelectSingleNode("x:Profile/x:Customer/x:Email", xmlnsManager)?.InnerText ?? "";
                item.Customer.AddressLine = profileInfo.SelectSingleNode("x:Profile/x:Customer/x:Address/x:AddressLine", xmlnsManager)?.InnerText ?? "";
                item.Customer.CityName = profileInfo.SelectSingleNode("x:Profile/x:Customer/x:Address/x:CityName", xmlnsManager)?.InnerText ?? "";
                item.Customer.CountryName = profileInfo.SelectSingleNode("x:Profile/x:Customer/x:Address/x:CountryName", xmlnsManager)?.InnerText ?? "";
                // Without a Code attribute, the country code falls back to the country name text
                // read just above.
                item.Customer.CountryCode = profileInfo.SelectSingleNode("x:Profile/x:Customer/x:Address/x:CountryName/@Code", xmlnsManager)?.InnerText ?? item.Customer.CountryName;
                item.Customer.PostalCode = profileInfo.SelectSingleNode("x:Profile/x:Customer/x:Address/x:PostalCode", xmlnsManager)?.InnerText ?? "";
            }

            return item;
        }

        public string UniqueId { get; set; }
        /// <summary>
        /// After the XML constructor finishes this is never null, because an empty instance is
        /// assigned when none was built.
        /// </summary>
        public MResGlobalInfo ResGlobalInfo { get; private set; }
        public List<MRoomStay> RoomStays { get; private set; }
        public List<MResGuest> ResGuests { get; private set; }
        public List<MResaService> Services { get; private set; }

        /// <summary>
        /// These hold the final outcome of the three-stage requestor selection in the constructor.
        /// </summary>
        public string RequestorID { get; set; } = "";
        public string RequestorIDType { get; set; } = "";
        public string RequestorIDCompany { get; set; } = "";

        public string ResStatus { get; set; } = "";

        public DateTime CreateDateTime { get; set; }

        /// <summary>
        /// Returns a three-digit string that is compared as a string. All ranks have the same
        /// length, so their string order matches their numeric order: 001 CRS, 002 PMS, 003 any
        /// other source, 100 the fixed source, and 101 that source with context "Database Guid". A
        /// null source counts as empty, and every match is case-sensitive.
        /// </summary>
        internal static string GetReservationIDRank(MHotelReservationID r)
        {
            string strScore = "";

            if ((r.ResIDSource ?? "").Equals("Synxis"))
            {
                strScore = "100";

                if ((r.ResIDSourceContext ?? "").Equals("Database Guid"))
                {
                    strScore = "101";
                }
            }
            else
            {
                if ((r.ResIDSource ?? "").Equals("PMS"))
                {
                    strScore = "002";
                }
                else
                {
                    if ((r.ResIDSource ?? "").Equals("CRS"))
                    {
                        strScore = "001";
                    }
                    else
                    {
                        strScore = "003";
                    }
                }
            }

            return strScore;
        }

        /// <summary>
        /// Customer details for a profile, filled only by ProfileInfo, with every string defaulting
        /// to empty.
        /// </summary>
        public class MProfileCustomer
        {
            public string Gender { get; set; } = "";
            public string GivenName { get; set; } = "";
            public string Surname { get; set; } = "";
            public string Email { get; set; } = "";
            public string Phone { get; set; } = "";
            public string AddressLine { get; set; } = "";
            public string CityName { get; set; } = "";
            public string CountryName { get; set; } = "";
            public string CountryCode { get; set; } = "";
            public string PostalCode { get; set; } = "";
        }

        public class MCompanyInfo
        {
            public string CompanyName { get; set; } = "";
        }

        /// <summary>
        /// UniqueID has a private setter and an initializer, so it is never null and callers can
        /// assign its fields directly.
        /// </summary>
        public class MProfileInfo
        {
            private MHotelReservation owner;
            public MProfileCustomer Customer { get; set; } = null;
            public MUniqueID UniqueID { get; private set; } = new MUniqueID();
            public string ProfileType { get; set; } = "";

            /// <summary>
            /// ProfileInfo passes the reservation in as the owner; the parameterless constructor
            /// passes null.
            /// </summary>
            public MProfileInfo(MHotelReservation owner)
            {
                this.owner = owner;
            }

            public MProfileInfo() : this(null)
            {
            }

            public MCompanyInfo CompanyInfo { get; set; } = null;
        }

        /// <summary>
        /// Time is DateTime.MinValue when the source attribute is missing.
        /// </summary>
        public class MTransportInfo
        {
            public string ID { get; set; } = "";
            public string Type { get; set; } = "";
            public DateTime Time { get; set; }
        }

        public class MResGuest
        {
            /// <summary>
            /// This is false unless the PrimaryIndicator attribute reads exactly "true".
            /// </summary>
            public bool PrimaryIndicator { get; set; }
            public string ResGuestRPH { get; set; } = "";
            public MTransportInfo Arrival { get; set; } = null;
            public MTransportInfo Departure { get; set; } = null;
            public List<MProfileInfo> Profiles { get; set; } = new List<MProfileInfo>();
        }

        /// <summary>
        /// One reservation number with its type, source and context; empty strings mark missing
        /// parts.
        /// </summary>
        public class MHotelReservationID
        {
            public string ResIDValue { get; set; } = "";
            public string ResIDType { get; set; } = "";
            public string ResIDSource { get; set; } = "";
            public string ResIDSourceContext { get; set; } = "";
        }

        public class MPaymentCard
        {
            public string CardCode { get; set; } = "";
            /// <summary>
            /// This stays DateTime.MinValue when no expiry is given.
            /// </summary>
            public DateTime ExpireDate { get; set; } = DateTime.MinValue;
            public string CardHolderName { get; set; } = "";
            public string CardNumber { get; set; } = "";
            public string SeriesCode { get; set; } = "";
        }

        public class MGuaranteeAccepted
        {
            public string GuaranteeTypeCode { get; set; } = "";
            /// <summary>
            /// Stays null unless the accepted guarantee has a PaymentCard element.
            /// </summary>
            public MPaymentCard PaymentCard { get; set; } = null;
        }

        public class MGuarantee
        {
            public string GuaranteeType { get; set; } = "";
            public List<MGuaranteeAccepted> GuaranteesAccepted { get; private set; } = new List<MGuaranteeAccepted>();
        }

        /// <summary>
        /// Comment has no initializer and can be null on a new instance, so the constructor
        /// normalizes it. The two totals are exposed as text through ToEnString.
        /// </summary>
        public class MResGlobalInfo
        {
            public DateTime Start { get; set; }
            public DateTime End { get; set; }
            public string Comment { get; set; }
            public double TotalAmountAfterTaxes { get; set; }
            public string TotalAmountAfterTaxesFormated
            {
                get {
                    return TotalAmountAfterTaxes.ToEnString();
                }
            }

            public double TotalCommissionsAmount { get; set; }
            public string TotalCommissionsAmountFormated
            {
                get {
                    return TotalCommissionsAmount.ToEnString();
                }
            }

            public List<MHotelReservationID> HotelReservationIDs { get; set; } = new List<MHotelReservationID>();
            public List<MProfileInfo> ProfileInfos { get; set; } = new List<MProfileInfo>();
            /// <summary>
            /// A public field rather than a property; it stays null unless a Guarantee element was
            /// parsed.
            /// </summary>
            public MGuarantee Guarantee = null;
        }

        public MHotelReservationID CrsReservationID
        {
            get
            {
                // Both the source and the context must match, and Find returns the first match in
                // ranked order. The result is null when ResGlobalInfo is unset or no ID qualifies.
                return this.ResGlobalInfo?.HotelReservationIDs.Find(x => x.ResIDSource == "CRS" && x.ResIDSourceContext == "CrsConfirmNumber");
            }
        }

        public MHotelReservationID PmsReservationID
        {
            get
            {
                // The "PMS_origin" copy never matches because its source differs, so after the
                // cancellation swap this returns the entry that now holds the CRS value.
                return this.ResGlobalInfo?.HotelReservationIDs.Find(x => x.ResIDSource == "PMS" && x.ResIDSourceContext == "PmsConfirmNumber");
            }
        }

        public MTransportInfo GuestArrival
        {
            get
            {
                // Sorts a copy, so the order of ResGuests is left untouched.
                List<MResGuest> lstResGuests = this.ResGuests.ToList();
                lstResGuests.Sort((l, r) => {
                    // Guests without an arrival sort last as DateTime.MaxValue, so the first entry
                    // has the earliest arrival. For example, arrivals 10:00, none and 08:00 give
                    // 08:00. The result is null when there are no guests or no guest has an
                    // arrival.
                    return (l.Arrival?.Time ?? DateTime.MaxValue).CompareTo(r.Arrival?.Time ?? DateTime.MaxValue);
                });
                return lstResGuests.FirstOrDefault()?.Arrival;
            }
        }

        public MTransportInfo GuestDeparture
        {
            get
            {
                List<MResGuest> lstResGuests = this.ResGuests.ToList();
                lstResGuests.Sort((l, r) => {
                    // Guests without a departure sort first as DateTime.MinValue, so the last
                    // entry has the latest departure. For example, departures none, 18:00 and
                    // 12:00 give 18:00.
                    return (l.Departure?.Time ?? DateTime.MinValue).CompareTo(r.Departure?.Time ?? DateTime.MinValue);
                });
                return lstResGuests.LastOrDefault()?.Departure;
            }
        }

        public string InvBlockCode
        {
            get
            {
                string invBlockCode = "";

                // Returns "1" as soon as any room type in any stay has block code "1", and an
                // empty string otherwise, including when there are no room stays.
                foreach (var roomStay in this.RoomStays)
                {
                    if (roomStay.RoomTypes.Exists(x => x.InvBlockCode == "1"))
                    {
                        invBlockCode = "1";
                        break;
                    }
                }

                return invBlockCode;
            }
        }
    }
}
