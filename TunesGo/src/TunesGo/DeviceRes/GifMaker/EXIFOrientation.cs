namespace TunesGo.DeviceRes.GifMaker
{
    /// <summary>
    /// Retrived EXIF orientation values
    /// </summary>
    public enum EXIFOrientation
    {
        /// <summary>
        /// Unknown is zero, so the numbering does not line up with raw EXIF orientation values 1 to
        /// 8.
        /// </summary>
        Unknown,
        Top,
        TopFlip,
        Bottom,
        BottomFlip,
        LeftFlip,
        Left,
        RightFlip,
        Right
    }
}
