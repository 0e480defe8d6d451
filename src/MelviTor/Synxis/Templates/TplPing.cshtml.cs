namespace MelviTor.Synxis.Templates
{
    using System;
    using System.IO;
    using MelviTor.Synxis.Models;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "2.6.0.0")]
    public class TplPing : TplPingBase
    {
        public MPingRQ Model { get; set; }

        public override void Execute()
        {
            WriteLiteral("<OTA_PingRS");
            WriteAttribute("TimeStamp", " TimeStamp=\"", "\"", new[] { Tuple.Create("", (object)Model.TimeStamp.ToString("yyyy-MM-ddTHH:mm:sssZ"), false) });
            WriteLiteral(" Version=\"1.0\"");
            WriteLiteral(">\n    <Success/>\n</OTA_PingRS>");
        }

        public TplPing()
        {
        }
    }
}
