using System.Collections.Generic;

namespace ZALRELIN.Device
{
    public class DeviceInfoDictionary : Dictionary<string, object>, IDeviceInfoDictionary
    {
    }
}
