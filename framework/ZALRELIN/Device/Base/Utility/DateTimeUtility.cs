using System;

namespace ZALRELIN.Device.Base.Utility
{
    /// <summary>
    /// Records keep times in UTC; items show them in local time. A time of unspecified kind is
    /// taken to be in the zone the method converts from. MinValue and MaxValue stay as they are.
    /// </summary>
    public static class DateTimeUtility
    {
        public static DateTime LocalToUtc(DateTime time)
        {
            if (time == DateTime.MinValue || time == DateTime.MaxValue)
            {
                return time;
            }
            return DateTime.SpecifyKind(time, time.Kind == DateTimeKind.Utc ? DateTimeKind.Utc : DateTimeKind.Local).ToUniversalTime();
        }

        public static DateTime UtcToLocal(this DateTime time)
        {
            if (time == DateTime.MinValue || time == DateTime.MaxValue)
            {
                return time;
            }
            return DateTime.SpecifyKind(time, time.Kind == DateTimeKind.Local ? DateTimeKind.Local : DateTimeKind.Utc).ToLocalTime();
        }
    }
}
