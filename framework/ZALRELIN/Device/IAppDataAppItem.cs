namespace ZALRELIN.Device
{
    /// <summary>
    /// An app whose data folders can be read and written.
    /// </summary>
    public interface IAppDataAppItem : IDeviceAppItem
    {
        IAppDataItemList Appdatas { get; }

        bool HasAppdatas { get; }

        IAsyncTask ClearAppdata(SyncCompletedHandler completed);
    }
}
