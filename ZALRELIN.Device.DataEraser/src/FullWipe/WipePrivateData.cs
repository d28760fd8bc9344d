/*
 * Erases SMS, call history, calendar and contact data on an Android device, in that order. Each
 * manager that is present gets PrepareSave with EraseDataOnDevice and is waited on for up to two
 * minutes, and each step adds 0.2 to the step progress. A missing manager is skipped, while an
 * exception in any step stops the remaining steps and makes the task return false.
 */
using System;

using ZALRELIN.Common;
using ZALRELIN.Device.Android;
using ZALRELIN.Device.Speculation.FirmwareEraser;

namespace ZALRELIN.Device.DataEraser.FullWipe
{
    using Common = ZALRELIN.Common;
    class WipePrivateData : AsyncTask
    {
        WipeDevice owner;

        public WipePrivateData(WipeDevice owner, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
        }

        protected override bool OnWork(object userstate)
        {
            bool ret = true;
            var android = owner.AndroidDevice;
            try
            {
                IMobilePrepareSaveSync databaseSvc = android.SmsManager;
                if (databaseSvc != null)
                {
                    Loger.WriteLine("Android start SMS Earse...", Common.LogLevel.Debug);
                    // The wait is 1000 × 60 × 2 = 120000 ms, and its outcome is not checked, so
                    // the next service starts once this one ends or the limit passes.
                    databaseSvc.PrepareSave(PurposeOfPrepareSave.EraseDataOnDevice, null, null).WaitDone(1000 * 60 * 2);
                    OnStepChanged(0.2);
                }

                // CallManager is cast with as, so a manager that does not implement
                // IMobilePrepareSaveSync becomes null and is skipped; the other three managers are
                // assigned directly.
                databaseSvc = android.CallManager as IMobilePrepareSaveSync;
                if (databaseSvc != null)
                {
                    Loger.WriteLine("Android start CallHistory Earse...", Common.LogLevel.Debug);
                    databaseSvc.PrepareSave(PurposeOfPrepareSave.EraseDataOnDevice, null, null).WaitDone(1000 * 60 * 2);
                    OnStepChanged(0.2);
                }

                databaseSvc = android.CalendarManager;
                if (databaseSvc != null)
                {
                    Loger.WriteLine("Android start Calender Earse...", Common.LogLevel.Debug);
                    databaseSvc.PrepareSave(PurposeOfPrepareSave.EraseDataOnDevice, null, null).WaitDone(1000 * 60 * 2);
                    OnStepChanged(0.2);
                }

                databaseSvc = android.ContactManager;
                if (databaseSvc != null)
                {
                    Loger.WriteLine("Android start Contact Earse...", Common.LogLevel.Debug);
                    databaseSvc.PrepareSave(PurposeOfPrepareSave.EraseDataOnDevice, null, null).WaitDone(1000 * 60 * 2);
                    // The four steps add up to 0.8 of the step progress.
                    OnStepChanged(0.2);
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
