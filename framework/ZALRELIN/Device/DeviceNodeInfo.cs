namespace ZALRELIN.Device
{
    /// <summary>
    /// The USB node a device is attached through.
    /// </summary>
    public class DeviceNodeInfo
    {
        public int VID { get; set; }

        public string WpdName { get; set; }
    }
}
