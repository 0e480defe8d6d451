/*
 * Builds text identifiers for messages, conversations, echo tokens and named objects by joining
 * the current UTC Unix timestamp with a random eight-digit number, each with its own prefix or
 * layout.
 */
using SytaTro;
using System;
namespace MelviTor.SytaTro
{
    public static class ReservitHelper
    {
        // One generator for every identifier, so calls within the same tick still give different
        // numbers.
        private static readonly Random random = new Random();

        public static string GenerateNamedId(string name)
        {
            // Random.Next excludes its upper bound, so the suffix lies between 10000000 and
            // 99999998 and always has eight digits; name RES gives RES-<timestamp>-12345678.
            return string.Format("{0}-{1}-{2}", name, TimeStamp.UnixTimeStampUTC(), random.Next(10000000, 99999999));
        }
        public static string GenerateMessageId()
        {
            return string.Format("MID-{0}-1-{1}", TimeStamp.UnixTimeStampUTC(), random.Next(10000000, 99999999));
        }

        public static string GenerateConversationId()
        {
            return string.Format("CID-{0}-1-{1}", TimeStamp.UnixTimeStampUTC(), random.Next(10000000, 99999999));
        }

        public static string GenerateEchoToken()
        {
            return string.Format("RIT{0}{1}", TimeStamp.UnixTimeStampUTC(), random.Next(10000000, 99999999));
        }

        public static string GenerateUniqueID()
        {
            return string.Format("{0}{1}", TimeStamp.UnixTimeStampUTC(), random.Next(10000000, 99999999));
        }
    }   
}
