/*
 * Provides a device-wipe service for an Android device. SEAndroidDevice registers itself and a
 * manager callback with the device connection, and the callback hands out a lazily created
 * WipeManager. FullWipe starts a WipeTask, which walks the requested categories in a fixed order:
 * apps, media, photos, memory card, parameters, then network. For each category it reports a step
 * change and progress, and once any category fails, the later ones are skipped. App and provider
 * data are cleared with an adb "pm clear" shell command, whose text output is turned into
 * exceptions or a success flag.
 */
using System;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using ZALRELIN.Device;
using System.Xml;
using ZALRELIN.Device.Android;
using ZALRELIN.Device.Android.Protocols;

namespace ZALRELIN.Device.SEAndroid
{
    static class ClearAdbHelper
    {
        /// <summary>
        /// Runs "shell pm clear &lt;pkg&gt;" against the device with serial deviceSN and classifies
        /// the lowercased output, which is also what the caller gets back in str. Connection errors
        /// are checked before "success", so an unauthorized, offline or missing device throws
        /// instead of returning. Example: the output "Success" becomes "success" and the method
        /// returns true. Null output, or text with none of the markers, returns false.
        /// </summary>
        public static bool ClearAppData(IAsyncTaskExecution parentTask, string pkg, string deviceSN, out string str)
        {
            str = null;
            try
            {
                string command = "shell pm clear ";
                command = command + pkg;
                // Any exception from Execute is swallowed, so a failed command falls through to
                // the output checks and normally ends in false.
                ZALRELIN.Device.Android.AdbHelper.Execute(parentTask, command, deviceSN, out str);
            }
            catch
            {
            }

            if (str != null)
            {
                str = str.ToLower();
                if (str.Contains("device unauthorized"))
                {
                    throw new DeviceNeedAuthException();
                }
                if (str.Contains("device offline"))
                {
                    throw new AdbDeviceOfflineException();
                }
                if (str.Contains("device not found"))
                {
                    throw new DeviceNotFoundException();
                }
                if (str.Contains("success"))
                {
                    return true;
                }
            }

            return false;
        }
    }


    public class WipeManager : IWipeManager
    {
        internal WipeManager(AndroidDevice device)
        {
            this.device = device;
        }

        /// <summary>
        /// The level argument is not used; category alone selects the work. The started task is
        /// returned so the caller can cancel it, and completion is reported through callback.
        /// </summary>
        public IAsyncTask FullWipe(WipeLevel level, WipeCategory category, SyncCompletedHandler callback, WipeStepChangedEventHandler stepChanged, object state)
        {
            WipeTask t = new WipeTask(this.device, category, callback, stepChanged, state);
            t.Start(false);
            return t;      
        }

        public IAsyncTask PartWipe(WipeLevel level, WipeSomeCategory somecategory, SyncCompletedHandler callback, WipeStepChangedEventHandler stepChanged, object state)
        {
            return null;
        }

        public bool DeEncryBackup(string backupPassword)
        {
            return true;
        }

        private AndroidDevice device;

        /// <summary>
        /// Runs the wipe on the AsyncTask worker. Cancellation is cooperative: Cancel only sets
        /// bCancel, which is read at the start of each category and inside the memory-card polling
        /// loops.
        /// </summary>
        private class WipeTask : AsyncTask
        {
            public WipeTask(AndroidDevice seAndroidDevice, WipeCategory categoryIn, SyncCompletedHandler callbackIn, WipeStepChangedEventHandler stepChanged, object stateIn)
                : base(callbackIn, stateIn)
            {
                device = seAndroidDevice;
                category = categoryIn;
                callback = callbackIn;
                stepChangedHandler = stepChanged;
                state = stateIn;
            }

            /// <summary>
            /// Calls already blocked in WaitDone are not interrupted. The app-removal loop never
            /// reads the flag, so once it has started it runs to the end.
            /// </summary>
            public override void Cancel()
            {
                this.bCancel = true;
            }

            /// <summary>
            /// Each category block runs only when its flag is set in category and every earlier
            /// block left bOK true. A cancelled block skips its work but still reports its final
            /// progress value.
            /// </summary>
            private Boolean WipeAll()
            {
                Boolean bOK = true;

                //Wipe App
                if ((((category & WipeCategory.Apps) == WipeCategory.Apps) && bOK))
                {
                    if (!bCancel)
                    {
                        SetWipeStep(WipeStep.App);
                        // Loading the app list runs first. A failed load sets bOK to false, which
                        // skips app removal and every later category.
                        bOK = device.AppManager.Applications.Load().WaitDone();
                        if (bOK)
                        {
                            //Delete user apps
                            List<IDeviceAppItem> removes = new List<IDeviceAppItem>();
                            for (int i = 0; i < device.AppManager.Applications.Count; i++)
                            {
                                // Keeps only apps that carry neither the System nor the
                                // UpgradeSystem attribute. They are gathered into a separate list,
                                // so the Applications collection is not walked while items are
                                // being deleted.
                                if (((AppAttributes.System | AppAttributes.UpgradeSystem) & device.AppManager.Applications[i].AppAttributes) == 0)
                                {
                                    removes.Add(device.AppManager.Applications[i]);
                                }
                            }

                            string retstr = "";

                            for (int i = 0; i < removes.Count; i++)
                            {
                                try
                                {
                                    // Clears the app's data before uninstalling it; the clear
                                    // result is ignored. Any exception, including the device-state
                                    // exceptions from ClearAppData, skips that app and its
                                    // progress update. Example: with 4 apps, progress goes 25, 50,
                                    // 75, 100.
                                    ClearAdbHelper.ClearAppData(this, removes[i].PackageName, device.DeviceInfo.PSN, out retstr);
                                    removes[i].Delete();
                                    removes[i].Save().WaitDone();
                                    OnProgress((i + 1) * 100 / removes.Count);
                                }
                                catch
                                {
                                    continue;
                                }
                            }
                        }
                    }
                    OnProgress(100);
                }

                //Wipe Media: music, video
                if ((((category & WipeCategory.Media) == WipeCategory.Media) && bOK))
                {
                    if (!bCancel)
                    {
                        SetWipeStep(WipeStep.Media);
                        // Video is cleared only if clearing music succeeded, with progress at 50
                        // between the two.
                        bOK = device.MusicManager.ClearAll().WaitDone();
                        if (bOK)
                        {
                            OnProgress(50);
                            bOK = device.VideoManager.ClearAll().WaitDone();
                        }
                    }
                    OnProgress(100);
                }

                //Wipe Photo
                if ((((category & WipeCategory.Photo) == WipeCategory.Photo) && bOK))
                {
                    if (!bCancel)
                    {
                        SetWipeStep(WipeStep.Photo);
                        bOK = device.PhotoManager.ClearAll().WaitDone();
                    }
                    OnProgress(100);
                }

                //Wipe SD card
                if ((((category & WipeCategory.MemCard) == WipeCategory.MemCard) && bOK))
                {
                    if (!bCancel)
                    {
                        SetWipeStep(WipeStep.MemoryCard);
                        if (bOK)
                        {
                            // The card wipe runs in two phases. Phase one waits for the device's
                            // "clearfinish" message and crawls progress up to phase1Per. Phase two
                            // polls storage use and scales it into the range from phase1Per to
                            // 100.
                            int count = 0;
                            int interval = 1;
                            int phase1Per = 5;

                            Boolean IsWipefinished = false;
                            Boolean IsClearfinished = false;
                            Boolean IsWipeFailed = false;
                            Boolean IsCancel = false;
                            int zerocount = 0;

                            string stringPath = "/msg/body[@ns='storageinfo']";
                            // The handler sets the captured flags from storageinfo messages by
                            // substring, tested in order. It is registered before WipeSdcard is
                            // sent, so an early reply is not missed.
                            device.Session.PacketDispatcher.AddHandler(stringPath,
                                delegate(object send, XmlElement e)
                                {
                                    if (e.InnerText.Contains("clearfinish"))
                                    {
                                        IsClearfinished = true;
                                    }
                                    else if (e.InnerText.Contains("wipefinish"))
                                    {
                                        IsWipefinished = true;
                                    }
                                    else if (e.InnerText.Contains("failed"))
                                    {
                                        IsWipeFailed = true;
                                    }
                                }
                            );
                            bOK = device.StorageInfos.WipeSdcard().WaitDone();
                            // Phase one sleeps one second per pass and ends on clearfinish, a
                            // failure message, going offline, a failed cancel, or cancellation.
                            // Because interval starts at 1, count rises on passes 9, 19, 29 and so
                            // on. Example: after about 39 seconds, count is 4 and progress is 4.
                            // Count 5 is never reported here.
                            while (bOK && !IsClearfinished && device.Connection.IsOnline && !IsWipeFailed)
                            {
                                if (bCancel)
                                {
                                    bOK = device.StorageInfos.CancelWipeSdcard().WaitDone();
                                    IsCancel = true;
                                    break;
                                }
                                if (IsClearfinished)
                                {
                                    break;
                                }
                                System.Threading.Thread.Sleep(1000);
                                interval++;
                                if ((interval % 10) == 0)
                                {
                                    count++;
                                    if (count < phase1Per)
                                    {
                                        OnProgress(count);
                                    }
                                }
                            }
                            // Progress jumps to phase1Per however phase one ended, including after
                            // a cancel.
                            OnProgress(phase1Per);
                            // Phase two stops on wipefinish, cancel, failure, going offline, or
                            // five consecutive polls that end Synced or throw. Any other sync
                            // state resets the streak to zero. The finally block adds a
                            // five-second wait after every pass, including failed ones.
                            while (bOK && zerocount < 5 && device.Connection.IsOnline && !IsWipefinished && !IsCancel && !IsWipeFailed)
                            {
                                try
                                {
                                    if (bCancel)
                                    {
                                        bOK = device.StorageInfos.CancelWipeSdcard().WaitDone();
                                        IsCancel = true;
                                        break;
                                    }
                                    device.StorageInfos.Load().WaitDone();
                                    if (device.StorageInfos.SyncState == SyncState.Synced)
                                    {
                                        zerocount++;
                                    }
                                    else
                                    {
                                        zerocount = 0;
                                    }
                                    device.StorageInfos.Reset();
                                    long totalCapacity = device.StorageInfos.ExternalCard.Total + device.StorageInfos.Card.Total + device.StorageInfos.Memory.Total;
                                    long totalAvailable = device.StorageInfos.ExternalCard.Available + device.StorageInfos.Card.Available + device.StorageInfos.Memory.Available;
                                    // The used share of all three storages is taken as a
                                    // percentage, rounded up, and scaled into the 95 points above
                                    // phase1Per. Example: capacity 100 and available 40 gives 60;
                                    // 60 × 0.95 = 57, so 62 is reported.
                                    int per = (int)((Math.Ceiling((double)((totalCapacity - totalAvailable) * 100.0f / totalCapacity))) * ((100.0f - phase1Per) / 100));
                                    OnProgress(per + phase1Per);
                                    continue;
                                }
                                catch
                                {
                                    zerocount++;
                                    continue;
                                }
                                finally
                                {
                                    System.Threading.Thread.Sleep(5000);
                                }
                            }
                            // A failure reported by the device fails the wipe, so the later
                            // categories do not run.
                            if (IsWipeFailed)
                            {
                                bOK = false;
                            }
                        }
                    }
                    OnProgress(100);
                }

                //Wipe parameters: reset android settings
                if ((((category & WipeCategory.Parameters) == WipeCategory.Parameters) && bOK))
                {
                    if (!bCancel)
                    {
                        try
                        {
                            SetWipeStep(WipeStep.Setting);
                            device.SmsManager.ClearAll().WaitDone();
                            OnProgress(20);
                            device.ContactManager.ClearAll().WaitDone();
                            OnProgress(40);
                            device.CallManager.ClearAll().WaitDone();
                            OnProgress(60);
                            device.CalendarManager.ClearAll().WaitDone();
                            OnProgress(80);
                            // The inner try lets a provider clear fail, for example with a
                            // device-state exception, without skipping the factory reset.
                            try
                            {
                                String retstr = "";
                                ClearAdbHelper.ClearAppData(this, "com.android.providers.telephony", device.DeviceInfo.PSN, out retstr);
                                ClearAdbHelper.ClearAppData(this, "com.android.providers.contacts", device.DeviceInfo.PSN, out retstr);
                                ClearAdbHelper.ClearAppData(this, "com.android.providers.calendar", device.DeviceInfo.PSN, out retstr);
                            }
                            catch (Exception ex)
                            {
                                Trace.WriteLine("Wipe privacy faile");
                                Trace.WriteLine(ex);
                            }

                            bOK = device.ResetFactory().WaitDone();
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine("Wipe Setting faile");
                            Trace.WriteLine(ex);
                        }
                    }
                    // Progress tops out at 99 here, not 100, even when the block was skipped by
                    // cancellation.
                    OnProgress(99);
                }

                // This block only issues a factory reset. When Parameters was also requested and
                // succeeded, the reset is sent a second time.
                if ((((category & WipeCategory.Network) == WipeCategory.Network) && bOK))
                {
                    bOK = device.ResetFactory().WaitDone();
                }

                return bOK;
            }

            /// <summary>
            /// Reports the move from the previous step to cur_step. old_step is updated only when a
            /// handler is attached. Before the first call it holds the default WipeStep value.
            /// </summary>
            private void SetWipeStep(WipeStep cur_step)
            {
                if (stepChangedHandler != null)
                {
                    WipeStepChangedEventArgs e2 = new WipeStepChangedEventArgs(this.old_step, cur_step);
                    this.stepChangedHandler(this, e2);
                    this.old_step = cur_step;
                }
            }

            /// <summary>
            /// DoComplete is reached only when WipeAll returns normally. An exception from either
            /// call is swallowed and yields false.
            /// </summary>
            protected override Boolean OnWork(Object workUserState)
            {
                Boolean bOK = false;
                try
                {
                    bOK = WipeAll();

                    this.DoComplete(bOK);
                    return bOK;
                }
                catch
                {
                    return false;
                }
            }

            private SyncCompletedHandler callback;
            private AndroidDevice device;
            private WipeCategory category;
            private object state;
            private WipeStepChangedEventHandler stepChangedHandler;

            //Cancel
            private Boolean bCancel;
            private WipeStep old_step;
        }
    }

    /// <summary>
    /// Registers itself as the IWipeDevice service and OnGetManager as the IWipeManager service on
    /// the device connection; Dispose removes both. The constructor casts to AndroidDevice, so any
    /// other IMobileDevice type throws InvalidCastException.
    /// </summary>
    public class SEAndroidDevice : IDisposable, IWipeDevice
    {
        public SEAndroidDevice(IMobileDevice device)
        {
            this.device = (AndroidDevice)device;
            device.Connection.AddService(typeof(IWipeDevice), this);
            device.Connection.AddService(typeof(IWipeManager), OnGetManager);
        }

        /// <summary>
        /// Dispose(false) does nothing, so the connection services are removed only by an explicit
        /// Dispose call.
        /// </summary>
        ~SEAndroidDevice()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            device.Connection.RemoveService(typeof(IWipeDevice));
            device.Connection.RemoveService(typeof(IWipeManager));

            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// For IWipeManager it returns the shared, lazily created WipeManager. It returns null for
        /// every other type, including IScanManager, because ScanManager returns null.
        /// </summary>
        private object OnGetManager(IServiceContainer container, Type serviceType)
        {
            if (serviceType == typeof(IWipeManager))
            {
                return this.WipeManager;
            }
            else if (serviceType == typeof(IScanManager))
            {
                return ScanManager;
            }

            return null;
        }

        /// <summary>
        /// Assigning the same instance does nothing. A different device is cast to AndroidDevice
        /// and gets both services registered on its own connection.
        /// </summary>
        public IMobileDevice Device
        {
            set
            {
                if (value != device)
                {
                    device = (AndroidDevice)value;
                    device.Connection.AddService(typeof(IWipeDevice), this);
                    device.Connection.AddService(typeof(IWipeManager), OnGetManager);
                }
            }

            get
            {
                return device;
            }
        }

        public IDeviceInfo DeviceInfo
        {
            get
            {
                return device.DeviceInfo;
            }
        }

        public IDeviceConnection Connection
        {
            get
            {
                return device.Connection;
            }
        }

        /// <summary>
        /// Created on first access and then reused, so every caller shares one WipeManager bound to
        /// the device held at that moment.
        /// </summary>
        public IWipeManager WipeManager
        {
            get
            {
                if (wipeManager == null)
                {
                    wipeManager = new WipeManager(device);
                }

                return wipeManager;
            }
        }

        public IScanManager ScanManager
        {
            get
            {
                return null;
            }
        }

        private AndroidDevice device;
        private WipeManager wipeManager;
    }
}
