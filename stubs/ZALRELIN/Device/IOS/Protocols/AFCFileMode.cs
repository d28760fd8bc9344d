// Stand-in for AFC: how a file is opened.
namespace ZALRELIN.Device.IOS.Protocols
{
    public enum AFCFileMode
    {
        Read = 1,
        ReadWrite = 2,
        Write = 3,
    }
}
