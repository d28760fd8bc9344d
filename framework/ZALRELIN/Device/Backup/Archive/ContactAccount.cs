using System;

namespace ZALRELIN.Device.Backup.Archive
{
    /// <summary>An account contacts are kept in; written as it is to ContactAccounts.xml.</summary>
    [Serializable]
    public class ContactAccount : IContactAccount, IMobileAssignable
    {
        public string Name { get; set; }

        public string Type { get; set; }

        public AccountKind Kind { get; set; }

        public bool CanAdd { get; set; }

        public void Assign(object source)
        {
            IContactAccount account = (IContactAccount)source;
            this.Name = account.Name;
            this.Type = account.Type;
            this.Kind = account.Kind;
            this.CanAdd = account.CanAdd;
        }
    }
}
