namespace ZALRELIN.Device
{
    public interface IAttachment : IFileMedia, IThumbnailMedia, IObjectIdKeyDataItem
    {
    }
}
