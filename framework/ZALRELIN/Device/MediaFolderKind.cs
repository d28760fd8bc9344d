namespace ZALRELIN.Device
{
    /// <summary>
    /// How a folder or playlist is kept; the smart kind has several spellings.
    /// </summary>
    public enum MediaFolderKind
    {
        Normal = 0,
        Folder = Normal,
        BaseFolder = Normal,
        Logical = 1,
        Memory = 2,
        User = 3,
        BuildIn = 4,
        Item = 5,
        Smart = 6,
        SmartPlaylist = Smart,
        SmartObject = Smart,
        itpfk_SmartPlaylist = Smart,
    }
}
