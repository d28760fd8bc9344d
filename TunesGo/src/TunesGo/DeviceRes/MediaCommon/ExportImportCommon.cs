using System.IO;
using ZALRELIN.Device;
using ZALRELIN.Device.Base;
using DORLAVIO.Localization;

namespace TunesGo.DeviceRes.MediaCommon
{
    /// <summary>Texts shared by the media export and import progress.</summary>
    public static class ExportImportCommon
    {
        /// <summary>The kind of a media file as the progress text names it: "Music", "Video" or "Photo".</summary>
        public static string GetMediaType(string path)
        {
            switch (MediaTypeHelper.MediaTypeByExtension(Path.GetExtension(path)))
            {
                case MediaType.Video:
                    return ML.GetText("INF_Videos", "Video");
                case MediaType.Image:
                    return ML.GetText("INF_Photo", "Photo");
                default:
                    return ML.GetText("INF_Music", "Music");
            }
        }
    }
}
