/*
 * Connects to a BlackBerry backup file instead of a live device, in FileSharing mode. The
 * connection counts as ready only while its path is non-empty and names an existing file, and both
 * the prepare check and the wait-ready step rest on that test. Connecting runs the device's info
 * load task inside the caller's task, and the connection is marked Connected only when that load
 * succeeds.
 */
using System;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.Connection;

using IO=System.IO;

namespace ZALRELIN.Device.BlackBerry
{
    ///////////////////////////////////////////////////////////////////////////
    // BackupConnection Class ///////////////////////////////////////////////
    ///////////////////////////////////////////////////////////////////////////
    internal class BackupConnection : VirtualDeviceConnection
    {
        /// <summary>
        /// The device whose information is loaded on connect; the path is kept both here and, as
        /// the device id, in the BackupBaseInfo handed to the base class.
        /// </summary>
        BlackBerryDevice device;
        string path;
        
        ///////////////////////////////////////////////////////////////////////
        public BackupConnection(BlackBerryDevice device, string path)
            : base(new BackupBaseInfo(path), DeviceConnectionMode.FileSharing)
        {
            this.device = device;
            this.path = path;
        }
        
        //######################################################################
        // VirtualConnection Overrides //////////////////////////////////////////
        //######################################################################

        ///////////////////////////////////////////////////////////////////////
        protected override bool DoConnect(IAsyncTaskExecution parentTask, 
            DeviceConnectionToStatus toStatus, IntPtr wndOwner, ConnectionOptions options)
        {
            // Runs the load as a child of parentTask; a false result leaves Status unchanged and
            // is passed back so the caller sees the failure.
            var ret = parentTask.ExecuteTask(this.device.DeviceInfo.GetLoadTask(null, null));
            if (ret)
                this.Status = DeviceConnectionStatus.Connected;
                
            return ret;
        }
        
        ///////////////////////////////////////////////////////////////////////
        public override DeviceConnectPrepareStatus ConnectPrepareCheck()
        {
            // Zero is the empty flag set, meaning nothing is ready, for example when the backup
            // file has been removed or the path was empty; the existence test is repeated on each
            // call.
            return IsValidatedPath ? DeviceConnectPrepareStatus.AllReady : 0;
        }

        //######################################################################
        // DeviceConnectionBase Overrides ///////////////////////////////////////
        //######################################################################

        ///////////////////////////////////////////////////////////////////////
        protected override bool DoWaitReady(IAsyncTaskExecution task,
            WaitReadyState expectState, IntPtr wndOwner, ConnectionOptions options)
        {
            return IsValidatedPath;
        }
        
        //######################################################################
        // Internal Implementations /////////////////////////////////////////////
        //######################################################################

        ///////////////////////////////////////////////////////////////////////
        internal bool IsValidatedPath
        {
            get { return !string.IsNullOrEmpty(this.path) && IO.File.Exists(this.path); }
        }

        ///////////////////////////////////////////////////////////////////////
        public string Path
        {
            get { return path; }
        }
    }
}
