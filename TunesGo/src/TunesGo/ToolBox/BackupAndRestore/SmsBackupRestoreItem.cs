/*
 * Represents the messages entry in the backup and restore list. LoadStat loads statistics from the
 * source SMS threads and disables the item when an online destination has no SMS manager.
 * OnLoadStatInner then loads each thread's messages one at a time before the base continues, so
 * OnStatLoad can count messages and add attachment sizes. The destination override sums
 * destination attachment sizes. InitTask creates the messages transfer task before the base call,
 * and on restore the handler gives that task the source threads rather than a flat item list.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device.Transfer;
using ZALRELIN.Device;
using TunesGo.ToolBox.BackupAndRestore.Restore;
using DORLAVIO.Localization;

namespace TunesGo.ToolBox.BackupAndRestore
{
    public class SmsBackupRestoreItem : BackupRestoreItem
    {
        private bool canTransfer = true;
        public override bool CanTransfer
        {
            get
            {
                return canTransfer;
            }
            set
            {
                // Selection follows transferability; unlike the other items, the false branch only
                // swaps the icon skin and doesn't force the icon visible or stop the loading
                // animation.
                IsSelected = value;
                canTransfer = value;
                if (value == false)
                {
                    this.ImgSelectedIconSkin = "imgCannotBackupRestoreIcon";
                }
                else
                {
                    this.ImgSelectedIconSkin = "imgBackupRestoreSelectedIcon";
                }
            }
        }

        private bool isSourceLoaded;
        public override bool IsSourceLoaded
        {
            get
            {
                return isSourceLoaded;
            }
            set
            {
                isSourceLoaded = value;
                // The "Can" icon appears only after source messages have loaded; false returns to
                // the plain SMS icon.
                if (value == false)
                {
                    this.ImageIconSkin = "imgSmsBackupRestore";
                }
                else
                {
                    this.ImageIconSkin = "imgSmsCanBackupRestore";
                }
            }
        }

        public SmsBackupRestoreItem(BackupRestoreInterface backupRestorePage)
            : base(backupRestorePage)
        {
            this.itemCapacitab = DeviceCapacitabilities.Sms;
        }

        public SmsBackupRestoreItem()
        {
            this.itemCapacitab = DeviceCapacitabilities.Sms;
        }

        protected override void OnLoadLanguage(EventArgs e)
        {
            base.OnLoadLanguage(e);
            this.Title = ML.GetText("INF_BACKUPRESTORE_SMS", "Messages {0}");
            this.TitleText = string.Format(Title, "");
        }

        /// <summary>
        /// 获取当前数据项的统计信息
        /// </summary>
        public override void LoadStat(ZALRELIN.Device.IMobileDevice sourceDevice, ZALRELIN.Device.IMobileDevice destDevice, bool forceReload)
        {
            base.LoadStat(sourceDevice, destDevice, forceReload);
            // Checked after base.LoadStat, so an untransferable item skips the thread load.
            if (CanTransfer == false)
            {
                return;
            }

            //先源设备统计信息
            if (sourceDevice.SmsManager != null)
            {
                // The source stat is loaded from the thread list, not from the SMS manager itself.
                if (LoadSourceStat(sourceDevice.SmsManager.Threads, forceReload))
                {
                    if (destDevice != null && destDevice.Connection.IsOnline)
                    {
                        if (destDevice.SmsManager == null)
                        {
                            // Using the property also deselects the item and shows the
                            // cannot-transfer icon.
                            this.CanTransfer = false;
                        }
                    }
                }
            }
        }

        protected override void OnLoadStatInner(object sender, SyncCompletedEventArgs e)
        {

            // With no source device this returns before base.OnLoadStatInner, so the base step
            // does not run.
            if (sourceDevice == null)
            {
                return;
            }
            // Copies the threads into an array, so the loop walks a fixed snapshot of them.
            ISmsThread[] arrTheads = new ISmsThread[sourceDevice.SmsManager.Threads.Count];
            sourceDevice.SmsManager.Threads.CopyTo(arrTheads, 0);
            for (int i = 0; i < arrTheads.Length; i++)
            {
                if (arrTheads[i] != null)
                {
                    // Only threads whose items are not yet synced get a load; synced threads are
                    // left as they are.
                    if (arrTheads[i].Items.SyncState != SyncState.Synced)
                    {
                        IAsyncTask task = arrTheads[i].Items.Load(null, null);
                        if (task != null)
                        {
                            // loadTask holds the running load only while WaitDone blocks, and each
                            // thread waits for the one before it, so the loads run one after
                            // another.
                            this.loadTask = task;
                            task.WaitDone();
                            this.loadTask = null;
                        }
                    }
                }
            }
            // The base continues only after every thread's items have been loaded.
            base.OnLoadStatInner(sender, e);
            
            
        }

        /// <summary>
        /// 源设备有数据项源数据
        /// </summary>
        public override void OnStatLoad(ZALRELIN.Device.IMobileReadSync sourceManager)
        {
            loadTask = null;
            this.ImgSelectedIconShow = Enabled = true;
            this.ShowLoadingAnimate = !Enabled;            
            this.IsSourceLoaded = true;
            if (sourceDevice != null)
            {
                // The statistics path is used only when RestoreForm.IsOldVersionPackage is set and
                // the threads implement IMobileStatistics; otherwise mobileStatistics is null.
                IMobileStatistics mobileStatistics = RestoreForm.IsOldVersionPackage ? sourceDevice.SmsManager.Threads as IMobileStatistics : null;
                if (mobileStatistics != null && mobileStatistics.StatItem.Count > 0)
                {
                    // A non-empty StatItem list supplies the count; an empty one falls back to
                    // SMSCount.
                    TotalCount = mobileStatistics.StatItem.Count;
                }
                else
                {
                    TotalCount = sourceDevice.SmsManager.SMSCount;
                }
                // Estimated at 1024 bytes per message plus every attachment size: 50 messages with
                // attachments of 3000 and 2000 bytes add 51200 + 5000 = 56200.
                TotalFileSize += 1024 * TotalCount;
                if (sourceDevice.SmsManager.AllSms != null)
                {
                    for (int i = 0; i < sourceDevice.SmsManager.AllSms.Count; ++i)
                    {
                        for (int j = 0; j < sourceDevice.SmsManager.AllSms[i].Attachments.Count; ++j)
                        {
                            TotalFileSize +=
                            sourceDevice.SmsManager.AllSms[i].Attachments[j].Size;
                        }
                    }
                }
            }
            this.TitleText = string.Format(Title, "(" + TotalCount + ")");
            base.OnStatLoad(sourceManager);
        }

        protected override bool LoadDestStat(IMobileReadSync destManager, bool needLoad, bool forceReload)
        {
            // Forwards to the base with the same arguments and adds nothing.
            return base.LoadDestStat(destManager, needLoad, forceReload);
            
        }

        protected override void OnDestStatLoad(IMobileReadSync destManager)
        {
            // This if has no braces, so it guards the whole nested loop; a null AllSms leaves
            // DestFileSize unchanged.
            if (destDevice.SmsManager.AllSms != null)
            for (int i = 0; i < destDevice.SmsManager.AllSms.Count; ++i)
            {
                // Only attachment sizes are added to DestFileSize; message text adds nothing on
                // the destination side.
                for (int j = 0; j < destDevice.SmsManager.AllSms[i].Attachments.Count; ++j)
                {
                    DestFileSize +=
                        destDevice.SmsManager.AllSms[i].Attachments[j].Size;
                }
            }
            base.OnDestStatLoad(destManager);
        }

        public override ContentTransferTask InitTask(IMobileDevice srcDevice, IMobileDevice destDevice, TransferOptions options)
        {
            this.backupFatherTask = new ZALRELIN.Device.Transfer.MessagesTransferTask(srcDevice, destDevice, options, null, null);
            // Assigned before base.InitTask, so the base call already finds this messages task in
            // backupFatherTask.
            return base.InitTask(srcDevice, destDevice, options);
        }

        public override void backupFatherTask_DetermineTasks(object sender, EventArgs e)
        {
            base.backupFatherTask_DetermineTasks(sender, e);
            if (this.CurTransferType == TransferType.Restore)
            {
                // Messages are restored by thread through TransferThreads, not TransferItems; if
                // the task does not implement IMessageTransferTask, nothing is set.
                ZALRELIN.Device.Transfer.IMessageTransferTask messageTask = this.backupFatherTask as ZALRELIN.Device.Transfer.IMessageTransferTask;
                if (messageTask != null)
                {
                    messageTask.TransferThreads = sourceDevice.SmsManager.Threads;
                }
            }
        }
    }
}
