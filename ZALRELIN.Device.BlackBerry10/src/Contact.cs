/*
 * Models one contact as a record-backed item. Scalar fields such as names, times and the picture
 * are read and written straight through to a ContactRecord. Multi-valued data lives in eleven
 * nested list objects: groups, emails, phone numbers, IM, SIP, addresses, organizations, websites,
 * nicknames, notes and dates. The lists share a generic base that creates items and finds them by
 * Id; a named layer adds label lookup, and per-kind classes add typed Add overloads and UpdateId.
 * Each item class wraps its own record, and group items look up their display name through the
 * contact's manager, which Clone also keeps for the copy.
 */
using System;
using System.Collections.Generic;

namespace ZALRELIN.Device.BlackBerry
{
    /// <summary>
    /// 表示一个联系人。联系人的属性除非次要属性分两种集合类型外，其余直接表现为当前类的属性。
    /// </summary>
    class Contact : DataItem<ContactRecord>, IContact
    {

        /// <summary>
        /// 实例化联系人
        /// </summary>
        /// <param name="owner">联系人管理对象，表明联系人所属的管理</param>
        internal Contact(ContactManager owner)
        {
            // Keeps the manager so Owner can expose it and group items can reach the manager's
            // group list when they resolve their names.
            this.owner = owner;
            // Only the group list receives this contact, because GroupProperty resolves its Name
            // through the contact's manager; the other ten lists start empty with no owner.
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
        }

        public virtual object Clone()
        {
            // Starts from a contact bound to the same manager; every empty list its constructor
            // created is replaced below.
            Contact c = new Contact(owner);
            // The copy takes a cloned record, so its scalar fields start equal to this contact's.
            c.Record = (ContactRecord)Record.Clone();
            // Each list is rebuilt through its copy constructor, which clones every item one by
            // one, so adding or removing properties on the copy leaves this contact's lists
            // unchanged.
            c.groups = new GroupPropertyList(this, groups);
            c.emails = new NormalPropertyList(emails);
            c.addresses = new AddressPropertyList(addresses);
            c.numbers = new NormalPropertyList(numbers);
            c.ims = new IMPropertyList(ims);
            c.organizations = new OrganizationPropertyList(organizations);
            c.websites = new NormalPropertyList(websites);
            c.nicknames = new StringPropertyList(nicknames);
            c.notes = new StringPropertyList(notes);
            c.dates = new DatePropertyList(dates);
            c.sip = new NormalPropertyList(sip);
            return c;
        }

        /// <summary>
        /// Manager this contact belongs to; set once in the constructor and handed unchanged to
        /// clones.
        /// </summary>
        private ContactManager owner;

        /// <summary>
        /// 获取当前联系人所属的管理对象
        /// </summary>
        public ContactManager Owner { get { return owner; } }

        public IAsyncTask Save(SyncItemCompletedHandler completed, object userState)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Pass-through to the record id; ContactRecord's constructor gives a new record a random
        /// non-negative id.
        /// </summary>
        public int Id
        {
            get { return Record.id; }
            set { Record.id = value; }
        }

        public string AccountName
        {
            get
            {
                return Record.accountname;
            }
            set
            {
                Record.accountname = value;
            }
        }

        public string AccountType
        {
            get
            {
                return Record.accounttype;
            }
            set
            {
                Record.accounttype = value;
            }
        }

        public int NameId
        {
            get { return Record.nameid; }
            set { Record.nameid = value; }
        }

        /// <summary>
        /// Name parts map to the record's first, middle and last fields; FullName and FormalName
        /// are stored separately and are not built from these parts here.
        /// </summary>
        public string GivenName
        {
            get { return Record.first; }
            set { Record.first = value; }
        }

        public string MiddleName
        {
            get { return Record.middle; }
            set { Record.middle = value; }
        }

        public string FamilyName
        {
            get { return Record.last; }
            set { Record.last = value; }
        }

        public string FullName
        {
            get { return Record.fullName; }
            set { Record.fullName = value; }
        }

        public string FormalName
        {
            get { return Record.formalName; }
            set { Record.formalName = value; }
        }

        public string Picture
        {
            get { return Record.picture; }
            set { Record.picture = value; }
        }

        /// <summary>
        /// Raw image bytes, kept apart from the Picture string; this class does not keep the two in
        /// step.
        /// </summary>
        public byte[] PictureData
        {
            get { return Record.pictureData; }
            set { Record.pictureData = value; }
        }

        public string RingTone
        {
            get { return Record.ringTone; }
            set { Record.ringTone = value; }
        }

        /// <summary>
        /// Creation and modification times are plain stored values; changing other properties does
        /// not update ModifiedTime here.
        /// </summary>
        public DateTime CreateTime
        {
            get
            {
                return Record.createTime;
            }
            set
            {
                Record.createTime = value;
            }
        }

        public DateTime ModifiedTime
        {
            get
            {
                return Record.modifyTime;
            }
            set
            {
                Record.modifyTime = value;
            }
        }

        /// <summary>
        /// Prefix and Suffix are separate fields; nothing here folds them into FullName.
        /// </summary>
        public string Prefix
        {
            get { return Record.prefix; }
            set { Record.prefix = value; }
        }

        public string Suffix
        {
            get { return Record.suffix; }
            set { Record.suffix = value; }
        }

        /// <summary>
        /// Pronunciations are stored per name part and are not derived from the names themselves.
        /// </summary>
        public string GivenPronunciation
        {
            get { return Record.givenPronunciation; }
            set { Record.givenPronunciation = value; }
        }

        public string FamilyPronunciation
        {
            get { return Record.familyPronunciation; }
            set { Record.familyPronunciation = value; }
        }

        public string MiddlePronunciation
        {
            get { return Record.middlePronunciation; }
            set { Record.middlePronunciation = value; }
        }

        public bool Favorited
        {
            get
            {
                return Record.favorited;
            }
            set
            {
                Record.favorited = value;
            }
        }

        /// <summary>
        /// Backing fields are reassigned on the new instance by Clone, so they cannot be readonly;
        /// callers see them only through the interface-typed properties.
        /// </summary>
        private GroupPropertyList groups;

        public IContactGroupPropertyList Groups { get { return groups; } }

        private NormalPropertyList emails;

        public IContactNormalPropertyList Emails { get { return emails; } }

        private NormalPropertyList numbers;

        public IContactNormalPropertyList PhoneNumbers { get { return numbers; } }

        private IMPropertyList ims;

        public IContactIMPropertyList IMAddresses { get { return ims; } }

        private AddressPropertyList addresses;

        public IContactAddressPropertyList Addresses { get { return addresses; } }

        private OrganizationPropertyList organizations;

        public IContactOrganizationPropertyList Organizations { get { return organizations; } }

        private NormalPropertyList websites;

        public IContactNormalPropertyList Websites { get { return websites; } }

        private StringPropertyList nicknames;

        public IContactStringPropertyList NickNames { get { return nicknames; } }

        private StringPropertyList notes;

        public IContactStringPropertyList Notes { get { return notes; } }

        private DatePropertyList dates;

        public IContactDatePropertyList Dates { get { return dates; } }

        /// <summary>
        /// SIP entries reuse NormalPropertyList, so they carry a label Name, a Value and a Primary
        /// flag like emails and numbers.
        /// </summary>
        private NormalPropertyList sip;

        public IContactNormalPropertyList Sips { get { return sip; } }

        /// <summary>
        /// Contract shared by every typed list below, letting a caller renumber one item in a list
        /// without knowing its item type.
        /// </summary>
        internal interface IPropertyCollection
        {
            void UpdateId(int oldid, int newid);
        }

        /// <summary>
        /// Generic list base: T is the concrete record-backed item class and TI the interface
        /// exposed to callers; the new() constraint lets Add create items, and Find casts each
        /// entry back to T to read its Id.
        /// </summary>
        internal class PropertyList<T, TI> : DataItemList<T, TI>, IContactPropertyList<TI> where T : class, IDataItem, TI, new()
            where TI : class, IContactProperty
        {
            /// <summary>
            /// Among the lists here, only GroupPropertyList sets this; lists built with the other
            /// constructors leave it null.
            /// </summary>
            protected Contact owner;
            public PropertyList()
            {
            }

            public PropertyList(Contact owner)
            {
                this.owner = owner;
            }

            /// <summary>
            /// Copy constructor: every source item must implement ICloneable, or the cast throws
            /// InvalidCastException. Clones are added in source order, so positions match the
            /// source.
            /// </summary>
            public PropertyList(IEnumerable<TI> collection)
            {
                foreach (TI i in collection)
                {
                    // The clone is cast back to TI, so the Clone result must implement TI as well.
                    TI n = (TI)((ICloneable)i).Clone();
                    Add(n);
                }
                AcceptChanges();
            }

            /// <summary>
            /// Chains to the copy constructor first, so items are copied before owner is set;
            /// copied items keep whatever owner their own clones carry.
            /// </summary>
            public PropertyList(Contact owner, IEnumerable<TI> collection)
                : this(collection)
            {
                this.owner = owner;
            }

            #region IContactPropertyList<TI> Members

            /// <summary>
            /// Creates the item with T's parameterless constructor, appends it and returns it so
            /// the caller can fill its fields; the item is already in the list while still empty.
            /// </summary>
            public virtual T Add()
            {
                T n = new T();
                this.Add(n);
                return n;
            }

            /// <summary>
            /// The explicit interface forms forward to the public T-typed methods, so interface
            /// callers and internal callers share one implementation.
            /// </summary>
            TI IContactPropertyList<TI>.Add()
            {
                return Add();
            }

            TI IContactPropertyList<TI>.Find(int id)
            {
                return Find(id);
            }

            /// <summary>
            /// Linear scan on each item's own Id. With ids 5 and 7 in the list, Find(7) returns the
            /// second item and Find(9) returns null. With duplicate ids, the first in list order
            /// wins.
            /// </summary>
            public T Find(int id)
            {
                foreach (TI i in this)
                {
                    // Throws InvalidCastException if an entry stored as TI is not actually a T.
                    T t = (T)i;
                    if (t.Id == id)
                        return t;
                }
                return null;
            }

            #endregion



        }

        /// <summary>
        /// Adds label handling to the base list: items carry a Name that is matched exactly on
        /// lookup and set on creation.
        /// </summary>
        internal class NamedPropertyList<T, TI> : PropertyList<T, TI>, INamedPropertyList<TI> where T : class, TI, new()
            where TI : class, INamedProperty
        {

            /// <summary>
            /// 初始化一个新实例
            /// </summary>
            public NamedPropertyList()
            {
            }
            /// <summary>
            /// 使用一个现有的枚举实例初始化一个新实例
            /// </summary>
            public NamedPropertyList(IEnumerable<TI> collection)
                : base(collection)
            {

            }

            /// <summary>
            /// 按名称查找枚举项
            /// </summary>
            /// <param name="name">名称</param>
            /// <returns></returns>
            public TI FindByName(string name)
            {
                // Uses string ==, so matching is ordinal and case-sensitive: FindByName("home")
                // misses an item named "Home". A null name matches the first item whose Name is
                // null, and the first match wins.
                foreach (TI i in this)
                {
                    T t = (T)i;
                    if (t.Name == name)
                        return t;
                }
                return null;
            }

            public TI Add(string name)
            {
                // Calls the base Add, which creates and appends the item, then sets its Name; the
                // item is in the list before the name is assigned.
                TI instance = (TI)Add();
                instance.Name = name;
                return instance;
            }

            public TI Add(int labelId)
            {
                // Stores the label id as its decimal string, so Add(2) names the item "2", and a
                // later FindByName must pass "2" to find it.
                return Add(labelId.ToString());
            }

            #region INamedPropertyList<TI> Members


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

        /// <summary>
        /// Layer for items with a string value: Add(name, value) and Add(labelId, value) both end
        /// in Add(string name), so the item is appended and named first and only then gets its
        /// Value.
        /// </summary>
        internal class NormalPropertyList<T, TI> : NamedPropertyList<T, TI> where T : class, TI, new()
            where TI : class, IContactNormalProperty
        {

            public NormalPropertyList()
            {
            }

            public NormalPropertyList(IEnumerable<TI> collection)
                : base(collection)
            {

            }

            /// <summary>
            /// 添加项
            /// </summary>
            /// <param name="name">名称</param>
            /// <param name="value">值</param>
            /// <returns></returns>
            public TI Add(string name, string value)
            {
                TI t = Add(name);
                t.Value = value;
                return t;
            }

            public TI Add(int labelId, string value)
            {
                // Example: Add(1, "x") becomes Add("1", "x"), giving an item named "1" whose Value
                // is "x".
                return Add(labelId.ToString(), value);
            }
        }

        /// <summary>
        /// Group membership list: items point at a group by GroupId and need the contact owner to
        /// resolve the group's name.
        /// </summary>
        internal class GroupPropertyList : PropertyList<GroupProperty, IContactGroupProperty>, IContactGroupPropertyList, IPropertyCollection
        {

            public GroupPropertyList(Contact owner)
                : base(owner)
            {
            }

            public GroupPropertyList(Contact owner, IEnumerable<IContactGroupProperty> collection)
                : base(owner, collection)
            { }

            /// <summary>
            /// Builds the item with the list's owner rather than through the parameterless Add, so
            /// the new GroupProperty can resolve Name. No duplicate check is made, so adding the
            /// same group id twice gives two entries.
            /// </summary>
            public IContactGroupProperty Add(int groupid)
            {
                IContactGroupProperty p = new GroupProperty(owner, groupid);
                Add(p);
                return p;
            }

            /// <summary>
            /// Matches the referenced GroupId, unlike Find, which matches the entry's own Id;
            /// returns true on the first match and false for an empty list.
            /// </summary>
            public bool Contains(int groupid)
            {
                foreach (IContactGroupProperty i in this)
                {
                    GroupProperty gp = (GroupProperty)i;
                    if (gp.GroupId == groupid)
                        return true;
                }
                return false;
            }

            /// <summary>
            /// Renumbers the first item whose own Id equals oldid and does nothing if none matches.
            /// Example: with ids 4 and 9, UpdateId(9, 12) leaves ids 4 and 12.
            /// </summary>
            public void UpdateId(int oldid, int newid)
            {
                GroupProperty p = Find(oldid);
                if (p != null)
                    p.Id = newid;
            }
        }

        /// <summary>
        /// Concrete list for emails, phone numbers, websites and SIP entries, all of which share
        /// NormalProperty items.
        /// </summary>
        internal class NormalPropertyList : NormalPropertyList<NormalProperty, IContactNormalProperty>, IContactNormalPropertyList, IPropertyCollection
        {
            public NormalPropertyList()
            {
            }

            public NormalPropertyList(IEnumerable<IContactNormalProperty> collection)
                : base(collection)
            { }

            /// <summary>
            /// Same rule as the other UpdateId methods: the first item with Id oldid gets newid;
            /// otherwise nothing changes.
            /// </summary>
            public void UpdateId(int oldid, int newid)
            {
                NormalProperty p = Find(oldid);
                if (p != null)
                    p.Id = newid;
            }
        }

        /// <summary>
        /// IM list: its items add a ServiceProvider to the name, value and Primary fields.
        /// </summary>
        internal class IMPropertyList : NormalPropertyList<IMProperty, IContactIMProperty>, IContactIMPropertyList, IPropertyCollection
        {
            public IMPropertyList()
            {
            }
            public IMPropertyList(IEnumerable<IContactIMProperty> collection)
                : base(collection)
            { }

            public void UpdateId(int oldid, int newid)
            {
                IMProperty p = Find(oldid);
                if (p != null)
                    p.Id = newid;
            }
        }

        /// <summary>
        /// The address list has no value-taking Add overloads; new addresses come from Add(),
        /// Add(name) or Add(labelId), and their fields are set afterwards.
        /// </summary>
        internal class AddressPropertyList : NamedPropertyList<AddressProperty, IAddressProperty>, IContactAddressPropertyList, IPropertyCollection
        {
            public AddressPropertyList()
            {
            }

            public AddressPropertyList(IEnumerable<IAddressProperty> collection)
                : base(collection)
            { }

            public void UpdateId(int oldid, int newid)
            {
                AddressProperty p = Find(oldid);
                if (p != null)
                    p.Id = newid;
            }
        }

        /// <summary>
        /// Unlabelled list used for nicknames and notes: items have only an Id and a Value, so it
        /// derives from PropertyList without name lookup.
        /// </summary>
        internal class StringPropertyList : PropertyList<StringProperty, IContactStringProperty>, IContactStringPropertyList, IPropertyCollection
        {
            public StringPropertyList()
            {
            }

            public StringPropertyList(IEnumerable<IContactStringProperty> collection)
                : base(collection)
            { }

            /// <summary>
            /// Builds the item with its value already set before appending it, unlike the
            /// parameterless Add, which appends an empty item.
            /// </summary>
            public IContactStringProperty Add(string value)
            {
                StringProperty prop = new StringProperty(value);
                this.Add(prop);
                return prop;
            }

            public void UpdateId(int oldid, int newid)
            {
                StringProperty p = Find(oldid);
                if (p != null)
                    p.Id = newid;
            }
        }

        /// <summary>
        /// Organization list; besides the named Add forms, it offers overloads that fill name,
        /// company and title at construction.
        /// </summary>
        internal class OrganizationPropertyList : NamedPropertyList<OrganizationProperty, IOrganizationProperty>, IContactOrganizationPropertyList, IPropertyCollection
        {
            public OrganizationPropertyList()
            {
            }

            public OrganizationPropertyList(IEnumerable<IOrganizationProperty> collection)
                : base(collection)
            { }

            /// <summary>
            /// Unlike Add(string name), this builds the item fully before appending, so it enters
            /// the list with name, company and title set; department, job and the other fields stay
            /// unset.
            /// </summary>
            public IOrganizationProperty Add(string name, string company, string title)
            {
                OrganizationProperty p = new OrganizationProperty(name, company, title);
                this.Add(p);
                return p;
            }

            /// <summary>
            /// The label id becomes its decimal string; for example, Add(3, company, title) stores
            /// the name "3".
            /// </summary>
            public IOrganizationProperty Add(int labelId, string company, string title)
            {
                return Add(labelId.ToString(), company, title);
            }

            public void UpdateId(int oldid, int newid)
            {
                OrganizationProperty p = Find(oldid);
                if (p != null)
                    p.Id = newid;
            }
        }

        /// <summary>
        /// Date list: each item pairs a label name with a DateTime value.
        /// </summary>
        internal class DatePropertyList : NamedPropertyList<DateProperty, IContactDateProperty>, IContactDatePropertyList, IPropertyCollection
        {
            public DatePropertyList()
            {
            }

            public DatePropertyList(IEnumerable<IContactDateProperty> collection)
                : base(collection)
            { }

            /// <summary>
            /// Builds the dated item first and then appends it through the base list, so it is
            /// never in the list half-filled.
            /// </summary>
            public IContactDateProperty Add(string name, DateTime value)
            {
                IContactDateProperty p = new DateProperty(name, value);
                base.Add(p);
                return p;
            }

            public IContactDateProperty Add(int labelId, DateTime value)
            {
                return Add(labelId.ToString(), value);
            }

            public void UpdateId(int oldid, int newid)
            {
                DateProperty p = Find(oldid);
                if (p != null)
                    p.Id = newid;
            }
        }



        /// <summary>
        /// One membership entry: its own Id identifies the entry, GroupId points at a group in the
        /// manager, and Name is looked up on each read.
        /// </summary>
        internal class GroupProperty : DataItem<GroupPropertyRecord>, IContactGroupProperty
        {
            /// <summary>
            /// Name dereferences this, so Name needs an entry built with the (owner, groupid)
            /// constructor; the parameterless constructor leaves it null.
            /// </summary>
            Contact owner;
            public GroupProperty()
            {
            }
            /// <summary>
            /// Used by GroupPropertyList.Add(int), so the entry knows its contact and, through it,
            /// the manager's groups.
            /// </summary>
            internal GroupProperty(Contact owner, int groupid)
            {
                this.owner = owner;
                Record.groupid = groupid;
            }

            public virtual object Clone()
            {
                // MemberwiseClone copies the owner reference, so the clone points at the same
                // contact. Record is then set from Record.Clone() instead of the reference
                // MemberwiseClone copied.
                GroupProperty prop = (GroupProperty)base.MemberwiseClone();
                prop.Record = (GroupPropertyRecord)Record.Clone();
                return prop;
            }

            public int Id
            {
                get { return Record.id; }
                set { Record.id = value; }
            }

            public int GroupId
            {
                get { return Record.groupid; }
                set { Record.groupid = value; }
            }

            public string Name
            {
                get
                {
                    // Looks the group up by GroupId through the contact's manager on every read,
                    // so a renamed group shows its new name; a missing group yields String.Empty
                    // rather than null.
                    IContactGroup g = owner.Owner.Groups.Find(GroupId);
                    if (g != null)
                        return g.Name;
                    return String.Empty;
                }
            }
        }

        /// <summary>
        /// Labelled item for emails, numbers, websites and SIP: Name is the label, Value the
        /// content and Primary an integer flag.
        /// </summary>
        internal class NormalProperty : DataItem<NormalPropertyRecord>, IContactNormalProperty
        {
            public NormalProperty()
            {
            }

            /// <summary>
            /// Every property class here clones this way: a shallow copy, then its own cloned
            /// record.
            /// </summary>
            public virtual object Clone()
            {
                NormalProperty prop = (NormalProperty)base.MemberwiseClone();
                prop.Record = (NormalPropertyRecord)Record.Clone();
                return prop;
            }

            /// <summary>
            /// 初始化一个新的实例
            /// </summary>
            /// <param name="name">名称</param>
            /// <param name="value">值</param>
            public NormalProperty(string name, string value)
            {
                Record.name = name;
                Record.value = value;
            }

            #region IContactNormalProperty Members

            public int Id
            {
                get { return Record.id; }
                set { Record.id = value; }
            }

            /// <summary>
            /// 标签的名称，如Work，Home，OTHER等
            /// </summary>
            public string Name
            {
                get
                {
                    return Record.name;
                }
                set
                {
                    Record.name = value;
                }
            }

            public string Value
            {
                get
                {
                    return Record.value;
                }
                set
                {
                    Record.value = value;
                }
            }

            /// <summary>
            /// 是否是首选
            /// </summary>
            public int Primary
            {
                // Kept as an int rather than a bool; any value passes through unchanged.
                get
                {
                    return Record.primary;
                }
                set
                {
                    Record.primary = value;
                }
            }

            #endregion

        }

        /// <summary>
        /// IM item with the same shape as NormalProperty plus ServiceProvider, backed by its own
        /// record type.
        /// </summary>
        internal class IMProperty : DataItem<IMAddressPropertyRecord>, IContactIMProperty
        {
            public IMProperty()
            {
            }

            public virtual object Clone()
            {
                IMProperty prop = (IMProperty)base.MemberwiseClone();
                prop.Record = (IMAddressPropertyRecord)Record.Clone();
                return prop;
            }

            /// <summary>
            /// 初始化一个新的实例
            /// </summary>
            /// <param name="name">名称</param>
            /// <param name="value">值</param>
            public IMProperty(string name, string value)
            {
                Record.name = name;
                Record.value = value;
            }

            #region IContactNormalProperty Members

            public int Id
            {
                get { return Record.id; }
                set { Record.id = value; }
            }

            /// <summary>
            /// 标签的名称，如Work，Home，OTHER等
            /// </summary>
            public string Name
            {
                get
                {
                    return Record.name;
                }
                set
                {
                    Record.name = value;
                }
            }

            /// <summary>
            /// 服务提供商
            /// </summary>
            public string ServiceProvider
            {
                get
                {
                    return Record.serviceprovider;
                }
                set
                {
                    Record.serviceprovider = value;
                }
            }

            public string Value
            {
                get
                {
                    return Record.value;
                }
                set
                {
                    Record.value = value;
                }
            }

            /// <summary>
            /// 是否是首选
            /// </summary>
            public int Primary
            {
                get
                {
                    return Record.primary;
                }
                set
                {
                    Record.primary = value;
                }
            }

            #endregion

        }

        /// <summary>
        /// Bare value item for nicknames and notes; it has no Name, so the named lists' label
        /// lookup does not apply to it.
        /// </summary>
        internal class StringProperty : DataItem<StringPropertyRecord>, IContactStringProperty
        {
            public StringProperty()
            {
            }

            public StringProperty(string value)
            {
                Record.value = value;
            }

            public virtual object Clone()
            {
                StringProperty prop = (StringProperty)base.MemberwiseClone();
                prop.Record = (StringPropertyRecord)Record.Clone();
                return prop;
            }

            #region IContactStringProperty Members

            public int Id
            {
                get { return Record.id; }
                set { Record.id = value; }
            }

            public string Value
            {
                get
                {
                    return Record.value;
                }
                set
                {
                    Record.value = value;
                }
            }

            #endregion

        }

        /// <summary>
        /// Address item: the structured parts and the combined Address string are separate record
        /// fields and are not derived from one another here.
        /// </summary>
        internal class AddressProperty : DataItem<AddressPropertyRecord>, IAddressProperty
        {
            public AddressProperty()
            {
            }
            public AddressProperty(string name)
            {
                Record.name = name;
            }

            public virtual object Clone()
            {
                AddressProperty prop = (AddressProperty)base.MemberwiseClone();
                prop.Record = (AddressPropertyRecord)Record.Clone();
                return prop;
            }

            #region IAddressProperty Members

            public int Id
            {
                get { return Record.id; }
                set { Record.id = value; }
            }

            public string Name
            {
                get
                {
                    return Record.name;
                }
                set
                {
                    Record.name = value;
                }
            }

            /// <summary>
            /// 不带国家名称、邮政编码组合的地址字符串
            /// </summary>
            public string Address
            {
                get
                {
                    return Record.address;
                }
                set
                {
                    Record.address = value;
                }
            }

            /// <summary>
            /// 用户输入的国家
            /// </summary>
            public string Country
            {
                get
                {
                    return Record.country;
                }
                set
                {
                    Record.country = value;
                }
            }

            /// <summary>
            /// 省州
            /// </summary>
            public string Province
            {
                get
                {
                    return Record.province;
                }
                set
                {
                    Record.province = value;
                }
            }

            /// <summary>
            /// 城市
            /// </summary>
            public string City
            {
                get
                {
                    return Record.city;
                }
                set
                {
                    Record.city = value;
                }
            }

            /// <summary>
            /// 区县
            /// </summary>
            public string SubLocality
            {
                // Always reads as String.Empty, and the setter discards the value, so nothing
                // assigned here is kept.
                get
                {
                    return string.Empty;
                }
                set
                {
                }
            }

            /// <summary>
            /// 街道和门牌号
            /// </summary>
            public string Street
            {
                get
                {
                    return Record.street;
                }
                set
                {
                    Record.street = value;
                }
            }

            /// <summary>
            /// 邮编
            /// </summary>
            public string PostalCode
            {
                get
                {
                    return Record.postcode;
                }
                set
                {
                    Record.postcode = value;
                }
            }

            /// <summary>
            /// 邮箱地址
            /// </summary>
            public string POBox
            {
                get
                {
                    return Record.pobox;
                }
                set
                {
                    Record.pobox = value;
                }
            }

            public string ExtendedData
            {
                get
                {
                    return Record.extendeddata;
                }
                set
                {
                    Record.extendeddata = value;
                }
            }

            public string CountryCode
            {
                // Behaves the same way: always String.Empty, and writes are dropped; Country is
                // where the user-entered country is kept.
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
        /// Organization item; Job and Title are distinct record fields, as are Company and
        /// CompanyPronunciation.
        /// </summary>
        internal class OrganizationProperty : DataItem<OrganizationPropertyRecord>, IOrganizationProperty
        {
            public OrganizationProperty()
            {
            }
            /// <summary>
            /// Sets only name, company and title; the other fields keep their defaults.
            /// </summary>
            public OrganizationProperty(string name, string company, string title)
            {
                Record.name = name;
                Record.company = company;
                Record.title = title;
            }

            public virtual object Clone()
            {
                OrganizationProperty prop = (OrganizationProperty)base.MemberwiseClone();
                prop.Record = (OrganizationPropertyRecord)Record.Clone();
                return prop;
            }

            #region IOrganizationProperty Members

            public int Id
            {
                get { return Record.id; }
                set { Record.id = value; }
            }

            /// <summary>
            /// 工作，个人，其它
            /// </summary>
            public string Name
            {
                get
                {
                    return Record.name;
                }
                set
                {
                    Record.name = value;
                }
            }

            /// <summary>
            /// 部门
            /// </summary>
            public string Department
            {
                get
                {
                    return Record.department;
                }
                set
                {
                    Record.department = value;
                }
            }

            /// <summary>
            /// 公司
            /// </summary>
            public string Company
            {
                get
                {
                    return Record.company;
                }
                set
                {
                    Record.company = value;
                }
            }

            /// <summary>
            /// 职务
            /// </summary>
            public string Job
            {
                get
                {
                    return Record.job;
                }
                set
                {
                    Record.job = value;
                }
            }

            /// <summary>
            /// 职位
            /// </summary>
            public string Title
            {
                get
                {
                    return Record.title;
                }
                set
                {
                    Record.title = value;
                }
            }

            /// <summary>
            /// 公司单位的个性化简写
            /// </summary>
            public string Symbol
            {
                get
                {
                    return Record.symbol;
                }
                set
                {
                    Record.symbol = value;
                }
            }

            /// <summary>
            /// 厂商名的发音
            /// </summary>
            public string CompanyPronunciation
            {
                get
                {
                    return Record.companypronunciation;
                }
                set
                {
                    Record.companypronunciation = value;
                }
            }

            /// <summary>
            /// 办公地点
            /// </summary>
            public string OfficeLocation
            {
                get
                {
                    return Record.officelocation;
                }
                set
                {
                    Record.officelocation = value;
                }
            }

            #endregion

        }

        /// <summary>
        /// Date item pairing a label Name with a DateTime Value.
        /// </summary>
        internal class DateProperty : DataItem<DatePropertyRecord>, IContactDateProperty
        {
            public DateProperty()
            {
            }

            public DateProperty(string name, DateTime value)
            {
                Record.name = name;
                Record.value = value;
            }

            public virtual object Clone()
            {
                DateProperty prop = (DateProperty)base.MemberwiseClone();
                prop.Record = (DatePropertyRecord)Record.Clone();
                return prop;
            }

            #region IContactPropertyDate Members

            public DateTime Value
            {
                get
                {
                    return Record.value;
                }
                set
                {
                    Record.value = value;
                }
            }

            public int Id
            {
                get { return Record.id; }
                set { Record.id = value; }
            }

            public string Name
            {
                get
                {
                    return Record.name;
                }
                set
                {
                    Record.name = value;
                }
            }

            #endregion

        }
    }
}
