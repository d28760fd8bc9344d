using System;

namespace ZALRELIN.Device
{
    public interface IContact : IAccount, IDataItem, IRecoveryDataItem, IMobileItemSync
    {
        string GivenName { get; set; }
        string MiddleName { get; set; }
        string FamilyName { get; set; }
        string FullName { get; set; }
        byte[] PictureData { get; set; }
        string Picture { get; set; }
        string RingTone { get; set; }
        DateTime CreateTime { get; set; }
        DateTime ModifiedTime { get; set; }
        string Prefix { get; set; }
        string Suffix { get; set; }
        string GivenPronunciation { get; set; }
        string FamilyPronunciation { get; set; }
        string MiddlePronunciation { get; set; }
        bool Favorited { get; set; }
        IContactGroupPropertyList Groups { get; }
        IContactNormalPropertyList PhoneNumbers { get; }
        IContactNormalPropertyList Emails { get; }
        IContactIMPropertyList IMAddresses { get; }
        IContactAddressPropertyList Addresses { get; }
        IContactOrganizationPropertyList Organizations { get; }
        IContactNormalPropertyList Websites { get; }
        IContactStringPropertyList NickNames { get; }
        IContactStringPropertyList Notes { get; }
        IContactDatePropertyList Dates { get; }
        IContactNormalPropertyList Sips { get; }
    }
}
