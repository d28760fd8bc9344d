using System.Collections.Generic;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Platform specific device values by name.
    /// </summary>
    public interface IDeviceInfoDictionary : IEnumerable<KeyValuePair<string, object>>
    {
    }
}
