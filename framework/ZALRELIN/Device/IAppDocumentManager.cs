namespace ZALRELIN.Device
{
    public interface IAppDocumentManager : IMobileResManager
    {
    }
}
