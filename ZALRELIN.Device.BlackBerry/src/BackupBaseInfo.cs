/*
 * Describes a BlackBerry backup file as a device whose id is the file's path, with platform BACKUP
 * and every other identity field empty. Path reads that id back, and the two time properties ask
 * the file system for the file's creation time and last write time. Setting Path or calling Delete
 * throws NotSupportedException.
 */
using System;

using ZALRELIN.Device.Base;
using ZALRELIN.Device.Connection;

using IO=System.IO;

namespace ZALRELIN.Device.BlackBerry
{
    ///////////////////////////////////////////////////////////////////////////
    // BackupBaseInfo Class /////////////////////////////////////////////////
    ///////////////////////////////////////////////////////////////////////////
    internal class BackupBaseInfo : DeviceBaseInfo, IBackupDeviceBaseInfo
    {
        ///////////////////////////////////////////////////////////////////////
        public BackupBaseInfo(string path)
            : base(
                //General Base Info
                deviceId: path, 
                serialNumber: string.Empty,
                productType: string.Empty,
                generation: string.Empty,
                productVersion: string.Empty,
                //General Device Info
                deviceName: string.Empty, 
                platform: MobilePlatformID.BACKUP,
                phoneNumber: string.Empty, 
                phone: string.Empty,
                isBuildInStorageExist: false)
        {
        }
        
        ///////////////////////////////////////////////////////////////////////
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        //######################################################################
        // DeviceBaseInfo Overrides /////////////////////////////////////////////
        //######################################################################

        ///////////////////////////////////////////////////////////////////////
        public string Path
        {
            // Id was set from the constructor's path argument, so this is the backup file path;
            // changing it through the setter is refused.
            get { return Id; }
            set { throw new NotSupportedException(); }
        }
        
        public DateTime AddedTime
        {
            // Read from the file system on each access and not cached, so the value follows the
            // file on disk; what a missing file yields is whatever File.GetCreationTime returns
            // for it.
            get { return IO.File.GetCreationTime(this.Path); }
        }

        public DateTime ModifiedTime
        {
            get { return IO.File.GetLastWriteTime(this.Path); }
        }
        
        public void Delete()
        {
            throw new NotSupportedException(); 
        }
    }
}
