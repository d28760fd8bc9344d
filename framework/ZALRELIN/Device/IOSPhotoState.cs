using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// State flags of a photo in an iOS photo library.
    /// </summary>
    [Flags]
    public enum IOSPhotoState
    {
        None = 0,
        Hidden = 0x1,
        Editing = 0x2,
        Heif = 0x4,
        AdjustmentState = 0x8,
        ScreenShot = 0x10,
        Live = 0x20,
        JpegOriginalValid = 0x40,
    }
}
