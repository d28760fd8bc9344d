/*
 * Reads, searches and rewrites the file manifest of a device backup, which is either a binary
 * Manifest.mbdb or a SQLite Manifest.db with a Files table. SearchMbdbFiles picks the format by
 * extension and returns matching records keyed by record key. For the binary format it parses
 * every record and filters each one in memory through IsSearchCondition; for SQLite it builds one
 * parameterised query from the SearchRole list. The update methods first search for a record and
 * keep its old hash, then refresh the record from the new file with UpdateFileInfo and call
 * UpdateRecord. UpdateRecord patches the hash bytes in place in the binary file or replaces the
 * properties blob in the database. Both parsers raise the shared MBFileRecord.maxinode to the
 * largest inode they see.
 */
using ZALRELIN.Common;
using ZALRELIN.Common.Data;
using System;
using System.Data;
using System.Data.SQLite;
using System.Data.Common;
using System.Collections.Generic;
using System.Text;
using System.IO;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Serialization;

namespace ZALRELIN.Device.DataEraser.Common
{
    /// <summary>
    /// One search condition: a record matches when its type lies within SearchType and, for each of
    /// FiledId, Domain and RelativePaths that is set, that test also holds; a null or empty field
    /// adds no test.
    /// </summary>
    public class SearchRole
    {
         /// <summary>
         /// A bit set of accepted types, so several can be combined, as UpdateMbdbFile does with
         /// File | Symlink.
         /// </summary>
         public MbdbFileType SearchType;
         /// <summary>
         /// Compared with the record key, which is the fileID column for SQLite and the SHA-1 of
         /// domain and path for binary records.
         /// </summary>
         public string FiledId;
         /// <summary>
         /// Matched whole: ignoring case in the binary search, and with SQL "=" in the database
         /// search.
         /// </summary>
         public string Domain;
         /// <summary>
         /// Any one path is enough; each is tested as a case-insensitive substring of the record
         /// path in the binary search and as like '%path%' in the database.
         /// </summary>
         public string[] RelativePaths;
    }

    /// <summary>
    /// Has no fields of its own; the only shared state it touches is the static
    /// MBFileRecord.maxinode.
    /// </summary>
    public static class MbdbFileHelper
    {
        /// <summary>
        /// Replaces destFile with an empty file and records that in the manifest; returns true
        /// without doing anything when an argument is missing or the backup folder is absent.
        /// </summary>
        public static bool SetNewFileMbdb(string backupDir, Version iosVersion, string filedID, string destFile)
        {
            if (!string.IsNullOrEmpty(backupDir) && Directory.Exists(backupDir) && !string.IsNullOrEmpty(filedID) && !string.IsNullOrEmpty(destFile))
            {
                // File.Create then leaves a zero-length file, so the manifest entry is recomputed
                // from empty content.
                if (File.Exists(destFile))
                {
                    File.Delete(destFile);
                }
                using (FileStream stream = File.Create(destFile))
                {
                    stream.Close();
                }
                // UpdateMbdbFile picks Manifest.db or Manifest.mbdb from iosVersion and refreshes
                // the record whose key is filedID from the now empty file.
                return UpdateMbdbFile(backupDir, iosVersion, filedID, destFile);
            }
            return true;
        }

        /// <summary>
        /// Takes the manifest path directly; returns false when the manifest or backup folder is
        /// absent or when record is null.
        /// </summary>
        public static bool SetNewFileMbdb(string backupDir, Version iosVersion, string manifestdb, string destFile, MBFileRecord record)
        {
            // This check comes before the other arguments are checked, so a missing manifest
            // returns false even when backupDir and destFile are valid.
            if (!File.Exists(manifestdb))
                return false;
            if (!string.IsNullOrEmpty(backupDir) && Directory.Exists(backupDir) && !string.IsNullOrEmpty(destFile))
            {
                if (File.Exists(destFile))
                {
                    File.Delete(destFile);
                }
                using (FileStream stream = File.Create(destFile))
                {
                    stream.Close();
                }
                if(record != null)
                {
                    // The old hash must be captured before UpdateFileInfo replaces it, because the
                    // binary update finds the bytes to overwrite by their old value.
                    string oldHash = record.DataHash;
                    FileConsumer fileConsumer = new FileConsumer(destFile);
                    // A record with no hash so far is updated without the flag set, matching
                    // UpdateRecord, which skips binary manifests when the old hash is empty.
                    record.UpdateFileInfo(fileConsumer, !string.IsNullOrEmpty(oldHash));
                    // record.Key, as set by SearchMbdbFiles, is the fileID for SQLite; for binary
                    // manifests only oldHash and record.Position are used to locate the record.
                    return UpdateRecord(manifestdb, record.Key, oldHash, record);
                }
            }
            // Also reached when record is null, after destFile has already been emptied.
            return false;
        }

        public static bool UpdateMbdbFile(string backupDir, Version iosVersion, string filedID, string destFile)
        {
            bool flag = false;
            if (((!string.IsNullOrEmpty(backupDir) && Directory.Exists(backupDir)) && (!string.IsNullOrEmpty(filedID) && !string.IsNullOrEmpty(destFile))) && File.Exists(destFile))
            {
                string path = Path.Combine(backupDir, "Manifest.db");
                // Backups from iOS versions below 10 use the binary Manifest.mbdb; 10 and later
                // use the SQLite Manifest.db.
                if (iosVersion.Major < 10)
                {
                    path = Path.Combine(backupDir, "Manifest.mbdb");
                }
                if (!File.Exists(path))
                {
                    Loger.WriteLine("UpdateMbdbFile failed, mbdb is not exist: " + path, LogLevel.INFO);
                    return false;
                }
                SearchRole searchRole = new SearchRole();
                searchRole.FiledId = filedID;
                // Only files and symlinks are accepted, so a directory entry with this ID is not
                // found and the method returns false.
                searchRole.SearchType = MbdbFileType.File | MbdbFileType.Symlink;
                SearchRole[] conditon = new SearchRole[]{searchRole};
                // Passing the manifest path lets SearchMbdbFiles choose the parser from the
                // extension chosen above.
                Dictionary<string, MBFileRecord> dictionary = SearchMbdbFiles(path, conditon);
                if (dictionary.Count > 0)
                {
                    // The result is keyed by record key, which for the binary format is the SHA-1
                    // of "domain-path", so filedID must be that key in the same form or this
                    // lookup throws.
                    string oldHash = dictionary[filedID].DataHash;
                    FileConsumer fileConsumer = new FileConsumer(destFile);
                    dictionary[filedID].UpdateFileInfo(fileConsumer, true);
                    // The old hash lets the binary path find the bytes to replace; for SQLite only
                    // filedID and the record's new properties are used.
                    flag = UpdateRecord(path, filedID, oldHash, dictionary[filedID]);
                }
                else
                {
                    flag = false;
                    Loger.WriteLine(string.Format("Can not find {0}, path is: {1}", filedID, destFile), LogLevel.INFO);
                }
            }
            else
            {
                flag = false;
                Loger.WriteLine("Backup Path is not exist or dest is not exist :" + destFile, LogLevel.INFO);
            }
            return flag;
        }

        /// <summary>
        /// The format is chosen by file extension alone: ".mbdb" is read as binary, anything else
        /// as SQLite.
        /// </summary>
        public static Dictionary<string, MBFileRecord> SearchMbdbFiles(string manifestdb, params SearchRole[] conditions)
        {
            // The check is case-sensitive, so a name ending in ".MBDB" goes to the SQLite reader.
            if (manifestdb.EndsWith(".mbdb"))
            {
                return SearchFilesFromMbdb(manifestdb, conditions);
            }
            return SearchFilesFromDB(manifestdb, conditions);
        }

        private static Dictionary<string, MBFileRecord> SearchFilesFromMbdb(string manifestdb, SearchRole[] conditions)
        {
            // Stays empty and is returned as is when the manifest file does not exist.
            Dictionary<string, MBFileRecord> dictionary = new Dictionary<string, MBFileRecord>();
            if (File.Exists(manifestdb))
            {
                BEBinaryReader reader = null;
                byte[] buffer = new byte[6];
                byte[] buffer2 = new byte[0x1a];
                StringBuilder builder = new StringBuilder(40);
                // Reused for the fixed block of every record; each record's fields are decoded
                // before the next read overwrites it.
                byte[] buffer3 = new byte[40];
                BaseFileInfo provider = new FileProvider(manifestdb);
                using (Stream stream = provider.OpenRead(FileOptions.SequentialScan))
                {
                    // Variable-length fields are read through this reader, while the header and
                    // the fixed block are read straight from stream, so both must advance the same
                    // stream position in file order.
                    reader = new BEBinaryReader(stream, new UTF8Encoding(false));
                    stream.Read(buffer, 0, 6);
                    string hex = BitConverter.ToString(buffer, 0);
                    // The header must be "mbdb" followed by bytes 5 and 0; any other header throws
                    // rather than returning an empty result.
                    if (hex != "6D-62-64-62-05-00")
                    {
                        throw new Exception("bad .mbdb file");
                    }
                    int num = 0;
                    // Records follow the header back to back until the end of the stream; the
                    // reader relies on no record count.
                    while (stream.Position < stream.Length)
                    {
                        MBFileRecord item = new MBFileRecord();
                        item.Recordlen = 0;
                        // The record's start offset is kept so UpdateRecordFromMbdb can start its
                        // hash search at this record.
                        item.Position = stream.Position;
                        int nLen = 0;
                        // Variable fields come first, in this order: domain, path, link target,
                        // hash data, then one more string kept in alwaysNull.
                        item.Domain = getS(reader, out nLen);
                        item.Path = getS(reader, out nLen);
                        item.LinkTarget = getS(reader, out nLen);
                        item.hashData = getData(reader, out nLen);
                        item.alwaysNull = getD(reader, out nLen);
                        // The fixed part of each record is 40 bytes: mode(2), a zero field(4),
                        // inode(4), user(4), group(4), three times(4 each), length(8), protection
                        // class(1), property count(1).
                        stream.Read(buffer3, 0, 40);
                        // Multi-byte fields are big-endian; for example bytes 81 A4 at offset 0
                        // give mode 0x81A4, which GetBackupFileType classes as a file.
                        item.Mode = BEBitConverter.ToUInt16(buffer3, 0);
                        item.FileType = GetBackupFileType(item.Mode);
                        item.alwaysZero = BEBitConverter.ToInt32(buffer3, 2);
                        item.inode = BEBitConverter.ToUInt32(buffer3, 6);
                        item.UserId = BEBitConverter.ToUInt32(buffer3, 10);
                        item.GroupId = BEBitConverter.ToInt32(buffer3, 14);
                        // Times are unsigned 32-bit seconds since 1970, read from offsets 18, 22
                        // and 26.
                        item.TimeModified = DateTimeUtils.DateTimeFrom1970(BEBitConverter.ToUInt32(buffer3, 0x12));
                        item.TimeAccess = DateTimeUtils.DateTimeFrom1970(BEBitConverter.ToUInt32(buffer3, 0x16));
                        item.TimeCreated = DateTimeUtils.DateTimeFrom1970(BEBitConverter.ToUInt32(buffer3, 0x1a));
                        // The length is a signed 64-bit value at offset 30, ending at 38, just
                        // before the protection class and property count.
                        item.FileLength = BEBitConverter.ToInt64(buffer3, 30);
                        item.ProtectionClass = (MbdbProtectionClass)buffer3[0x26];
                        item.PropertyCount = buffer3[0x27];
                        // maxinode is shared across all records read, so a new inode can be chosen
                        // above every one seen.
                        if (item.inode > MBFileRecord.maxinode)
                            MBFileRecord.maxinode = item.inode;
                        // Each of the PropertyCount entries is a name string followed by a data
                        // field, read in file order.
                        item.Properties = new MBFileRecord.Property[item.PropertyCount];
                        for (int i = 0; i < item.PropertyCount; i++)
                        {
                            item.Properties[i].Name = getS(reader, out nLen);
                            item.Properties[i].Value = getData(reader, out nLen);
                        }
                        // For example, domain "HomeDomain" and path "Library/x" give the SHA-1 of
                        // the text "HomeDomain-Library/x".
                        item.Key = HashHelper.ComputeSHA1(item.Domain + "-" + item.Path, Encoding.UTF8, false);
                        // nLen comes from the last field read only, so this is not the whole
                        // record length.
                        item.Recordlen = nLen;
                        // Filtering happens only after the whole record is read, because even a
                        // record that is not wanted must have its bytes consumed to reach the next
                        // one.
                        if (IsSearchCondition(item, conditions))
                        {
                            // Duplicate keys overwrite, so the last record with a given domain and
                            // path wins.
                            dictionary[item.Key] = item;
                        }
                        num++;
                    }
                }
            }
            return dictionary;
        }

        private static Dictionary<string, MBFileRecord> SearchFilesFromDB(string manifestdb, SearchRole[] conditions)
        {
            Dictionary<string, MBFileRecord> dictionary = new Dictionary<string, MBFileRecord>();

            if (File.Exists(manifestdb))
            {
                string domainExpression = string.Empty;
                string pathExpression = string.Empty;
                string fileIdEpression = string.Empty;
                string sqlExpression = string.Empty;
                string propertiesExpression = string.Empty;
                List<SQLiteParameter> parameters = new List<SQLiteParameter>();

                // The aliases match the reader's column indexes below: 0 key, 1 domain, 2 path, 3
                // flags, 4 properties blob.
                string commandText = "select fileID as key, domain, relativePath as path, flags as filetype, file as properties from Files ";

                // With conditions null, no where clause is added and every row of Files is
                // returned.
                if (conditions != null)
                {
                    // Each SearchRole becomes one parenthesised group joined by "or"; inside a
                    // group the flag, file ID, domain and path tests are joined by "and". Values
                    // go in as parameters named with the role index to stay unique.
                    commandText += " where ";
                    for (int i = 0; i < conditions.Length; i++)
                    {
                        SearchRole searchRole = conditions[i];
                        // A SearchType with none of the file, directory or symlink bits gives an
                        // empty flags test.
                        sqlExpression = GetFlagsCondition(searchRole.SearchType);

                        if (!string.IsNullOrEmpty(sqlExpression))
                        {
                            propertiesExpression = string.Format("({0})", sqlExpression);
                        }
                        if (!string.IsNullOrEmpty(searchRole.FiledId)) //fileId condition
                        {
                            // File ID matches by substring here, while the binary search needs an
                            // exact case-insensitive match.
                            fileIdEpression = string.Format(" fileID like @fileid{0}", i);
                            // The wildcards are part of the parameter value rather than the SQL
                            // text, so the ID itself is still passed as data.
                            parameters.Add(new SQLiteParameter("@fileid" + i, "%" + searchRole.FiledId + "%"));
                            propertiesExpression = string.Format("{0} and ({1})", propertiesExpression, fileIdEpression);
                        }
                        if (!string.IsNullOrEmpty(searchRole.Domain))  //domain contition
                        {
                            domainExpression = string.Format(" domain = @domain{0}", i);
                            parameters.Add(new SQLiteParameter("@domain" + i, searchRole.Domain));
                            propertiesExpression = string.Format("{0} and ({1})", propertiesExpression, domainExpression);
                        }
                        if (searchRole.RelativePaths != null)  //relativepath condition
                        {
                            // Path parameters go into the same list, named by role index and path
                            // index so that they cannot clash across roles.
                            pathExpression = GetRelativePathCondition(searchRole.RelativePaths, i, parameters);
                            propertiesExpression = string.Format("{0} and ({1})", propertiesExpression, pathExpression);
                        }

                        // propertiesExpression is not reset per role, so a role without conditions
                        // repeats the previous role's group.
                        if (!string.IsNullOrEmpty(propertiesExpression))
                        {
                            if (i == 0)
                            {
                                commandText = string.Format("{0} ({1})", commandText, propertiesExpression);
                            }
                            else
                            {
                                commandText = string.Format("{0} or ({1})", commandText, propertiesExpression);
                            }
                        }
                    }
                }

                try
                {
                    using (SqliteHelper db = new SqliteHelper(manifestdb))
                    {
                        using (SQLiteDataReader reader = db.ExecuteReader(commandText, parameters.ToArray()))
                        {
                            while (reader.Read())
                            {
                                MBFileRecord record = new MBFileRecord();
                                record.Key = reader.GetString(0, string.Empty);
                                record.Domain = reader.GetString(1, string.Empty);
                                record.Path = reader.GetString(2, string.Empty);
                                // The flags column is cast straight to MbdbFileType, so the enum
                                // values must be the same numbers 1, 2 and 4 that
                                // GetFlagsCondition tests.
                                record.FileType = (MbdbFileType)reader.GetInt32(3, 0);

                                // A null or non-blob value in the file column leaves byfile null
                                // and propertiesIsNull true.
                                byte[] byfile = reader.GetValue(4, null) as byte[];
                                record.propertiesIsNull = (byfile == null);
                                // Fills length, times, ids, mode and hash from the blob; a parse
                                // failure is only logged, so the record is still added with
                                // whatever was set.
                                ParseFileProperties(record, record.Path, record.FileType, byfile);

                                // Rows without a key or domain are dropped; Add throws on a
                                // duplicate key, which ends the read and returns what was
                                // collected.
                                if (!string.IsNullOrEmpty(record.Key) && !string.IsNullOrEmpty(record.Domain))
                                {
                                    dictionary.Add(record.Key, record);
                                }
                            }
                        }
                        db.Close();
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, such as opening the database or running the query, is only
                    // logged, so the caller cannot tell it apart from finding no match.
                    Loger.WriteLine("SearchMbdbFiles failed: ", ex);
                }
            }

            return dictionary;
        }

        public static bool UpdateRecord(string manifestdb, string filedId, string oldHash, MBFileRecord record)
        {
            // For the binary format an empty old hash returns true without writing, since the hash
            // is located in the file by its old bytes.
            if (manifestdb.EndsWith(".mbdb"))
            {
                if (string.IsNullOrEmpty(oldHash))
                {
                    return true;
                }
                return UpdateRecordFromMbdb(manifestdb, oldHash, record);
            }
            // For SQLite the row is found by filedId, not by record.Key.
            return UpdateRecordFromDB(manifestdb, filedId, record);
        }

        private static bool UpdateRecordFromMbdb(string manifestdb, string srcHash, MBFileRecord record)
        {
            // Repeated here so that a direct call with an empty old hash also skips the write.
            if (string.IsNullOrEmpty(srcHash))
            {
                return true;
            }

            if (!string.IsNullOrEmpty(manifestdb) && File.Exists(manifestdb) && record != null)
            {
                // A missing new hash is treated as an error, because there would be nothing to
                // write over the old bytes.
                if (!string.IsNullOrEmpty(record.DataHash))
                {
                    using (FileStream stream = new FileStream(manifestdb, FileMode.Open, FileAccess.ReadWrite))
                    {
                        // The whole manifest is read into memory to search it, and the write then
                        // goes through the same open stream.
                        byte[] buffer = new byte[stream.Length];
                        stream.Read(buffer, 0, buffer.Length);

                        //获得原hash内容位置
                        byte[] src = ByteArrayHelper.FromHex(srcHash);
                        // The new bytes overwrite the old ones in place with no change to the
                        // length prefix, so the layout stays intact only when both hashes decode
                        // to the same length, such as two 20-byte values.
                        byte[] replace = ByteArrayHelper.FromHex(record.DataHash);
                        // Searches for the old hash bytes from the record's start offset, so a
                        // matching byte run earlier in the file is not touched.
                        int begin = FindIndex(buffer, src, (int)record.Position);

                        //覆盖原hash内容
                        if (begin >= 0)
                        {
                            // Setting the position after the full read moves the write back from
                            // the end of the file to the match offset.
                            BinaryWriter writer = new BinaryWriter(stream);
                            writer.BaseStream.Position = begin;
                            writer.Write(replace);
                        }
                        stream.Close();
                        // Returns true whether or not the old hash was found; when it was not
                        // found, the file is left unchanged.
                        return true;
                    }
                }
                else
                {
                    Loger.WriteLine("UpdateRecordFromMbdb failed, new hash is null", LogLevel.ERROR);
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// An existing record with the same file ID is updated instead of inserted; for the binary
        /// format the new record is written at the start of newFilePath.
        /// </summary>
        public static bool InsertRecord(string manifestdb, MBFileRecord record, string oldHash, string newFilePath)
        {
            // The existence check uses the record's own type and FileId as the search condition.
            SearchRole searchRole = new SearchRole();
            searchRole.SearchType = record.FileType;
            searchRole.FiledId = record.FileId;
            // For SQLite the file ID test is a substring match, so any row whose ID contains
            // FileId sends this call down the update path.
            Dictionary<string, MBFileRecord> dictionary = SearchMbdbFiles(manifestdb, searchRole);
            if (dictionary != null && dictionary.Count > 0)
            {
                // For binary manifests an empty oldHash makes this return true without writing
                // anything.
                return UpdateRecord(manifestdb, record.FileId, oldHash, record);
            }

            if (manifestdb.EndsWith(".mbdb"))
            {
                // FileMode.Open throws if newFilePath does not exist, and bytes beyond the end of
                // the written record keep their old content.
                using (FileStream stream = new FileStream(newFilePath, FileMode.Open, FileAccess.ReadWrite))
                {
                    BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8);
                    WriteMbdbFileNode(writer, record);
                    stream.Close();
                }                
            }
            else
            {
                InsertRecordFromDB(manifestdb, record);
            }
            return true;
        }

        private static bool IsSearchCondition(MBFileRecord record, SearchRole[] conditions)
        {
            bool flag = false;
            if (conditions == null)
            {
                flag = true;
            }
            else
            {
                // Type test example: a Symlink record against File | Symlink gives Symlink & (File
                // | Symlink) == Symlink, so it passes, while a Directory record fails; later roles
                // are still checked after a match, which does not change the result.
                foreach (SearchRole condition in conditions)
                {
                    // A record matches when its type bits all lie within the role's type and all
                    // set conditions hold; null conditions match every record.
                    if (((record.FileType & condition.SearchType) == record.FileType) && IsAddFiledId(record.Key, condition.FiledId)
                        && IsAddDomain(record.Domain, condition.Domain) && IsAddRelativePath(record.Path, condition.RelativePaths))
                    {
                        flag = true;
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// An empty condition ID accepts every record; otherwise the key must equal it ignoring
        /// case, so hex written in either case matches.
        /// </summary>
        private static bool IsAddFiledId(string recordId, string conditionId)
        {
            bool flag = false;
            if (!string.IsNullOrEmpty(conditionId))
            {
                if (string.Equals(conditionId, recordId, StringComparison.InvariantCultureIgnoreCase))
                {
                    flag = true;
                }
            }
            else
            {
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// Follows the same rule as IsAddFiledId, applied to the domain.
        /// </summary>
        private static bool IsAddDomain(string recordDomain, string conditionDomain)
        {
            bool flag = false;
            if (!string.IsNullOrEmpty(conditionDomain))
            {
                if (string.Equals(recordDomain, conditionDomain, StringComparison.InvariantCultureIgnoreCase))
                {
                    flag = true;
                }
            }
            else
            {
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// A null list accepts any path, but an empty array matches none, because the loop never
        /// sets the flag.
        /// </summary>
        private static bool IsAddRelativePath(string path, string[] relativePaths)
        {
            bool flag = false;
            if (relativePaths != null)
            {
                foreach (string relativePath in relativePaths)
                {
                    if (path.ToLower().Contains(relativePath.ToLower()))
                    {
                        flag = true;
                        break;
                    }
                }
            }
            else
            {
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// Strings are a big-endian 16-bit length then UTF-8 bytes; length 0xFFFF means null, which
        /// WriteString mirrors.
        /// </summary>
        private static string getS(BEBinaryReader reader, out int nLen)
        {
            // nLen counts the 2 length bytes plus the string bytes; for example a 9-byte domain
            // gives 11, and a null string gives 2.
            nLen = 0;
            int count = (int)reader.ReadUInt16();
            nLen += 2; //offset
            if (count == 0xffff)
            {
                return null;
            }
            byte[] buffer = new byte[count];
            reader.Read(buffer, 0, count);
            nLen += count;
            var tmpStr = Encoding.UTF8.GetString(buffer, 0, count);
            var value = string.Empty;
            try
            {
                // Normalize uses form C by default, so decomposed accented characters from the
                // manifest come back composed.
                value = tmpStr.Normalize();
            }
            catch
            {
                value = tmpStr; //Normalize may be not supported on current platform.
            }
            return value;
        }

        /// <summary>
        /// Uses the same layout as getS but returns the bytes raw; 0xFFFF gives null and a zero
        /// length gives an empty array.
        /// </summary>
        private static byte[] getData(BEBinaryReader reader, out int nLen)
        {
            nLen = 0;
            byte[] buffer = null;
            int count = (int)reader.ReadUInt16();
            nLen += 2; //offset
            if (count == 0xffff)
            {
                return null;
            }
            nLen += count;
            buffer = new byte[count];
            reader.Read(buffer, 0, count);
            return buffer;
        }

        /// <summary>
        /// Returns plain text when every byte is printable ASCII (32 to 127), otherwise a hex
        /// string.
        /// </summary>
        private static string getD(BEBinaryReader reader, out int nLen)
        {
            // Uses the same length-prefixed layout, and a zero length returns an empty string
            // because the printable check passes trivially.
            nLen = 0;
            int count = (int)reader.ReadUInt16();
            nLen += 2; //offset
            if (count == 0xffff)
            {
                return null;
            }
            byte[] buffer = new byte[count];
            reader.Read(buffer, 0, count);
            nLen += count;
            int i = 0;
            // The loop stops at the first byte outside 32 to 127, so i equals count only when
            // every byte is printable; for example "abc" stays text while bytes 00 01 become hex.
            for (; i < count; i++)
            {
                if (buffer[i] < 32 || buffer[i] >= 128) // data is not printable
                {
                    break;
                }
            }
            if (i == count)
            {
                return Encoding.UTF8.GetString(buffer, 0, count);
            }
            else            
            {
                return ByteArrayHelper.ToHexString(buffer, 0, count, true); //可能是数据，保存为string
            }
        }

        /// <summary>
        /// Mode values 0x8000 to 0x8FFF are files and 0xA000 to 0xAFFF symlinks; everything else
        /// counts as a directory.
        /// </summary>
        private static MbdbFileType GetBackupFileType(ushort mode)
        {
            // For example 0x41ED is below 0x8000 and stays Directory, 0x81A4 is a file and 0xA1FF
            // is a symlink.
            MbdbFileType type = MbdbFileType.Directory;
            if ((mode >= 0x8000) && (mode < 0x9000))
            {
                type = MbdbFileType.File;
            }
            else if ((mode >= 0xA000) && (mode < 0xB000))
            {
                type = MbdbFileType.Symlink;
            }
            return type;
        }

        /// <summary>
        /// Field order and widths here must mirror the reader above exactly, or later records are
        /// misread.
        /// </summary>
        private static void WriteMbdbFileNode(BinaryWriter writer, MBFileRecord file)
        {
            // Writes one binary record at the writer's current position: three strings, the hash
            // as a data field, one more string, then the 40-byte fixed block and the properties.
            string domain = file.Domain;
            string path = file.Path;
            DateTime time = file.TimeAccess;
            DateTime time2 = file.TimeModified;
            DateTime time3 = file.TimeCreated;
            long fileLength = file.FileLength;
            string dataHash = file.DataHash;
            MBFileRecord.Property[] properties = file.Properties;
            MbdbWrite.WriteString(writer, domain);
            MbdbWrite.WriteString(writer, path);
            MbdbWrite.WriteString(writer, file.LinkTarget);
            if (!string.IsNullOrEmpty(dataHash))
            {
                try
                {
                    // The hex hash is decoded back to bytes, the same form that getData read.
                    byte[] bytes = ByteArrayHelper.FromHex(dataHash);
                    MbdbWrite.WriteData(writer, bytes);
                }
                catch
                {
                    // A hash that is not valid hex is written as a null field rather than failing
                    // the record.
                    MbdbWrite.WriteData(writer, null);
                }
            }
            else
            {
                MbdbWrite.WriteData(writer, null);
            }
            MbdbWrite.WriteString(writer, file.alwaysNull);
            // Each value is turned into big-endian bytes to match BEBitConverter on the read side;
            // signed fields are cast to unsigned of the same width, which leaves their bytes
            // unchanged.
            MbdbWrite.Write(writer, BEBitConverter.GetBytes(file.Mode));
            MbdbWrite.Write(writer, BEBitConverter.GetBytes((uint)file.alwaysZero));
            MbdbWrite.Write(writer, BEBitConverter.GetBytes(file.inode));
            MbdbWrite.Write(writer, BEBitConverter.GetBytes(file.UserId));
            MbdbWrite.Write(writer, BEBitConverter.GetBytes((uint)file.GroupId));
            // Times go back to 32-bit seconds since 1970, the inverse of DateTimeFrom1970 in the
            // reader.
            MbdbWrite.Write(writer, BEBitConverter.GetBytes((uint)DateTimeUtils.ToEpoch1970(file.TimeModified)));
            MbdbWrite.Write(writer, BEBitConverter.GetBytes((uint)DateTimeUtils.ToEpoch1970(file.TimeAccess)));
            MbdbWrite.Write(writer, BEBitConverter.GetBytes((uint)DateTimeUtils.ToEpoch1970(file.TimeCreated)));
            MbdbWrite.Write(writer, BEBitConverter.GetBytes((ulong)file.FileLength));
            MbdbWrite.Write(writer, (byte)file.ProtectionClass);
            // The count is written as stored; properties with a null name are skipped, so the
            // count can disagree with what follows.
            MbdbWrite.Write(writer, file.PropertyCount);
            if (file.PropertyCount > 0)
            {
                WriteMbdbPropertiesNode(writer, properties);
            }
        }

        private static void WriteMbdbPropertiesNode(BinaryWriter writer, MBFileRecord.Property[] properties)
        {
            if (properties != null)
            {
                // Properties are written in array order, which is the order the reader filled
                // them.
                foreach (MBFileRecord.Property property in properties)
                {
                    WriteMbdbPropertyNode(writer, property.Name, property.Value);
                }
            }
        }

        private static void WriteMbdbPropertyNode(BinaryWriter writer, string propertyName, byte[] value)
        {
            // A property with a null name is left out entirely, its value included.
            if (propertyName != null)
            {
                MbdbWrite.WriteString(writer, propertyName);
                MbdbWrite.WriteData(writer, value);
            }
        }

        #region sqlite file equal mbdb file opeator

        /// <summary>
        /// Each path becomes a "like %path%" test, and all tests are joined by "or" into one group.
        /// </summary>
        private static string GetRelativePathCondition(string[] relativePaths, int conditionIndex, List<SQLiteParameter> parameters)
        {
            // For example role 1 with paths "a" and "b" adds @path1_0 = '%a%' and @path1_1 = '%b%'
            // and returns " relativePath like @path1_1 or  relativePath like @path1_0", with later
            // paths placed first.
            string sql = string.Empty;
            if (relativePaths != null)
            {
                for (int i = 0; i < relativePaths.Length; i++)
                {
                    string parameterName = string.Format("@path{0}_{1}", conditionIndex, i);
                    parameters.Add(new SQLiteParameter(parameterName, "%" + relativePaths[i] + "%"));
                    if (i == 0)
                    {
                        sql = string.Format(" relativePath like {0}", parameterName);
                    }
                    else
                    {
                        sql = string.Format(" relativePath like {0} or {1}", parameterName, sql);
                    }
                }
            }
            return sql;
        }

        /// <summary>
        /// Flags in the Files table are 1 for file, 2 for directory and 4 for symlink; several
        /// types are joined by "or".
        /// </summary>
        private static string GetFlagsCondition(MbdbFileType searchType)
        {
            // For example File | Symlink gives " flags = 1  or flags = 4 ", which the caller wraps
            // in parentheses so the or stays inside the role's group; no matching bit gives an
            // empty string.
            string sql = string.Empty;

            if (((int)searchType & (int)MbdbFileType.File) == (int)MbdbFileType.File)
            {
                sql = @" flags = 1 ";
            }
            if (((int)searchType & (int)MbdbFileType.Directory) == (int)MbdbFileType.Directory)
            {
                if(!string.IsNullOrEmpty(sql))
                {
                    sql += " or flags = 2 ";
                }
                else
                {
                    sql = @" flags = 2 ";
                }             
            }
            if (((int)searchType & (int)MbdbFileType.Symlink) == (int)MbdbFileType.Symlink)
            {
                if (!string.IsNullOrEmpty(sql))
                {
                    sql += " or flags = 4 ";
                }
                else
                {
                    sql = @" flags = 4 ";
                }
            }
            return sql;
        }

        private static void ParseFileProperties(MBFileRecord record, string filePath, MbdbFileType type, byte[] byfile)
        {
            try
            {
                if (byfile != null && byfile.Length != 0)
                {
                    // The file column holds a binary property list; the entry with "GroupID"
                    // carries metadata, and a 20-byte data entry is taken as the hash.
                    NSDictionary properties = NSDictionary.FromData(byfile, NSPropertyListFormat.Binary);
                    if (properties != null)
                    {
                        // Only the "$objects" array is examined; other top-level keys are ignored.
                        NSArray array = properties.TryGetValue<NSArray>("$objects", null);
                        if (array != null)
                        {
                            foreach (object obj2 in array)
                            {
                                NSDictionary dic = obj2 as NSDictionary;
                                if ((dic != null) && dic.ContainsKey("GroupID"))
                                {
                                    ParsePropertiesDic(record, dic);
                                }
                                else if ((type == MbdbFileType.File) && !string.IsNullOrEmpty(filePath))
                                {
                                    if ((dic != null) && dic.ContainsKey("NS.data"))
                                    {
                                        // The default new byte[1] can never pass the 20-byte
                                        // check, so a missing value leaves hashData as it was.
                                        byte[] buffer = dic.TryGetValue("NS.data", new byte[1]);
                                        if ((buffer != null) && (buffer.Length == 20))
                                        {
                                            // Every qualifying 20-byte entry overwrites hashData,
                                            // so the last one in the array wins.
                                            record.hashData = buffer;
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        // Objects that are not dictionaries may be raw byte
                                        // arrays; one of exactly 20 bytes is also taken as the
                                        // hash.
                                        byte[] buffer2 = obj2 as byte[];
                                        if ((buffer2 != null) && (buffer2.Length == 20))
                                        {
                                            record.hashData = buffer2;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Fields set before the failure keep their values.
                Loger.WriteLine("SetMBFileRecord failed: ", exception);
            }
        }

        private static void ParsePropertiesDic(MBFileRecord record, NSDictionary dic)
        {
            if (dic != null)
            {
                // Keys that are absent fall back to 0, so a missing Size gives length 0.
                record.FileLength = dic.TryGetValue("Size", 0L);
                // The epoch values are converted and marked as UTC.
                record.TimeCreated = DateTimeUtils.DateTimeFromEpoch(dic.TryGetValue("Birth", 0L), DateTimeKind.Utc);
                record.TimeModified = DateTimeUtils.DateTimeFromEpoch(dic.TryGetValue("LastModified", 0L), DateTimeKind.Utc);
                record.TimeAccess = DateTimeUtils.DateTimeFromEpoch(dic.TryGetValue("LastStatusChange", 0L), DateTimeKind.Utc);
                record.GroupId = dic.TryGetValue("GroupID", 0);
                // Mode and the ids are narrowed by casts; for example a Mode of 33188 (0x81A4)
                // fits in ushort unchanged.
                record.Mode = (ushort)dic.TryGetValue("Mode", 0);
                record.UserId = (uint)dic.TryGetValue("UserID", 0);
                record.inode = (uint)dic.TryGetValue("InodeNumber", 0);
                // ProtectionClass goes through a byte cast before the enum, so only its low 8 bits
                // are kept.
                record.ProtectionClass = (MbdbProtectionClass)((byte)dic.TryGetValue("ProtectionClass", 0));
                // Follows the same maxinode rule as the binary reader, so both formats feed one
                // shared maximum.
                if (record.inode > MBFileRecord.maxinode)
                    MBFileRecord.maxinode = record.inode;
            }
        }        

        private static bool InsertRecordFromDB(string manifestdb, MBFileRecord record)
        {
            if (!string.IsNullOrEmpty(manifestdb) && File.Exists(manifestdb) && (record !=null))
            {
                // Adds a row from the record's FileId, domain, path, type and serialized
                // properties; the method returns true only when a row was inserted.
                string sqlinsert = "insert into Files(fileID, domain, relativePath, flags, file) values(@fileID, @domain, @path, @flag, @properties)";
                using (SqliteHelper db = new SqliteHelper(manifestdb))
                {
                    return db.ExecuteNonQuery(sqlinsert, new SQLiteParameter("@fileID", record.FileId),
                        new SQLiteParameter("@domain", record.Domain), new SQLiteParameter("@path", record.Path),
                        new SQLiteParameter("@flag", record.FileType),
                        new SQLiteParameter("@properties", record.GetProperties())) > 0;
                }               
            }
            return false;
        }

        /// <summary>
        /// Only the properties blob is replaced; domain, path and flags stay as they were.
        /// </summary>
        private static bool UpdateRecordFromDB(string manifestdb, string filedId, MBFileRecord record)
        {
            // Matches the row by exact fileID, unlike the search, which matched by substring.
            if (!string.IsNullOrEmpty(manifestdb) && File.Exists(manifestdb) && (record != null))
            {
                string sqlupdate = @"update Files set file = @file where fileID = @fileid";
                using (SqliteHelper db = new SqliteHelper(manifestdb))
                {
                    // True only when at least one row changed, so an unknown filedId returns
                    // false.
                    return db.ExecuteNonQuery(sqlupdate, new SQLiteParameter("@file", record.GetProperties()),
                        new SQLiteParameter("@fileid", filedId)) > 0;
                }
            }
            return false;
        }

        #endregion

        #region old function

        /// <summary>
        /// Returns the first offset at or after startindex where array2 occurs in full, or -1; an
        /// empty array2 matches at startindex.
        /// </summary>
        public static int FindIndex(byte[] array, byte[] array2, int startindex)
        {
            // For example array 01 02 03 02 03 with array2 02 03 and startindex 2 returns 3, since
            // the match at offset 1 lies before the start.
            for (int i = startindex; i < array.Length; i++)
            {
                // Stops once fewer bytes remain than array2 needs, so no comparison reads past the
                // end of array.
                if (i + array2.Length > array.Length)
                {
                    break;
                }
                int index = 0;
                while (index < array2.Length)
                {
                    if (array[i + index] != array2[index])
                    {
                        break;
                    }
                    index++;
                }
                if (index == array2.Length)
                {
                    return i;
                }
            }
            return -1;
        }

        #endregion
    }
}
