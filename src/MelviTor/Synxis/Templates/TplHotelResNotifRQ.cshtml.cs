namespace MelviTor.Synxis.Templates
{
    using System;
    using System.IO;
    using System.Linq;
    using MelviTor.Synxis.Models;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "2.6.0.0")]
    public class TplHotelResNotifRQ : TplHotelResNotifRQBase
    {
        public MHotelReservation Model { get; set; }

        public override void Execute()
        {
            WriteLiteral("<?xml version=\"1.0\" encoding=\"UTF-8\" ?>\r\n");
            WriteLiteral("<OTA_HotelResNotifRQ xmlns=\"http://www.opentravel.org/OTA/2006/01\"");
            WriteAttribute("EchoToken", "\r\n                     EchoToken=\"", "\"", new[] { Tuple.Create("", (object)Model.EchoToken, false) });
            WriteAttribute("ResStatus", "\r\n                     ResStatus=\"", "\"", new[] { Tuple.Create("", (object)Model.ResStatus, false) });
            WriteAttribute("TimeStamp", "\r\n                     TimeStamp=\"", "\"", new[] { Tuple.Create("", (object)Model.TimeStamp.ToString("yyyy-MM-ddTHH:mm:ss"), false) });
            WriteLiteral("\r\n                     Version=\"2006\">\r\n    <UniqueId");
            WriteAttribute("Id", " Id=\"", "\"", new[] { Tuple.Create("", (object)Model.UniqueId, false) });
            WriteLiteral(" Type=\"RESERVATION\" />\r\n    <POS>\r\n        <Source>\r\n            <RequestorID");
            WriteAttribute("Type", " Type=\"", "\"", new[] { Tuple.Create("", (object)Model.RequestorIDType, false) });
            WriteAttribute("ID", " ID=\"", "\"", new[] { Tuple.Create("", (object)Model.RequestorID, false) });
            WriteLiteral(">\r\n                <CompanyName>");
            Write(Model.RequestorIDCompany);
            WriteLiteral("</CompanyName>\r\n            </RequestorID>\r\n            <BookingChannel>\r\n                <CompanyName>Synxis - Zalvaren</CompanyName>\r\n            </BookingChannel>\r\n        </Source>\r\n    </POS>\r\n        <HotelReservations>\r\n            <HotelReservation RoomStayReservation=\"true\"");
            WriteAttribute("CreateDateTime", "\r\n                              CreateDateTime=\"", "\"", new[] { Tuple.Create("", (object)Model.CreateDateTime.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz"), false) });
            WriteAttribute("InvBlockCode", "\r\n                              InvBlockCode=\"", "\"", new[] { Tuple.Create("", (object)Model.InvBlockCode, false) });
            WriteLiteral(">\r\n                <RoomStays>\r\n");
            foreach (var room in Model.RoomStays)
            {
                WriteLiteral("                        <RoomStay>\r\n                            <RoomTypes>\r\n");
                foreach (var rt in room.RoomTypes)
                {
                    WriteLiteral("                                    <RoomType");
                    WriteAttribute("NumberOfUnits", " NumberOfUnits=\"", "\"", new[] { Tuple.Create("", (object)rt.NumberOfUnits, false) });
                    WriteAttribute("RoomTypeCode", " RoomTypeCode=\"", "\"", new[] { Tuple.Create("", (object)rt.RoomTypeCode, false) });
                    WriteLiteral(">\r\n                                        <RoomDescription>\r\n                                            <Text Language=\"FR\">");
                    Write(rt.Description);
                    WriteLiteral("</Text>\r\n                                        </RoomDescription>\r\n                                    </RoomType>\r\n");
                }
                WriteLiteral("                            </RoomTypes>\r\n\r\n                            <RoomRates>\r\n");
                foreach (var rtr in room.UniqueRoomRates)
                {
                    WriteLiteral("                                    <RoomRate\r\n                                              EffectiveDate=\"");
                    Write(rtr.EffectiveDate.ToString("yyyy-MM-dd"));
                    WriteLiteral("\"\r\n                                              ExpireDate=\"");
                    Write(rtr.ExpireDate.ToString("yyyy-MM-dd"));
                    WriteLiteral("\"\r\n                                              NumberOfUnits=\"");
                    Write(rtr.NumberOfUnits);
                    WriteLiteral("\"\r\n                                              RoomTypeCode=\"");
                    Write(rtr.Reservit_RoomTypeCode);
                    WriteLiteral("\">\r\n                                        <Rates>\r\n");
                    foreach (var rate in rtr.Rates)
                    {
                        WriteLiteral("                                                <Rate");
                        WriteAttribute("EffectiveDate", " EffectiveDate=\"", "\"", new[] { Tuple.Create("", (object)rate.EffectiveDate.ToString("yyyy-MM-dd"), false) });
                        WriteAttribute("ExpireDate", "\r\n                                                      ExpireDate=\"", "\"", new[] { Tuple.Create("", (object)rate.ExpireDate.ToString("yyyy-MM-dd"), false) });
                        WriteLiteral("\r\n                                                      AgeQualifyingCode=\"\"");
                        WriteLiteral(">\r\n                                                    <Base CurrencyCode=\"\"");
                        WriteAttribute("AmountBeforeTax", "\r\n                                                          AmountBeforeTax=\"", "\"", new[] { Tuple.Create("", (object)rate.AmountBeforeTaxFormated, false) });
                        WriteAttribute("AmountAfterTax", "\r\n                                                          AmountAfterTax=\"", "\"", new[] { Tuple.Create("", (object)rate.AmountAfterTaxFormated, false) });
                        WriteAttribute("DecimalPlaces", "\r\n                                                          DecimalPlaces=\"", "\"", new[] { Tuple.Create("", (object)rate.DecimalPlaces, false) });
                        WriteLiteral(" />\r\n                                                </Rate>\r\n");
                    }
                    WriteLiteral("                                        </Rates>\r\n                                    </RoomRate>\r\n");
                }
                WriteLiteral("                            </RoomRates>\r\n\r\n                            <GuestCounts>\r\n");
                foreach (var guest in room.GuestCounts)
                {
                    WriteLiteral("                                    <GuestCount");
                    WriteAttribute("AgeQualifyingCode", " AgeQualifyingCode=\"", "\"", new[] { Tuple.Create("", (object)guest.AgeQualifyingCode, false) });
                    WriteAttribute("Count", " Count=\"", "\"", new[] { Tuple.Create("", (object)guest.Count, false) });
                    WriteLiteral(" />\r\n");
                }
                WriteLiteral("                            </GuestCounts>\r\n\r\n                            <TimeSpan");
                WriteAttribute("Start", " Start=\"", "\"", new[] { Tuple.Create("", (object)room.Start.ToString("yyyy-MM-dd"), false) });
                WriteAttribute("End", " End=\"", "\"", new[] { Tuple.Create("", (object)room.End.ToString("yyyy-MM-dd"), false) });
                WriteLiteral(" />\r\n\r\n                            <Total");
                WriteAttribute("AmountAfterTax", " AmountAfterTax=\"", "\"", new[] { Tuple.Create("", (object)room.TotalAmountAfterTaxFormated, false) });
                WriteAttribute("AmountBeforeTax", "\r\n                                   AmountBeforeTax=\"", "\"", new[] { Tuple.Create("", (object)room.TotalAmountBeforeTaxFormated, false) });
                WriteLiteral("\r\n                                   CurrencyCode=\"\"\r\n                                   DecimalPlaces=\"2\" />\r\n\r\n                            <BasicPropertyInfo ChainCode=\"\"");
                WriteAttribute("HotelCode", " HotelCode=\"", "\"", new[] { Tuple.Create("", (object)Model.HotelCode, false) });
                WriteLiteral(" />\r\n\r\n");
                if (room.ServiceRPHs.Count > 0)
                {
                    WriteLiteral("                                <ServiceRPHs>\r\n");
                    foreach (var ssr in room.ServiceRPHs)
                    {
                        WriteLiteral("                                        <ServiceRPH");
                        WriteLiteral(" IsPerRoom=\"\"");
                        WriteAttribute("RPH", " RPH=\"", "\"", new[] { Tuple.Create("", (object)ssr.RPH, false) });
                        WriteLiteral(" />\r\n");
                    }
                    WriteLiteral("                                </ServiceRPHs>\r\n");
                }
                WriteLiteral(@"
                            <Comments>
                                <Comment CommentOriginatorCode=""0"" GuestViewable=""false"">
                                    <Text Formatted=""true""> </Text>
                                </Comment>
                            </Comments>

                            <SpecialRequests>
                            </SpecialRequests>
                        </RoomStay>
".Replace("\r\n", "\n").Replace("\n", "\r\n"));
            }
            WriteLiteral("                </RoomStays>\r\n\r\n                <Services>\r\n");
            foreach (var ssr in Model.Services)
            {
                WriteLiteral("                    <Service");
                WriteAttribute("ServiceRPH", " ServiceRPH=\"", "\"", new[] { Tuple.Create("", (object)ssr.ServiceRPH, false) });
                WriteAttribute("Quantity", "\r\n                             Quantity=\"", "\"", new[] { Tuple.Create("", (object)ssr.Quantity, false) });
                WriteAttribute("ServiceInventoryCode", "\r\n                             ServiceInventoryCode=\"", "\"", new[] { Tuple.Create("", (object)ssr.ServiceInventoryCode, false) });
                WriteAttribute("ServicePricingType", "\r\n                             ServicePricingType=\"", "\"", new[] { Tuple.Create("", (object)ssr.ServicePricingType, false) });
                WriteLiteral(">\r\n");
                foreach (var guestPrice in ssr.GuestPrices)
                {
                    WriteLiteral("                            <Price");
                    WriteAttribute("AgeQualifyingCode", " AgeQualifyingCode=\"", "\"", new[] { Tuple.Create("", (object)guestPrice.AgeQualifyingCode, false) });
                    WriteAttribute("NumberOfUnits", " NumberOfUnits=\"", "\"", new[] { Tuple.Create("", (object)guestPrice.Count, false) });
                    WriteLiteral(">\r\n                                <Base");
                    WriteAttribute("AmountAfterTax", " AmountAfterTax=\"", "\"", new[] { Tuple.Create("", (object)guestPrice.AmountAfterTaxFormated, false) });
                    WriteAttribute("AmountBeforeTax", " AmountBeforeTax=\"", "\"", new[] { Tuple.Create("", (object)guestPrice.AmountBeforeTaxFormated, false) });
                    WriteLiteral(" CurrencyCode=\"\" />\r\n                            </Price>\r\n");
                }
                WriteLiteral("\r\n                        <ServiceDetails>\r\n                            <TimeSpan Duration=\"\"");
                WriteAttribute("Start", " Start=\"", "\"", new[] { Tuple.Create("", (object)ssr.Start.ToString("yyyy-MM-dd"), false) });
                WriteAttribute("End", " End=\"", "\"", new[] { Tuple.Create("", (object)ssr.End.ToString("yyyy-MM-dd"), false) });
                WriteLiteral(" />\r\n                            <Comments>\r\n                                <Comment>\r\n                                    <Text Language=\"FR\"><![CDATA[ ");
                Write(ssr.Comment);
                WriteLiteral(" ]]></Text>\r\n                                </Comment>\r\n                            </Comments>\r\n                        </ServiceDetails>\r\n                    </Service>\r\n");
            }
            WriteLiteral("\r\n                </Services>\r\n\r\n                <ResGuests>\r\n");
            foreach (var resGuest in Model.ResGuests)
            {
                WriteLiteral("                        <ResGuest");
                WriteAttribute("ResGuestRPH", " ResGuestRPH=\"", "\"", new[] { Tuple.Create("", (object)resGuest.ResGuestRPH, false) });
                WriteLiteral(">\r\n                            <Profiles>\r\n");
                foreach (var p in resGuest.Profiles)
                {
                    if (p.Customer != null)
                    {
                        WriteLiteral("                                    <ProfileInfo>\r\n                                        <Profile>\r\n                                            <Customer");
                        WriteAttribute("Gender", " Gender=\"", "\"", new[] { Tuple.Create("", (object)p.Customer.Gender, false) });
                        WriteLiteral(" CurrencyCode=\"\">\r\n                                                <PersonName>\r\n                                                    <NamePrefix></NamePrefix>\r\n                                                    <GivenName>");
                        Write(p.Customer.GivenName);
                        WriteLiteral("</GivenName>\r\n                                                    <Surname>");
                        Write(p.Customer.Surname);
                        WriteLiteral("</Surname>\r\n                                                </PersonName>\r\n                                                <Telephone CountryAccessCode=\"\"");
                        WriteAttribute("PhoneNumber", " PhoneNumber=\"", "\"", new[] { Tuple.Create("", (object)p.Customer.Phone, false) });
                        WriteLiteral(" />\r\n                                                <Email>");
                        Write(p.Customer.Email);
                        WriteLiteral("</Email>\r\n                                                <Address>\r\n                                                    <AddressLine>");
                        Write(p.Customer.AddressLine);
                        WriteLiteral("</AddressLine>\r\n                                                    <CityName>");
                        Write(p.Customer.CityName);
                        WriteLiteral("</CityName>\r\n                                                    <PostalCode>");
                        Write(p.Customer.PostalCode);
                        WriteLiteral("</PostalCode>\r\n                                                    <CountryName");
                        WriteAttribute("Code", " Code=\"", "\"", new[] { Tuple.Create("", (object)p.Customer.CountryCode, false) });
                        WriteLiteral(">");
                        Write(p.Customer.CountryName);
                        WriteLiteral("</CountryName>\r\n                                                </Address>\r\n\r\n                                                <TPA_Extensions></TPA_Extensions>\r\n                                            </Customer>\r\n                                        </Profile>\r\n                                    </ProfileInfo>\r\n");
                    }
                }
                WriteLiteral("                            </Profiles>\r\n                        </ResGuest>\r\n");
            }
            WriteLiteral("                </ResGuests>\r\n\r\n");
            if (Model.ResGlobalInfo != null)
            {
                MHotelReservation.MResGlobalInfo resGlobalInfo = Model.ResGlobalInfo;
                WriteLiteral("                    <ResGlobalInfo>\r\n                        <Comments CommentOriginatorCode=\"Synxis\" GuestViewable=\"false\">\r\n                            <Text Formatted=\"true\" Language=\"FR\">");
                Write(resGlobalInfo.Comment);
                WriteLiteral("</Text>\r\n                        </Comments>\r\n\r\n");
                if (resGlobalInfo.ProfileInfos.Count > 0)
                {
                    WriteLiteral("                            <Profiles>\r\n");
                    foreach (var profile in resGlobalInfo.ProfileInfos)
                    {
                        WriteLiteral("                                    <Profile");
                        WriteAttribute("ProfileType", " ProfileType=\"", "\"", new[] { Tuple.Create("", (object)profile.ProfileType, false) });
                        WriteLiteral(">\r\n                                        <UniqueID");
                        WriteAttribute("Type", " Type=\"", "\"", new[] { Tuple.Create("", (object)profile.UniqueID.Type, false) });
                        WriteAttribute("ID", " ID=\"", "\"", new[] { Tuple.Create("", (object)profile.UniqueID.ID, false) });
                        WriteAttribute("ID_Context", " ID_Context=\"", "\"", new[] { Tuple.Create("", (object)profile.UniqueID.ID_Context, false) });
                        WriteLiteral(" />\r\n                                        <CompanyInfo>\r\n                                            <CompanyName>");
                        Write(profile.CompanyInfo?.CompanyName);
                        WriteLiteral("</CompanyName>\r\n                                        </CompanyInfo>\r\n                                    </Profile>\n");
                    }
                    WriteLiteral("                            </Profiles>\r\n");
                }
                WriteLiteral("\r\n");
                if (resGlobalInfo.Guarantee != null)
                {
                    WriteLiteral("                            <Guarantee");
                    WriteAttribute("GuaranteeType", " GuaranteeType=\"", "\"", new[] { Tuple.Create("", (object)resGlobalInfo.Guarantee.GuaranteeType, false) });
                    WriteLiteral(">\r\n                                <GuaranteesAccepted>\r\n");
                    foreach (var guarantee in resGlobalInfo.Guarantee.GuaranteesAccepted)
                    {
                        WriteLiteral("                                        <GuaranteeAccepted>\r\n");
                        if (guarantee.PaymentCard != null)
                        {
                            MHotelReservation.MPaymentCard paymentCard = guarantee.PaymentCard;
                            WriteLiteral("                                                <PaymentCard");
                            WriteAttribute("CardNumber", " CardNumber=\"", "\"", new[] { Tuple.Create("", (object)paymentCard.CardNumber, false) });
                            WriteAttribute("SeriesCode", "\r\n                                                             SeriesCode=\"", "\"", new[] { Tuple.Create("", (object)paymentCard.SeriesCode, false) });
                            WriteAttribute("CardCode", "\r\n                                                             CardCode=\"", "\"", new[] { Tuple.Create("", (object)paymentCard.CardCode, false) });
                            WriteAttribute("ExpireDate", "\r\n                                                             ExpireDate=\"", "\"", new[] { Tuple.Create("", (object)paymentCard.ExpireDate.ToString("yyMM"), false) });
                            WriteLiteral(">\r\n                                                    <CardHolderName>");
                            Write(paymentCard.CardHolderName);
                            WriteLiteral("</CardHolderName>\r\n                                                </PaymentCard>\r\n");
                        }
                        WriteLiteral("                                        </GuaranteeAccepted>\r\n");
                    }
                    WriteLiteral("                                </GuaranteesAccepted>\r\n                            </Guarantee>\r\n");
                }
                WriteLiteral("\r\n                        <Total");
                WriteAttribute("AmountAfterTax", " AmountAfterTax=\"", "\"", new[] { Tuple.Create("", (object)resGlobalInfo.TotalAmountAfterTaxesFormated, false) });
                WriteLiteral(" AmountBeforeTax=\"\" CurrencyCode=\"\" />\r\n                        <HotelReservationIDs>\r\n");
                foreach (var id in resGlobalInfo.HotelReservationIDs)
                {
                    WriteLiteral("                                <HotelReservationID");
                    WriteAttribute("ResID_Value", " ResID_Value=\"", "\"", new[] { Tuple.Create("", (object)id.ResIDValue, false) });
                    WriteAttribute("ResID_Source", "\r\n                                                    ResID_Source=\"", "\"", new[] { Tuple.Create("", (object)id.ResIDSource, false) });
                    WriteAttribute("ResID_SourceContext", "\r\n                                                    ResID_SourceContext=\"", "\"", new[] { Tuple.Create("", (object)id.ResIDType, false) });
                    WriteLiteral(" />\r\n");
                }
                WriteLiteral("                        </HotelReservationIDs>\r\n\r\n                    </ResGlobalInfo>\r\n");
            }
            WriteLiteral("\r\n            </HotelReservation>\r\n        </HotelReservations>\r\n\r\n</OTA_HotelResNotifRQ>\r\n\r\n");
        }

        public TplHotelResNotifRQ()
        {
        }
    }
}
