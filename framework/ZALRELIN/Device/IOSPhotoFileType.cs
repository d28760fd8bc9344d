namespace ZALRELIN.Device
{
    /// <summary>
    /// Which of the files an iOS library keeps for one photo.
    /// </summary>
    public enum IOSPhotoFileType
    {
        Source,
        PrimaryState,
        HighRes,
        Converted,
        JPEGOriginal,
    }
}
