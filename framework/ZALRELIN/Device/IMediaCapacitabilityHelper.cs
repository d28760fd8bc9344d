using System;
using System.IO;

namespace ZALRELIN.Device
{
    public static class IMediaCapacitabilityHelper
    {
        /// <summary>
        /// Whether the manager takes files of this name's extension; "*" takes any.
        /// </summary>
        public static bool IsSupportFile(this IMediaCapacitability manager, string fileName)
        {
            string[] extensions = manager.SupportFileExtensions;
            if (extensions == null)
            {
                return false;
            }
            string extension = Path.GetExtension(fileName).TrimStart('.');
            return Array.Exists(extensions, item => item == "*" || string.Equals(item, extension, StringComparison.OrdinalIgnoreCase));
        }
    }
}
