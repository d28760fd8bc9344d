/*
 * Kinds of contact fields, numbered 0 to 16 in declaration order; Custom, Ignore and Unknown sit
 * after the named kinds for fields outside them.
 */
namespace TunesGo.DeviceRes.Information.Contact
{
    public enum ContactFieldType
    {
        Email,
        Address,
        Photo,
        PhoneNumber,
        Name,
        Organization,
        IMAddress,
        Notes,
        NickName,
        Websites,
        InternetCall,
        Events,
        RelationShip,
        Group,
        Custom,
        Ignore,
        Unknown
    }
}
