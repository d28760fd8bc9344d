namespace ZALRELIN.Device
{
    public interface IBrowserHistory : IRenamableTitledObject, IDataItem, IRecoveryDataItem, IIntIdKeyDataItem, IMobileItemSync, IThumbnailMedia
    {
        string Url { get; }
    }
}
