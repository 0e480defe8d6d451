namespace MelviTor.Synxis.Templates {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "2.6.0.0")]
    public class TplHotelInvCountNotifRQ : TplHotelInvCountNotifRQBase {
        public MelviTor.Synxis.Models.MHotelInvCountNotifRQ Model {
            get;
            set;
        }
        public override void Execute() {
            WriteLiteral("<OTA_HotelInvCountNotifRQ");
            WriteAttribute("EchoToken", " EchoToken=\"", "\"", new System.Tuple<string, object, bool>[] {
                System.Tuple.Create<string, object, bool>("", Model.EchoToken, false)});
            WriteLiteral(@"
                          PrimaryLangID=""fra""");
            WriteAttribute("TimeStamp", "\n                          TimeStamp=\"", "\"", new System.Tuple<string, object, bool>[] {
                System.Tuple.Create<string, object, bool>("", Model.TimeStamp.ToString("yyyy-MM-ddTHH:mm:sssZ"), false)});
            WriteLiteral(@"
                          Target=""Production""");
            WriteLiteral(@"
                          Version=""4""");
            WriteLiteral(@"
                          xmlns=""http://www.opentravel.org/OTA/2003/05""");
            WriteLiteral(@"
                          xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance""");
            WriteLiteral(">\n    <Inventories");
            WriteAttribute("HotelCode", " HotelCode=\"", "\"", new System.Tuple<string, object, bool>[] {
                System.Tuple.Create<string, object, bool>("", Model.HotelCode, false)});
            WriteLiteral(">\n");

            if (Model.Inventories != null) {
                foreach (MelviTor.Synxis.Models.MInventory inventory in Model.Inventories) {
                    WriteLiteral("                <Inventory>\n                    " +
                        "<StatusApplicationControl");
                    WriteAttribute("Start", " Start=\"", "\"", new System.Tuple<string, object, bool>[] {
                        System.Tuple.Create<string, object, bool>("", inventory.Start.ToString("yyyy-MM-dd"), false)});
                    WriteAttribute("End", "\n                                              " +
                        "End=\"", "\"", new System.Tuple<string, object, bool>[] {
                        System.Tuple.Create<string, object, bool>("", inventory.End.ToString("yyyy-MM-dd"), false)});
                    WriteAttribute("InvTypeCode", "\n                                              " +
                        "InvTypeCode=\"", "\"", new System.Tuple<string, object, bool>[] {
                        System.Tuple.Create<string, object, bool>("", inventory.InvCode, false)});
                    WriteLiteral(" />\n                    <InvCounts>\n                        <Inv" +
                        "Count");
                    WriteAttribute("CountType", " CountType=\"", "\"", new System.Tuple<string, object, bool>[] {
                        System.Tuple.Create<string, object, bool>("", inventory.CountType, false)});
                    WriteAttribute("Count", " Count=\"", "\"", new System.Tuple<string, object, bool>[] {
                        System.Tuple.Create<string, object, bool>("", inventory.Count, false)});
                    WriteLiteral(" />\n                    </InvCounts>\n                </Inventory>" +
                        "\n");
                }
            }

            WriteLiteral(@"
    </Inventories>
</OTA_HotelInvCountNotifRQ>
");
        }
    }
}
