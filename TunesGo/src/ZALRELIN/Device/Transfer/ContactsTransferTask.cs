using System.Collections;

namespace ZALRELIN.Device.Transfer
{
    /// <summary>Copies the contacts with their names and each of their properties.</summary>
    public class ContactsTransferTask : ContentTransferTask
    {
        public ContactsTransferTask(IMobileDevice sourceDevice, IMobileDevice destDevice, TransferOptions options, SyncCompletedHandler completed, object userState)
            : base(sourceDevice, destDevice, options, completed, userState)
        {
        }

        protected override IMobileReadSync SourceData
        {
            get { return this.SourceDevice.ContactManager; }
        }

        protected override IMobileReadSync DestData
        {
            get { return this.DestDevice.ContactManager; }
        }

        protected override IEnumerable GetSourceItems()
        {
            return this.SourceDevice.ContactManager.Contacts;
        }

        protected override bool TransferItem(object item)
        {
            IContact source = (IContact)item;
            IContact dest = this.DestDevice.ContactManager.Contacts.Add(source.GivenName, source.MiddleName, source.FamilyName);
            dest.FullName = source.FullName;
            dest.Prefix = source.Prefix;
            dest.Suffix = source.Suffix;
            dest.GivenPronunciation = source.GivenPronunciation;
            dest.MiddlePronunciation = source.MiddlePronunciation;
            dest.FamilyPronunciation = source.FamilyPronunciation;
            dest.Favorited = source.Favorited;
            dest.PictureData = source.PictureData;
            CopyValues(source.PhoneNumbers, dest.PhoneNumbers);
            CopyValues(source.Emails, dest.Emails);
            CopyValues(source.Websites, dest.Websites);
            CopyValues(source.Sips, dest.Sips);
            foreach (IContactIMProperty im in source.IMAddresses)
            {
                dest.IMAddresses.Add(im.Name, im.Value).ServiceProvider = im.ServiceProvider;
            }
            foreach (IAddressProperty address in source.Addresses)
            {
                IAddressProperty copy = dest.Addresses.Add(address.Name);
                copy.Country = address.Country;
                copy.Province = address.Province;
                copy.City = address.City;
                copy.Street = address.Street;
                copy.Address = address.Address;
                copy.PostalCode = address.PostalCode;
                copy.POBox = address.POBox;
                copy.ExtendedData = address.ExtendedData;
            }
            foreach (IOrganizationProperty organization in source.Organizations)
            {
                IOrganizationProperty copy = dest.Organizations.Add(organization.Name, organization.Company, organization.Title);
                copy.Department = organization.Department;
                copy.Job = organization.Job;
            }
            foreach (IContactDateProperty date in source.Dates)
            {
                dest.Dates.Add(date.Name, date.Value);
            }
            foreach (IContactStringProperty nickName in source.NickNames)
            {
                dest.NickNames.Add(nickName.Value);
            }
            foreach (IContactStringProperty note in source.Notes)
            {
                dest.Notes.Add(note.Value);
            }
            return true;
        }

        private static void CopyValues(IContactNormalPropertyList source, IContactNormalPropertyList dest)
        {
            foreach (IContactNormalProperty property in source)
            {
                dest.Add(property.Name, property.Value);
            }
        }
    }
}
