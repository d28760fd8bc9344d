/*
 * Kinds of contact detail editors, from ContactName through Note, numbered 0 to 8.
 */
namespace TunesGo.DeviceRes.Information.Contact
{
    public enum EditorType
    {
        ContactName,
        PhoneNumber,
        Email,
        Date,
        Address,
        IM,
        Organization,
        WebSite,
        Note
    }
}
