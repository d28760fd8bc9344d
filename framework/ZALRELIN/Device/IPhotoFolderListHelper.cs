namespace ZALRELIN.Device
{
    public static class IPhotoFolderListHelper
    {
        /// <summary>
        /// The folder holding the whole photo library, or null when the device has none.
        /// </summary>
        public static IPhotoFolder GetLibraryFolder(this IPhotoFolderList folders)
        {
            foreach (IPhotoFolder folder in folders)
            {
                if (folder.Category == MediaFolderCategory.Library)
                {
                    return folder;
                }
            }
            return null;
        }
    }
}
