namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>The list that writes an item of an archive to its file.</summary>
    internal interface IArchiveStore
    {
        /// <summary>Writes the item's record to the file, or takes it out when the item is deleted.</summary>
        bool SaveItem(IDataItem item);
    }
}
