namespace ZALRELIN.Device
{
    public interface IKikAccount
    {
    }
}
