using System;

namespace ZALRELIN.Device
{
    public interface ITimeObject
    {
        DateTime AddedTime { get; }
        DateTime ModifiedTime { get; }
    }
}
