namespace ZALRELIN.Device
{
    /// <summary>
    /// One storage area of a device, in bytes.
    /// </summary>
    public interface IStorageSpaceInfo
    {
        string Name { get; }

        string RootPath { get; }

        StoreMedium StoreMedium { get; }

        StorageMountState MountState { get; }

        bool CanWrite { get; }

        long Total { get; }

        long Available { get; }

        long Used { get; }
    }
}
