namespace ZALRELIN.Device
{
    public interface IWhatsappAttachment : IAttachment
    {
    }
}
