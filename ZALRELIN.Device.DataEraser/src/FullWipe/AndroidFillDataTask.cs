/*
 * Drives an Android storage wipe on the connected device and maps its progress onto a 0–100 scale.
 * OnWork registers ReceivePacket for storageinfo packets, starts the SD card wipe, and then polls
 * in two phases. The clear phase creeps progress toward 5 while waiting for a clear-finished
 * message. The fill phase reloads storage figures every five seconds and maps used space onto
 * 5–100. ReceivePacket talks to OnWork only through the three flags, which both loops read, and
 * the task succeeds only when a wipe-finished message arrives with no failure message or
 * cancellation.
 */
using System;
using System.Linq;
using System.Xml;

using ZALRELIN.Device.Speculation.FirmwareEraser;
using ZALRELIN.Device.DataEraser.Common;
using ZALRELIN.Device.Android;
using ZALRELIN.Device.Android.Protocols;
using ZALRELIN.Serialization;

namespace ZALRELIN.Device.DataEraser.FullWipe
{
    internal class AndroidFillDataTask : EraserTask
    {
        private WipeDevice owner;
        /// <summary>
        /// These flags are set by ReceivePacket and polled by OnWork, and the constructor clears
        /// them before any packet can arrive.
        /// </summary>
        bool isWipefinished = false;
        bool isClearfinished = false;
        bool isfailed = false;

        public AndroidFillDataTask(WipeDevice owner, SyncCompletedHandler completed, object userstate) : base(completed, userstate)
        {
            this.owner = owner;
            isWipefinished = false;
            isClearfinished = false;
            isfailed = false;
        }
        protected override bool OnWork(object userstate)
        {
            AndroidDevice androidDevice = owner.AndroidDevice;

            // i counts clear-phase progress units and loop counts one-second sleeps, so i rises
            // once every ten seconds (when loop reaches 10, 20, …) and reports only 1 to 4; the
            // value clearstage itself is reported only after the loop ends.
            int i = 0;
            int loop = 1;
            float clearstage = 5;
            // Device status packets under this path set the finish and failure flags read by both
            // loops below, so the handler is added before the wipe starts.
            string path = "/msg/body[@ns='storageinfo']";
            androidDevice.Session.PacketDispatcher.AddHandler(path, ReceivePacket);

            //progress 0 - 5
            if (!ExecuteTask(androidDevice.StorageInfos.WipeSdcard(null, null), 0))
            {
                return false;
            }
            int failedcount = 0;

            // This loop ends on clear-finished, disconnect, failure or cancellation, and on
            // cancellation it first sends a cancel request to the device.
            while (!isClearfinished && androidDevice.Connection.IsOnline && !isfailed)
            {
                if (IsCancelled)
                {
                    ExecuteTask(androidDevice.StorageInfos.CancelWipeSdcard(null, null), 0);
                    break;
                }
                if (isClearfinished) break;

                Sleep(1000);
                loop++;
                if (loop % 10 == 0)
                {
                    i++;
                    if (i < clearstage)
                    {
                        OnProgress(i);
                    }
                }
            }

            // Progress is set to 5 however the first loop ended; the second loop's own conditions
            // then decide whether polling goes on.
            OnProgress((int)clearstage);

            //progress 5 - 100
            while (failedcount < 5 && androidDevice.Connection.IsOnline && !isWipefinished && !isfailed)
            {
                try
                {
                    if (IsCancelled)
                    {
                        ExecuteTask(androidDevice.StorageInfos.CancelWipeSdcard(null, null), 0);
                        break;
                    }

                    if (ExecuteTask(androidDevice.StorageInfos.Load(null, null), 0))
                    {
                        failedcount = 0;
                    }
                    else 
                    {
                        failedcount++;
                    }
                    androidDevice.StorageInfos.Reset();

                    long totlespace = androidDevice.StorageInfos.ExternalCard.Total +
                        androidDevice.StorageInfos.Card.Total +
                        androidDevice.StorageInfos.Memory.Total;
                    long availspace = androidDevice.StorageInfos.ExternalCard.Available +
                        androidDevice.StorageInfos.Card.Available +
                        androidDevice.StorageInfos.Memory.Available;

                    // Example: 100 GB total and 40 GB available gives 60% used, which becomes 60 ×
                    // 0.95 = 57 and is reported as 62; a full device gives 95 + 5 = 100.
                    int progress = (int)(Math.Ceiling((totlespace - availspace) * 100.0f / totlespace) * ((100.0f - clearstage) / 100.0f));

                    OnProgress(progress + (int)clearstage);
                }
                catch
                {
                    failedcount++;
                }
                finally
                {
                    // The five-second wait follows every pass, including passes that failed or
                    // threw.
                    Sleep(5000);
                }
            }

            // Reports 100 and returns true only when the device reported the wipe finished.
            if (!isWipefinished || isfailed || IsCancelled)
            {
                return false;
            }
            OnProgress(100);

            return true;
        }

        /// <summary>
        /// Matching is by substring of the element text and checks clearfinish, then wipefinish,
        /// then failed, so text containing several keywords sets only the first flag that matches.
        /// </summary>
        private void ReceivePacket(object sender, XmlElement e)
        {
            if (e.InnerText.Contains("clearfinish"))
            {
                isClearfinished = true;
            }
            else if (e.InnerText.Contains("wipefinish"))
            {
                isWipefinished = true;
            }
            else if (e.InnerText.Contains("failed"))
            {
                isfailed = true;
            }
                
        }

    }
}
