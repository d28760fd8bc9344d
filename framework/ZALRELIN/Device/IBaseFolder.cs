using ZALRELIN.Device.Base;

namespace ZALRELIN.Device
{
    public interface IBaseFolder : IRenamableTitledObject, IObjectIdKeyDataItem, IMobileItemSync
    {
        MediaFolderCategory Category { get; }

        MediaFolderKind Kind { get; }

        MediaAttributes Attributes { get; }
    }
}
