/*
 * Finds old-format folder backups: a directory qualifies when it holds at least one of the known
 * data file names, and each qualifying directory becomes an OldBackupFileInfo. The parameterless
 * GetFiles scans the directories listed in the backup configuration, while the other overloads
 * check one given directory or each directory of an array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALRELIN.Configuration;
using System.IO;
using System.Diagnostics;
using ZALRELIN.Device;
namespace ZALRELIN.Device.FolderBackup
{
    public static class BackupFileManager
    {

        public static IBackupFileInfo [] GetFiles()
        {

            List<OldBackupFileInfo> list = new List<OldBackupFileInfo>();
            foreach (string path in BaseConfig.Instance.Backup.BackupDirectories)
            {
                if (IsFolderDevice(path))
                {
                    list.Add(new OldBackupFileInfo(path));
                }
            }

            return list.ToArray();
        }

        private static bool IsFolderDevice(string directory)
        {
            // One of these names is enough; matching is on the exact file name with ordinal,
            // case-sensitive string equality.
            string[] files = 
            {
               "AndroidApp.dat",
               "Calendar.dat",
               "CallLog.dat",
               "Contact.contact",
               "AndroidMusic.dat" ,
               "AndroidPhoto.dat" ,
               "Message.sms",
               "AndroidMovie.dat",
               "PlayList.dat",
            };

            List<string> datFileList = new List<string>();
            try
            {
                if (Directory.Exists(directory))
                {
                    var list = Directory.GetFiles(directory);
                    foreach (string item in list)
                    {
                        datFileList.Add(Path.GetFileName(item));
                    }
                }
            }
            catch (Exception ex)
            {
                // An error while listing is traced and leaves the list empty, so that directory
                // counts as not being a backup instead of failing the whole scan.
                System.Diagnostics.Trace.WriteLine(string.Format("BackupFileManager GetFiles Exception:{0}", ex));
            }

            if (datFileList.Count > 0)
            {
                foreach (string item in files)
                {
                    if (datFileList.Contains(item))
                        return true;
                }
            }
            return false;
        }

        public static IBackupFileInfo[] GetFiles(string directory)
        {

            if (IsFolderDevice(directory))
            {
                return new IBackupFileInfo[] { new OldBackupFileInfo(directory) };
            }
            else
            {
                // A directory that does not match yields an empty array, not null.
                return new IBackupFileInfo[] { };
            }
        }

        public static IBackupFileInfo[] GetFiles(string[] diretorys)
        {
            List<IBackupFileInfo> list = new List<IBackupFileInfo>();
            foreach (string directory in diretorys)
            {
                var infos = GetFiles(directory);
                if (infos != null)
                    list.AddRange(infos);
            }

            return list.ToArray();
        }
    }
}
