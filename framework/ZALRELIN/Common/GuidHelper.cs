using System;

namespace ZALRELIN.Common
{
    public static class GuidHelper
    {
        /// <summary>The upper-case 8-4-4-4-12 form Apple's databases store.</summary>
        public static string ToUUIDString(Guid guid)
        {
            return guid.ToString("D").ToUpperInvariant();
        }
    }
}
