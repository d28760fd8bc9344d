using System;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>Times as the phone's databases keep them: seconds (or, newer, nanoseconds) since 2001-01-01 UTC.</summary>
    internal static class BackupTime
    {
        private static readonly DateTime Epoch2001 = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static DateTime From2001(double value)
        {
            if (value > 1e12)
            {
                value /= 1e9;
            }
            return Epoch2001.AddSeconds(value).ToLocalTime();
        }
    }
}
