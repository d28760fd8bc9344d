namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>The attachments of a message, kept in its folder Attachments/&lt;message id&gt;.</summary>
    internal class AttachmentList : DataItemList<Attachment, IAttachment>, IAttachmentList
    {
        private readonly SmsItem message;

        public AttachmentList(SmsItem message)
        {
            this.message = message;
        }

        public IAttachment Add(string title, string fileName, string mimeType, MediaType mediaType)
        {
            string folder = "Attachments/" + this.message.Id;
            string name = ArchiveFiles.FreeName(this.message.Device.GetDataFile(folder), System.IO.Path.GetFileName(fileName));
            Attachment attachment = this.Create(new AttachmentRecord
            {
                Id = this.Count + 1,
                Title = title,
                FileName = name,
                Path = folder + "/" + name,
                MimeType = mimeType,
                MediaType = mediaType,
            });
            this.Add(attachment);
            return attachment;
        }

        internal Attachment Create(AttachmentRecord record)
        {
            return new Attachment(this.message.Device, record);
        }
    }
}
