using System.Xml.Serialization;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.Quavilor
{
    /// <summary>
    /// Shared data for media folders; Attributes is not written when saved as XML.
    /// </summary>
    internal class BaseFolderRecord : DataRecord
    {
        /// <summary>
        /// Title of the folder.
        /// </summary>
        public string Title;
        /// <summary>
        /// Folder category.
        /// </summary>
        public MediaFolderCategory Category;
        /// <summary>
        /// Folder attributes.
        /// </summary>
        [XmlIgnore]
        public MediaAttributes Attributes;
    }

    /// <summary>
    /// Data object for all media folders.
    /// </summary>
    internal class MediaFolderRecord : BaseFolderRecord
    {
        /// <summary>
        /// Id.
        /// </summary>
        public long Id;
        /// <summary>
        /// Path of the folder.
        /// </summary>
        public string Path;
    }
}
