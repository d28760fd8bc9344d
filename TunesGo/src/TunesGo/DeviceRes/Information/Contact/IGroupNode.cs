/*
 * Account node that also names a contact group, both as an object and as an integer id.
 */
using ZALRELIN.Device;

namespace TunesGo.DeviceRes.Information.Contact
{
    //interface of grouplist item
    public interface IGroupNode : IAccountNode
    {
        IContactGroup Group { get; }
        int GroupID { get; }
    }
}
