using System.Collections;

namespace ZALRELIN.Device
{
    public interface IContactAccountList : ICollection, IEnumerable, IMobileReadSync
    {
        IContactAccount this[int index] { get; }
        IContactAccount Add();
        IContactAccount Add(string name);
        void Add(IContactAccount account);
    }
}
