using ZALRELIN.Device.Base;

namespace ZALRELIN.Device
{
    public interface IAppListManager : IMobileResManager
    {
    }
}
