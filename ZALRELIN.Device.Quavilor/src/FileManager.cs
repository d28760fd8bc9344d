/*
 * Reads data out of one extracted backup folder. ParseDBContent unpacks a message or call-log
 * archive into a DecryptData working folder once, then runs a select over the SQLite file found
 * there. ParseXMLContent looks for an already decrypted XML file under the same folder; if it is
 * absent, the device's Decrypter produces it before parsing. GetFile copies a file into a consumer
 * stream on a started AsyncTask. Work files stay on disk, so later calls reuse them instead of
 * unpacking again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZALRELIN.Common;
using ZALRELIN.Common.Data;

using ZALRELIN.Device.Quavilor.Utility;
namespace ZALRELIN.Device.Quavilor
{
    internal class FileManager
    {
        private QuavilorBackupDevice device;
        private String filePath;
        private String decryptPath;
        private Object syncObj = new Object();
        public FileManager(QuavilorBackupDevice device, String path)
        {
            this.device = device;
            filePath = path;
            // Uses the same DecryptData folder under the backup path that KiesDecrypter writes
            // into.
            this.decryptPath = Path.Combine(path, "DecryptData");
        }

        /// <summary>
        /// Returns an empty array when the archive or database is missing or empty. Returns null
        /// for any parse type other than Message and CallLog.
        /// </summary>
        public T[] ParseDBContent<T>(ParseDecryptType parseType, string tableName, string filterCondition = "") where T : class,new()
        {
            switch (parseType)
            {
                case ParseDecryptType.Message:
                    List<T> dataList = new List<T>();
                    string msgDecryptPath = PathUtils.Combine(decryptPath, "Message");
                    if (!Directory.Exists(msgDecryptPath))
                    {
                        Directory.CreateDirectory(msgDecryptPath);
                    }
                    string msgDecryptDB = PathUtils.Combine(msgDecryptPath, "mmssms.db");
                    // Unzips only when the database is absent, so the first call pays for
                    // extraction and later calls query the existing file. An archive that yields
                    // no mmssms.db leaves the result empty.
                    if (!File.Exists(msgDecryptDB))
                    {
                        string msgBackupDB = PathUtils.Combine(filePath, "MESSAGE", "BR", "Message.bk");
                        if (File.Exists(msgBackupDB))
                        {
                            ZipHelper.UnZipFile(msgBackupDB, msgDecryptPath);
                        }
                    }
                    // A zero-length file counts as missing, so no query runs against it.
                    if (File.Exists(msgDecryptDB) && new FileInfo(msgDecryptDB).Length > 0)
                    {
                        using (SqliteHelper helper = new SqliteHelper(msgDecryptDB))
                        {
                            // sms in SMSDB in device has no body,so we must get from mmssms.db
                            string sql = "select * from " + tableName;
                            // The condition is appended after one space: table "sms" with "where
                            // type=1" runs "select * from sms where type=1".
                            if (!string.IsNullOrEmpty(filterCondition))
                            {
                                sql += " " + filterCondition;
                            }
                            dataList.AddRange(helper.ExecuteDataList<T>(sql));
                        }
                    }
                    return dataList.ToArray();
                case ParseDecryptType.CallLog:
                    List<T> callLogList = new List<T>();
                    string callLogDecryptPath = PathUtils.Combine(decryptPath, "CallLog");
                    if (!Directory.Exists(callLogDecryptPath))
                    {
                        Directory.CreateDirectory(callLogDecryptPath);
                    }
                    string callLogDecryptDB = PathUtils.Combine(callLogDecryptPath, "CallLog_DB.bk");
                    if (!File.Exists(callLogDecryptDB))
                    {
                        string callLogBackupDB = PathUtils.Combine(filePath, "CALL", "BR", "CallLog.bk");
                        if (File.Exists(callLogBackupDB))
                        {
                            ZipHelper.UnZipFile(callLogBackupDB, callLogDecryptPath);
                        }
                    }
                    if (File.Exists(callLogDecryptDB) && new FileInfo(callLogDecryptDB).Length > 0)
                    {
                        using (SqliteHelper helper = new SqliteHelper(callLogDecryptDB))
                        {
                            // Unlike the message branch, this query has no filter, so
                            // filterCondition has no effect for call logs.
                            callLogList.AddRange(helper.ExecuteDataList<T>("select * from " + tableName));
                        }
                    }
                    return callLogList.ToArray();
                default:
                    return null;
            }
        }

        // Gets XML data according to type parameter specified.
        public T ParseXMLContent<T>(ParseDecryptType parseType)
        {
            // Serializes callers, so two threads cannot both find the XML missing and run
            // PatchFile over the same files at once.
            lock (syncObj)
            {
                string typeName = Convert.ToString(parseType);
                // Builds DecryptData/<Type>/<Type>.xml from the enum name: Contact gives
                // DecryptData/Contact/Contact.xml, the path PatchFile copies contacts to.
                string xmlPath = PathUtils.Combine(decryptPath, typeName, typeName + ".xml");
                if (!File.Exists(xmlPath))
                {
                    // Falls back to decrypting. The returned path, which is empty when decryption
                    // fails, goes straight to the parser.
                    xmlPath = device.Decrypter.PatchFile(parseType, device.KiesVersion);
                }
                return Utility.Utility.ParseXMLContent<T>(xmlPath);
            }
        }

        private bool ReadStream(AsyncTask task,string deviceFile, IFileConsumer storage)
        {
            // Both streams are disposed once ExecuteTask returns. SequentialScan tells the file
            // system the destination is written front to back.
            using (FileStream fs = File.OpenRead(deviceFile))
            using (Stream ds = storage.Create(FileOptions.SequentialScan))
	            return task.ExecuteTask(StreamHelper.CopyToAsync(fs, ds));
        }

        //Get file from device
        public IAsyncTask GetFile(string deviceFile, IFileConsumer destStream,SyncCompletedHandler completed,object userState)
        {
            // The delegate captures deviceFile and destStream. The task is started before it is
            // returned, so the copy may already be running when the caller receives it.
            AsyncTask fileTask =
                new AsyncTask(delegate(AsyncTask task, object state)
                {
                    return ReadStream(task, deviceFile, destStream);
                }, null, completed, userState);
            fileTask.Start();
            return fileTask;
        }
    }
}
