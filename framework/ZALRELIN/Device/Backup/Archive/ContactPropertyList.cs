using System;
using System.Collections.Generic;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>The properties of one kind of a contact.</summary>
    internal abstract class ContactPropertyList<T, TI> : DataItemList<T, TI>, IContactPropertyList<TI>, IContactPropertyRecords
        where T : ContactProperty, TI
    {
        protected ContactPropertyList(Contact contact, ContactPropertyKind kind)
        {
            this.Contact = contact;
            this.Kind = kind;
        }

        protected Contact Contact { get; private set; }

        public ContactPropertyKind Kind { get; private set; }

        public TI Add()
        {
            return this.AddProperty(null);
        }

        public void Add(TI item)
        {
            base.Add((T)item);
        }

        public TI Find(int id)
        {
            foreach (TI item in this)
            {
                if (((T)item).Id == id)
                {
                    return item;
                }
            }
            return default(TI);
        }

        /// <summary>Adds a new property of the list's kind, filled in by fill.</summary>
        protected TI AddProperty(Action<ContactPropertyRecord> fill)
        {
            ContactPropertyRecord record = new ContactPropertyRecord { Kind = this.Kind, Id = this.Contact.NextPropertyId() };
            if (fill != null)
            {
                fill(record);
            }
            T item = (T)this.Contact.CreateProperty(record);
            base.Add(item);
            return item;
        }

        /// <summary>Adds a loaded property.</summary>
        public void Load(ContactPropertyRecord record)
        {
            this.ListAdd((T)this.Contact.CreateProperty(record));
        }

        public void CollectRecords(List<ContactPropertyRecord> records)
        {
            records.AddRange(this.GetRecords<ContactPropertyRecord>());
        }
    }
}
