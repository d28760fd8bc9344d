using System;
using ZALRELIN.Common;
using ZALRELIN.Device.DataEraser.FullWipe;
using ZALRELIN.Device.IOS.Protocols;

namespace ZALRELIN.Device.DataEraser.iCloud
{
    /// <summary>
    /// Runs a prepare check and then a settings reset that also removes the cloud account. It
    /// returns false as soon as either step fails, so the reset never runs after a failed check.
    /// </summary>
    internal class CleariCloudAccountTask : AsyncTask
    {
        private WipeDevice owner;

        public CleariCloudAccountTask(WipeDevice owner, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
        }

        protected override bool OnWork(object userState)
        {
            if (CheckEraserPrepare())
            {
                if (CleariCloudAccount())
                {
                    return true;
                }
            }

            return false;
        }

        private bool CheckEraserPrepare()
        {
            Loger.WriteLine("Start CheckPrepare", LogLevel.User);
            // The check gets 5% of this task's progress weight, and the reset takes whatever
            // weight remains.
            return base.ExecuteTask(new RestoreCheckSaveTask(owner.Device.BaseDevice, null, null), 0.05);
        }

        private bool CleariCloudAccount()
        {
            Loger.WriteLine("Start Reset Setting", LogLevel.User);
            // The backup folder is per device, under ApplicationData\DataEraser_Temp\<UDID>, so
            // two phones never share one folder.
            string backupPath = System.IO.PathUtils.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "DataEraser_Temp", owner.Device.BaseDevice.UDID);

            ResetSettingTask task = new ResetSettingTask(owner, backupPath, null, null);
            task.SetCleariCloudAccount(true);
            return base.ExecuteTask(task, base.RemainWeight);
        }
    }
}
