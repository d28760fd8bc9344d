using System;
using ZALRELIN.Common;

namespace ZALRELIN.Device.Base
{
    /// <summary>The kind of media a file is, told by its MIME type or extension.</summary>
    public static class MediaTypeHelper
    {
        public static MediaType MediaTypeByMimeType(this string mimeType)
        {
            if (string.IsNullOrEmpty(mimeType))
            {
                return MediaType.Unknown;
            }
            string type = mimeType.Trim().ToLowerInvariant();
            if (type.StartsWith("image/"))
            {
                return MediaType.Image;
            }
            if (type.StartsWith("video/"))
            {
                return MediaType.Video;
            }
            if (type.StartsWith("audio/"))
            {
                return MediaType.Audio;
            }
            if (type == "text/x-vcard" || type == "text/vcard" || type == "text/directory")
            {
                return MediaType.VCard;
            }
            return MediaType.Unknown;
        }

        /// <summary>"mp4" or ".mp4" gives Video.</summary>
        public static MediaType MediaTypeByExtension(string extension)
        {
            return MediaTypeByMimeType(MimeTypes.MimeTypeByExtension(extension));
        }

        public static MediaType MediaTypeByFileName(string fileName)
        {
            return MediaTypeByMimeType(MimeTypes.MimeTypeByFileName(fileName));
        }
    }
}
