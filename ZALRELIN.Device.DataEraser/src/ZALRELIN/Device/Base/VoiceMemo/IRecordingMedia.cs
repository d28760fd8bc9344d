namespace ZALRELIN.Device.Base.VoiceMemo
{
    /// <summary>A voice memo: its recording file in the phone's Recordings folder.</summary>
    public interface IRecordingMedia : IDataItem, IRecoveryDataItem
    {
        object Id { get; }

        string FileName { get; }

        string Path { get; }
    }
}
