/*
 * Keeps the contacts of one ContactManager. OnLoad rebuilds the list from the manager's
 * ContactsDataSet and raises maxId to the highest loaded id, and Add gives each new contact the
 * next id above it. Contacts are found by id or by phone number, and OnSave throws
 * NotSupportedException.
 */
using System;
using ZALRELIN.Common;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.FolderBackup.Data;

namespace ZALRELIN.Device.FolderBackup
{
	internal class ContactList : ReadWriteSyncItemList<Contact, IContact>, IContactList
	{
		private const string ContactListName = "Contacts.list";
		private ContactManager owner;
		/// <summary>
		/// Ids for new contacts count up from here. Loading raises this value to the highest
		/// loaded id, so a new id does not equal the id of a contact that was loaded.
		/// </summary>
		private int maxId = 0;

		public ContactList(ContactManager owner)
		{
			this.owner = owner;
		}

		protected override bool OnLoad(AsyncTask task, object userState)
		{
			// Clears the list first so a reload does not keep old contacts. maxId is kept, so new
			// ids keep rising across reloads.
			base.ListClear();
			ContactsDataSet dataSet = owner.DataContext;
			if (dataSet != null)
				foreach(var r in dataSet.Contact)
				{
					Contact item = new Contact(owner, r);
					base.ListAdd(item);
					if (item.Id > this.maxId)
						this.maxId = item.Id;
					// Marks the freshly loaded contact as unchanged.
					item.AcceptChanges();
				}

			return true;
		}

		public Contact Add()
		{
			Contact item = new Contact(owner);
			// Pre-increment: with maxId 7, the new contact gets id 8 and maxId becomes 8.
			item.Id = ++this.maxId;
			base.Add(item);
			return item;
		}

		#region IContactList Members
		IContact IContactList.Add()
		{
			return Add();
		}

		public IContact Add(string givenName, string middleName, string familyName)
		{
			Contact item = Add();
			item.GivenName = givenName;
			item.MiddleName = middleName;
			item.FamilyName = familyName;
			return item;
		}

		public IContact Find(int id)
		{
			foreach (IContact item in this)
			{
				if (item.Id == id)
					return item;
			}
			return null;
		}

		public IContact FindByNumber(string number)
		{
			foreach (Contact contact in this)
			{
				foreach (IContactNormalProperty prop in contact.PhoneNumbers)
				{
					// Numbers are matched through PhoneNumberUtils.compare rather than string
					// equality, and the first contact with a matching number wins.
					if (PhoneNumberUtils.compare(prop.Value, number, false))
						return contact;
				}
			}
			return null;
		}
		#endregion

		#region override bool OnSave(AsyncTask task, object userState)
		protected override bool OnSave(AsyncTask task, object userState)
		{
			throw new NotSupportedException();
		}
		#endregion

		#region public override MobileSyncSupports SyncSupports
		public override MobileSyncSupports SyncSupports
		{
			get
			{
				return MobileSyncSupports.AllWithoutDelete;
            }
		}
		#endregion
	}
}
