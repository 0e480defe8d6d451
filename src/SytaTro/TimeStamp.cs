using System;

namespace SytaTro
{
    public static class TimeStamp
    {
        /// <summary>
        /// Whole seconds elapsed since 1970-01-01 00:00:00 UTC.
        /// </summary>
        public static long UnixTimeStampUTC()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }
}
