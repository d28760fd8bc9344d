/*
 * Describes one MMS attachment. When FileBuffer is set with base64 data, it writes the decoded
 * bytes to a new unique folder under the transfer cache and records their location in
 * LocalFilePath. AttachFileContentLocation must already be set, because it names the file and is
 * checked to stay inside that folder.
 */
namespace ZALRELIN.Device.Quavilor.Serialization
{
    using System;
    using System.IO;
    using System.Reflection;
    using ZALRELIN.Configuration;

    [Obfuscation]
    internal class MMSAttachData
    {
        private string _localFilePath = "";
        private string _fileBuffer;

        public string AttachFileType { get; set; }

        public string AttachFileContentId { get; set; }

        public string AttachFileContentLocation { get; set; }

        public string AttachFilePath { get; set; }

        public string AttachFileName { get; set; }

        public string AttachFileExt { get; set; }

        public string LocalFilePath
        {
            get => 
                this._localFilePath;
            set
            {
            }
        }

        public string FileBuffer
        {
            get
            {
                return this._fileBuffer;
            }
            set
            {
                string obj = this._localFilePath;
                lock (obj)
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        try
                        {
                            if (!string.IsNullOrEmpty(this.AttachFileContentLocation))
                            {
                                // Each assignment gets a fresh GUID folder with the dashes
                                // removed, so two attachments with the same content location never
                                // overwrite each other.
                                this._localFilePath = PathUtils.Combine(BaseConfig.Instance.WorkingDirectory.TransferCachePath, "KiesMMSAttachment", Guid.NewGuid().ToString().Replace("-", ""));
                                if (!Directory.Exists(this._localFilePath))
                                {
                                    Directory.CreateDirectory(this._localFilePath);
                                }
                                string str2 = Path.Combine(this._localFilePath, this.AttachFileContentLocation);
                                // Trimming and then adding exactly one separator makes the prefix
                                // test match whole folder names only. An absolute or ..-climbing
                                // content location resolves outside the folder, and the setter
                                // returns with LocalFilePath still holding the folder path.
                                string baseDir = Path.GetFullPath(this._localFilePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                                if (!Path.GetFullPath(str2).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                                {
                                    return;
                                }
                                if (File.Exists(str2))
                                {
                                    File.Delete(str2);
                                }
                                using (FileStream stream = new FileStream(str2, FileMode.Create, FileAccess.ReadWrite))
                                {
                                    // Example: a 10-character string gets "==" to reach 12, the
                                    // next multiple of 4 that FromBase64String needs.
                                    while ((value.Length % 4) != 0)
                                    {
                                        value = value + "=";
                                    }
                                    byte[] buffer = Convert.FromBase64String(value);
                                    stream.Write(buffer, 0, buffer.Length);
                                    // LocalFilePath points at the file only after a successful
                                    // write. A decode failure goes to the empty catch and leaves
                                    // an empty file behind, with LocalFilePath still holding the
                                    // folder.
                                    this._localFilePath = str2;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }
    }
}
