namespace ZALRELIN.Tasks.Download
{
    /// <summary>
    /// What a download does when its file is already there.
    /// </summary>
    public enum DownloadFileExistBehavior
    {
        // A file whose download finished is kept; one left unfinished is downloaded again.
        ReplaceIfNotCompleted
    }
}
