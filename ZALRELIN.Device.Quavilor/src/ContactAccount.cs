/*
 * Holds one contact account as plain mutable state: a name, a type, an AccountKind, a sync number
 * and an add flag, each exposed by a property that reads or writes its field directly. Assign
 * copies another IContactAccount into an existing object, and Clone makes a new shallow copy.
 */
using System;

namespace ZALRELIN.Device.Quavilor
{
    internal class ContactAccount : IContactAccount, IMobileAssignable
    {
        protected string name;
        protected string type;
        /// <summary>
        /// Reachable only through the Sync property. Neither constructor nor Assign sets it, so it
        /// starts at 0 and keeps its own value across Assign.
        /// </summary>
        protected int sync;

        protected AccountKind kind;
        protected bool canAdd;

        /// <summary>
        /// Leaves every field at its default: null name and type, sync 0, the default AccountKind
        /// and canAdd false. Assign or the setters fill it later.
        /// </summary>
        public ContactAccount()
        {
        }

        public ContactAccount(string name, string type, AccountKind kind, bool canAdd)
        {
            this.name = name;
            this.type = type;
            this.kind = kind;
            this.canAdd = canAdd;
        }

        #region IMobileAssignable Members

        public void Assign(object src)
        {
            // A null src, or one that is not an IContactAccount, gives null here, and the object
            // is left as it was rather than cleared.
            IContactAccount t = src as IContactAccount;
            if (t != null)
            {
                name = t.Name;
                type = t.Type;
                kind = t.Kind;
                canAdd = t.CanAdd;
            }
        }

        #endregion IMobileAssignable Members

        public virtual object Clone()
        {
            // MemberwiseClone copies the fields one by one. The two strings are immutable, so an
            // edit made through either object never shows up in the other.
            return MemberwiseClone();
        }

        #region IContactAccount Members

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public string Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        public AccountKind Kind
        {
            get
            {
                return kind;
            }
            set
            {
                kind = value;
            }
        }

        public int Sync
        {
            get
            {
                return sync;
            }
            set
            {
                sync = value;
            }
        }

        public bool CanAdd
        {
            get
            {
                return canAdd;
            }
            set
            {
                canAdd = value;
            }
        }

        #endregion IContactAccount Members
    }
}
