namespace ZALRELIN.Device
{
    public interface IBaseFolder : IRenamableTitledObject, IObjectIdKeyDataItem, IRecoveryDataItem, IMobileItemSync
    {
        MediaFolderCategory Category { get; }

        MediaFolderKind Kind { get; }

        MediaAttributes Attributes { get; }
    }
}
