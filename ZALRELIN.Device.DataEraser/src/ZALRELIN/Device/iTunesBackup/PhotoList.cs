using System;
using ZALRELIN.Common.Data;
using ZALRELIN.Device.Base.Photos;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>The photos of the backup's Photos.sqlite that are not in the trash.</summary>
    internal class PhotoList : BackupDBList<Photo, ZALRELIN.Device.IPhoto>, IPhotoList
    {
        public PhotoList(iTunesBackupDevice device)
            : base(device)
        {
        }

        protected override string DatabaseFile
        {
            get { return this.Device.BackupDirectoryInfo.PhotoDBFullPath; }
        }

        public ZALRELIN.Device.IPhoto Find(object id)
        {
            foreach (Photo photo in this)
            {
                if (Equals(photo.Id, id))
                {
                    return photo;
                }
            }
            return null;
        }

        /// <summary>A backup is not written photo by photo.</summary>
        public ZALRELIN.Device.IPhoto Add(string destFileName)
        {
            throw new NotSupportedException();
        }

        public ZALRELIN.Device.IPhoto Add(string destFileName, MediaType mediaType, DateTime createTime, DateTime modifiedTime)
        {
            throw new NotSupportedException();
        }

        protected override void Read(SqliteHelper db)
        {
            string table = this.Device.Version.Major >= 14 ? "ZASSET" : "ZGENERICASSET";
            string size = db.TableExists("ZADDITIONALASSETATTRIBUTES")
                ? "(select ZORIGINALFILESIZE from ZADDITIONALASSETATTRIBUTES where ZASSET = a.Z_PK)" : "0";
            foreach (IOSPhotoRecord record in db.ExecuteDataList<IOSPhotoRecord>(
                "select Z_PK as Id, ZDIRECTORY || '/' || ZFILENAME as path, ZFILENAME as FileName, ifnull(" + size + ", 0) as Size, " +
                "ZWIDTH as Width, ZHEIGHT as Height, ZDATECREATED as DateCreated, ZMODIFICATIONDATE as DateModified from " + table +
                " a where ifnull(ZTRASHEDSTATE, 0) = 0 order by Z_PK"))
            {
                this.ListAdd(new Photo(this.Device, record));
            }
        }
    }
}
