namespace TunesGo.ToolBox.BackupAndRestore
{
    /// <summary>
    /// Contract between backup and restore pages and their scanners. PrepareFinished is called once
    /// scanning ends.
    /// </summary>
    public interface BackupRestoreInterface
    {
        /// <summary>
        /// Files need to be backed up
        /// </summary>
        int SelectedToltalCount
        {
            set;
            get;
        }
        /// <summary>
        /// Calculate the total backup files and Size
        /// </summary>
        void CalculateTotalSize();

        /// <summary>
        /// Scanning complete
        /// </summary>
        void PrepareFinished();
    }
}
