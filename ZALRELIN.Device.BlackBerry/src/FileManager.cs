using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Security.Authentication;
using ICSharpCode.SharpZipLib.Zip;
using ZALRELIN.Device.BlackBerry.Serialization;

namespace ZALRELIN.Device.BlackBerry
{
    /// <summary>
    /// Reads a classic backup file: a zip holding one file a database under Databases/ (e.g.
    /// "Databases/SMS Messages.dat"), each a run of records in the layout the Load*Block parsers
    /// read. The file stays open until Close; the records are parsed once and kept by kind. An
    /// encrypted backup gives no records.
    /// </summary>
    internal class FileManager : IFileManager
    {
        const string DatabaseFolder = "Databases/";
        const string DatabaseExtension = ".dat";
        const string ContactDatabase = "Address Book - All";
        const string CallLogDatabase = "Phone Call Logs";
        const string CallHistoryDatabase = "Phone History";
        const string SmsDatabase = "SMS Messages";
        const string FileDatabase = "Content Store";
        /// <summary>
        /// Database id, record length, version, handle and unique id.
        /// </summary>
        const int RecordHeaderLength = 13;

        string path;
        ZipFile zip;
        bool isEncryption;
        Dictionary<Type, Array> contents = new Dictionary<Type, Array>();

        public FileManager(BlackBerryDevice device, string path)
        {
            this.path = path;
            if (OpenZip() != null)
            {
                foreach (ZipEntry entry in zip)
                {
                    if (entry.IsCrypted)
                        isEncryption = true;
                }
            }
        }

        public bool IsEncryption
        {
            get { return isEncryption; }
        }

        /// <summary>
        /// The records of one kind: CalllogRecord, ContactRecord, ContactGroupRecord,
        /// MsgThreadRecord or FileRecord. Never null.
        /// </summary>
        public T[] LoadContent<T>() where T : class
        {
            lock (contents)
            {
                Array content;
                if (!contents.TryGetValue(typeof(T), out content))
                {
                    if (typeof(T) == typeof(ContactRecord) || typeof(T) == typeof(ContactGroupRecord))
                        LoadContacts();
                    else if (typeof(T) == typeof(CalllogRecord))
                        contents[typeof(T)] = LoadCalls();
                    else if (typeof(T) == typeof(MsgThreadRecord))
                        contents[typeof(T)] = LoadThreads();
                    else if (typeof(T) == typeof(FileRecord))
                        contents[typeof(T)] = Read(FileDatabase, name => new LoadPhotoBlock<FileRecord>(name)).ToArray();
                    else
                        contents[typeof(T)] = new T[0];
                    content = contents[typeof(T)];
                }
                return (T[])content;
            }
        }

        /// <summary>
        /// Lets go of the backup file; the records already read stay.
        /// </summary>
        public void Close()
        {
            lock (contents)
            {
                if (zip != null)
                {
                    zip.Close();
                    zip = null;
                }
            }
        }

        ZipFile OpenZip()
        {
            try
            {
                if (zip == null)
                    zip = new ZipFile(path);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Open BlackBerry backup error:" + ex.Message);
            }
            return zip;
        }

        byte[] ReadDatabase(string database)
        {
            if (isEncryption || OpenZip() == null)
                return null;
            ZipEntry entry = zip.GetEntry(DatabaseFolder + database + DatabaseExtension);
            if (entry == null)
                return null;
            using (Stream input = zip.GetInputStream(entry))
            using (MemoryStream output = new MemoryStream())
            {
                input.CopyTo(output);
                return output.ToArray();
            }
        }

        /// <summary>
        /// Hands each record of the database to a new parser and keeps what it gives. The record
        /// length, counted from the byte after it, finds the next record whatever the parser read.
        /// </summary>
        List<T> Read<T>(string database, Func<string, BaseLoadBlock<T>> newParser) where T : class
        {
            List<T> records = new List<T>();
            byte[] data = ReadDatabase(database);
            int start = 0;
            while (data != null && start + RecordHeaderLength <= data.Length)
            {
                int lengthAt = start + (BitConverter.ToInt16(data, start) < 0 ? 8 : 2);
                int next = lengthAt + 4 + BitConverter.ToInt32(data, lengthAt);
                if (next <= start || next > data.Length)
                    break;
                BaseLoadBlock<T> parser = newParser(database);
                parser.ParseBlock(data, start);
                try
                {
                    T record = parser.Data;
                    if (record != null)
                        records.Add(record);
                }
                catch (Exception ex)
                {
                    // A parser that failed has no record to give.
                    Trace.WriteLine("Skip BlackBerry record of " + database + ":" + ex.Message);
                }
                start = next;
            }
            return records;
        }

        Array LoadCalls()
        {
            List<CalllogRecord> calls = Read(CallLogDatabase, name => new LoadCallLogBlock<CalllogRecord>(name));
            calls.AddRange(Read(CallHistoryDatabase, name => new LoadCallHistoryBlock<CalllogRecord>(name)));
            for (int i = 0; i < calls.Count; i++)
                calls[i].Id = i + 1;
            return calls.ToArray();
        }

        /// <summary>
        /// Numbers the contacts, and makes one group for each group name the contacts carry.
        /// </summary>
        void LoadContacts()
        {
            List<ContactRecord> contacts = new List<ContactRecord>();
            List<ContactGroupRecord> groups = new List<ContactGroupRecord>();
            foreach (InnerContactRecord inner in Read(ContactDatabase, name => new LoadContactBlock<InnerContactRecord>(name)))
            {
                ContactRecord contact = inner.Record;
                contact.Id = contacts.Count + 1;
                List<ContactRecord.GroupPropertyRecord> memberships = new List<ContactRecord.GroupPropertyRecord>();
                foreach (ContactGroupRecord named in inner.Groups)
                {
                    ContactGroupRecord group = groups.Find(g => g.Name == named.Name);
                    if (group == null)
                    {
                        group = named;
                        group.Id = groups.Count + 1;
                        groups.Add(group);
                    }
                    memberships.Add(new ContactRecord.GroupPropertyRecord { Id = memberships.Count + 1, GroupId = group.Id });
                }
                contact.Groups = memberships.ToArray();
                contacts.Add(contact);
            }
            contents[typeof(ContactRecord)] = contacts.ToArray();
            contents[typeof(ContactGroupRecord)] = groups.ToArray();
        }

        /// <summary>
        /// Puts the messages of one session (or, with none, of one number) into one thread, which
        /// shows its latest message.
        /// </summary>
        Array LoadThreads()
        {
            List<MsgThreadRecord> threads = new List<MsgThreadRecord>();
            Dictionary<string, List<MsgItemRecord>> sessions = new Dictionary<string, List<MsgItemRecord>>();
            List<string> order = new List<string>();
            foreach (InnerSMSRecord sms in Read(SmsDatabase, name => new SMSLoadBlock<InnerSMSRecord>(name)))
            {
                string key = sms.SessionId != 0 ? sms.SessionId.ToString() : sms.Record.Number;
                if (!sessions.ContainsKey(key))
                {
                    sessions[key] = new List<MsgItemRecord>();
                    order.Add(key);
                }
                sessions[key].Add(sms.Record);
            }
            int messageId = 0;
            foreach (string key in order)
            {
                MsgThreadRecord thread = new MsgThreadRecord();
                thread.Id = threads.Count + 1;
                thread.Items = sessions[key].ToArray();
                List<string> numbers = new List<string>();
                foreach (MsgItemRecord item in thread.Items)
                {
                    item.Id = ++messageId;
                    item.ThreadId = thread.Id;
                    if (!item.Read)
                        thread.UnReadCount++;
                    if (thread.Snippet == null || item.Time >= thread.Time)
                    {
                        thread.Time = item.Time;
                        thread.Snippet = item.Content;
                    }
                    foreach (string number in (item.Number ?? string.Empty).Split(','))
                    {
                        if (number.Length > 0 && !numbers.Contains(number))
                            numbers.Add(number);
                    }
                }
                thread.MessageCount = thread.Items.Length;
                thread.AllRead = thread.UnReadCount == 0;
                thread.Numbers = numbers.ToArray();
                thread.DisplayName = string.Join(",", thread.Numbers);
                threads.Add(thread);
            }
            return threads.ToArray();
        }

        #region IFileManager

        /// <summary>
        /// The device files handed out (the photos) are the copies taken out of the backup.
        /// </summary>
        public IAsyncTask GetFile(string deviceFile, IFileConsumer storage, SyncCompletedHandler completed, object userState)
        {
            AsyncTask task = new FileProvider(deviceFile).CopyToAsync(storage, completed, userState);
            task.Start();
            return task;
        }

        public IDevicePath Path
        {
            get { throw new NotSupportedException(); }
        }

        public IAsyncTask PutFile(string deviceFile, string pcFile, SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }

        public IAsyncTask PutFile(string deviceFile, IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }

        public Stream Open(string deviceFile, FileStreamAccess mode, FileOptions options)
        {
            throw new NotSupportedException();
        }

        public bool Delete(string path)
        {
            throw new NotSupportedException();
        }

        public bool Rename(string existingFileName, string newFileName)
        {
            throw new NotSupportedException();
        }

        public IAsyncTask MoveFile(string srcFileName, string destFileName, bool copy, SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }

        public long FileSize(string path)
        {
            throw new NotSupportedException();
        }

        public bool CreateDirectory(string path)
        {
            throw new NotSupportedException();
        }

        public bool DeleteDirectory(string path, bool recursive)
        {
            throw new NotSupportedException();
        }

        public bool Exists(string path)
        {
            throw new NotSupportedException();
        }

        public bool IsDirectory(string path)
        {
            throw new NotSupportedException();
        }

        public IDeviceFileInfo GetFileInfo(string path)
        {
            throw new NotSupportedException();
        }

        public string GetFileHash(string path, HashAlgorithmType algorithmType)
        {
            throw new NotSupportedException();
        }

        public IDeviceFileInfo[] GetFiles(string path)
        {
            throw new NotSupportedException();
        }

        public IDeviceFileInfo[] GetDirectories(string path)
        {
            throw new NotSupportedException();
        }

        public IDeviceFileInfo[] GetFileAndDirectories(string path)
        {
            throw new NotSupportedException();
        }

        public IAsyncTask GetThumbnail(IFileConsumer storage, string path, Size resolution, SyncCompletedHandler completed, object userState)
        {
            throw new NotSupportedException();
        }

        public IAsyncTask Search(string path, string key, SyncCompletedHandler completed, SyncPageReadHandler pageCompleted, object userState)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
