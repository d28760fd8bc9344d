using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// An Outlook contact. Late-bound: members are reached through IDispatch by name, so the names must stay Outlook's.
    /// </summary>
    [ComImport, Guid("00063021-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _ContactItem
    {
        string EntryID { get; }

        string FullName { get; set; }
        string FirstName { get; set; }
        string MiddleName { get; set; }
        string LastName { get; set; }
        string NickName { get; set; }
        string Title { get; set; }
        string JobTitle { get; set; }
        string CompanyName { get; set; }
        string Department { get; set; }
        string Body { get; set; }
        string Email1Address { get; set; }
        string Email1AddressType { get; set; }
        string Email2Address { get; set; }
        string Email3Address { get; set; }
        string IMAddress { get; set; }
        string WebPage { get; set; }
        string PersonalHomePage { get; set; }
        string BusinessHomePage { get; set; }
        string FTPSite { get; set; }
        string AssistantTelephoneNumber { get; set; }
        string Business2TelephoneNumber { get; set; }
        string BusinessFaxNumber { get; set; }
        string BusinessTelephoneNumber { get; set; }
        string CallbackTelephoneNumber { get; set; }
        string CarTelephoneNumber { get; set; }
        string CompanyMainTelephoneNumber { get; set; }
        string Home2TelephoneNumber { get; set; }
        string HomeFaxNumber { get; set; }
        string HomeTelephoneNumber { get; set; }
        string ISDNNumber { get; set; }
        string MobileTelephoneNumber { get; set; }
        string OtherFaxNumber { get; set; }
        string OtherTelephoneNumber { get; set; }
        string PagerNumber { get; set; }
        string PrimaryTelephoneNumber { get; set; }
        string RadioTelephoneNumber { get; set; }
        string TelexNumber { get; set; }
        string TTYTDDTelephoneNumber { get; set; }
        string BusinessAddress { get; set; }
        string BusinessAddressStreet { get; set; }
        string BusinessAddressCity { get; set; }
        string BusinessAddressState { get; set; }
        string BusinessAddressPostalCode { get; set; }
        string BusinessAddressCountry { get; set; }
        string BusinessAddressPostOfficeBox { get; set; }
        string HomeAddress { get; set; }
        string HomeAddressStreet { get; set; }
        string HomeAddressCity { get; set; }
        string HomeAddressState { get; set; }
        string HomeAddressPostalCode { get; set; }
        string HomeAddressCountry { get; set; }
        string HomeAddressPostOfficeBox { get; set; }
        string OtherAddress { get; set; }
        string OtherAddressStreet { get; set; }
        string OtherAddressCity { get; set; }
        string OtherAddressState { get; set; }
        string OtherAddressPostalCode { get; set; }
        string OtherAddressCountry { get; set; }
        string OtherAddressPostOfficeBox { get; set; }
        string MailingAddressStreet { get; set; }
        string MailingAddressCity { get; set; }
        string MailingAddressState { get; set; }
        string MailingAddressPostalCode { get; set; }
        string MailingAddressCountry { get; set; }

        DateTime Birthday { get; set; }

        DateTime Anniversary { get; set; }

        bool HasPicture { get; }

        Attachments Attachments { get; }

        void AddPicture(string Path);

        void SaveAs(string Path, object Type);

        void Save();

        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Move(MAPIFolder DestFldr);
    }
}
