/*
 * Node contract that exposes, read-only, the contact account it stands for.
 */
using ZALRELIN.Device;
namespace TunesGo.DeviceRes.Information.Contact
{
    //interface of userbook
    public interface IAccountNode
    {
        IContactAccount Account { get; }
    }
}
