namespace ZALRELIN.Device.Backup.Archive
{
    internal static class ArchiveCapacitabilities
    {
        /// <summary>What the media managers of an archive do: their media are files in folders of its file system.</summary>
        public const MediaCapacitability Media = MediaCapacitability.Read | MediaCapacitability.Write | MediaCapacitability.Delete
            | MediaCapacitability.Create | MediaCapacitability.Rename | MediaCapacitability.ExportToPc | MediaCapacitability.ExportToDevice
            | MediaCapacitability.Backup | MediaCapacitability.Folder | MediaCapacitability.Category | MediaCapacitability.BasedFilesystem
            | MediaCapacitability.Transfer;
    }
}
