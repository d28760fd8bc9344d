using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Kinds of contact entries a label belongs to; a mask, so one label list serves several kinds.
    /// </summary>
    [Flags]
    public enum PropertyLabelType
    {
        Phone = 0x01,
        PhoneNumber = Phone,
        PhoneNormalLabel = Phone,
        Email = 0x02,
        EmailLabel = Email,
        IM = 0x04,
        IMid = IM,
        IMNormalLabel = IM,
        Address = 0x08,
        Postal = Address,
        AddressLabel = Address,
        Website = 0x10,
        URLNormalLabel = Website,
        Date = 0x20,
        Event = Date,
        DateLabel = Date,
        Organization = 0x40,
        OrganizationLabel = Organization,
        Relation = 0x80,
        Sip = 0x100,
        SIP = Sip,
        SIPNormalLabel = Sip,
        MASK_ALL = 0x1FF
    }
}
