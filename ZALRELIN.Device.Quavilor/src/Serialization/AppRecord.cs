/*
 * Field-only per-package record extending MediaRecord. It holds a package name, a system flag, a
 * permission map, a display name, icon bytes and an icon URL, version text and code, and cache,
 * data and memory sizes.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    [Obfuscation]
    internal class AppRecord : MediaRecord
    {
        public bool IsSystem;
        public string PackageName;
        public Dictionary<string, string> Permissions;
        public long trackid;

        public int Id;

        public string DisplayName;

        public byte[] IconData;

        public string Version;

        public int VersionCode;

        public long CacheSize;

        public long DataSize;

        public long Memory;

        public string iconurl;
    }
}
