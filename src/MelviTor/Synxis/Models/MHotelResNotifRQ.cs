/*
 * Carries one reservation acknowledgement's ids; AckResa fills UniqueID, ResIDValue and ResIDType
 * before TplAckResa renders them.
 */
using SytaTro;
using MelviTor.SytaTro;

namespace MelviTor.Synxis.Models
{
    /// <summary>
    /// Indique un HotelResNotifRQ
    /// </summary>
    public class MHotelResNotifRQ : MBaseModel
    {
        public string UniqueID { get; set; }
        public string ResIDType { get; set; }
        public string ResIDValue { get; set; }
        public string ResIDSource { get; set; }
        public string ResIDSourceContext { get; set; }

        public MHotelResNotifRQ() : base() { }
    }
}
