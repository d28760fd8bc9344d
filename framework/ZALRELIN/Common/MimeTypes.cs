using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ZALRELIN.Common
{
    /// <summary>MIME types of the files phones and chat apps keep. Unknown gives an empty string.</summary>
    public static class MimeTypes
    {
        // Extension (no dot) and type; the first extension listed for a type is the one ExtensionByMimeType gives.
        private static readonly string[,] Table =
        {
            { "jpg", "image/jpeg" }, { "jpeg", "image/jpeg" }, { "jpe", "image/jpeg" }, { "png", "image/png" },
            { "gif", "image/gif" }, { "bmp", "image/bmp" }, { "webp", "image/webp" }, { "heic", "image/heic" },
            { "heif", "image/heif" }, { "tif", "image/tiff" }, { "tiff", "image/tiff" }, { "ico", "image/x-icon" },
            { "mp4", "video/mp4" }, { "m4v", "video/x-m4v" }, { "mov", "video/quicktime" }, { "3gp", "video/3gpp" },
            { "3g2", "video/3gpp2" }, { "avi", "video/x-msvideo" }, { "wmv", "video/x-ms-wmv" }, { "mkv", "video/x-matroska" },
            { "flv", "video/x-flv" }, { "mpg", "video/mpeg" }, { "mpeg", "video/mpeg" }, { "webm", "video/webm" },
            { "mp3", "audio/mpeg" }, { "m4a", "audio/mp4" }, { "aac", "audio/aac" }, { "amr", "audio/amr" },
            { "wav", "audio/wav" }, { "ogg", "audio/ogg" }, { "opus", "audio/opus" }, { "wma", "audio/x-ms-wma" },
            { "flac", "audio/flac" }, { "m4r", "audio/x-m4r" }, { "caf", "audio/x-caf" }, { "mid", "audio/midi" },
            { "vcf", "text/x-vcard" }, { "vcs", "text/x-vcalendar" }, { "txt", "text/plain" }, { "htm", "text/html" },
            { "html", "text/html" }, { "xml", "text/xml" }, { "smil", "application/smil" }, { "pdf", "application/pdf" },
            { "doc", "application/msword" }, { "docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" },
            { "xls", "application/vnd.ms-excel" }, { "xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" },
            { "ppt", "application/vnd.ms-powerpoint" }, { "pptx", "application/vnd.openxmlformats-officedocument.presentationml.presentation" },
            { "zip", "application/zip" }, { "apk", "application/vnd.android.package-archive" }, { "json", "application/json" },
        };

        private static readonly Dictionary<string, string> byExtension = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, string> byMimeType = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        static MimeTypes()
        {
            for (int i = 0; i < Table.GetLength(0); i++)
            {
                byExtension[Table[i, 0]] = Table[i, 1];
                if (!byMimeType.ContainsKey(Table[i, 1]))
                {
                    byMimeType[Table[i, 1]] = Table[i, 0];
                }
            }
            byMimeType["text/vcard"] = "vcf";
            byMimeType["image/jpg"] = "jpg";
            byMimeType["audio/mp3"] = "mp3";
        }

        /// <summary>"jpg" or ".jpg" gives "image/jpeg".</summary>
        public static string MimeTypeByExtension(string extension)
        {
            string mimeType;
            if (string.IsNullOrEmpty(extension) || !byExtension.TryGetValue(extension.TrimStart('.'), out mimeType))
            {
                return string.Empty;
            }
            return mimeType;
        }

        public static string MimeTypeByFileName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return string.Empty;
            }
            int dot = fileName.LastIndexOf('.');
            return dot < 0 ? string.Empty : MimeTypeByExtension(fileName.Substring(dot + 1));
        }

        /// <summary>"image/jpeg" gives "jpg" (no dot).</summary>
        public static string ExtensionByMimeType(string mimeType)
        {
            string extension;
            if (string.IsNullOrEmpty(mimeType) || !byMimeType.TryGetValue(mimeType.Split(';')[0].Trim(), out extension))
            {
                return string.Empty;
            }
            return extension;
        }

        /// <summary>The type told by the file's first bytes, for files saved without an extension.</summary>
        public static string MimeTypeByFileHeader(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return string.Empty;
            }
            byte[] head = new byte[16];
            int read;
            using (FileStream stream = File.OpenRead(path))
            {
                read = stream.Read(head, 0, head.Length);
            }
            string ascii = Encoding.ASCII.GetString(head, 0, read);
            if (read >= 3 && head[0] == 0xFF && head[1] == 0xD8 && head[2] == 0xFF)
                return "image/jpeg";
            if (read >= 4 && head[0] == 0x89 && ascii.Substring(1, 3) == "PNG")
                return "image/png";
            if (ascii.StartsWith("GIF8"))
                return "image/gif";
            if (ascii.StartsWith("BM"))
                return "image/bmp";
            if (ascii.StartsWith("RIFF") && read >= 12)
                return ascii.Substring(8, 4) == "WEBP" ? "image/webp" : ascii.Substring(8, 4) == "WAVE" ? "audio/wav" : string.Empty;
            if (ascii.StartsWith("#!AMR"))
                return "audio/amr";
            if (ascii.StartsWith("OggS"))
                return "audio/ogg";
            if (ascii.StartsWith("ID3") || (read >= 2 && head[0] == 0xFF && (head[1] & 0xE0) == 0xE0))
                return "audio/mpeg";
            if (ascii.StartsWith("%PDF"))
                return "application/pdf";
            if (read >= 12 && ascii.Substring(4, 4) == "ftyp")
            {
                string brand = ascii.Substring(8, 4);
                if (brand.StartsWith("3g"))
                    return "video/3gpp";
                if (brand == "qt  ")
                    return "video/quicktime";
                if (brand.StartsWith("M4A"))
                    return "audio/mp4";
                if (brand.StartsWith("heic") || brand.StartsWith("mif1"))
                    return "image/heic";
                return "video/mp4";
            }
            return string.Empty;
        }
    }
}
