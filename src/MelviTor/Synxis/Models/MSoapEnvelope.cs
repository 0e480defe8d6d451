/*
 * Supplies TplSoap's HTNG header values: credentials read from configuration at construction, plus
 * the inherited timestamp and echo token.
 */
using SytaTro;
using System.Web;

namespace MelviTor.Synxis.Models
{
    public class MSoapEnvelope : MBaseModel
    {
        public string UserName { get; set; }
        public string Password { get; set; }

        public HtmlString Content { get; set; }

        public MSoapEnvelope() : base() {

            UserName = LinkITConfig.Instance.EbXML.Reservit_Login;
            Password = LinkITConfig.Instance.EbXML.Reservit_Password;
        }
    }
}
