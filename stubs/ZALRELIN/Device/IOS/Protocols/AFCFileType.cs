// Stand-in for AFC: the kinds of entry a listing asks for.
using System;

namespace ZALRELIN.Device.IOS.Protocols
{
    [Flags]
    public enum AFCFileType
    {
        File = 1,
        Directory = 2,
    }
}
