// Stand-in for AFC: how a file is opened.
namespace ZALRELIN.Device.IOS
{
    public enum AFCFileMode
    {
        ReadWrite = 2,
    }
}
