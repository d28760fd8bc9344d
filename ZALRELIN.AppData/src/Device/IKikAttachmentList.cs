namespace ZALRELIN.Device
{
    public interface IKikAttachmentList : IAttachmentList
    {
    }
}
