using System;

namespace ZALRELIN.Device.IOS.Protocols
{
    /// <summary>
    /// The kind of an entry in an iOS backup's manifest, as Manifest.db's flags column holds it.
    /// </summary>
    [Flags]
    public enum MbdbFileType
    {
        File = 1,
        Directory = 2,
        Dir = Directory,
        Symlink = 4
    }
}
