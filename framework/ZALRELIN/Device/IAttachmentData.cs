namespace ZALRELIN.Device
{
    public interface IAttachmentData
    {
    }
}
