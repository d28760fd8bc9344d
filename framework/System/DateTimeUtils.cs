namespace System
{
    /// <summary>
    /// Epoch conversions. Times read from an epoch value come back as local time unless a kind is
    /// given; times written are taken as local unless their Kind says UTC.
    /// </summary>
    public static class DateTimeUtils
    {
        private static readonly DateTime Epoch1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly DateTime Epoch2001 = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>Seconds since 1970-01-01 UTC, as local time.</summary>
        public static DateTime DateTimeFrom1970(double seconds)
        {
            return Epoch1970.AddSeconds(seconds).ToLocalTime();
        }

        /// <summary>Milliseconds since 1970-01-01 UTC, as local time.</summary>
        public static DateTime DateTimeFrom1970M(long milliseconds)
        {
            return Epoch1970.AddMilliseconds(milliseconds).ToLocalTime();
        }

        /// <summary>Seconds since 1970-01-01 UTC, as the given kind.</summary>
        public static DateTime DateTimeFromEpoch(long seconds, DateTimeKind kind)
        {
            DateTime utc = Epoch1970.AddSeconds(seconds);
            return kind == DateTimeKind.Utc ? utc : DateTime.SpecifyKind(utc.ToLocalTime(), kind);
        }

        public static double ToEpoch1970(DateTime time)
        {
            return (time.ToUniversalTime() - Epoch1970).TotalSeconds;
        }

        /// <summary>Seconds since 2001-01-01 UTC, the reference date of Apple's databases.</summary>
        public static double ToEpoch2001(DateTime time)
        {
            return (time.ToUniversalTime() - Epoch2001).TotalSeconds;
        }
    }
}
