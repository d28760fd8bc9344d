using System;
using System.IO;
using System.Security.Cryptography;
using Claunia.PropertyList;
using ZALRELIN.Common;
using NSArray = ZALRELIN.Serialization.NSArray;
using NSDictionary = ZALRELIN.Serialization.NSDictionary;

namespace ZALRELIN.Device.IOS.Protocols
{
    /// <summary>
    /// One entry of a backup manifest: in Manifest.mbdb a binary record, in Manifest.db a row of Files
    /// whose "file" column holds the same facts as a keyed archive of an MBFile.
    /// </summary>
    public class MBFileRecord
    {
        public struct Property
        {
            public string Name;
            public byte[] Value;
        }

        /// <summary>The highest inode seen in the manifests read, so a new entry can take one above it.</summary>
        public static uint maxinode;

        public string Key;
        public long Position;
        public int Recordlen;
        public string Domain;
        public string Path;
        public string LinkTarget;
        public byte[] hashData;
        public string alwaysNull;
        public ushort Mode;
        public MbdbFileType FileType;
        public int alwaysZero;
        public uint inode;
        public uint UserId;
        public int GroupId;
        public DateTime TimeModified;
        public DateTime TimeAccess;
        public DateTime TimeCreated;
        public long FileLength;
        public MbdbProtectionClass ProtectionClass;
        public byte PropertyCount;
        public Property[] Properties;
        public bool propertiesIsNull;

        /// <summary>The id the backup keeps the file under (the key).</summary>
        public string FileId
        {
            get { return this.Key; }
        }

        /// <summary>The SHA-1 of the file's content, in hex; empty when unknown.</summary>
        public string DataHash
        {
            get { return this.hashData == null ? string.Empty : ByteArrayHelper.ToHexString(this.hashData, 0, this.hashData.Length, true); }
        }

        public static MBFileRecord CreateDir(IFileSystemInfo source, string fileId, string domain, string path)
        {
            DateTime now = DateTime.UtcNow;
            return new MBFileRecord
            {
                Key = fileId,
                Domain = domain,
                Path = path,
                FileType = MbdbFileType.Directory,
                Mode = 0x41ed,
                inode = ++maxinode,
                UserId = 501,
                GroupId = 501,
                TimeCreated = now,
                TimeModified = now,
                TimeAccess = now,
                ProtectionClass = MbdbProtectionClass.NSFileProtectionComplete,
            };
        }

        public static MBFileRecord CreateFile(FileConsumer file, string fileId, string domain, string path, bool replaced)
        {
            MBFileRecord record = new MBFileRecord
            {
                Key = fileId,
                Domain = domain,
                Path = path,
                FileType = MbdbFileType.File,
                Mode = 0x81a4,
                inode = ++maxinode,
                UserId = 501,
                GroupId = 501,
                TimeCreated = DateTime.UtcNow,
                ProtectionClass = MbdbProtectionClass.NSFileProtectionComplete,
            };
            record.UpdateFileInfo(file, true);
            return record;
        }

        /// <summary>Takes the length and times of the file; with updateHash set its SHA-1 too.</summary>
        public void UpdateFileInfo(FileConsumer file, bool updateHash)
        {
            FileInfo info = new FileInfo(file.FileName);
            this.FileLength = info.Exists ? info.Length : 0;
            this.TimeModified = this.TimeAccess = DateTime.UtcNow;
            if (updateHash && info.Exists)
            {
                using (SHA1 sha1 = SHA1.Create())
                using (Stream stream = info.OpenRead())
                {
                    this.hashData = sha1.ComputeHash(stream);
                }
            }
        }

        /// <summary>The keyed archive of the MBFile that Manifest.db keeps in the "file" column.</summary>
        public byte[] GetProperties()
        {
            NSDictionary file = new NSDictionary
            {
                { "$class", Uid(3) },
                { "Birth", (long)DateTimeUtils.ToEpoch1970(this.TimeCreated) },
                { "LastModified", (long)DateTimeUtils.ToEpoch1970(this.TimeModified) },
                { "LastStatusChange", (long)DateTimeUtils.ToEpoch1970(this.TimeAccess) },
                { "GroupID", (long)this.GroupId },
                { "UserID", (long)this.UserId },
                { "InodeNumber", (long)this.inode },
                { "Mode", (long)this.Mode },
                { "ProtectionClass", (long)this.ProtectionClass },
                { "Size", this.FileLength },
                { "Flags", 0L },
                { "RelativePath", Uid(2) },
            };
            NSArray objects = new NSArray { "$null", file, this.Path ?? string.Empty,
                new NSDictionary { { "$classname", "MBFile" }, { "$classes", new NSArray { "MBFile", "NSObject" } } } };
            if (this.hashData != null)
            {
                file["Digest"] = Uid(4);
                objects.Add(this.hashData);
            }
            NSDictionary archive = new NSDictionary
            {
                { "$version", 100000L },
                { "$archiver", "NSKeyedArchiver" },
                { "$top", new NSDictionary { { "root", Uid(1) } } },
                { "$objects", objects },
            };
            return archive.ToData(Serialization.NSPropertyListFormat.Binary);
        }

        private static UID Uid(byte index)
        {
            return new UID(new byte[] { index });
        }
    }
}
