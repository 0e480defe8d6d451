using MelviTor.Synxis.Models;
using System.CodeDom.Compiler;

namespace MelviTor.Synxis.Templates
{
    /// <summary>
    /// Class to produce the template output
    /// </summary>
    
    [GeneratedCode("RazorTemplatePreprocessor", "2.6.0.0")]
    public class TplSoap : TplSoapBase
    {
        public MSoapEnvelope Model { get; set; }

        public override void Execute()
        {
            WriteLiteral("<?xml version=\"1.0\" encoding=\"UTF-8\" ?>\n\n<soap:Envelope");
            
            WriteLiteral(" xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"");
            
            WriteLiteral(" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"");
            
            WriteLiteral("\nxmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"");
            
            WriteLiteral(">\n    <soap:Header>\n        <HTNGHeader");
            
            WriteLiteral(" xmlns=\"http://htng.org/1.1/Header/\"");
            
            WriteLiteral(">\n            <From>\n                <systemId>SynxisCrs</systemId>\n    " +
"            <Credential>\n                    <userName>");
            
            Write(Model.UserName);
            
            WriteLiteral("</userName>\n                    <password>");
            
            Write(Model.Password);
            
            WriteLiteral("</password>\n                </Credential>\n            </From>\n         " +
"   <To>\n                <systemId>Pms</systemId>\n            </To>\n        " +
"    <timeStamp>");
            
            Write(Model.TimeStamp.ToString("yyyy-MM-ddTHH:mm:ssZ"));
            
            WriteLiteral("</timeStamp>\n            <echoToken>");
            
            Write(Model.EchoToken);
            
            WriteLiteral("</echoToken>\n            <transactionId>14901</transactionId>\n         " +
"   <action>Request</action>\n        </HTNGHeader>\n    </soap:Header>\n   " +
" <soap:Body>\n        <content />\n    </soap:Body>\n</soap:Envelope>\n\n");
        }
    }
}
