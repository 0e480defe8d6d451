using SytaTro;
using System;
namespace MelviTor.SytaTro
{
    /// <summary>
    /// Identifier builders combining a Unix timestamp with an 8-digit random number.
    /// </summary>
    public static class ReservitHelper
    {
        public static string GenerateNamedId(string name)
        {
            // A new Random per call is time-seeded, so calls within the same tick can give the
            // same number; the timestamp alone does not separate them.
            Random r = new Random();
            // Example: name "RES" gives "RES-1700000000-12345678"; Next's upper bound is
            // exclusive, so the suffix is 10000000 to 99999998.
            return string.Format("{0}-{1}-{2}", name, TimeStamp.UnixTimeStampUTC(), r.Next(10000000, 99999999));
        }
        public static string GenerateMessageId()
        {
            Random r = new Random();
            return string.Format("MID-{0}-1-{1}", TimeStamp.UnixTimeStampUTC(), r.Next(10000000, 99999999));
        }

        public static string GenerateConversationId()
        {
            Random r = new Random();
            return string.Format("CID-{0}-1-{1}", TimeStamp.UnixTimeStampUTC(), r.Next(10000000, 99999999));
        }

        public static string GenerateEchoToken()
        {
            Random r = new Random();
            return string.Format("RIT{0}{1}", TimeStamp.UnixTimeStampUTC(), r.Next(10000000, 99999999));
        }

        public static string GenerateUniqueID()
        {
            Random r = new Random();
            return string.Format("{0}{1}", TimeStamp.UnixTimeStampUTC(), r.Next(10000000, 99999999));
        }
    }   
}
