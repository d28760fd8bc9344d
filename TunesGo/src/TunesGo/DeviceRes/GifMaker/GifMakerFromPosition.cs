/*
 * Source location of GIF input; MyComputer equals PC and MyDevice equals IOS, so each pair
 * compares equal.
 */
namespace TunesGo.DeviceRes.GifMaker
{
    public enum GifMakerFromPosition
    {
        Android,
        IOS,
        PC,
        MyComputer = PC,
        MyDevice = IOS
    }
}
