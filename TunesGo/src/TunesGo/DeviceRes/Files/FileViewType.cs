namespace TunesGo.DeviceRes.Files
{
    /// <summary>
    /// Search marks the list as showing search results rather than a folder.
    /// </summary>
    public enum FileViewType                 //ListView File type
    {
        Normal,                              //Normal
        Search                               //Search
    }
}
