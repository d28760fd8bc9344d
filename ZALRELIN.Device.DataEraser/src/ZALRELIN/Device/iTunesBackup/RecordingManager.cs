using ZALRELIN.Common.Data;
using ZALRELIN.Device.Base.VoiceMemo;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>The voice memos of the backup, read from its voice memos database.</summary>
    internal class RecordingManager : BackupDBList<Recording, IRecordingMedia>, IRecordingManager
    {
        public RecordingManager(iTunesBackupDevice device)
            : base(device)
        {
        }

        protected override string DatabaseFile
        {
            get
            {
                int major = this.Device.Version.Major;
                BackupDirectoryInfo info = this.Device.BackupDirectoryInfo;
                return major >= 15 ? info.RecordingDBFullPath_iOS15 : major >= 12 ? info.RecordingDBFullPath_iOS12 : info.RecordingDBFullPath;
            }
        }

        protected override void Read(SqliteHelper db)
        {
            using (IOSRecordingDB recordings = new IOSRecordingDB(this.DatabaseFile, this.Device.Version))
            {
                foreach (BaseIOSRecordingRecord record in recordings.GetAllRecordings())
                {
                    this.ListAdd(new Recording(record));
                }
            }
        }
    }
}
