using ZALRELIN.Device.Base.VoiceMemo;

namespace ZALRELIN.Device.iTunesBackup
{
    /// <summary>A voice memo of the backup.</summary>
    internal class Recording : DataItem<BaseIOSRecordingRecord>, IRecordingMedia
    {
        public Recording(BaseIOSRecordingRecord record)
            : base(record)
        {
        }

        public object Id
        {
            get { return this.Record.Id; }
        }

        public string Path
        {
            get { return this.Record.Path; }
        }

        public string FileName
        {
            get { return System.IO.Path.GetFileName(this.Record.Path ?? string.Empty); }
        }
    }
}
