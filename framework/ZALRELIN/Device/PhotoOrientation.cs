namespace ZALRELIN.Device
{
    /// <summary>
    /// Orientation of a photo, numbered as the EXIF orientation tag.
    /// </summary>
    public enum PhotoOrientation
    {
        OtherRotate1 = 1,
        Clockwise180 = 3,
        Degrees180 = Clockwise180,
        Clockwise90 = 6,
        Degrees90 = Clockwise90,
        Clockwise270 = 8,
        Degrees270 = Clockwise270,
    }
}
