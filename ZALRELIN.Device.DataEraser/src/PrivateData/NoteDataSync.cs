/*
 * Background task that deletes selected notes from the notes database in a backup, choosing the
 * pre-iOS 9 or the iOS 9 database file by the device's major version. OnWork first purges notes
 * already marked deleted, then deletes each selected note, then scrubs deleted data from the file;
 * below version 9 it also updates that file's manifest entry. For deleted notes flagged as iCloud
 * on versions below 9, DeleteNote writes an operations file built by
 * EraserNoteiCloud.CreateDelNoteiCloudCmd and registers it, with its parent directories, in
 * Manifest.mbdb.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using ZALRELIN.Serialization;

using ZALRELIN.Common;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Device.DataEraser.Common;
using ZALRELIN.Device;

namespace ZALRELIN.Device.DataEraser.PrivateData
{
    internal class NoteDataSync : AsyncTask
    {
        private WipeDevice owner;
        private ICollection checkDeletedList;

        public NoteDataSync(WipeDevice owner, ICollection checkDeletedList, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
            this.checkDeletedList = checkDeletedList;
        }

        protected override bool OnWork(object userstate)
        {
            // 修改note数据库
            bool result = this.EraserNoteiOS9FromSql();

            // Each step runs only if the one before returned true. EraserNoteiOS9FromSql returns
            // true in every path that does not throw, so a false result comes from DeleteNote or
            // later.
            if (result)
            {
                result = this.DeleteNote();
                if (result)
                {
                    if (result)
                    {
                        // Below iOS 9 the older notes file is scrubbed and its manifest entry is
                        // updated under a fixed file id. From version 9 on, only the scrub runs.
                        if (owner.Version.Major < 9)
                        {
                            result = EraserSqliteDBHelper.EraserDBDeletedData(owner.BackupDirectoryInfo.NotesDBFullPath);

                            if (result)
                            {
                                result = MbdbFileHelper.UpdateMbdbFile(owner.BackupDirectoryInfo.FullName,
                                    owner.Version,
                                    "ca3bc056d4da0bbf88b5fb3be254f3b7147e639c",
                                    owner.BackupDirectoryInfo.NotesDBFullPath);
                            }
                        }
                        else
                        {
                            result = EraserSqliteDBHelper.EraserDBDeletedData(owner.BackupDirectoryInfo.NotesDBFullPath_iOS9);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Progress share per note, for example 0.2 for five selected notes; 1.0 when the selection
        /// is null or empty.
        /// </summary>
        private double GetPerProgress()
        {
            double result = 1.0;
            if (this.checkDeletedList != null && this.checkDeletedList.Count > 0)
            {
                result = 1.0 / checkDeletedList.Count;
            }
            return result;
        }

        /// <summary>
        /// Returns true when nothing is selected or the database file is missing, and false on
        /// cancellation or the first failed delete. Recovered items are skipped. After each
        /// successful delete, the note's iCloud info is read and kept if it is flagged as iCloud.
        /// After the loop, and only below version 9, those entries go to CreateDeleteiCloudNode,
        /// whose result does not change the return value.
        /// </summary>
        private bool DeleteNote()
        {
            bool result = true;
            if (this.checkDeletedList != null && this.checkDeletedList.Count > 0)
            {
                double perProess = this.GetPerProgress();

                string notespath = this.owner.BackupDirectoryInfo.NotesDBFullPath_iOS9;
                if (this.owner.Version.Major < 9)
                {
                    notespath = this.owner.BackupDirectoryInfo.NotesDBFullPath;
                }

                if (File.Exists(notespath))
                {
                    List<NoteItemiCloudInfo> noteicloudlist = new List<NoteItemiCloudInfo>();

                    using (IEraserNotesDB noteDb = EraserNotesDB.GetDB(notespath, owner.Version, false))
                    {
                        foreach (INoteItem item in this.checkDeletedList)
                        {
                            // Progress advances before the cancellation check, so the step for the
                            // item being cancelled is still counted.
                            this.OnStepChanged(perProess);

                            if (this.IsCancelled)
                            {
                                return false;
                            }

                            if (item.IsRecovered())
                            {
                                result = true;
                            }
                            else
                            {
                                result = noteDb.DeleteItem(item);

                                if (result)
                                {
                                    NoteItemiCloudInfo icloudinfo = noteDb.GetNoteItemiCloudInfo(item);
                                    if (icloudinfo != null && icloudinfo.biCloud)
                                    {
                                        noteicloudlist.Add(icloudinfo);
                                    }
                                }
                                else
                                {
                                    Loger.WriteLine("Note data sync delete failed: " + item.Title, LogLevel.Error);
                                    return false;
                                }
                            }
                        }
                    }

                    if (noteicloudlist.Count > 0 && owner.Version.Major < 9)
                    {
                        this.CreateDeleteiCloudNode(noteicloudlist);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 擦除 iOS9以后的note数据
        /// </summary>
        private bool EraserNoteiOS9FromSql()
        {
            string notespath = this.owner.BackupDirectoryInfo.NotesDBFullPath_iOS9;
            if (this.owner.Version.Major < 9)
            {
                notespath = this.owner.BackupDirectoryInfo.NotesDBFullPath;
            }

            if (File.Exists(notespath))
            {
                using (IEraserNotesDB noteDb = EraserNotesDB.GetDB(notespath, owner.Version, false))
                {
                    noteDb.RemoveDeletedNotes();
                    noteDb.Dispose();
                }
            }

            return true;
        }

        /// <summary>
        /// 删除icloud上的数据
        /// </summary>
        private bool CreateDeleteiCloudNode(List<NoteItemiCloudInfo> icloudlist)
        {
            string mbdbfilepath = Path.Combine(owner.BackupDirectoryInfo.FullName, "Manifest.mbdb");
            if (System.IO.File.Exists(mbdbfilepath)
                && icloudlist != null
                && icloudlist.Count > 0
                && !string.IsNullOrEmpty(icloudlist[0].StoreName))
            {
                string domain = "HomeDomain";

                string icloudname = icloudlist[0].StoreName;

                // /Library/DataAccess
                string iclouddatapath = "Library/DataAccess";
                // /Library/DataAccess/iCloud-含有@或还有- 或者 iCloud
                string iclouddid = "Library/DataAccess/iCloud-" + icloudname;
                // /Library/DataAccess/iCloud-iCloud/.OfflineCache
                string iclouddidobj = iclouddid + "/.OfflineCache";

                // The three directory records are inserted parent first: Library/DataAccess, then
                // the account folder, then its .OfflineCache. Each goes under HomeDomain with no
                // local file and no old hash.
                this.InsertiCloudRecord(mbdbfilepath, domain, iclouddatapath,
                    string.Empty, string.Empty, MbdbFileType.Dir);

                this.InsertiCloudRecord(mbdbfilepath, domain, iclouddid,
                    string.Empty, string.Empty, MbdbFileType.Dir);

                this.InsertiCloudRecord(mbdbfilepath, domain, iclouddidobj,
                    string.Empty, string.Empty, MbdbFileType.Dir);

                return CreateiCloudCmdFile(mbdbfilepath, icloudname, EraserNoteiCloud.CreateDelNoteiCloudCmd(icloudlist));
            }
            return false;
        }


        /// <summary>
        /// 创建icloud删除命令
        /// </summary>
        private bool CreateiCloudCmdFile(string mbdbfilePath, string icloudName, byte[] cmd)
        {
            if (!string.IsNullOrEmpty(mbdbfilePath)
                && System.IO.File.Exists(mbdbfilePath)
                && cmd != null
                && !string.IsNullOrEmpty(icloudName))
            {
                string icloudDomain = "HomeDomain";

                // 会写本底包文件里面 为相对路径
                string icloudpath = "Library/DataAccess/iCloud-" + icloudName + @"/.OfflineCache/operations";

                string icloudfileid = BackupService.GetBackupFileId("HomeDomain", icloudpath);

                string operationlocalpath = owner.BackupDirectoryInfo.GetBackupFilePath(icloudfileid);

                if (cmd != null && cmd.Length > 0)
                {
                    string oldhash = string.Empty;
                    if (System.IO.File.Exists(operationlocalpath))
                    {
                        oldhash = HashHelper.ComputeFileSHA1(operationlocalpath, true);
                        System.IO.File.Delete(operationlocalpath);
                    }

                    // FileMode.CreateNew throws if the file still exists, and the delete above
                    // removes any earlier file first.
                    using (FileStream fs = new FileStream(operationlocalpath, FileMode.CreateNew))
                    {
                        fs.Write(cmd, 0, cmd.Length);
                        fs.Close();
                    }

                    return InsertiCloudRecord(mbdbfilePath, icloudDomain, icloudpath, oldhash, operationlocalpath, MbdbFileType.File);
                }
            }
            return false;
        }


        /// <summary>
        /// The file id comes from domain and path. A directory gets a record with no local content;
        /// a file gets a record read from localpath, flagged by whether an old hash is present.
        /// MbdbFileHelper.InsertRecord then writes the record with oldHash and localpath.
        /// </summary>
        private bool InsertiCloudRecord(string mbdbfilePath, string domain, string path, string oldHash, string localpath, MbdbFileType type)
        {
            MBFileRecord record = null;
            string fileid = BackupService.GetBackupFileId(domain, path);
            if (type == MbdbFileType.Dir)
            {
                record = MBFileRecord.CreateDir(null, fileid, domain, path);
            }
            else
            {
                record = MBFileRecord.CreateFile(new FileConsumer(localpath), fileid, domain, path, !string.IsNullOrEmpty(oldHash));
            }

            return MbdbFileHelper.InsertRecord(mbdbfilePath, record, oldHash, localpath);
        }
    }
}
