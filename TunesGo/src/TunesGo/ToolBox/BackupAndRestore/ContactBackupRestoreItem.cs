/*
 * Represents the contacts entry in the backup and restore list. LoadStat loads source statistics
 * from the contact manager; unlike the calendar and call log items, no destination condition
 * disables this item. OnStatLoad counts contacts and estimates their size, including picture
 * bytes, for the counted title. InitTask creates the contacts transfer task before the base call,
 * and on restore the determine-tasks handler gives that task a copied list of the source contacts.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device.Transfer;
using ZALRELIN.Device;
using DORLAVIO.Localization;

namespace TunesGo.ToolBox.BackupAndRestore
{
    public class ContactBackupRestoreItem : BackupRestoreItem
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
                // Selection follows transferability, so disabling also deselects the item, shows
                // the cannot-transfer icon and stops the loading animation.
                IsSelected = value;
                canTransfer = value;
                if (value == false)
                {
                    this.ImgSelectedIconSkin = "imgCannotBackupRestoreIcon";
                    this.ImgSelectedIconShow = true;
                    this.ShowLoadingAnimate = false;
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
                // The "Can" icon appears only after source data has loaded; false returns to the
                // plain contacts icon.
                if (value == false)
                {
                    this.ImageIconSkin = "imgContactsBackupRestore";
                }
                else
                {
                    this.ImageIconSkin = "imgContactsCanBackupRestore";
                }
            }
        }

        public ContactBackupRestoreItem(BackupRestoreInterface backupRestorePage)
            : base(backupRestorePage)
        {
            this.itemCapacitab = DeviceCapacitabilities.Contacts;
        }

        public ContactBackupRestoreItem()
        {
            this.itemCapacitab = DeviceCapacitabilities.Contacts;
        }

        protected override void OnLoadLanguage(EventArgs e)
        {
            base.OnLoadLanguage(e);
            this.Title = ML.GetText("INF_BACKUPRESTORE_CONTACT", "Contacts {0}");
            this.TitleText = string.Format(Title, "");
        }

        /// <summary>
        /// 获取当前数据项的统计信息
        /// </summary>
        public override void LoadStat(IMobileDevice sourceDevice, IMobileDevice destDevice, bool forceReload)
        {
            base.LoadStat(sourceDevice, destDevice, forceReload);
            // Checked after base.LoadStat, so an untransferable item skips the source load.
            if (CanTransfer == false)
            {
                return;
            }

            //先源设备统计信息
            if (LoadSourceStat(sourceDevice.ContactManager, forceReload))
            {
                if (destDevice != null && destDevice.Connection.IsOnline)
                {
                }
            }
        }

        /// <summary>
        /// 源设备有数据项源数据
        /// </summary>
        public override void OnStatLoad(IMobileReadSync sourceManager)
        {
            loadTask = null;
            this.ImgSelectedIconShow = Enabled = true;
            // Enabled was just set true, so the loading animation is turned off.
            this.ShowLoadingAnimate = !Enabled;            
            this.IsSourceLoaded = true;
            if (sourceDevice != null)
            {
                // Reads the sourceDevice field rather than the LoadStat parameter.
                TotalCount = sourceDevice.ContactManager.Contacts.Count;
                for (int i = 0; i < sourceDevice.ContactManager.Contacts.Count; ++i)
                {
                    // Each contact adds a flat 1024 bytes plus its picture length when present: 3
                    // contacts, one with a 20000-byte picture, add 3072 + 20000 = 23072.
                    TotalFileSize += 1024;
                    if (sourceDevice.ContactManager.Contacts[i].PictureData != null)
                    {
                        TotalFileSize += sourceDevice.ContactManager.Contacts[i].PictureData.Length;
                    }
                }
            }            
            this.TitleText = string.Format(Title, "(" + TotalCount + ")");
            base.OnStatLoad(sourceManager);
        }

        public override ContentTransferTask InitTask(IMobileDevice srcDevice, IMobileDevice destDevice, TransferOptions options)
        {
            // Assigned before base.InitTask, so the base call already finds this contacts task in
            // backupFatherTask.
            this.backupFatherTask = new ZALRELIN.Device.Transfer.ContactsTransferTask(srcDevice, destDevice, options, null, null);
            return base.InitTask(srcDevice, destDevice, options);
        }

        public override void backupFatherTask_DetermineTasks(object sender, EventArgs e)
        {
            base.backupFatherTask_DetermineTasks(sender, e);
            if (this.CurTransferType == TransferType.Restore)
            {
                List<IContact> iContactsList = new List<IContact>();
                // Copies the contacts into a new List<IContact>, so the task gets a snapshot
                // rather than the manager's own collection.
                iContactsList.AddRange(sourceDevice.ContactManager.Contacts);
                this.backupFatherTask.TransferItems = iContactsList;
            }
        }
    }
}
