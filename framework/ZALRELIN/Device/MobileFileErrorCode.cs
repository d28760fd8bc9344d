namespace ZALRELIN.Device
{
    /// <summary>
    /// Why a file operation on a device failed, numbered as the POSIX errno values.
    /// </summary>
    public enum MobileFileErrorCode
    {
        EBusy = 16,
        EExist = 17,
    }
}
