/*
 * Reads the text messaging SQLite database of a BlackBerry 10 backup folder and turns its
 * conversations, contacts, messages and attachments into ThreadRecord and SmsRecord objects. The
 * constructor picks the database location and opens a SqliteHelper on it. GetSimThreadList queries
 * each conversation, then its messages and contacts; each message goes through ParseSmsItem, which
 * queries its attachments and hands them to ParseAttachItem. That step maps device paths to files
 * in the backup, searches the media folder when a mapped file is missing, and copies or writes
 * files under NewAttachFiles when needed. GetSimThreadList also refills the list SimSmsArray
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Media;
using System.Data.SQLite;
using System.Diagnostics;
using System.Reflection;
using System.Security.Cryptography;
using System.Drawing;
using ZALRELIN.Device;
using ZALRELIN.Common.Data;
using ZALRELIN.Common;

namespace ZALRELIN.Device.BlackBerry
{
    public class SimSmsDB
    {
        private string rootDir;
        private string textSmsDir;
        private string osVersion;
        private string dbPath;
        /// <summary>
        /// Column aliases such as threadId and bodyBytes match the field names of the nested item
        /// classes that each query's rows are read into.
        /// </summary>
        private static string GetAllAttah_10_2_0 = "SELECT rowId, name, type, path, iconPath, msgId, encoding, body as bodyBytes, attIndex from Attachments ";
        private static string GetAttahById_10_2_0 = string.Concat(GetAllAttah_10_2_0, " where msgId = @id order by attIndex");
        private static string GetAllContact_10_2_0 = "SELECT contactId, conversationKey as threadId, name, address from Contacts ";
        private static string GetContactById_10_2_0 = string.Concat(GetAllContact_10_2_0, " where conversationKey = @threadId");
        private static string GetAllSms_10_2_0 = "SELECT id, type, accountId, folderId, conversationId as threadId, subject, timeStamp, status, transmissionStatus, inbound, sourceId, sendersName, sendersAddress, sendersId from Messages ";
        /// <summary>
        /// Messages come oldest first, so the later code that keeps the last non-empty text makes
        /// the newest one the thread snippet.
        /// </summary>
        private static string GetSmsById_10_2_0 = string.Concat(GetAllSms_10_2_0, "where conversationId = @threadId order by timeStamp");
        private static string GetAllThread_10_2_0 = "SELECT conversationId as threadId, accountId, status, subject, name, timeStamp from Conversations ";
        private const string DBNAME_10_2_0 = "messages.db";
        private string mediaRootDir;
        private SqliteHelper helper;
        private List<SmsRecord> smsRecordList;
        /// <summary>
        /// Null until the constructor assigns it; every copied or written attachment goes below
        /// this folder.
        /// </summary>
        private string newAttachDir;

        public SimSmsDB(string rootBackupDir)
        {
            // Only null or empty input is rejected here; the folder itself is not checked.
            if (string.IsNullOrEmpty(rootBackupDir))
            {
                throw new ArgumentException("Root Path doesn't exist!");
            }
            this.rootDir = rootBackupDir;

            this.textSmsDir = Path.Combine(rootBackupDir, @"S/settings/var/db/text_messaging");
            dbPath = Path.Combine(textSmsDir, DBNAME_10_2_0);
            // Falls back to the second known location when the first has no database; the fallback
            // is not checked, so GetSimThreadList tests the path before querying.
            if (!File.Exists(dbPath))
            {
                textSmsDir = Path.Combine(rootBackupDir, @"S/settings/accounts/1000/_startup_data/sysdata/text_messaging");
                this.dbPath = Path.Combine(textSmsDir, DBNAME_10_2_0);
            }

            dbPath = Path.Combine(textSmsDir, DBNAME_10_2_0);

            this.mediaRootDir = Path.Combine(this.rootDir, @"M/media");
            // Off Windows any backslashes in these paths become forward slashes.
            if (!OSUtils.IsWindows)
            {
                this.rootDir = this.rootDir.Replace("\\", "/");
                this.textSmsDir = this.textSmsDir.Replace("\\", "/");
                this.dbPath = this.dbPath.Replace("\\", "/");
                this.mediaRootDir = this.mediaRootDir.Replace("\\", "/");
            }

            helper = new SqliteHelper(dbPath);
            // newAttachDir is still null here and Directory.Exists(null) returns false, so this
            // branch runs on every construction; CreateDirectory does nothing when the folder
            // already exists.
            if (!Directory.Exists(newAttachDir))
            {
                newAttachDir = Path.Combine(this.textSmsDir, "NewAttachFiles");
                Directory.CreateDirectory(newAttachDir);
            }
        }

        /// <summary>
        /// When the database file is missing, returns an empty list and leaves smsRecordList as it
        /// was. Otherwise smsRecordList is replaced and receives every parsed message. With
        /// addNullThread false, threads in which no message parsed are left out.
        /// </summary>
        public List<ThreadRecord> GetSimThreadList(bool addNullThread)
        {
            Trace.WriteLine("<MT_BB> Start Load Sms...");
            List<ThreadRecord> threadList = new List<ThreadRecord>();

            if (!File.Exists(dbPath))
            {
                Trace.WriteLine("<MT_BB>  simdb path does not exist!");
                return threadList;
            }

            List<DBThreadItem> dbThreads = this.QueryAllDBThreads();
            this.smsRecordList = new List<SmsRecord>();

            foreach (DBThreadItem dbThread in dbThreads)
            {
                ThreadRecord thread = new ThreadRecord();
                thread.Id = dbThread.threadId;
                thread.Time = ConvertTimeStamp(dbThread.timeStamp);

                List<DBSmsItem> dbSmss = QuerySmsById(thread.Id);
                // MessageCount counts raw rows, including any that ParseSmsItem later rejects,
                // while Items holds only the parsed ones.
                thread.MessageCount = dbSmss.Count;

                List<DBContactItem> dbContacts = QueryContactById(thread.Id);
                List<SmsContactName> nameArray = new List<SmsContactName>();
                thread.Numbers = new string[dbContacts.Count];
                for (int i = 0; i < dbContacts.Count; i++)
                {
                    DBContactItem contactItem = dbContacts[i];
                    SmsContactName nameInfo = new SmsContactName()
                    {
                        ContactId = contactItem.contactId,
                        ContactName = contactItem.name,
                        Number = contactItem.address
                    };
                    nameArray.Add(nameInfo);
                    thread.Numbers[i] = contactItem.address;
                    // Names are joined with ", " and no trailing separator; contacts named A and B
                    // give "A, B".
                    if (i == dbContacts.Count - 1)
                    {
                        thread.DisplayName += contactItem.name;
                    }
                    else
                    {
                        thread.DisplayName += contactItem.name + ", ";
                    }
                }

                // A non-empty conversation name replaces the joined contact names.
                if (!string.IsNullOrEmpty(dbThread.name))
                {
                    thread.DisplayName = dbThread.name;
                }

                thread.NameArray = nameArray.ToArray();
                List<SmsRecord> smsList = new List<SmsRecord>();
                foreach (DBSmsItem dbs in dbSmss)
                {
                    SmsRecord sms = ParseSmsItem(dbs);
                    if (sms != null)
                    {
                        if (!sms.Read)
                        {
                            thread.UnReadCount++;
                        }
                        if (thread.Ids == null)
                        {
                            thread.Ids = new List<int>();
                        }
                        thread.Ids.Add(sms.Id);

                        // Messages with attachments have their text moved to Subject and Content
                        // emptied, so only plain messages can set the snippet.
                        if (!string.IsNullOrEmpty(sms.Content))
                        {
                            thread.Snippet = sms.Content;
                        }

                        smsList.Add(sms);
                        this.smsRecordList.Add(sms);
                    }
                }

                thread.Items = smsList.ToArray();
                thread.AllRead = thread.UnReadCount == 0;
                // Equivalent to addNullThread or at least one parsed message.
                if (addNullThread || (!addNullThread && smsList.Count > 0))
                {
                    threadList.Add(thread);
                }
            }

            Trace.WriteLine("<MT_BB> end load sms...");
            return threadList;
        } // end of function GetSimThreadList

        /// <summary>
        /// Reads the list built by the last GetSimThreadList call, so that call must come first;
        /// each read returns a new array.
        /// </summary>
        public SmsRecord[] SimSmsArray
        {
            get
            {
                return this.smsRecordList.ToArray();
            }
        }

        /// <summary>
        /// Any exception is traced and gives null, which GetSimThreadList skips. The body text
        /// comes from plain-text attachment rows; once real attachments exist, that text is moved
        /// to Subject.
        /// </summary>
        private SmsRecord ParseSmsItem(DBSmsItem smsItem)
        {
            try
            {
                SmsRecord sms = new SmsRecord();
                sms.Id = smsItem.id;
                sms.Time = ConvertTimeStamp(smsItem.timeStamp);
                sms.Locked = false;

                // Number stays null when the sender address is empty.
                if (!string.IsNullOrEmpty(smsItem.sendersAddress))
                {
                    sms.Number = smsItem.sendersAddress;
                }

                sms.ContactId = smsItem.sendersId.ToString();
                // Type strings other than these two leave SmsType at its default; a message
                // without attachments is set to Sms further down anyway.
                switch (smsItem.type)
                {
                    case "application/vnd.blackberry.sms":
                        sms.SmsType = SmsType.Sms;
                        break;
                    case "application/vnd.blackberry.mms":
                        sms.SmsType = SmsType.Mms;
                        break;
                }

                sms.ThreadId = smsItem.threadId;

                List<DBAttachItem> dbAttachs = QueryAttachById(smsItem.id);
                List<BB10SmsAttachRecord> attachList = new List<BB10SmsAttachRecord>();
                foreach (DBAttachItem dbAttach in dbAttachs)
                {
                    // A plain-text row with no path at index 0 is message body: it joins Content,
                    // with a newline between several such rows, and is not turned into an
                    // attachment.
                    if (dbAttach.type == "text/plain" && string.IsNullOrEmpty(dbAttach.path) && dbAttach.attIndex == 0)
                    {
                        if (!string.IsNullOrEmpty(sms.Content))
                        {
                            sms.Content += "\n";
                        }
                        sms.Content += dbAttach.bodyBytes;
                    }
                    else
                    {
                        // Each other row becomes an attachment record; rows that resolve to no
                        // file come back null and are skipped.
                        BB10SmsAttachRecord attach = ParseAttachItem(dbAttach, sms.Time);
                        if (attach != null)
                        {
                            attachList.Add(attach);
                        }
                    }
                }

                sms.Attachments = attachList.ToArray();
                // With no attachments left, SmsType is forced to Sms, so an MMS row whose
                // attachments were all dropped is reported as Sms.
                if (sms.Attachments.Length > 0)
                {
                    sms.Subject = sms.Content;
                    sms.Content = string.Empty;
                }
                else
                { 
                    sms.SmsType = SmsType.Sms;
                }

                // Folder ids other than 1 to 4 leave SendState at its default.
                switch (smsItem.folderId)
                {
                    // Inbox messages are read only when status equals 1. Draft, sent and pending
                    // messages are marked read; in any other folder Read keeps its default of false.
                    case 1:// sms inbox
                        sms.SendState = SmsSendState.Received;
                        sms.Read = smsItem.status == 1;
                        break;
                    case 2:// sms draft
                        sms.SendState = SmsSendState.Draft;
                        sms.Read = true;
                        break;
                    case 3:
                        sms.SendState = SmsSendState.Sent;
                        sms.Read = true;
                        break;
                    case 4:
                        sms.SendState = SmsSendState.Pending;
                        sms.Read = true;
                        break;
                }
                return sms;
            }
            catch(Exception e)
            {
                Trace.WriteLine("<MT_BB> ParseSmsItem SimDB Error: " + e.Message);
            }
            return null;
        } // end of function ParseSmsItem

        /// <summary>
        /// Builds an attachment record whose added and modified times are the owning message's
        /// time. It returns null when no local file can be set as Path or when any step throws, so
        /// the caller drops the attachment. Path comes from the mapped device path, a search of the
        /// media folder, or, for a text attachment without a path, a file written from its body.
        /// </summary>
        private BB10SmsAttachRecord ParseAttachItem(DBAttachItem dbAttach, DateTime ownerTime)
        {
            try
            {
                BB10SmsAttachRecord attach = new BB10SmsAttachRecord();
                attach.AddedTime = attach.ModifiedTime = ownerTime;
                // For a name of pic.jpg the extension is jpg; a name without a dot gives an empty
                // extension.
                attach.Extension = Path.GetExtension(dbAttach.name).TrimStart(new char[] { '.' });
                attach.FileName = dbAttach.name;
                attach.Id = dbAttach.rowId;
                attach.MediaType = GetAttachType(dbAttach.type);
                // The extension decides the MIME type first; the database type is used only when
                // the extension gives none.
                attach.MimeType = MimeTypes.MimeTypeByExtension(attach.Extension);
                if (string.IsNullOrEmpty(attach.MimeType))
                {
                    attach.MimeType = dbAttach.type;
                }
                attach.StoreMedium = StoreMedium.SDCard;
                attach.Title = dbAttach.name;

                attach.Type = dbAttach.type;
                if (!string.IsNullOrEmpty(dbAttach.path))
                {
                    // An unknown device path maps to an empty string.
                    string localPath = GetLocalPath(dbAttach.path);

                    if (!string.IsNullOrEmpty(localPath) && File.Exists(localPath))
                    {
                        // The copy happens only when the file name differs and the attachment name
                        // has an extension. For example, a stored file named 1234 with the name
                        // pic.jpg and rowId 7 is copied to NewAttachFiles/7/pic.jpg.
                        if (!(Path.GetFileName(localPath) == dbAttach.name) && !string.IsNullOrEmpty(attach.Extension))
                        {
                            // change file name
                            string newFile = GetNewAttachPath(Path.Combine(dbAttach.rowId.ToString(), dbAttach.name));
                            Directory.CreateDirectory(Path.GetDirectoryName(newFile));
                            File.Copy(localPath, newFile, true);
                            attach.Path = newFile;
                        }
                        else{
                            attach.Path = localPath;
                        }
                        // Size is read from whichever file Path now names, the copy or the
                        // original.
                        var fileInfo = new FileInfo(attach.Path);
                        attach.Size = fileInfo.Length;
                    }
                    else
                    {
                        Trace.WriteLine("<MT_BB>Sim Attach can't find path: " + dbAttach.path);
                        // localPath may be empty here; GetAttachFile then finds no /media/ segment
                        // and returns null, leaving Path unset.
                        FileInfo fileInfo = GetAttachFile(localPath, attach.Title, attach.Extension);
                        if (fileInfo != null)
                        {
                            attach.Path = fileInfo.FullName;
                            attach.Size = fileInfo.Length;
                        }
                        else
                        {
                            Trace.WriteLine("<MT_BB>Sim Attach still can't find path: " + dbAttach.path);
                        }
                    }
                }

                if (string.IsNullOrEmpty(dbAttach.path) && attach.MediaType == MediaType.Txt)
                {
                    // Any failure while writing is ignored; Path then stays empty and the
                    // attachment is dropped below.
                    try{
                        // The stored body is a string, so it is turned back into bytes with the
                        // system default encoding before being written out.
                        byte[] fileBytes = System.Text.Encoding.Default.GetBytes(dbAttach.bodyBytes);
                        string localPath = GetNewAttachPath(Path.Combine(dbAttach.rowId.ToString(), dbAttach.name));
                        Directory.CreateDirectory(Path.GetDirectoryName(localPath));
                        // Names ending in .cs.txt or .xls.txt lose their last four characters,
                        // both on disk and in the record: a.xls.txt becomes a.xls with extension
                        // xls.
                        if (dbAttach.name.EndsWith(".cs.txt") || dbAttach.name.EndsWith(".xls.txt"))
                        {
                            localPath = localPath.Substring(0, localPath.Length - 4);
                            dbAttach.name = dbAttach.name.Substring(0, dbAttach.name.Length - 4);
                            attach.Title = dbAttach.name;

                            attach.Extension = Path.GetExtension(dbAttach.name).TrimStart(new char[] { '.' });
                            attach.FileName = dbAttach.name;
                        }
                        // FileMode.Create overwrites a file left by an earlier run with the same
                        // rowId and name.
                        using (FileStream stream = new FileStream(localPath, FileMode.Create, FileAccess.ReadWrite))
                        {
                            stream.Write(fileBytes, 0, fileBytes.Length);
                            stream.Close();
                        }
                        var fileInfo = new FileInfo(localPath);
                        attach.Path = fileInfo.FullName;
                        attach.Size = fileInfo.Length;
                    }
                    catch{
                    }
                }

                // When the name had no extension, it is taken from the resolved file and appended:
                // name photo with file x.jpg gives FileName and Title photo.jpg.
                if (string.IsNullOrEmpty(attach.Extension) && !string.IsNullOrEmpty(attach.Path))
                {
                    attach.Extension = Path.GetExtension(attach.Path).TrimStart(new char[] { '.' });
                    if (!string.IsNullOrEmpty(attach.Extension))
                    {
                        attach.FileName = attach.Title = dbAttach.name + "." + attach.Extension;
                    }
                }

                attach.Thumbnail = null;

                if (string.IsNullOrEmpty(attach.Path))
                {
                    return null;
                }
                return attach;
            }
            catch (Exception e)
            {
                Trace.WriteLine("<MT_BB> SimDB ParseAttachItem Error: " + e.Message);
            }
            return null;
        }

        /// <summary>
        /// Combines a relative name with newAttachDir and throws IOException when the full path
        /// leaves that folder, for example for a name containing ../. The trailing separator on
        /// baseDir keeps a sibling such as NewAttachFilesX from passing the prefix test, and the
        /// test ignores case on Windows only. The combined path, not the full one, is returned.
        /// </summary>
        private string GetNewAttachPath(string name)
        {
            string combined = Path.Combine(this.newAttachDir, name);
            string baseDir = Path.GetFullPath(this.newAttachDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(combined);
            StringComparison comparison = OSUtils.IsWindows ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            if (!fullPath.StartsWith(baseDir, comparison))
            {
                throw new IOException("Attachment name is outside the attachment folder: " + name);
            }
            return combined;
        }

        /// <summary>
        /// Searches only when the path has a /media/ segment: GetPath picks the folder just below
        /// the media folder, and every file under it is checked, first by its name as is, then with
        /// the name re-read as UTF-8.
        /// </summary>
        private FileInfo GetAttachFile(string path, string title, string extension)
        {
            path = path.Replace("\\", "/");
            if (!path.Contains("/media/"))
            {
                return null;
            }
            string dirPath = GetPath(path);
            FileInfo findFile = null;
            if (Directory.Exists(dirPath))
            {
                DirectoryInfo folder = new DirectoryInfo(dirPath);
                FileInfo[] files = folder.GetFiles("*", SearchOption.AllDirectories);
                findFile = GetAttachFile(files, title, extension, false);
                if (findFile == null)
                {
                    findFile = GetAttachFile(files, title, extension, true);
                }
            }
            return findFile;
        }

        /// <summary>
        /// Walks up until the parent folder name ends with media, ignoring case, and returns the
        /// folder just below it; for /r/M/media/photos/a.jpg it returns /r/M/media/photos.
        /// </summary>
        private string GetPath(string path)
        {
            string directoryPath = Path.GetDirectoryName(path);
            if (directoryPath.ToLower().EndsWith("media"))
            {
                return path;
            }
            return GetPath(directoryPath);
        }

        /// <summary>
        /// Keeps files whose extension matches, ignoring case, or all files when extension is
        /// empty, and whose name contains title; among several matches the largest file wins. With
        /// changeEncode the name's bytes in the default encoding are decoded as UTF-8 before
        /// comparing. Errors are traced and the best match so far is returned.
        /// </summary>
        private FileInfo GetAttachFile(FileInfo[] files, string title, string extension, bool changeEncode)
        {
            FileInfo findFile = null;
            try{
                foreach (FileInfo file in files)
                {
                    if (!string.IsNullOrEmpty(extension) && file.Extension.TrimStart('.').ToLower() != extension.ToLower())
                    {
                        continue;
                    }
                    string fileName = file.Name;
                    if (changeEncode)
                    {
                        byte[] byteArray = System.Text.Encoding.Default.GetBytes(fileName);
                        fileName = System.Text.Encoding.UTF8.GetString(byteArray);
                    }
                    if (fileName.Contains(title))
                    {
                        if (findFile == null)
                        {
                            findFile = file;
                        }
                        else
                        {
                            if (findFile.Length < file.Length)
                            {
                                findFile = file;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("<MT_BB> GetAttachFile Error: " + e.Message);
            }
            return findFile;
        }

        /// <summary>
        /// The audio, image and video checks ignore case and look for the text anywhere in the
        /// type; text/plain and text/x-vcard must match exactly. Everything else, including an
        /// empty type, is None.
        /// </summary>
        private MediaType GetAttachType(string type)
        {
            // 图片(image/*), 视频(video/*), 音频(audio/*)
            if (string.IsNullOrEmpty(type))
            {
                return MediaType.None;
            }
            if (type.ToLower().Contains("audio/"))
            {
                return MediaType.Audio;
            }
            if (type.ToLower().Contains("image/"))
            {
                return MediaType.Image;
            }
            if (type.ToLower().Contains("video/"))
            {
                return MediaType.Video;
            }
            switch (type)
            {
                case "text/plain":
                    return MediaType.Txt;
                case "text/x-vcard":
                    return MediaType.Contacts;
                case "text/x-vcalendar":
                case "application/bb.location":
                default:
                    break;
            }
            return MediaType.None;
        }

        /// <summary>
        /// Maps a device path into the backup; any failure or unknown prefix gives an empty string.
        /// For /accounts/1000/shared/photos/x/a.jpg only the first folder, photos, is kept, giving
        /// M/media/photos under the root, and BlackBerry10Utils.FindFile looks there for a.jpg. A
        /// shared path with no folder after the prefix makes Substring throw and yields an empty
        /// string. Text messaging paths are rebased onto textSmsDir.
        /// </summary>
        private string GetLocalPath(string devPath)
        {
            string localPath = string.Empty;
            try{
                if (devPath.StartsWith("/accounts/1000/shared/"))
                {
                    string fileName = Path.GetFileName(devPath);
                    string relPath = devPath.Replace("/accounts/1000/shared/", "");
                    relPath = relPath.Substring(0, relPath.IndexOf("/"));
                    localPath = Path.Combine(this.rootDir, @"M/media");
                    localPath = Path.Combine(localPath, relPath);
                    if (!OSUtils.IsWindows)
                        localPath = localPath.Replace('\\', '/');
                    else
                        localPath = localPath.Replace('/', '\\');

                    localPath = BlackBerry10Utils.FindFile(localPath, fileName);  
                }
                else if (devPath.StartsWith("/var/db/text_messaging/"))
                {
                    localPath = devPath.Replace("/var/db/text_messaging/", "");
                    localPath = Path.Combine(this.textSmsDir, localPath);
                }
                else if (devPath.StartsWith("/accounts/1000/_startup_data/sysdata/text_messaging/"))
                {
                    localPath = devPath.Replace("/accounts/1000/_startup_data/sysdata/text_messaging/", "");
                    localPath = Path.Combine(this.textSmsDir, localPath);
                }
                else
                {
                    Trace.WriteLine("BlackBerry Unknown Path: " + devPath);
                }

                // Separators are normalised for the host platform on every branch.
                if (!OSUtils.IsWindows)
                    localPath = localPath.Replace('\\', '/');
                else
                    localPath = localPath.Replace('/', '\\');
            }
            catch (Exception e)
            {
                Trace.WriteLine("<MT_BB> GetLocalPath Error: " + e.Message);
            }
            return localPath;
        }

        /// <summary>
        /// Treats the value as milliseconds since the Unix epoch. The UTC time is shifted to local
        /// time with the offset at that date, so daylight-saving changes are applied per date.
        /// </summary>
        private DateTime ConvertTimeStamp(long timeStamp)
        {
            DateTime refTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return refTime.AddMilliseconds(timeStamp).ToLocalTime();
        }

        /// <summary>
        /// One query here, then one per thread for messages and contacts and one per message for
        /// attachments.
        /// </summary>
        private List<DBThreadItem> QueryAllDBThreads()
        {
            return helper.ExecuteDataList<DBThreadItem>(GetAllThread_10_2_0);
        }

        private List<DBAttachItem> QueryAttachById(int msgId)
        {
            // Parameter names must match the placeholders in the query strings.
            SQLiteParameter parameter = new SQLiteParameter("@id", msgId);
            return helper.ExecuteDataList<DBAttachItem>(GetAttahById_10_2_0, parameter);
        }

        private List<DBSmsItem> QuerySmsById(int threadId)
        {
            SQLiteParameter parameter = new SQLiteParameter("@threadId", threadId);
            return helper.ExecuteDataList<DBSmsItem>(GetSmsById_10_2_0, parameter);
        }

        private List<DBContactItem> QueryContactById(int threadId)
        {
            SQLiteParameter parameter = new SQLiteParameter("@threadId", threadId);
            return helper.ExecuteDataList<DBContactItem>(GetContactById_10_2_0, parameter);
        }

        /// <summary>
        /// Row shapes for the queries: field names match the column aliases, and -1 or an empty
        /// string is the starting value of each field.
        /// </summary>
        private class DBAttachItem
        {
            [Obfuscation]
            public int rowId = -1;
            [Obfuscation]
            public string name = string.Empty;
            [Obfuscation]
            public string type = string.Empty;
            [Obfuscation]
            public string path = string.Empty;
            [Obfuscation]
            public string iconPath = string.Empty;
            [Obfuscation]
            public int msgId = -1;
            [Obfuscation]
            public string encoding = string.Empty;
            /// <summary>
            /// Holds the body column as text; ParseSmsItem and ParseAttachItem use it as message
            /// text or as file content.
            /// </summary>
            [Obfuscation]
            public string bodyBytes = string.Empty;
            [Obfuscation]
            public int attIndex = -1;
        }

        private class DBContactItem
        {
            [Obfuscation]
            public int contactId = -1;
            [Obfuscation]
            public int threadId = -1;
            [Obfuscation]
            public string name = string.Empty;
            [Obfuscation]
            public string address = string.Empty;
        }

        private class DBThreadItem
        {
            [Obfuscation]
            public int threadId = -1;
            [Obfuscation]
            public int accountId = -1;
            [Obfuscation]
            public int status = -1;
            [Obfuscation]
            public string subject = string.Empty;
            [Obfuscation]
            public string name = string.Empty;
            [Obfuscation]
            public long timeStamp = -1;
        }

        private class DBSmsItem
        {
            [Obfuscation]
            public int id = -1;
            [Obfuscation]
            public string type = string.Empty;
            [Obfuscation]
            public int accountId = -1;
            [Obfuscation]
            public int folderId = -1;
            [Obfuscation]
            public int threadId = -1;
            [Obfuscation]
            public string subject = string.Empty;
            /// <summary>
            /// Milliseconds since the Unix epoch, as read by ConvertTimeStamp.
            /// </summary>
            [Obfuscation]
            public long timeStamp = -1;
            [Obfuscation]
            public int status = -1;
            [Obfuscation]
            public int transmissionStatus = -1;
            [Obfuscation]
            public int inbound = -1;
            [Obfuscation]
            public string sendersName = string.Empty;
            [Obfuscation]
            public string sendersAddress = string.Empty;
            [Obfuscation]
            public int sendersId = -1;
        }
    }
}
