namespace MelviTor.Synxis.Templates {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "2.6.0.0")]
    public class TplHotelGetMsgRQ : TplHotelGetMsgRQBase {
        public MelviTor.Synxis.Models.MHotelGetMsgRQ Model {
            get;
            set;
        }
        public override void Execute() {
            WriteLiteral(@"<OTA_HotelGetMsgRQ
    xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance""
    xmlns:xsd=""http://www.w3.org/2001/XMLSchema""
    TimeStamp=""");
            Write(Model.TimeStamp.ToString("yyyy-MM-ddTHH:mm:sssZ"));
            WriteLiteral(@"""
    Version=""4""
    xmlns=""http://www.opentravel.org/OTA/2003/05"">
    <Messages>
        <Message");
            WriteAttribute("HotelCode", " HotelCode=\"", "\"", new System.Tuple<string, object, bool>[] {
                System.Tuple.Create<string, object, bool>("", Model.HotelCode, false)});
            WriteLiteral(@"
                 MessageType=""All""");
            WriteLiteral(" />\n    </Messages>\n</OTA_HotelGetMsgRQ>");
        }
    }
}
