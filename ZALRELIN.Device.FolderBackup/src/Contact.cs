/*
 * Wraps one contact's ContactRecord for the folder backup device and exposes it through IContact.
 * Each multi-valued part (groups, phone numbers, emails, IM and SIP addresses, postal addresses,
 * organizations, websites, nicknames, notes and dates) lives in its own typed list of nested
 * property objects, and each of those objects owns a record. A contact is built either empty or
 * from a ContactsDataSet.ContactRow, whose child rows are copied into those lists. Every list
 * reports inserts, updates and deletes to SubItemChanged, which moves a synchronized contact to
 * the modified state. Reading Record gathers the current sub-item records back into the contact
 * record, and AcceptChanges clears the change state of the contact and of all lists together.
 */
using System.Collections.Generic;
using System;
using ZALRELIN.Common;
using ZALRELIN.Device.Base;
using ZALRELIN.Device.Base.Utility;
using ZALRELIN.Device.FolderBackup.Data;

namespace ZALRELIN.Device.FolderBackup
{
	internal class Contact : DeviceObject<ContactRecord>, IContact , IMobileItemSync, IAccount
	{
		#region internal class Property<T> : DataItem<T>, IContactProperty where T : ContactRecord.PropertyRecord, new()
		/// <summary>
		/// Base of every contact sub-item. All of its state lives in the wrapped record of type T,
		/// so copying an item means copying that record.
		/// </summary>
		internal class Property<T> : DataItem<T>, IContactProperty where T : ContactRecord.PropertyRecord, new()
		{
			#region IIntIdKeyDataItem Members
			public int Id
			{
				get { return Record.Id; }
				set { Record.Id = value; }
			}
			#endregion

			#region IContactProperty Members
			/// <summary>
			/// Replaces this item's record with whatever the source record's Clone returns, cast to
			/// T. The source item is left as it is.
			/// </summary>
			public virtual void Assign(Property<T> source)
			{
				this.Record = (T)source.Record.Clone();
			}

			/// <summary>
			/// Creates an instance of the same runtime type through its parameterless constructor
			/// and fills it through Assign, which copies only the record. A cloned GroupProperty
			/// therefore has no owner until the GroupPropertyList.Add override sets one.
			/// </summary>
			public virtual object Clone()
			{
				Property<T> prop = (Property<T>)Activator.CreateInstance(GetType());
				prop.Assign(this);
				return prop;
			}
			#endregion
		}
		#endregion

		#region internal class NamedProperty<T> : Property<T>, INamedProperty where T : ContactRecord.NamedPropertyRecord, new()
		/// <summary>
		/// Adds the label name held in the record. The named lists search for items by it and
		/// create items with it.
		/// </summary>
		internal class NamedProperty<T> : Property<T>, INamedProperty where T : ContactRecord.NamedPropertyRecord, new()
		{
			#region INamedProperty Members
			public string Name
			{
				get
				{
					return Record.Name;
				}
				set
				{
					Record.Name = value;
				}
			}
			#endregion
		}
		#endregion

		#region internal class NormalProperty<T> : NamedProperty<T>, IContactNormalProperty where T : ContactRecord.NormalPropertyRecord, new()
		/// <summary>
		/// Adds a text value and an int Primary field to a named item. Only emails and phone
		/// numbers get Primary copied from the data set.
		/// </summary>
		internal class NormalProperty<T> : NamedProperty<T>, IContactNormalProperty where T : ContactRecord.NormalPropertyRecord, new()
		{
			#region IContactNormalProperty Members
			public string Value
			{
				get
				{
					return Record.Value;
				}
				set
				{
					Record.Value = value;
				}
			}

			public int Primary
			{
				get
				{
					return Record.Primary;
				}
				set
				{
					Record.Primary = value;
				}
			}
			#endregion
		}
		#endregion

		#region internal class NormalProperty : NormalProperty<ContactRecord.NormalPropertyRecord>
		/// <summary>
		/// Non-generic form used for emails, phone numbers, SIP addresses and websites.
		/// </summary>
		internal class NormalProperty : NormalProperty<ContactRecord.NormalPropertyRecord>
		{
		}
		#endregion

		#region internal class StringProperty : Property<ContactRecord.StringPropertyRecord>, IContactStringProperty
		/// <summary>
		/// Unnamed single-value item used for nicknames and notes.
		/// </summary>
		internal class StringProperty : Property<ContactRecord.StringPropertyRecord>, IContactStringProperty
		{
			public StringProperty()
			{
			}

			public StringProperty(string value)
			{
				Record.Value = value;
			}

			#region IStringProperty Members
			public string Value
			{
				get
				{
					return Record.Value;
				}
				set
				{
					Record.Value = value;
				}
			}
			#endregion
		}
		#endregion

		#region internal class GroupProperty : Property<ContactRecord.GroupPropertyRecord>, IContactGroupProperty
		/// <summary>
		/// Links a contact to a group only through GroupId. The group's name is looked up through
		/// the owning contact on every read.
		/// </summary>
		internal class GroupProperty : Property<ContactRecord.GroupPropertyRecord>, IContactGroupProperty
		{
			/// <summary>
			/// Back reference to the contact. It is set by the constructor that takes a contact or
			/// by GroupPropertyList.Add, and it is null for an item made by the parameterless
			/// constructor or by Clone.
			/// </summary>
			internal Contact owner;
			public GroupProperty()
			{
			}

			public GroupProperty(Contact owner)
			{
				this.owner = owner;
			}

			#region IContactGroupProperty Members

			public int GroupId
			{
				get
				{
					return Record.GroupId;
				}
				set
				{
					Record.GroupId = value;
				}
			}

			/// <summary>
			/// Follows owner to the contact, then to that contact's ContactManager, and finds the
			/// group there by GroupId. An id with no matching group yields an empty string. owner
			/// must be set before this is read.
			/// </summary>
			public string Name
			{
				get
				{
					Contact.GroupProperty prop = this;
					IContactGroup group = prop.owner.owner.Groups.Find(prop.GroupId);
					if (group != null)
						return group.Name;
					return string.Empty;
				}
			}
			#endregion
		}
		#endregion

		#region internal class IMAddressProperty : NormalProperty<ContactRecord.IMAddressPropertyRecord>, IContactIMProperty
		/// <summary>
		/// Adds the IM service provider to a named value. In the data-set constructor the name
		/// comes from the row's IM column and the value from its Account column.
		/// </summary>
		internal class IMAddressProperty : NormalProperty<ContactRecord.IMAddressPropertyRecord>, IContactIMProperty
		{
			#region IContactIMProperty Members
			public string ServiceProvider
			{
				get
				{
					return Record.ServiceProvider;
				}
				set
				{
					Record.ServiceProvider = value;
				}
			}
			#endregion
		}
		#endregion

		#region internal class AddressProperty : NamedProperty<ContactRecord.AddressPropertyRecord>, IAddressProperty
		/// <summary>
		/// Structured postal address with a label name. Each address part is stored as its own
		/// string in the record.
		/// </summary>
		internal class AddressProperty : NamedProperty<ContactRecord.AddressPropertyRecord>, IAddressProperty
		{
			public AddressProperty()
			{
			}

			/// <summary>
			/// Sets only the label; every address part keeps the record's default.
			/// </summary>
			public AddressProperty(string name)
			{
				Record.Name = name;
			}

			#region IAddressProperty Members
			public string Country
			{
				get
				{
					return Record.Country;
				}
				set
				{
					Record.Country = value;
				}
			}

			public string Province
			{
				get
				{
					return Record.Province;
				}
				set
				{
					Record.Province = value;
				}
			}

			public string City
			{
				get
				{
					return Record.City;
				}
				set
				{
					Record.City = value;
				}
			}

			public string SubLocality
			{
				get
				{
					return Record.SubLocality;
				}
				set
				{
					Record.SubLocality = value;
				}
			}

			public string Street
			{
				get
				{
					return Record.Street;
				}
				set
				{
					Record.Street = value;
				}
			}

			public string Address
			{
				get
				{
					return Record.Address;
				}
				set
				{
					Record.Address = value;
				}
			}

			public string PostalCode
			{
				get
				{
					return Record.PostalCode;
				}
				set
				{
					Record.PostalCode = value;
				}
			}

			public string POBox
			{
				get
				{
					return Record.POBox;
				}
				set
				{
					Record.POBox = value;
				}
			}

			public string ExtendedData
			{
				get
				{
					return Record.ExtendedData;
				}
				set
				{
					Record.ExtendedData = value;
				}
			}

			public string CountryCode
			{
				get
				{
					return Record.CountryCode;
				}
				set
				{
					Record.CountryCode = value;
				}
			}

			#endregion
		}
		#endregion

		#region internal class OrganizationProperty : NamedProperty<ContactRecord.OrganizationPropertyRecord>, IOrganizationProperty
		/// <summary>
		/// Organization entry with a label name. The three-argument constructor fills the name,
		/// company and title and leaves the other fields at the record's defaults.
		/// </summary>
		internal class OrganizationProperty : NamedProperty<ContactRecord.OrganizationPropertyRecord>, IOrganizationProperty
		{
			public OrganizationProperty()
			{
			}

			public OrganizationProperty(string name, string company, string title)
			{
				Record.Name = name;
				Record.Company = company;
				Record.Title = title;
			}

			#region IOrganizationProperty Members

			public string Company
			{
				get
				{
					return Record.Company;
				}
				set
				{
					Record.Company = value;
				}
			}

			public string Department
			{
				get
				{
					return Record.Department;
				}
				set
				{
					Record.Department = value;
				}
			}

			public string Job
			{
				get
				{
					return Record.Job;
				}
				set
				{
					Record.Job = value;
				}
			}

			public string Title
			{
				get
				{
					return Record.Title;
				}
				set
				{
					Record.Title = value;
				}
			}

			public string Symbol
			{
				get
				{
					return Record.Symbol;
				}
				set
				{
					Record.Symbol = value;
				}
			}

			public string CompanyPronunciation
			{
				get
				{
					return Record.CompanyPronunciation;
				}
				set
				{
					Record.CompanyPronunciation = value;
				}
			}

			public string OfficeLocation
			{
				get
				{
					return Record.OfficeLocation;
				}
				set
				{
					Record.OfficeLocation = value;
				}
			}

			#endregion
		}
		#endregion

		#region internal class DateProperty : NamedProperty<ContactRecord.DatePropertyRecord>, IContactDateProperty
		internal class DateProperty : NamedProperty<ContactRecord.DatePropertyRecord>, IContactDateProperty
		{
			public DateProperty()
			{
			}

			/// <summary>
			/// This constructor treats the given value as UTC and stores it after
			/// DateTimeUtility.UtcToLocal, while the Value setter stores whatever it gets
			/// unchanged. DatePropertyList.Add(name, value) goes through this constructor.
			/// </summary>
			public DateProperty(string name, DateTime value)
			{
				Record.Name = name;
				Record.Value = DateTimeUtility.UtcToLocal(value);
			}

			#region IDateProperty Members
			public DateTime Value
			{
				get
				{
					return Record.Value;
				}
				set
				{
					Record.Value = value;
				}
			}
			#endregion
		}
		#endregion

		#region internal class PropertyList<T, TI> : DataItemList<T, TI>, IContactPropertyList<TI> where T : class, IDataItem, TI, new() where TI : class, IContactProperty
		/// <summary>
		/// Typed list of sub-items. T is the concrete item and TI is the interface handed out
		/// through IContactPropertyList; items are looked up by their integer Id.
		/// </summary>
		internal class PropertyList<T, TI> : DataItemList<T, TI>, IContactPropertyList<TI> where T : class, IDataItem, TI, new() where TI : class, IContactProperty
		{
			/// <summary>
			/// Set only through the owner constructor. Of the contact's lists, only the group list
			/// passes one.
			/// </summary>
			protected Contact owner;

			public PropertyList()
			{
			}

			public PropertyList(Contact owner)
				: this()
			{
				this.owner = owner;
			}

			/// <summary>
			/// Fills the list with clones of the given items, each cast to ICloneable. It then
			/// accepts changes so the copies start as unchanged rather than as inserts. owner stays
			/// null here.
			/// </summary>
			public PropertyList(IEnumerable<TI> collection)
				: this()
			{
				foreach (TI t in collection)
					base.Add((TI)((ICloneable)t).Clone());
				AcceptChanges();
			}

			/// <summary>
			/// Creates a T with its parameterless constructor and adds it before returning it, so
			/// the caller fills in the fields of an item that is already in the list.
			/// </summary>
			public virtual T Add()
			{
				T item = Activator.CreateInstance<T>();
				this.Add(item);
				return item;
			}

			/// <summary>
			/// Explicit interface form. T always converts to TI because of the constraint T : TI.
			/// </summary>
			TI IContactPropertyList<TI>.Add()
			{
				return (TI)((object)Add());
			}

			TI IContactPropertyList<TI>.Find(int id)
			{
				return (TI)((object)Find(id));
			}

			#region IContactPropertyList<TI> Members
			/// <summary>
			/// Linear search for the first item whose Id equals id, reading each item through
			/// IIntIdKeyDataItem. With duplicate ids the earliest item wins; with no match the
			/// result is null.
			/// </summary>
			public T Find(int id)
			{
				foreach (T i in this)
				{
					IIntIdKeyDataItem item = (IIntIdKeyDataItem)i;
					if (item.Id == id)
						return i;
				}
				return default(T);
			}
			#endregion
		}
		#endregion

		#region internal class GroupPropertyList : PropertyList<GroupProperty, IContactGroupProperty>, IContactGroupPropertyList
		/// <summary>
		/// Group memberships of one contact. The list keeps the contact in owner so every added
		/// GroupProperty can reach the contact's ContactManager for group names.
		/// </summary>
		internal class GroupPropertyList : PropertyList<GroupProperty, IContactGroupProperty>, IContactGroupPropertyList
		{
			public GroupPropertyList(Contact owner)
				: base(owner)
			{
			}

			/// <summary>
			/// Points the item at this list's contact before adding it, replacing any owner it had.
			/// Name on a group taken from elsewhere, such as a clone, then resolves against this
			/// contact.
			/// </summary>
			public override void Add(GroupProperty item)
			{
				item.owner = owner;
				base.Add(item);
			}

			#region IContactGroupPropertyList Members
			/// <summary>
			/// Creates a membership for groupid with the owner already set. Contains is not
			/// consulted, so adding the same group id twice gives two memberships.
			/// </summary>
			public IContactGroupProperty Add(int groupid)
			{
				GroupProperty prop = new GroupProperty(owner);
				prop.GroupId = groupid;
				base.Add(prop);
				return prop;
			}

			/// <summary>
			/// Returns true as soon as any membership has this GroupId; the linear scan stops at
			/// the first match.
			/// </summary>
			public bool Contains(int groupid)
			{
				foreach (GroupProperty group in this)
				{
					if (group.GroupId == groupid)
						return true;
				}

				return false;
			}
			#endregion
		}
		#endregion

		#region internal class NamedPropertyList<T, TI> : PropertyList<T, TI>, INamedPropertyList<TI> where T : class, TI, new() where TI : class, INamedProperty
		/// <summary>
		/// Adds lookup and creation by label name on top of the id-based list.
		/// </summary>
		internal class NamedPropertyList<T, TI> : PropertyList<T, TI>, INamedPropertyList<TI> where T : class, TI, new() where TI : class, INamedProperty
		{
			#region INamedPropertyList<TI> Members
			/// <summary>
			/// Returns the first item whose Name equals name under ordinal, case-sensitive string
			/// comparison, or null if none does. When two items share a label, only the earlier one
			/// is ever returned.
			/// </summary>
			public TI FindByName(string name)
			{
				foreach (T i in this)
				{
					if (i.Name == name)
						return i;
				}
				return default(TI);
			}

			/// <summary>
			/// Creates the item through the base Add, which already inserts it, and sets its label
			/// afterwards.
			/// </summary>
			public TI Add(string name)
			{
				TI item = base.Add();
				item.Name = name;
				return item;
			}

			/// <summary>
			/// Uses the label id's decimal text as the name, so label 3 is stored as the name "3"
			/// and is later found by FindByName("3").
			/// </summary>
			public TI Add(int labelId)
			{
				return this.Add(labelId.ToString());
			}

			TI INamedPropertyList<TI>.Add(string name)
			{
				return this.Add(name);
			}

			TI INamedPropertyList<TI>.Add(int labelId)
			{
				return this.Add(labelId);
			}
			#endregion
		}
		#endregion

		#region internal class NormalPropertyList<T, TI> : NamedPropertyList<T, TI> where T : class, TI, new() where TI : class, IContactNormalProperty
		internal class NormalPropertyList<T, TI> : NamedPropertyList<T, TI> where T : class, TI, new() where TI : class, IContactNormalProperty
		{
			#region IContactNormalPropertyList<IContactNormalProperty> Members
			/// <summary>
			/// Combines Add(name) with setting Value. For example, Add(2, "x") produces an item
			/// named "2" whose value is "x".
			/// </summary>
			public TI Add(string name, string value)
			{
				TI item = this.Add(name);
				item.Value = value;
				return item;
			}

			public TI Add(int labelId, string value)
			{
				return this.Add(labelId.ToString(), value);
			}
			#endregion
		}
		#endregion

		#region internal class NormalPropertyList : NormalPropertyList<NormalProperty, IContactNormalProperty>, IContactNormalPropertyList
		internal class NormalPropertyList : NormalPropertyList<NormalProperty, IContactNormalProperty>, IContactNormalPropertyList
		{
		}
		#endregion

		#region internal class IMPropertyList : NormalPropertyList<IMAddressProperty, IContactIMProperty>, IContactIMPropertyList
		/// <summary>
		/// Adds UpdateId so a caller can change an item's Id after it was created.
		/// </summary>
		internal class IMPropertyList : NormalPropertyList<IMAddressProperty, IContactIMProperty>, IContactIMPropertyList
		{
			#region IContactIMPropertyList Members
			/// <summary>
			/// Changes the Id of the first item whose Id is oldid to newid. When no item has oldid,
			/// nothing changes.
			/// </summary>
			public void UpdateId(int oldid, int newid)
			{
				IMAddressProperty prop = Find(oldid);
				if (prop != null)
					prop.Id = newid;
			}
			#endregion
		}
		#endregion

		#region internal class AddressPropertyList : NamedPropertyList<AddressProperty, IAddressProperty>, IContactAddressPropertyList
		internal class AddressPropertyList : NamedPropertyList<AddressProperty, IAddressProperty>, IContactAddressPropertyList
		{
			#region IContactAddressPropertyList Members
			/// <summary>
			/// Same rule as the IM list: the first item with oldid gets newid, otherwise nothing
			/// changes.
			/// </summary>
			public void UpdateId(int oldid, int newid)
			{
				AddressProperty prop = Find(oldid);
				if (prop != null)
					prop.Id = newid;
			}
			#endregion
		}
		#endregion

		#region internal class StringPropertyList : PropertyList<StringProperty, IContactStringProperty>, IContactStringPropertyList
		internal class StringPropertyList : PropertyList<StringProperty, IContactStringProperty>, IContactStringPropertyList
		{
			#region IContactStringPropertyList Members
			/// <summary>
			/// Builds the item with its value already set and adds it in one step.
			/// </summary>
			public IContactStringProperty Add(string value)
			{
				StringProperty prop = new StringProperty(value);
				base.Add(prop);
				return prop;
			}

			public void UpdateId(int oldid, int newid)
			{
				StringProperty prop = Find(oldid);
				if (prop != null)
					prop.Id = newid;
			}
			#endregion
		}
		#endregion

		#region internal class OrganizationPropertyList : NamedPropertyList<OrganizationProperty, IOrganizationProperty>, IContactOrganizationPropertyList
		internal class OrganizationPropertyList : NamedPropertyList<OrganizationProperty, IOrganizationProperty>, IContactOrganizationPropertyList
		{

			#region IContactOrganizationPropertyList Members
			/// <summary>
			/// The item gets its name, company and title before it is added, unlike the named Add,
			/// which inserts first and sets the label afterwards.
			/// </summary>
			public IOrganizationProperty Add(string name, string company, string title)
			{
				OrganizationProperty property = new OrganizationProperty(name, company, title);
				base.Add(property);
				return property;
			}

			public IOrganizationProperty Add(int labelId, string company, string title)
			{
				return this.Add(labelId.ToString(), company, title);
			}

			public void UpdateId(int oldid, int newid)
			{
				OrganizationProperty prop = Find(oldid);
				if (prop != null)
					prop.Id = newid;
			}
			#endregion
		}
		#endregion

		#region internal class DatePropertyList : NamedPropertyList<DateProperty, IContactDateProperty>, IContactDatePropertyList
		internal class DatePropertyList : NamedPropertyList<DateProperty, IContactDateProperty>, IContactDatePropertyList
		{
			#region IDatePropertyList Members
			/// <summary>
			/// value is taken as UTC, because the DateProperty constructor converts it with
			/// DateTimeUtility.UtcToLocal before storing it.
			/// </summary>
			public IContactDateProperty Add(string name, DateTime value)
			{
				IContactDateProperty item = new DateProperty(name, value);
				base.Add(item);
				return item;
			}

			public IContactDateProperty Add(int labelId, DateTime value)
			{
				return this.Add(labelId.ToString(), value);
			}

			public void UpdateId(int oldid, int newid)
			{
				DateProperty prop = Find(oldid);
				if (prop != null)
					prop.Id = newid;
			}
			#endregion
		}
		#endregion

		#region private DateTime GetDate(ContactsDataSet.DatesRow item)
		/// <summary>
		/// Prefers the typed DTValue column. When that is null, it parses the text Value first with
		/// the current culture, then with the invariant culture, and returns DateTime.MinValue if
		/// both throw. Every exception is caught, so a row whose text cannot be read still lets the
		/// contact load.
		/// </summary>
		private DateTime GetDate(ContactsDataSet.DatesRow item)
		{
			DateTime d;
			if (item.IsDTValueNull())
			{
				try
				{
					d = Convert.ToDateTime(item.Value);
				}
				catch
				{
					try
					{
						d = Convert.ToDateTime(item.Value, System.Globalization.CultureInfo.InvariantCulture);
					}
					catch
					{
						d = DateTime.MinValue;
					}
				}
			}
			else
				d = item.DTValue;
			return d;
		}
		#endregion

		/// <summary>
		/// ContactManager this contact belongs to. GroupProperty.Name reaches the manager's Groups
		/// list through this field.
		/// </summary>
		private ContactManager owner;
		private GroupPropertyList groups;
		private NormalPropertyList numbers;
		private NormalPropertyList emails;
		private AddressPropertyList addresses;
		private NormalPropertyList websites;
		private IMPropertyList ims;
		private OrganizationPropertyList organizations;
		private DatePropertyList dates;
		private StringPropertyList nicknames;
		private StringPropertyList notes;
		private NormalPropertyList sip;

		/// <summary>
		/// Creates all sub-lists before HookSubChanged, which subscribes to each of them. Only the
		/// group list gets this contact as its owner.
		/// </summary>
		public Contact(ContactManager owner)
		{
			this.owner = owner;
			this.groups = new GroupPropertyList(this);
			this.emails = new NormalPropertyList();
			this.numbers = new NormalPropertyList();
			this.ims = new IMPropertyList();
			this.sip = new NormalPropertyList();
			this.addresses = new AddressPropertyList();
			this.organizations = new OrganizationPropertyList();
			this.websites = new NormalPropertyList();
			this.nicknames = new StringPropertyList();
			this.notes = new StringPropertyList();
			this.dates = new DatePropertyList();
			this.HookSubChanged();
		}

		/// <summary>
		/// Copies the row's scalar fields into the record, then turns each child row into an item
		/// in the matching list. ContactList.OnLoad calls AcceptChanges on every contact built this
		/// way, so the contact starts with no pending changes.
		/// </summary>
		public Contact(ContactManager owner, ContactsDataSet.ContactRow row)
			: this(owner)
		{
			this.Record.Id = row.Id;
			Record.AccountName = row.AccountName;
			Record.AccountType = row.AccountType;
			this.Record.GivenName = row.GivenName;
			this.Record.MiddleName = row.MiddleName;
			this.Record.FamilyName = row.FamilyName;
			this.Record.PictureData = row.PictureImage;

			// Memberships are built with this contact as owner so their Name lookups work.
			foreach (ContactsDataSet.GroupMembersRow r in row.GetGroupMembersRows())
			{
				GroupProperty prop = new GroupProperty(this);
				prop.Id = r.Id;
				prop.GroupId = r.GroupId;
				groups.Add(prop);
			}

			// Emails and phone numbers copy Primary; the SIP and website items further down keep
			// the record's default.
			foreach (ContactsDataSet.EmailsRow r in row.GetEmailsRows())
			{
				NormalProperty prop = emails.Add();
				prop.Id = r.Id;
				prop.Name = r.Name;
				prop.Value = r.Value;
				prop.Primary = r.Primary;
			}

			foreach (ContactsDataSet.PhoneNumbersRow r in row.GetPhoneNumbersRows())
			{
				NormalProperty prop = numbers.Add();
				prop.Id = r.Id;
				prop.Name = r.Name;
				prop.Value = r.Value;
				prop.Primary = r.Primary;
			}

			foreach (ContactsDataSet.IMAddressesRow r in row.GetIMAddressesRows())
			{
				// IM items take their label from the row's IM column and their value from its
				// Account column.
				IMAddressProperty prop = ims.Add();
				prop.Id = r.Id;
				prop.Name = r.IM;
				prop.Value = r.Account;
			}

			foreach (ContactsDataSet.SipAddressesRow r in row.GetSipAddressesRows())
			{
				NormalProperty prop = sip.Add();
				prop.Id = r.Id;
				prop.Name = r.Name;
				prop.Value = r.Value;
			}

			foreach (ContactsDataSet.AddressRow r in row.GetAddressRows())
			{
				AddressProperty prop = addresses.Add();
				prop.Name = r.Name;
				prop.City = r.City;
				prop.Country = r.Country;
				prop.POBox = r.PoBox;
				prop.PostalCode = r.PostalCode;
				prop.Province = r.State;
				prop.Street = r.Street;
				// When the row has no Street, its Address text is put into Street and Address
				// stays unset; otherwise both are copied. A row with an empty Street and Address
				// "A" gives Street "A".
				if (string.IsNullOrEmpty(prop.Street))
					prop.Street = r.Address;
				else
					prop.Address = r.Address;
			}

			foreach (ContactsDataSet.OrganizationsRow r in row.GetOrganizationsRows())
			{
				OrganizationProperty prop = organizations.Add();
				prop.Name = r.Name;
				prop.Company = r.Company;
				prop.Title = r.Title;
				prop.Symbol = r.Symbol;
				prop.Job = r.JobDescription;
				prop.CompanyPronunciation = r.CompanyNamePronunciation;
				prop.Department = r.Department;
				prop.OfficeLocation = r.OfficeLocation;
			}

			foreach (ContactsDataSet.WebSitesRow r in row.GetWebSitesRows())
			{
				NormalProperty prop = websites.Add();
				prop.Id = r.Id;
				prop.Name = r.Name;
				prop.Value = r.Value;
			}

			foreach (ContactsDataSet.NickNamesRow r in row.GetNickNamesRows())
			{
				StringProperty prop = nicknames.Add();
				prop.Id = r.Id;
				prop.Value = r.Value;
			}

			foreach (ContactsDataSet.NotesRow r in row.GetNotesRows())
			{
				StringProperty prop = notes.Add();
				prop.Id = r.Id;
				prop.Value = r.Value;
			}

			foreach (ContactsDataSet.DatesRow r in row.GetDatesRows())
			{
				DateProperty prop = dates.Add();
				// A value parsed from text is already local time, so only the typed DTValue is
				// converted with ToLocalTime.
				DateTime d = r.IsDTValueNull() ? GetDate(r) : GetDate(r).ToLocalTime();
				prop.Id = r.Id;
				prop.Name = r.Name;
				prop.Value = d;
			}
		}

		#region private void HookSubChanged()
		/// <summary>
		/// Routes the change events of all eleven sub-lists to one handler. A new sub-list has to
		/// be added here, in Record and in AcceptChanges to be tracked, gathered and reset with the
		/// others.
		/// </summary>
		private void HookSubChanged()
		{
			groups.ItemChanged += SubItemChanged;
			emails.ItemChanged += SubItemChanged;
			numbers.ItemChanged += SubItemChanged;
			ims.ItemChanged += SubItemChanged;
			sip.ItemChanged += SubItemChanged;
			addresses.ItemChanged += SubItemChanged;
			organizations.ItemChanged += SubItemChanged;
			websites.ItemChanged += SubItemChanged;
			nicknames.ItemChanged += SubItemChanged;
			notes.ItemChanged += SubItemChanged;
			dates.ItemChanged += SubItemChanged;
		}
		#endregion

		#region private void SubItemChanged(object sender, DataItemChangeEventArgs e)
		/// <summary>
		/// Inserts, updates and deletes move a synchronized contact to modified through
		/// SetModified. In any other state, such as a contact not yet synchronized, the state is
		/// left as it is; all other actions are ignored.
		/// </summary>
		private void SubItemChanged(object sender, DataItemChangeEventArgs e)
        {
            switch (e.Action)
            {
                case DataItemAction.Insert:
                case DataItemAction.Update:
                case DataItemAction.Delete:
                    if (ItemState == DataItemState.Synchronized)
                        SetModified();
                    break;
            }
        }
		#endregion

		#region public override ContactRecord Record
		/// <summary>
		/// Each read copies the current records of all sub-lists into the base record before
		/// returning it, so the returned record matches the lists. Every scalar property below also
		/// reads through this getter, so each such access repeats the gathering.
		/// </summary>
		public override ContactRecord Record
		{
			get
			{
				ContactRecord record = base.Record;
				record.Groups = this.groups.GetRecords<ContactRecord.GroupPropertyRecord>();
				record.Emails = this.emails.GetRecords<ContactRecord.NormalPropertyRecord>();
				record.PhoneNumbers = this.numbers.GetRecords<ContactRecord.NormalPropertyRecord>();
				record.IMAddresses = this.ims.GetRecords<ContactRecord.IMAddressPropertyRecord>();
				record.Sips = this.sip.GetRecords<ContactRecord.NormalPropertyRecord>();
				record.Addresses = this.addresses.GetRecords<ContactRecord.AddressPropertyRecord>();
				record.Organizations = this.organizations.GetRecords<ContactRecord.OrganizationPropertyRecord>();
				record.Websites = this.websites.GetRecords<ContactRecord.NormalPropertyRecord>();
				record.NickNames = this.nicknames.GetRecords<ContactRecord.StringPropertyRecord>();
				record.Notes = this.notes.GetRecords<ContactRecord.StringPropertyRecord>();
				record.Dates = this.dates.GetRecords<ContactRecord.DatePropertyRecord>();
				return record;
			}
		}
		#endregion

		#region public override void AcceptChanges()
		/// <summary>
		/// Resets the contact first and then each sub-list, so after the call neither the contact
		/// nor any of its items reports pending changes.
		/// </summary>
		public override void AcceptChanges()
		{
			base.AcceptChanges();
			groups.AcceptChanges();
			emails.AcceptChanges();
			numbers.AcceptChanges();
			ims.AcceptChanges();
			sip.AcceptChanges();
			addresses.AcceptChanges();
			organizations.AcceptChanges();
			websites.AcceptChanges();
			nicknames.AcceptChanges();
			notes.AcceptChanges();
			dates.AcceptChanges();
		}
		#endregion

		#region IContact Members

		public string GivenName
		{
			get { return Record.GivenName; }
			set { Record.GivenName = value; }
		}
		public string MiddleName
		{
			get { return Record.MiddleName; }
			set { Record.MiddleName = value; }
		}
		public string FamilyName
		{
			get { return Record.FamilyName; }
			set { Record.FamilyName = value; }
		}
		public string FormalName
		{
			get { return Record.FormalName; }
			set { Record.FormalName = value; }
		}
		public byte[] PictureData
		{
			get { return Record.PictureData; }
			set { Record.PictureData = value; }
		}
		public string Picture
		{
			get { return Record.Picture; }
			set { Record.Picture = value; }
		}

		/// <summary>
		/// The record keeps times in UTC. The property converts to local time on read and back to
		/// UTC on write.
		/// </summary>
		public DateTime CreateTime
		{
			get { return DateTimeUtility.UtcToLocal(Record.CreateTime); }
			set { Record.CreateTime = DateTimeUtility.LocalToUtc(value); }
		}

		public DateTime ModifiedTime
		{
			get { return DateTimeUtility.UtcToLocal(Record.ModifiedTime); }
			set { Record.ModifiedTime = DateTimeUtility.LocalToUtc(value); }
		}

		public string Prefix
		{
			get { return Record.Prefix; }
			set { Record.Prefix = value; }
		}

		public string Suffix
		{
			get { return Record.Suffix; }
			set { Record.Suffix = value; }
		}

		public string GivenPronunciation
		{
			get { return Record.GivenPronunciation; }
			set { Record.GivenPronunciation = value; }
		}

		public string FamilyPronunciation
		{
			get { return Record.FamilyPronunciation; }
			set { Record.FamilyPronunciation = value; }
		}

		public string MiddlePronunciation
		{
			get { return Record.MiddlePronunciation; }
			set { Record.MiddlePronunciation = value; }
		}

		public bool Favorited
		{
			get { return Record.Favorited; }
			set { Record.Favorited = value; }
		}

		public string RingTone
		{
			get { return Record.RingTone; }
			set { Record.RingTone = value; }
		}

		public IContactGroupPropertyList Groups
		{
			get { return groups; }
		}

		public IContactNormalPropertyList PhoneNumbers
		{
			get { return numbers; }
		}

		public IContactNormalPropertyList Emails
		{
			get { return emails; }
		}

		public IContactIMPropertyList IMAddresses
		{
			get { return ims; }
		}


		public IContactAddressPropertyList Addresses
		{
			get { return addresses; }
		}

		public IContactOrganizationPropertyList Organizations
		{
			get { return organizations; }
		}

		public IContactNormalPropertyList Websites
		{
			get { return websites; }
		}

		public IContactStringPropertyList NickNames
		{
			get { return nicknames; }
		}

		public IContactStringPropertyList Notes
		{
			get { return notes; }
		}

		public IContactDatePropertyList Dates
		{
			get { return dates; }
		}
		#endregion

		#region IAccount Members

		/// <summary>
		/// The same Record.Id that ContactList uses for Find and for counting up new ids.
		/// </summary>
		public int Id
		{
			get { return Record.Id; }
			set { Record.Id = value; }
		}

		public string AccountName
		{
			get { return Record.AccountName; }
			set { Record.AccountName = value; }
		}

		public string AccountType
		{
			get { return Record.AccountType; }
			set { Record.AccountType = value; }
		}
		#endregion

		#region IContact Members


		public IContactNormalPropertyList Sips
		{
			get { return sip; }
		}

		#endregion

		#region IContact Members

		/// <summary>
		/// The getter passes the stored full name and the name parts to ContactName.GetFullName
		/// with NameOrder.ByLocale; the setter only stores the raw value in the record.
		/// </summary>
		public string FullName
		{
			get
			{
				return ContactName.GetFullName(
					Record.FullName,
					this.GivenName,
					this.MiddleName,
					this.FamilyName,
					this.Prefix,
					this.Suffix,
					true,
					NameOrder.ByLocale
				);
			}
			set
			{
				Record.FullName = value;
			}
		}

		#endregion
	}
}
