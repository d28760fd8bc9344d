namespace ZALRELIN.Device
{
    /// <summary>
    /// The device's ringtones, by path on the device; Save writes them to the device.
    /// </summary>
    public interface ISoundSetting
    {
        string CallRingtone { get; set; }

        string ReminderAlertRingtone { get; set; }

        IAsyncTask Save(SyncCompletedHandler completed, object userState = null);
    }
}
