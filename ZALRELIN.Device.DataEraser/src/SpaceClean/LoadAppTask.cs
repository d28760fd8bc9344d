/*
 * Loads the device's applications, then adds the sizes of each non-system app to the manager's
 * TotalSize and announces that app as an App change. Loading the collection takes 0.8 of this
 * task's progress through ExecuteTask. Apps are counted only when that load succeeds and yields at
 * least one item. An exception for one app is logged and the scan moves on; cancelling stops the
 * loop but the task still returns true.
 */
using System;
using Microsoft.Win32.SafeHandles;
using System.Collections;
using System.Collections.Generic;

using ZALRELIN;
using ZALRELIN.Device;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Common;

namespace ZALRELIN.Device.DataEraser.SpaceClean
{
    internal class LoadAppTask : AsyncTask
    {
        private AppManagerSpace owner;

        public LoadAppTask(AppManagerSpace owner, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            this.owner = owner;
        }

        protected override bool OnWork(object userstate)
        {
            if (ExecuteTask(((IMobileReadSync)owner.Applications).Load(null, null), 0.8) &&
                owner.Applications != null &&
                ((ICollection)owner.Applications).Count > 0)
            {
                foreach (iOSAppItem app in owner.Applications)
                {
                    try
                    {
                        if (IsCancelled)
                        {
                            break;
                        }

                        if ((app.AppAttributes & AppAttributes.System_App) != AppAttributes.System_App)
                        {
                            // Example: size 50 MB, data 20 MB and cache 5 MB adds 75 MB. The total
                            // is only added to here, never reset.
                            owner.TotalSize += app.Size + app.DataSize + app.CacheSize;
                            owner.Owner.OnChangeItemHandle(new CleanContentChangedEventArgs(app, CleanKind.App), null);
                        }
                    }
                    catch (Exception ex)
                    {
                        Loger.WriteLine("Scan app failed: " + app.DisplayName, ex);
                    }
                }
            }
            return true;
        }
    }
}
