using System.IO;

namespace ZALRELIN.Device
{
    public static class IFileConsumerHelper
    {
        public static Stream Create(this IFileConsumer storage)
        {
            return storage.Create(FileOptions.None);
        }
    }
}
