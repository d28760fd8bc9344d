/*
 * Removes apps on an Android device that are neither system apps nor active. Loading the app list
 * takes half the weight; each qualifying app is then deleted and saved, with the other half shared
 * evenly across the list, and the task reports success whatever the individual results.
 */
using ZALRELIN.Device.Speculation.FirmwareEraser;
using ZALRELIN.Common;

namespace ZALRELIN.Device.DataEraser.FullWipe
{
    class WipeAppTask : AsyncTask
    {
        WipeDevice owner;

        public WipeAppTask(WipeDevice owner, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
        }

        protected override bool OnWork(object userstate)
        {
            return WipeApp();
        }

        private bool WipeApp()
        {
            if (ExecuteTask(owner.AndroidDevice.AppManager.Applications.Load(null, null), 0.5))
            {
                if (owner.AndroidDevice.AppManager.Applications != null
                    && owner.AndroidDevice.AppManager.Applications.Count > 0)
                {
                    // Example: 4 apps give 0.125 each; skipped system or active apps still count
                    // in the divisor, so the weight actually spent can stay below 0.5.
                    double perAppWeight = 0.5 / owner.AndroidDevice.AppManager.Applications.Count;
                    // The loop walks from the last index down, so if the list changes during the
                    // loop, entries not yet visited keep their positions.
                    for (int i = owner.AndroidDevice.AppManager.Applications.Count - 1; i >= 0; i--)
                    {
                        if(IsCancelled)
                        {
                            break;
                        }

                        var app = owner.AndroidDevice.AppManager.Applications[i];
                        if (!app.IsSystem && !app.AppAttributes.HasFlag(AppAttributes.Active))
                        {
                            app.Delete();
                            ExecuteTask(app.Save(null, null),perAppWeight);
                        }
                    }
                }
            }

            // This returns true even when loading failed or the loop was cancelled.
            return true;
        }
    }
}
