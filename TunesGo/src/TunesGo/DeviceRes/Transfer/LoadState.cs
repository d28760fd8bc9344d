using System;

namespace TunesGo.DeviceRes.Transfer
{
    /// <summary>What loading a phone's media library reported in its error code: its media database or its playlist database could not be read.</summary>
    [Flags]
    public enum LoadState
    {
        NoError = 0,
        DBError = 0x1,
        CDBError = 0x2,
    }
}
