namespace ZALRELIN.Device
{
    public interface IPlaylistItem : IObjectIdKeyDataItem, IMobileItemSync
    {
        object MediaId { get; }

        int Order { get; set; }

        IPlayableMedia Media { get; }
    }
}
