using System;
using System.Data;

namespace ZALRELIN.Device.FolderBackup.Data
{
    /// <summary>
    /// Contacts of an old backup (Contact.contact), with their groups, accounts and labels. Each
    /// detail table holds the ContactId of its contact and is reached from the contact row.
    /// </summary>
    public class ContactsDataSet : DataSet
    {
        public ContactsDataSet()
            : base("ContactsDataSet")
        {
            Tables.Add(Contact = new TypedTable<ContactRow>("Contact", "Id", typeof(int), "AccountName", "AccountType",
                "GivenName", "MiddleName", "FamilyName", "PictureImage", typeof(byte[])));
            Tables.Add(Groups = new TypedTable<GroupsRow>("Groups", "Id", typeof(int), "AccountName", "AccountType", "Name"));
            Tables.Add(Accounts = new TypedTable<AccountsRow>("Accounts", "Name", "Type", "ShouldSync", typeof(bool)));
            Tables.Add(Labels = new TypedTable<LabelsRow>("Labels", "Id", typeof(int), "Label", "DisplayText",
                "LabelType", typeof(int), "IsPreset", typeof(bool)));
            DataTable[] details =
            {
                new TypedTable<GroupMembersRow>("GroupMembers", "Id", typeof(int), "ContactId", typeof(int), "GroupId", typeof(int)),
                new TypedTable<EmailsRow>("Emails", "Id", typeof(int), "ContactId", typeof(int), "Name", "Value", "Primary", typeof(int)),
                new TypedTable<PhoneNumbersRow>("PhoneNumbers", "Id", typeof(int), "ContactId", typeof(int), "Name", "Value", "Primary", typeof(int)),
                new TypedTable<IMAddressesRow>("IMAddresses", "Id", typeof(int), "ContactId", typeof(int), "IM", "Account"),
                new TypedTable<SipAddressesRow>("SipAddresses", "Id", typeof(int), "ContactId", typeof(int), "Name", "Value"),
                new TypedTable<AddressRow>("Address", "ContactId", typeof(int), "Name", "City", "Country", "PoBox",
                    "PostalCode", "State", "Street", "Address"),
                new TypedTable<OrganizationsRow>("Organizations", "ContactId", typeof(int), "Name", "Company", "Title", "Symbol",
                    "JobDescription", "CompanyNamePronunciation", "Department", "OfficeLocation"),
                new TypedTable<WebSitesRow>("WebSites", "Id", typeof(int), "ContactId", typeof(int), "Name", "Value"),
                new TypedTable<NickNamesRow>("NickNames", "Id", typeof(int), "ContactId", typeof(int), "Value"),
                new TypedTable<NotesRow>("Notes", "Id", typeof(int), "ContactId", typeof(int), "Value"),
                new TypedTable<DatesRow>("Dates", "Id", typeof(int), "ContactId", typeof(int), "Name", "Value", "DTValue", typeof(DateTime)),
            };
            foreach (DataTable table in details)
            {
                Tables.Add(table);
                Relations.Add("Contact_" + table.TableName, Contact.Columns["Id"], table.Columns["ContactId"], false);
            }
        }

        public TypedTable<ContactRow> Contact { get; private set; }

        public TypedTable<GroupsRow> Groups { get; private set; }

        public TypedTable<AccountsRow> Accounts { get; private set; }

        public TypedTable<LabelsRow> Labels { get; private set; }

        public class ContactRow : TypedRow
        {
            internal ContactRow(DataRowBuilder builder) : base(builder) { }

            public int Id { get { return Get<int>("Id"); } }
            public string AccountName { get { return Get<string>("AccountName"); } }
            public string AccountType { get { return Get<string>("AccountType"); } }
            public string GivenName { get { return Get<string>("GivenName"); } }
            public string MiddleName { get { return Get<string>("MiddleName"); } }
            public string FamilyName { get { return Get<string>("FamilyName"); } }
            public byte[] PictureImage { get { return Get<byte[]>("PictureImage"); } }

            public GroupMembersRow[] GetGroupMembersRows() { return (GroupMembersRow[])GetChildRows("Contact_GroupMembers"); }
            public EmailsRow[] GetEmailsRows() { return (EmailsRow[])GetChildRows("Contact_Emails"); }
            public PhoneNumbersRow[] GetPhoneNumbersRows() { return (PhoneNumbersRow[])GetChildRows("Contact_PhoneNumbers"); }
            public IMAddressesRow[] GetIMAddressesRows() { return (IMAddressesRow[])GetChildRows("Contact_IMAddresses"); }
            public SipAddressesRow[] GetSipAddressesRows() { return (SipAddressesRow[])GetChildRows("Contact_SipAddresses"); }
            public AddressRow[] GetAddressRows() { return (AddressRow[])GetChildRows("Contact_Address"); }
            public OrganizationsRow[] GetOrganizationsRows() { return (OrganizationsRow[])GetChildRows("Contact_Organizations"); }
            public WebSitesRow[] GetWebSitesRows() { return (WebSitesRow[])GetChildRows("Contact_WebSites"); }
            public NickNamesRow[] GetNickNamesRows() { return (NickNamesRow[])GetChildRows("Contact_NickNames"); }
            public NotesRow[] GetNotesRows() { return (NotesRow[])GetChildRows("Contact_Notes"); }
            public DatesRow[] GetDatesRows() { return (DatesRow[])GetChildRows("Contact_Dates"); }
        }

        public class GroupsRow : TypedRow
        {
            internal GroupsRow(DataRowBuilder builder) : base(builder) { }

            public int Id { get { return Get<int>("Id"); } }
            public string AccountName { get { return Get<string>("AccountName"); } }
            public string AccountType { get { return Get<string>("AccountType"); } }
            public string Name { get { return Get<string>("Name"); } }
        }

        public class AccountsRow : TypedRow
        {
            internal AccountsRow(DataRowBuilder builder) : base(builder) { }

            public string Name { get { return Get<string>("Name"); } }
            public string Type { get { return Get<string>("Type"); } }
            public bool ShouldSync { get { return Get<bool>("ShouldSync"); } }
        }

        public class LabelsRow : TypedRow
        {
            internal LabelsRow(DataRowBuilder builder) : base(builder) { }

            public int Id { get { return Get<int>("Id"); } }
            public string Label { get { return Get<string>("Label"); } }
            public string DisplayText { get { return Get<string>("DisplayText"); } }
            public int LabelType { get { return Get<int>("LabelType"); } }
            public bool IsPreset { get { return Get<bool>("IsPreset"); } }
        }

        public class GroupMembersRow : TypedRow
        {
            internal GroupMembersRow(DataRowBuilder builder) : base(builder) { }

            public int Id { get { return Get<int>("Id"); } }
            public int GroupId { get { return Get<int>("GroupId"); } }
        }

        public class EmailsRow : TypedRow
        {
            internal EmailsRow(DataRowBuilder builder) : base(builder) { }

            public int Id { get { return Get<int>("Id"); } }
            public string Name { get { return Get<string>("Name"); } }
            public string Value { get { return Get<string>("Value"); } }
            public int Primary { get { return Get<int>("Primary"); } }
        }

        public class PhoneNumbersRow : TypedRow
        {
            internal PhoneNumbersRow(DataRowBuilder builder) : base(builder) { }

            public int Id { get { return Get<int>("Id"); } }
            public string Name { get { return Get<string>("Name"); } }
            public string Value { get { return Get<string>("Value"); } }
            public int Primary { get { return Get<int>("Primary"); } }
        }

        public class IMAddressesRow : TypedRow
        {
            internal IMAddressesRow(DataRowBuilder builder) : base(builder) { }

            public int Id { get { return Get<int>("Id"); } }
            public string IM { get { return Get<string>("IM"); } }
            public string Account { get { return Get<string>("Account"); } }
        }

        public class SipAddressesRow : TypedRow
        {
            internal SipAddressesRow(DataRowBuilder builder) : base(builder) { }

            public int Id { get { return Get<int>("Id"); } }
            public string Name { get { return Get<string>("Name"); } }
            public string Value { get { return Get<string>("Value"); } }
        }

        public class AddressRow : TypedRow
        {
            internal AddressRow(DataRowBuilder builder) : base(builder) { }

            public string Name { get { return Get<string>("Name"); } }
            public string City { get { return Get<string>("City"); } }
            public string Country { get { return Get<string>("Country"); } }
            public string PoBox { get { return Get<string>("PoBox"); } }
            public string PostalCode { get { return Get<string>("PostalCode"); } }
            public string State { get { return Get<string>("State"); } }
            public string Street { get { return Get<string>("Street"); } }
            public string Address { get { return Get<string>("Address"); } }
        }

        public class OrganizationsRow : TypedRow
        {
            internal OrganizationsRow(DataRowBuilder builder) : base(builder) { }

            public string Name { get { return Get<string>("Name"); } }
            public string Company { get { return Get<string>("Company"); } }
            public string Title { get { return Get<string>("Title"); } }
            public string Symbol { get { return Get<string>("Symbol"); } }
            public string JobDescription { get { return Get<string>("JobDescription"); } }
            public string CompanyNamePronunciation { get { return Get<string>("CompanyNamePronunciation"); } }
            public string Department { get { return Get<string>("Department"); } }
            public string OfficeLocation { get { return Get<string>("OfficeLocation"); } }
        }

        public class WebSitesRow : TypedRow
        {
            internal WebSitesRow(DataRowBuilder builder) : base(builder) { }

            public int Id { get { return Get<int>("Id"); } }
            public string Name { get { return Get<string>("Name"); } }
            public string Value { get { return Get<string>("Value"); } }
        }

        public class NickNamesRow : TypedRow
        {
            internal NickNamesRow(DataRowBuilder builder) : base(builder) { }

            public int Id { get { return Get<int>("Id"); } }
            public string Value { get { return Get<string>("Value"); } }
        }

        public class NotesRow : TypedRow
        {
            internal NotesRow(DataRowBuilder builder) : base(builder) { }

            public int Id { get { return Get<int>("Id"); } }
            public string Value { get { return Get<string>("Value"); } }
        }

        public class DatesRow : TypedRow
        {
            internal DatesRow(DataRowBuilder builder) : base(builder) { }

            public int Id { get { return Get<int>("Id"); } }
            public string Name { get { return Get<string>("Name"); } }
            public string Value { get { return Get<string>("Value"); } }
            public DateTime DTValue { get { return Get<DateTime>("DTValue"); } }

            public bool IsDTValueNull() { return IsNull("DTValue"); }
        }
    }
}
