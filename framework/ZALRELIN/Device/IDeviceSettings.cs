namespace ZALRELIN.Device
{
    public interface IDeviceSettings
    {
        ISoundSetting SoundSetting { get; }
    }
}
