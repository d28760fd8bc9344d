namespace ZALRELIN.Device
{
    /// <summary>
    /// A folder an app keeps its data in.
    /// </summary>
    public interface IAppDataItem : IDataItem
    {
        string Directory { get; }

        string Path { get; }

        StoreMedium StoreMedium { get; }
    }
}
