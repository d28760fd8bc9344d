/*
 * Wraps a contact record so it can be edited as an object whose repeating fields are held in typed
 * lists of property wrappers, one list per kind: groups, emails, phone numbers, IM addresses, SIP
 * entries, addresses, organizations, websites, nicknames, notes and dates. The record-based
 * constructor turns each sub-record into a new list item. Reading Record goes the other way and
 * rebuilds every collection in the record from the current list contents. The contact listens to
 * each list's ItemChanged event to mark itself modified, and AcceptChanges resets the contact and
 * then every list. Group entries hold a link back to the contact so they can resolve their display
 * name through the owning manager's groups.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device.Base.Utility;
using ZALRELIN.Device.Quavilor.Serialization;

namespace ZALRELIN.Device.Quavilor
{
    /// <summary>
    /// Single-valued fields read and write straight through Record. The eleven list fields hold the
    /// repeating data and are copied into the record only when Record is read.
    /// </summary>
    class Contact : DeviceObject<ContactRecord>, IContact
    {
        /// <summary>
        /// Base wrapper around one property record. The record holds the Id, while the wrapper
        /// itself holds the owner id; Assign and Clone copy both.
        /// </summary>
        class Property<T> : DataItem<T>, IContactProperty
            where T : ContactRecord.PropertyRecord, new()
        {
            public Property()
            {
            }

            public Property(T record)
            {
                this.Record = record;
            }

            #region IContactProperty Members

            /// <summary>
            /// Stored in the record, so it travels with Record when saved. PropertyList.Find and
            /// every UpdateId method match on this value.
            /// </summary>
            public Int32 Id
            {
                get
                {
                    return Record.Id;
                }
                set
                {
                    Record.Id = value;
                }
            }

            /// <summary>
            /// Held on the wrapper rather than in the record, so it is not part of what
            /// Contact.Record collects. Only Assign carries it over to another wrapper.
            /// </summary>
            Int32 ownerId;
            public String OwnerId
            {
                get
                {
                    return ownerId.ToString();
                }
                set
                {
                    // Int32.Parse throws on null, empty or non-numeric input. For example, "42"
                    // sets the owner id to 42 and "x" throws FormatException.
                    ownerId = Int32.Parse(value);
                }
            }

            /// <summary>
            /// Replaces this wrapper's record with the cast result of the source record's Clone
            /// instead of sharing the source's record reference, and copies the owner id.
            /// Subclasses may override it to copy more.
            /// </summary>
            public virtual void Assign(Property<T> source)
            {
                Record = (T)source.Record.Clone();
                ownerId = source.ownerId;
            }

            /// <summary>
            /// Activator.CreateInstance(GetType()) needs a public parameterless constructor on the
            /// runtime type; every wrapper class here declares one. The new instance then takes its
            /// data through Assign, so anything Assign does not copy keeps its constructor default
            /// on the copy. For example, GroupProperty.owner and DateProperty.isBirthDay are not
            /// copied.
            /// </summary>
            public virtual Object Clone()
            {
                Property<T> newItem = (Property<T>)Activator.CreateInstance(GetType());
                newItem.Assign(this);
                return newItem;
            }
            #endregion
        }

        /// <summary>
        /// Adds a Name kept in the record. NamedPropertyList.FindByName and its Add(name) and
        /// Add(labelId) overloads work through this Name.
        /// </summary>
        class NamedProperty<T> : Property<T>, INamedProperty
            where T : ContactRecord.NamedPropertyRecord, new()
        {
            public NamedProperty()
            {
            }

            public NamedProperty(T record)
                : base(record)
            {
            }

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

            /// <summary>
            /// Reads and writes the same Record.Name as Name, so setting either one changes both.
            /// </summary>
            public string LabelName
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

        /// <summary>
        /// Adds a value string and a Primary number, both kept in the record, on top of the name.
        /// </summary>
        class NormalProperty<T> : NamedProperty<T>, IContactNormalProperty
            where T : ContactRecord.NormalPropertyRecord, new()
        {
            public NormalProperty()
            {
            }

            public NormalProperty(T record)
                : base(record)
            {
            }

            #region IContactNormalProperty Members

            public String Value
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

            public Int32 Primary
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

        /// <summary>
        /// Closed type used by the email, phone number, SIP and website lists that the Contact
        /// constructor builds.
        /// </summary>
        class NormalProperty : NormalProperty<ContactRecord.NormalPropertyRecord>
        {
            public NormalProperty()
            {
            }

            /// <summary>
            /// Writes into the record left by the parameterless base constructors. Id and Primary
            /// keep whatever defaults that record has.
            /// </summary>
            public NormalProperty(String name, String value)
            {
                Record.Name = name;
                Record.Value = value;
            }

            public NormalProperty(ContactRecord.NormalPropertyRecord record)
                : base(record)
            {
            }
        }

        /// <summary>
        /// Unnamed single-string property. The nickname and note lists hold items of this type.
        /// </summary>
        class StringProperty : Property<ContactRecord.StringPropertyRecord>, IContactStringProperty
        {
            public StringProperty()
            {
            }

            public StringProperty(ContactRecord.StringPropertyRecord record)
                : base(record)
            {
            }

            public StringProperty(string value)
            {
                Record.Value = value;
            }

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
        }

        /// <summary>
        /// Links a contact to a group by group id. The display name is looked up from the manager
        /// rather than stored in the record.
        /// </summary>
        class GroupProperty : Property<ContactRecord.GroupPropertyRecord>, IContactGroupProperty
        {
            public GroupProperty()
            {
            }

            public GroupProperty(ContactRecord.GroupPropertyRecord record)
                : base(record)
            {
            }

            /// <summary>
            /// Used by GroupPropertyList.Add(Int32). The owner is set here and set again when the
            /// item is added to the list.
            /// </summary>
            public GroupProperty(Contact owner)
                : base()
            {
                this.owner = owner;
            }

            #region IContactGroupProperty Members
            /// <summary>
            /// Refers to an entry in the manager's Groups collection. It is not the property's own
            /// Id.
            /// </summary>
            public Int32 GroupId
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
            /// Read-only. The owner must be set before this is read; GroupPropertyList.Add does
            /// that, so an item still outside a group list, or a fresh Clone, has no owner.
            /// </summary>
            public string Name
            {
                get
                {
                    // owner.owner is the contact's ContactManager. If no group has this GroupId,
                    // the result is String.Empty rather than null.
                    IContactGroup group = owner.owner.Groups.Find(GroupId);
                    return group != null ? group.Name : String.Empty;
                }
            }
            #endregion

            /// <summary>
            /// Set by the GroupProperty(Contact) constructor and by GroupPropertyList.Add. It is
            /// not part of the record and not copied by Assign.
            /// </summary>
            internal Contact owner;
        }

        /// <summary>
        /// Named IM entry whose Value, Primary and ServiceProvider are all read from and written to
        /// the record.
        /// </summary>
        class IMAddressProperty : NamedProperty<ContactRecord.IMAddressPropertyRecord>, IContactIMProperty
        {
            public IMAddressProperty()
            {
            }

            public IMAddressProperty(String name, String value)
            {
                Record.Name = name;
                Record.Value = value;
            }

            public IMAddressProperty(ContactRecord.IMAddressPropertyRecord record)
                : base(record)
            {
            }
            #region IContactIMProperty Members

            public String ServiceProvider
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

            public String Value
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

            public Int32 Primary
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

        /// <summary>
        /// Postal address whose parts are kept in the record under the label in Name.
        /// </summary>
        class AddressProperty : NamedProperty<ContactRecord.AddressPropertyRecord>, IAddressProperty
        {
            public AddressProperty()
            {
            }

            public AddressProperty(ContactRecord.AddressPropertyRecord record)
                : base(record)
            {
            }

            public AddressProperty(String name)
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

            /// <summary>
            /// Not backed by the record: reads return String.Empty and assignments are dropped.
            /// </summary>
            public string SubLocality
            {
                get
                {
                    return string.Empty;
                }
                set
                {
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
            /// <summary>
            /// Like SubLocality, this has no field in the record: it always reads as String.Empty
            /// and ignores assignments.
            /// </summary>
            public string CountryCode
            {
                get
                {
                    return string.Empty;
                }
                set
                {
                }
            }
            #endregion
        }

        /// <summary>
        /// Organization entry. Every member except Name maps to a field of the same name in the
        /// record.
        /// </summary>
        class OrganizationProperty : NamedProperty<ContactRecord.OrganizationPropertyRecord>, IOrganizationProperty
        {
            public OrganizationProperty()
            {
            }

            public OrganizationProperty(ContactRecord.OrganizationPropertyRecord record)
                : base(record)
            {
            }

            /// <summary>
            /// The three-argument form leaves Department at the record default.
            /// OrganizationPropertyList.Add uses this form.
            /// </summary>
            public OrganizationProperty(String name, String company, String title)
            {
                Record.Name = name;
                Record.Company = company;
                Record.Title = title;
            }

            /// <summary>
            /// Jobtitle is stored in Record.Title, not in Job.
            /// </summary>
            public OrganizationProperty(String name, String department, String company, String jobtitle)
            {
                Record.Name = name;
                Record.Department = department;
                Record.Company = company;
                Record.Title = jobtitle;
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

        /// <summary>
        /// Named date entry. The DateTime value is kept in the record, while the birthday flag
        /// lives only on the wrapper.
        /// </summary>
        class DateProperty : NamedProperty<ContactRecord.DatePropertyRecord>, IContactDateProperty
        {
            public DateProperty()
                : base()
            {
            }

            /// <summary>
            /// Sets Record directly instead of chaining to the base record constructor, which gives
            /// the same result.
            /// </summary>
            public DateProperty(ContactRecord.DatePropertyRecord record)
            {
                this.Record = record;
            }

            public DateProperty(String name, DateTime value)
                : base()
            {
                this.Record.Name = name;
                this.Record.Value = value;
            }

            #region IContactDateProperty Members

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

            /// <summary>
            /// Not stored in the record, so it is lost when the contact is rebuilt from a record
            /// and is not copied by Clone.
            /// </summary>
            bool isBirthDay;
            public bool IsBirthDay
            {
                get
                {
                    return isBirthDay;
                }
                set
                {
                    isBirthDay = value;
                }
            }
            #endregion
        }

        /// <summary>
        /// List of wrappers of concrete type T exposed through interface type TI. It adds creation
        /// and lookup by Id on top of DataItemList.
        /// </summary>
        class PropertyList<T, TI> : DataItemList<T, TI>, IContactPropertyList<TI>
            where T : class, TI, IDataItem, new()
            where TI : class, IContactProperty
        {
            #region IContactPropertyList<TI> Members
            /// <summary>
            /// Only the constructor that takes a Contact sets this; GroupPropertyList relies on it.
            /// The other lists the Contact constructor builds leave it null.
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
            /// Builds a list of deep copies. Each source must implement ICloneable or the cast
            /// throws InvalidCastException.
            /// </summary>
            public PropertyList(IEnumerable<TI> collection)
                : this()
            {
                foreach (TI source in collection)
                {
                    TI clone = (TI)((ICloneable)source).Clone();
                    Add(clone);
                }

                // Clears the pending changes the copying Adds recorded, so the new list starts
                // unchanged.
                AcceptChanges();
            }

            /// <summary>
            /// Creates a default T and appends it through the virtual Add(T). That lets
            /// GroupPropertyList's override attach the owner, including for the items the
            /// record-based Contact constructor adds.
            /// </summary>
            public virtual T Add()
            {
                T item = new T();
                Add(item);

                return item;
            }

            TI IContactPropertyList<TI>.Add()
            {
                return Add();
            }

            TI IContactPropertyList<TI>.Find(Int32 id)
            {
                return Find(id);
            }

            /// <summary>
            /// Linear scan in list order. With duplicate ids the first match wins, and if nothing
            /// matches the result is null, since T is a class.
            /// </summary>
            public T Find(Int32 id)
            {
                using (IEnumerator<TI> ein = GetEnumerator())
                {
                    while (ein.MoveNext())
                    {
                        T property = (T)(ein.Current);
                        if (property.Id == id)
                        {
                            return property;
                        }
                    }
                }

                return default(T);
            }
            #endregion
        }

        /// <summary>
        /// The only list built with the owning Contact, because its items need the contact to
        /// resolve group names.
        /// </summary>
        class GroupPropertyList : PropertyList<GroupProperty, IContactGroupProperty>, IContactGroupPropertyList
        {
            public GroupPropertyList(Contact owner)
                : base(owner)
            {
            }

            /// <summary>
            /// Every path that adds a group item goes through here, so the item always gets the
            /// list's owner before it is stored.
            /// </summary>
            public override void Add(GroupProperty item)
            {
                item.owner = owner;
                base.Add(item);
            }

            #region IContactGroupPropertyList Members

            /// <summary>
            /// Creates the item already linked to the owner, sets the group id, then adds it. For
            /// example, Add(5) appends an entry whose GroupId is 5.
            /// </summary>
            public IContactGroupProperty Add(Int32 groupid)
            {
                GroupProperty item = new GroupProperty(owner);
                item.GroupId = groupid;
                Add(item);
                return item;
            }

            /// <summary>
            /// Compares GroupId, not the property Id. Contains(5) is true as soon as any entry
            /// refers to group 5, even if several do.
            /// </summary>
            public bool Contains(Int32 groupid)
            {
                using (IEnumerator<IContactGroupProperty> ein = GetEnumerator())
                {
                    while (ein.MoveNext())
                    {
                        if (((GroupProperty)ein.Current).GroupId == groupid)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
            #endregion

        }

        /// <summary>
        /// Adds name-based lookup and creation on top of PropertyList for items that implement
        /// INamedProperty.
        /// </summary>
        class NamedPropertyList<T, TI> : PropertyList<T, TI>, INamedPropertyList<TI>
            where T : class, TI, new()
            where TI : class, INamedProperty
        {
            #region INamedPropertyList<TI> Members

            /// <summary>
            /// Exact string == comparison, so matching is case-sensitive. It returns the first item
            /// in list order with that name, or null if none has it.
            /// </summary>
            public TI FindByName(String name)
            {
                using (IEnumerator<TI> ein = GetEnumerator())
                {
                    while (ein.MoveNext())
                    {
                        T item = (T)(ein.Current);
                        if (item.Name == name)
                        {
                            return item;
                        }
                    }
                }

                return default(TI);
            }

            /// <summary>
            /// Appends a new default item through PropertyList.Add() and then sets its name, so a
            /// subclass's Add override still runs.
            /// </summary>
            public TI Add(String name)
            {
                TI item = base.Add();
                item.Name = name;

                return item;
            }

            /// <summary>
            /// Turns the label id into its decimal text as the name. For example, Add(3) creates an
            /// item named "3".
            /// </summary>
            public TI Add(Int32 labelId)
            {
                return Add(labelId.ToString());
            }

            TI INamedPropertyList<TI>.Add(String name)
            {
                return Add(name);
            }

            TI INamedPropertyList<TI>.Add(Int32 labelId)
            {
                return Add(labelId);
            }
            #endregion
        }

        class NormalPropertyList<T, TI> : NamedPropertyList<T, TI>
            where T : class, TI, new()
            where TI : class, IContactNormalProperty
        {
            /// <summary>
            /// Creates and appends the named item first, then sets its value. For example,
            /// Add("home", "x") gives Name "home" and Value "x".
            /// </summary>
            public TI Add(String name, String value)
            {
                TI item = Add(name);
                item.Value = value;

                return item;
            }

            /// <summary>
            /// The label id becomes the name text. For example, Add(2, "x") becomes Add("2", "x").
            /// </summary>
            public TI Add(Int32 labelId, String value)
            {
                return Add(labelId.ToString(), value);
            }
        }

        class NormalPropertyList : NormalPropertyList<NormalProperty, IContactNormalProperty>, IContactNormalPropertyList
        {
            public NormalPropertyList()
            {
            }
        }

        /// <summary>
        /// Named value list for IM entries, adding in-place renumbering of an entry's Id.
        /// </summary>
        class IMPropertyList : NormalPropertyList<IMAddressProperty, IContactIMProperty>, IContactIMPropertyList
        {
            /// <summary>
            /// Changes the Id of the first entry with oldid. If no entry has oldid, nothing
            /// happens. Other lists that hold an entry with the same Id are not touched.
            /// </summary>
            public void UpdateId(int oldid, int newid)
            {
                IMAddressProperty item = Find(oldid);
                if (item != null)
                {
                    item.Id = newid;
                }
            }
        }

        class AddressPropertyList : NamedPropertyList<AddressProperty, IAddressProperty>, IContactAddressPropertyList
        {
            /// <summary>
            /// Same renumbering as the IM list: only the first match is changed, and a missing
            /// oldid is ignored.
            /// </summary>
            public void UpdateId(int oldid, int newid)
            {
                AddressProperty item = Find(oldid);
                if (item != null)
                {
                    item.Id = newid;
                }
            }
        }

        class StringPropertyList : PropertyList<StringProperty, IContactStringProperty>, IContactStringPropertyList
        {
            #region IContactStringPropertyList Members

            /// <summary>
            /// Creates the item with its value already set and adds it through the normal Add path.
            /// </summary>
            public IContactStringProperty Add(String value)
            {
                StringProperty item = new StringProperty(value);
                Add(item);
                return item;
            }

            /// <summary>
            /// Renumbers the first entry with oldid. If none matches, nothing happens.
            /// </summary>
            public void UpdateId(Int32 oldid, Int32 newid)
            {
                StringProperty item = Find(oldid);
                if (item != null)
                {
                    item.Id = newid;
                }
            }
            #endregion
        }

        class OrganizationPropertyList : NamedPropertyList<OrganizationProperty, IOrganizationProperty>, IContactOrganizationPropertyList
        {
            /// <summary>
            /// Uses the three-argument OrganizationProperty constructor, so Department is left at
            /// its record default.
            /// </summary>
            public IOrganizationProperty Add(String name, String company, String title)
            {
                OrganizationProperty item = new OrganizationProperty(name, company, title);
                Add(item);
                return item;
            }

            /// <summary>
            /// The label id becomes the name text. For example, label 4 is stored as "4".
            /// </summary>
            public IOrganizationProperty Add(Int32 labelId, String company, String title)
            {
                return Add(labelId.ToString(), company, title);
            }

            /// <summary>
            /// Renumbers the first organization with oldid. If none matches, nothing happens.
            /// </summary>
            public void UpdateId(int oldid, int newid)
            {
                OrganizationProperty item = Find(oldid);
                if (item != null)
                {
                    item.Id = newid;
                }
            }
        }

        class DatePropertyList : NamedPropertyList<DateProperty, IContactDateProperty>, IContactDatePropertyList
        {
            /// <summary>
            /// Creates the entry with name and date already set. IsBirthDay starts as false.
            /// </summary>
            public IContactDateProperty Add(String name, DateTime value)
            {
                IContactDateProperty item = new DateProperty(name, value);
                Add(item);
                return item;
            }

            /// <summary>
            /// The label id becomes the name text before delegating to Add(String, DateTime).
            /// </summary>
            public IContactDateProperty Add(Int32 labelId, DateTime value)
            {
                return Add(labelId.ToString(), value);
            }

            /// <summary>
            /// Renumbers the first date entry with oldid. If none matches, nothing happens.
            /// </summary>
            public void UpdateId(int oldid, int newid)
            {
                DateProperty item = Find(oldid);
                if (item != null)
                {
                    item.Id = newid;
                }
            }
        }

        /// <summary>
        /// Builds all eleven empty lists, then hooks their change events. Emails, phone numbers,
        /// SIP and websites share the NormalPropertyList type but are separate lists.
        /// </summary>
        public Contact(ContactManager owner)
        {
            this.owner = owner;

            // Only the group list gets this contact, because GroupProperty.Name needs the path
            // contact → manager → Groups.
            groups = new GroupPropertyList(this);
            emails = new NormalPropertyList();
            numbers = new NormalPropertyList();
            ims = new IMPropertyList();
            sip = new NormalPropertyList();
            addresses = new AddressPropertyList();
            organizations = new OrganizationPropertyList();
            websites = new NormalPropertyList();
            nicknames = new StringPropertyList();
            notes = new StringPropertyList();
            dates = new DatePropertyList();

            // Runs before the record-based constructor fills the lists, so any ItemChanged raised
            // by those fills already reaches SubItemChanged.
            HookSubChanged();
        }

        /// <summary>
        /// Runs the owner constructor first so the lists exist and are hooked, then loads the
        /// record.
        /// </summary>
        public Contact(ContactManager owner, ContactRecord record) : this(owner)
        {
            // Sets the base record. Its collections are not read back through Record until the
            // lists below have been filled from them.
            this.Record = record;

            foreach (var r in record.Groups)
            {
                // Each sub-record becomes the record of a new default item. Group items are also
                // linked to this contact by the GroupPropertyList.Add override.
                groups.Add().Record = r;
            }
            foreach (var r in record.Emails)
            {
                emails.Add().Record = r;
            }
            foreach (var r in record.PhoneNumbers)
            {
                numbers.Add().Record = r;
            }
            foreach (var r in record.IMAddresses)
            {
                ims.Add().Record = r;
            }
            foreach (var r in record.Sips)
            {
                sip.Add().Record = r;
            }
            foreach (var r in record.Addresses)
            {
                addresses.Add().Record = r;
            }
            foreach (var r in record.Organizations)
            {
                organizations.Add().Record = r;
            }
            foreach (var r in record.Websites)
            {
                websites.Add().Record = r;
            }
            foreach (var r in record.NickNames)
            {
                nicknames.Add().Record = r;
            }
            foreach (var r in record.Notes)
            {
                notes.Add().Record = r;
            }
            foreach (var r in record.Dates)
            {
                dates.Add().Record = r;
            }
        }

        #region Common Item Handling
        /// <summary>
        /// Every list raises ItemChanged into one handler, so a change in any list can mark the
        /// contact modified.
        /// </summary>
        void HookSubChanged()
        {
            ((DataItemListInternal)groups).ItemChanged += SubItemChanged;
            ((DataItemListInternal)emails).ItemChanged += SubItemChanged;
            ((DataItemListInternal)numbers).ItemChanged += SubItemChanged;
            ((DataItemListInternal)ims).ItemChanged += SubItemChanged;
            ((DataItemListInternal)sip).ItemChanged += SubItemChanged;
            ((DataItemListInternal)addresses).ItemChanged += SubItemChanged;
            ((DataItemListInternal)organizations).ItemChanged += SubItemChanged;
            ((DataItemListInternal)websites).ItemChanged += SubItemChanged;
            ((DataItemListInternal)nicknames).ItemChanged += SubItemChanged;
            ((DataItemListInternal)notes).ItemChanged += SubItemChanged;
            ((DataItemListInternal)dates).ItemChanged += SubItemChanged;
        }

        /// <summary>
        /// Actions other than Created, Modified and Removed are ignored.
        /// </summary>
        void SubItemChanged(object sender, DataItemChangeEventArgs e)
        {
            switch (e.Action)
            {
                case DataItemAction.Created:
                case DataItemAction.Modified:
                case DataItemAction.Removed:
                    // The contact is marked modified only while its state is None. In any other
                    // state the state is left as it is.
                    if (ItemState == DataItemState.None)
                    {
                        SetModified();
                    }
                    break;
            }
        }

        /// <summary>
        /// Each read takes the base record and replaces its eleven collections with fresh record
        /// lists from the wrappers. That makes the lists the source of truth for saving. Because
        /// the single-valued properties below also go through this getter, reading GivenName once
        /// runs all eleven GetRecords calls.
        /// </summary>
        public override ContactRecord Record
        {
            get
            {
                // The same base record object is updated in place and returned, so any earlier
                // reference to it also sees the refreshed collections.
                var r = base.Record;

                r.Groups = groups.GetRecords<ContactRecord.GroupPropertyRecord>();
                r.Emails = emails.GetRecords<ContactRecord.NormalPropertyRecord>();
                r.PhoneNumbers = numbers.GetRecords<ContactRecord.NormalPropertyRecord>();
                r.IMAddresses = ims.GetRecords<ContactRecord.IMAddressPropertyRecord>();
                r.Sips = sip.GetRecords<ContactRecord.NormalPropertyRecord>();
                r.Addresses = addresses.GetRecords<ContactRecord.AddressPropertyRecord>();
                r.Organizations = organizations.GetRecords<ContactRecord.OrganizationPropertyRecord>();
                r.Websites = websites.GetRecords<ContactRecord.NormalPropertyRecord>();
                r.NickNames = nicknames.GetRecords<ContactRecord.StringPropertyRecord>();
                r.Notes = notes.GetRecords<ContactRecord.StringPropertyRecord>();
                r.Dates = dates.GetRecords<ContactRecord.DatePropertyRecord>();

                return r;
            }
        }

        /// <summary>
        /// Resets the contact's own state first and then each of the eleven lists, so the contact
        /// and all of its properties end up unchanged together.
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

        /// <summary>
        /// Like every single-valued property here, this reads and writes through Record, whose
        /// getter first refreshes all list collections.
        /// </summary>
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
            get
            {
                return Record.PictureData;
            }
            set
            {
                Record.PictureData = value;
            }
        }

        public string Picture
        {
            get { return Record.Picture; }
            set { Record.Picture = value; }
        }

        public string RingTone
        {
            get { return Record.RingTone; }
            set { Record.RingTone = value; }
        }

        /// <summary>
        /// The record keeps the value passed through DateTimeUtility.LocalToUtc. Reads convert it
        /// back with UtcToLocal, so callers work in local time.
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

        /// <summary>
        /// Created with this contact as owner; see the constructor.
        /// </summary>
        GroupPropertyList groups;
        public IContactGroupPropertyList Groups
        {
            get { return groups; }
        }

        NormalPropertyList numbers;
        public IContactNormalPropertyList PhoneNumbers
        {
            get { return numbers; }
        }

        NormalPropertyList emails;
        public IContactNormalPropertyList Emails
        {
            get { return emails; }
        }

        IMPropertyList ims;
        public IContactIMPropertyList IMAddresses
        {
            get { return ims; }
        }

        AddressPropertyList addresses;
        public IContactAddressPropertyList Addresses
        {
            get { return addresses; }
        }

        OrganizationPropertyList organizations;
        public IContactOrganizationPropertyList Organizations
        {
            get { return organizations; }
        }

        NormalPropertyList websites;
        public IContactNormalPropertyList Websites
        {
            get { return websites; }
        }

        StringPropertyList nicknames;
        public IContactStringPropertyList NickNames
        {
            get { return nicknames; }
        }

        StringPropertyList notes;
        public IContactStringPropertyList Notes
        {
            get { return notes; }
        }

        DatePropertyList dates;
        public IContactDatePropertyList Dates
        {
            get { return dates; }
        }

        /// <summary>
        /// A separate NormalPropertyList that is written to Record.Sips.
        /// </summary>
        NormalPropertyList sip;
        public IContactNormalPropertyList Sips
        {
            get { return sip; }
        }

        #endregion

        #region IIntIdKeyDataItem Members

        /// <summary>
        /// Contact id kept in the record. It is separate from the Ids of the property entries.
        /// </summary>
        public int Id
        {
            get
            {
                return Record.Id;
            }
            set
            {
                Record.Id = value;
            }
        }

        #endregion

        #region IAccount Members

        public string AccountName
        {
            get
            {
                return Record.AccountName;
            }
            set
            {
                Record.AccountName = value;
            }
        }

        public string AccountType
        {
            get
            {
                return Record.AccountType;
            }
            set
            {
                Record.AccountType = value;
            }
        }

        #endregion

        /// <summary>
        /// The manager passed to both constructors. GroupProperty.Name reads its Groups through
        /// GroupProperty.owner.owner.
        /// </summary>
        ContactManager owner;

        #region IContact Members

        /// <summary>
        /// The result comes from ContactName.GetFullName, which receives the stored full name
        /// together with the given, middle, family, prefix and suffix parts.
        /// </summary>
        public string FullName
        {
            get
            {
                return ContactName.GetFullName(this.Record.FullName, this.GivenName, this.MiddleName, this.FamilyName, this.Prefix, this.Suffix);
            }

            set
            {
                // Only the stored full name changes. The separate name parts keep their values.
                this.Record.FullName = value;
            }
        }

        #endregion
    }
}
