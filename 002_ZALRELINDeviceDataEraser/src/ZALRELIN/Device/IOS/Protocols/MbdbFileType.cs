using System;

namespace ZALRELIN.Device.IOS.Protocols
{
    /// <summary>The kind of a backup manifest entry; the values are Manifest.db's flags.</summary>
    [Flags]
    public enum MbdbFileType
    {
        File = 1,
        Directory = 2,
        Dir = Directory,
        Symlink = 4,
    }
}
