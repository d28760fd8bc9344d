namespace ZALRELIN.Device
{
    public interface IAttachmentList : IMobileList<IAttachment>
    {
        IAttachment Add(string title, string fileName, string mimeType, MediaType mediaType);
    }
}
