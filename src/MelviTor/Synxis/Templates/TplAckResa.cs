using MelviTor.Synxis.Models;

namespace MelviTor.Synxis.Templates
{
    [System.CodeDom.Compiler.GeneratedCode("RazorTemplatePreprocessor", "2.6.0.0")]
    public class TplAckResa : TplAckResaBase
    {
        public MHotelResNotifRQ Model { get; set; }

        public override void Execute()
        {
#line 1 "TplAckResa.cshtml"
WriteLiteral("<OTA_HotelResNotifRQ\n    TimeStamp=\"");

#line 3 "TplAckResa.cshtml"
            Write(Model.TimeStamp.ToString("yyyy-MM-ddTHH:mm:sssZ"));

#line default
#line hidden
            WriteLiteral("\"\n    Version=\"4\"\n    xmlns=\"http://www.opentravel.org/OTA/2003/05\"\n    xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">\n    <HotelReservations>\n        <HotelReservation>\n            <UniqueID");

            WriteAttribute("Type", " Type=\"", "\"", new System.Tuple<string, object, bool>[]{System.Tuple.Create<string, object, bool>("", Model.ResIDType, false)});
            WriteAttribute("ID", " ID=\"", "\"", new System.Tuple<string, object, bool>[]{System.Tuple.Create<string, object, bool>("", Model.UniqueID, false)});

#line 8 "TplAckResa.cshtml"
WriteLiteral(" ID_Context=\"CrsConfirmNumber\"");

#line default
#line hidden
            WriteLiteral(" />\n            <ResGlobalInfo>\n                <HotelReservationIDs>\n                    <HotelReservationID\n                        ResID_Type=\"14\"\n                        ResID_Value=\"");

#line 12 "TplAckResa.cshtml"
                                Write(Model.ResIDValue);

#line default
#line hidden
            WriteLiteral("\"\n                        ResID_Source=\"Pms\"\n                        ResID_SourceContext=\"PmsConfirmNumber\" />\n                </HotelReservationIDs>\n            </ResGlobalInfo>\n        </HotelReservation> \n    </HotelReservations>\n</OTA_HotelResNotifRQ>");

        }
    }
}
