/*
 * Wraps a serialized contact record as an editable contact whose multi-valued fields (groups,
 * phone numbers, e-mails, IM and SIP addresses, postal addresses, organizations, websites,
 * nicknames, notes, dates) live in typed property lists. Loading copies each sub-record of a
 * ContactRecord into the matching list, and reading Record copies the lists back onto the base
 * record, so the lists hold the live data. A change in any list goes through one handler that
 * marks an unchanged contact as modified, and AcceptChanges settles the contact and all its lists
 * together. The nested property and list classes add names, label ids, value and primary fields
 * and id lookup on top of a generic data-item list.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device.BlackBerry.Serialization;
using System.Reflection;
using Utility = ZALRELIN.Device.Base.Utility;

namespace ZALRELIN.Device.BlackBerry
{
	/// <summary>
	/// Scalar contact fields are read and written through Record, while the eleven multi-valued
	/// fields are handed out as the live list objects.
	/// </summary>
	internal class Contact : DeviceObject<ContactRecord>, IContact
	{
		/// <summary>
		/// The manager this contact belongs to; group properties go through it to reach the
		/// manager's group list when resolving group names.
		/// </summary>
		private ContactManager owner;

		/// <summary>
		/// One list per multi-valued field, each created in the constructor and never reassigned,
		/// so the references returned by Groups, PhoneNumbers and the others stay valid for the
		/// contact's lifetime.
		/// </summary>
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
		/// Creates empty lists and subscribes to their change events. The record-loading
		/// constructor runs this first, so every list exists and is hooked before any item is
		/// added. Only the group list receives the contact, because group properties need it to
		/// look up names.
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
		/// Fills each list from the matching array of the record, adding one new list item per
		/// sub-record in the record's order.
		/// </summary>
		public Contact(ContactManager owner, ContactRecord record)
			: this(owner)
		{
			// Set before the lists are filled so the base object holds the scalar fields; the
			// sub-record arrays on it are overwritten from the lists whenever Record is read.
			this.Record = record;

			foreach (ContactRecord.GroupPropertyRecord pr in record.Groups)
				this.groups.Add().Record = pr;
			foreach (ContactRecord.NormalPropertyRecord pr in record.Emails)
				this.emails.Add().Record = pr;
			foreach (ContactRecord.NormalPropertyRecord pr in record.PhoneNumbers)
				this.numbers.Add().Record = pr;
			foreach (ContactRecord.IMAddressPropertyRecord pr in record.IMAddresses)
				this.ims.Add().Record = pr;
			foreach (ContactRecord.NormalPropertyRecord pr in record.Sips)
				this.sip.Add().Record = pr;
			foreach (ContactRecord.AddressPropertyRecord pr in record.Addresses)
				this.addresses.Add().Record = pr;
			foreach (ContactRecord.OrganizationPropertyRecord pr in record.Organizations)
				this.organizations.Add().Record = pr;
			foreach (ContactRecord.NormalPropertyRecord pr in record.Websites)
				this.websites.Add().Record = pr;
			foreach (ContactRecord.StringPropertyRecord pr in record.NickNames)
				this.nicknames.Add().Record = pr;
			foreach (ContactRecord.StringPropertyRecord pr in record.Notes)
				this.notes.Add().Record = pr;
			foreach (ContactRecord.DatePropertyRecord pr in record.Dates)
				this.dates.Add().Record = pr;
		}

		private void HookSubChanged()
		{
			this.groups.ItemChanged += SubItemChanged;
			this.emails.ItemChanged  += SubItemChanged;
			this.numbers.ItemChanged += SubItemChanged;
			this.ims.ItemChanged += SubItemChanged;
			this.sip.ItemChanged += SubItemChanged;
			this.addresses.ItemChanged += SubItemChanged;
			this.organizations.ItemChanged += SubItemChanged;
			this.websites.ItemChanged += SubItemChanged;
			this.nicknames.ItemChanged += SubItemChanged;
			this.notes.ItemChanged += SubItemChanged;
			this.dates.ItemChanged += SubItemChanged;
		}

		/// <summary>
		/// Treats adds, updates and deletes in any list as an edit of the contact itself; any other
		/// action is ignored.
		/// </summary>
		private void SubItemChanged(object sender, DataItemChangeEventArgs e)
		{
			if (e.Action == DataItemAction.Add ||
			    e.Action == DataItemAction.Update ||
			    e.Action == DataItemAction.Delete)
			{
				// Only an unchanged contact is promoted to modified, so a contact already in
				// another state, such as newly added, keeps that state.
				if (this.ItemState == DataItemState.Unchanged)
					this.SetModified();
			}
		}

		/// <summary>
		/// Each read rebuilds every sub-record array from the lists, then returns the base record,
		/// so edits made through the lists appear in the serialized form. The scalar accessors
		/// below also go through this getter, so each of them repeats the rebuild of all eleven
		/// arrays.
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

		public override void AcceptChanges()
		{
			// The contact's own state is settled first, then each list accepts its pending adds,
			// updates and deletes.
			base.AcceptChanges();
			
			this.groups.AcceptChanges();
			this.emails.AcceptChanges();
			this.numbers.AcceptChanges();
			this.ims.AcceptChanges();
			this.sip.AcceptChanges();
			this.addresses.AcceptChanges();
			this.organizations.AcceptChanges();
			this.websites.AcceptChanges();
			this.nicknames.AcceptChanges();
			this.notes.AcceptChanges();
			this.dates.AcceptChanges();
		}
		
		#region IContactItem Member
		public string GivenName
		{
			get { return this.Record.GivenName;	}
			set { this.Record.GivenName = value; }
		}

		public string MiddleName
		{
			get { return this.Record.MiddleName;	}
			set { this.Record.MiddleName = value; }
		}

		public string FamilyName
		{
			get { return this.Record.FamilyName; }
			set { this.Record.FamilyName = value; }
		}

		public string FormalName
		{
			get { return this.Record.FormalName; }
			set { this.Record.FormalName = value; }
		}

		public byte[] PictureData
		{
			get	{ return this.Record.PictureData; }
			set { this.Record.PictureData = value; }
		}

		public string Picture
		{
			get	{ return this.Record.Picture; }
			set { this.Record.Picture = value; }
		}

		public string RingTone
		{
			get	{ return this.Record.RingTone; }
			set { this.Record.RingTone = value; }
		}

		/// <summary>
		/// The record stores UTC; this property converts to local time on read and back to UTC on
		/// write, and ModifiedTime below does the same.
		/// </summary>
		public DateTime CreateTime
		{
			get { return Utility.DateTimeUtility.UtcToLocal(this.Record.CreateTime); }
			set { this.Record.CreateTime = Utility.DateTimeUtility.LocalToUtc(value); }
		}

		public DateTime ModifiedTime
		{
			get { return Utility.DateTimeUtility.UtcToLocal(this.Record.ModifiedTime); }
			set { this.Record.ModifiedTime = Utility.DateTimeUtility.LocalToUtc(value); }
		}

		public string Prefix
		{
			get { return this.Record.Prefix; }
			set { this.Record.Prefix = value; }
		}

		public string Suffix
		{
			get { return this.Record.Suffix; }
			set { this.Record.Suffix = value; }
		}

		public string GivenPronunciation
		{
			get { return this.Record.GivenPronunciation; }
			set { this.Record.GivenPronunciation = value; }
		}

		public string FamilyPronunciation
		{
			get { return this.Record.FamilyPronunciation; }
			set { this.Record.FamilyPronunciation = value; }
		}

		public string MiddlePronunciation
		{
			get { return this.Record.MiddlePronunciation; }
			set { this.Record.MiddlePronunciation = value; }
		}

		public bool Favorited
		{
			get { return this.Record.Favorited; }
			set { this.Record.Favorited = value; }
		}

		/// <summary>
		/// These return the live lists, so callers editing them change this contact and, through
		/// SubItemChanged, its state.
		/// </summary>
		public IContactGroupPropertyList Groups { get { return this.groups; } }

		public IContactNormalPropertyList PhoneNumbers { get { return this.numbers; } }

		public IContactNormalPropertyList Emails { get { return this.emails; } }

		public IContactIMPropertyList IMAddresses { get { return this.ims; } }

		public IContactAddressPropertyList Addresses { get { return this.addresses; } }

		public IContactOrganizationPropertyList Organizations { get { return this.organizations; } }

		public IContactNormalPropertyList Websites { get { return this.websites; } }

		public IContactStringPropertyList NickNames { get { return this.nicknames; } }

		public IContactStringPropertyList Notes { get { return this.notes; } }

		public IContactDatePropertyList Dates { get { return this.dates; } }

		public IContactNormalPropertyList Sips { get { return this.sip; } }

		public int Id
		{
			get { return this.Record.Id; }
			set { this.Record.Id = value; }
		}

		public string AccountName
		{
			get { return this.Record.AccountName; }
			set { this.Record.AccountName = value; }
		}

		public string AccountType
		{
			get { return this.Record.AccountType; }
			set { this.Record.AccountType = value; }
		}

		public string FullName
		{
			get {
				// The stored full name is passed together with the name parts, a true flag and the
				// default name order, and ContactName.GetFullName decides how they combine.
				return ContactName.GetFullName(this.Record.FullName,
					this.GivenName, this.MiddleName, this.FamilyName,
					this.Prefix, this.Suffix, true, NameOrder.Default);
			}
			set
			{
				// Only the raw value is stored; what the getter returns afterwards is still
				// decided by GetFullName.
				this.Record.FullName = value;
			}
		}
		#endregion

		#region Property Classes
		/// <summary>
		/// Base for every contact property: wraps one sub-record of type T, exposes its Id and
		/// supports copying.
		/// </summary>
		internal class Property<T> : DataItem<T>, IContactProperty, ICloneable
			where T : ContactRecord.PropertyRecord, new()
		{
			public int Id
			{
				get	{ return this.Record.Id; }
				set	{ this.Record.Id = value; }
			}

			public virtual void Assign(Property<T> source)
			{
				// Gives this property its own clone of the source's record object instead of the
				// source's instance.
				Record = (T)source.Record.Clone();
			}

			public virtual object Clone()
			{
				// Creates an instance of the runtime type, so a derived property clones as its own
				// type. That type needs a public parameterless constructor, and every property
				// class here has one.
				Property<T> obj = (Property<T>)Activator.CreateInstance(this.GetType());
				obj.Assign(this);
				return obj;
			}
		}

		internal class NamedProperty<T> : Property<T>, INamedProperty
			where T : ContactRecord.NamedPropertyRecord, new()
		{
			public string Name
			{
				get { return this.Record.Name; }
				set { this.Record.Name = value; }
			}
		}

		internal class NormalProperty<T> : NamedProperty<T>, IContactNormalProperty
			where T : ContactRecord.NormalPropertyRecord, new()
		{
			public string Value
			{
				get { return this.Record.Value; }
				set { this.Record.Value = value; }
			}

			public int Primary
			{
				get { return this.Record.Primary; }
				set { this.Record.Primary = value; }
			}
		}

		internal class NormalProperty : NormalProperty<ContactRecord.NormalPropertyRecord>
		{

		}

		internal class StringProperty : Property<ContactRecord.StringPropertyRecord>, IContactStringProperty
		{
			public StringProperty()
			{
			}

			public StringProperty(string value)
			{
				Record.Value = value;
			}
			
			public string Value
			{
				get { return Record.Value; }
				set { Record.Value = value; }
			}
		}

		/// <summary>
		/// Group membership holds only a group id; the display name is looked up in the manager's
		/// group list on each read.
		/// </summary>
		internal class GroupProperty : Property<ContactRecord.GroupPropertyRecord>, IContactGroupProperty
		{
			/// <summary>
			/// Left null by the parameterless constructor. GroupPropertyList.Add sets it, and that
			/// also covers items created through the generic Add().
			/// </summary>
			internal Contact owner;

			public GroupProperty() : base()
			{
			}

			public GroupProperty(Contact owner)
				: this()
			{
				this.owner = owner;
			}
			
			public int GroupId
			{
				get { return Record.GroupId; }
				set { Record.GroupId = value; }
			}
			
			public string Name
			{
				get
				{
					// Returns an empty string when the manager's list has no group with this id.
					IContactGroup item = owner.owner.Groups.Find(((IContactGroupProperty)this).GroupId);
					if (item != null)
						return item.Name;
					else
						return String.Empty;
				}
			}
		}

		/// <summary>
		/// IM addresses reuse the name, value and primary fields and add a service provider.
		/// </summary>
		internal class IMAddressProperty :
			NormalProperty<ContactRecord.IMAddressPropertyRecord>, IContactIMProperty
		{
			public string ServiceProvider
			{
				get { return Record.ServiceProvider; }
				set { Record.ServiceProvider = value; }
			}
		}

		internal class AddressProperty :
			NamedProperty<ContactRecord.AddressPropertyRecord>, IAddressProperty
		{
			public AddressProperty()
			{
			}

			public AddressProperty(string name)
			{
				this.Record.Name = name;
			}

			public string Country
			{
				get { return Record.Country; }
				set { Record.Country = value; }
			}

			public string Province
			{
				get { return Record.Province; }
				set { Record.Province = value; }
			}

			public string City
			{
				get { return Record.City; }
				set { Record.City = value; }
			}

			public string SubLocality
			{
				get { return string.Empty; }
				set {  }
			}

			public string Street
			{
				get { return Record.Street; }
				set { Record.Street = value; }
			}

			public string Address
			{
				get { return Record.Address; }
				set { Record.Address = value; }
			}

			public string PostalCode
			{
				get { return Record.PostalCode; }
				set { Record.PostalCode = value; }
			}

			public string POBox
			{
				get { return Record.POBox; }
				set { Record.POBox = value; }
			}

			public string ExtendedData
			{
				get { return Record.ExtendedData; }
				set { Record.ExtendedData = value; }
			}

			public string CountryCode
			{
				get { return string.Empty; }
				set {  }
			}
		}

		internal class OrganizationProperty :
			NamedProperty<ContactRecord.OrganizationPropertyRecord>, IOrganizationProperty
		{
			public OrganizationProperty()
			{
			}

			public OrganizationProperty(string name, string company, string title)
			{
				this.Record.Name = name;
				this.Record.Company = company;
				this.Record.Title = title;
			}
			
			public string Company
			{
				get { return Record.Company; }
				set { Record.Company = value; }
			}

			public string Department
			{
				get { return Record.Department; }
				set { Record.Department = value; }
			}

			public string Job
			{
				get { return Record.Job; }
				set { Record.Job = value; }
			}

			public string Title
			{
				get { return Record.Title; }
				set { Record.Title = value; }
			}

			public string Symbol
			{
				get { return Record.Symbol; }
				set { Record.Symbol = value; }
			}

			public string CompanyPronunciation
			{
				get { return Record.CompanyPronunciation; }
				set { Record.CompanyPronunciation = value; }
			}

			public string OfficeLocation
			{
				get { return Record.OfficeLocation; }
				set { Record.OfficeLocation = value; }
			}
		}

		internal class DateProperty :NamedProperty<ContactRecord.DatePropertyRecord>, IContactDateProperty
		{
			public DateProperty()
			{
			}

			public DateProperty(string name, DateTime value)
			{
				this.Record.Name = name;
				// Dates are stored as UTC and exposed in local time, like the contact's create and
				// modified times.
				this.Record.Value = Utility.DateTimeUtility.LocalToUtc(value);
			}
			
			public DateTime Value
			{
				get { return Utility.DateTimeUtility.UtcToLocal(Record.Value); }
				set { Record.Value = Utility.DateTimeUtility.LocalToUtc(value); }
			}
		}

		/// <summary>
		/// Generic property list: T is the concrete property class the list creates, and TI is the
		/// interface handed to callers. The owner is set only by the owner constructor, which in
		/// this file only GroupPropertyList uses.
		/// </summary>
		internal class PropertyList<T, TI> : DataItemList<T, TI>, IContactPropertyList<TI>
			where T : class, IDataItem, TI, new()
			where TI : class, IContactProperty
		{
			protected Contact owner;

			public PropertyList()
			{
			}

			public PropertyList(Contact owner) : this()
			{
				this.owner = owner;
			}
			
			/// <summary>
			/// Each source item is cloned, so it must implement ICloneable, and the new list shares
			/// no property objects with the source.
			/// </summary>
			public PropertyList(IEnumerable<TI> collection) : this()
			{
				foreach (TI item in collection)
				{
					TI addItem = (TI)((ICloneable)item).Clone();
					base.Add(addItem);
				}
				// Accepting here makes the copied items count as existing items rather than
				// pending adds.
				base.AcceptChanges();
			}
			
			/// <summary>
			/// Creates a blank property through its parameterless constructor and adds it through
			/// the virtual Add(T), so overrides such as GroupPropertyList's still run.
			/// </summary>
			public virtual T Add()
			{
				T item = Activator.CreateInstance<T>();
				this.Add(item);

				return item;
			}

			#region IContactPropertyList Member

			TI IContactPropertyList<TI>.Add()
			{
				return this.Add();
			}
			#endregion

			/// <summary>
			/// Linear search that returns the first item whose Id equals id, or null. Every item
			/// must implement IIntIdKeyDataItem or the cast throws.
			/// </summary>
			public T Find(int id)
			{
				foreach (TI item in this)
				{
					T t = (T)item;
					IIntIdKeyDataItem idItem = (IIntIdKeyDataItem)t;
					if (idItem.Id == id)
					{
						return t;
					}
				}
				return null;
			}
			#region IContactPropertyList Member

			TI IContactPropertyList<TI>.Find(int id)
			{
				return this.Find(id);
			}
			#endregion
		}

		/// <summary>
		/// Group memberships; every item added gets the list's contact as owner, so its Name lookup
		/// works.
		/// </summary>
		internal class GroupPropertyList : PropertyList<GroupProperty, IContactGroupProperty>, IContactGroupPropertyList
		{
			public GroupPropertyList(Contact owner) : base(owner)
			{
			}

			public override void Add(GroupProperty item)
			{
				item.owner = this.owner;
				base.Add(item);
			}

			#region IContactGroupPropertyList Member

			/// <summary>
			/// Creates a membership for groupid, so Add(5) adds an item with GroupId 5. Duplicates
			/// are not checked; Contains can be called first.
			/// </summary>
			public IContactGroupProperty Add(int groupid)
			{
				GroupProperty item = new GroupProperty(owner);
				((IContactGroupProperty)item).GroupId = groupid;
				this.Add(item);
				return item;
			}

			/// <summary>
			/// Linear scan that is true as soon as any item has that group id.
			/// </summary>
			public bool Contains(int groupid)
			{
				foreach (IContactGroupProperty item in this)
				{
					if (item.GroupId == groupid)
						return true;
				}
				return false;
			}
			#endregion
		}

		internal class NamedPropertyList<T, TI> : PropertyList<T, TI>, INamedPropertyList<TI>
			where T : class, TI, new()
			where TI : class, INamedProperty
		{
			/// <summary>
			/// The label id's decimal string becomes the name, so Add(2) gives an item named "2".
			/// </summary>
			public TI Add(int labelId)
			{
				return ((INamedPropertyList<TI>)this).Add(labelId.ToString());
			}

			[Obfuscation]
			public TI Add(string name)
			{
				TI item = ((PropertyList<T, TI>)this).Add();
				item.Name = name;

				return item;
			}

			/// <summary>
			/// Returns the first item whose name equals name under ordinal, case-sensitive
			/// comparison, or null.
			/// </summary>
			public TI FindByName(string name)
			{
				foreach (TI item in this)
				{
					if (item.Name == name)
					{
						return item;
					}
				}
				return null;
			}

			#region INamedPropertyList Member
			TI INamedPropertyList<TI>.Add(string name)
			{
				return Add(name);
			}

			TI INamedPropertyList<TI>.Add(int labelId)
			{
				return Add(labelId);
			}
			#endregion
		}

		internal class NormalPropertyList<T, TI> : NamedPropertyList<T, TI>
			where T : class, TI, new()
			where TI : class, IContactNormalProperty
		{
			/// <summary>
			/// Adds an item with the given name, then sets its value. The label-id overload below
			/// uses the id's decimal string as the name, so Add(1, "x") gives name "1" and value
			/// "x".
			/// </summary>
			public TI Add(string name, string value)
			{
				TI item = ((INamedPropertyList<TI>)this).Add(name);
				item.Value = value;
				return item;
			}

			public TI Add(int labelId, string value)
			{
				return Add(labelId.ToString(), value);
			}
		}

		internal class NormalPropertyList : NormalPropertyList<NormalProperty, IContactNormalProperty>, IContactNormalPropertyList
		{
		}

		internal class IMPropertyList : NormalPropertyList<IMAddressProperty, IContactIMProperty>, IContactIMPropertyList
		{
			/// <summary>
			/// Moves an item from oldid to newid. If no item has oldid nothing changes, and if
			/// several do only the first is updated; the other lists' UpdateId methods work the
			/// same way.
			/// </summary>
			public void UpdateId(int oldid, int newid)
			{
				IMAddressProperty item = Find(oldid);
				if (item != null)
					((IContactProperty)item).Id = newid;
			}
		}

		internal class AddressPropertyList : NamedPropertyList<AddressProperty, IAddressProperty>, IContactAddressPropertyList
		{
			public void UpdateId(int oldid, int newid)
			{
				AddressProperty item = Find(oldid);
				if (item != null)
					((IContactProperty)item).Id = newid;
			}
		}

		internal class StringPropertyList : PropertyList<StringProperty, IContactStringProperty>, IContactStringPropertyList
		{
			#region IContactStringPropertyList Member

			/// <summary>
			/// Creates the item with its value already set, then adds it through the list's Add.
			/// </summary>
			public IContactStringProperty Add(string value)
			{
				StringProperty item = new StringProperty(value);
				this.Add(item);
				return item;
			}

			public void UpdateId(int oldid, int newid)
			{
				StringProperty item = Find(oldid);
				if (item != null)
					((IContactProperty)item).Id = newid;
			}
			#endregion
		}

		internal class OrganizationPropertyList : NamedPropertyList<OrganizationProperty, IOrganizationProperty>, IContactOrganizationPropertyList
		{
			#region IContactOrganizationPropertyList Member

			/// <summary>
			/// Builds the organization with name, company and title before adding it; its other
			/// fields start at the record's defaults.
			/// </summary>
			public IOrganizationProperty Add(string name, string company, string title)
			{
				OrganizationProperty item = new OrganizationProperty(name, company, title);
				this.Add(item);
				return item;
			}

			public IOrganizationProperty Add(int labelId, string company, string title)
			{
				return Add(labelId.ToString(), company, title);
			}

			public void UpdateId(int oldid, int newid)
			{
				OrganizationProperty item = Find(oldid);
				if (item != null)
					((IContactProperty)item).Id = newid;
			}
			#endregion
		}

		internal class DatePropertyList : NamedPropertyList<DateProperty, IContactDateProperty>, IContactDatePropertyList
		{
			#region IContactDatePropertyList Member

			/// <summary>
			/// The DateProperty constructor converts the local date to UTC before the item is
			/// added.
			/// </summary>
			public IContactDateProperty Add(string name, DateTime value)
			{
				IContactDateProperty item = new DateProperty(name, value);
				base.Add(item);
				return item;
			}


			public IContactDateProperty Add(int labelId, DateTime value)
			{
				return Add(labelId.ToString(), value);
			}

			public void UpdateId(int oldid, int newid)
			{
				DateProperty item = Find(oldid);
				if (item != null)
					((IContactProperty)item).Id = newid;
			}
			#endregion
		}
		#endregion
	}
}
