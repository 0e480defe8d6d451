/*
 * Models one reserved service read from XML: its identifying attributes, one price per guest
 * category, a start date and its joined comment text. The XML constructor builds one
 * MResaServiceGuestPrice for each GuestCount. Each starts from the service's base price and is
 * replaced by a matching additional guest amount when one exists. Start is read from the service's
 * TimeSpan, and End is set equal to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SytaTro;

namespace MelviTor.Synxis.Models
{
    public class MResaServiceGuestPrice
    {
        public string AgeQualifyingCode { get; set; } = "";
        public double AmountBeforeTax { get; set; }
        public string AmountBeforeTaxFormated { get { return AmountBeforeTax.ToEnString(); } }
        public double AmountAfterTax { get; set; }
        public string AmountAfterTaxFormated { get { return AmountAfterTax.ToEnString(); } }
        public string Count { get; set; } = "";

        public MResaServiceGuestPrice()
        {
        }
    }

    public class MResaService 
    {
        public string ID { get; set; }
        public string ServiceInventoryCode { get; set; }
        public string ServiceRPH { get; set; }
        public string Quantity { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public List<MResaServiceGuestPrice> GuestPrices { get; set; }
        public string Comment { get; set; }

        public string ServicePricingType { get; set; }

	    public MResaService()
        {
            GuestPrices = new List<MResaServiceGuestPrice>();
        }

	    public MResaService(XmlElement nodeService) : this()
        {
            XmlNamespaceManager xmlnsManager = OTAHelperExtension.BuildNamespaceManager(nodeService.OwnerDocument, "x");

            ID = nodeService.Attributes["ID"]?.Value ?? "";
            ServiceInventoryCode = nodeService.Attributes["ServiceInventoryCode"]?.Value ?? "";
            ServiceRPH = nodeService.Attributes["ServiceRPH"]?.Value ?? "";
            Quantity = nodeService.Attributes["Quantity"]?.Value ?? "";
            ServicePricingType = nodeService.Attributes["ServicePricingType"]?.Value ?? "";
            // The base price is applied to every guest category. For example, with a base price of
            // 50/55 and an additional amount of 20/22 for code "8", a "10" entry gets 50/55 and an
            // "8" entry gets 20/22.
            nodeService.FindChilds( "x:ServiceDetails/x:GuestCounts/x:GuestCount" , xmlnsManager, node =>
            {   
                var guestPrice = new MResaServiceGuestPrice() {
                    AgeQualifyingCode = node.Attributes["AgeQualifyingCode"]?.Value ?? "",
                    Count = node.Attributes["Count"]?.Value ?? "",
                    AmountBeforeTax = 0,
                    AmountAfterTax = 0
                };

                if (nodeService.SelectSingleNode("x:Price/x:Base", xmlnsManager) != null)
                {
                    // A missing Base attribute gives 0 through the ?? fallback.
                    guestPrice.AmountBeforeTax = nodeService.SelectSingleNode("x:Price/x:Base/@AmountBeforeTax", xmlnsManager)?.InnerText.StrToDoubleDef(0) ?? 0; 
                    guestPrice.AmountAfterTax = nodeService.SelectSingleNode("x:Price/x:Base/@AmountAfterTax", xmlnsManager)?.InnerText.StrToDoubleDef(0) ?? 0; 
                }
                // The age code is compared as text, outside the XPath.
                var nodeAddGuestAmount = nodeService.SelectNodes("x:Price/x:AdditionalGuestAmounts/x:AdditionalGuestAmount", xmlnsManager).Cast<XmlNode>().FirstOrDefault(x => x.Attributes["AgeQualifyingCode"]?.Value == guestPrice.AgeQualifyingCode);
                // When a match exists, it overrides both base amounts. An Amount attribute missing
                // from the match sets that amount to 0 rather than keeping the base value.
                if( nodeAddGuestAmount != null)
                {
                    guestPrice.AmountBeforeTax = nodeAddGuestAmount.SelectSingleNode("x:Amount/@AmountBeforeTax", xmlnsManager)?.InnerText.StrToDoubleDef(0) ?? 0; 	
                    guestPrice.AmountAfterTax = nodeAddGuestAmount.SelectSingleNode("x:Amount/@AmountAfterTax", xmlnsManager)?.InnerText.StrToDoubleDef(0) ?? 0; 
                }

                // With no GuestCount elements, GuestPrices stays empty and the price nodes are
                // never read.
                this.GuestPrices.Add(guestPrice);
            } );

		    var nodeTimeSpan = nodeService.SelectSingleNode("x:ServiceDetails/x:TimeSpan", xmlnsManager);
		    // Only the TimeSpan Start is read, with DateTime.MinValue passed as the fallback.
		    this.Start = (nodeTimeSpan?.Attributes["Start"]?.Value ?? "").StrToDateTimeDef(DateTime.MinValue);
		    // End mirrors Start, so the service covers a single date.
		    this.End = this.Start;

		    var desc = "";

            
	  	    // Each comment text gets a trailing CRLF. Two comments "A" and "B" give "A\r\nB\r\n",
	  	    // and no comments give "".
	  	    nodeService.FindChilds( "x:ServiceDetails/x:Comments/x:Comment/x:Text" , xmlnsManager, node =>
            {   
	  				desc = desc + (node.InnerText + "\r\n");
		    } );

		    this.Comment = desc;
	    }
    }
    
}
