namespace MelviTor.Synxis.Templates {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "2.6.0.0")]
    public class TplHotelRateAmountNotifRQ : TplHotelRateAmountNotifRQBase {
        public MelviTor.Synxis.Models.MHotelRateAmountNotifRQ Model {
            get;
            set;
        }
        public override void Execute() {
            WriteLiteral("    <OTA_HotelRateAmountNotifRQ");
            WriteAttribute("EchoToken", " EchoToken=\"", "\"", new System.Tuple<string, object, bool>[] {
                System.Tuple.Create<string, object, bool>("", Model.EchoToken, false)});
            WriteLiteral(@"
                                PrimaryLangID=""fra""");
            WriteLiteral(@"
                                Target=""Production""");
            WriteAttribute("TimeStamp", "\n                                TimeStamp=\"", "\"", new System.Tuple<string, object, bool>[] {
                System.Tuple.Create<string, object, bool>("", Model.TimeStamp.ToString("yyyy-MM-ddTHH:mm:sssZ"), false)});
            WriteLiteral(@"
                                Version=""1.0""");
            WriteLiteral(">\n        <UniqueID");
            WriteLiteral(" Type=\"16\"");
            WriteLiteral(" ID=\"123456\"");
            WriteAttribute("Instance", " Instance=\"", "\"", new System.Tuple<string, object, bool>[] {
                System.Tuple.Create<string, object, bool>("", Model.TypeLoad.ToString(), false)});
            WriteLiteral(" />\n        <RateAmountMessages");
            WriteAttribute("HotelCode", " HotelCode=\"", "\"", new System.Tuple<string, object, bool>[] {
                System.Tuple.Create<string, object, bool>("", Model.HotelCode, false)});
            WriteLiteral(">\n");

            foreach(MelviTor.Synxis.Models.MRateAmountMessage rateAmountMessage in Model.RateAmountMessages) {
                foreach(MelviTor.Synxis.Models.MRateAmountMessageRate rateDay in rateAmountMessage.Rates) {
                    WriteLiteral("                    <RateAmountMessage>\n                        " +
                        "<StatusApplicationControl");
                    WriteAttribute("InvTypeCode", " InvTypeCode=\"", "\"", new System.Tuple<string, object, bool>[] {
                        System.Tuple.Create<string, object, bool>("", rateAmountMessage.InvTypeCode, false)});
                    WriteAttribute("RatePlanCode", "\n                                                  " +
                        "RatePlanCode=\"", "\"", new System.Tuple<string, object, bool>[] {
                        System.Tuple.Create<string, object, bool>("", rateAmountMessage.RateCode, false)});
                    WriteAttribute("Mon", "\n                                                  " +
                        "Mon=\"", "\"", new System.Tuple<string, object, bool>[] {
                        System.Tuple.Create<string, object, bool>("", rateDay.Mon ? "true" : "false", false)});
                    WriteAttribute("Tue", "\n                                                  " +
                        "Tue=\"", "\"", new System.Tuple<string, object, bool>[] {
                        System.Tuple.Create<string, object, bool>("", rateDay.Tue ? "true" : "false", false)});
                    WriteAttribute("Weds", "\n                                                  " +
                        "Weds=\"", "\"", new System.Tuple<string, object, bool>[] {
                        System.Tuple.Create<string, object, bool>("", rateDay.Weds ? "true" : "false", false)});
                    WriteAttribute("Thur", "\n                                                  " +
                        "Thur=\"", "\"", new System.Tuple<string, object, bool>[] {
                        System.Tuple.Create<string, object, bool>("", rateDay.Thur ? "true" : "false", false)});
                    WriteAttribute("Fri", "\n                                                  " +
                        "Fri=\"", "\"", new System.Tuple<string, object, bool>[] {
                        System.Tuple.Create<string, object, bool>("", rateDay.Fri ? "true" : "false", false)});
                    WriteAttribute("Sat", "\n                                                  " +
                        "Sat=\"", "\"", new System.Tuple<string, object, bool>[] {
                        System.Tuple.Create<string, object, bool>("", rateDay.Sat ? "true" : "false", false)});
                    WriteAttribute("Sun", "\n                                                  " +
                        "Sun=\"", "\"", new System.Tuple<string, object, bool>[] {
                        System.Tuple.Create<string, object, bool>("", rateDay.Sun ? "true" : "false", false)});
                    WriteLiteral(" />\n                        <Rates>\n                            <Ra" +
                        "te");
                    WriteAttribute("Start", " Start=\"", "\"", new System.Tuple<string, object, bool>[] {
                        System.Tuple.Create<string, object, bool>("", rateDay.Start.ToString("yyyy-MM-dd"), false)});
                    WriteAttribute("End", "\n                                  End=\"", "\"", new System.Tuple<string, object, bool>[] {
                        System.Tuple.Create<string, object, bool>("", rateDay.End.ToString("yyyy-MM-dd"), false)});
                    WriteLiteral(@">
                                <BaseByGuestAmts>
");

                    foreach (MelviTor.Synxis.Models.MBaseByGuestAmt baseByGuestAmt in rateDay.BaseByGuestAmts) {
                        WriteLiteral("                                        <BaseByGuestAmt");
                        WriteAttribute("NumberOfGuests", " NumberOfGuests=\"", "\"", new System.Tuple<string, object, bool>[] {
                            System.Tuple.Create<string, object, bool>("", baseByGuestAmt.NumberOfGuests, false)});
                        WriteAttribute("AgeQualifyingCode", "\n                                                        " +
                            "AgeQualifyingCode=\"", "\"", new System.Tuple<string, object, bool>[] {
                            System.Tuple.Create<string, object, bool>("", baseByGuestAmt.AgeQualifyingCode, false)});
                        WriteAttribute("AmountAfterTax", "\n                                                        " +
                            "AmountAfterTax=\"", "\"", new System.Tuple<string, object, bool>[] {
                            System.Tuple.Create<string, object, bool>("", baseByGuestAmt.AmountAfterTaxFormated, false)});
                        WriteLiteral(" />\n");
                    }

                    WriteLiteral(@"                                </BaseByGuestAmts>
                            </Rate>
                        </Rates>

                    </RateAmountMessage>
");
                }
            }
            WriteLiteral("        </RateAmountMessages>\n\n    </OTA_HotelRateAmountNotifRQ>");
        }
    }
}
