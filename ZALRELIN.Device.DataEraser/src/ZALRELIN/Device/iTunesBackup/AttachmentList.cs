using System;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>The attachments of a message of the backup.</summary>
    internal class AttachmentList : DataItemList<Attachment, IAttachment>, IAttachmentList
    {
        /// <summary>A backup is not written attachment by attachment.</summary>
        public IAttachment Add(string title, string fileName, string mimeType, MediaType mediaType)
        {
            throw new NotSupportedException();
        }
    }
}
