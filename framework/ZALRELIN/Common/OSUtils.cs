using System;

namespace ZALRELIN.Common
{
    public static class OSUtils
    {
        public static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        public static bool IsVistaOrUp
        {
            get { return IsWindows && Environment.OSVersion.Version.Major >= 6; }
        }

        public static Version OSVersion
        {
            get { return Environment.OSVersion.Version; }
        }

        /// <summary>32 or 64.</summary>
        public static int OSBits
        {
            get { return Environment.Is64BitOperatingSystem ? 64 : 32; }
        }
    }
}
