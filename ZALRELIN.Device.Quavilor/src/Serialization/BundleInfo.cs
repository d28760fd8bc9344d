/*
 * String-only description of one saved bundle: folder path, model name, a user-entered name and
 * the saved time, all kept as text.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System.Reflection;

    [Obfuscation]
    internal class BundleInfo
    {
        public string FolderPath { get; set; }

        public string ModelName { get; set; }

        public string UserInputName { get; set; }

        public string SavedTime { get; set; }
    }
}
