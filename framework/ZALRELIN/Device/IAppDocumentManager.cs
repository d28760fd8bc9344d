using ZALRELIN.Device.Base;

namespace ZALRELIN.Device
{
    public interface IAppDocumentManager : IMobileResManager
    {
    }
}
