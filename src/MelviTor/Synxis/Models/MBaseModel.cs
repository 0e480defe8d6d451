using System;
using SytaTro;
using MelviTor.SytaTro;

namespace MelviTor.Synxis.Models
{
    /// <summary>
    /// Theoritically provide all informations for other class
    /// </summary>
    public class MBaseModel
    {
        public string EchoToken { get; set; }
        public DateTime TimeStamp { get; set; }
        public string HotelCode { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public MBaseModel()
        {
            // Every model is stamped with the configured hotel and the local time, and the parsing
            // constructors override these.
            HotelCode = LinkITConfig.Instance.EbXML.ToPartyid;
            TimeStamp = DateTime.Now;
            EchoToken = ReservitHelper.GenerateEchoToken();
        }
    }
}
