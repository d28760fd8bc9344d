namespace ZALRELIN.Device
{
    public interface INotesManager : IMobileReadSync
    {
    }
}
