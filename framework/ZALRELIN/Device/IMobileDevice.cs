using System;
using System.Drawing;

namespace ZALRELIN.Device
{
    /// <summary>
    /// A phone, or a backup shown as one: its connection, its info and a manager for each kind of
    /// data. A manager the device lacks is null or throws NotSupportedException.
    /// </summary>
    public interface IMobileDevice : IDisposable
    {
        IDeviceConnection Connection { get; }

        IDeviceInfo DeviceInfo { get; }

        DeviceCapacitabilities Capacitabilities { get; }

        bool IsStorageExists { get; }

        IStorageSpaceInfos StorageInfos { get; }

        IDataStatistics Statistics { get; }

        IDeviceSettings Settings { get; }

        IDaemonManager DaemonManager { get; }

        IFileManager FileManager { get; }

        IContactManager ContactManager { get; }

        ISmsManager SmsManager { get; }

        ICallManager CallManager { get; }

        IBlockedListManager BlockedListManager { get; }

        ICalendarManager CalendarManager { get; }

        INotesManager NotesManager { get; }

        IReminderManager ReminderManager { get; }

        IAlarmClockManager AlarmManager { get; }

        IBrowserMarkManager BrowserMarkManager { get; }

        IBrowserHistoryManager BrowserHistoryManager { get; }

        IPhotoManager PhotoManager { get; }

        IMusicManager MusicManager { get; }

        IVideoManager VideoManager { get; }

        IMediaLibManager MediaManager { get; }

        IRingtoneManager RingtoneManager { get; }

        IRecordingManager RecordingManager { get; }

        IVoicemailManager VoicemailManager { get; }

        IAppManager AppManager { get; }

        IAppListManager AppListManager { get; }

        IAppDocumentManager AppDocumentManager { get; }

        IWhatsappManager WhatsappManager { get; }

        IWeChatManager WeChatManager { get; }

        Bitmap GetScreenshot();
    }
}
