namespace ZALRELIN.Device
{
    public interface IBookmark : IRenamableTitledObject, IDataItem, IRecoveryDataItem, IMobileItemSync
    {
        int Id { get; }
        BookmarkType Type { get; }
        BookmarkKind Kind { get; }
    }
}
