namespace ZALRELIN.Device
{
    public interface IWhatsappAttachmentList : IAttachmentList
    {
    }
}
