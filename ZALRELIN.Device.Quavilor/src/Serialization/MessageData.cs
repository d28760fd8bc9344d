/*
 * Top-level message container holding an MMSList and an SMSList. Building one makes sure the
 * transfer cache directory exists, since MMSAttachData later writes attachments under it.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.IO;
    using System.Reflection;
    using ZALRELIN.Configuration;

    [Obfuscation]
    internal class MessageData
    {
        public MessageData()
        {
            DirectoryInfo info = new DirectoryInfo(BaseConfig.Instance.WorkingDirectory.TransferCachePath);
            if (!info.Exists)
            {
                info.Create();
            }
        }

        public MMSList MMSList { get; set; }

        public SMSList SMSList { get; set; }
    }
}
