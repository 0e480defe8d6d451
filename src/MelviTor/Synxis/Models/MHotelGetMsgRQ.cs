/*
 * Retrieval request carrying only the inherited echo token, timestamp and hotel code.
 */
namespace MelviTor.Synxis.Models
{
    public class MHotelGetMsgRQ : MBaseModel
    {
        public MHotelGetMsgRQ() { }
    }

}
