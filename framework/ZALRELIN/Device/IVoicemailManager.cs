namespace ZALRELIN.Device
{
    /// <summary>
    /// The phone's voicemail.
    /// </summary>
    public interface IVoicemailManager
    {
    }
}
