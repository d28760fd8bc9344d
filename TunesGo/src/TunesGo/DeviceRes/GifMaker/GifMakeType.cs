/*
 * Source of a GIF: frames taken from a video, or a set of images.
 */
using System.Reflection;

namespace TunesGo.DeviceRes.GifMaker
{
    [Obfuscation]
    public enum GifMakeType
    {
        VideoToGif,
        ImagesToGif
    }
}
