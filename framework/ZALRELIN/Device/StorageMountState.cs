namespace ZALRELIN.Device
{
    public enum StorageMountState
    {
        Unknown = 0,
        DonotNeed,
    }
}
