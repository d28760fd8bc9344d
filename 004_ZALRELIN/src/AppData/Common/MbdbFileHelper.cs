using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Text;
using ZALRELIN.Common;
using ZALRELIN.Common.Data;
using ZALRELIN.Device.IOS.Protocols;

namespace ZALRELIN.AppData.Common
{
    /// <summary>
    /// Searches an iOS backup's manifest: Manifest.db (iOS 10 and later, SQLite) or Manifest.mbdb.
    /// </summary>
    public static class MbdbFileHelper
    {
        /// <summary>The entries that match any of the roles, by key.</summary>
        public static Dictionary<string, MbdbFileRecord> SearchMbdbFiles(string manifest, SearchRole[] roles)
        {
            Dictionary<string, MbdbFileRecord> result = new Dictionary<string, MbdbFileRecord>();
            if (!File.Exists(manifest))
            {
                return result;
            }
            foreach (MbdbFileRecord record in manifest.EndsWith(".mbdb") ? ReadMbdb(manifest) : ReadManifestDb(manifest))
            {
                if (Array.Exists(roles, r => Matches(record, r)))
                {
                    result[record.Key] = record;
                }
            }
            return result;
        }

        private static bool Matches(MbdbFileRecord record, SearchRole role)
        {
            return (record.FileType & role.SearchType) != 0
                && (string.IsNullOrEmpty(role.Domain) || string.Equals(record.Domain, role.Domain, StringComparison.OrdinalIgnoreCase))
                && (role.RelativePaths == null || Array.Exists(role.RelativePaths, p => (record.Path ?? string.Empty).IndexOf(p, StringComparison.OrdinalIgnoreCase) >= 0));
        }

        private static List<MbdbFileRecord> ReadManifestDb(string manifest)
        {
            List<MbdbFileRecord> records = new List<MbdbFileRecord>();
            using (SqliteHelper db = new SqliteHelper(manifest))
            using (SQLiteDataReader reader = db.ExecuteReader("select fileID, domain, relativePath, flags from Files"))
            {
                while (reader.Read())
                {
                    records.Add(new MbdbFileRecord { Key = reader.GetString(0), Domain = reader.GetString(1), Path = reader.GetString(2), FileType = (MbdbFileType)reader.GetInt32(3) });
                }
            }
            return records;
        }

        /// <summary>
        /// Manifest.mbdb: "mbdb" 5 0, then per entry the strings domain, path, link target, data
        /// hash and key, 40 bytes of mode, times and sizes, and the named properties.
        /// </summary>
        private static List<MbdbFileRecord> ReadMbdb(string manifest)
        {
            List<MbdbFileRecord> records = new List<MbdbFileRecord>();
            byte[] data = File.ReadAllBytes(manifest);
            int pos = 6;
            while (pos < data.Length)
            {
                MbdbFileRecord record = new MbdbFileRecord();
                record.Domain = ReadString(data, ref pos);
                record.Path = ReadString(data, ref pos);
                for (int i = 0; i < 3; i++)
                {
                    ReadString(data, ref pos);
                }
                int mode = (data[pos] << 8) | data[pos + 1];
                int properties = data[pos + 39];
                pos += 40;
                for (int i = 0; i < properties * 2; i++)
                {
                    ReadString(data, ref pos);
                }
                record.FileType = (mode & 0xF000) == 0x4000 ? MbdbFileType.Directory : (mode & 0xF000) == 0xA000 ? MbdbFileType.Symlink : MbdbFileType.File;
                record.Key = BackupHelper.GetBackupFileName(record.Domain, record.Path);
                records.Add(record);
            }
            return records;
        }

        /// <summary>A big-endian 16-bit length (0xFFFF for none) and that many UTF-8 bytes.</summary>
        private static string ReadString(byte[] data, ref int pos)
        {
            int length = (data[pos] << 8) | data[pos + 1];
            pos += 2;
            if (length == 0xFFFF)
            {
                return null;
            }
            string value = Encoding.UTF8.GetString(data, pos, length);
            pos += length;
            return value;
        }
    }
}
