/*
 * Represents the calendar entry in the backup and restore list: it tracks whether calendar data
 * can be transferred, loads a count and size estimate for display, and builds the calendar
 * transfer task. LoadStat runs first, and when the source stat load succeeds it can disable the
 * item if an online destination has no calendar manager. OnStatLoad then fills TotalCount,
 * TotalFileSize and the counted title. InitTask sets backupFatherTask before calling the base, and
 * the determine-tasks handler fills that task's items from the source events when restoring.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device.Transfer;
using ZALRELIN.Device;
using TunesGo.ToolBox.BackupAndRestore.Restore;
using DORLAVIO.Localization;

namespace TunesGo.ToolBox.BackupAndRestore
{
    public class CalendarBackUpRestoreItem : BackupRestoreItem
    {
        /// <summary>
        /// Starts true, so the item counts as transferable until LoadStat finds an online
        /// destination without calendar support.
        /// </summary>
        private bool canTransfer = true;
        public override bool CanTransfer
        {
            get
            {
                return canTransfer;
            }
            set
            {
                // Selection follows transferability, so disabling also deselects the item and
                // enabling selects it again; the false branch also shows the cannot-transfer icon
                // and stops the loading animation.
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
                // The icon switches to the "Can" skin only once source data has loaded; setting
                // false restores the plain calendar icon.
                if (value == false)
                {
                    this.ImageIconSkin = "imgCalenderBackupRestore";
                }
                else
                {
                    this.ImageIconSkin = "imgCalenderCanBackupRestore";
                }
            }
        }

        public CalendarBackUpRestoreItem(BackupRestoreInterface backupRestorePage)
            : base(backupRestorePage)
        {
            // Both constructors tag the item with the calendar capability; the parameterless one
            // otherwise relies on the base default constructor.
            this.itemCapacitab = DeviceCapacitabilities.Calendar;
        }

        public CalendarBackUpRestoreItem()
        {
            this.itemCapacitab = DeviceCapacitabilities.Calendar;
        }

        protected override void OnLoadLanguage(EventArgs e)
        {
            base.OnLoadLanguage(e);
            this.Title = ML.GetText("INF_BACKUPRESTORE_CALENDARS", "Calendars {0}");
            // Formatting with an empty string gives a title with no count, such as "Calendars ";
            // OnStatLoad later fills in "(12)" to give "Calendars (12)".
            this.TitleText = string.Format(Title, "");
        }

        /// <summary>
        /// 获取当前数据项的统计信息
        /// </summary>
        public override void LoadStat(IMobileDevice sourceDevice, IMobileDevice destDevice, bool forceReload)
        {
            base.LoadStat(sourceDevice, destDevice, forceReload);
            // Checked after base.LoadStat, so an item already marked untransferable skips both the
            // source load and the destination check.
            if (CanTransfer == false)
            {
                return;
            }

            //先源设备统计信息
            if (sourceDevice.CalendarManager != null)
            {
                if (LoadSourceStat(sourceDevice.CalendarManager, forceReload))
                {
                    // Only an online destination is inspected; a null or offline destination
                    // leaves the item enabled.
                    if (destDevice != null && destDevice.Connection.IsOnline)
                    {
                        if (destDevice.CalendarManager == null)
                        {
                            // Going through the property rather than the field also deselects the
                            // item and shows the cannot-transfer icon.
                            this.CanTransfer = false;
                        }
                    }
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
            // Reads back Enabled, which was just set true, so the loading animation is hidden.
            this.ShowLoadingAnimate = !Enabled;
            this.IsSourceLoaded = true;
            // Reads the sourceDevice field, not the LoadStat parameter; without a calendar
            // manager, TotalCount and TotalFileSize keep their earlier values.
            if (sourceDevice != null && sourceDevice.CalendarManager != null)
            {
                TotalCount = GetLocalCalendar();
                // Assigned rather than added, at a flat 1024 bytes per event: 12 events give
                // 12288.
                TotalFileSize = TotalCount * 1024;
            }
            this.TitleText = string.Format(Title, "(" + TotalCount + ")");
            base.OnStatLoad(sourceManager);
        }

        private int GetLocalCalendar()
        {
            int calendarCount = 0;
            // Counts by enumerating Events one at a time; an empty list yields 0.
            foreach (ICalendarEvent item in this.sourceDevice.CalendarManager.Events)
            {
                calendarCount++;
            }
            return calendarCount;
        }

        public override ContentTransferTask InitTask(IMobileDevice srcDevice, IMobileDevice destDevice, TransferOptions options)
        {
            // Stored before base.InitTask runs, so the base call already finds this calendar task
            // in backupFatherTask.
            this.backupFatherTask = new ZALRELIN.Device.Transfer.CalendarsTransferTask(srcDevice, destDevice, options, null, null);
            return base.InitTask(srcDevice, destDevice, options);
        }

        public override void backupFatherTask_DetermineTasks(object sender, EventArgs e)
        {
            base.backupFatherTask_DetermineTasks(sender, e);
            if (this.CurTransferType == TransferType.Restore)
            {
                ICalendarEventList events = this.sourceDevice.CalendarManager.Events;
                List<ICalendarEvent> calendEvents = new List<ICalendarEvent>();
                // Copies the events into a new list, so the task holds a List<ICalendarEvent>
                // snapshot rather than the manager's own event list.
                calendEvents.AddRange(events);
                this.backupFatherTask.TransferItems = calendEvents;
            }
        }
    }
}
