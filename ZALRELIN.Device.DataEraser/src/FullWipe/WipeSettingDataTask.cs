/*
 * Restores an Android device to factory settings when its Settings object implements
 * IRestoreFactorySettings, waiting up to five minutes; the task returns false only when an
 * exception is thrown, and true when the interface is missing.
 */
using System;

using ZALRELIN.Common;
using ZALRELIN.Device.Speculation.FirmwareEraser;
using ZALRELIN.Device.Android;
using ZALRELIN.Device.Android.Settings;

namespace ZALRELIN.Device.DataEraser.FullWipe
{
    class WipeSettingDataTask : AsyncTask
    {
        WipeDevice owner;
        public WipeSettingDataTask(WipeDevice owner, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
        }

        protected override bool OnWork(object userstate)
        {
            return SetResettingData();
        }

        private bool SetResettingData()
        {
            bool ret = true;
            try
            {
                IRestoreFactorySettings sysSettingsService = owner.AndroidDevice.Settings as IRestoreFactorySettings;
                if (sysSettingsService != null)
                {
                    Loger.WriteLine("Android start RestoreFactory...", ZALRELIN.Common.LogLevel.Debug);
                    // The limit is 1000 × 60 × 5 = 300000 ms, and the wait's result is not
                    // checked.
                    sysSettingsService.RestoreFactory(RestoreFactoryOptions.None, null, null).WaitDone(1000 * 60 * 5);
                }

            }
            catch (Exception ex)
            {
                Loger.WriteLine("Wipe Setting faile", ex);
                ret = false;
            }

            return ret;
        }
    }

}
