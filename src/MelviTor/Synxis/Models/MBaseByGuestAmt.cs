using log4net;
using SytaTro;
using System;
using System.Globalization;
using System.Xml;

namespace MelviTor.Synxis.Models
{
    /// <summary>
    /// Structure de base des montant du raw OTA
    /// </summary>
    public class MBaseByGuestAmt
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(MBaseByGuestAmt));

        /// <summary>
        /// Code du type age : 10, 8, ... OTA
        /// </summary>
        public string AgeQualifyingCode { get; set; }

        /// <summary>
        /// Nombre de gens avec cet âge à ce tarif
        /// </summary>
        public int NumberOfGuests { get; set; }

        /// <summary>
        /// Montant total obligatoire
        /// </summary>
        public double AmountAfterTax { get; set; }

        /// <summary>
        /// Montant converting to US format
        /// </summary>
        public string AmountAfterTaxFormated { get => AmountAfterTax.ToEnString(); }

        /// <summary>
        /// Code devise
        /// </summary>
        public string CurrencyCode { get; set; }

        /// <summary>
        /// Constructeur
        /// </summary>
        public MBaseByGuestAmt() { NumberOfGuests = 1; }

        public MBaseByGuestAmt(XmlElement nodeAmt) : this()
        {
            // Code Qualifing Age
            AgeQualifyingCode = nodeAmt.Attributes["AgeQualifyingCode"]?.Value ?? "10";

            // Nombre invités
            NumberOfGuests = (nodeAmt.Attributes["NumberOfGuests"]?.Value ?? "").StrToIntDef(1);

            // Montants
            var amt = nodeAmt.Attributes["AmountAfterTax"]?.Value ?? "";
            // AmountBeforeTax is used only when AmountAfterTax is missing or empty, and the
            // property is still called after tax.
            if (amt == "") { amt = nodeAmt.Attributes["AmountBeforeTax"]?.Value ?? ""; }
            try
            {
                // en-US parsing expects a dot for decimals, for example "125.50" reads as 125.5.
                AmountAfterTax = Convert.ToDouble(amt, new CultureInfo("en-US"));
            }
            catch (Exception e)
            {
                LogHelper.LogError(log, e);
                // An amount that cannot be parsed, including an empty one, is logged and becomes
                // 0.
                AmountAfterTax = 0.00;
            }
            CurrencyCode = nodeAmt.Attributes["CurrencyCode"]?.Value ?? "";
        }
    }
}
