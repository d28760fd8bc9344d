namespace TunesGo.DeviceRes.Files
{
    /// <summary>
    /// Unknown is the default zero value for list items that have not been classified yet.
    /// </summary>
    public enum FileItemType           //File ListView type
    {
        Unknown,                             //Unknown
        File,                                //File
        Folder,                              //Folder
        ShortCut                             //ShortCut
    }
}
